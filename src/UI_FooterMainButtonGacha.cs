/*
 * Gacha entry of the footer. It supplies the gacha sprites and category and enables the button by
 * the tutorial's gacha flag. It decides from the footer data which gacha sub buttons appear and
 * sends each sub-button press to its gacha screen. The present entry opens a page in the
 * notification view, and its callback refetches the footer data and rebuilds the bottom menu.
 */
using UnityEngine;

public class UI_FooterMainButtonGacha : UI_FooterMainButton
{
    /// <summary>
    /// Values are cast to and from each sub button's Subcategory integer, so their order must match
    /// the indices configured on the sub buttons.
    /// </summary>
    public enum SubCategory
    {
        CHARA,
        WEAPON,
        TICKET,
        REVIVAL,
        PRESENT,

        MAX
    }

    protected override UI_FooterMenu.FooterMainCategory GetMainCategory() { return UI_FooterMenu.FooterMainCategory.GACHA; }

    protected override string GetButtonSpriteName() { return "btn_bottom_gacha"; }

    protected override string GetTitleSpriteName() { return "txt_gacha"; }

    protected override bool IsButtonEnable() { return Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableGacha(); }

    protected override void SetupSubButton(UI_FooterSubButton button, BaseModel.FooterData footerData)
    {
        // CHARA and WEAPON fall to default and stay active as SetupSubButtonList left them; the
        // other three depend on the footer data.
        switch ((UI_FooterMainButtonGacha.SubCategory)button.Subcategory)
        {
            case UI_FooterMainButtonGacha.SubCategory.TICKET:
                button.gameObject.SetActive(footerData.IsEnableTicketGachaButton);
                break;
            case UI_FooterMainButtonGacha.SubCategory.REVIVAL:
                button.gameObject.SetActive(footerData.IsEnableRevivalGachaButton);
                break;
            case UI_FooterMainButtonGacha.SubCategory.PRESENT:
                // The present button appears only when the footer data carries a non-empty present
                // URL.
                button.gameObject.SetActive(!string.IsNullOrEmpty(footerData.presentUrl));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The tutorial finger points here only during the gacha tutorial and only while the Gacha
    /// scene is not already current.
    /// </summary>
    public override bool IsNeedTutorialFinger() { return Singleton<GlobalDataManager>.I.m_Tutorial.IsGachaTutorial() && Singleton<OutGameManager>.I.GetCurrentScene() != OutGameManager.Scene.Gacha; }

    protected override void OnMainButtonInTutorial()
    {
        base.OnMainButtonInTutorial();
        // After the base plays the decide sound, the tutorial press goes straight to the Gacha
        // scene.
        SceneManager.ChangeOutGame(OutGameManager.Scene.Gacha);
    }

    public override void OnSubButton(int subCategoryIndex)
    {
        base.OnSubButton(subCategoryIndex);

        var subCategory = (UI_FooterMainButtonGacha.SubCategory)subCategoryIndex;

        switch (subCategory)
        {
            case UI_FooterMainButtonGacha.SubCategory.CHARA:
                SceneManager.ChangeOutGame(OutGameManager.Scene.Gacha);
                break;
            case UI_FooterMainButtonGacha.SubCategory.WEAPON:
                SceneUtil.GotoWeaponGacha();
                break;
            case UI_FooterMainButtonGacha.SubCategory.TICKET:
                SceneUtil.GotoTicketList();
                break;
            case UI_FooterMainButtonGacha.SubCategory.REVIVAL:
                SceneUtil.GotoRevivalList();
                break;
            case UI_FooterMainButtonGacha.SubCategory.PRESENT:
                if (Singleton<NotificationManager>.IsValid())
                {
                    // The page URL is the app host followed by the stored present path. The
                    // callback given to Open refetches the footer data.
                    Singleton<NotificationManager>.I.Open(NetworkManager.APP_HOST + Singleton<GlobalDataManager>.I.m_FooterData.presentUrl, v =>
                    {
                        Singleton<NetworkManager>.I.Request<MenuFooterDataModel>(MenuFooterDataModel.URL, ret =>
                        {
                            // A failed refetch keeps the old footer data and leaves the footer
                            // unchanged.
                            if (ret.Error != App.Network.Error.None)
                            {
                                return;
                            }

                            if (ret.result != null)
                            {
                                // The reply replaces the global footer data, and the bottom menu
                                // is rebuilt from it when the out-game manager exists.
                                Singleton<GlobalDataManager>.I.m_FooterData = ret.result;
                                if (Singleton<OutGameManager>.IsValid())
                                {
                                    Singleton<OutGameManager>.I.Menu.RefreshBottomMenu();
                                }
                            }
                        });
                    }, true);
                }
                break;
        }
    }
}
