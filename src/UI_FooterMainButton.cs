/*
 * Drives one main button of the bottom footer menu and the column of sub buttons that slides out
 * above it. Open rebuilds its state from the footer data: the main sprite and enabled state, which
 * sub buttons show and where they stack, and, outside the tutorial, banner textures and the NEW
 * badge. Subclasses supply the category, sprite names, enable rule, per-sub-button visibility and
 * press behaviour through the virtual members. A press goes back to the owning UI_FooterMenu,
 * which decides whether to open this list or reset it. OpenSubButtonList and CloseSubButtonList
 * then swap sprites and move the list root.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_FooterMainButton : MonoBehaviour
{
    public const string MAIN_BUTTON_CLOSE_SPRITE_NAME = "btn_bottom_close";
    public const string MAIN_BUTTON_CLOSE_TITLE_SPRITE_NAME = "btn_bottom_close_txt";
    public const string NEW_ICON_PREFAB_PATH = "UI/Prefabs/Common/UI_NewIcon";
    /// <summary>
    /// Tween name used to start the slide in OpenSubButtonList and to query it in
    /// IsSubButtonListMoving, so both calls must keep the same string.
    /// </summary>
    private const string LIST_MOVE_ANIM_NAME = "ScreenIn";

    [SerializeField]
    protected UI_FooterMenu m_ownerMenu;

    [SerializeField]
    private UIButton m_button;

    [SerializeField]
    private UISprite m_buttonSprite;

    [SerializeField]
    private UISprite m_titleSprite;

    [SerializeField]
    private UIAnchor m_buttonAnchor;

    [SerializeField]
    private GameObject m_selectLight;

    private UI_NewIcon m_newIcon;

    // 新着バッジのルート
    [SerializeField]
    private GameObject m_newIconRoot;

    [SerializeField]
    private UITexture m_textureBanner;

    [SerializeField]
    private GameObject m_subButtonListRoot;

    /// <summary>
    /// Set once any active sub button receives a banner texture; while it is set, opening the list
    /// hides the main button's banner.
    /// </summary>
    private bool m_isNeedBannerOnSubButton;

    [SerializeField]
    private List<UI_FooterSubButton> m_subButtons = new List<UI_FooterSubButton>();

    /// <summary>
    /// CloseSubButtonList multiplies by this count for the hidden offset, so SetupSubButtonList
    /// must have run before it.
    /// </summary>
    private int m_activeSubButtonsCount = -1; // 表示中のサブボタンの個数(-1:初期化中)

    /// <summary>
    /// The base returns MAX and empty sprite names; the subclasses override all three.
    /// </summary>
    protected virtual UI_FooterMenu.FooterMainCategory GetMainCategory() { return UI_FooterMenu.FooterMainCategory.MAX; }

    protected virtual string GetButtonSpriteName() { return string.Empty; }

    protected virtual string GetTitleSpriteName() { return string.Empty; }

    /// <summary>
    /// True while the slide-in tween started by OpenSubButtonList is still running on the list
    /// root.
    /// </summary>
    public bool IsSubButtonListMoving() { return iTween.IsRunningByName(m_subButtonListRoot, LIST_MOVE_ANIM_NAME); }

    //--------------------------------------------------
    // Methods :

    void Awake()
    {
        // Anchors the button against the system GUI camera.
        m_buttonAnchor.uiCamera = Singleton<UIManager>.I.SystemGUICamera.camera;
    }

    /// <summary>
    /// メインフッターの開始
    /// </summary>
    public virtual void Open(BaseModel.FooterData footerData)
    {
        // Order matters: sub buttons are activated and counted before banners load, because
        // SetupSubBanner skips inactive buttons, and ClearBanner empties old textures before
        // SetupBanner requests new ones.
        SetupMainButton();
        m_selectLight.gameObject.SetActive(false);
        SetupSubButtonList(footerData);
        ClearBanner();
        InactiveBottomButtonNew();

        // During the tutorial the banners stay cleared and the NEW badge stays hidden.
        if (IsEnableFooterBanner())
        {
            SetupBanner();
            SetupNewIcon();
        }

        SetupNotificationIcon();
    }

    private void SetupMainButton()
    {
        string btnSprite = GetButtonSpriteName();
        bool isEnable = IsButtonEnable();

        if (!isEnable)
        {
            // A disabled button shows the sprite with an _off suffix, e.g. btn_bottom_gacha
            // becomes btn_bottom_gacha_off.
            btnSprite += "_off";
        }

        m_buttonSprite.spriteName = btnSprite;
        // Both the collider and the UIButton state are switched, so a disabled button neither
        // takes touches nor looks active.
        m_button.collider.enabled = m_button.isEnabled = isEnable;
        // The title text is only visible while the button is enabled.
        m_titleSprite.gameObject.SetActive(isEnable);
    }

    private bool IsEnableFooterBanner()
    {
        // チュートリアル中は表示しない
        if (Singleton<GlobalDataManager>.I.m_Tutorial.IsTutorial())
        {
            return false;
        }

        return true;
    }

    protected virtual bool IsButtonEnable() { return true; }

    // サブボタンリストのセットアップ
    private void SetupSubButtonList(BaseModel.FooterData footerData)
    {
        // Recounts from zero on every Open, so the count matches the buttons the subclass left
        // active.
        m_activeSubButtonsCount = 0;

        for (int i = 0; i < m_subButtons.Count; i++)
        {
            UI_FooterSubButton subButton = m_subButtons[i];
            // Each sub button is re-activated first; the subclass SetupSubButton may then hide it,
            // and only those still active are counted and placed.
            subButton.gameObject.SetActive(true);
            SetupSubButton(subButton, footerData);
            if (subButton.gameObject.activeSelf)
            { // 有効ならば
                m_activeSubButtonsCount++;
                // Active buttons stack upward from the list root at one button height each: with
                // three visible they sit at sizeY, 2×sizeY and 3×sizeY, and hidden ones leave no
                // gap.
                subButton.transform.SetLocalPositionY(UI_FooterMenu.m_subButtonSizeY * m_activeSubButtonsCount);
            }
        }
    }

    protected virtual void SetupSubButton(UI_FooterSubButton button, BaseModel.FooterData footerData) { }

    /// <summary>
    /// 通知アイコン表示のセットアップ
    /// </summary>
    public virtual void SetupNotificationIcon() { }

    /// <summary>
    /// チュートリアルの指誘導を必要とするか返す
    /// </summary>
    /// <returns>指誘導の要不要</returns>
    public virtual bool IsNeedTutorialFinger() { return false; }

    public void OpenSubButtonList()
    {
        m_subButtonListRoot.SetActive(true);

        // While the list is open, the main button shows the close sprite and close title in place
        // of its normal art.
        m_buttonSprite.spriteName = MAIN_BUTTON_CLOSE_SPRITE_NAME;
        m_titleSprite.spriteName = MAIN_BUTTON_CLOSE_TITLE_SPRITE_NAME;
        m_titleSprite.MakePixelPerfect();

        // バナー画像がサブボタンにアサインされている場合
        if (m_isNeedBannerOnSubButton)
        {
            m_textureBanner.gameObject.SetActive(false);
        }

        // Slides the list root from its hidden offset up to local y 0 with an ease-out over the
        // footer menu's open time.
        iTween.MoveTo(m_subButtonListRoot, iTween.Hash("name", LIST_MOVE_ANIM_NAME, "y", 0.0f, "islocal", true, "time", UI_FooterMenu.m_subButtonOpenTime, "easetype", iTween.EaseType.easeOutQuad));
    }

    public void CloseSubButtonList()
    {
        iTween.StopByName(gameObject, LIST_MOVE_ANIM_NAME);

        m_subButtonListRoot.SetActive(false);

        // The hidden offset equals the height of all visible buttons. For example, three active
        // buttons put the root at -3×sizeY, so the slide-in later travels exactly that far.
        float localY = UI_FooterMenu.m_subButtonSizeY * m_activeSubButtonsCount;

        SetupMainButton();                                              // ボタンスプライトを開いた時から変更している可能性がある
        // Restores the normal title sprite that OpenSubButtonList replaced.
        m_titleSprite.spriteName = GetTitleSpriteName();
        m_titleSprite.MakePixelPerfect();

        m_subButtonListRoot.transform.SetLocalPositionY(-localY);

        // Re-shows the main banner, which OpenSubButtonList may have hidden.
        m_textureBanner.gameObject.SetActive(true);
    }

    /// <summary>
    /// アンカーの位置を初期化する
    /// </summary>
    public void InitAnchorPos()
    {
        // Only the anchor's local y is reset; x and z are kept.
        Vector3 anchorPos = m_buttonAnchor.gameObject.transform.localPosition;
        anchorPos.y = 0.0f;
        m_buttonAnchor.gameObject.transform.localPosition = anchorPos;
    }

    public void ChangeSelectLightEnable(bool enable)
    {
        m_selectLight.SetActive(enable);
    }

    /// <summary>
    /// メインボタン押下
    /// </summary>
    public void OnMainButton()
    {
        // During the tutorial a press skips both the owner's open check and the list toggle.
        if (IsMainButtonInTutorial())
        {
            OnMainButtonInTutorial();
            return;
        }

        // The owning menu can refuse the press; it is then ignored with no sound.
        if (!m_ownerMenu.IsEnableOpenSubButtonList())
        {
            return;
        }

        OnMainButtonDefault();
    }

    private bool IsMainButtonInTutorial()
    {
        return Singleton<GlobalDataManager>.I.m_Tutorial.IsTutorial();
    }

    protected virtual void OnMainButtonInTutorial()
    {
        Singleton<SoundManager>.I.Play(SoundManager.SE.decide, false);
    }

    protected virtual void OnMainButtonDefault()
    {
        Singleton<SoundManager>.I.Play(SoundManager.SE.off, false);

        // Pressing the category that is already selected resets the list, and any other press
        // opens this button's list, so repeated presses toggle it.
        if (m_ownerMenu.IsCurrentSelectCategory(GetMainCategory()))
        {
            m_ownerMenu.ResetList();
        }
        else
        {
            m_ownerMenu.OpenSubButtonList(GetMainCategory());
        }
    }

    public virtual void OnSubButton(int subCategoryIndex)
    {
        // サブボタン押下時は共通でスライドを戻す。
        m_ownerMenu.ResetList();
    }

    public void InactiveBottomButtonNew()
    {
        // The badge and its root are checked separately, since the badge is only created on first
        // need.
        if (m_newIcon != null)
        {
            m_newIcon.StopAnimation();
            m_newIcon.gameObject.SetActive(false);
        }
        if (m_newIconRoot != null)
        {
            m_newIconRoot.SetActive(false);
        }

    }

    /// <summary>
    /// メインボタン NEW マークの要不要
    /// </summary>
    public virtual bool IsNeedNewIcon() { return false; }

    /// <summary>
    /// NEWアイコンのセットアップ
    /// </summary>
    public void SetupNewIcon()
    {
        // The badge shows only when the subclass asks for it and no main banner image exists for
        // this category, so a banner takes precedence over NEW.
        if (IsNeedNewIcon() && !IsNeedBanner())
        {
            // The prefab is instantiated once, then reused on later Opens.
            if (m_newIcon == null)
            {
                GameObject objNewIcon = UnityEngine.Object.Instantiate(Resources.Load(NEW_ICON_PREFAB_PATH)) as GameObject;

                if (objNewIcon != null)
                {
                    // Parented under the badge root with unit scale and zero offset, so it takes
                    // the root's placement.
                    objNewIcon.transform.parent = m_newIconRoot.transform;
                    objNewIcon.transform.localScale = Vector3.one;
                    objNewIcon.transform.localPosition = Vector3.zero;

                    m_newIcon = objNewIcon.gameObject.GetComponent<UI_NewIcon>();
                }
            }

            m_newIconRoot.gameObject.SetActive(true);
            m_newIcon.gameObject.SetActive(true);
            m_newIcon.PlayAnimation();
        }
        else
        {
            InactiveBottomButtonNew();
        }
    }

    public void ClearBanner()
    {
        // Clears the main texture and every sub button banner, so images from a previous Open are
        // not left showing while new ones load.
        m_textureBanner.gameObject.SetActive(false);
        m_textureBanner.mainTexture = null;
        for (int i = 0; i < m_subButtons.Count; i++)
        {
            m_subButtons[i].ClearBanner();
        }
    }

    public bool IsNeedBanner()
    {
        // A banner is needed only when data exists for this category with a non-empty image name.
        BaseModel.FooterBanner mainBanner = Singleton<GlobalDataManager>.I.GetFooterBannerData((int)GetMainCategory());
        if (mainBanner == null || string.IsNullOrEmpty(mainBanner.image))
        {
            return false;
        }
        return true;
    }

    public void SetupBanner()
    {
        // The main category's numeric value is the key for both the main and the sub banner
        // lookups.
        int iconType = (int)GetMainCategory();

        SetupMainBanner(iconType);

        SetupAllSubBanners(iconType);
    }

    private void SetupMainBanner(int iconType)
    {
        BaseModel.FooterBanner mainBanner = Singleton<GlobalDataManager>.I.GetFooterBannerData(iconType);
        if (mainBanner != null)
        {
            if (!string.IsNullOrEmpty(mainBanner.image))
            {
                var path = mainBanner.GetImagePath();
                // Kept hidden until the async load finishes.
                m_textureBanner.gameObject.SetActive(false);

                // The request is registered under this component, which OnDestroy passes to
                // Unload. A load that returns no asset leaves the banner hidden.
                Singleton<ResourceManager>.I.LoadAsyncRequest(path, this, (assets) =>
                {
                    if (assets.asset == null)
                    {
                        return;
                    }
                    Texture asset = assets.asset as Texture;
                    m_textureBanner.mainTexture = asset;
                    m_textureBanner.gameObject.SetActive(true);

                    // A positive buttonNo also puts the main banner's texture on the matching sub
                    // button; 0 or less means the texture goes on the main button only.
                    if (mainBanner.buttonNo > 0)
                    {
                        SetupSubBanner(mainBanner.buttonNo, asset);
                    }

                }, clearReference: true, clearInScene: false);
            }
        }
    }

    private void SetupAllSubBanners(int iconType)
    {
        List<BaseModel.FooterBanner> subBanners = Singleton<GlobalDataManager>.I.GetFooterSubBannerDatas(iconType);
        if (subBanners == null)
        {
            return;
        }
        for (int i = 0; i < subBanners.Count; i++)
        {
            BaseModel.FooterBanner subBanner = subBanners[i];
            // Entries without an image are skipped. Each remaining entry loads on its own and
            // reaches its sub button whenever its load completes.
            if (string.IsNullOrEmpty(subBanner.image))
            {
                continue;
            }

            string path = subBanner.GetImagePath();
            Singleton<ResourceManager>.I.LoadAsyncRequest(path, this, (assets) =>
            {
                if (assets.asset == null)
                {
                    return;
                }
                Texture asset = assets.asset as Texture;
                SetupSubBanner(subBanner.buttonNo, asset);

            }, clearReference: true, clearInScene: false);
        }
    }

    private void SetupSubBanner(int buttonNo, Texture tex)
    {
        for (int i = 0; i < m_subButtons.Count; i++)
        {
            UI_FooterSubButton subButton = m_subButtons[i];
            // buttonNo is 1-based while Subcategory is 0-based, so buttonNo 2 targets Subcategory
            // 1. Hidden sub buttons are skipped, and every matching active one gets the texture.
            if (subButton.Subcategory == buttonNo - 1 && subButton.gameObject.activeSelf)
            {
                m_isNeedBannerOnSubButton = true;
                subButton.SetBanner(tex);
            }
        }
    }

    void OnDestroy()
    {
        // Releases the loads registered under this component, and only if the ResourceManager
        // singleton still exists.
        if (Singleton<ResourceManager>.IsValid())
        {
            Singleton<ResourceManager>.I.Unload(this);
        }
    }
}
