/*
 * Party entry of the footer. It uses the deck sprites and enables the button by the tutorial's inn
 * flag. Every sub-button press goes to the Inn scene, and the unit-edit and weapon entries first
 * set a global flag.
 */
using UnityEngine;

public class UI_FooterMainButtonParty : UI_FooterMainButton
{
    public enum SubCategory
    {
        TOP,
        UNITEDIT,
        WEAPON,

        MAX
    }

    protected override UI_FooterMenu.FooterMainCategory GetMainCategory() { return UI_FooterMenu.FooterMainCategory.PARTY; }

    protected override string GetButtonSpriteName() { return "btn_bottom_deck"; }

    protected override string GetTitleSpriteName() { return "txt_deck"; }

    protected override bool IsButtonEnable() { return Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableInn(); }

    /// <summary>
    /// The finger guide shows only during the inn tutorial and only while the Inn scene is not
    /// already current.
    /// </summary>
    public override bool IsNeedTutorialFinger() { return Singleton<GlobalDataManager>.I.m_Tutorial.IsInnTutorial() && Singleton<OutGameManager>.I.GetCurrentScene() != OutGameManager.Scene.Inn; }

    protected override void OnMainButtonInTutorial()
    {
        base.OnMainButtonInTutorial();
        SceneManager.ChangeOutGame(OutGameManager.Scene.Inn);
    }

    public override void OnSubButton(int subCategoryIndex)
    {
        base.OnSubButton(subCategoryIndex);

        var subCategory = (UI_FooterMainButtonParty.SubCategory)subCategoryIndex;

        switch (subCategory)
        {
            case UI_FooterMainButtonParty.SubCategory.TOP:
                SceneManager.ChangeOutGame(OutGameManager.Scene.Inn);
                break;
            case UI_FooterMainButtonParty.SubCategory.UNITEDIT:
                // Each flag is set before the scene change; the TOP entry leaves both flags
                // untouched.
                Singleton<GlobalDataManager>.I.isInnOpenEdit = true;
                SceneManager.ChangeOutGame(OutGameManager.Scene.Inn);
                break;
            case UI_FooterMainButtonParty.SubCategory.WEAPON:
                Singleton<GlobalDataManager>.I.isInnWeapon = true;
                SceneManager.ChangeOutGame(OutGameManager.Scene.Inn);
                break;
        }
    }
}
