/*
 * Portal entry of the footer. It uses the portal sprites and enables the button by the tutorial's
 * portal flag. It shows a multiplayer-invite badge and a NEW badge from global data. Sub-button
 * presses go to the Portal scene with a location list category chosen per entry.
 */
using UnityEngine;

public class UI_FooterMainButtonPortal : UI_FooterMainButton
{
    public enum SubCategory
    {
        EVENT,
        NORMAL,

        MAX
    }

    [SerializeField]
    private UISprite m_RequestInviteMultiplayBadge;

    protected override UI_FooterMenu.FooterMainCategory GetMainCategory() { return UI_FooterMenu.FooterMainCategory.PORTAL; }

    protected override string GetButtonSpriteName() { return "btn_bottom_portal"; }

    protected override string GetTitleSpriteName() { return "txt_portal"; }

    public override void SetupNotificationIcon()
    {
        // マルチプレイ招待のバッジ表示
        m_RequestInviteMultiplayBadge.gameObject.SetActive(Singleton<GlobalDataManager>.I.IsValidMutualFollow());
    }

    protected override bool IsButtonEnable() { return Singleton<GlobalDataManager>.I.m_Tutorial.IsEnablePortal(); }

    public override bool IsNeedTutorialFinger() { return Singleton<GlobalDataManager>.I.m_Tutorial.IsPortalTutorial() && Singleton<OutGameManager>.I.GetCurrentScene() != OutGameManager.Scene.Portal; }

    /// <summary>
    /// Feeds the base SetupNewIcon, so the NEW badge shows only when this flag is set and no portal
    /// banner image exists.
    /// </summary>
    public override bool IsNeedNewIcon() { return Singleton<GlobalDataManager>.I.IsDispNewOnPortalButton; }

    protected override void OnMainButtonInTutorial()
    {
        base.OnMainButtonInTutorial();
        SceneManager.ChangeOutGame(OutGameManager.Scene.Portal);
    }


    public override void OnSubButton(int subCategoryIndex)
    {
        base.OnSubButton(subCategoryIndex);

        var subCategory = (UI_FooterMainButtonPortal.SubCategory)subCategoryIndex;

        switch (subCategory)
        {
            case UI_FooterMainButtonPortal.SubCategory.EVENT:
                // EVENT stores location list category 1 and NORMAL stores 2 before the Portal
                // scene opens.
                Singleton<GlobalDataManager>.I.LocationListCategory = 1;
                SceneManager.ChangeOutGame(OutGameManager.Scene.Portal);
                break;
            case UI_FooterMainButtonPortal.SubCategory.NORMAL:
                Singleton<GlobalDataManager>.I.LocationListCategory = 2;
                SceneManager.ChangeOutGame(OutGameManager.Scene.Portal);
                break;
        }
    }
}
