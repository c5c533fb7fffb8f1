/*
 * Runs the always-present out-game menu layer: a top bar, a bottom navigation bar with a
 * Korean-build shop button, a common menu panel, and many pop-up windows loaded from Resources
 * prefabs and mostly parented under this object. Awake first adds the Korean-build objects, then
 * prepares the reused unit-detail window and hides everything through CloseAll; callers later open
 * the top and bottom menus and slide them in and out with iTween. Most pop-ups are held in one
 * field each: opening destroys the earlier instance, and the close callback handed to the window
 * destroys it, clears the field and often calls RefreshBadge. Detail windows are rebuilt on every
 * open and only hidden on close. Clicks arrive in OnButton and are dispatched on the clicked
 * GameObject's name once IsValidButton allows input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Serialized fields are wired to scene objects in the inspector; the plain fields below them hold
/// windows created at run time, where null means "not open".
/// </summary>
public class UI_Menu : UIController {

	[SerializeField]
	UI_TopMenu m_TopMenu;
	[SerializeField]
	GameObject m_TopMenuStatus;
	[SerializeField]
	GameObject m_TopMenuBoost;
	[SerializeField]
	UIButton m_TopMenuItemButton;
	[SerializeField]
	UIButton m_TopMenuMenuButton;

	[SerializeField]
	GameObject m_BottomMenu;
	/// <summary>
	/// Standard anchors from the scene; SetupLocalizeKr appends the shop anchor before Awake gives
	/// every entry the system GUI camera, and the ScreenIn/ScreenOut methods zero each entry's
	/// local y before sliding the bar.
	/// </summary>
	[SerializeField]
	List<UIAnchor> m_BottomButtonAnchors;
	[SerializeField]
	UIButton m_ButtonBottomQuest;
	[SerializeField]
	UIButton m_ButtonBottomTown;
	[SerializeField]
	UIButton m_ButtonBottomInn;
	[SerializeField]
	UIButton m_ButtonBottomPortal;
	[SerializeField]
	UIButton m_ButtonBottomGacha;
	[SerializeField]
	UIButton m_ButtonBottomShop;
	[SerializeField]
	UISprite m_SpriteBottomQuest;
	[SerializeField]
	UISprite m_SpriteBottomTown;
	[SerializeField]
	UISprite m_SpriteBottomInn;
	[SerializeField]
	UISprite m_SpriteBottomPortal;
	[SerializeField]
	UISprite m_SpriteBottomGacha;
	[SerializeField]
	UISprite m_SpriteBottomShop;
	/// <summary>
	/// Label sprites are shown or hidden with the matching button's enabled state in
	/// OpenBottomMenu; the shop label may be swapped for the instantiated shop button's label in
	/// SetupLocalizeKr.
	/// </summary>
	[SerializeField]
	UISprite m_SpriteBottomQuestLabel;
	[SerializeField]
	UISprite m_SpriteBottomTownLabel;
	[SerializeField]
	UISprite m_SpriteBottomInnLabel;
	[SerializeField]
	UISprite m_SpriteBottomPortalLabel;
	[SerializeField]
	UISprite m_SpriteBottomGachaLabel;
	[SerializeField]
	UISprite m_SpriteBottomShopLabel;
	/// <summary>
	/// Both request badges are optional and null-checked; RefreshBottomMenu toggles them from
	/// GlobalDataManager state.
	/// </summary>
	[SerializeField]
	UISprite m_RequestMutualFollowBadge;
	[SerializeField]
	UISprite m_RequestInviteMultiplayBadge;

	/// <summary>
	/// At most one of these five lights is turned on by OpenBottomMenu, chosen by the current
	/// out-game scene; the shop button has no light.
	/// </summary>
	[SerializeField]
	UITexture m_SpriteBottomQuestSelectingLight;
	[SerializeField]
	UITexture m_SpriteBottomTownSelectingLight;
	[SerializeField]
	UITexture m_SpriteBottomInnSelectingLight;
	[SerializeField]
	UITexture m_SpriteBottomPortalSelectingLight;
	[SerializeField]
	UITexture m_SpriteBottomGachaSelectingLight;

	[SerializeField]
	GameObject m_CommonMenu;
	[SerializeField]
	UIButton m_CommonMenuButtonSerial;
	[SerializeField]
	UIButton m_CommonMenuButtonFriend;
	[SerializeField]
	UIButton m_CommonMenuButtonPresent;
	[SerializeField]
	UIButton m_CommonMenuButtonProfile;
	[SerializeField]
	UIButton m_CommonMenuButtonOption;
	[SerializeField]
	UIButton m_CommonMenuButtonMutualFollow;
	[SerializeField]
	UI_InputSerial m_SerialInput;
	[SerializeField]
	UI_Opinion m_OpinionInput;
	/// <summary>
	/// Counts on these badges are written only by RefreshBadge, and are forced to zero while the
	/// player's name is not yet modified.
	/// </summary>
	[SerializeField]
	UIBadge m_BadgeFriend;
	[SerializeField]
	UIBadge m_BadgePresent;

	/// <summary>
	/// Generic slot used by OpenUI&lt;T&gt;; it holds the root GameObject rather than a component,
	/// so any prefab can occupy it.
	/// </summary>
	GameObject m_OpenUI = null;
	/// <summary>
	/// Single-instance windows; each is destroyed by CloseAll and by its own close callback, which
	/// also resets the field to null.
	/// </summary>
	UI_UserStatus m_UserStatus = null;
	UI_Option m_Option = null;
	UI_ItemList m_ItemList = null;
	UI_Present m_Present = null;
	UI_TownMission m_TownMission = null;
	UI_TownMissionQuestCondition m_TownMissionQuestCondition = null;
	UI_ExBoard m_ExBoard = null;
	/// <summary>
	/// The unit-detail window is built once in Awake and then only shown or hidden; the
	/// skill-detail and change menus below it are rebuilt on every open.
	/// </summary>
	UI_UnitDetail m_UnitDetail = null;
	UI_WeaponSkillDetail m_WeaponSkillDetail = null;
	UI_ActionSkillDetail m_ActionSkillDetail = null;
	UI_WeaponCustomSkillDetail m_WeaponCustomSkillDetail = null;
	UI_MutualFollow m_MutualFollow = null;
	/// <summary>
	/// Both change menus use ChangeModelMenu, loaded from two different prefabs; the element menu
	/// is opened through OpenElementChangeMenu instead of Open.
	/// </summary>
	ChangeModelMenu m_WeaponAppearanceChangeMenu = null;
	ChangeModelMenu m_WeaponElementChangeMenu = null;
	UI_RuneDriveSkillDetailWindow m_RuneDriveSkillDetailWindow = null;
	UI_ExBoardSkillDetail m_ExBoardSkillDetail = null;
	UI_ChangeCostumeMenu m_ChangeCostumeMenu = null;
	UI_MonsterInfoList m_MonsterInfoList = null;

	/// <summary>
	/// Returns the live item-list window, or null when it is closed.
	/// </summary>
	public UI_ItemList HasItemList
	{
		get{ return m_ItemList; }
	}

	/// <summary>
	/// Caller-supplied hook run after the present window closes; exposed publicly as OnCloseMenu.
	/// </summary>
	private Action m_OnClosePresent = null;
	public Action OnCloseMenu{
		get{ return m_OnClosePresent; }
		set{ m_OnClosePresent = value; }
	}

	/// <summary>
	/// Caller-supplied hook forwarded the item-list close arguments after the window has been
	/// destroyed and the badges refreshed.
	/// </summary>
	private UI_ItemList.OnClose m_OnCloseItem = null;
	public UI_ItemList.OnClose OnCloseItem {
		get{ return m_OnCloseItem; }
		set{ m_OnCloseItem = value; }
	}

	/// <summary>
	/// True while any of the listed slots is filled; hidden-but-kept windows such as unit and skill
	/// details, and the trade shop, town storage, costume and brigade windows, are not counted.
	/// </summary>
	public bool HasAnyUI() {
		return m_OpenUI != null ||
		       m_UserStatus != null ||
		       m_Option != null ||
		       m_ItemList != null ||
		       m_Present != null ||
		       m_TownMission != null ||
		       m_TownMissionQuestCondition != null ||
		       m_ExBoard != null ||
		       m_MutualFollow != null ||
		       m_MonsterInfoList != null;
	}

	public UI_AreaTalkReadReward AreaTalkReadReward {
		get { return m_AreaTalkReadReward; }
	}

	/// <summary>
	/// Inspector-assigned; this class only hands it out through AreaTalkReadReward.
	/// </summary>
	[SerializeField] private UI_AreaTalkReadReward m_AreaTalkReadReward;

	/// <summary>
	/// Set by the local CreateFinger in OpenBottomMenu; destroyed at the start of every
	/// OpenBottomMenu so a finger only points at the current tutorial target.
	/// </summary>
	public UI_Finger m_TutorialFinger{ get; private set; }

	/// <summary>
	/// One finger shared by CreateMenuFinger calls; OpenUserStatus destroys it.
	/// </summary>
	UI_Finger m_MenuFinger = null;

	/// <summary>
	/// Inspector-assigned, but CloseAll destroys it and nulls the field, after which only the
	/// setter can supply a new one.
	/// </summary>
	[SerializeField] private UI_Roulette m_Roulette;
	public UI_Roulette Roulette {
		get { return m_Roulette; }
		set { m_Roulette = value; }
	}

	/// <summary>
	/// Local positions for the common-menu buttons: the friend-link layout reads indices 0 to 4
	/// with the mutual-follow button first, the other layout reads 0 to 3 and index 4 for the
	/// serial button when codes are shown.
	/// </summary>
	[SerializeField]
	Vector3[] commonButtonPos;

	/// <summary>
	/// Uses activeInHierarchy, so this is also false while this menu object itself is inactive.
	/// </summary>
	public bool IsUnitDetailOpen
	{
		get{ return m_UnitDetail != null && m_UnitDetail.gameObject.activeInHierarchy; }
	}

	public bool IsWeaponDetailOpen
	{
		get{ return m_WeaponSkillDetail != null && m_WeaponSkillDetail.gameObject.activeInHierarchy; }
	}

	/// <summary>
	/// Awake order matters: localization setup adds the shop anchor and the sixth banner slot, so
	/// the camera loop and CreateFooterBanner below must run after it to cover them.
	/// </summary>
	void Awake()
	{
		SetupLocalizeKr();

		// Points every bottom anchor, including the shop anchor added just above, at the system
		// GUI camera so they position against that camera's view.
		foreach( UIAnchor child in m_BottomButtonAnchors ) {
			child.uiCamera = Singleton<UIManager>.I.SystemGUICamera.camera;
		}

		// Creates the unit-detail window once; OpenUnitDetail reuses it instead of rebuilding it.
		InitUnitDetail();
		SetupPlatform();

		// Starts with every menu hidden and every single-instance window destroyed; callers open
		// what they need afterwards.
		CloseAll();

		CreateFooterBanner();
		// Hides every "new" badge until OpenBottomMenu decides which ones to show.
		InactiveBottomButtonNew();
	}

	/// <summary>
	/// Unity calls this both on pause and on resume; the bottom-menu badges are refreshed either
	/// way, ignoring pauseStatus.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		RefreshBottomMenu();
	}

	/// <summary>
	/// Destroying before creating lets the prefab variant follow isShowAddSkill on each open; the
	/// window is left inactive until OpenWeaponSkillDetail activates it.
	/// </summary>
	public void InitWeaponSkillDetail(bool isShowAddSkill)
	{
		DestroyWeaponSkillDetail();
		CreateWeaponSkillDetail(isShowAddSkill);
		if( m_WeaponSkillDetail != null ) {
			m_WeaponSkillDetail.gameObject.SetActive(false);
		}
	}

	public void InitWeaponCustomSkillDetail()
	{
		DestroyWeaponCustomSkillDetail();
		CreateWeaponCustomSkillDetail();
		if( m_WeaponCustomSkillDetail != null ) {
			m_WeaponCustomSkillDetail.gameObject.SetActive(false);
		}
	}

	public void InitWeaponAppearanceChangeMenu()
	{
		DestroyWeaponAppearanceChangeMenu();
		CreateWeaponAppearanceChangeMenu();
		if( m_WeaponAppearanceChangeMenu != null ) {
			m_WeaponAppearanceChangeMenu.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 属性変更メニューの初期化
	/// </summary>
	private void InitWeaponElementChangeMenu()
	{
		// Same rebuild-then-hide pattern as the other Init methods, so each open starts from a
		// fresh prefab instance.
		DestroyWeaponElementChangeMenu();
		CreateWeaponElementChangeMenu();
		if( m_WeaponElementChangeMenu != null ) {
			m_WeaponElementChangeMenu.gameObject.SetActive(false);
		}
	}

	public void InitActionSkillDetail()
	{
		DestroyActionSkillDetail();
		CreateActionSkillDetail();
		if( m_ActionSkillDetail != null ) {
			m_ActionSkillDetail.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Rebuilds the unit-detail window from its prefab and leaves it hidden; Awake calls this once
	/// and OpenUnitDetail then only toggles it.
	/// </summary>
	public void InitUnitDetail()
	{
		DestroyUnitDetail();
		CreateUnitDetail();
		if( m_UnitDetail != null ) {
			m_UnitDetail.gameObject.SetActive(false);
		}
	}

	public void InitRuneDriveSkillDetailWindow()
	{
		DestroyRuneDriveSkillDetailWindow();
		CreateRuneDriveSkillDetailWindow();
		if( m_RuneDriveSkillDetailWindow != null ) {
			m_RuneDriveSkillDetailWindow.gameObject.SetActive(false);
		}
	}

	public void InitExBoardSkillDetail()
	{
		DestroyExBoardSkillDetail();
		CreateExBoardSkillDetail();
		if( m_ExBoardSkillDetail != null ) {
			m_ExBoardSkillDetail.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Instantiates the unit-detail prefab under this menu; unlike the other detail windows it is
	/// placed at world position (0,0,-1) instead of the origin.
	/// </summary>
	private void CreateUnitDetail()
	{
		string filePath = "UI/Prefabs/UI_UnitDetail_v3";
		GameObject resObj = Instantiate( Resources.Load(filePath) ) as GameObject;
		// Assigning transform.parent keeps the world transform, so scale and position are set
		// again after reparenting.
		resObj.transform.parent        = this.transform;
		resObj.transform.localScale    = Vector3.one;
		resObj.transform.position      = Vector3.back;
		this.m_UnitDetail = resObj.GetComponent<UI_UnitDetail>();
	}

	private void DestroyUnitDetail()
	{
		if( this.m_UnitDetail != null )
		{
			Destroy( this.m_UnitDetail.gameObject );
			this.m_UnitDetail = null;
		}
	}

	/// <summary>
	/// Picks the combine-open prefab only when the global combine flag and isShowAddSkill are both
	/// true; for example a true flag with isShowAddSkill false still loads the plain prefab.
	/// </summary>
	private void CreateWeaponSkillDetail(bool isShowAddSkill)
	{

		string filePath;
		if (Singleton<GlobalDataManager>.I.isWeaponCombineOpen && isShowAddSkill == true)
		{
			filePath = "UI/Prefabs/UI_WeaponSkillDetail_CombineOpen";
		}
		else
		{
			filePath = "UI/Prefabs/UI_WeaponSkillDetail";
		}
		GameObject resObj = Instantiate( Resources.Load(filePath) ) as GameObject;
		// A loaded asset that is not a GameObject makes the cast null; the field then stays null
		// and the Open method does nothing.
		if( resObj != null )
		{
			resObj.transform.parent        = this.transform;
			resObj.transform.localScale    = Vector3.one;
			resObj.transform.position      = Vector3.zero;
			this.m_WeaponSkillDetail = resObj.GetComponent<UI_WeaponSkillDetail>();
		}
	}

	private void DestroyWeaponSkillDetail()
	{
		if( this.m_WeaponSkillDetail != null )
		{
			Destroy( this.m_WeaponSkillDetail.gameObject );
			this.m_WeaponSkillDetail = null;
		}
	}

	private void CreateWeaponCustomSkillDetail()
	{
		string filePath = "UI/Prefabs/UI_WeaponCustomSkillDetail";
		GameObject resObj = Instantiate( Resources.Load(filePath) ) as GameObject;
		if( resObj != null )
		{
			resObj.transform.parent        = this.transform;
			resObj.transform.localScale    = Vector3.one;
			resObj.transform.position      = Vector3.zero;
			this.m_WeaponCustomSkillDetail = resObj.GetComponent<UI_WeaponCustomSkillDetail>();
		}
	}

	/// <summary>
	/// Appearance and element menus share the ChangeModelMenu component but come from different
	/// prefabs.
	/// </summary>
	private void CreateWeaponAppearanceChangeMenu()
	{
		const string filePath = "UI/Prefabs/UI_WeaponAppearanceChangeMenu";
		GameObject resObj = Instantiate(Resources.Load(filePath)) as GameObject;
		if (resObj != null)
		{
			resObj.transform.parent = this.transform;
			resObj.transform.localScale = Vector3.one;
			resObj.transform.position = Vector3.zero;
			this.m_WeaponAppearanceChangeMenu = resObj.GetComponent<ChangeModelMenu>();
		}
	}

	/// <summary>
	/// 属性変更メニューの作成
	/// </summary>
	private void CreateWeaponElementChangeMenu()
	{
		const string filePath = "UI/Prefabs/UI_WeaponElementChangeMenu";
		GameObject resObj = Instantiate(Resources.Load(filePath)) as GameObject;
		if (resObj != null)
		{
			resObj.transform.parent = this.transform;
			resObj.transform.localScale = Vector3.one;
			resObj.transform.position = Vector3.zero;
			this.m_WeaponElementChangeMenu = resObj.GetComponent<ChangeModelMenu>();
		}
	}

	private void DestroyWeaponCustomSkillDetail()
	{
		if( this.m_WeaponCustomSkillDetail != null )
		{
			Destroy( this.m_WeaponCustomSkillDetail.gameObject );
			this.m_WeaponCustomSkillDetail = null;
		}
	}

	private void DestroyWeaponAppearanceChangeMenu()
	{
		if (this.m_WeaponAppearanceChangeMenu != null)
		{
			Destroy(this.m_WeaponAppearanceChangeMenu.gameObject);
			this.m_WeaponAppearanceChangeMenu = null;
		}
	}

	/// <summary>
	/// 属性変更メニューの破棄
	/// </summary>
	private void DestroyWeaponElementChangeMenu()
	{
		if (this.m_WeaponElementChangeMenu != null)
		{
			Destroy(this.m_WeaponElementChangeMenu.gameObject);
			this.m_WeaponElementChangeMenu = null;
		}
	}

	private void CreateActionSkillDetail()
	{
		string filePath = "UI/Prefabs/UI_ActionSkillDetail";
		GameObject resObj = Instantiate( Resources.Load(filePath) ) as GameObject;
		if( resObj != null )
		{
			resObj.transform.parent        = this.transform;
			resObj.transform.localScale    = Vector3.one;
			resObj.transform.position      = Vector3.zero;
			this.m_ActionSkillDetail = resObj.GetComponent<UI_ActionSkillDetail>();
		}
	}

	private void DestroyActionSkillDetail()
	{
		if( this.m_ActionSkillDetail != null )
		{
			Destroy( this.m_ActionSkillDetail.gameObject );
			this.m_ActionSkillDetail = null;
		}
	}

	private void CreateRuneDriveSkillDetailWindow()
	{
		string filePath = "UI/Prefabs/UI_RuneDriveSkillDetailWindow";
		GameObject resObj = Instantiate( Resources.Load(filePath) ) as GameObject;
		if( resObj != null ) {
			resObj.transform.parent        = this.transform;
			resObj.transform.localScale    = Vector3.one;
			resObj.transform.position      = Vector3.zero;
			this.m_RuneDriveSkillDetailWindow = resObj.GetComponent<UI_RuneDriveSkillDetailWindow>();
		}
	}

	/// <summary>
	/// Early return on null keeps this safe to call before anything was created, as each Init
	/// method does.
	/// </summary>
	private void DestroyRuneDriveSkillDetailWindow()
	{
		if( this.m_RuneDriveSkillDetailWindow == null ) {
			return;
		}

		Destroy( this.m_RuneDriveSkillDetailWindow.gameObject );
		this.m_RuneDriveSkillDetailWindow = null;
	}

	private void CreateExBoardSkillDetail()
	{
		string filePath = "UI/Prefabs/UI_ExBoardSkillDetail";
		GameObject resObj = Instantiate( Resources.Load(filePath) ) as GameObject;
		if( resObj != null )
		{
			resObj.transform.parent        = this.transform;
			resObj.transform.localScale    = Vector3.one;
			resObj.transform.position      = Vector3.zero;
			this.m_ExBoardSkillDetail = resObj.GetComponent<UI_ExBoardSkillDetail>();
		}
	}

	private void DestroyExBoardSkillDetail()
	{
		if( this.m_ExBoardSkillDetail != null )
		{
			Destroy( this.m_ExBoardSkillDetail.gameObject );
			this.m_ExBoardSkillDetail = null;
		}
	}

	/// <summary>
	/// The parameter named transform hides the component's own transform, so the costume menu lives
	/// under the caller's object rather than this menu, and CloseAll never touches it.
	/// </summary>
	private void CreateChangeCostumeMenu(Transform transform)
	{
		// Any earlier costume menu is destroyed first so only one exists at a time.
		DestroyChangeCostumeMenu();

		string filePath = "UI/Prefabs/UI_ChangeCostumeMenu";
		GameObject resObj = Instantiate( Resources.Load(filePath) ) as GameObject;
		if ( resObj != null )
		{
			resObj.transform.parent        = transform;
			resObj.transform.localScale    = Vector3.one;
			resObj.transform.position      = Vector3.zero;
			this.m_ChangeCostumeMenu = resObj.GetComponent<UI_ChangeCostumeMenu>();
		}
	}

	private void DestroyChangeCostumeMenu()
	{
		if( this.m_ChangeCostumeMenu != null )
		{
			Destroy( this.m_ChangeCostumeMenu.gameObject );
			this.m_ChangeCostumeMenu = null;
		}
	}

	/// <summary>
	/// Like the costume menu, the monster list is parented under the caller-supplied transform and
	/// replaced if one already exists.
	/// </summary>
	private void CreateMonsterInfoList(Transform transform)
	{
		DestroyMonsterInfoList();

		string filePath = "UI/Prefabs/UI_MonsterInfoList";
		GameObject resObj = Instantiate( Resources.Load(filePath) ) as GameObject;
		if ( resObj != null )
		{
			resObj.transform.parent = transform;
			resObj.transform.localScale = Vector3.one;
			resObj.transform.position = Vector3.zero;
			this.m_MonsterInfoList = resObj.GetComponent<UI_MonsterInfoList>();
		}
	}

	private void DestroyMonsterInfoList()
	{
		if ( m_MonsterInfoList != null )
		{
			Destroy( this.m_MonsterInfoList.gameObject );
			this.m_MonsterInfoList = null;
		}
	}

	#region New Icon

	/// <summary>
	/// One lazily created "new" icon per standard bottom button; sized by MAX (5), so KR_SHOP,
	/// which equals MAX, has no slot here.
	/// </summary>
	private UI_NewIcon[] m_NewIcons = new UI_NewIcon[(int)BottomButtonKind.MAX];

	/// <summary>
	/// Inspector roots for the "new" icons, indexed by BottomButtonKind; the array may be shorter
	/// than MAX, so every loop checks its length.
	/// </summary>
	[SerializeField]
	private GameObject[] m_BottomButtonNewSpriteRoots;

	/// <summary>
	/// Hides the icon and root for every standard button kind.
	/// </summary>
	private void InactiveBottomButtonNew()
	{
		for( int i = 0; i < (int)BottomButtonKind.MAX; i++ ) {
			InactiveBottomButtonNew( (BottomButtonKind)i );
		}
	}

	/// <summary>
	/// Ignores kinds outside both arrays; for example KR_SHOP (5) returns at once, as does index 3
	/// when only three roots are assigned.
	/// </summary>
	public void InactiveBottomButtonNew( BottomButtonKind kind )
	{
		int idx = (int)kind;
		if ( idx >= (int)BottomButtonKind.MAX || m_BottomButtonNewSpriteRoots.Length <= idx ) {
			return;
		}

		// The animation is stopped before deactivating so the icon does not resume mid-animation
		// when shown again.
		if ( m_NewIcons[idx] != null ) {
			m_NewIcons[idx].StopAnimation();
			m_NewIcons[idx].gameObject.SetActive( false );
		}
		if ( m_BottomButtonNewSpriteRoots[idx] != null ) {
			m_BottomButtonNewSpriteRoots[idx].gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Only the quest and portal buttons can ever show a "new" badge, and none do while any
	/// tutorial is running.
	/// </summary>
	private bool IsDispBottomButtonNew( int index )
	{
		if ( Singleton<GlobalDataManager>.I.m_Tutorial.IsTutorial() ) {
			return false;
		}

		BottomButtonKind kind = (BottomButtonKind)index;
		switch ( kind ) {
		case BottomButtonKind.QUEST:
			return Singleton<GlobalDataManager>.I.IsDispNewOnQuestButton;
		case BottomButtonKind.PORTAL:
			return Singleton<GlobalDataManager>.I.IsDispNewOnPortalButton;
		}

		return false;
	}

	/// <summary>
	/// For each standard button: show and animate the icon when the flag is set and no footer
	/// banner is configured for that index, hide only the icon when its root is missing, and
	/// otherwise hide both through InactiveBottomButtonNew.
	/// </summary>
	private void SetupBottomButtonNew()
	{
		for( int i = 0; i < (int)BottomButtonKind.MAX; i++ ) {
			// Stops at the first index past the roots array; later buttons keep whatever state
			// they had.
			if ( m_BottomButtonNewSpriteRoots.Length <= i ) {
				break;
			}
			GameObject parent = m_BottomButtonNewSpriteRoots[i];

			// A configured footer banner takes precedence, so a button with a banner file name
			// never gets the "new" icon even when its flag is set.
			if ( IsDispBottomButtonNew( i ) && !IsFooterBanner( i ) ) {
				if ( parent != null && parent.gameObject != null ) {
					if ( m_NewIcons[i] == null ) {
						GameObject resObj = Instantiate( Resources.Load( "UI/Prefabs/Common/UI_NewIcon" ) ) as GameObject;
						// If the icon prefab fails to load, the whole loop stops, leaving the
						// remaining buttons untouched.
						if ( resObj == null ) {
							break;
						}
						resObj.transform.parent = parent.transform;
						resObj.transform.localScale = Vector3.one;
						resObj.transform.localPosition = Vector3.zero;
						m_NewIcons[i] = resObj.gameObject.GetComponent<UI_NewIcon>();
					}

					// The root has to be re-enabled here because InactiveBottomButtonNew
					// deactivates roots as well as icons.
					parent.gameObject.SetActive( true );
					m_NewIcons[i].gameObject.SetActive( true );
					// Show / Hide はシーンごとにそれぞれの処理のタイミングでおこなう
					m_NewIcons[i].PlayAnimation();
				} else {
					if ( m_NewIcons[i] != null ) {
						m_NewIcons[i].StopAnimation();
						m_NewIcons[i].gameObject.SetActive( false );
					}
				}
			} else {
				InactiveBottomButtonNew( (BottomButtonKind)i );
			}
		}
	}

	#endregion

	#region Footer Banner

	/// <summary>
	/// Banner textures indexed by BottomButtonKind; SetupLocalizeKr grows this to six entries so
	/// index 5 is the shop banner.
	/// </summary>
	[SerializeField]
	private UITexture[] m_TextureBottomFooterBanner;

	/// <summary>
	/// フッターバナーの生成
	/// </summary>
	private void CreateFooterBanner()
	{
		// Hides every banner slot and drops its texture; Awake calls this after SetupLocalizeKr so
		// the added shop slot is reset too.
		for ( int i = 0; i < m_TextureBottomFooterBanner.Length; i++ )
		{
			m_TextureBottomFooterBanner[i].gameObject.SetActive( false );
			m_TextureBottomFooterBanner[i].mainTexture = null;
		}
	}

	/// <summary>
	/// フッターバナーの読み込み
	/// </summary>
	private IEnumerator LoadFooterBanner(int icon_type)
	{
		// The file name comes from GlobalDataManager for this index; an empty name means no banner
		// for this slot.
		string fileName = Singleton<GlobalDataManager>.I.GetFooterBannerImageFileName(icon_type);
		// Hidden first so a stale texture is not shown while the new one loads or if loading
		// yields nothing.
		m_TextureBottomFooterBanner[icon_type].gameObject.SetActive( false );
		// For the shop slot (index 5), an image name from OutGameManager's home-icon parameter
		// overrides the global name, building a path under TexturesDL/FooterBanner/ShopKr/ ending
		// in .png; with no parameter or an empty image the global name is kept.
		if ( icon_type == 5 ) {
			HomeIconBalloonModel.HomeIconParam param = Singleton<OutGameManager>.I.GetHomeIconParamKr( 5 );
			if ( param != null && !string.IsNullOrEmpty( param.img )) {
				fileName = "TexturesDL/FooterBanner/ShopKr/" + param.img + ".png";
			}
		}

		if ( !string.IsNullOrEmpty( fileName ) )
		{
			 // Waits for ResourceManager to finish; only a non-null asset shows the banner and
			 // starts its bounce, so a failed load leaves the slot hidden.
			 yield return StartCoroutine(Singleton<ResourceManager>.I.LoadAsync(fileName, this, (AssetModel assets) =>
			{
				 if ( assets.asset != null )
				{
					Texture texture = assets.asset as Texture;
					m_TextureBottomFooterBanner[icon_type].mainTexture = texture;
					m_TextureBottomFooterBanner[icon_type].gameObject.SetActive( true );
					SetBoundAnimationKr(m_TextureBottomFooterBanner[icon_type].gameObject);
				}
			}));
		}
		else {
			// No file name: the slot keeps no texture and stays hidden from the earlier
			// SetActive(false).
			m_TextureBottomFooterBanner[icon_type].mainTexture = null;
		}
	}

	/// <summary>
	/// True only when the index is inside the banner array and GlobalDataManager gives a non-empty
	/// file name for it; the shop override in LoadFooterBanner is not consulted here.
	/// </summary>
	private bool IsFooterBanner(int i_idx)
	{
		if ( m_TextureBottomFooterBanner.Length <= i_idx ) {
			return false;
		}
		string fileName = Singleton<GlobalDataManager>.I.GetFooterBannerImageFileName(i_idx);
		if ( string.IsNullOrEmpty( fileName ) ) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Footer banners are suppressed for the whole tutorial.
	/// </summary>
	private bool IsEnableFooterBanner()
	{
		if ( Singleton<GlobalDataManager>.I.m_Tutorial.IsTutorial() ) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// フッターバナーの設定
	/// </summary>
	private void SetupFooterBanner()
	{
		// Starts one independent load coroutine per slot, or clears every slot during the
		// tutorial; the index counter keeps coroutine arguments aligned with array positions.
		int index = 0;
		foreach( UITexture child in m_TextureBottomFooterBanner ) {
			if ( IsEnableFooterBanner() ) {
				StartCoroutine( LoadFooterBanner(index) );
			}
			else {
				child.mainTexture = null;
				child.gameObject.SetActive( false );
			}
			index++;
		}
	}

	#endregion

	[SerializeField]
	UIButton m_ButtonAchievement;
	[SerializeField]
	private UISprite m_SpriteIconAchievement_ios;
	[SerializeField]
	private UISprite m_SpriteIconAchievement_ggl;

	/// <summary>
	/// Purchase type 1 hides the achievement button entirely; any other type shows the Google icon
	/// and hides the iOS icon, each null-checked.
	/// </summary>
	private void SetupPlatform()
	{
		//アチーブメント
		if( Native.GetPurchaseType() == 1 ) {
			m_ButtonAchievement.gameObject.SetActive( false );
		} else {
			if ( m_SpriteIconAchievement_ggl != null ) {
				m_SpriteIconAchievement_ggl.gameObject.SetActive( true );
			}
			if ( m_SpriteIconAchievement_ios != null ) {
				m_SpriteIconAchievement_ios.gameObject.SetActive( false );
			}
		}
	}

	private void OpenCommonMenu()
	{
		// Opening the panel also redoes its layout, since code display and friend-link state can
		// change between openings.
		m_CommonMenu.SetActive(true);

		// The serial button is visible only when codeDispFlag is set; the same flag enlarges the
		// background below so the extra button fits.
		m_CommonMenuButtonSerial.gameObject.SetActive( Singleton<GlobalDataManager>.I.m_Player.info.codeDispFlag );
		if ( Singleton<GlobalDataManager>.I.m_Player.info.codeDispFlag ) {
			// With codes shown the background is moved down 50 units and stretched to a height of
			// 900, and the headline is raised to y 385.
			Transform footer = m_CommonMenu.transform.FindChild( "Sprite BG" );
			if ( footer != null ) {
				footer.SetLocalPosition( 0.0f, -50.0f, 0.0f );
				footer.GetComponent<UISprite>().height = 900;
			}
			footer = m_CommonMenu.transform.FindChild( "Sprite BG/Sprite (pl_dialog_headline)" );
			if ( footer != null ) {
				footer.SetLocalPosition( 0.0f, 385.0f, 0.0f );
			}
		}

		// Friend-link layout needs a modified name and the friend-link app argument; it puts the
		// mutual-follow button in slot 0 and pushes the other buttons one slot down.
		if ( Singleton<GlobalDataManager>.I.m_Player.info.IsModiedName && Singleton<GlobalDataManager>.I.m_AppArgKeys.ContainsKey( GlobalDataManager.APPARGKEY_FRIENDLINK ) )
		{
			// With fewer than five stored positions nothing is moved and the mutual-follow button
			// keeps its previous visibility.
			if ( 5 <= commonButtonPos.Length ) {
				m_CommonMenuButtonMutualFollow.gameObject.SetActive( true );
				m_CommonMenuButtonMutualFollow.transform.localPosition = commonButtonPos[0];
				m_CommonMenuButtonFriend.transform.localPosition = commonButtonPos[1];
				m_CommonMenuButtonProfile.transform.localPosition = commonButtonPos[2];
				m_CommonMenuButtonOption.transform.localPosition = commonButtonPos[3];
				m_CommonMenuButtonSerial.transform.localPosition = commonButtonPos[4];
				// The login-stamp button's container shares the serial button's slot; its parent
				// is moved because the button sits inside the instantiated container.
				if ( m_CommonMenuButtonLoginStampKr != null ) {
					m_CommonMenuButtonLoginStampKr.transform.parent.localPosition = commonButtonPos[4];
				}

				// With codes shown in this layout the serial button and the title button get fixed
				// positions instead of stored slots.
				if ( Singleton<GlobalDataManager>.I.m_Player.info.codeDispFlag ) {
					m_CommonMenuButtonSerial.transform.SetLocalPosition( -145.0f, -320.0f, 0.0f );
					Transform title = m_CommonMenu.transform.FindChild( "Button (Title) CommonMenu" );
					if ( title != null ) {
						title.SetLocalPosition( -145.0f, -450.0f, 0.0f );
					}
				}
			}
		}
		else if ( 4 <= commonButtonPos.Length ) {
			m_CommonMenuButtonMutualFollow.gameObject.SetActive( false );
			m_CommonMenuButtonFriend.transform.localPosition = commonButtonPos[0];
			m_CommonMenuButtonProfile.transform.localPosition = commonButtonPos[1];
			m_CommonMenuButtonOption.transform.localPosition = commonButtonPos[2];
			m_CommonMenuButtonSerial.transform.localPosition = commonButtonPos[3];
			if ( m_CommonMenuButtonLoginStampKr != null ) {
				m_CommonMenuButtonLoginStampKr.transform.parent.localPosition = commonButtonPos[3];
			}

			if ( Singleton<GlobalDataManager>.I.m_Player.info.codeDispFlag ) {
				m_CommonMenuButtonSerial.transform.localPosition = commonButtonPos[4];
			}
		}

		// Badge counts and the top menu are refreshed each time the panel opens.
		UpdateCommonMenuBadgeKr();
	}

	public void CloseAll()
	{
		// Tears the whole layer down: menus hidden, common menu and serial input closed, login
		// stamp closed, and every single-instance window destroyed.
		CloseTopMenu();
		CloseBottomMenu();

		m_CommonMenu.SetActive(false);
		m_SerialInput.Close();
		// Login-stamp button visibility is recomputed here: shown only when the player's
		// login-stamp flag is set outside the tutorial, in which case the background is stretched
		// to 1.1 vertically.
		if ( m_CommonMenuButtonLoginStampKr != null ) {
			bool isActive = Singleton<GlobalDataManager>.I.m_Player.info.loginStampDispFlag && !Singleton<GlobalDataManager>.I.m_Tutorial.IsTutorial();
			m_CommonMenuButtonLoginStampKr.gameObject.SetActive( isActive );
			Transform footer = m_CommonMenu.transform.FindChild( "Sprite BG" );
			if ( footer != null ) {
				if ( isActive ) {
					footer.SetLocalScale( 1.0f, 1.1f, 1.0f );
				}
				else {
					footer.SetLocalScaleOne();
				}
			}
		}
		if ( m_LoginStampKr != null ) {
			m_LoginStampKr.Close();
		}
		// Clears the present guard so the present button works again after a forced close.
		m_IsPresentOpenKr = false;

		if(this.m_UserStatus != null)
		{
			Destroy(this.m_UserStatus.gameObject);
			this.m_UserStatus = null;
		}

		if(this.m_Option != null)
		{
			Destroy(this.m_Option.gameObject);
			this.m_Option = null;
		}

		if(this.m_ItemList != null)
		{
			Destroy(this.m_ItemList.gameObject);
			this.m_ItemList = null;
		}

		if(this.m_Present != null)
		{
			Destroy(this.m_Present.gameObject);
			this.m_Present = null;
		}

		if(this.m_TownMission != null)
		{
			Destroy(this.m_TownMission.gameObject);
			this.m_TownMission = null;
		}

		if(this.m_TownMissionQuestCondition != null)
		{
			Destroy(this.m_TownMissionQuestCondition.gameObject);
			this.m_TownMissionQuestCondition = null;
		}

		if(m_OpenUI != null)
		{
			Destroy(m_OpenUI.gameObject);
			m_OpenUI = null;
		}

		if(this.m_ExBoard != null)
		{
			Destroy(this.m_ExBoard.gameObject);
			this.m_ExBoard = null;
		}

		// The unit-detail window is only hidden, because it is built once in Awake and reused.
		if(this.m_UnitDetail != null)
		{
			this.m_UnitDetail.gameObject.SetActive(false);
		}

		if(null != m_MutualFollow){
			Destroy(m_MutualFollow.gameObject);
			m_MutualFollow = null;
		}

		// Destroys the inspector-assigned roulette too; the field stays null until the Roulette
		// setter supplies another.
		if (null != m_Roulette) {
			Destroy(m_Roulette.gameObject);
			m_Roulette = null;
		}
	}

	private void OpenLockedMessage()
	{
		// Shows the localized locked-menu message; closing it also clears the present guard that
		// OnButtonPresent sets before checking the name.
		string msg = Singleton<MessageManager>.I.GetMessage( Message.Common_msg.MENU_WARN_LOCKED );
		Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, msg, (Dialog.Result ret) =>
		{
			m_IsPresentOpenKr = false;
		} );
	}

	public void OpenTopMenu()
	{
		// SetupPlatform runs again on every open so the achievement button follows the current
		// purchase type.
		SetupPlatform();
		m_TopMenu.Refresh();
		m_TopMenu.gameObject.SetActive(true);
	}

	public void CloseTopMenu()
	{
		m_TopMenu.gameObject.SetActive(false);
	}

	public bool IsActiveTopMenu()
	{
		// activeSelf reads only this object's own flag, so it can be true while a parent is
		// inactive.
		return m_TopMenu.gameObject.activeSelf;
	}

	public bool IsActiveBottomMenu()
	{
		return m_BottomMenu.gameObject.activeSelf;
	}

	/// <summary>
	/// Records the last ScreenInTopMenu or ScreenOutTopMenu call, not whether the slide has
	/// finished; the partial slide methods leave it unchanged.
	/// </summary>
	public bool isInScreenTopMenu { get; private set; }
	public bool IsInScreenBottomMenu
	{
		get
		{
			return m_isInScreenBottomMenu;
		}
	}

	public void CreateMenuFinger()
	{
		// Points a tutorial finger at the top-menu button.
		CreateFinger(m_TopMenuMenuButton.gameObject.transform);
	}

	void CreateFinger(Transform parent)
	{
		// Reuses one finger instance and moves it under the new parent with a reset local
		// transform.
		if (m_MenuFinger == null) {
			m_MenuFinger = UI_Finger.Create();
		}
		m_MenuFinger.transform.SetParentAndReset(parent);
	}

	private void DestroyFinger()
	{
		if (m_MenuFinger != null) {
			Destroy(m_MenuFinger.gameObject);
			m_MenuFinger = null;
		}
	}

	/// <summary>
	/// Slides the status panel and the item and menu buttons into place; their off-screen rest
	/// positions are 260 up for the status and 400 to either side for the buttons.
	/// </summary>
	public void ScreenInTopMenu(float time = 1.0f)
	{
		isInScreenTopMenu = true;
		// Named tweens are stopped first so a new slide never fights one still running on the same
		// object.
		iTween.StopByName(m_TopMenuStatus.gameObject, "ScreenAnimation");
		iTween.StopByName(m_TopMenuItemButton.gameObject, "ScreenAnimation");
		iTween.StopByName(m_TopMenuMenuButton.gameObject, "ScreenAnimation");

		// Exact comparison: only a time of exactly 0 snaps into place; any other value, even
		// 0.001, restarts from off-screen and tweens.
		if (time == 0.0f) {
			m_TopMenuStatus.transform.localPosition = Vector3.zero;
			m_TopMenuItemButton.transform.localPosition = Vector3.zero;
			m_TopMenuMenuButton.transform.localPosition = Vector3.zero;
		} else {
			// The animated path always restarts from the off-screen positions, so calling this
			// while already shown replays the full slide.
			m_TopMenuStatus.transform.localPosition = new Vector3(0.0f, 260.0f);
			m_TopMenuItemButton.transform.localPosition = new Vector3(-400.0f, 0.0f);
			m_TopMenuMenuButton.transform.localPosition = new Vector3(400.0f, 0.0f);
			iTween.MoveTo(m_TopMenuStatus.gameObject, iTween.Hash(
					"name", "ScreenAnimation",
					"y", 0.0f,
					"islocal", true,
					"time", time,
					"easetype", iTween.EaseType.easeOutQuad));
			iTween.MoveTo(m_TopMenuItemButton.gameObject, iTween.Hash(
					"name", "ScreenAnimation",
					"x", 0.0f,
					"islocal", true,
					"time", time,
					"easetype", iTween.EaseType.easeOutQuad));
			iTween.MoveTo(m_TopMenuMenuButton.gameObject, iTween.Hash(
					"name", "ScreenAnimation",
					"x", 0.0f,
					"islocal", true,
					"time", time,
					"easetype", iTween.EaseType.easeOutQuad));
		}
	}

	/// <summary>
	/// Mirror of ScreenInTopMenu: snaps off-screen for time 0, otherwise restarts from the
	/// on-screen positions and tweens out with easeOutQuad.
	/// </summary>
	public void ScreenOutTopMenu(float time = 1.0f)
	{
		isInScreenTopMenu = false;
		iTween.StopByName(m_TopMenuStatus.gameObject, "ScreenAnimation");
		iTween.StopByName(m_TopMenuItemButton.gameObject, "ScreenAnimation");
		iTween.StopByName(m_TopMenuMenuButton.gameObject, "ScreenAnimation");

		if (time == 0.0f) {
			m_TopMenuStatus.transform.localPosition = new Vector3(0.0f, 260.0f);
			m_TopMenuItemButton.transform.localPosition = new Vector3(-400.0f, 0.0f);
			m_TopMenuMenuButton.transform.localPosition = new Vector3(400.0f, 0.0f);
		} else {
			m_TopMenuStatus.transform.localPosition = Vector3.zero;
			m_TopMenuItemButton.transform.localPosition = Vector3.zero;
			m_TopMenuMenuButton.transform.localPosition = Vector3.zero;
			iTween.MoveTo(m_TopMenuStatus.gameObject, iTween.Hash(
					"name", "ScreenAnimation",
					"y", 260.0f,
					"islocal", true,
					"time", time,
					"easetype", iTween.EaseType.easeOutQuad));
			iTween.MoveTo(m_TopMenuItemButton.gameObject, iTween.Hash(
					"name", "ScreenAnimation",
					"x", -400.0f,
					"islocal", true,
					"time", time,
					"easetype", iTween.EaseType.easeOutQuad));
			iTween.MoveTo(m_TopMenuMenuButton.gameObject, iTween.Hash(
					"name", "ScreenAnimation",
					"x", 400.0f,
					"islocal", true,
					"time", time,
					"easetype", iTween.EaseType.easeOutQuad));
		}
	}

	/// <summary>
	/// Slides only the item and menu buttons; the status panel and isInScreenTopMenu are left as
	/// they are.
	/// </summary>
	public void ScreenInItemAndMenu(float time = 1.0f)
	{
		iTween.StopByName(m_TopMenuItemButton.gameObject, "ScreenAnimation");
		iTween.StopByName(m_TopMenuMenuButton.gameObject, "ScreenAnimation");

		if (time == 0.0f) {
			m_TopMenuItemButton.transform.localPosition = Vector3.zero;
			m_TopMenuMenuButton.transform.localPosition = Vector3.zero;
		} else {
			m_TopMenuItemButton.transform.localPosition = new Vector3(-400.0f, 0.0f);
			m_TopMenuMenuButton.transform.localPosition = new Vector3(400.0f, 0.0f);
			iTween.MoveTo(m_TopMenuItemButton.gameObject, iTween.Hash(
					"name", "ScreenAnimation",
					"x", 0.0f,
					"islocal", true,
					"time", time,
					"easetype", iTween.EaseType.easeOutQuad));
			iTween.MoveTo(m_TopMenuMenuButton.gameObject, iTween.Hash(
					"name", "ScreenAnimation",
					"x", 0.0f,
					"islocal", true,
					"time", time,
					"easetype", iTween.EaseType.easeOutQuad));
		}
	}

	/// <summary>
	/// Mirror of ScreenInItemAndMenu for the two side buttons only.
	/// </summary>
	public void ScreenOutItemAndMenu(float time = 1.0f)
	{
		iTween.StopByName(m_TopMenuItemButton.gameObject, "ScreenAnimation");
		iTween.StopByName(m_TopMenuMenuButton.gameObject, "ScreenAnimation");

		if (time == 0.0f) {
			m_TopMenuItemButton.transform.localPosition = new Vector3(-400.0f, 0.0f);
			m_TopMenuMenuButton.transform.localPosition = new Vector3(400.0f, 0.0f);
		} else {
			m_TopMenuItemButton.transform.localPosition = Vector3.zero;
			m_TopMenuMenuButton.transform.localPosition = Vector3.zero;
			iTween.MoveTo(m_TopMenuItemButton.gameObject, iTween.Hash(
					"name", "ScreenAnimation",
					"x", -400.0f,
					"islocal", true,
					"time", time,
					"easetype", iTween.EaseType.easeOutQuad));
			iTween.MoveTo(m_TopMenuMenuButton.gameObject, iTween.Hash(
					"name", "ScreenAnimation",
					"x", 400.0f,
					"islocal", true,
					"time", time,
					"easetype", iTween.EaseType.easeOutQuad));
		}
	}

	/// <summary>
	/// Slides only the status panel up 260 units; there is no matching slide-in, ScreenInTopMenu
	/// brings it back.
	/// </summary>
	public void ScreenOutTopStatus(float time = 1.0f)
	{
		iTween.StopByName(m_TopMenuStatus.gameObject, "ScreenAnimation");
		if (time == 0.0f) {
			m_TopMenuStatus.transform.localPosition = new Vector3(0.0f, 260.0f);
		} else {
			m_TopMenuStatus.transform.localPosition = Vector3.zero;
			iTween.MoveTo(m_TopMenuStatus.gameObject, iTween.Hash(
					"name", "ScreenAnimation",
					"y", 260.0f,
					"islocal", true,
					"time", time,
					"easetype", iTween.EaseType.easeOutQuad));
		}
	}

	public void RefreshTopMenu()
	{
		m_TopMenu.Refresh();
	}

	#region Bottommenu
	/// <summary>
	/// 下部メニューボタンの種類
	/// </summary>
	public enum BottomButtonKind {
		/// <summary>
		/// Values index m_NewIcons, m_BottomButtonNewSpriteRoots and m_TextureBottomFooterBanner,
		/// so their order must match those arrays.
		/// </summary>
		QUEST = 0,
		TOWN = 1,
		PARTY = 2,
		PORTAL = 3,
		GACHA = 4,

		/// <summary>
		/// MAX counts the five standard buttons; KR_SHOP reuses the value 5, making it the sixth
		/// banner slot but out of range for the "new" icon arrays.
		/// </summary>
		MAX = 5,

		// KR版固有
		KR_SHOP = MAX,
	}

	public void OpenBottomMenu()
	{
		// Activates the bar, then applies tutorial locks, banners, "new" badges, tutorial fingers
		// and the current-scene light in that order, ending with the request badges.
		m_BottomMenu.SetActive(true);
		// Sprite names switch to the "_off" variants only when OutGameManager exists; the button
		// enabled states below are applied either way.
		if (Singleton<OutGameManager>.IsValid()) {
			m_SpriteBottomQuest.spriteName = Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableQuest() ? "btn_bottom_quest" : "btn_bottom_quest_off";
			m_SpriteBottomTown.spriteName = Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableTown() ? "btn_bottom_town" : "btn_bottom_town_off";
			m_SpriteBottomInn.spriteName = Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableInn() ? "btn_bottom_deck" : "btn_bottom_deck_off";
			m_SpriteBottomPortal.spriteName = Singleton<GlobalDataManager>.I.m_Tutorial.IsEnablePortal() ? "btn_bottom_portal" : "btn_bottom_portal_off";
			m_SpriteBottomGacha.spriteName = Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableGacha() ? "btn_bottom_gacha" : "btn_bottom_gacha_off";
			// The shop button follows the gacha unlock, both for its sprite and, further down, for
			// its enabled state and label.
			m_SpriteBottomShop.spriteName = Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableGacha() ? "btn_bottom_shop" : "btn_bottom_shop_off";
		}
		// Chained assignment sets the collider and the button's enabled state to the same unlock
		// value, so a locked button neither reacts nor receives hits.
		m_ButtonBottomQuest.isEnabled         = m_ButtonBottomQuest.collider.enabled         = Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableQuest();
		m_ButtonBottomTown.isEnabled          = m_ButtonBottomTown.collider.enabled          = Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableTown();
		m_ButtonBottomInn.isEnabled           = m_ButtonBottomInn.collider.enabled           = Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableInn();
		m_ButtonBottomPortal.isEnabled        = m_ButtonBottomPortal.collider.enabled        = Singleton<GlobalDataManager>.I.m_Tutorial.IsEnablePortal();
		m_ButtonBottomGacha.isEnabled         = m_ButtonBottomGacha.collider.enabled         = Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableGacha();
		m_SpriteBottomQuestLabel.gameObject.SetActive( Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableQuest() );
		m_SpriteBottomTownLabel.gameObject.SetActive( Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableTown() );
		m_SpriteBottomInnLabel.gameObject.SetActive( Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableInn() );
		m_SpriteBottomPortalLabel.gameObject.SetActive( Singleton<GlobalDataManager>.I.m_Tutorial.IsEnablePortal() );
		m_SpriteBottomGachaLabel.gameObject.SetActive( Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableGacha() );
		m_ButtonBottomShop.isEnabled          = m_ButtonBottomShop.collider.enabled          = Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableGacha();
		m_SpriteBottomShopLabel.gameObject.SetActive( Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableGacha() );

		//ギルドフッターバナーの表示v
		SetupFooterBanner();
		SetupBottomButtonNew();

		// Any finger from an earlier open is removed before deciding whether a new one is needed.
		if (m_TutorialFinger != null) {
			Destroy(m_TutorialFinger.gameObject);
			m_TutorialFinger = null;
		}
		// This local delegate hides the CreateFinger method; it keeps only one tutorial finger and
		// places it 75 units above the target button.
		Func<GameObject, UI_Finger> CreateFinger = delegate (GameObject parent)
			{
				if (m_TutorialFinger != null) {
					Destroy(m_TutorialFinger.gameObject);
					m_TutorialFinger = null;
				}
				GameObject resObj = Instantiate( Resources.Load("UI/Prefabs/UI_Finger") ) as GameObject;
				resObj.transform.parent = parent.transform;
				resObj.transform.localScale = Vector3.one;
				resObj.transform.localPosition = Vector3.up * 75.0f;
				m_TutorialFinger = resObj.GetComponent<UI_Finger>();
				return m_TutorialFinger;
			};

		// Each tutorial check skips its finger when the player is already in that scene; if
		// several checks pass, the last one wins, for example inn and gacha tutorials together
		// leave the finger on gacha.
		if ( Singleton<GlobalDataManager>.I.m_Tutorial.IsQuestTutorial() || Singleton<GlobalDataManager>.I.m_Tutorial.IsGoToWorldTutorial() ) {
			if (Singleton<OutGameManager>.I.GetCurrentScene() != OutGameManager.Scene.Area) {
				CreateFinger(m_ButtonBottomQuest.gameObject);
			}
		}
		if ( Singleton<GlobalDataManager>.I.m_Tutorial.IsTownTutorial() && Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableTown() ) {
			if (Singleton<OutGameManager>.I.GetCurrentScene() != OutGameManager.Scene.Town) {
				CreateFinger(m_ButtonBottomTown.gameObject);
			}
		}
		if ( Singleton<GlobalDataManager>.I.m_Tutorial.IsInnTutorial() ) {
			if (Singleton<OutGameManager>.I.GetCurrentScene() != OutGameManager.Scene.Inn) {
				CreateFinger(m_ButtonBottomInn.gameObject);
			}
		}
		if ( Singleton<GlobalDataManager>.I.m_Tutorial.IsPortalTutorial() ) {
			if (Singleton<OutGameManager>.I.GetCurrentScene() != OutGameManager.Scene.Portal) {
				CreateFinger(m_ButtonBottomPortal.gameObject);
			}
		}
		if ( Singleton<GlobalDataManager>.I.m_Tutorial.IsGachaTutorial() ) {
			if (Singleton<OutGameManager>.I.GetCurrentScene() != OutGameManager.Scene.Gacha) {
				CreateFinger(m_ButtonBottomGacha.gameObject);
			}
		}

		//メニュー選択時ライト
		m_SpriteBottomQuestSelectingLight.gameObject.SetActive(false);
		m_SpriteBottomTownSelectingLight.gameObject.SetActive(false);
		m_SpriteBottomInnSelectingLight.gameObject.SetActive(false);
		m_SpriteBottomPortalSelectingLight.gameObject.SetActive(false);
		m_SpriteBottomGachaSelectingLight.gameObject.SetActive(false);
		// A new TweenColor is added to the chosen light on each open; the light pulses its alpha
		// from 1 to 0 and back every second.
		TweenColor light = null;
		switch (Singleton<OutGameManager>.I.GetCurrentScene())
		{
		case OutGameManager.Scene.Area:
			m_SpriteBottomQuestSelectingLight.gameObject.SetActive(true);
			light = m_SpriteBottomQuestSelectingLight.gameObject.AddComponent<TweenColor>();
			break;
		case OutGameManager.Scene.Town:
			m_SpriteBottomTownSelectingLight.gameObject.SetActive(true);
			light = m_SpriteBottomTownSelectingLight.gameObject.AddComponent<TweenColor>();
			break;
		case OutGameManager.Scene.Inn:
			m_SpriteBottomInnSelectingLight.gameObject.SetActive(true);
			light = m_SpriteBottomInnSelectingLight.gameObject.AddComponent<TweenColor>();
			break;
		case OutGameManager.Scene.Portal:
			m_SpriteBottomPortalSelectingLight.gameObject.SetActive(true);
			light = m_SpriteBottomPortalSelectingLight.gameObject.AddComponent<TweenColor>();
			break;
		case OutGameManager.Scene.Gacha:
			m_SpriteBottomGachaSelectingLight.gameObject.SetActive(true);
			light = m_SpriteBottomGachaSelectingLight.gameObject.AddComponent<TweenColor>();
			break;
		}
		if (light != null) {
			light.from = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			light.to = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			light.duration = 1.0f;
			light.style = UITweener.Style.PingPong;
		}

		// Finishes by refreshing the request badges, the same step OnApplicationPause triggers.
		RefreshBottomMenu();
	}

	public void RefreshBottomMenu()
	{
		//ギルド救援要請バッジ
		if ( m_RequestMutualFollowBadge != null )
		{
			// Shown while GlobalDataManager reports a valid mutual-follow request.
			m_RequestMutualFollowBadge.gameObject.SetActive( Singleton<GlobalDataManager>.I.IsValidMutualFollow() );
		}

		//一緒に遊ぶイベント中
		if ( m_RequestInviteMultiplayBadge != null ) {
			m_RequestInviteMultiplayBadge.gameObject.SetActive( Singleton<GlobalDataManager>.I.IsValidInviteToMulti() );
		}
	}

	public void CloseBottomMenu()
	{
		// Badges are hidden before the bar is deactivated so stopped animations do not restart on
		// the next open.
		InactiveBottomButtonNew();
		m_BottomMenu.SetActive(false);
	}

	/// <summary>
	/// Tracks the last ScreenInBottomMenu or ScreenOutBottomMenu call, read through
	/// IsInScreenBottomMenu.
	/// </summary>
	bool m_isInScreenBottomMenu = false;

	public void ScreenInBottomMenu(float time = 1.0f)
	{
		// Slides the whole bar from 250 units below into place; time 0 snaps instead.
		if (m_BottomMenu.gameObject != null) {
			m_isInScreenBottomMenu = true;
			iTween.StopByName(m_BottomMenu.gameObject, "ScreenAnimation");
			// Each anchor's own y is zeroed while x is kept, so the slide moves buttons from a
			// common baseline.
			foreach (var anchor in m_BottomButtonAnchors) {
				var pos = anchor.gameObject.transform.localPosition;
				pos.y = 0.0f;
				anchor.gameObject.transform.localPosition = pos;
			}
			if (time == 0.0f) {
				m_BottomMenu.transform.localPosition = Vector3.zero;
			} else {
				m_BottomMenu.transform.localPosition = new Vector3(0.0f, -250.0f);
				iTween.MoveTo(m_BottomMenu.gameObject, iTween.Hash(
						"name", "ScreenAnimation",
						"y", 0.0f,
						"islocal", true,
						"time", time,
						"easetype", iTween.EaseType.easeOutQuad));
			}
		}
	}

	public void ScreenOutBottomMenu(float time = 1.0f)
	{
		// Mirror of ScreenInBottomMenu, moving the bar down to y -250.
		if (m_BottomMenu.gameObject) {
			m_isInScreenBottomMenu = false;
			iTween.StopByName(m_BottomMenu.gameObject, "ScreenAnimation");
			foreach (var anchor in m_BottomButtonAnchors) {
				var pos = anchor.gameObject.transform.localPosition;
				pos.y = 0.0f;
				anchor.gameObject.transform.localPosition = pos;
			}
			if (time == 0.0f) {
				m_BottomMenu.transform.localPosition = new Vector3(0.0f, -250.0f);
			} else {
				m_BottomMenu.transform.localPosition = Vector3.zero;
				iTween.MoveTo(m_BottomMenu.gameObject, iTween.Hash(
						"name", "ScreenAnimation",
						"y", -250.0f,
						"islocal", true,
						"time", time,
						"easetype", iTween.EaseType.easeOutQuad));
			}
		}
	}
	#endregion //Bottommenu

	/// <summary>
	/// The brigade's bonuses are the town's, so the screen opens once the town is up: the town
	/// master is read first, and the tribes are the race names.
	/// </summary>
	public void OpenBrigadeInfo(PlayerModel.Param player)
	{
		// With no town manager or no town data, the locked message is shown instead and nothing is
		// requested.
		if (!Singleton<TownManager>.IsValid() || Singleton<TownManager>.I.Data == null)
		{
			OpenLockedMessage();
			return;
		}
		StartCoroutine(OpenBrigadeInfoImp(player));
	}

	private IEnumerator OpenBrigadeInfoImp(PlayerModel.Param player)
	{
		// Input is blocked while the town master request is in flight and released before the
		// result is inspected.
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		TownMasterModel master = null;
		yield return StartCoroutine(Singleton<NetworkManager>.I.Request<TownMasterModel>(TownMasterModel.URL, r => master = r));
		Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
		// A network error shows a dialog and stops; no brigade window is created.
		if (master.Error != App.Network.Error.None)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, master.Error, null);
			yield break;
		}
		GlobalDataManager global = Singleton<GlobalDataManager>.I;
		// The fetched town master replaces the global copy on every open.
		global.townMaster = master.result;
		// The tribe list is filled only when empty, one entry per race name with the key as id and
		// the value as both name and short name.
		if (global.m_TribeMaster.tribeArr.Count == 0)
		{
			yield return StartCoroutine(global.LoadRaceNameMaster());
			foreach (var race in global.m_RaceNameMaster.names)
			{
				global.m_TribeMaster.tribeArr.Add(new TribeMasterModel.TribeParam { id = race.Key, name = race.Value, shortName = race.Value });
			}
		}
		// The brigade window is not stored in any field; its close callback destroys it, and
		// CloseAll does not reach it.
		GameObject resObj = Instantiate( Resources.Load( "UI/Prefabs/UI_BrigadeStatus" ) ) as GameObject;
		resObj.transform.parent = transform;
		resObj.transform.localPosition = Vector3.zero;
		resObj.transform.localScale = Vector3.one;
		resObj.GetComponent<UI_BrigadeStatus>().Open(player, () => Destroy(resObj));
	}

	public void OpenUnitDetail( UnitModel.Param unit, Action onComplete = null, int layer = 0 )
	{
		// Reuses the window built in Awake; closing hides it, runs onComplete and refreshes the
		// badges.
		this.m_UnitDetail.gameObject.SetActive(true);
		this.m_UnitDetail.Open(unit, Dialog.Type.OK, ( i, d ) =>
		{
			this.m_UnitDetail.gameObject.SetActive(false);
			if( onComplete != null )
			{
				onComplete();
			}
			RefreshBadge();
		});
	}

	public void OpenWeaponSkillDetail( WeaponModel.Param weapon, UnitModel.Param unit, bool forceNoDetail = false, Action onComplete = null, bool isShowAccessory = false, bool isShowAddSkill = true)
	{
		// Rebuilt on each call so the prefab variant matches isShowAddSkill; a failed load leaves
		// the field null and nothing opens.
		InitWeaponSkillDetail(isShowAddSkill);
		if( m_WeaponSkillDetail != null )
		{
			m_WeaponSkillDetail.gameObject.SetActive(true);
			m_WeaponSkillDetail.Open(weapon, unit, forceNoDetail, () =>
			{
				// Closing only hides the window; the next open destroys and rebuilds it anyway.
				this.CloseWeaponSkillDetail();
				if(onComplete != null)
				{
					onComplete();
				}
			}, isShowAccessory);
		}
	}

	public void CloseWeaponSkillDetail()
	{
		if( m_WeaponSkillDetail != null )
		{
			m_WeaponSkillDetail.gameObject.SetActive(false);
		}
	}

	public void OpenWeaponCustomSkillDetail( WeaponModel.Param weapon, UnitModel.Param unit, bool forceNoDetail = false, Action onComplete = null )
	{
		// Same rebuild, show and hide-on-close pattern as the weapon skill detail, without the
		// prefab choice.
		InitWeaponCustomSkillDetail();
		if( m_WeaponCustomSkillDetail != null )
		{
			m_WeaponCustomSkillDetail.gameObject.SetActive(true);
			m_WeaponCustomSkillDetail.Open(weapon, unit, forceNoDetail, () =>
			{
				this.CloseWeaponCustomSkillDetail();
				if(onComplete != null)
				{
					onComplete();
				}
			});
		}
	}

	public void OpenWeaponAppearanceChangeMenu(WeaponModel.Param weapon, Action<WeaponModel.Param> onComplete = null)
	{
		// The menu closes and onComplete fires only when it reports complete; a false result
		// leaves it open, and the callback receives the weapon that was passed in.
		InitWeaponAppearanceChangeMenu();
		if (m_WeaponAppearanceChangeMenu != null)
		{
			m_WeaponAppearanceChangeMenu.gameObject.SetActive(true);
			m_WeaponAppearanceChangeMenu.Open(weapon, (complete) =>
			{
				if (complete)
				{
					this.CloseWeaponAppearanceChangeMenu();
					if (onComplete != null)
					{
						onComplete(weapon);
					}
				}
			});
		}
	}

	/// <summary>
	/// 属性変更メニューを開く
	/// </summary>
	public void OpenWeaponElementChangeMenu(WeaponModel.Param weapon, Action<WeaponModel.Param> onComplete)
	{
		// Unlike the appearance menu, the callback receives the weapon object returned by the
		// element menu.
		InitWeaponElementChangeMenu();
		if (m_WeaponElementChangeMenu != null)
		{
			m_WeaponElementChangeMenu.gameObject.SetActive(true);
			m_WeaponElementChangeMenu.OpenElementChangeMenu(weapon, (complete, newWeapon) =>
			{
				if (complete)
				{
					this.CloseWeaponElementChangeMenu();
					if (onComplete != null)
					{
						onComplete(newWeapon);
					}
				}
			});
		}
	}

	public void CloseWeaponCustomSkillDetail()
	{
		if( m_WeaponCustomSkillDetail != null )
		{
			m_WeaponCustomSkillDetail.gameObject.SetActive(false);
		}
	}

	public void CloseWeaponAppearanceChangeMenu()
	{
		if (m_WeaponAppearanceChangeMenu != null)
		{
			m_WeaponAppearanceChangeMenu.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 属性変更メニューを閉じる
	/// </summary>
	public void CloseWeaponElementChangeMenu()
	{
		if (m_WeaponElementChangeMenu != null)
		{
			m_WeaponElementChangeMenu.gameObject.SetActive(false);
		}
	}

	public void OpenActionSkillDetail( UI_ActionSkillDetail.Skill skill, bool forceNoDetail = false, Action onComplete = null, string title = null)
	{
		// The optional title is passed through to the window; closing hides it and then runs
		// onComplete.
		InitActionSkillDetail();
		if( m_ActionSkillDetail != null )
		{
			m_ActionSkillDetail.gameObject.SetActive(true);
			m_ActionSkillDetail.Open(skill, () =>
			{
				this.CloseActionSkillDetail();
				if(onComplete != null)
				{
					onComplete();
				}
			}, title);
		}
	}

	public void CloseActionSkillDetail()
	{
		if( m_ActionSkillDetail != null )
		{
			m_ActionSkillDetail.gameObject.SetActive(false);
		}
	}

	public void OpenRuneDriveSkillDetailWindow( UI_RuneDriveSkillDetail detail, CardModel.Param card ) {
		// Rebuilt on each open; this window takes no completion callback, and closing only hides
		// it.
		InitRuneDriveSkillDetailWindow();
		if( m_RuneDriveSkillDetailWindow == null ) {
			return;
		}

		m_RuneDriveSkillDetailWindow.gameObject.SetActive( true );
		m_RuneDriveSkillDetailWindow.Open( detail, card, () => {
			CloseRuneDriveSkillDetailWindow();
		} );
	}

	public void CloseRuneDriveSkillDetailWindow() {
		if( m_RuneDriveSkillDetailWindow == null ) {
			return;
		}

		m_RuneDriveSkillDetailWindow.gameObject.SetActive( false );
	}

	public void OpenExBoardSkillDetail( UnitExBoardModel exboard, UnitModel.Param unit, Action onComplete = null)
	{
		// Same rebuild, show and hide-on-close pattern, passing the extra board and unit through.
		InitExBoardSkillDetail();
		if( m_ExBoardSkillDetail != null )
		{
			m_ExBoardSkillDetail.gameObject.SetActive(true);
			m_ExBoardSkillDetail.Open(exboard, unit, () =>
			{
				this.CloseExBoardSkillDetail();
				if(onComplete != null)
				{
					onComplete();
				}
			});
		}
	}

	public void CloseExBoardSkillDetail()
	{
		if( m_ExBoardSkillDetail != null )
		{
			m_ExBoardSkillDetail.gameObject.SetActive(false);
		}
	}


	public void CloseUnitDetail()
	{
		// Does nothing unless the window exists and is visible in the hierarchy.
		if(this.m_UnitDetail == null)
		{
			return;
		}

		if(this.m_UnitDetail.gameObject.activeInHierarchy)
		{
			// Goes through the window's own back handling rather than deactivating it directly.
			this.m_UnitDetail.OnBackButton();
		}
	}

	public void OpenCardDetail(CardModel.Param card, Action onComplete = null)
	{
	}

	public void OpenUserStatus(CardModel.Param leader, UserInfoModel.Param userInfo, UserStatusModel.Param userStatus)
	{
		// The menu finger is removed first so it does not remain over the status screen.
		DestroyFinger();

		// An existing status window is destroyed before a new one is created.
		if( m_UserStatus != null ) {
			Destroy( m_UserStatus.gameObject );
		}

		GameObject resObj = Instantiate( Resources.Load( "UI/Prefabs/UI_UserStatus" ) ) as GameObject;
		resObj.transform.parent = transform;
		resObj.transform.localPosition = Vector3.zero;
		resObj.transform.localScale = Vector3.one;
		m_UserStatus = resObj.GetComponent<UI_UserStatus>();

		// The close callback destroys the window, clears the field and refreshes the badges.
		m_UserStatus.Open(leader, userInfo, userStatus, () =>
		{
			Destroy(m_UserStatus.gameObject);
			m_UserStatus = null;
			RefreshBadge();
		});
	}

	public void OpenItemList(UI_ItemList.TabPage tabPage = UI_ItemList.TabPage.rune)
	{
		// Replaces any open item list; the list is filled from the player's stock items and opened
		// on the requested tab.
		if( m_ItemList != null ) {
			Destroy( m_ItemList.gameObject );
		}

		string resPath = "UI/Prefabs/UI_ItemList_v2";

		GameObject resObj = Instantiate( Resources.Load( resPath ) ) as GameObject;
		resObj.transform.parent = transform;
		resObj.transform.localPosition = Vector3.zero;
		resObj.transform.localScale = Vector3.one;
		m_ItemList = resObj.GetComponent<UI_ItemList>();

		m_ItemList.Open( Singleton<GlobalDataManager>.I.m_Player.stockItems, tabPage );

		// The close handler is assigned after Open; on close it destroys the window, refreshes
		// badges, then forwards both purchase flags to OnCloseItem.
		m_ItemList.m_OnClose = (itemBought, jewelPurchased) =>
		{
			Destroy( m_ItemList.gameObject );
			m_ItemList = null;

			RefreshBadge();

			if( m_OnCloseItem != null ) {
				m_OnCloseItem( itemBought, jewelPurchased );
			}
		};
	}

	public void OpenOpinionPage()
	{
		m_OpinionInput.Open();
	}

	public T OpenUI<T>(UnityEngine.Object prefab) where T : MonoBehaviour
	{
		// Only one generic window exists at a time; an earlier one is destroyed before the new
		// prefab is created.
		if( m_OpenUI != null ) {
			UnityEngine.Object.Destroy( m_OpenUI );
		}

		GameObject resObj = UnityEngine.Object.Instantiate( prefab ) as GameObject;
		// SetParent keeps world position, so local position and scale are reset right after.
		resObj.transform.SetParent(transform);
		resObj.transform.localPosition = Vector3.zero;
		resObj.transform.localScale    = Vector3.one;
		m_OpenUI = resObj;

		// Returns null when the prefab has no component of type T, while the object still stays in
		// the slot.
		return resObj.GetComponent<T>();
	}

	public T OpenUI<T>(string resourceFilePath) where T : MonoBehaviour
	{
		// Loads the prefab by Resources path and uses the prefab overload.
		return OpenUI<T>( Resources.Load( resourceFilePath ) );
	}

	public T OpenUI<T>() where T : MonoBehaviour
	{
		// Naming convention: the prefab is found by the type name, so OpenUI<UI_Foo>() loads
		// "UI/Prefabs/UI_Foo".
		return OpenUI<T>( "UI/Prefabs/" + typeof(T).Name );
	}

	public void CloseUI()
	{
		// Destroys the generic window if one is open.
		if( m_OpenUI != null ) {
			UnityEngine.Object.Destroy( m_OpenUI );
		}
	}

	public void OpenTownMission(Action onComplete)
	{
		// Replaces any open town mission window; closing it destroys it, refreshes badges and runs
		// onComplete.
		if (m_TownMission != null) {
			Destroy(m_TownMission.gameObject);
		}

		GameObject resObj = null;
		{
			resObj = Instantiate( Resources.Load("UI/Prefabs/UI_TownMission") ) as GameObject;

		}
		resObj.transform.parent = transform;
		resObj.transform.localPosition = Vector3.zero;
		resObj.transform.localScale = Vector3.one;
		m_TownMission = resObj.GetComponent<UI_TownMission>();

		m_TownMission.Open(result =>
			{
				Destroy(m_TownMission.gameObject);
				m_TownMission = null;

				RefreshBadge();

				if ( onComplete != null ) {
					onComplete();
				}
			});
	}

	public void OpenTownMissionQuestCondition(int questChallengeId, Action<bool> onComplete)
	{
		// Replaces any open condition window; the close result is passed on to onComplete after
		// the badge refresh.
		if (m_TownMissionQuestCondition != null) {
			Destroy(m_TownMissionQuestCondition.gameObject);
		}

		GameObject resObj = Instantiate( Resources.Load("UI/Prefabs/UI_TownMissionQuestCondition") ) as GameObject;
		resObj.transform.parent = transform;
		resObj.transform.localPosition = Vector3.zero;
		resObj.transform.localScale = Vector3.one;
		m_TownMissionQuestCondition = resObj.GetComponent<UI_TownMissionQuestCondition>();

		m_TownMissionQuestCondition.Open(questChallengeId, result =>
			{
				Destroy(m_TownMissionQuestCondition.gameObject);
				m_TownMissionQuestCondition = null;

				RefreshBadge();

				if ( onComplete != null ) {
					onComplete( result );
				}
			});
	}

	/// <summary>
	/// Town storage is not part of HasAnyUI or CloseAll; only its own Setup callback clears it.
	/// </summary>
	private UI_TownStorageCover m_TownStorage;


	/// <summary>
	/// Uses Setup instead of Open; the result is forwarded after the window is destroyed, with no
	/// badge refresh.
	/// </summary>
	public void OpenTownStorage(Action<bool> onComplete)
	{
		if (m_TownStorage != null) {
			Destroy(m_TownStorage.gameObject);
		}

		GameObject resObj = Instantiate( Resources.Load("UI/Prefabs/UI_TownStorageCover") ) as GameObject;
		resObj.transform.parent = transform;
		resObj.transform.localPosition = Vector3.zero;
		resObj.transform.localScale = Vector3.one;
		m_TownStorage = resObj.GetComponent<UI_TownStorageCover>();


		m_TownStorage.Setup(result =>
				{
					Destroy(m_TownStorage.gameObject);
					m_TownStorage = null;

					if ( onComplete != null ) {
						onComplete( result );
					}
				});
	}

	public void OpenExBoard(UnitModel.Param unit, int selectedSlot, int fixedSlot, Action<bool,int,ExBoardModel.Param,ExBoardTreeListModel.Board> onComplete)
	{
		// Loads the UI_ExBoardList prefab; on close all four results are forwarded after the
		// window is destroyed, without a badge refresh.
		if (m_ExBoard != null) {
			Destroy(m_ExBoard.gameObject);
		}

		GameObject resObj = Instantiate( Resources.Load("UI/Prefabs/UI_ExBoardList") ) as GameObject;
		resObj.transform.parent = transform;
		resObj.transform.localPosition = Vector3.zero;
		resObj.transform.localScale = Vector3.one;
		m_ExBoard = resObj.GetComponent<UI_ExBoard>();

		m_ExBoard.Open(unit, selectedSlot, fixedSlot, (b, slot, e, board) =>
			{
				Destroy(m_ExBoard.gameObject);
				m_ExBoard = null;

				if ( onComplete != null ) {
					onComplete( b, slot, e, board );
				}
			});
	}

	public void OpenCostumeMenu(UnitModel.Param unit, Transform transform, Action<UnitModel.Param> onComplete, bool bgFlag = true)
	{
		// The caller decides where the menu lives through the transform argument.
		CreateChangeCostumeMenu(transform);
		if( m_ChangeCostumeMenu != null )
		{
			m_ChangeCostumeMenu.Open(unit, (u) =>
			{
				// A non-null unit from the menu marks the inn character for a forced update; null
				// clears that flag.
				Singleton<GlobalDataManager>.I.IsInnCharaForceUpdate = u == null ? false : true;

				if(onComplete != null)
				{
					onComplete(u);
				}

				// The menu is destroyed only after onComplete has run, so the callback can still
				// read it.
				DestroyChangeCostumeMenu();
			}, bgFlag);
		}
	}

	public void OpenMonsterInfoList(Transform transform, Action onComplete = null)
	{
		// Open is called before activation; on close onComplete runs first and then the list is
		// destroyed.
		CreateMonsterInfoList(transform);
		if (m_MonsterInfoList != null)
		{
			m_MonsterInfoList.Open(() =>
			{
				if (onComplete != null)
				{
					onComplete();
				}

				DestroyMonsterInfoList();
			});
			this.m_MonsterInfoList.gameObject.SetActive( true );
		}
	}

	public void OpenCoopMonsterInfoList(QuestModel.Param questData, Transform transform, Action onComplete = null)
	{
		// Quest-specific variant of the monster list with the same close order.
		CreateMonsterInfoList(transform);
		if (m_MonsterInfoList != null)
		{
			m_MonsterInfoList.Open(questData, () =>
				{
					if (onComplete != null)
					{
						onComplete();
					}

					DestroyMonsterInfoList();
				});
			this.m_MonsterInfoList.gameObject.SetActive( true );
		}
	}

	public void OpenCoopMonsterInfoList(QuestModel.Param questData, Transform transform, Action onDetailOpen, Action onDetailClose, Action onComplete = null)
	{
		CreateMonsterInfoList(transform);
		if (m_MonsterInfoList != null)
		{
			// Registers detail open and close listeners on the fresh list before opening it.
			m_MonsterInfoList.AddListener(onDetailOpen, onDetailClose);
			m_MonsterInfoList.Open(questData, () =>
				{
					if (onComplete != null)
					{
						onComplete();
					}

					DestroyMonsterInfoList();
				});
			this.m_MonsterInfoList.gameObject.SetActive( true );
		}
	}

	public void SetMonsterInfoListVisible(bool isVisible)
	{
		// Hides or shows the list without destroying it, so it can return with its state intact.
		if (m_MonsterInfoList != null)
		{
			this.m_MonsterInfoList.gameObject.SetActive( isVisible );
		}
	}

	public void CloseTownMission()
	{
		// Asks the window to close itself, which runs the callback given in OpenTownMission.
		if (this.m_TownMission != null)
		{
			this.m_TownMission.Close();
		}
	}

	public void CloseTownMissionQuestCondition()
	{
		if (this.m_TownMissionQuestCondition != null)
		{
			this.m_TownMissionQuestCondition.Close();
		}
	}

	/// <summary>
	/// Slot for the event trade-shop list, separate from the trade-shop slot below.
	/// </summary>
	UI_TradeShopEventList UI_TradeShopAll = null;

	//交換所（みんなの報酬）
	public void OpenTradeShopAll(Action onComplete)
	{
		// Replaces any open list; the close callback destroys it and runs onComplete.
		if ( UI_TradeShopAll != null ) {
			Destroy(UI_TradeShopAll.gameObject);
			UI_TradeShopAll = null;
		}

		GameObject resObj = Instantiate( Resources.Load( "UI/Prefabs/UI_TradeShopEventList") ) as GameObject;
		resObj.transform.parent = transform;
		resObj.transform.localPosition = Vector3.zero;
		resObj.transform.localScale = Vector3.one;
		UI_TradeShopAll = resObj.GetComponent<UI_TradeShopEventList>();
		if ( UI_TradeShopAll != null ){
			UI_TradeShopAll.Open(() =>
				{
					Destroy(UI_TradeShopAll.gameObject);
					UI_TradeShopAll = null;
					if ( onComplete != null ) {
						onComplete();
					}
				});
		}
	}

	/// <summary>
	/// One slot shared by both trade-shop variants; opening either destroys whichever is open.
	/// </summary>
	GameObject tradeShopObj = null;
	UI_TradeShop tradeShop = null;

	/// <summary>
	/// Destroys the current trade shop, then instantiates the given prefab under this menu and
	/// takes its UI_TradeShop.
	/// </summary>
	private void InitTradeShopUI(string UIPrefabPath)
	{
		if ( tradeShopObj != null ) {
			Destroy( tradeShopObj.gameObject );
			tradeShop = null;
		}

		tradeShopObj = (GameObject)Instantiate( Resources.Load( UIPrefabPath ) );
		tradeShopObj.transform.parent        = this.transform;
		tradeShopObj.transform.localPosition = Vector3.zero;
		tradeShopObj.transform.localScale    = Vector3.one;

		tradeShop = tradeShopObj.GetComponent<UI_TradeShop>();
	}

	public void OpenTradeShop(int buildingId, Action onComplete)
	{
		InitTradeShopUI( "UI/Prefabs/UI_TradeShop" );

		// Building variant; its close callback destroys the shop and runs onComplete.
		tradeShop.Open(buildingId, 0, () =>
		{
			Destroy(tradeShopObj.gameObject);
			tradeShop = null;
			if(onComplete != null)
			{
				onComplete();
			}
		});
	}

	public void OpenTradeShop(UI_TradeShopEventList eventList, TradeShopEventListModel.TradeShopInfo info, Action onClose = null, Action onReturn = null)
	{
		InitTradeShopUI( "UI/Prefabs/UI_TradeShopEventBanner" );

		// Event-banner variant with two exits: the close and return callbacks both destroy the
		// shop, then call onClose or onReturn.
		tradeShop.Open(info, () =>
		{
			Destroy(tradeShopObj.gameObject);
			tradeShop = null;
			if(onClose != null)
			{
				onClose();
			}
		}, () =>
		{
			Destroy(tradeShopObj.gameObject);
			tradeShop = null;
			if(onReturn != null)
			{
				onReturn();
			}
		}, null, eventList);
	}

	public void OpenJobChange(string assetPath, string message, CardModel.Param card, Action onComplete)
	{
		// Input is blocked before the coroutine starts and released once loading ends.
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		StartCoroutine(OpenJobChangeImp(assetPath, message, card, onComplete));
	}

	private IEnumerator OpenJobChangeImp(string assetPath, string message, CardModel.Param card, Action onComplete)
	{
		string path = "OutGame/JobChange/" + assetPath + ".prefab";
		// A first load runs with no callback and two extra flags before the load that actually
		// receives the asset.
		yield return Singleton<ResourceManager>.I.LoadAsync( path, this, (System.Action<AssetModel>)null, true, false );	// claer cache
		UnityEngine.Object jobChangeObj = null;
		yield return StartCoroutine(Singleton<ResourceManager>.I.LoadAsync( path, this, (AssetModel asset) =>
			{
				jobChangeObj = asset.asset;
			}));
		Singleton<UIManager>.I.CommonUI.FrontalCollider = false;

		// A missing job-change asset sends the game to the Fatal out-game scene.
		if( null == jobChangeObj )
		{
			SceneManager.ChangeOutGame( OutGameManager.Scene.Fatal );
			yield break;
		}

		// Builds a unit carrying only the card, with no weapon, for the display.
		UnitModel.Param unit = new UnitModel.Param();
		unit.Card = card;
		unit.Weapon = null;

		GameObject resObj = Instantiate(jobChangeObj) as GameObject;
		// Parented to the system GUI parent instead of this menu, so CloseAll does not remove it.
		resObj.transform.parent        = Singleton<UIManager>.I.SystemGUIParent.transform;
		resObj.transform.localPosition = Vector3.zero;
		resObj.transform.localScale    = Vector3.one;
		resObj.transform.localRotation = Quaternion.identity;
		UI_JobChangeChara rewardChara = resObj.GetComponent<UI_JobChangeChara>();

		//メッセージ表示中は画面外を非表示にする
		CloseTopMenu();
		CloseBottomMenu();

		// When the display closes both menus are reopened, which runs the full OpenBottomMenu
		// setup again.
		rewardChara.Open(unit, message, () =>
			{
				Destroy(resObj);
				OpenTopMenu();
				OpenBottomMenu();

				if(onComplete != null)
				{
					onComplete();
				}
			});
	}

	public void OpenHandicapSelectWindow(Transform inst, UI_HandicapSelectWnd.Difficulty difficulty, Action<UI_HandicapSelectWnd.Difficulty> onApply)
	{
		// Reparents with worldPositionStays false so the window keeps its local layout under this
		// menu.
		inst.SetParent( this.transform, false );

		UI_HandicapSelectWnd wnd = inst.GetComponent<UI_HandicapSelectWnd>();
		wnd.Init( difficulty, onApply );
	}

	#region Callbacks

	private void OnButtonPouch( GameObject buttonObj )
	{
		// Ignored while IsValidButton blocks input; otherwise opens the item list on the rune tab.
		if ( IsValidButton() == false ) {
			return;
		}

		OpenItemList( UI_ItemList.TabPage.rune );

		RefreshBadge();
	}

	/// <summary>
	/// Guards against opening the present window twice; cleared on close, on dismissing the locked
	/// message and in CloseAll.
	/// </summary>
	private bool m_IsPresentOpenKr;		//KR版存在する仕様。KR以外とは挙動が異なる。

	public void OnButtonPresent( GameObject buttonObj )
	{
		// Set before the name check so even a locked attempt blocks repeats until the locked
		// dialog is dismissed.
		if ( m_IsPresentOpenKr ) {
			return;
		}

		m_IsPresentOpenKr = true;

		if ( Singleton<GlobalDataManager>.I.m_Player.info.IsModiedName ) {
			if( m_Present != null ) {
				Destroy( m_Present.gameObject );
			}

			GameObject resObj = Instantiate( Resources.Load( "UI/Prefabs/UI_Present" ) ) as GameObject;
			resObj.transform.parent = transform;
			resObj.transform.localPosition = Vector3.zero;
			resObj.transform.localScale = Vector3.one;
			m_Present = resObj.GetComponent<UI_Present>();

			// On close: destroy, refresh badges, run OnCloseMenu, then release the guard.
			m_Present.Open( ()=>{
					Destroy(m_Present.gameObject);
					m_Present = null;
					RefreshBadge();

					if ( m_OnClosePresent != null ) {
						m_OnClosePresent();
					}

					m_IsPresentOpenKr = false;
				});
		}
		else {
			OpenLockedMessage();
		}
	}

	private void OnButtonUserStatus( GameObject buttonObj )
	{
		if ( Singleton<GlobalDataManager>.I.m_Player.info.IsModiedName ) {
			// Shows the current deck's hand leader card with the player's info and status.
			OpenUserStatus( Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandLeaderUnit.Card, Singleton<GlobalDataManager>.I.m_Player.info, Singleton<GlobalDataManager>.I.m_Player.status );

			RefreshBadge();
		} else {
			OpenLockedMessage();
		}
	}

	private void OnButtonOption( GameObject buttonObj )
	{
		// Replaces any open options window; its close callback destroys it and refreshes badges.
		if( m_Option != null ) {
			Destroy( m_Option.gameObject );
		}

		GameObject resObj = Instantiate( Resources.Load( "UI/Prefabs/UI_Option" ) ) as GameObject;
		resObj.transform.parent = transform;
		resObj.transform.localPosition = Vector3.zero;
		resObj.transform.localScale = Vector3.one;
		m_Option = resObj.GetComponent<UI_Option>();

		m_Option.Open( false, ()=>{
			Destroy( m_Option.gameObject );
			m_Option = null;
			RefreshBadge();
		});
	}

	/// <summary>
	/// ギルド画面
	/// </summary>
	private void OnButtonMutualFollow( GameObject buttonObj )
	{
		OpenMutualFollow();
	}

	public void OpenMutualFollow()
	{
		// Replaces any open mutual-follow window; closing destroys it and refreshes badges.
		if( null != m_MutualFollow ){
			Destroy( m_MutualFollow.gameObject );
		}

		GameObject resObj      = Instantiate( Resources.Load("UI/Prefabs/UI_MutualFollow") ) as GameObject;
		resObj.transform.parent        = transform;
		resObj.transform.localPosition = Vector3.zero;
		resObj.transform.localScale    = Vector3.one;
		m_MutualFollow = resObj.GetComponent<UI_MutualFollow>();

		m_MutualFollow.Open(()=>{
			Destroy( m_MutualFollow.gameObject );
			m_MutualFollow = null;
			RefreshBadge();
		} );
	}

	private void RefreshBadge()
	{
		// Counts come from player status only once the name is modified; before that both badges
		// show zero.
		if ( Singleton<GlobalDataManager>.I.m_Player.info.IsModiedName ) {
			m_BadgeFriend.SetNum(Singleton<GlobalDataManager>.I.m_Player.status.noReadNum	);
			m_BadgePresent.SetNum(Singleton<GlobalDataManager>.I.m_Player.status.presentNum);
		}
		else {
			m_BadgeFriend.SetNum( 0 );
			m_BadgePresent.SetNum( 0 );
		}

		if ( m_LoginStampBadgeKr != null ) {
			// The login-stamp badge shows only when the name is modified, the hourly bonus is
			// enabled and the login slot is usable.
			if ( Singleton<GlobalDataManager>.I.m_Player.info.IsModiedName &&
				 Singleton<GlobalDataManager>.I.m_Player.info.IsShowLoginBonusHourlyKr &&
				 Singleton<GlobalDataManager>.I.m_Player.status.loginSlotStatusKr.IsUsable ) {
				m_LoginStampBadgeKr.gameObject.SetActive(true);
			}
			else {
				m_LoginStampBadgeKr.gameObject.SetActive(false);
			}
		}
	}

	//アチーブメント
	AchievementListModel.Param m_AchievementListCache = null;

	private void RequestAchievementStatusList(Action<AchievementListModel.Param> onComplete)
	{
		// A cached list is returned synchronously; otherwise a request runs with input blocked.
		if (m_AchievementListCache != null) {
			onComplete(m_AchievementListCache);
		} else {
			Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
			Singleton<NetworkManager>.I.Request<AchievementListModel>( AchievementListModel.URL, delegate( AchievementListModel ret ) {
				if ( ret.Error != Error.None ) {
					// On error the player may retry, which calls this again with input still
					// blocked, or give up, which unblocks input and moves to the Fatal scene.
					Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.YesNo, ret.Error, delegate( Dialog.Result sel ) {
						if ( sel == Dialog.Result.Yes ) {
							RequestAchievementStatusList(onComplete);
						}
						else {
							Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
							SceneManager.ChangeOutGame( OutGameManager.Scene.Fatal );
						}
					} );
					return;
				}

				Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
				// The successful result is cached, so later requests skip the network until the
				// cache is cleared.
				m_AchievementListCache = ret.result;
				onComplete(ret.result);

			}, string.Empty );
		}
	}

	private bool IsValidButton()
	{
		// Buttons are refused during town screenshot mode, multi-storage mode, or while random
		// drop reward data is pending.
		if ( Singleton<TownManager>.IsValid() && Singleton<TownManager>.I.isScreenShotMode ) {
			return false;
		}

		if ( Singleton<TownManager>.IsValid() && Singleton<TownManager>.I.isMultiStorageMode ) {
			return false;
		}

		if ( Singleton<GlobalDataManager>.I.IsRandomDropRewardsDataExist() ) {
			return false;
		}

		return true;
	}

	private void OnButton( GameObject buttonObj )
	{
		if ( IsValidButton() == false ) {
			return;
		}

		// Badges refresh before dispatching, so every accepted click updates the counts.
		RefreshBadge();

		// Dispatch is by GameObject name, so renaming a button in its prefab silently disconnects
		// it from its case.
		switch( buttonObj.name ) {
		// Both the menu and pouch buttons open the common menu here; OnButtonPouch is a separate
		// handler that opens the item list.
		case "Button Menu":
		case "Button Pouch":
			OpenCommonMenu();
			break;
		case "Button Status":
			OnButtonUserStatus( buttonObj );
			break;
		case "Button (btn_bottom_quest)":
			SceneManager.ChangeOutGame( OutGameManager.Scene.Area );
			break;
		case "Button (btn_bottom_simcity)":
			// The basement type is reset to Unknown before entering the town scene.
			Singleton<GlobalDataManager>.I.m_CurrentBasementType = TownModel.BasementType.Unknown;
			SceneManager.ChangeOutGame( OutGameManager.Scene.Town );
			break;
		case "Button (btn_bottom_deck)":
			SceneManager.ChangeOutGame( OutGameManager.Scene.Inn );
			break;
		case "Button (btn_bottom_portal)":
			SceneManager.ChangeOutGame( OutGameManager.Scene.Portal );
			break;
		case "Button (btn_bottom_gacha)":
			SceneManager.ChangeOutGame( OutGameManager.Scene.Gacha );
			break;
		case "Button (btn_bottom_shop)":
			OpenShopMenuKr();
			break;
		case "Button (Back) CommonMenu":
			m_CommonMenu.SetActive( false );
			break;
		case "Button (News) CommonMenu":
			// The notification view is set up from the last read news id before opening.
			int lastNewsId = Singleton<GlobalDataManager>.I.m_CommonSaveData.read.lastNewsId;
			Singleton<NotificationManager>.I.SetupNotification( lastNewsId );
			Singleton<NotificationManager>.I.Open(GlobalDataManager.NotificationUrl_News, null, true);
			break;
		case "Button (Friend) CommonMenu":
			if ( Singleton<GlobalDataManager>.I.m_Player.info.IsModiedName ) {
				SceneManager.ChangeOutGame( OutGameManager.Scene.Friend );
				m_CommonMenu.SetActive( false );
			} else {
				OpenLockedMessage();
			}
			break;
		case "Button (Story) CommonMenu":
			// This instance is not stored, so CloseAll does not remove it.
			GameObject storyObj = Instantiate( Resources.Load( "UI/Prefabs/UI_Test" ) ) as GameObject;
			storyObj.transform.parent = transform;
			storyObj.transform.localScale = Vector3.one;
			storyObj.transform.localPosition = Vector3.zero;
			break;
		case "Button (Help) CommonMenu":
			Singleton<NotificationManager>.I.Open(GlobalDataManager.NotificationUrl_Help, null, true);
			break;
		case "Button (Serial) CommonMenu":
			if ( Singleton<GlobalDataManager>.I.m_Player.info.IsModiedName ) {
				m_SerialInput.Open( ()=>{} );
			} else {
				OpenLockedMessage();
			}
			break;
		case "Button (Stamp) CommonMenu":
			OpenLoginStampKr();
			break;
		case "Button (Achievement) CommonMenu":
			//GoogleAchievementからの受信を設定
			Action onSuccuessSignedin = delegate() {
				RequestAchievementStatusList( delegate( AchievementListModel.Param result ) {
				if( result.notUploaded.Count > 0 )
				{
					NetworkNative.unlockAchievements( result.notUploaded );
					// The cache is cleared so the next request reflects the new unlocks.
					m_AchievementListCache = null;
				}
				else
				{
					Singleton<UIManager>.I.CommonUI.FrontalCollider = true;

					// One-shot receiver: it unblocks input and clears itself on its first call.
					Singleton<NativeReceiver>.I.m_OnAchievementSyncUnlock = ( List<string> unlocked ) =>
					{
						Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
						Singleton<NativeReceiver>.I.m_OnAchievementSyncUnlock = null;

						if( unlocked != null && unlocked.Count > 0 )
						{
							// 端末側はキャッシュとの整合をとるためにサーバーに投げているので
							// ここからは何かおかしなことが起こっているということ
						}
						else
						{
							NetworkNative.showAchievementsList();
						}
					};

					NetworkNative.syncUnlockedAchievements( result.uploaded );
				}
				});
			};

			// Already connected players go straight to the shared path; others first see a consent
			// dialog.
			if ( NetworkNative.isAchievementServicesConnected() ) {
				//切断していないのであれば接続回避
				onSuccuessSignedin();
			}
			else {
				//紐付けの許可ウィンドウを閉じられたり、許可に失敗した
				//次回以降も毎回聞く為に、許可状態はオートサインインに保存しない
				GameObject dialogObj = (GameObject)Instantiate( Resources.Load( "UI/Prefabs/UI_GoogleAchievementDialog") );
				dialogObj.transform.parent        = this.transform;
				dialogObj.transform.localScale    = Vector3.one;
				dialogObj.transform.localPosition = Vector3.zero;
				UI_GoogleAchievementDialog googleDialog = dialogObj.GetComponent<UI_GoogleAchievementDialog>();

				googleDialog.Open( () => {
					//PlayerがPlayGamesに完全接続でき次第、この処理を通知する
					bool callFlag = true;
					// callFlag makes the handler act only on the first sign-in event; later events
					// return at once.
					Singleton<NativeReceiver>.I.GooglePlaySignInEvent += (bool connect) =>{
						//受信を解除
						if( callFlag == false ){
							return;
						}
						callFlag = false;
						if( connect ){
							//PlayGameに完全に接続後は、コールバック通知を待つ
							onSuccuessSignedin();
						}
					};
					//プレイヤーにGooglePlayGamesに完全に接続可能であることを問い合わせる
					Native.goGooglePlayGamesSignInForce();
					// The dialog is destroyed right after sign-in is requested, before the result
					// arrives.
					Destroy( dialogObj );
				},()=>{
					//何もせずに閉じる
					Destroy( dialogObj );
				});
			}
			break;
		case "Button (Title) CommonMenu":
			string message = Singleton<MessageManager>.I.GetMessage( Message.Common_msg.SYS_CONFIRM_BACK_TO_TITLE );
			Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.YesNo, message, (Dialog.Result sel)=>
				{
					if( sel == Dialog.Result.Yes )
					{
						// On confirmation, coop room refreshing stops and the title-skip version
						// name is cleared before the register scene loads.
						if ( Singleton<CoopManager>.IsValid() ) {
							Singleton<CoopManager>.I.StopRefreshRoomInfo();
						}

						//再スタートする
						Singleton<GlobalDataManager>.I.m_CommonSaveData.read.titleSkipVersionName = string.Empty;
						Singleton<SceneManager>.I.ChangeSceneEx(SceneManager.Scene.Register);
					}
				} );
			break;

		case "Button (Send) Serial":
			// With a modified name the serial input opens together with an OK dialog; otherwise
			// the locked message shows.
			if ( Singleton<GlobalDataManager>.I.m_Player.info.IsModiedName ) {
				m_SerialInput.Open( ()=>{} );

				//確認ダイアログ（TOPで出すメッセージなので、タイトルに飛ぶ前にDialogを閉じる）
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, string.Empty, null);
			}
			else {
				OpenLockedMessage();
			}
			break;
		}
	}

	#endregion

	#region KRFixedFunction

	/// <summary>
	/// Destroys the objects created at run time by SetupLocalizeKr; the badge is only nulled
	/// because it sits inside the login-stamp button.
	/// </summary>
	private void OnDestroy()
	{
		if ( m_CommonMenuButtonLoginStampKr != null ) {
			Destroy( m_CommonMenuButtonLoginStampKr.gameObject );
			m_CommonMenuButtonLoginStampKr = null;
		}
		if ( m_BottomButtonAnchorShopKr != null ) {
			Destroy( m_BottomButtonAnchorShopKr.gameObject );
			m_BottomButtonAnchorShopKr = null;
		}
		if ( m_LoginStampKr != null ) {
			Destroy( m_LoginStampKr.gameObject );
			m_LoginStampKr = null;
		}

		m_LoginStampBadgeKr = null;
	}

	/// <summary>
	/// Created at run time by SetupLocalizeKr rather than assigned in the inspector.
	/// </summary>
	private UIButton m_CommonMenuButtonLoginStampKr;
	private UIAnchor m_BottomButtonAnchorShopKr;
	private UI_LoginStamp m_LoginStampKr;
	private Transform m_LoginStampBadgeKr;

	private void SetupLocalizeKr()
	{
		// Overwrites two boost labels with fixed text and narrows two sprites; each child is found
		// by path and skipped when missing.
		Transform t = m_TopMenuBoost.transform.FindChild( "BoostStatus/TypeSprite/LabelTimer" );
		if ( t != null ) {
			t.GetComponent<UILabel>().text = "나머지";
		}
		t = m_TopMenuBoost.transform.FindChild( "BoostStatus/TypeSprite/Label" );
		if ( t != null ) {
			t.GetComponent<UILabel>().text = "퀘스트&\n파티";
		}

		t = m_CommonMenu.transform.FindChild( "Button (Achievement) CommonMenu/Sprite (txt_achievement)" );
		if ( t != null ) {
			t.GetComponent<UIWidget>().width = 185;
		}
		t = m_CommonMenuButtonMutualFollow.transform.Find("Sprite (txt_help)");
		if (t != null)
		{
			t.GetComponent<UISprite>().width = 84;
		}

		// Each run-time object is created only when its field is still null, so a second run adds
		// nothing twice.
		if ( m_LoginStampKr == null ) {
			GameObject resObj = Instantiate( Resources.Load("UI/Prefabs/UI_KR/UI_LoginStamp") ) as GameObject;
			resObj.transform.parent = gameObject.transform;
			resObj.transform.SetLocalPositionZero();
			resObj.transform.SetLocalScaleOne();
			m_LoginStampKr = resObj.GetComponent<UI_LoginStamp>();
		}

		if ( m_CommonMenuButtonLoginStampKr == null ) {
			GameObject resObj = Instantiate( Resources.Load("UI/Prefabs/UI_KR/Button (Login) CommonMenu") ) as GameObject;
			resObj.transform.parent = m_CommonMenu.transform;
			resObj.transform.SetLocalScaleOne();

			// The button message target is pointed at this object so its clicks reach this
			// component.
			t = resObj.transform.FindChild( "Button (Stamp) CommonMenu" );
			if ( t != null ) {
				UIButtonMessage msg = t.GetComponent<UIButtonMessage>();
				msg.target = this.gameObject;
				m_LoginStampBadgeKr = t.transform.FindChild( "Sprite Badge" );
				m_CommonMenuButtonLoginStampKr = t.GetComponent<UIButton>();
			}

			// The background is stretched to 1.1 vertically to make room for the added login
			// button.
			t = m_CommonMenu.transform.FindChild( "Sprite BG" );
			if ( t != null ) {
				t.SetLocalScale( 1.0f, 1.1f, 1.0f );
			}
		}
		if ( m_BottomButtonAnchorShopKr == null ) {
			GameObject resObj = Instantiate( Resources.Load("UI/Prefabs/UI_KR/Anchor ShopKr") ) as GameObject;
			resObj.transform.parent = m_BottomMenu.transform;
			resObj.transform.SetLocalPositionZero();
			resObj.transform.SetLocalScaleOne();
			t = resObj.transform.FindChild( "Button (btn_bottom_shop)" );
			if ( t != null ) {
				m_SpriteBottomShop = t.GetComponent<UISprite>();
				m_ButtonBottomShop = t.GetComponent<UIButton>();

				// The instantiated shop button's fields replace the inspector-assigned shop
				// sprite, button and label, so OpenBottomMenu drives the new ones.
				UIButtonMessage msg = m_ButtonBottomShop.GetComponent<UIButtonMessage>();
				msg.target = this.gameObject;

				// ボタンラベルの設定
				Transform label = t.FindChild( "Sprite (text_shop)" );
				if ( label != null ) {
					m_SpriteBottomShopLabel = label.GetComponent<UISprite>();
				}
				// フッターバナーボタンの設定
				Transform banner = t.FindChild( "Texture (footer_banner_shop)" );
				if ( banner != null ) {
					// Grows the banner array to six; for example five inspector textures land in
					// slots 0 to 4 and the shop banner in slot 5.
					UITexture[] communityBanner = new UITexture[(int)BottomButtonKind.MAX + 1];
					m_TextureBottomFooterBanner.CopyTo( communityBanner, 0 );
					communityBanner[5] = banner.GetComponent<UITexture>();
					m_TextureBottomFooterBanner = communityBanner;
				}

				m_BottomButtonAnchorShopKr = resObj.GetComponent<UIAnchor>();
				if ( m_BottomButtonAnchorShopKr != null ) {
					// Added before Awake's camera loop, so the shop anchor also gets the system
					// GUI camera.
					m_BottomButtonAnchors.Add( m_BottomButtonAnchorShopKr );
				}
			}
			// Standard buttons shrink to 0.8 scale so six fit in the bar.
			AdjustBottomMenuButtonSizeKr( ref m_ButtonBottomQuest, ref m_SpriteBottomQuestLabel );
			AdjustBottomMenuButtonSizeKr( ref m_ButtonBottomTown, ref m_SpriteBottomTownLabel );
			AdjustBottomMenuButtonSizeKr( ref m_ButtonBottomInn, ref m_SpriteBottomInnLabel );
			AdjustBottomMenuButtonSizeKr( ref m_ButtonBottomPortal, ref m_SpriteBottomPortalLabel );
			AdjustBottomMenuButtonSizeKr( ref m_ButtonBottomGacha, ref m_SpriteBottomGachaLabel );

			// Offsets are fractions of screen width, placing six buttons at 1/12, 3/12, 5/12,
			// 7/12, 9/12 and 11/12; for example Bottom at 0.5 with -0.08333 gives 5/12, and
			// BottomRight at 1 with -0.25 gives 9/12.
			for ( int i = 0; i < m_BottomButtonAnchors.Count; i++ ) {
				UIAnchor anchor = m_BottomButtonAnchors[i];
				if ( anchor.name.Contains( "Anchor Left1" ) ) {
					anchor.side = UIAnchor.Side.BottomLeft;
					anchor.relativeOffset.x = 0.08333f;
				}
				else if ( anchor.name.Contains( "Anchor Left2" ) ) {
					anchor.side = UIAnchor.Side.BottomLeft;
					anchor.relativeOffset.x = 0.25f;
				}
				else if ( anchor.name.Contains( "Anchor Center" ) ) {
					anchor.side = UIAnchor.Side.Bottom;
					anchor.relativeOffset.x = -0.08333f;
				}
				else if ( anchor.name.Contains( "Anchor Right1" ) ) {
					anchor.side = UIAnchor.Side.Bottom;
					anchor.relativeOffset.x = 0.08333f;
				}
				else if ( anchor.name.Contains( "Anchor Right2" ) ) {
					anchor.side = UIAnchor.Side.BottomRight;
					anchor.relativeOffset.x = -0.25f;
				}
				else if ( anchor.name.Contains( "Anchor ShopKr" ) ) {
					anchor.side = UIAnchor.Side.BottomRight;
					anchor.relativeOffset.x = -0.08333f;
				}
			}
		}
	}

	private void AdjustBottomMenuButtonSizeKr( ref UIButton btn, ref UISprite spr )
	{
		// Moves each button down 10 units and scales it to 0.8; the label moves up to 55 units,
		// scales to 1.3 and resizes to 123 by 32.
		if ( btn != null ) {
			btn.gameObject.transform.SetLocalPositionY( -10.0f );
			btn.gameObject.transform.SetLocalScale( 0.8f );
		}
		if ( spr != null ) {
			spr.gameObject.transform.SetLocalPositionY( 55.0f );
			spr.gameObject.transform.SetLocalScale( 1.3f );
			spr.width = 123;
			spr.height = 32;
		}
	}

	/// <summary>
	/// Tween name used to stop the bounce before restarting it.
	/// </summary>
	private static readonly string ITWEEN_ANIM_NAME_KR = "BoundAnimationKr";
	/// <summary>
	/// Bounce path in local space: starting at y 140, each rise is smaller, 30 then 15 then 5
	/// units, returning to 140 each time.
	/// </summary>
	private static readonly Vector3[] ITWEEN_BOUND_ANIM_MOVEPATHS_KR = new Vector3[]
	{
		new Vector3(   0,	140 ),
		new Vector3(   0,	170 ),
		new Vector3(   0,	140 ),
		new Vector3(   0,	155 ),
		new Vector3(   0,	140 ),
		new Vector3(   0,	145 ),
		new Vector3(   0,	140 ),
	};

	private void SetBoundAnimationKr(GameObject obj)
	{
		if ( obj == null ) {
			return;
		}

		// Stopping the named tween and snapping to the first point keeps repeated calls from
		// stacking bounces.
		iTween.StopByName( obj, ITWEEN_ANIM_NAME_KR );
		obj.transform.localPosition = ITWEEN_BOUND_ANIM_MOVEPATHS_KR[0];
		// Completion calls this method again, so the bounce repeats every 1.5 seconds, a 1 second
		// delay plus 0.5 seconds of motion.
		System.Action onComplete = () => {
			SetBoundAnimationKr(obj);
		};
		iTween.MoveTo( obj, iTween.Hash(
				"name", ITWEEN_ANIM_NAME_KR,
				"path", ITWEEN_BOUND_ANIM_MOVEPATHS_KR,
				"movetopath", false,
				"islocal", true,
				"time", 0.5f,
				"delay", 1.0f,
				"easetype", iTween.EaseType.easeOutSine,
				"oncomplete", onComplete));
	}

	public void UpdateCommonMenuBadgeKr()
	{
		// Refreshes badge counts and the top menu together.
		RefreshBadge();
		m_TopMenu.Refresh();
	}

	public void RefreshFooterBannerKr()
	{
		// Reloads all footer banners, starting new load coroutines.
		SetupFooterBanner();
	}

	public void OpenInputSerial()
	{
		// Routes through OnButton with the serial button's object, so IsValidButton and the
		// matching name case apply.
		OnButton( m_CommonMenuButtonSerial.gameObject );
	}

	private void OpenShopMenuKr()
	{
		// The shop is parented to the system GUI camera and is not stored, so CloseAll does not
		// remove it.
		GameObject resObj = Instantiate( Resources.Load( "UI/Prefabs/UI_KR/UI_ShopKr" ) ) as GameObject;
		resObj.transform.parent = Singleton<UIManager>.I.SystemGUICamera.gameObject.transform;
		resObj.transform.SetLocalPositionZero();
		resObj.transform.SetLocalScaleOne();
	}

	public void OpenLoginStampKr() {
		// Opens the login stamp in menu mode when the name is modified and the stamp exists;
		// otherwise the locked message shows.
		if ( Singleton<GlobalDataManager>.I.m_Player.info.IsModiedName ) {
			if ( m_LoginStampKr != null ) {
				m_LoginStampKr.Open( null, UI_LoginStamp.Type.Menu, ()=>{} );
			}
		}
		else {
			OpenLockedMessage();
		}
	}
	#endregion
}
