/*
 * Holds the fields and lifecycle of the area screen controller, a partial class whose sub-views
 * (map, event select, location, helper, deck, coop, search) live in nested info objects created
 * with the instance. Awake links those sub-views, chaining location to helper to deck. It also
 * instantiates the area menu and a balloon manager under the map, and routes OutGameManager scene
 * changes through OnChangeScene. OnDestroy reverses this: it stops tweens and coroutines, releases
 * render textures, destroys the child objects it holds and clears most of their references,
 * unregisters callbacks, and unloads this owner's resources from ResourceManager. The singleton
 * managers are shared state, so teardown checks with IsValid that they still exist before touching
 * them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class UI_Area : UIController
{
	const int roomDigitNum = 5;

    private const string STORE_GUIDANCE_PREFAB_PATH = "UI/Prefabs/UI_StoreGuidanceDialog";

    /// <summary>
    /// OnDestroy sets this event to null at its very end, so subscribers are dropped along with the
    /// screen.
    /// </summary>
    public event Action OnPostTalkEndComplete = null;

    public const int ListItemTalkHeight = 137;
    private const int ListItemSpace = 23;
	private static readonly Vector3 LINK_BUTTON_DEFAULT_POSITION = new Vector3(-280, 240, 0);
	private static readonly Vector3 SCORE_ATTACK_PROGRESS_POSITION = new Vector3(0, 66, 0);
	private static readonly Vector3 SCORE_ATTACK_PROGRESS_NEWS_LINK_POSITION = new Vector3(-245, 239, 0);
	/// <summary>
	/// Quest list panel heights; the two Y values differ by 80 units (560 - 480).
	/// </summary>
	private static readonly float PANEL_QUEST_LIST_DEFAULT_POS_Y = 560.0f;
	private static readonly float PANEL_QUEST_LIST_SCORE_ATTACK_POS_Y = 480.0f;

    const int m_ChapterTitleAreaMin = 2;

    int m_CurrentLocationNo;
    string m_CurrentQuestCode;
    List<UI_AreaLocation> m_AreaLocations = new List<UI_AreaLocation>();
    AssetsModel m_Resources = new AssetsModel();
    bool m_IsEventMode = false;
    List<string> m_AreaTalkEvents = new List<string>();
    UI_SimpleTalk m_SimpleTalk;

    GameObject m_FingerObjMap;
    GameObject m_FingerObjLocation;
    GameObject m_FingerObjFriend;
    GameObject m_FingerObjDeck;
    GameObject m_Sunlight;
    UI_InputUserName m_InputUserName;
    UI_UnitEditList m_UnitEditList;
    UI_UnitMenu m_UnitMenu;

    System.Action m_ForceAction = null;

    GameObject m_AreaBGCamera;

    /// <summary>
    /// 忍法帖Badge. 装備画面の背景に設置する
    /// </summary>
    GameObject m_RuneMemoryBadge;


    /// <summary>
    /// Login event, countdown and login stamp views; OnDestroy destroys their game objects and
    /// resets these fields to null.
    /// </summary>
    UI_LoginEvent m_LoginEventUI = null;
    DailyBonusModel.Param m_DailyBonus = null;
    UI_CountdownController m_CountdownController = null;

    private bool isLoginBonusReceived = false;
    private bool IsLoginBonusReceived
    {
        get
        {
            return isLoginBonusReceived;
        }
        set
        {
            isLoginBonusReceived = value;
        }
    }

    UI_LoginStamp m_LoginStampUI = null;
    Texture2D m_StartDashTexture;

    [SerializeField]
    List<TutorialPresentMainTexture> m_TutorialPresentMainTextureList = new List<TutorialPresentMainTexture>();

    [SerializeField]
    List<TutorialPresentSubTexture> m_TutorialPresentSubTextureOnList = new List<TutorialPresentSubTexture>();

    [SerializeField]
    List<TutorialPresentSubTexture> m_TutorialPresentSubTextureOffList = new List<TutorialPresentSubTexture>();
	GameObject communityInfoObj;

	/// <summary>
	/// Assigned in the Inspector; OnDestroy calls CleanUp on it, and on difficultBundleButton, only
	/// when they are non-null.
	/// </summary>
	[SerializeField]
    UI_AreaDifficultButton difficultButton;
    UI_AreaDifficultBundleButton difficultBundleButton;
    UI_AreaChangeBundleButton areaChangeButton;
    UI_WarpChangeBundleButton warpChangeButton;

	UI_AreaWebViewButton m_AreaWVBtn = null;
	/// <summary>
	/// Read-only access to m_AreaWVBtn, which starts as null.
	/// </summary>
	public UI_AreaWebViewButton AreaWVBtn
	{
		get { return m_AreaWVBtn; }
	}

	UI_AreaEventUIList m_AreaEventUIList = null;
    UI_EventBoardQuestTicketWindow m_eventStatus = null;

    /// <summary>
    /// OnDestroy only empties this list; the panels it refers to are not destroyed there.
    /// </summary>
    [SerializeField]
    List<UIPanel> m_UIPanels;

    [SerializeField]
    UIPanel m_QuestListPanel;

    [SerializeField]
    Transform m_AreaMenuRoot;

    [SerializeField]
    UnityEngine.Object m_AreaMenuPreab;

    bool m_isClearActing = false;

    int m_NewsId;

    public List<DirectBuyListModel.PurchaseInfo> m_DirectBuyInfos = new List<DirectBuyListModel.PurchaseInfo>();
    UI_AdvancedRecommend m_AdcancedRecommend;
    string m_RecommendUpdateVersionName = string.Empty;

    /// <summary>
    /// Badge count pushed to the area menu's offer button by ShowExploreBadge; starts at zero.
    /// </summary>
    int m_ExploreBadgeNum = 0;

	UI_FriendListItem m_currentFriendListItem = null;
    bool unitEditListOpened = false;

    bool townAreaPlayerUpdate = false;
    UI_FourStarSelectList m_FourStarSelectList;

    public UI_AreaEventDifficult m_BundleEventDifficult;
    UI_AreaEventGroup m_UIAreaEventGroup;
    GameObject eventBoardQuestBoardObject;
    GameObject eventBoardQuestTicketWindowObject;
    GameObject eventMessageObject;
    GameObject eventActionButtonObject;
    Vector3 locationWindowImageBGPosition;
    string locationBtnDetailSpriteName;
    Coroutine m_createLocationPlayer;
    UI_SeriesEventMenu m_seriesEventMenu;

    bool m_IsShowedCompensationInfo;
    bool m_IsCheckRecommendRegistOnetime = true;
    bool nowShiratamaDialogVisible;

    /// <summary>
    /// Relies on Unity's overloaded null comparison, so this also turns false once the referenced
    /// component has been destroyed.
    /// </summary>
    public bool HasEventDifficultBundle
    {
        get
        {
            return m_BundleEventDifficult != null;
        }
    }

    /// <summary>
    /// Awake sets this to false at its end, whatever value it held before.
    /// </summary>
    public bool TownAreaWalkMode { get; set; }

    public bool IsEventMode
    {
        get { return m_IsEventMode; }
    }

	/// <summary>
	/// Runs when the component wakes; ShowExploreBadge and OnDestroy rely on m_MapInfo.m_AreaMenu,
	/// which is assigned here.
	/// </summary>
	protected void Awake()
	{
		m_MapInfo.CreateBlurRtTexture();
		m_MapInfo.m_Owner = this;

		m_EventSelectInfo.SetupDefaultPos();

		m_LocationInfo.CreateRenderTexture();
		m_LocationInfo.SetupDefaultPos();
		// Chains the sub-views: the location view holds the helper view, and the helper view holds
		// the deck view, so each can reach the next one.
		m_LocationInfo.nextHelperViewInfo = m_FriendInfo;
		// The ticket header text comes from the message table; the ticket window itself starts
		// hidden.
		m_LocationInfo.m_TicketPossessionHeadLabel.text = Singleton<MessageManager>.I.GetMessage( Message.Common_msg.VOTE_TICKET_NUM_HEADER );
        m_LocationInfo.m_TicketPossessionWindow.SetActive(false);

		m_FriendInfo.SetupDefaultPos();
		m_FriendInfo.nextDeckInfo = m_DeckInfo;

		m_DeckInfo.m_Owner = this;
		m_DeckInfo.RegisterCenteringCallback();
		m_DeckInfo.SetupDefaultPos();

		m_CoopInfo.SetupDefaultPos();

        // The menu is loaded from a Resources path and instantiated at runtime rather than placed
        // in the scene.
        GameObject areaMenuObj = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/UI_KR/UI_AreaMenuKr")) as GameObject;
        m_MapInfo.m_AreaMenu = areaMenuObj.GetComponent<UI_AreaMenu>();
        // worldPositionStays is false, so the menu keeps its prefab-local position and scale under
        // m_AreaMenuRoot.
        m_MapInfo.m_AreaMenu.transform.SetParent(m_AreaMenuRoot, false);
        // Menu button presses are reported to OnCallbackMenu.
        m_MapInfo.m_AreaMenu.Setup(OnCallbackMenu);

		GameObject balloonAreaManagerObj = new GameObject("UI_AreaBalloonManager");
		UI_AreaBalloonManager comp = balloonAreaManagerObj.AddComponent<UI_AreaBalloonManager>();
		// Parented with world position kept, so scale is reset to one and the world position is
		// set to the origin explicitly afterwards.
		comp.transform.SetParent(m_MapInfo.m_Buttons.transform);
		comp.transform.localScale = Vector3.one;
		comp.transform.position = Vector3.zero;
		// The balloon manager receives both the map's 3D camera and the UI camera.
		comp.Setup(m_MapInfo.m_3DCamera, Singleton<UIManager>.I.UICamera.camera);

		m_MapInfo.m_AreaBalloon = comp;

        // Drops stale tweens and forces a garbage collection when the screen starts.
        iTween.ClearInvalidTweeens();
        Util.GCCollect();

		// Scene changes requested through OutGameManager now go through OnChangeScene on this
		// instance.
		Singleton<OutGameManager>.I.m_OnChangeScene = OnChangeScene;

        // Captured once in Awake, so these hold the prefab's starting background position and
        // detail sprite name; if the detail button or its UISprite is missing, the sprite name
        // stays null.
        this.locationWindowImageBGPosition = m_LocationInfo.m_WindowImageBG.transform.localPosition;
        if (m_LocationInfo.m_BtnDetail != null)
        {
            UISprite buttonDetailSp = m_LocationInfo.m_BtnDetail.GetComponent<UISprite>();
            if (buttonDetailSp != null)
            {
                this.locationBtnDetailSpriteName = buttonDetailSp.spriteName;
            }
        }

        TownAreaWalkMode = false;
    }

    /// <summary>
    /// Pushes m_ExploreBadgeNum to the offer button; needs the area menu created in Awake and not
    /// yet destroyed by OnDestroy.
    /// </summary>
    void ShowExploreBadge()
    {
        m_MapInfo.m_AreaMenu.offerButton.UpdateBadge(m_ExploreBadgeNum);
    }

    /// <summary>
    /// Logs the event-list detail action first, then hands oncomplete to onChangeScene when one is
    /// set; with none, oncomplete runs at once so the scene change is not held up.
    /// </summary>
    private void OnChangeScene(Action oncomplete)
    {
        Singleton<OutGameManager>.I.RequestEventListDetailActionLog();
        if (onChangeScene != null)
        {
            onChangeScene(oncomplete);
        }
        else
        {
            oncomplete();
        }
    }

    /// <summary>
    /// SetupDispNewStatusOnDestroy runs first while all state is intact, then textures and tweens
    /// are released before objects are destroyed.
    /// </summary>
    protected void OnDestroy()
    {
		SetupDispNewStatusOnDestroy();

        m_MapInfo.ResetTexture();
        m_MapInfo.DestroyBlurRtTexture();
        m_MapInfo.DestroyAreaFrontLogo();
        m_MapInfo.DestroyScreenEffect();

        iTween.Stop();

        if ( Singleton<UIManager>.IsValid() && Singleton<UIManager>.I != null )
        {
            Singleton<UIManager>.I.CommonUI.downloadingInfoStopFlagSetTrue();
        }

        if ( Singleton<OutGameManager>.IsValid() )
        {
            if ( Singleton<OutGameManager>.I.Menu.AreaTalkReadReward != null )
            {
                // The reward dialog's delegates are reset before it is closed.
                Singleton<OutGameManager>.I.Menu.AreaTalkReadReward.ResetDelegateFunc();
                Singleton<OutGameManager>.I.Menu.AreaTalkReadReward.Close( false );
            }

            Singleton<OutGameManager>.I.RequestEventListDetailActionLog();
        }

        // Stops coroutines before the quest items and location character are destroyed below, so
        // no running coroutine touches them mid-teardown.
        base.StopAllCoroutines();

        // Items are destroyed and the list is then cleared, leaving no references to destroyed
        // objects in it.
        foreach (var item in this.m_LocationInfo.m_QuestListItems)
        {
            Destroy(item.gameObject);
        }
        this.m_LocationInfo.m_QuestListItems.Clear();

        m_LocationInfo.DestroyRenderTexture();
        if ( m_createLocationPlayer != null )
		{
			StopCoroutine(m_createLocationPlayer);
			m_createLocationPlayer = null;
		}
        m_LocationInfo.DestoryCharacter();

        if ( difficultButton != null )
        {
            difficultButton.CleanUp();
        }
        if ( difficultBundleButton != null )
        {
            difficultBundleButton.CleanUp();
        }

        if ( m_UIPanels != null )
        {
            m_UIPanels.Clear();
        }

        if ( m_Sunlight != null )
        {
            Destroy( m_Sunlight );
            m_Sunlight = null;
        }
        if ( Singleton<CameraManager>.IsValid() )
        {
            Singleton<CameraManager>.I.root3D = null;
        }

        // Gesture.onPinchE is a static event; without this removal it would keep a reference to
        // this component and keep calling OnPinch after it is destroyed.
        Gesture.onPinchE -= OnPinch;

        m_DeckInfo.UnregisterCenteringCallback();

        CleanUpLocationPrefab();

        DestroySimpleTalk();

        if ( m_FingerObjMap != null )
        {
            Destroy( m_FingerObjMap );
            m_FingerObjMap = null;
        }
        if ( m_FingerObjLocation != null )
        {
            Destroy( m_FingerObjLocation );
            m_FingerObjLocation = null;
        }
        if ( m_FingerObjFriend != null )
        {
            Destroy( m_FingerObjFriend );
            m_FingerObjFriend = null;
        }
        if ( m_FingerObjDeck != null )
        {
            Destroy( m_FingerObjDeck );
            m_FingerObjDeck = null;
        }

        if ( null != m_LoginStampUI )
        {
            Destroy( m_LoginStampUI.gameObject );
            m_LoginStampUI = null;
        }

        if ( m_MapInfo.m_AreaMenu != null )
        {
            Destroy( m_MapInfo.m_AreaMenu.gameObject );
            m_MapInfo.m_AreaMenu = null;
        }

        if ( m_CountdownController != null )
        {
            Destroy( m_CountdownController.gameObject );
            m_CountdownController = null;
        }

        if ( m_LoginEventUI != null )
        {
            Destroy( m_LoginEventUI.gameObject );
            m_LoginEventUI = null;
        }

        if ( m_InputUserName != null )
        {
            Destroy( m_InputUserName.gameObject );
            m_InputUserName = null;
        }
        if ( Singleton<ResourceManager>.IsValid() )
        {
            Singleton<ResourceManager>.I.Unload( this );
            Singleton<ResourceManager>.I.CheckRemoveAllAsset( false );
        }

        if ( m_AdcancedRecommend != null )
        {
            Destroy( m_AdcancedRecommend.gameObject );
            m_AdcancedRecommend = null;
        }

        if ( m_UnitEditList != null )
		{
            Destroy( m_UnitEditList.gameObject );
		}

        if ( m_UnitMenu != null )
        {
            Destroy( m_UnitMenu.gameObject );
        }

        if ( m_WeaponEditList != null )
		{
            Destroy( m_WeaponEditList.gameObject );
		}

        if ( m_AccessoryEquipList != null )
		{
            Destroy( m_AccessoryEquipList.gameObject );
		}

        if ( m_UnitEnhanceTree != null )
        {
            Destroy( m_UnitEnhanceTree.gameObject );
        }

        if ( m_AreaBGCamera != null )
        {
            Destroy( m_AreaBGCamera );
        }

        // The coop view is closed only when the screen is torn down while on the Coop place.
        if ( m_CurrentPlace == Place.Coop )
        {
            m_CoopInfo.Close();
        }

        if ( m_FourStarSelectList != null )
        {
            Destroy( m_FourStarSelectList.gameObject );
            m_FourStarSelectList = null;
        }

        if (m_RuneMemoryBadge != null)
        {
            Destroy( m_RuneMemoryBadge.gameObject );
            m_RuneMemoryBadge = null;
        }

        if ( m_webviewButton != null )
        {
            Destroy( m_webviewButton );
            m_webviewButton = null;
        }

        if ( m_AreaEventUIList != null )
        {
            Destroy( m_AreaEventUIList.gameObject );
            m_AreaEventUIList = null;
        }

        if ( m_uiViewButton != null )
        {
            Destroy( m_uiViewButton.gameObject );
            m_uiViewButton = null;
        }

        if ( m_seriesEventMenu != null )
        {
            Destroy( m_seriesEventMenu.gameObject );
            m_seriesEventMenu = null;
        }

        if ( m_eventTower != null )
        {
            Destroy( m_eventTower.gameObject );
            m_eventTower = null;
        }

		if ( Singleton<UIManager>.IsValid() )
		{
			// The wait dialog is closed only while UIManager is still valid.
			UI_WaitStatusDialog.CloseWaitStatusDialog();
		}

        CleanupAreaWalkPlayer( true );

		m_DeckInfo.HideMonsterModel();
		m_DeckInfo.DestroyDeckBG();
		UI_SelectRandomAccessory.Destroy();

        // The area camera is re-enabled only when a warp effect was present, and only after that
        // effect is destroyed.
        if ( warpPostEffect != null )
        {
            Destroy( warpPostEffect.gameObject );
            warpPostEffect = null;
            ChangeAreaCameraEnable( true );
        }

		OnPostTalkEndComplete = null;
    }

	#region パーツ

    public UI_Area.ChapterTitleInfo m_ChapterTitleInfo = new UI_Area.ChapterTitleInfo();

    [SerializeField]
    GameObject m_OverAll;
    [SerializeField]
    GameObject m_PlaceMap;
    [SerializeField]
    GameObject m_PlaceEventSelect;
    [SerializeField]
	GameObject m_PlaceLocation;
	[SerializeField]
	GameObject m_PlaceFriend;
	[SerializeField]
	GameObject m_PlaceDeck;
	[SerializeField]
	GameObject m_PlaceCoop;
    [SerializeField]
    GameObject m_PlaceSearchNum;
    [SerializeField]
    GameObject m_PlaceFourStar;

    [SerializeField]
    GameObject m_CommonBG;

	public UI_AreaViewMode m_AreaViewMode;

	public Dictionary<int, UI_AreaObject> m_modelObjects = new Dictionary<int, UI_AreaObject>();
	public Dictionary<int, UI_AreaObject> m_locationNpcs = new Dictionary<int, UI_AreaObject>();
    public Dictionary<int, UI_AreaObject> m_spLocationModels = new Dictionary<int, UI_AreaObject>();
    public Dictionary<int, UI_AreaObject> m_hideLocationBgModels = new Dictionary<int, UI_AreaObject>();

	/// <summary>
	/// Sub-view state objects are created with the instance, so Awake can configure them without
	/// null checks.
	/// </summary>
	public UI_Area.MapInfo m_MapInfo = new UI_Area.MapInfo();
	public UI_Area.EventSelectInfo m_EventSelectInfo = new UI_Area.EventSelectInfo();
	public UI_Area.LocationInfo m_LocationInfo = new UI_Area.LocationInfo();
	public UI_Area.DetailInfo m_DetailInfo = new UI_Area.DetailInfo();
	public UI_Area.HelperViewInfo m_FriendInfo = new UI_Area.HelperViewInfo();
	public UI_Area.DeckInfo m_DeckInfo = new UI_Area.DeckInfo();
	public UI_Area.CoopInfo m_CoopInfo = new UI_Area.CoopInfo();
	public UI_Area.SearchNumInfo m_SearchNumInfo = new UI_Area.SearchNumInfo();

	/// <summary>
	/// Public timing values that can be changed in the Inspector; m_Ofs starts as (0, -30, 0),
	/// thirty units down.
	/// </summary>
	public float m_CameraDelay = 0.5f;
	public float m_CameraTime = 1.5f;
	public float m_IconDelay = 1.5f;
	public float m_IconTime = 0.5f;
	public Vector3 m_Ofs = Vector3.down * 30.0f;
	#endregion パーツ

	private bool m_doesNeedMapInAnimation = true;
	private bool m_hasCompletedZoom = true;
    public float m_TestCharaWalkSpeed = 225.0f;

    string m_lastDeckListItemPrefabPath;

    #region 武器装備

    [SerializeField]
    UnityEngine.Camera m_WeaponEditPlayerCamera;

    UI_WeaponEditList m_WeaponEditList;
    UI_AccessoryEquipList m_AccessoryEquipList;
    UI_UnitEnhanceTree m_UnitEnhanceTree;

    #endregion

    private UI_AreaEventUIButton m_uiViewButton;

    #region 歩きマップ

    /// <summary>
    /// 歩きの表示中のプレイヤー
    /// </summary>
    Player m_TownAreaPlayer = null;

    bool m_isCreateDeckCoopButton = false;

    #endregion

    /// <summary>
    /// Plain holder of chapter title objects; statusIconArray starts with two null slots.
    /// </summary>
    public class ChapterTitleInfo
    {
        public GameObject root = null;
        public GameObject[] statusIconArray = new GameObject[2];
        public GameObject memoryIcon = null;
        public GameObject m_EventIcon = null;
    }

    #region 3Dモデル

    private string m_LocationPrefabPath;
    private GameObject m_locationBG;
    private GameObject m_locationLine;

	private bool m_IsLocationEventList = false;

    WarpPostEffect warpPostEffect;

	GameObject m_webviewButton;

    string m_areaFolderSuffix = string.Empty;

    public string AreaFolderSuffix
    {
        get { return m_areaFolderSuffix; }
    }

	#endregion

    #region クエストエリア詳細
    List<int> openQuestIds = new List<int>();
    bool m_isFirstSetTownCamera;
    EventBoardListModel.Param eventBoardListModel;
    #endregion

    /// <summary>
    /// Reads the global current area on every access, so it reflects GlobalDataManager rather than
    /// a cached copy.
    /// </summary>
    private AreaModel.Param currentArea
    {
        get { return Singleton<GlobalDataManager>.I.m_CurrentArea; }
    }

    private GameObject m_scoreAttackProgress;

    int m_CurrentLocationCategory = 1;

    GameObject handicapLocationUIInst = null;
    GameObject handicapMapButtonUIInst = null;
    Vector3 handicapMapButtonUIBasePos;
    static readonly float HandicapMapButtonMoveUpOffset = 135.0f;

    List<UI_AreaEventUIButton> m_additionalEventButtons = new List<UI_AreaEventUIButton>();
    UI_EventTower m_eventTower;

    /// <summary>
    /// Optional hook used by OnChangeScene; while it is null, scene changes complete immediately.
    /// </summary>
    Action<Action> onChangeScene;

    /// <summary>
    /// OnDestroy checks this to close the coop view when it equals Place.Coop.
    /// </summary>
    Place m_CurrentPlace;
}
