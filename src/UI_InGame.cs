// @file UI_InGame.cs
// @brief InGameのUIコントローラー
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// InGameのUIコントローラー
/// </summary>
public class UI_InGame : UIController
{
	/// <summary>
	/// Bound for the loop in IsUnnecessaryRejectBurstLevelUI over playerInfos. SetupPlayerInfos
	/// creates the array with a literal 4, so the two values must stay equal or that loop indexes
	/// past the end.
	/// </summary>
	public const int maxPlayerNum = 4;

	// ステージ開始から一フレーム内に表示してよいログの数
	const int EVENT_LOG_DISPLAY_MAX = 8;
	/// <summary>
	/// Vertical step between stacked boss HP bars, multiplied by the bar's index in
	/// CurrentBossHpBarOffset. With the default offset of -40: index 0 gives -40, index 1 gives
	/// -100, index 2 gives -160.
	/// </summary>
	const float bossHpBarDiff = -60f;

	// アドベンチャーボタン出現アニメ
	const string ADV_BTN_ANIM_3 = "appearAdbBtn3";
	const string ADV_BTN_ANIM_2 = "appearAdbBtn2";
	const string ADV_BTN_ANIM_1 = "appearAdbBtn1";
	/// <summary>
	/// Four names chained by PlayAdbBtnApperaAnim in the order 0, 1, 2, 3. Each names one scale
	/// step, so a running step can be found or stopped by its name.
	/// </summary>
	const string ADV_BTN_ANIM_0 = "appearAdbBtn0";

	public GameObject pauseButton;
    public GameObject monsterAdviceButton;
	public UIFont font;

	[SerializeField]
	private MiniMap miniMap;
	public MiniMap MiniMap
	{
		get
		{
			return miniMap;
		}
	}

	/// <summary>
	/// Null until SetupPlayerInfos runs, which then fills exactly four entries. Update,
	/// SetupTransforms, ResetPosition and the shake and colour helpers all index it directly, so
	/// they must not run before that setup.
	/// </summary>
	public UI_InGamePlayer[] playerInfos
	{
		get;
		set;
	}

	public VirtualStick VirtualStick
	{
		get;
		set;
	}

	/// <summary>
	/// 画面下のプレイヤー情報のリファレンス
	/// </summary>
	public UI_InGamePlayer uiInGamePlayer;
	/// <summary>
	/// 画面下の協力者情報のリファレンス
	/// </summary>
	public UI_InGameHelper uiInGameHelper;
	public GameObject headerCharaRoot;
	public GameObject footerCharaRoot;
	public ChainLogo chainLogo;
	public Transform damageFontRoot;

	/// <summary>
	/// Cached together with oldPanelWidth so that UiSizeAdjust recomputes the header layout only
	/// when the panel width or the minimap side setting has changed.
	/// </summary>
	protected bool oldIsMiniMapLeft;

	public UIAnchor bodyRoot;
	public UIAnchor bottomLeftRoot;
	public UIAnchor bottomRightRoot;
	public UIAnchor topLeftRoot;
	public UIAnchor topRightRoot;
	public UIAnchor bottomRoot;
	public UIAnchor topRoot;
	public GameObject radarRoot;

	public UI_FaceIcon myCharaIcon;
	/// <summary>
	/// キャラアイコンが単属性武器の時に表示されるオブジェクト
	/// </summary>
	public GameObject singleWeaponRoot;
	/// <summary>
	/// キャラアイコンが複合武器の時に表示されるオブジェクト
	/// </summary>
	public GameObject attributeWeaponRoot;
	/// <summary>
	/// キャラアイコンが単属性武器の時の武器アイコン
	/// </summary>
	public exSprite weaponSprite;
	/// <summary>
	/// キャラアイコンが複合武器の時の武器アイコン
	/// </summary>
	public exSprite attributeWeaponSprite;
	/// <summary>
	/// キャラアイコンが複合武器の時の属性アイコン 
	/// </summary>
	public exSprite attributeSprite;
	public exSprite myCharaHpGauge1;
	public exSprite myCharaHpGauge2;
	public GameObject myCharaHp;
	/// <summary>
	/// Digit sprites for the current HP, least significant digit first. The number of entries sets
	/// the display cap: four labels show at most 9999.
	/// </summary>
	public List<exSprite> myCharaHpLabel;
	public List<exSprite> myCharaMaxHpLabel;
	public exSprite myCharaHpBG;

	/// <summary>
	/// Created on demand by CreateHpOverflowGauge as a clone of myCharaHpGauge1. While it is null,
	/// UpdateGage skips all overflow drawing for HP.
	/// </summary>
	private exSprite HpOverFlowGauge;

	public exSprite myCharaSpGauge1;
	public exSprite myCharaSpGauge2;
	public GameObject myCharaSp;
	public List<exSprite> myCharaSpLabel;
	public List<exSprite> myCharaMaxSpLabel;
	public exSprite myCharaSpBG;

	/// <summary>
	/// Created only by CreateSpOverflowGage. While it is null, UpdateGage leaves the SP bar colour
	/// alone and never clamps the SP ratio.
	/// </summary>
	private exSprite SpOverFlowGage;

	/// <summary>
	/// キャラアイコンが単属性武器の時の武器アイコン
	/// </summary>
	public exSprite myCharaWeaponIcon;

	/// <summary>
	/// Created in Awake unless it is already set. The damage, critical and weak-resist draw methods
	/// and the static aggregation setters do nothing while it is null.
	/// </summary>
	protected UI_IngameDamageFont damageFontFactory;
	public UIPanel panel;
	public UI_ItemIcon goldIcon;
	public UI_ItemIcon soulIcon;
	public UI_ItemIcon itemIcon;

	public GameObject stampParent;

	/// <summary>
	/// Defaults used until Start recomputes them from the panel. Update copies them into the
	/// crossfade texture size, and UiSizeAdjust uses the width to lay out the header.
	/// </summary>
	public float panelWidth = 600.0f;
	public float panelHeight = 600.0f;

	//UI
	public UIAnchor leftTopAnchor;
	public UIAnchor rightTopAnchor;
	public UIAnchor rightBottomAnchor;
	public UIAnchor topAnchor;
	public exSpriteBorder topBG;
	public exSprite miniMapFrame;

	public GameObject bgRoot;
	public GameObject hpspRoot;
	public GameObject miniMapRoot;
	public GameObject propertyRoot;
	public GameObject myCharaIconRoot;
    public GameObject AdventureButtonoRoot;
	public GameObject RensenButtonRoot;
	public GameObject RuneDriveButtonRoot;

    public List<UI_AdventureSkillStatus> ui_adventureButtons = new List<UI_AdventureSkillStatus>();

	public GameObject CameraButtonRoot;

	public UI_StageTalkEvent ui_stageTalkEvent;
	public StageTalkEventListener stageTalkEventListener;

	public UI_InGameCameraButton exCameraButton;

	public CutIn cutIn;
	public CutInUpper cutInUpper;
	public UI_EmotionMenu emotionMenu;
	public UITexture crossfade;

	public RenderTexture crossfadeTexture;
	public UI_InGameSpecialActionGauge specialActionGauge;
	public UI_InGameSnipe snipe;

	public UI_AreaGoNext areaGoNext;

	/// <summary>
	/// 画面左（右）上に表示されるログのリスト
	/// </summary>
	List<UI_EventLog> eventLogs = new List<UI_EventLog>();
	/// <summary>
	/// Logs that AddEventLog could not show because eventLogs had reached its limit. They stay
	/// inactive until UpdateEnemyAppearLog moves them over, one per frame.
	/// </summary>
	List<UI_EventLog> eventLogsWait = new List<UI_EventLog>();

	/// <summary>
	/// The -1 sentinels make the first UpdateGage and UiSizeAdjust calls redraw. The digits are
	/// rewritten only when the shown value differs from the cached one.
	/// </summary>
	protected float oldPanelWidth = -1;
	protected int oldHp = -1;
	protected int oldMaxHp = -1;
	protected int oldSp = -1;
	protected int oldMaxSp = -1;

	/// <summary>
	/// Filled by SetAutoModeObject from the four named children of the instantiated root.
	/// UpdateSkillButton compacts skills into these slots in order.
	/// </summary>
	public UI_SkillButtonEx2d[] skillButtons = new UI_SkillButtonEx2d[4];

	/// <summary>
	/// Transforms currently being shaken. A second shake request for the same transform returns at
	/// once, so it cannot record an already displaced position as its origin.
	/// </summary>
	List<Transform> m_ShakeIconList = new List<Transform>();

	//汎用ボス残り時間、HP----------------------------
	//カウンター出る、出ないで、調整しないといけないのであらかじめ倍数を決める
	private float defaultBossHpBarOffset = -40f;
	//ボス自身のUI_BossLife。順序によってHPバーの位置が変わるため
	private List<UI_BossLife> bossHpBars = new List<UI_BossLife>();
	//------------------------------------------------

	private int eventLogAddCurrentFrameNum = 0;

	/// <summary>
	/// Y of the first event log under its anchor. Each later log sits 32 units lower; the third log
	/// (index 2) lands at 2 * -32 - 134 = -198.
	/// </summary>
	private static float eventLogOffsetY = -134;
	/// <summary>
	/// Normal HP background colour. The pinch tween in UpdateGage blends it toward hpBGPinchColor,
	/// and it is written back when the tween stops.
	/// </summary>
	public static Color hpBGColor = new Color( 0.5372549f, 0.40392157f, 0.18039216f, 1f );
	public static Color hpBGPinchColor = Color.red;
	public static Color hpOverFlowNumColor = new Color( 0.3137255f, 1f, 0f, 1f );
	public static Color hpOverFlowGaugeColor = new Color( 0f, 0.78431374f, 0.15686275f, 1f );

	//位置設定-------------------------
	static Vector2[] playerIconsPos = new Vector2[]
	{
		new Vector2(-91, -80),
		new Vector2(-91, -208),
		new Vector2(-91, -336),
		new Vector2(-91, -464),
	};

	//新CLASSチャージ系-------------------
	public static Color[] SP_GAGE_COLOR =
	{
		new Color(1.0f, 1.0f, 1.0f, 1.0f),
		new Color(0.98f, 0.23f, 0.95f, 1.0f),
		new Color(1.0f, 0.97f, 0.02f, 1.0f),
	};

	/// <summary>
	/// InGameManagerのインスタンスを保存する。
	/// </summary>
	private InGameManager gameManager;

	private EffectController charaChangeEffect;
	/// <summary>
	/// Set to true only by HideWithoutMap; the private setter keeps outside code from changing it.
	/// </summary>
	public bool IsHideWithoutMap
	{
		get;
		private set;
	}

	// 砲台クローズアップ表示中か
	private bool isSkillPlaying = false;
	/// <summary>
	/// True from RemoveForSkillCutIn until OnCompleteAppearCutInEnd (the completion target of the
	/// header tween in AppearHeaders) or ResetSkillCutIn clears it. While true, IsShowSkillButton
	/// hides the skill buttons.
	/// </summary>
	public bool IsSkillPlaying
	{
		get
		{
			return isSkillPlaying;
		}
	}

	/// <summary>
	/// Created once by AcquireCannonSnipe, inactive and parented under this object. Later calls
	/// keep the existing instance.
	/// </summary>
	public UI_InGameSnipe cannonSnipe { get; private set; }

	private UI_InGamePauseMenu pauseMenu;
	public UI_InGamePauseMenu PauseMenu
	{
		get
		{
			return pauseMenu;
		}
	}

	//汎用ボス残り時間
	private TargetCounterBase bossCounter;
	/// <summary>
	/// Chooses which prefab SetupBossCounter instantiates. The counter's own GetTargetType is
	/// compared with it to skip rebuilding the same kind.
	/// </summary>
	public enum CounterType
	{
		Boss,
		Flag,
	}

	private UI_InGameRuneDrive runeDriveMenu;
	public UI_InGameRuneDrive RuneDriveMenu
	{
		get
		{
			return runeDriveMenu;
		}
	}

	/// <summary>
	/// Created on the first DrawRemainingTime call with a non-negative time, and destroyed when a
	/// negative time is passed.
	/// </summary>
	private UI_InGameRemainingTime remainingTime = null;
	/// <summary>
	/// Shared by every timer draw method. DrawRemainingTime compares the integer part to decide
	/// when to pop; the other timers pass the float value to their SetTime as the previous time.
	/// </summary>
	private int prevRemainingTime = -1;
	private float prevRemainingTimeF = -1;
	private string _RemainingTimeText = string.Empty;
	private string _AttackResultWaitTime = string.Empty;

	/// <summary>
	/// Looked up lazily and cached. An empty result is treated as not yet loaded, so the lookup
	/// repeats on each access until a non-empty message comes back.
	/// </summary>
	private string RemainingTimeText
	{
		get
		{
			if( string.IsNullOrEmpty( _RemainingTimeText ) )
			{
				_RemainingTimeText = Singleton<MessageManager>.I.GetMessage( Message.Common_msg.INGAME_REMAINING_TIME );
			}

			return _RemainingTimeText;
		}
	}

	private string AttackResultWaitTime
	{
		get
		{
			if( string.IsNullOrEmpty( _AttackResultWaitTime ) )
			{
				_AttackResultWaitTime = Singleton<MessageManager>.I.GetMessage( Message.Common_msg.INGAME_TIME_ATTACK_RESULT_WAIT_TIME );
			}

			return _AttackResultWaitTime;
		}
	}

	/// <summary>
	/// Only one caption exists at a time. SetupStageCaption ignores new text while this is set, and
	/// the caption's close callback clears it.
	/// </summary>
	private UI_InGameStageCaption StageCaptionObj;

	// タイムアタック　残り時間
	private UI_InGameTimeAttackRemainTime timeAttackRemainingTimeObj = null;
	/// <summary>
	/// Only one time-extension effect is kept. PlayAddTimeAttackScoreTime destroys the previous
	/// effect before creating the next, so rapid additions never stack effects.
	/// </summary>
	private EffectController remainingTimeAddEffect = null;

	// タイムアタック
	private UnityEngine.Object addTimeScore = null;		// 加算時間スコアプレハブ
	private UnityEngine.Object timeScoreSub = null;		// 減算時間スコアプレハブ
	/// <summary>
	/// Shared by the time attack, tower attack and racing modes. Each mode's Update*UI pass removes
	/// and destroys the entries that report IsEnd.
	/// </summary>
	private List<AddTimeScore> addTimeScores = new List<AddTimeScore>();
	private List<TimeScoreSub> timeScoreSubs = new List<TimeScoreSub>();


	// タワーアタック
	private UI_InGameTowerAttackRemain TowerAttackRemainObj = null;


	// レーシング
	private UI_InGameRacingRemain RacingRemainObj = null;


	// 無限ダンジョン
	private UI_InGameInfiniteDungeon InfiniteDungeonObj = null;


	/// <summary>
	/// Side positions for the adventure and rune drive roots. ResetPosition places the roots at
	/// these, RemoveHeaders slides them off from these, and AppearHeaders and ResetSkillCutIn
	/// return them here.
	/// </summary>
	private Vector3 defaultAdventureButtonoRootRightPosition = new Vector3( -92f, -530f, 0f );
	private Vector3 defaultAdventureButtonoRootLeftPosition = new Vector3( 92f, -530f, 0f );
	private Vector3 defaultRuneDriveButtonRootRightPosition = new Vector3( -100f, -867f, 0f );
	private Vector3 defaultRuneDriveButtonRootLeftPosition = new Vector3( 100f, -867f, 0f );

	// カメラボタン.
	private Vector3 m_defaultCameraButtonRootRightPos = new Vector3( -92f, -530f, 0f );
	/// <summary>
	/// Awake overwrites both camera button positions with the adventure button positions, so these
	/// initial values only hold before Awake.
	/// </summary>
	private Vector3 m_defaultCameraButtonRootLeftPos = new Vector3( 92f, -530f, 0f );

	// 冒険スキル使用回数.
	private bool isStartPlayingQuest = false;
	/// <summary>
	/// Seconds left before retry is allowed. Start loads it from the quest's retry blank time, and
	/// UpdateRetryTime counts it down once play has started.
	/// </summary>
	private float waitRetryTime = 0f;

	// 前フレームのプレイヤー.
	private Player lastPlayer = null;

	// リジェクトバースト位相UI
	private UI_InGameRejectBurstPhase m_rejectBurstPhaseUI = null;

	/// <summary>
	/// Created by ShowTutorialReplayButton and destroyed there when the replay condition no longer
	/// holds.
	/// </summary>
	private GameObject replayMovieBtn;

	/// <summary>
	/// リトライ待ち時間中か
	/// </summary>
	public bool IsWaitRetryTime()
	{
		// True while the retry countdown is positive. The Retry pause button then shows an error
		// dialog instead of the confirmation.
		return 0f < waitRetryTime;
	}

	public string TutoMovieName
	{
		get;
		set;
	}

	// ------------------------------------------------------------------------
	// オートモード
	// ------------------------------------------------------------------------
	GameObject autoPlayRoot = null;
	UISprite autoPlayButton = null;
	UITexture autoPlayLight = null;
	UISprite autoPlayNGMark = null;

	GameObject highSpeedButtonRoot = null;
	UISprite highSpeedButton = null;
	UITexture highSpeedLight = null;
	UISprite highSpeedNGMark = null;

	GameObject skillButtonRoot = null;

	/// <summary>
	/// Rebuilds the skill button column and the auto and high-speed buttons from prefabs. Any
	/// earlier roots are destroyed and the slot array cleared first, so calling it again does not
	/// leave duplicates. Update dereferences these objects every frame, so Awake calls this first.
	/// </summary>
	void SetAutoModeObject()
	{
		// 一度リセット
		for( int i = 0; i < skillButtons.Length; ++i ) 
		{
			skillButtons[i] = null;
		}

		if( skillButtonRoot != null )
		{
			GameObject.Destroy( skillButtonRoot.gameObject );
			skillButtonRoot = null;
		}

		if( autoPlayRoot != null )
		{
			GameObject.Destroy( autoPlayRoot.gameObject );
			autoPlayRoot = null;
		}

		if( highSpeedButtonRoot != null )
		{
			GameObject.Destroy( highSpeedButtonRoot.gameObject );
			highSpeedButtonRoot = null;
		}

		// スキル
		{
			// The skill column hangs off the bottom-right anchor at first. UpdateSkillButton later
			// reparents and repositions it each frame according to the config.
			GameObject skillRootObj = GameObject.Instantiate( Resources.Load( "UI/Prefabs/UI_KR/SkillRootEx2d" ) ) as GameObject;
			skillRootObj.transform.parent = rightBottomAnchor.gameObject.transform;
			skillRootObj.transform.SetLocalPosition( -70f, 218f, 0f );
			skillRootObj.transform.SetLocalScaleOne();
			skillButtonRoot = skillRootObj;

			GameObject skillObj = null;
			UIButtonMessage buttonMsg = null;

			// Each child is looked up by name. If the prefab lacks the name, FindChild returns
			// null and reading .gameObject throws.
			skillObj = skillRootObj.transform.FindChild( "UI_SkillButton00" ).gameObject;
			buttonMsg = skillObj.GetComponent<UIButtonMessage>();
			// Pointing the button's message at this object routes its clicks here. OnClickSkill
			// then reads the slot from the clicked button.
			buttonMsg.target = this.gameObject;
			skillButtons[ 0 ] = skillObj.GetComponent<UI_SkillButtonEx2d>();

			skillObj = skillRootObj.transform.FindChild( "UI_SkillButton01" ).gameObject;
			buttonMsg = skillObj.GetComponent<UIButtonMessage>();
			buttonMsg.target = this.gameObject;
			skillButtons[ 1 ] = skillObj.GetComponent<UI_SkillButtonEx2d>();

			skillObj = skillRootObj.transform.FindChild( "UI_SkillButton02" ).gameObject;
			buttonMsg = skillObj.GetComponent<UIButtonMessage>();
			buttonMsg.target = this.gameObject;
			skillButtons[ 2 ] = skillObj.GetComponent<UI_SkillButtonEx2d>();

			skillObj = skillRootObj.transform.FindChild( "UI_SkillButton03" ).gameObject;
			buttonMsg = skillObj.GetComponent<UIButtonMessage>();
			buttonMsg.target = this.gameObject;
			skillButtons[ 3 ] = skillObj.GetComponent<UI_SkillButtonEx2d>();
		}

		// 自動モード
		{
			// The auto-play button is placed in the top-right at first. UpdateAutoMode reparents
			// it each frame to whichever side the config chooses.
			GameObject autoPlayObj = GameObject.Instantiate( Resources.Load( "UI/Prefabs/UI_KR/UI_AutoPlayButton" ) ) as GameObject;
			autoPlayObj.transform.parent = rightTopAnchor.gameObject.transform;
			autoPlayObj.transform.SetLocalPosition( -250f, -50f, 0f );
			autoPlayObj.transform.SetLocalScaleOne();
			autoPlayRoot = autoPlayObj;

			UIButtonMessage buttonMsg = autoPlayObj.GetComponent<UIButtonMessage>();
			buttonMsg.target = this.gameObject;

			autoPlayButton = autoPlayObj.GetComponent<UISprite>();
			// The Light child is the texture that UpdateAutoMode pulses with a TweenColor while
			// auto mode is on. The NG mark is shown while auto mode is not allowed.
			autoPlayLight = autoPlayObj.transform.FindChild( "Light" ).GetComponent<UITexture>();
			autoPlayNGMark = autoPlayObj.transform.FindChild( "UI_AutoPlayNGMark" ).GetComponent<UISprite>();
		} 
	
		// 高速モード
		{
			// Built the same way as the auto-play button. UpdateHighSpeedButton shows it only
			// while auto mode is on and high speed is allowed to be shown.
			GameObject highSpeedObj = GameObject.Instantiate( Resources.Load( "UI/Prefabs/UI_KR/UI_HighSpeedButton" ) ) as GameObject;
			highSpeedObj.transform.parent = rightTopAnchor.gameObject.transform;
			highSpeedObj.transform.SetLocalPosition( -150f, -50f, 0f );
			highSpeedObj.transform.SetLocalScaleOne();
			highSpeedButtonRoot = highSpeedObj;

			UIButtonMessage buttonMsg = highSpeedObj.GetComponent<UIButtonMessage>();
			buttonMsg.target = this.gameObject;

			highSpeedButton = highSpeedObj.GetComponent<UISprite>();
			highSpeedLight = highSpeedObj.transform.FindChild( "Light" ).GetComponent<UITexture>();
			highSpeedNGMark = highSpeedObj.transform.FindChild( "UI_HighSpeedNGMark" ).GetComponent<UISprite>();
		}
	}


	/// <summary>
	/// 初期処理
	/// </summary>
	void Awake()
	{
		// Must run before the first Update, because UpdateAutoMode and UpdateSkillButton
		// dereference the buttons it creates without null checks.
		SetAutoModeObject();

		gameManager = Singleton<InGameManager>.I;

		// The joystick is placed under a shared common UI layer rather than under this controller,
		// so its draw layer comes from that layer and not from this object.
		this.VirtualStick = ( Instantiate( Resources.Load( "Common/Prefabs/VirtualJoyStick" ) ) as GameObject ).GetComponent<VirtualStick>();
		this.VirtualStick.transform.parent = Singleton<UIManager>.I.CommonUI.m_ObjectLayer[ 9 ].transform;
		this.VirtualStick.transform.localPosition = Vector3.zero;
		this.VirtualStick.transform.localScale = Vector3.one;

		if( damageFontFactory == null )
		{
			// ダメージフォント
			damageFontFactory = UI_IngameDamageFont.Create( transform );
		}

		//連鎖ロゴ
		if( chainLogo != null )
		{
			chainLogo.gameObject.SetActive( false );
		}

		// エモーションメニュー
		emotionMenu.inGameUI = this;
		// CoopManager may not exist, so IsValid is checked before reading IsCoop. Outside co-op
		// the emotion menu is hidden and no callbacks are attached.
		bool isCoop = Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop;
		if ( isCoop )
		{
			emotionMenu.gameObject.SetActive( true );
			// An emotion plays only for a Player whose current state is CharacterStateIdle. Any
			// other state ignores the request.
			emotionMenu.EmotionCallBack = ( Refer.EmotionType emotionType ) =>
			{
				Player player = Singleton<CharacterManager>.I.myChara as Player;
				if ( player == null )
				{
					return;
				}

				if ( !( player.StateContext.CurrentState is CharacterStateIdle ) )
				{
					return;
				}

				player.PlayEmotion( emotionType, true );
			};

			emotionMenu.StampCallBack = ( int stampId ) =>
			{
				if ( Singleton<StampManager>.IsValid() )
				{
					Singleton<StampManager>.I.ShowStampPlayer(stampId,Singleton<CharacterManager>.I.myChara as Player, true);
				}
			};

			// In co-op the helper panel shows only in two-player co-op that is not running as a
			// single player.
			uiInGameHelper.gameObject.SetActive( Singleton<CoopManager>.I.IsCoop2p && !Singleton<CoopManager>.I.IsSinglePlayer() );
		}
		else
		{
			emotionMenu.gameObject.SetActive( false );
		}

		// カメラボタン.
		{
			// The camera button shares the adventure button's side positions. ResetPosition and
			// ResetSkillCutIn then put it at the same spot as the adventure root.
			m_defaultCameraButtonRootRightPos = this.defaultAdventureButtonoRootRightPosition;
			m_defaultCameraButtonRootLeftPos = this.defaultAdventureButtonoRootLeftPosition;
		}

		// Computed once at wake. It hides the skill buttons for racing or when the stage has a
		// mount that forces mounting.
		UpdateSkillButtonForceHideKr();
	}

	void Start()
	{
		if ( panel != null )
		{
			float width = panel.width;
			float height = panel.height;
			// Width is limited to at most 0.75 of the height. A 1280x720 panel gives ratio
			// min(0.75, 0.5625) = 0.5625 and width min(1280, 405) = 405. A 720x1280 panel gives
			// ratio 0.75 and width min(720, 960) = 720.
			float ratio = Mathf.Min(0.75f,height / width);	// 余白を最大の比率
			panelWidth = Mathf.Min(width, height * ratio);
			panelHeight = height;
		}

		isStartPlayingQuest = false;
		// When retry is valid, the countdown starts at the quest's blank time. UpdateRetryTime
		// does not reduce it until the stage reaches its playing state.
		if ( Singleton<InGameManager>.I.IsValidQuestRetry() )
		{
			this.waitRetryTime = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.retryInfo.blankTime;
		}
		else
		{
			this.waitRetryTime = 0f;
		}

	}

	/// <summary>
	/// 後始末処理
	/// </summary>
	void OnDestroy()
	{
		m_ShakeIconList.Clear();
	}

	/// <summary>
	/// 画面下プレイヤー情報オブジェクトのセットアップ
	/// </summary>
	public void SetupPlayerInfos()
	{
		// Four header icons are cloned from the template under headerCharaRoot. The mode branches
		// below then decide which are active, and the setup calls at the end need every clone to
		// exist.
		playerInfos = new UI_InGamePlayer[ 4 ];
		for(int i=0;i<4;i++)
		{
			playerInfos[i]= ( GameObject.Instantiate( uiInGamePlayer.gameObject ) as GameObject ).GetComponent<UI_InGamePlayer>();
			playerInfos[i].name += " Player" + ( i + 1 );
			playerInfos[i].transform.parent = headerCharaRoot.transform;
			playerInfos[i].transform.localScale = Vector3.one;
			playerInfos[i].transform.localPosition = Vector3.zero;
		}

		// In four-player co-op each icon matches a room slot, shows only for applied slots, and
		// cannot be changed by touch.
		if ( Singleton<CoopManager>.I.IsCoop4 )
		{
			for ( int i = 0; i < 4; i++ )
			{
				playerInfos[ i ].IsPlayerChangeable = false;
				playerInfos[ i ].gameObject.SetActive( Singleton<CoopManager>.I.SlotList[ i ].status == RoomModel.SlotInfo.Status.APPLIED );
			}

			for ( int i = 4; i < 4; i++ )
			{
				playerInfos[ i ].gameObject.SetActive( false );
			}

			// In four-player co-op the local client's slot becomes the current character slot.
			// SetupTransforms below uses it to hide that icon.
			gameManager.CurrentCharacterSlotNo = Singleton<CoopManager>.I.GetLocalClientInfo().slotIndex;
		}
		else if (Singleton<CoopManager>.I.IsCoop2p)
		{
			// In two-player co-op and in solo play, the hand deck size decides how many icons
			// show. In a tournament every icon is hidden.
			var playerCount = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits.Count;
			for (int i = 0; i < 4;++i )
			{
				if( i < playerCount )
				{
					playerInfos[i].gameObject.SetActive(true);
				}
				else
				{
					playerInfos[i].gameObject.SetActive(false);
				}
			}
		}
		else
		{
			var playerCount = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits.Count;
			var isTournament = Singleton<InGameManager>.I.IsTournament;
			for (int i = 0; i < 4; ++i)
			{
				if (i < playerCount && !isTournament)
				{
					playerInfos[i].gameObject.SetActive(true);
				}
				else
				{
					playerInfos[i].gameObject.SetActive(false);
				}
			}
		}

		// Order matters. The icons and their bases are filled first. Then SetupTransforms hides
		// the current slot and re-activates every other icon that has a Player, which overrides
		// the activity set above. After that the adventure, rune drive, talk and camera elements
		// are built.
		SetupIcons();
		SetupIconBases();
		SetupTransforms( GetUISlotNo( gameManager.CurrentCharacterSlotNo ) );
		SetupAdventureSkillBtn();
		SetupRuneDriveBtn();

		SetupStageTalkEvent();

		SetupCameraButton();

		// 連線ボタン
		{
			bool isValid = false;
			// The Rensen button always starts hidden. Only ShowRensenButton turns it on, and that
			// also hides the adventure and rune drive roots.
			RensenButtonRoot.SetActive( isValid );
		}

		// チュートリアルムービー再生ボタン
		if ( Singleton<GlobalDataManager>.I.m_Player.abTest.stopMovie == 1 )
		{
			// Shown only when the A/B flag equals 1. The method also destroys an existing button
			// when its dream-tutorial condition no longer holds.
			this.ShowTutorialReplayButton();
		}
	}

	/// <summary>
	/// Creates the replay button once while the dream quest tutorial is running and not yet
	/// finished. Clicks call OnClickReplayTutorialMovie through its button message.
	/// </summary>
	private void ShowTutorialReplayButton()
	{
		if (Singleton<GlobalDataManager>.I.m_Tutorial.IsQuestDream() &&
			!Singleton<GlobalDataManager>.I.m_CommonSaveData.IsDreamEnd())
		{
			if (this.replayMovieBtn == null)
			{
				this.replayMovieBtn = GameObject.Instantiate(Resources.Load("UI/Prefabs/UI_KR/Button ReplayMovie")) as GameObject;
				this.replayMovieBtn.transform.parent = this.rightTopAnchor.transform;
				this.replayMovieBtn.transform.SetLocalPosition(-110f, -50f, 0f);
				this.replayMovieBtn.transform.SetLocalScaleOne();

				UIButtonMessage btn = this.replayMovieBtn.GetComponent<UIButtonMessage>();
				btn.functionName = "OnClickReplayTutorialMovie";
				btn.target = this.gameObject;
			}
		}
		else
		{
			if (this.replayMovieBtn != null)
			{
				GameObject.Destroy(this.replayMovieBtn);
				this.replayMovieBtn = null;
			}
		}
	}

	/// <summary>
	/// 画面下プレイヤー情報オブジェクトのアイコンをセットアップする。
	/// </summary>
	private void SetupIcons()
	{
		// Four-player co-op reads cards from the client list and skips empty entries. It passes -1
		// as the element to Setup but gives the real element to the frame colour and attribute
		// calls.
		if ( Singleton<CoopManager>.I.IsCoop4 )
		{
			for ( int i = 0; i < 4; i++ )
			{
				if ( Singleton<CoopManager>.I.ClientList[ i ] == null )
				{
					continue;
				}

				var card = Singleton<CoopManager>.I.ClientList[ i ].card;
				var iconTex = Singleton<ResourceManager>.I.Load( card.GetImagePath( CardModel.Param.ImageKind.Icon ) ) as Texture2D;
				var maskTex = Singleton<ResourceManager>.I.Load( card.GetIconMaskPath() ) as Texture2D;

				playerInfos[ i ].icon.Setup( iconTex, maskTex, card.cId, -1 );
				playerInfos[ i ].icon.SetBG( card.WeaponType );
				playerInfos[ i ].icon.SetEvol( (int)card.evolveStep ); 
				playerInfos[ i ].icon.SetRare( card.rarity );
				playerInfos[ i ].icon.SetFrameAttributeColor( card.elementType );
				playerInfos[ i ].SetupAttribute( card.elementType );
			}
		}
		else
		{
			// In other modes the deck's card data is first gathered into parallel lists, then
			// applied per index. The loop reads only the first playerCount entries, which all four
			// clones cover while the deck has at most four units.
			var playerCount = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits.Count;

			var iconImageList = new List<Texture2D>();
			var maskImageList = new List<Texture2D>();
			var evolveStep = new List<int>();
			var rarityList = new List<int>();
			var weaponTypeList = new List<Refer.WeaponType>();
			var cardIds = new List<int>();
			var elementTypeList = new List<int>();

			foreach( var unit in Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits )
			{
				iconImageList.Add( Singleton<ResourceManager>.I.Load( unit.Card.GetImagePath( CardModel.Param.ImageKind.Icon ) ) as Texture2D );
				maskImageList.Add( Singleton<ResourceManager>.I.Load( unit.Card.GetIconMaskPath() ) as Texture2D );
				evolveStep.Add( (int)unit.Card.evolveStep );
				rarityList.Add( unit.Card.rarity );
				weaponTypeList.Add( unit.Card.WeaponType );
				cardIds.Add( unit.Card.cId );
				elementTypeList.Add( unit.Card.elementType );
			}

			for( int i=0;i<playerCount;i++ )
			{
				var weaponType = weaponTypeList[i];
				var rarity = rarityList[i];
				// In a special deck battle the icon hides the weapon type and rarity, drawing None
				// and 0 instead.
				if( Singleton<GlobalDataManager>.I.IsSpecialDeckBattle() )
				{
					weaponType = Refer.WeaponType.None;
					rarity = 0;
				}

				playerInfos[i].icon.Setup( iconImageList[i], maskImageList[i], cardIds[i], elementTypeList[i] );
				playerInfos[i].icon.SetBG( weaponType );
				playerInfos[i].icon.SetEvol( evolveStep[i] );
				playerInfos[i].icon.SetRare( rarity );
				playerInfos[ i ].icon.SetFrameAttributeColor( elementTypeList[ i ] );
				playerInfos[ i ].SetupAttribute( elementTypeList[ i ] );
			}

			// ヘルパー
			if( Singleton<GlobalDataManager>.I.m_Helper != null )
			{
				// Solo shows the helper panel only when a helper exists. Two-player co-op then
				// overrides both its visibility and its icon with the buddy player.
				uiInGameHelper.gameObject.SetActive( true );
				SetupHelperIcon( Singleton<GlobalDataManager>.I.m_Helper.Card );
			}
			else
			{
				uiInGameHelper.gameObject.SetActive( false );
			}

			// マルチゲスト
			if( Singleton<CoopManager>.I.IsCoop2p )
			{
				uiInGameHelper.gameObject.SetActive( !Singleton<CoopManager>.I.IsSinglePlayer() );
				if (Singleton<CoopManager>.I.buddyPlayer != null)
				{
					SetupHelperIcon(Singleton<CoopManager>.I.buddyPlayer.Card);
				}
			}
		}
	}

	/// <summary>
	/// 塔専用リレー画面アイコンをセットアップする.
	/// </summary>
	public void SetupTowerRelay()
	{
		// Makes every relay icon of the deck permanently non-changeable by touch. It is applied
		// only when the icon is a UI_FaceIconEx2D.
		int playerCount = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits.Count;
		for( int i=0;i<playerCount;i++ )
		{
			playerInfos[i].SetupRelay( i );

			var faceIcon = playerInfos[i].icon as UI_FaceIconEx2D;
			if( faceIcon != null )
			{
				// ICON差し替え禁止.
				playerInfos[i].IsAlwaysChangeDisable = true;
			}
		}
	}
	/// <summary>
	/// Loads the card's icon and mask through ResourceManager and fills the helper icon.
	/// Advanced-job cards get their level-specific base instead of the plain weapon base.
	/// </summary>
	private void SetupHelperIcon( CardModel.Param card )
	{
		var iconTex = Singleton<ResourceManager>.I.Load( card.GetImagePath( CardModel.Param.ImageKind.Icon ) ) as Texture2D;
		var maskTex = Singleton<ResourceManager>.I.Load( card.GetIconMaskPath() ) as Texture2D;

		uiInGameHelper.icon.Setup( iconTex, maskTex, card.cId, card.elementType );
		uiInGameHelper.icon.SetBG( card.WeaponType );
		uiInGameHelper.icon.SetEvol( (int)card.evolveStep );
		uiInGameHelper.icon.SetRare( card.rarity );

		uiInGameHelper.icon.SetFrameAttributeColor( card.elementType );

		if ( card.IsAdvancedJob )
		{
			uiInGameHelper.SetAdvancedJobIconBases( card.WeaponType, card.advancedJobInfo.level );
		}
		else
		{
			uiInGameHelper.SetIconBases( card.WeaponType );
		}

		uiInGameHelper.SetupAttribute( card.elementType );
	}
	/// <summary>
	/// ゲージのベースアイコンを初期化（バッグと数字も一緒に）
	/// </summary>
	private void SetupIconBases()
	{
		// Fills the weapon-type bases and attribute for each visible icon. Four-player co-op reads
		// slot client info, other modes read the hand deck, and then the helper or buddy gets the
		// same treatment.
		if ( Singleton<CoopManager>.I.IsCoop4 )
		{
			for ( int i = 0; i < 4; i++ )
			{
				if ( Singleton<CoopManager>.I.SlotList[ i ].clientInfo == null )
				{
					continue;
				}

				// Four-player co-op takes the weapon from the slot client's unit and skips slots
				// with no client info.
				var unit = Singleton<CoopManager>.I.SlotList[ i ].clientInfo.UnitParam;
				var weaponType = unit.Weapon.WeaponType;
				if ( unit.Card.IsAdvancedJob )
				{
					playerInfos[ i ].SetAdvancedJobIconBases( weaponType, unit.Card.advancedJobInfo.level );
				}
				else
				{
					playerInfos[ i ].SetIconBases( weaponType );
				}

				playerInfos[ i ].SetupAttribute( Singleton<CoopManager>.I.SlotList[ i ].clientInfo.UnitParam.Card.elementType );
			}
		}
		else if ( Singleton<CoopManager>.I.IsCoop2p )
		{
			var playerCount = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits.Count;
			for ( int i = 0; i < playerCount; ++i )
			{
				var unit = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits[ i ];
				var weaponType = unit.Weapon.WeaponType;
				if ( unit.Card.IsAdvancedJob )
				{
					playerInfos[ i ].SetAdvancedJobIconBases( weaponType, unit.Card.advancedJobInfo.level );
				}
				else
				{
					playerInfos[ i ].SetIconBases( weaponType );
				}
				playerInfos[ i ].SetupAttribute( Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits[ i ].Card.elementType );
			}

			// In two-player co-op the helper panel shows the buddy. It is configured only when
			// buddy info exists.
			CoopManager.ClientInfo info = Singleton<CoopManager>.I.buddyInfo;
			if ( info != null )
			{
				var helperWeaponType = info.weapon.WeaponType;
				if ( info.UnitParam.Card.IsAdvancedJob )
				{
					uiInGameHelper.SetAdvancedJobIconBases( helperWeaponType, info.UnitParam.Card.advancedJobInfo.level);
				}
				else
				{
					uiInGameHelper.SetIconBases( helperWeaponType );
				}
				uiInGameHelper.SetupAttribute( info.card.elementType );
			}
		}
		else
		{
			var playerCount = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits.Count;
			for ( int i = 0; i < playerCount; ++i )
			{
				var unit = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits[ i ];
				var weaponType = unit.Weapon.WeaponType;
				if ( unit.Card.IsAdvancedJob )
				{
					playerInfos[ i ].SetAdvancedJobIconBases( weaponType, unit.Card.advancedJobInfo.level );
				}
				else
				{
					playerInfos[ i ].SetIconBases( weaponType );
				}
				playerInfos[ i ].SetupAttribute( Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits[ i ].Card.elementType );
			}

			// ヘルパー
			if ( Singleton<GlobalDataManager>.I.m_Helper != null )
			{
				var helper = Singleton<GlobalDataManager>.I.m_Helper;
				var helperWeaponType = helper.Weapon.WeaponType;
				if ( helper.Card.IsAdvancedJob )
				{
					uiInGameHelper.SetAdvancedJobIconBases( helperWeaponType, helper.Card.advancedJobInfo.level );
				}
				else
				{
					uiInGameHelper.SetIconBases( helperWeaponType );
				}
				uiInGameHelper.SetupAttribute( Singleton<GlobalDataManager>.I.m_Helper.Card.elementType );
			}
		}
	}
	/// <summary>
	/// 画面下のキャラアイコンの推せ置きを設定
	/// </summary>
	/// <param name="currentCharacterSlotNo">位置を変えられないスロットのインデックス</param>
	public void SetupTransforms( int currentCharacterSlotNo )
	{
		// Lays out the other party icons, walking from the last slot down. It skips the slot
		// passed in and slots with no Player. With four filled slots and slot 0 current: slot 3
		// goes to (-91,-80), slot 2 to (-91,-208), slot 1 to (-91,-336). When friend icons are on
		// the left, x becomes +91.
		int count = 0;

		bool isTournament = Singleton<InGameManager>.I.IsTournament;
		for ( int i = playerInfos.Length - 1; i >= 0; --i )
		{
			var info = playerInfos[i];
			if( i == currentCharacterSlotNo )
			{
				info.gameObject.SetActive( false );
				continue;
			}

			if ( playerInfos[i].Player == null )
			{
				info.gameObject.SetActive( false );
				continue;
			}

			info.gameObject.SetActive( !isTournament );

			info.transform.parent = headerCharaRoot.transform;

			float posx = playerIconsPos[count].x;
			float posy = playerIconsPos[count].y;
			// Outside four-player co-op, in a ranking tower relay, each further icon drops 10
			// units more. The third icon placed goes to -336 - 20 = -356.
			if( !Singleton<CoopManager>.I.IsCoop4 && Singleton<InGameManager>.I.IsRelay && Singleton<InGameManager>.I.IsRankingTowerKr )
			{
				posy -= 10 * count;
			}

			if( Singleton<GlobalDataManager>.I.m_Config.IsFriendIconLeft  )
			{
				posx *= -1.0f;
			}
			info.transform.localPosition = new Vector3( posx, posy, 0.0f );
			count++;
		}
	}

	/// <summary>
	/// イベントログ（左上/右上の奴）に単発でメッセージを送る。
	/// すでに表示しているログは下にシフトする。
	/// </summary>
	/// <param name="text">表示するテキスト</param>
	public void AddEventLog( string text )
	{
		// Uses the per-frame display limit EVENT_LOG_DISPLAY_MAX, which is 8.
		AddEventLog( text, EVENT_LOG_DISPLAY_MAX );
	}

	/// <summary>
	/// Borrows a log from CachedObjectManager and stacks it below those shown. Its appear delay is
	/// 0.3 s times the logs already added this frame, so the third log in a frame waits 0.6 s. Once
	/// eventLogs holds maxCount, further logs are hidden and queued in eventLogsWait.
	/// </summary>
	public void AddEventLog( string text, int maxCount )
	{
		var loadObj = Resources.Load( "UI/Prefabs/UI_EventLog" ) as GameObject;
		var ui_event = Singleton<CachedObjectManager>.I.BorrowObject( loadObj ) as UI_EventLog;

		// In a tournament, logs go to the right side just as they do with friend icons on the
		// left.
		bool isFriendIconLeft = Singleton<GlobalDataManager>.I.m_Config.IsFriendIconLeft || Singleton<InGameManager>.I.IsTournament;
		if ( isFriendIconLeft )
		{
			ui_event.transform.parent = rightTopAnchor.transform;
			ui_event.label.pivot = UIWidget.Pivot.TopRight;
		}
		else
		{
			ui_event.transform.parent = leftTopAnchor.transform;
			ui_event.label.pivot = UIWidget.Pivot.TopLeft;
		}

		ui_event.label.transform.localPosition = Vector3.zero;
		// The slot comes from the number already shown. A queued log is placed at the current
		// count's slot, and UpdateEnemyAppearLog moves it later.
		ui_event.transform.localPosition = new Vector3( 0.0f, eventLogs.Count * -32.0f + eventLogOffsetY, 0.0f );
		ui_event.transform.localScale = Vector3.one;

		ui_event.Appear( text, ( eventLogAddCurrentFrameNum * 0.3f ), isFriendIconLeft );
		
		if( eventLogs.Count < maxCount )
		{
			eventLogs.Add( ui_event );
			eventLogAddCurrentFrameNum++;
		}
		else
		{
			ui_event.gameObject.SetActive(false);
			eventLogsWait.Add( ui_event );
		}
	}

	/// <summary>
	/// イベントログを消す。
	/// </summary>
	public void CleanupEventLogs()
	{
		// Releases shown and queued logs back to their owner and resets the per-frame counter, so
		// the next log appears at once in the top slot.
		if( eventLogs == null ){	return; }

		foreach( var log in eventLogs )
		{
			log.Release();
		}
		eventLogs.Clear();
		
		foreach( var log in eventLogsWait )
		{
			// Queued logs were deactivated in AddEventLog and are reactivated before release.
			log.gameObject.SetActive(true);
			log.Release();
		}
		eventLogsWait.Clear();
		
		eventLogAddCurrentFrameNum = 0;
	}

	/// <summary>
	/// 残り時間を描画（画面上部中央）
	/// </summary>
	/// <param name="leastTime">残り時間（秒）</param>
	public void DrawRemainingTime( float leastTime, bool isWaitResult )
	{
		// Zero is a valid time and is still drawn. A negative time destroys the display instead.
		if ( leastTime >= 0f )	// ゼロも表示する
		{
			if (remainingTime == null)
			{
				// The prefab is created without a parent here. The anchor is passed to
				// UpdateRemainingTime on every call, which lets the side follow the config.
				GameObject remainingTimeObj = GameObject.Instantiate(Resources.Load("UI/Prefabs/UI_InGameRemainingTime")) as GameObject;
				remainingTime = remainingTimeObj.GetComponent<UI_InGameRemainingTime>();
			}

			Transform root = null;
			string baseText = string.Empty;
			if ( Singleton<GlobalDataManager>.I.m_Config.IsFriendIconLeft )
			{
				root = this.rightTopAnchor.transform;
			}
			else
			{
				root = this.leftTopAnchor.transform;
			}

			if ( !isWaitResult )
			{
				baseText = RemainingTimeText;
			}
			else
			{
				baseText = AttackResultWaitTime;
			}

			// Hit score attack moves the timer 30 units lower than the default -105.
			float offsetY = -105f;

			if ( Singleton<InGameManager>.I.IsHitScoreAttack )
			{
				offsetY = -135f;
			}

			remainingTime.UpdateRemainingTime(root, leastTime, baseText, offsetY);
			
			// Pops once per change in whole seconds. Going from 10.9 to 10.1 does not pop, but
			// 10.1 to 9.9 does because the integer part goes from 10 to 9.
			if ( prevRemainingTime != (int)leastTime)
			{
				remainingTime.SetPopTween();
			}

			prevRemainingTime = (int)leastTime;
		}
		else
		{
			if (remainingTime != null)
			{
				GameObject.Destroy(remainingTime.gameObject);
				remainingTime = null;
			}
		}
	}

	/// <summary>
	/// 残り時間を表示する.
	/// </summary>
	public void DrawRemainingTime_TimeAttack(float leastTime, string assetName)
	{
		// ゼロも表示する.
		if (leastTime >= 0f)
		{
			
			// 生成.
			if (timeAttackRemainingTimeObj == null)
			{
				// Prefabパス.
				string path = string.Format("UI/Prefabs/UI_InGame{0}RemainTime", assetName);
				
				// オブジェクト生成.
				GameObject prefab = GameObject.Instantiate(Resources.Load(path)) as GameObject;

				// 親.
				prefab.transform.parent = topAnchor.transform;
				prefab.transform.localPosition = Vector3.zero;
				prefab.transform.localScale = Vector3.one;
				
				// コンポーネントを取得.
				this.timeAttackRemainingTimeObj = prefab.GetComponent<UI_InGameTimeAttackRemainTime>();
				// The close callback destroys the object and clears the field, so the next
				// non-negative call builds a new one.
				this.timeAttackRemainingTimeObj.Open( 
				delegate 
				{
					// 破棄.
					GameObject.Destroy( this.timeAttackRemainingTimeObj.gameObject );
					this.timeAttackRemainingTimeObj = null;
				});

				// In a dangerous time attack the warning threshold is set to 0.
				if (Singleton<InGameManager>.IsValid() && Singleton<InGameManager>.I.JudgeQuestGameType(Refer.QuestGameType.DangerousTimeAttack))
				{
					this.timeAttackRemainingTimeObj.SetWarningTime(0);
				}
			}

			// 時間を更新.
			if(this.timeAttackRemainingTimeObj != null)
			{
				// The previous float time is passed along with the new one, and both shared fields
				// are updated afterward.
				this.timeAttackRemainingTimeObj.SetTime(leastTime, this.prevRemainingTimeF );
			}

			this.prevRemainingTime  = (int)leastTime;
			this.prevRemainingTimeF = leastTime;
		}
		else
		{
			if (this.timeAttackRemainingTimeObj != null)
			{
				// 破棄.
				GameObject.Destroy(this.timeAttackRemainingTimeObj.gameObject);
				this.timeAttackRemainingTimeObj = null;
			}
		}
	}

	/// <summary>
	/// Destroys the time-attack timer outside the normal draw path. A later
	/// DrawRemainingTime_TimeAttack call recreates it.
	/// </summary>
	public void DestroyTimeAttackRemainingTimeObj()
	{
		if( timeAttackRemainingTimeObj != null )
		{
			GameObject.Destroy( timeAttackRemainingTimeObj.gameObject );
			timeAttackRemainingTimeObj = null;
		}
	}

	/// <summary>
	/// The sign picks the animation; a score of exactly 0 goes down the addition path.
	/// </summary>
	public void PlayTimeAttackScoreTime(float score, Vector3 startPos3D)
	{
		if( score >= 0 )
		{
			PlayAddTimeAttackScoreTime(score, startPos3D);
		}
		else
		{
			PlaySubTimeAttackScoreTime(score, startPos3D);
		}
	}

	/// <summary>
	/// Does nothing without a time-attack timer or once the mission has finished. Otherwise it
	/// spawns a flying score that targets the timer's number root, plays the sound and effect, and
	/// adds the time.
	/// </summary>
	public void PlayAddTimeAttackScoreTime( float score, Vector3 startPos3D )
	{
		if (timeAttackRemainingTimeObj != null)
		{
			if( Singleton<InGameManager>.I.IsMissionFinished() )
			{
				return;
			}

			// The prefab is loaded once and kept in the field. The racing and tower paths share
			// it.
			if (addTimeScore == null)
			{
				addTimeScore = Resources.Load("Common/Prefabs/AddTimeScore");
			}

			// The score object is borrowed from CachedObjectManager and tracked in addTimeScores.
			// The Update*UI passes destroy it with GameObject.Destroy once IsEnd turns true.
			CachedObject cachedAddTime = Singleton<CachedObjectManager>.I.BorrowObject(addTimeScore as GameObject);
			AddTimeScore addTime = cachedAddTime.GetComponent<AddTimeScore>();
			addTime.transform.parent = Singleton<InGameManager>.I.InGameUI.damageFontRoot;
			addTime.transform.position = addTime.Get2DStartPosition();
			addTime.transform.localScale = Vector3.one;
			addTime.parentLabel = timeAttackRemainingTimeObj.objNumsRoot;	//加算位置
			addTime.scoreValue = score;
			addTime.startPosition = startPos3D;
			addTimeScores.Add(addTime);

			Singleton<SoundManager>.I.PlaySE("addScoreTimeAttack", false, 0.0f, false, false);

			//加算時にエフェクトを流す
			if (remainingTimeAddEffect != null)
			{
				// Destroying the previous effect first keeps a single time-extension effect on
				// screen when additions come in quick succession.
				Singleton<EffectManager>.I.Destroy(remainingTimeAddEffect, true);
				remainingTimeAddEffect = null;
			}
			remainingTimeAddEffect = Singleton<EffectManager>.I.Create( EffectManager.Effect.TimeExtension );
			if (remainingTimeAddEffect != null)
			{
				remainingTimeAddEffect.Parent = timeAttackRemainingTimeObj.transform;
				remainingTimeAddEffect.LocalPosition = new Vector3(0f, -100f, 0f);
				remainingTimeAddEffect.LocalScale = Vector3.one;
			}

			// The timer value changes here while the flying score animation is still running.
			timeAttackRemainingTimeObj.AddTime(score);
		}
	}

	/// <summary>
	/// Mirrors PlayAddTimeAttackScoreTime for negative scores, with no sound or effect.
	/// </summary>
	public void PlaySubTimeAttackScoreTime(float score, Vector3 startPos3D)
	{
		if (timeAttackRemainingTimeObj != null)
		{
			if( Singleton<InGameManager>.I.IsMissionFinished() )
			{
				return;
			}

			if ( timeScoreSub == null )
			{
				timeScoreSub = Resources.Load("Common/Prefabs/TimeScoreSub");
			}

			CachedObject cachedSubTime = Singleton<CachedObjectManager>.I.BorrowObject(timeScoreSub as GameObject);
			TimeScoreSub subTime = cachedSubTime.GetComponent<TimeScoreSub>();
			subTime.transform.parent = Singleton<InGameManager>.I.InGameUI.damageFontRoot;
			subTime.transform.position = subTime.Get2DStartPosition();
			subTime.transform.localScale = Vector3.one;
			subTime.parentLabel = timeAttackRemainingTimeObj.objNumsRoot;	//加算位置
			subTime.scoreValue = score;
			subTime.startPosition = startPos3D;
			timeScoreSubs.Add(subTime);

			timeAttackRemainingTimeObj.SubTime( score );
		}
	}

	/// <summary>
	/// Checks finished flying scores only in time attack. Finished items are collected first and
	/// removed afterward, because removing from a list inside its own foreach throws.
	/// </summary>
	private void UpdateTimeAttackUI()
	{
		if (!Singleton<InGameManager>.I.IsTimeAttack)
		{
			return;
		}

		var endTimeScores = new List<AddTimeScore>();
		foreach (var addTimeScore in addTimeScores)
		{
			if (addTimeScore.IsEnd)
			{
				endTimeScores.Add(addTimeScore);
			}
		}
		foreach (var addTimeScore in endTimeScores)
		{
			GameObject.Destroy(addTimeScore.gameObject);
			addTimeScores.Remove(addTimeScore);
		}

		var endTimeScoreSubs = new List<TimeScoreSub>();
		foreach (var timeScoreSub in timeScoreSubs)
		{
			if (timeScoreSub.IsEnd)
			{
				endTimeScoreSubs.Add(timeScoreSub);
			}
		}
		foreach (var timeScoreSub in endTimeScoreSubs)
		{
			GameObject.Destroy(timeScoreSub.gameObject);
			timeScoreSubs.Remove(timeScoreSub);
		}
	}

	/// <summary>
	/// Same lifecycle as the time-attack timer. It also refreshes the remaining floor every call
	/// while the object exists.
	/// </summary>
	public void DrawRemaining_TowerAttack(float leastTime, int leastFloor)
	{
		// ゼロも表示する.
		if (leastTime >= 0f)
		{

			// 生成.
			if (this.TowerAttackRemainObj == null)
			{
				// オブジェクト生成.
				GameObject prefab = GameObject.Instantiate(Resources.Load("UI/Prefabs/UI_InGameTowerAttackRemain")) as GameObject;
				
				// 親.
				prefab.transform.parent = topAnchor.transform;
				prefab.transform.localPosition = Vector3.zero;
				prefab.transform.localScale = Vector3.one;
				
				// コンポーネントを取得.
				this.TowerAttackRemainObj = prefab.GetComponent<UI_InGameTowerAttackRemain>();
				this.TowerAttackRemainObj.Open(
					delegate
					{
					// 破棄.
					GameObject.Destroy( this.TowerAttackRemainObj.gameObject );
					this.TowerAttackRemainObj = null;
				});
			}

			// タイムアタック用UI.
			if (this.TowerAttackRemainObj != null)
			{
				//進める前に時間を更新
				this.TowerAttackRemainObj.SetTime(leastTime, this.prevRemainingTimeF);
				this.DrawRemaining_TowerAttackFloor(leastFloor);
			}

			this.prevRemainingTime = (int)leastTime;
			this.prevRemainingTimeF = leastTime;
		}
		else
		{
			if (this.TowerAttackRemainObj != null)
			{
				// 破棄.
				GameObject.Destroy(this.TowerAttackRemainObj.gameObject);
				this.TowerAttackRemainObj = null;
			}
		}
	}

	/// <summary>
	/// Does nothing until DrawRemaining_TowerAttack has created the display.
	/// </summary>
	public void DrawRemaining_TowerAttackFloor(int leastFloor)
	{
		if (this.TowerAttackRemainObj != null)
		{
			this.TowerAttackRemainObj.SetFloor(leastFloor);
		}
	}

	/// <summary>
	/// Dispatches on sign like PlayTimeAttackScoreTime; zero counts as an addition.
	/// </summary>
	public void PlayTowerAttackScoreTime(float score, Vector3 startPos3D)
	{
		if( score >= 0 )
		{
			PlayAddTowerAttackScoreTime(score, startPos3D);
		}
		else
		{
			PlaySubTowerAttackScoreTime(score, startPos3D);
		}
	}

	/// <summary>
	/// Same flow as the time-attack addition but targets the tower timer's number root, with no
	/// extension effect.
	/// </summary>
	public void PlayAddTowerAttackScoreTime(float score, Vector3 startPos3D)
	{
		if (TowerAttackRemainObj != null)
		{
			if (Singleton<InGameManager>.I.IsMissionFinished())
			{
				return;
			}

			if (addTimeScore == null)
			{
				addTimeScore = Resources.Load("Common/Prefabs/AddTimeScore");
			}

			CachedObject cachedAddTime = Singleton<CachedObjectManager>.I.BorrowObject(addTimeScore as GameObject);
			AddTimeScore addTime = cachedAddTime.GetComponent<AddTimeScore>();
			addTime.transform.parent = Singleton<InGameManager>.I.InGameUI.damageFontRoot;
			addTime.transform.position = addTime.Get2DStartPosition();
			addTime.transform.localScale = Vector3.one;
			addTime.parentLabel = TowerAttackRemainObj.objTimerNumsRoot;	//加算位置
			addTime.scoreValue = score;
			addTime.startPosition = startPos3D;
			addTimeScores.Add(addTime);

			Singleton<SoundManager>.I.PlaySE("addScoreTimeAttack", false, 0.0f, false, false);

			TowerAttackRemainObj.AddTime(score);
		}
	}

	public void PlaySubTowerAttackScoreTime(float score, Vector3 startPos3D)
	{
		if (TowerAttackRemainObj != null)
		{
			if (Singleton<InGameManager>.I.IsMissionFinished())
			{
				return;
			}

			if (timeScoreSub == null)
			{
				timeScoreSub = Resources.Load("Common/Prefabs/TimeScoreSub");
			}

			CachedObject cachedSubTime = Singleton<CachedObjectManager>.I.BorrowObject(timeScoreSub as GameObject);
			TimeScoreSub subTime = cachedSubTime.GetComponent<TimeScoreSub>();
			subTime.transform.parent = Singleton<InGameManager>.I.InGameUI.damageFontRoot;
			subTime.transform.position = subTime.Get2DStartPosition();
			subTime.transform.localScale = Vector3.one;
			subTime.parentLabel = TowerAttackRemainObj.objTimerNumsRoot;	//加算位置
			subTime.scoreValue = score;
			subTime.startPosition = startPos3D;
			timeScoreSubs.Add(subTime);

			TowerAttackRemainObj.SubTime(score);
		}
	}



	/// <summary>
	/// Runs for tower attack or tower time attack. It prunes the lists shared with the other timer
	/// modes.
	/// </summary>
	private void UpdateTowerAttackUI()
	{
		if ( !Singleton<InGameManager>.I.IsTowerAttack && !Singleton<InGameManager>.I.IsTowerTimeAttack )
		{
			return;
		}

		var endTimeScores = new List<AddTimeScore>();
		foreach (var addTimeScore in addTimeScores)
		{
			if (addTimeScore.IsEnd)
			{
				endTimeScores.Add(addTimeScore);
			}
		}
		foreach (var addTimeScore in endTimeScores)
		{
			GameObject.Destroy(addTimeScore.gameObject);
			addTimeScores.Remove(addTimeScore);
		}

		var endTimeScoreSubs = new List<TimeScoreSub>();
		foreach (var timeScoreSub in timeScoreSubs)
		{
			if (timeScoreSub.IsEnd)
			{
				endTimeScoreSubs.Add(timeScoreSub);
			}
		}
		foreach (var timeScoreSub in endTimeScoreSubs)
		{
			GameObject.Destroy(timeScoreSub.gameObject);
			timeScoreSubs.Remove(timeScoreSub);
		}
	}

	/// <summary>
	/// レーシング　残り時間/周回数.
	/// </summary>
	/// <param name="leastTime"></param>
	/// <param name="leastLap"></param>
	public void DrawRemaining_Racing(float leastTime, int leastLap)
	{
		// ゼロも表示する.
		if (leastTime >= 0f)
		{

			// 生成.
			if (this.RacingRemainObj == null)
			{
				// オブジェクト生成.
				GameObject prefab = GameObject.Instantiate(Resources.Load("UI/Prefabs/UI_InGameRacingRemain")) as GameObject;
				
				// 親.
				prefab.transform.parent = topAnchor.transform;
				prefab.transform.localPosition = Vector3.zero;
				prefab.transform.localScale = Vector3.one;
				
				// コンポーネントを取得.
				this.RacingRemainObj = prefab.GetComponent<UI_InGameRacingRemain>();
				this.RacingRemainObj.Open(
					delegate
					{
					// 破棄.
					GameObject.Destroy( this.RacingRemainObj.gameObject );
					this.RacingRemainObj = null;
				});
			}

			// タイムアタック用UI.
			if (this.RacingRemainObj != null)
			{
				this.RacingRemainObj.SetTime(leastTime, this.prevRemainingTimeF);
				this.RacingRemainObj.SetLap(leastLap);
			}

			this.prevRemainingTime = (int)leastTime;
			this.prevRemainingTimeF = leastTime;
		}
		else
		{
			if ( this.RacingRemainObj != null)
			{
				// 破棄.
				GameObject.Destroy( this.RacingRemainObj.gameObject );
				this.RacingRemainObj = null;
			}
		}
	}



	/// <summary>
	/// Runs only in racing mode and prunes the same shared lists as the other Update*UI passes.
	/// </summary>
	private void UpdateRacingUI()
	{
		if ( !Singleton<InGameManager>.I.IsRacing )
		{
			return;
		}

		var endTimeScores = new List<AddTimeScore>();
		foreach (var addTimeScore in addTimeScores)
		{
			if (addTimeScore.IsEnd)
			{
				endTimeScores.Add(addTimeScore);
			}
		}
		foreach (var addTimeScore in endTimeScores)
		{
			GameObject.Destroy(addTimeScore.gameObject);
			addTimeScores.Remove(addTimeScore);
		}

		var endTimeScoreSubs = new List<TimeScoreSub>();
		foreach (var timeScoreSub in timeScoreSubs)
		{
			if (timeScoreSub.IsEnd)
			{
				endTimeScoreSubs.Add(timeScoreSub);
			}
		}
		foreach (var timeScoreSub in endTimeScoreSubs)
		{
			GameObject.Destroy(timeScoreSub.gameObject);
			timeScoreSubs.Remove(timeScoreSub);
		}
	}

	/// <summary>
	/// Converts a world point to the 2D UI camera's space before spawning. When the point is behind
	/// the 3D camera, screen z is negative and the vector is negated, which mirrors the screen x
	/// and y too. Nothing happens without both cameras.
	/// </summary>
	public void PlayRacingScoreTime( float score, Vector3 startPos3D, float scaleMin = -1.0f, float scaleMax = -1.0f )
	{
		if( this.RacingRemainObj != null && !Singleton<InGameManager>.I.IsMissionFinished() )
		{
			if( Singleton<CameraManager>.I.root3D != null && Singleton<CameraManager>.I.root2D != null )
			{
				Vector3 screenPos = Singleton<CameraManager>.I.root3D.WorldToScreenPoint( startPos3D );

				// カメラ後方の場合は反転.
				if( screenPos.z < 0.0f )
				{
					screenPos = screenPos * -1.0f;
				}

				// The 2D conversion uses zero depth.
				screenPos.z = 0.0f;

				Vector3 startPos2D = Singleton<CameraManager>.I.root2D.ScreenToWorldPoint( screenPos );

				this.PlayRacingScoreTime2D( score, startPos2D, scaleMin, scaleMax );
			}
		}
	}

	/// <summary>
	/// A positive or zero score adds time and a negative score subtracts it. Both spawn their
	/// animation at the given 2D position and target the racing timer's number root.
	/// </summary>
	public void PlayRacingScoreTime2D( float score, Vector3 startPos2D, float scaleMin = -1.0f, float scaleMax = -1.0f )
	{
		if( this.RacingRemainObj != null && !Singleton<InGameManager>.I.IsMissionFinished() )
		{
			if( 0 <= score )
			{
				this.PlayAddRacingScoreTime( score, startPos2D, this.RacingRemainObj.objTimerNumsRoot, scaleMin, scaleMax );
				this.RacingRemainObj.AddTime( score );
			}
			else
			{
				this.PlaySubRacingScoreTime( score, startPos2D, this.RacingRemainObj.objTimerNumsRoot );
				this.RacingRemainObj.SubTime( score );
			}
		}
	}

	/// <summary>
	/// Racing scores start from an explicit 2D position through StartLocalPosition. A scale
	/// override takes effect only when positive, so the default -1 keeps the prefab's own values.
	/// </summary>
	public void PlayAddRacingScoreTime( float score, Vector3 startPos2D, GameObject goParent, float scaleMin = -1.0f, float scaleMax = -1.0f )
	{
		if( addTimeScore == null )
		{
			addTimeScore = Resources.Load( "Common/Prefabs/AddTimeScore" );
		}

		CachedObject cachedAddTime = Singleton<CachedObjectManager>.I.BorrowObject( addTimeScore as GameObject );
		AddTimeScore addTime = cachedAddTime.GetComponent<AddTimeScore>();
		addTime.transform.parent = Singleton<InGameManager>.I.InGameUI.damageFontRoot;
		addTime.transform.position = startPos2D;
		addTime.transform.localScale = Vector3.one;
		addTime.parentLabel = goParent;	//加算位置
		addTime.scoreValue = score;
		addTime.startPosition = startPos2D;
		addTime.StartLocalPosition = startPos2D;
		addTime.IsUseStartLocalPosition = true;
		if( 0 < scaleMin ){ addTime.paramScaleMin = scaleMin; }
		if( 0 < scaleMax ){ addTime.paramScaleMax = scaleMax; }
		addTimeScores.Add( addTime );

		Singleton<SoundManager>.I.PlaySE( "addScoreTimeAttack", false, 0.0f, false, false );
	}

	/// <summary>
	/// Like PlayAddRacingScoreTime for negative scores. It has no scale overrides and plays no
	/// sound.
	/// </summary>
	public void PlaySubRacingScoreTime( float score, Vector3 startPos2D, GameObject goParent )
	{
		if( timeScoreSub == null )
		{
			timeScoreSub = Resources.Load( "Common/Prefabs/TimeScoreSub" );
		}

		CachedObject cachedSubTime = Singleton<CachedObjectManager>.I.BorrowObject( timeScoreSub as GameObject );
		TimeScoreSub subTime = cachedSubTime.GetComponent<TimeScoreSub>();
		subTime.transform.parent = Singleton<InGameManager>.I.InGameUI.damageFontRoot;
		subTime.transform.position = startPos2D;
		subTime.transform.localScale = Vector3.one;
		subTime.parentLabel = goParent;	//加算位置
		subTime.scoreValue = score;
		subTime.startPosition = startPos2D;
		subTime.StartLocalPosition = startPos2D;
		subTime.IsUseStartLocalPosition = true;
		timeScoreSubs.Add( subTime );
	}

	/// <summary>
	/// 表示
	/// </summary>
	/// <param name="floorText">表示テキスト</param>
	public void Draw_InfiniteDungeon( string floorText )
	{
		// Created on the first call and kept until its close callback destroys it. Later calls
		// only update the floor text.
		if (InfiniteDungeonObj == null)
		{
			// Prefab.
			GameObject prefab = GameObject.Instantiate(Resources.Load("UI/Prefabs/InfiniteDungeon/UI_InGameInfiniteDungeon")) as GameObject;

			// 親.
			prefab.transform.parent = topAnchor.transform;
			prefab.transform.localPosition = Vector3.zero;
			prefab.transform.localScale = Vector3.one;

			// 初回.
			InfiniteDungeonObj = prefab.GetComponent<UI_InGameInfiniteDungeon>();
			InfiniteDungeonObj.Open(
				delegate
				{
					GameObject.Destroy( InfiniteDungeonObj.gameObject);
					InfiniteDungeonObj = null;
				});
		}

		if (InfiniteDungeonObj != null)
		{
			// When a boss counter exists, the floor display shifts by 118 to make room for it.
			float offset = 0f;
			if (bossCounter != null)
			{
				offset = 118f;
			}
			InfiniteDungeonObj.SetFloor(floorText, offset);

		}
	}

	private void UpdateInfiniteDungeoen()
	{
	}

	/// <summary>
	/// リトライ専用のタイマー表示を行う.
	/// </summary>
	private void UpdateRetryTime()
	{
		// The countdown does not run before the stage first reaches StageManagerStatePlaying. That
		// frame only sets the flag, and counting starts on the next frame.
		if( !this.isStartPlayingQuest )
		{
			// 一度だけ初回クエスト開始をチェック.
			if ( Singleton<StageManager>.I.StateContext.CurrentState is StageManagerStatePlaying )
			{
				this.isStartPlayingQuest = true;
			}

			return;
		}

		//開始から0以下になったらUI表示しない
		if( 0f < waitRetryTime )
		{
			// 残り時間が減っていく.
			waitRetryTime -= Singleton<TimeManager>.I.RealTimeSpan;

			// Clamped so the countdown stops at zero. With 0.3 s left and a 0.5 s frame span, the
			// value becomes -0.2 and is reset to 0.
			if( 0f > waitRetryTime )
			{
				waitRetryTime = 0f;
			}
		}
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
		// Mode, retry, auto and skill-button updates run before the character checks, so they keep
		// running even when no Player exists.
		UpdateTimeAttackUI();
		UpdateTowerAttackUI();
		UpdateRacingUI();
		UpdateInfiniteDungeoen();
		UpdateRetryTime();
		UpdateAutoMode();
		UpdateSkillButton();

		if ( !Singleton<CharacterManager>.IsValid() )
		{
			return;
		}

		if ( Singleton<CharacterManager>.I.myChara == null )
		{
			return;
		}

		Character myChara = Singleton<CharacterManager>.I.myChara;
		var player = Singleton<CharacterManager>.I.myChara as Player;
		if ( player == null )
		{
			return;
		}

		// The first Player seen is only recorded. A later change of Player calls OnChangePlayer,
		// which syncs the HP overflow display to the new Player.
		if ( this.lastPlayer == null )
		{
			this.lastPlayer = player;
		}
		else if ( this.lastPlayer != player )
		{
			this.lastPlayer = player;
			this.OnChangePlayer( player );
		}
		// The gauges update before the slot lookup, so HP and SP stay current even when the icon
		// slot cannot be found.
		UpdateGage( player );

		// In two-player co-op a Player missing from partyMembers gives -1, and the rest of this
		// frame's icon and layout work is skipped.
		int uiSlotNo = GetUISlotNo( player.PlayerSlotNo );
		if ( uiSlotNo == -1 )
		{
			return;
		}

		if ( null != myChara && playerInfos.Length > uiSlotNo )
		{
			var playerInfo = playerInfos[uiSlotNo];
			var weaponType = player.EquipWeapon.type;
			var rarity = player.unit.Card.rarity;
			if( Singleton<GlobalDataManager>.I.IsSpecialDeckBattle() )
			{
				weaponType = Refer.WeaponType.None;
				rarity = 0;
			}

			// The main icon reuses the textures already loaded into the header icon for the same
			// slot, and is rebuilt every frame.
			myCharaIcon.Setup( playerInfo.icon.charaTex, playerInfo.icon.maskTex, player.unit.Card.cId, player.unit.Card.elementType );
			myCharaIcon.SetBG( weaponType );
			myCharaIcon.SetEvol( (int)player.unit.Card.evolveStep );
			myCharaIcon.SetRare( rarity );
			myCharaIcon.SetFrameAttributeColor( player.unit.Card.elementType );
			SetupAttributeIcon( player.unit.Card.elementType );
		}

		myCharaIcon.SetCharaColor( player.StatusColor );
		var type = player.EquipWeapon.type;
		// FIST keeps whatever weapon sprite is shown. Other types switch sprites only when the
		// atlas index differs.
		if ( type != Refer.WeaponType.FIST )
		{
			var index = myCharaWeaponIcon.atlas.GetIndexByName( player.unit.Card.GetWeaponIconSpriteName() );
			if ( myCharaWeaponIcon.index != index )
			{
				myCharaWeaponIcon.SetSprite( myCharaWeaponIcon.atlas, index, false );
			}
		}

		UiSizeAdjust();

		if ( crossfade.width != (int)panelWidth )
		{
			crossfade.width = (int)panelWidth;
		}

		if ( crossfade.height != (int)panelHeight )
		{
			crossfade.height = (int)panelHeight;
		}

		// The minimap blind effect follows whether the Player has the Darkness status.
		if ( player.GetStatus( Refer.Status.Darkness ) != null )
		{
			miniMap.SetBlindEffect( true );
		}
		else
		{
			miniMap.SetBlindEffect( false );
		}

		// 冒険スキルボタンの有効・無効判定.
		if ( Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.IsAdventureQuest )
		{
			// In an adventure quest the button column hides while the Player is dead, in snipe
			// mode, or while the Rensen button is shown.
			if ( player.IsDead() || player.IsSnipeMode() || RensenButtonRoot.activeSelf )
			{
				AdventureButtonoRoot.gameObject.SetActive( false );
			}
			else
			{
				AdventureButtonoRoot.gameObject.SetActive( true );

				// 変身中は使えない.
				bool isMonster = !player.IsChangingChanger();
				// The skill buttons are enabled only while IsChangingChanger returns false.
				foreach ( var skill in ui_adventureButtons )
				{
					skill.SetEnable( isMonster );
				}

			}
		}

		UpdateEnemyAppearLog();
	}
	/// <summary>
	/// Turns the Player's HP and SP into bar scales, digit sprites, pinch flashing, SP colour
	/// states and the burst gauge. Dead Players and enemy puppets are drawn with 0 HP and 0 SP.
	/// </summary>
	private void UpdateGage( Player player )
	{
		var charaHp = player.Hp;
		var charaMaxHp = player.MaxHp;
		var charaSp = player.DisplaySp;
		var charaMaxSp = (int)player.MaxSp;

		if ( player.IsDead() || player.IsEnemyPuppet )
		{
			charaHp = 0;
			charaSp = 0;
		}

		// Float division, so a zero maximum gives infinity or NaN rather than an exception.
		var hpVal = (float)charaHp / (float)charaMaxHp;
		var spVal = (float)charaSp / (float)charaMaxSp;

		if ( this.HpOverFlowGauge != null )
		{
			if ( player.OverFlowHp.IsHpOverflow() )
			{
				// The overflow bar is scaled by overflow HP over max HP. 250 overflow on 1000 max
				// HP gives 0.25.
				float overflowRate = (float)( (int)player.OverFlowHp.val ) / (float)charaMaxHp;
				this.UpdateHpOverflowGauge( overflowRate );
			}
			else if ( this.HpOverFlowGauge.gameObject.activeSelf )
			{
				this.SetHpOverflowGauge( false );
			}
		}

		// Gauge1 jumps to the new ratio. Gauge2 moves toward it each frame by the DeltaTime3D
		// factor: from 1.0 toward 0.5 with a factor of 0.1 it becomes 0.95, leaving a trailing
		// bar.
		myCharaHpGauge1.scale = new Vector2( hpVal, 1 );
		myCharaHpGauge2.scale = new Vector2( Mathf.Lerp( myCharaHpGauge2.scale.x, hpVal, Singleton<TimeManager>.I.DeltaTime3D ), 1 );

		if ( this.SpOverFlowGage != null )
		{
			int colorIndex = 0;
			if ( player.IsSpOverflow )
			{
				// Takes the fraction above full. With spVal 1.5: (1.5 - 0.001) * 1000 = 1499, %
				// 1000 = 499, / 1000 = 0.499. The colour index is (int)(1.5 - 0.01) = 1, clamped
				// to 0..2.
				var overFlowValue = ( spVal > 1.0f ) ? ( ( ( spVal - 1.0f / 1000.0f ) * 1000 ) % 1000 / 1000 ) : 0;
				colorIndex = Mathf.Clamp( (int)( spVal - 0.01f ), 0, 2 );

				this.SpOverFlowGage.color = SP_GAGE_COLOR[ colorIndex ];
				( this.SpOverFlowGage as exSpriteBase ).scale = new Vector2( overFlowValue, 1 );
				// The main bar is clamped to full; only the overflow bar shows the excess.
				spVal = Mathf.Clamp( spVal, 0, 1 );
			}
			else
			{
				( this.SpOverFlowGage as exSpriteBase ).scale = new Vector2( 0, 1 );
			}
			// The main bar uses the colour one step below the overflow bar. With spVal 2.3 the
			// overflow bar uses index 2 and the main bar index 1; without overflow both end at
			// index 0.
			colorIndex = Mathf.Max( colorIndex - 1, 0 );
			myCharaSpGauge1.color = SP_GAGE_COLOR[ colorIndex ];
		}

		myCharaSpGauge1.scale = new Vector2( spVal, 1 );
		myCharaSpGauge2.scale = new Vector2( Mathf.Lerp( myCharaSpGauge2.scale.x, spVal, Singleton<TimeManager>.I.DeltaTime3D ), 1 );


		// Capped by the label count: four labels turn 12345 into 9999. Overflow HP is added after
		// the cap.
		var shownNumber = Mathf.Min( (int)Mathf.Pow( 10, myCharaHpLabel.Count ) - 1, charaHp );   //まず上限をつける
		//オーバーフローHPが有る場合はその値を加算
		if ( player.OverFlowHp.IsHpOverflow() )
		{
			shownNumber += (int)player.OverFlowHp.val;
		}
		// Digits are rewritten only when the shown number changes, which avoids a sprite lookup
		// per label every frame.
		if ( this.oldHp != shownNumber )
		{
			this.oldHp = shownNumber;

			for ( int i = 0; i < myCharaHpLabel.Count; ++i )
			{
				var label = myCharaHpLabel[ i ];
				var keta = shownNumber % 10;
				// Digit 0 always shows, so zero displays as "0". Leading zeros hide: 305 on four
				// labels shows 5, 0, 3 and hides the fourth.
				if ( i == 0 || shownNumber > 0 )
				{
					label.gameObject.SetActive( true );
					label.SetSprite( label.atlas, label.atlas.GetIndexByName( "battle_font_" + keta ), false );
					label.Commit();
				}
				else
				{
					label.gameObject.SetActive( false );
				}

				shownNumber /= 10;
			}
		}

		shownNumber = Mathf.Min( (int)Mathf.Pow( 10, myCharaMaxHpLabel.Count ) - 1, charaMaxHp );   //まず上限をつける
		if ( this.oldMaxHp != shownNumber )
		{
			this.oldMaxHp = shownNumber;

			// The x of the first max-HP label becomes 11 per visible digit, so a 3-digit maximum
			// puts it at 33. The y and z are kept.
			var labelPos = myCharaMaxHpLabel[ 0 ].transform.localPosition;
			labelPos.x = 0;
			for ( int i = 0; i < myCharaMaxHpLabel.Count; ++i )
			{
				var label = myCharaMaxHpLabel[ i ];
				var keta = shownNumber % 10;
				if ( i == 0 || shownNumber > 0 )
				{
					label.gameObject.SetActive( true );
					label.SetSprite( label.atlas, label.atlas.GetIndexByName( "battle_font_" + keta ), false );
					label.Commit();
					labelPos.x += 11;
				}
				else
				{
					label.gameObject.SetActive( false );
				}

				shownNumber /= 10;
			}

			myCharaMaxHpLabel[ 0 ].transform.localPosition = labelPos;
		}

		// The same digit routine as HP, applied to displayed SP with no overflow added.
		shownNumber = Mathf.Min( (int)Mathf.Pow( 10, myCharaSpLabel.Count ) - 1, charaSp );   //まず上限をつける
		if ( this.oldSp != shownNumber )
		{
			this.oldSp = shownNumber;
			for ( int i = 0; i < myCharaSpLabel.Count; ++i )
			{
				var label = myCharaSpLabel[ i ];
				var keta = shownNumber % 10;
				if ( i == 0 || shownNumber > 0 )
				{
					label.gameObject.SetActive( true );
					label.SetSprite( label.atlas, label.atlas.GetIndexByName( "battle_font_" + keta ), false );
					label.Commit();
				}
				else
				{
					label.gameObject.SetActive( false );
				}

				shownNumber /= 10;
			}
		}

		// The same as the max-HP labels: capped by label count and shifted 11 units per visible
		// digit.
		shownNumber = Mathf.Min( (int)Mathf.Pow( 10, myCharaMaxSpLabel.Count ) - 1, charaMaxSp );   //まず上限をつける
		if ( this.oldMaxSp != shownNumber )
		{
			this.oldMaxSp = shownNumber;

			var labelPos = myCharaMaxSpLabel[ 0 ].transform.localPosition;
			labelPos.x = 0;
			for ( int i = 0; i < myCharaMaxSpLabel.Count; ++i )
			{
				exSprite label = myCharaMaxSpLabel[ i ];
				var keta = shownNumber % 10;
				if ( i == 0 || shownNumber > 0 )
				{
					label.gameObject.SetActive( true );
					label.SetSprite( label.atlas, label.atlas.GetIndexByName( "battle_font_" + keta ), false );
					label.Commit();
					labelPos.x += 11;
				}
				else
				{
					label.gameObject.SetActive( false );
				}

				shownNumber /= 10;
			}

			myCharaMaxSpLabel[ 0 ].transform.localPosition = labelPos;

		}

		// Hpが残り2割になったら赤く点滅させる
		Action<float> controlAction;
		// At 20% or less, a named ping-pong tween blends the background to the pinch colour every
		// 0.5 s. It starts only if none is running by that name.
		if ( hpVal <= 0.2f )
		{
			if ( !iTween.IsRunningByName( this.gameObject, "hazard_color_anim" ) )
			{
				controlAction = ( float v ) => { this.myCharaHpBG.color = hpBGColor * ( 1.0f - v ) + hpBGPinchColor * v; };
				iTween.ValueTo( this.gameObject, iTween.Hash(
					"name", "hazard_color_anim",
					"from", 0,
					"to", 1,
					"time", 0.5f,
					"looptype", iTween.LoopType.pingPong,
					"onupdate", controlAction ) );
			}
		}
		else
		{
			if ( iTween.IsRunningByName( this.gameObject, "hazard_color_anim" ) )
			{
				// The normal colour is written before the tween stops, because stopping leaves the
				// colour wherever the blend was.
				myCharaHpBG.color = hpBGColor;
				iTween.StopByName( this.gameObject, "hazard_color_anim" );
			}
		}

		// When an action skill needs SP and the Player has less than that minimum, the bar uses
		// the base sprite and the labels turn grey. Otherwise the normal SP bar and white labels
		// are restored.
		var minNeedSp = player.GetMinNeedSPForActionSkill();
		if ( minNeedSp > 0 )
		{
			if ( (int)player.Sp < minNeedSp )
			{
				var spriteIndex = myCharaSpGauge1.atlas.GetIndexByName( "pl_base_bar" );
				if ( myCharaSpGauge1.index != spriteIndex )
				{
					myCharaSpGauge1.SetSprite( myCharaSpGauge1.atlas, spriteIndex, false );
					myCharaSpGauge1.Commit();
				}

				foreach ( var label in myCharaSpLabel )
				{
					label.color = new Color( 0.75f, 0.75f, 0.75f, 1f );
				}
				foreach ( var label in myCharaMaxSpLabel )
				{
					label.color = new Color( 0.75f, 0.75f, 0.75f, 1f );
				}
			}
			else
			{
				var spriteIndex = myCharaSpGauge1.atlas.GetIndexByName( "pl_sp_bar" );
				if ( myCharaSpGauge1.index != spriteIndex )
				{
					myCharaSpGauge1.SetSprite( myCharaSpGauge1.atlas, spriteIndex, false );
					myCharaSpGauge1.Commit();
				}

				foreach ( var label in myCharaSpLabel )
				{
					label.color = Color.white;
				}
				foreach ( var label in myCharaMaxSpLabel )
				{
					label.color = Color.white;
				}
			}
		}
		else
		{
			var spriteIndex = myCharaSpGauge1.atlas.GetIndexByName( "pl_sp_bar" );
			if ( myCharaSpGauge1.index != spriteIndex )
			{
				myCharaSpGauge1.SetSprite( myCharaSpGauge1.atlas, spriteIndex, false );
				myCharaSpGauge1.Commit();
			}

			foreach ( var label in myCharaSpLabel )
			{
				label.color = Color.white;
			}
			foreach ( var label in myCharaMaxSpLabel )
			{
				label.color = Color.white;
			}
		}

		// Burstスキルゲージ.
		{
			// チャージ可能.
			if ( player.burstSkillGaugeController != null )
			{
				// True when no rejection-burst UI exists or it is not playing its max-accumulation
				// sound.
				bool isEndAccumulationMaxSE = ( m_rejectBurstPhaseUI == null ) || ( !m_rejectBurstPhaseUI.IsPlayAccumulationMaxSE( player ) );	//reject burst が有効かどうか.
				// True when there is no crossfade or its object is inactive.
				bool isBuildNewLayer = ( crossfade == null ) || ( crossfade.gameObject.activeSelf == false );	//レイヤーが変わるか.

				// A Player without a burst gauge controller gets its effect destroyed and the
				// gauge hidden.
				specialActionGauge.gameObject.SetActive( true );
				specialActionGauge.SetActiveGauge( !player.burstSkillGaugeController.IsEnableUpdateGaugeVal, isEndAccumulationMaxSE );
				specialActionGauge.SetGaugeRate( player.burstSkillGaugeController.CurrentPercent, isEndAccumulationMaxSE, isBuildNewLayer );
			}

			// チャージ不可.
			else
			{
				specialActionGauge.DestroyEffect();
				specialActionGauge.gameObject.SetActive( false );
			}
		}

		//リジェクトバースト位相UI.
		UpdateRejectBurstLevelUI( player );
	}

	/// <summary>
	/// UIサイズを調整
	/// </summary>
	private void UiSizeAdjust()
	{
		// Runs only when the panel width or the minimap side changed since the last layout, using
		// the cached old values.
		if ( oldPanelWidth != panelWidth ||
			 oldIsMiniMapLeft != Singleton<GlobalDataManager>.I.m_Config.IsMiniMapLeft )
		{
			oldPanelWidth = panelWidth;
			oldIsMiniMapLeft = Singleton<GlobalDataManager>.I.m_Config.IsMiniMapLeft;

			if ( topBG != null && miniMapRoot != null )
			{
				// Header width from panel width. With panelWidth 720, topBG x 0 and a minimap
				// frame 150 wide: (720 + 16) - 150 + 64 = 650. The gauges below then get 650 - 400
				// = 250 and the numbers sit at 308.
				topBG.width = (int)( panelWidth - topBG.transform.localPosition.x + 16.0f ) - (int)( miniMapFrame.width ) + 64;

				//左右の設定
				if ( !Singleton<GlobalDataManager>.I.m_Config.IsMiniMapLeft )
				{
					hpspRoot.transform.localPosition = new Vector3( 154.0f, hpspRoot.transform.localPosition.y, 0 );
					propertyRoot.transform.localPosition = new Vector3( 134.0f, propertyRoot.transform.localPosition.y, 0 );
				}
				else
				{
					// With the minimap on the left the header is mirrored, so the HP/SP and
					// property roots move to negative x measured from its width.
					hpspRoot.transform.localPosition = new Vector3( -topBG.width + 84.0f, hpspRoot.transform.localPosition.y, 0 );
					propertyRoot.transform.localPosition = new Vector3( -topBG.width + 50.0f, propertyRoot.transform.localPosition.y, 0 );
				}
			}

			// All three HP layers share one width so the background, instant bar and trailing bar
			// line up.
			myCharaHpBG.width = myCharaHpGauge1.width = myCharaHpGauge2.width = ( topBG.width - 400 );
			myCharaSpBG.width = myCharaSpGauge1.width = myCharaSpGauge2.width = ( topBG.width - 400 );
			if ( this.HpOverFlowGauge != null )
			{
				this.HpOverFlowGauge.width = this.myCharaHpGauge1.width;
			}
			if ( this.SpOverFlowGage != null )
			{
				this.SpOverFlowGage.width = this.myCharaHpGauge1.width;
			}

			myCharaHp.transform.localPosition = new Vector3( myCharaHpBG.width + 58.0f, myCharaHp.transform.localPosition.y, myCharaHp.transform.localPosition.z );
			myCharaSp.transform.localPosition = new Vector3( myCharaSpBG.width + 58.0f, myCharaSp.transform.localPosition.y, myCharaSp.transform.localPosition.z );
		}
	}

	/// <summary>
	/// 敵出現通知ログの管理
	/// </summary>
	private void UpdateEnemyAppearLog()
	{
		// Runs once per frame. It promotes at most one queued log, releases at most one expired
		// head log, and moves the rest only while none is animating.
		if ( eventLogs.Count == 0 )
		{
			return;
		}

		UI_EventLog log;

		//画面左上のログを表示最大数以下に収めるため（16体同時に出た対策）
		if ( eventLogs.Count < EVENT_LOG_DISPLAY_MAX && eventLogsWait.Count > 0 )
		{
			// Moves the oldest waiting log into view when the shown count drops below
			// EVENT_LOG_DISPLAY_MAX.
			log = eventLogsWait[0];
			log.gameObject.SetActive(true);
			eventLogs.Add( log );
			eventLogsWait.Remove( log );
		}

		//消えてよいログは消す
		if (eventLogs[0].state == UI_EventLog.State.DestroyWait)
		{
			// Only the head is checked, so expired logs leave strictly from the top, one per
			// frame.
			log = eventLogs[0];
			eventLogs.Remove(log);
			log.Release();
		}

		//動かし中はすべてのログは動かしてはならない
		int count = 0;
		// Any log in Appear or Disappear blocks all movement this frame, so the logs never shift
		// while one of them is animating.
		foreach (var ui_event in eventLogs)
		{
			if (ui_event.state == UI_EventLog.State.Appear
				|| ui_event.state == UI_EventLog.State.Disappear)
			{
				return;
			}
		}

		//動かしてよいボタンはすべて動かす
		count = 0;
		// An idle log sitting below its slot, count * -32 - 134, slides up. The slide takes 0.1 s
		// while logs are queued and 0.3 s otherwise.
		foreach (var ui_event in eventLogs)
		{
			if (ui_event.state == UI_EventLog.State.Idle)
			{
				if (ui_event.transform.localPosition.y < (-count * 32.0f + eventLogOffsetY))
				{
					if (eventLogsWait.Count > 0)
					{
						ui_event.MoveToY(-count * 32.0f + eventLogOffsetY, 0.1f);
					} else
					{
						ui_event.MoveToY(-count * 32.0f + eventLogOffsetY, 0.3f);
					}
					count++;
					continue;
				}
				// An idle head log that is already in place starts its removal, in fast mode when
				// other logs are waiting.
				if( count == 0 )
				{
					if (eventLogsWait.Count > 0)
					{
						ui_event.RemoveStart( true );
					}
					else
					{
						ui_event.RemoveStart( false );
					}
				}
			}
			count++;
		}
	}

	/// <summary>
	/// 遅延更新処理
	/// </summary>
	void LateUpdate()
	{
		// Ends the per-frame grouping, so the next frame's first AddEventLog has no appear delay.
		eventLogAddCurrentFrameNum = 0;
	}

	/// <summary>
	/// Opening only activates the object, and the callback reports true at once.
	/// </summary>
	public override void Open( Action<bool> onComplete )
	{
		this.gameObject.SetActive( true );
		if( onComplete != null )
		{
			onComplete(true);
		}
	}

	public override void Close()
	{
		this.gameObject.SetActive( false );
	}

	/// <summary>
	/// All three shake entry points do nothing unless the config renders everything.
	/// </summary>
	public void ShakeHelperIcon()
	{
		if( Singleton<GlobalDataManager>.I.m_Config.IsRenderingAll )
		{
			ShakeIcon( this.uiInGameHelper.icon.gameObject );
		}
	}

	public void ShakeCharaIcon( int id )
	{
		if( Singleton<GlobalDataManager>.I.m_Config.IsRenderingAll )
		{
			ShakeIcon( this.playerInfos[ id ].icon.gameObject );
		}
	}

	public void ShakeMyCharaIcon()
	{
		if( Singleton<GlobalDataManager>.I.m_Config.IsRenderingAll )
		{
			ShakeIcon( this.myCharaIcon.gameObject );
		}
	}

	private void ShakeIcon( GameObject obj )
	{
		// StartCoroutine fails on an inactive object, so the shake is skipped while this UI is
		// hidden.
		if( base.gameObject.activeInHierarchy )
		{
			StartCoroutine( ShakeIcon( obj.transform ) );
		}
	}

	private IEnumerator ShakeIcon( Transform trans )
	{
		if( m_ShakeIconList.Contains( trans ) )
		{
			yield break;
		}

		m_ShakeIconList.Add( trans );
			
		float timeStart		= Time.time;
		float timeNow		= timeStart;
		float timeEnd		= timeStart + 0.5f;
		float diff			= 0.0f;

		Vector3 originPos = trans.localPosition;

		while( timeNow < timeEnd )
		{
			timeNow = Time.time;

			diff	= timeNow - timeStart;
			// Horizontal jitter of sin(50 t) times an amplitude of 10 - 20 t, which falls to zero
			// at 0.5 s. At t = 0.25 the amplitude is 5.
			trans.localPosition = new Vector3(	originPos.x + ( Mathf.Sin( diff * 50.0f ) * ( 10.0f - ( diff * 20.0f ) ) ),
												originPos.y,
												originPos.z );
				
			yield return null;
		}

		// The recorded origin is restored and the transform is released for later shakes.
		trans.localPosition = originPos;
		m_ShakeIconList.Remove( trans );
	}

	public void SetColorCharaIcon( int id, Color col )
	{
		this.playerInfos[ id ].icon.SetCharaColor( col );
	}

	/// <summary>
	/// Hides the helper and the background. The minimap root is left untouched.
	/// </summary>
	public void HideWithoutMap()
	{
		this.uiInGameHelper.gameObject.SetActive( false );
		this.bgRoot.SetActive( false );
		this.IsHideWithoutMap = true;
	}

	/// <summary>
	/// 指定した位置のキャラの復活ダイアログを呼ぶ
	/// </summary>
	public void CallOneCharaContinueDialog( int id )
	{
		// A stopped time scale means time is already frozen, so the request is ignored.
		var timeScale = Singleton<TimeManager>.I.DeltaTime3D;
		if( timeScale <= 0.0f )
		{
			return;
		}

		var isCoop = Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop;
		// Only solo stops time for the dialog, and only solo restarts it from the info dialog.
		if ( !isCoop )
		{
			Singleton<TimeManager>.I.StopTimeScale();
		}

		//ソロ
		if( !Singleton<InGameManager>.I.IsEnableContinue || Singleton<InGameManager>.I.IsInfinite )
		{
			// When continuing is disabled, or in infinite mode, an info dialog shows instead of
			// the revive offer.
			Singleton<UIManager>.I.CommonUI.OpenDialog(
				Dialog.Type.OK,
				Singleton<MessageManager>.I.GetMessage( Message.Common_msg.INGAME_DISABLE_CONTINUE ),
				( Dialog.Result r ) =>
				{
					if ( !isCoop )
					{
						Singleton<TimeManager>.I.ResetTimeScaleFromStop();
					}
				},
				false );
		}
		else
		{
			// Four-player co-op takes the name from the room slot; other modes take the unit name
			// from InGameManager's players.
			var name = Singleton<CoopManager>.I.IsCoop4
				? Singleton<CoopManager>.I.SlotList[ id ].clientInfo.userName
				: Singleton<InGameManager>.I.players[ id ].unit.Name;

			var cost = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.continueCostList.one;

			var msg = string.Format(
				Singleton<MessageManager>.I.GetMessage( Message.Common_msg.REVIVAL_QUESTION ),
				cost,
				name,
				Singleton<GlobalDataManager>.I.m_Player.status.crystal );
			Singleton<InGameManager>.I.ShowRevivePlayerDialog(
				id,
				msg,
				( bool ret ) =>
				{
					// Unlike the info dialog, this callback resets the time scale whether or not
					// the session is co-op.
					Singleton<TimeManager>.I.ResetTimeScaleFromStop();
					if( ret )
					{
						if ( Singleton<CoopManager>.I.IsCoop4 )
						{
							Singleton<CoopManager>.I.IncrementMyCountinueCount();
						}
						else
						{
							// Outside four-player co-op the current character is swapped out first
							// when it can act, then the revived slot appears. Two-player co-op
							// also syncs the change and counts the continue.
							var player = (Player)Singleton<CharacterManager>.I.myChara;
							if( player != null )
							{
								if( !player.IsPredactionUnableAct() )
								{
									//データがある場合だけ交代処理を実行
									Singleton<InGameManager>.I.ReturnPlayer( player, Singleton<InGameManager>.I.GetNextAppearPlayer( id ) );
								}
							}
							Singleton<InGameManager>.I.AppearPlayer( id, null );
							if( Singleton<CoopManager>.I.IsCoop2p )
							{
								if( CoopManager.IsSynchronize )
								{
									Singleton<CoopManager>.I.OnCoopCharacterChange( id, false );
								}
								Singleton<CoopManager>.I.IncrementMyCountinueCount();
							}
						}
					}
				} );
		}
	}

	private void OnClickAutoRun( GameObject buttonObj )
	{
		
	}

	/// <summary>
	/// ゲーム内の処理止める
	/// </summary>
	public void OnPauseImpl()
	{
		// Hides the joystick, marks the game as paused, and freezes time outside co-op. In co-op
		// time keeps running, and a line dialog waiting for talk is hidden.
		if ( Singleton<InGameManager>.IsValid() && Singleton<InGameManager>.I.virtualStick != null )
		{
			Singleton<InGameManager>.I.virtualStick.gameObject.SetActive(false);
			Singleton<InGameManager>.I.virtualStick.SetVirtualStickDisp(false);
		}

		Singleton<InGameManager>.I.IsDuringPause = true;
		bool isCoop = false;
		if (Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop)
		{
			isCoop = true;
		}

		if (!isCoop)
		{
			Singleton<TimeManager>.I.StopTimeScale();
		}
		else
		{
			var stageManager = Singleton<StageManager>.I;
			var stageState = stageManager.StateContext.CurrentState;
			if ( stageState is StageManagerStateTalkWaiting )
			{
				Singleton<UIManager>.I.CommonUI.SetActiveLineDialog(false);
			}
		}
	}

	/// <summary>
	/// True while a pause menu object exists; every close path clears the field.
	/// </summary>
	public bool IsOpenPauseDialog { get { return this.pauseMenu != null; } }

	public void OpenPauseDialog()
	{
		// Ignored while time is frozen, which stops a second pause menu opening over the first.
		if ( Singleton<TimeManager>.I.TimeScale <= 0 )
		{
			return;
		}

		var stageManager = Singleton<StageManager>.I;
		var stageState = stageManager.StateContext.CurrentState;

		// GTSingle2p may also pause during the RescueWait stage state. Every other mode may pause
		// only while Playing.
		if (Singleton<CoopManager>.I.IsGTSingle2p)
		{
			if (stageState.GetID() != (int)Refer.StageState.Playing &&
				stageState.GetID() != (int)Refer.StageState.RescueWait)
			{
				return;
			}
		}
		else
		{
			if (stageState.GetID() != (int)Refer.StageState.Playing)
			{
				return;
			}
		}

		OnPauseImpl();

		// Passed to pauseMenu.Setup. It is false outside co-op and true in other co-op modes; in
		// GTSingle2p it is true when the lobby host id differs from the local player's id.
		bool isHost = false;
		if ( Singleton<CoopManager>.I.IsCoop )
		{
			if ( Singleton<CoopManager>.I.IsGTSingle2p )
			{
				isHost = !( Singleton<CoopManager>.I.RoomInfo.userLobby.hostUserId == Singleton<GlobalDataManager>.I.m_Player.info.id );
			}
			else
			{
				isHost = true;
			}
		}

		// Quests with retry enabled use the pause menu prefab that includes the retry button.
		if( Singleton<InGameManager>.I.IsValidQuestRetry() )
		{
			pauseMenu = ( GameObject.Instantiate( Resources.Load( "UI/Prefabs/UI_InGamePauseRetryMenu" ) ) as GameObject ).GetComponent<UI_InGamePauseMenu>();
		}
		else
		{
			pauseMenu = ( GameObject.Instantiate( Resources.Load( "UI/Prefabs/UI_InGamePauseMenu" ) ) as GameObject ).GetComponent<UI_InGamePauseMenu>();
		}

		pauseMenu.transform.parent = Singleton<UIManager>.I.SystemGUIParent.transform;
		pauseMenu.transform.localPosition = Vector3.zero;
		pauseMenu.transform.localScale = Vector3.one;
		pauseMenu.Setup( isHost );

		pauseMenu.panel = panel;


		// Each closing outcome destroys the menu, clears the field, restarts time and clears the
		// pause flag, in that order. It then restores the line dialog, retires, or retries.
		pauseMenu.onComplete = ( UI_InGamePauseMenu.PushedButton push ) =>
		{
			switch ( push )
			{
				// Close
				case UI_InGamePauseMenu.PushedButton.Close:
					pauseMenu.Close(
						() =>
						{
							GameObject.Destroy( pauseMenu.gameObject );
							pauseMenu = null;
							Singleton<TimeManager>.I.ResetTimeScaleFromStop();
							Singleton<InGameManager>.I.IsDuringPause = false;
							var sm = Singleton<StageManager>.I;
							var ss = sm.StateContext.CurrentState;
							if ( ss is StageManagerStateTalkWaiting )
							{
								Singleton<UIManager>.I.CommonUI.SetActiveLineDialog(true);
							}
						} );
					break;

				// Option
				case UI_InGamePauseMenu.PushedButton.Option:
					pauseMenu.OpenOption();
					break;

				// Retire
				case UI_InGamePauseMenu.PushedButton.Retire:
					Singleton<UIManager>.I.CommonUI.OpenDialog(
						Dialog.Type.YesNo,
						Singleton<MessageManager>.I.GetMessage( Message.Common_msg.RETURN_TITLE ),
						( result ) =>
						{
							if ( result == Dialog.Result.Yes )
							{
								// リタイア
								pauseMenu.Close(
									() =>
									{
										GameObject.Destroy( pauseMenu.gameObject );
										pauseMenu = null;
										Singleton<TimeManager>.I.ResetTimeScaleFromStop();
										Singleton<InGameManager>.I.IsDuringPause = false;
										Singleton<StageManager>.I.RetireMission();
									} );
							}
						},
						false
					);
					break;

				// Retry
				case UI_InGamePauseMenu.PushedButton.Retry:
				{
					// Inside the blank time after start, retry is refused with a dialog showing
					// the configured blank time.
					if( this.IsWaitRetryTime() )
					{
						Singleton<UIManager>.I.CommonUI.OpenDialog(
							Dialog.Type.OK,
							string.Format( 
								Singleton<MessageManager>.I.GetMessage( Message.Common_msg.ERROR_QUEST_RETRY_DISABLE_TIME ),
								Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.retryInfo.blankTime),
							delegate(Dialog.Result result)
							{
							},
							false ); 
					}
					else
					{
						string msg;

						msg = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.QUEST_RETRY_MSG);

						Singleton<UIManager>.I.CommonUI.OpenDialog(
							Dialog.Type.YesNo,
							msg,
							( result ) =>
							{
								if ( result == Dialog.Result.Yes )
								{
									pauseMenu.Close(
										() =>
										{
											GameObject.Destroy( pauseMenu.gameObject );
											pauseMenu = null;
											Singleton<TimeManager>.I.ResetTimeScaleFromStop();
											Singleton<InGameManager>.I.IsDuringPause = false;
											Singleton<StageManager>.I.RetryMission( false );
										} );
								}
							},
							false );
					}

					break;
				}
			}
		};
	}

	private void OnClickPause( GameObject buttonObj )
	{
		OpenPauseDialog();
	}

	/// <summary>
	/// Allowed only while Playing and not paused. If the advice is missing or not ready, the button
	/// is hidden instead.
	/// </summary>
	public void OpenMonsterAdviceDialog()
	{
		if ( Singleton<StageManager>.I.StateContext.CurrentState.GetID() != (int)Refer.StageState.Playing ||
			 Singleton<InGameManager>.I.IsDuringPause )
		{
			return;
		}

		var monsterAdvice = Singleton<InGameManager>.I.monsterAdvice;
		if ( monsterAdvice == null || !monsterAdvice.IsShowReady() )
		{
			ShowMonsterAdviceButton(false);
			return;
		}

		OnPauseImpl();
		Singleton<UIManager>.I.CommonUI.OpenDialogWithTitle(
			Dialog.Type.OK,
			monsterAdvice.monsterAdviceInfo.body,
			monsterAdvice.monsterAdviceInfo.title,
			( Dialog.Result r ) =>
			{
				// The close callback resumes time only when InGameManager and its joystick exist.
				// It then records the time so the advice icon's interval restarts.
				if ( Singleton<InGameManager>.IsValid() && Singleton<InGameManager>.I.virtualStick != null )
				{
					Singleton<TimeManager>.I.ResetTimeScaleFromStop();
					Singleton<InGameManager>.I.IsDuringPause = false;
					Singleton<InGameManager>.I.virtualStick.gameObject.SetActive(true);
					if (Singleton<StageManager>.I.StateContext.CurrentState.GetID() == (int)Refer.StageState.RescueWait)
					{
						Singleton<UIManager>.I.CommonUI.SetActiveLineDialog(true);
					}

					Singleton<InGameManager>.I.monsterAdvice.iconShowLastTime = Time.time;
				}
			},
			false );
	}

	public void ShowMonsterAdviceButton( bool isShow )
	{
		if ( isShow )
		{
			// Showing plays a punch scale, then a looping ping-pong shrink to 0.9. Hiding stops
			// all tweens, shrinks to zero, then deactivates and restores scale 1.
			monsterAdviceButton.SetActive( isShow );
			Singleton<SoundManager>.I.PlaySplitSE( "dl_monster_advice_pop", false, 0.0f, false, false, -1.0f );
			Action buttonPopUpComplete = delegate() {
				iTween.ScaleTo( monsterAdviceButton.gameObject, iTween.Hash( "x", 0.9f, "y", 0.9f, "time", 0.6f, "easeType", iTween.EaseType.easeInQuint, "looptype", iTween.LoopType.pingPong ) );
			};
			iTween.PunchScale( monsterAdviceButton.gameObject, iTween.Hash( "x", 1.3f, "y", 1.3f, "time", 1.0f, "onComplete", buttonPopUpComplete ) );
		} else
		{
			Action buttonPopDownComplete = delegate() {
				monsterAdviceButton.SetActive( isShow );
				iTween.Stop( monsterAdviceButton.gameObject );
				monsterAdviceButton.gameObject.transform.localScale = Vector3.one;
			};
			iTween.Stop( monsterAdviceButton.gameObject );
			iTween.ScaleTo( monsterAdviceButton.gameObject, iTween.Hash( "x", 0, "y", 0, "time", 0.4f, "easeType", iTween.EaseType.easeInQuad, "onComplete", buttonPopDownComplete ) );
		}

	}


	/// <summary>
	/// 「！」アイコンの表示要求
	/// </summary>
	/// <param name="enemy">対象のトランスフォーム</param>
	public void RequestExplamationMark( Transform enemy )
	{
		// The icon follows the enemy transform while parented under the damage font root.
		GameObject exclamationObj = ( GameObject )GameObject.Instantiate( Resources.Load( "MiniMap/ExclamationIcon" ) );
		ExclamationIcon icon = exclamationObj.GetComponent<ExclamationIcon>();
		icon.parent = enemy;
		exclamationObj.transform.parent = this.damageFontRoot;
	}

	public void RequestJustTouchMark( Transform t )
	{
		GameObject justTouchObj = ( GameObject )GameObject.Instantiate( Resources.Load( "MiniMap/JustTouchIcon" ) );
		var icon = justTouchObj.GetComponent<JustTouchIcon>();
		icon.parent = t;
		justTouchObj.transform.parent = this.damageFontRoot;
	}

	public void RequestJustTouchAttackMark( Transform t )
	{
		GameObject justTouchAttackObj = ( GameObject )GameObject.Instantiate( Resources.Load( "MiniMap/JustTouchAttackIcon" ) );
		var icon = justTouchAttackObj.GetComponent<JustTouchIcon>();
		icon.parent = t;
		justTouchAttackObj.transform.parent = this.damageFontRoot;
	}

	// キャラ変更.
	public bool IsAppearing { get; private set; }

	/// <summary>
	/// Animates header icons when the controlled Player changes. tweenCount counts started tweens,
	/// and the last completion clears IsAppearing. A null entry stops the method at once.
	/// </summary>
	public void PlayAppearMyChara( Player nextPlayer, float time = 0.5f )
	{
		int tweenCount = 0;

		int splyerNum = 0;

		bool isTournament = Singleton<InGameManager>.I.IsTournament;

		this.IsAppearing = true;
		for ( int i = this.playerInfos.Length - 1; i >= 0; --i )
		{
			var info = this.playerInfos[ i ];
			if ( info == null )
			{
				return;
			}

			if ( info.Player == null )
			{
				continue;
			}
			string name = "PlayerChangeMove" + i.ToString();

			// The incoming Player's icon flies along a five-point curve to the main icon. It then
			// hides and the main icon shows.
			if ( info.Player == nextPlayer )
			{
				if (info.gameObject.activeSelf)
				{
					// 自キャラの左下当たりに持って行って、新規プレイヤーアイコンの上から順に消えていく
					var start = info.transform.position;
					var endPos = new Vector3
					(
						start.x,
						this.myCharaIcon.transform.position.y,
						0f
					);
					// The curve's middle point lies 60% of the way from the icon-to-main midpoint
					// toward a point at the main icon's height under the start x.
					Vector3 path2 = Vector3.Lerp( ( info.transform.position + myCharaIcon.transform.position ) * 0.5f, endPos, 0.6f );
					Vector3[] path = 
					{
						info.transform.position,
						new Vector3( info.transform.position.x, ( info.transform.position.y + path2.y ) * 0.5f, 0.0f ),
						path2,
						new Vector3( ( myCharaIcon.transform.position.x + path2.x ) * 0.5f, myCharaIcon.transform.position.y, 0.0f ),
						myCharaIcon.transform.position,
					};

					++tweenCount;

					iTween.MoveTo( info.gameObject, iTween.Hash(
						"name", name,
						"path", path,
						"time", time,
						"easetype", iTween.EaseType.easeInQuad,
						"oncomplete", (Action)( () =>
						{
							--tweenCount;
							if ( tweenCount <= 0 )
							{
								this.IsAppearing = false;
							}

							info.gameObject.SetActive( false );
							this.myCharaIcon.gameObject.SetActive( true );
						} )
						) );
				}
			}
			else
			{
				// In a tournament the other icons are hidden and skipped.
				info.gameObject.SetActive( !isTournament );
				if ( isTournament )
				{
					continue;
				}
				var next = false;
				// The outgoing Player's icon starts where the main icon is, and the main icon
				// hides while the icon flies back into the header.
				if ( info.Player == Singleton<CharacterManager>.I.myChara )
				{
					info.transform.position = myCharaIcon.transform.position;
					myCharaIcon.gameObject.SetActive( false );
					next = true;
				}

				// Each remaining icon takes the next header slot in order, mirrored in x when
				// friend icons are on the left.
				float posx = playerIconsPos[ splyerNum ].x;
				float posy = playerIconsPos[ splyerNum ].y;
				posx =	Singleton<GlobalDataManager>.I.m_Config.IsFriendIconLeft
						? posx * -1.0f
						: posx;

				// 新規プレイヤーアイコンの方から自分のいるポジションに持って行くー
				if ( next )
				{
					var center = info.gameObject.transform.localPosition;
					var endoPos = new Vector3( center.x, posy, 0 );
					Vector3 path2 = Vector3.Lerp( ( center + new Vector3( posx, posy, 0 ) ) * 0.5f, endoPos, 0.6f );
					var path = new[]
					{
						center,
						new Vector3( center.x, ( center.y + path2.y ) * 0.5f, 0.0f ),
						path2,
						new Vector3( ( path2.x + posx ) * 0.5f, posy, 0.0f ),
						new Vector3( posx, posy, 0.0f ),
					};
					++tweenCount;
					iTween.MoveTo( info.gameObject, iTween.Hash(
						"name", name,
						"path", path,
						"islocal", true,
						"time", time,
						"movetopath", false,
						"easetype", iTween.EaseType.easeInQuad,
						"oncomplete", (Action)(() =>
						{
							--tweenCount;
							if ( tweenCount <= 0 )
							{
								this.IsAppearing = false;
							}
						})
						) );
				}
				// アイコンによってはdeactiveになってない奴があるので、直接持ってくる
				else
				{
					// Icons not involved in the swap move straight to their slot.
					++tweenCount;

					iTween.MoveTo( info.gameObject, iTween.Hash(
						"name", name,
						"position", new Vector3( posx, posy, 0.0f ),
						"islocal", true,
						"time", time,
						"easetype", iTween.EaseType.easeInQuad,
						"oncomplete", (Action)( () =>
						{
							--tweenCount;
							if ( tweenCount <= 0 )
							{
								this.IsAppearing = false;
							}
						} )
						) );
				}

				++splyerNum;
			}
		}
	}

	/// <summary>
	/// Refreshes the helper icon from the buddy, when one exists, then attaches the new Player to
	/// the helper panel.
	/// </summary>
	public void PlayAppearBuddyChara( Player nextPlayer )
	{
		if ( Singleton<CoopManager>.I.buddyPlayer != null )
		{
			SetupHelperIcon( Singleton<CoopManager>.I.buddyPlayer.Card );
		}
		uiInGameHelper.AttachPlayer(nextPlayer);
	}

	/// <summary>
	/// Slides the header icons 180 units off screen toward their side. The adventure buttons slide
	/// 180 and the rune drive root 250, measured from their default positions, and the rune drive
	/// menu closes.
	/// </summary>
	public void RemoveHeaders()
	{
		if( Singleton<GlobalDataManager>.I.m_Config.IsFriendIconLeft )
		{
			iTween.MoveTo( this.headerCharaRoot.gameObject, iTween.Hash( "x", -180f, "islocal", true, "time", 0.5f ) );
		}
		else
		{
			iTween.MoveTo( this.headerCharaRoot.gameObject, iTween.Hash( "x", 180f, "islocal", true, "time", 0.5f ) );
		}

		// KR用スキルボタン.
		if( Singleton<GlobalDataManager>.I.m_Config.IsValidSkillButton )
		{
			if( Singleton<GlobalDataManager>.I.m_Config.IsSkillButtonLeft )
			{
				// When the skill buttons are on the left, the adventure buttons use the right-side
				// position.
				iTween.MoveTo( this.AdventureButtonoRoot.gameObject, iTween.Hash( "x", defaultAdventureButtonoRootRightPosition.x + 180f, "islocal", true, "time", 0.5f ) );
			}
			else
			{
				iTween.MoveTo( this.AdventureButtonoRoot.gameObject, iTween.Hash( "x", defaultAdventureButtonoRootLeftPosition.x - 180f, "islocal", true, "time", 0.5f ) );
			}
		}
		else
		{
			if( Singleton<GlobalDataManager>.I.m_Config.IsFriendIconLeft  )
			{
				iTween.MoveTo( this.AdventureButtonoRoot.gameObject, iTween.Hash( "x", defaultAdventureButtonoRootLeftPosition.x - 180f, "islocal", true, "time", 0.5f ) );
			}
			else
			{
				iTween.MoveTo( this.AdventureButtonoRoot.gameObject, iTween.Hash( "x", defaultAdventureButtonoRootRightPosition.x + 180f, "islocal", true, "time", 0.5f ) );
			}
		}

		if (Singleton<GlobalDataManager>.I.m_Config.IsMiniMapLeft)
		{
			iTween.MoveTo(this.RuneDriveButtonRoot.gameObject, iTween.Hash("x", defaultRuneDriveButtonRootLeftPosition.x - 250f, "islocal", true, "time", 0.5f));
		}
		else
		{
			iTween.MoveTo(this.RuneDriveButtonRoot.gameObject, iTween.Hash("x", defaultRuneDriveButtonRootRightPosition.x + 250f, "islocal", true, "time", 0.5f));
		}

		if ( RuneDriveMenu != null )
		{
			RuneDriveMenu.Close(false);
		}
	}

	/// <summary>
	/// Setting isSkillPlaying first hides the skill buttons; it stays set until the return tween
	/// completes.
	/// </summary>
	public void RemoveForSkillCutIn()
	{
		isSkillPlaying = true;
		RemoveHeaders();

		if( Singleton<GlobalDataManager>.I.m_Config.IsMiniMapLeft )
		{
			iTween.MoveTo( this.emotionMenu.gameObject, iTween.Hash( "x", 150f, "islocal", true, "time", 0.5f ) );
		}
		else
		{
			iTween.MoveTo( this.emotionMenu.gameObject, iTween.Hash( "x", -150f, "islocal", true, "time", 0.5f ) );
		}

		iTween.MoveTo( this.bgRoot.gameObject, iTween.Hash( "y", -300f, "islocal", true, "time", 0.5f ) );
		iTween.MoveTo( this.miniMapRoot.gameObject, iTween.Hash( "y", -300f, "islocal", true, "time", 0.5f ) );
	}

	public void AppearHeaders()
	{
		// The completion of this header tween calls OnCompleteAppearCutInEnd on this object, which
		// clears isSkillPlaying.
		iTween.MoveTo( this.headerCharaRoot.gameObject, iTween.Hash( "x", 0f, "islocal", true, "time", 0.5f, "oncomplete", "OnCompleteAppearCutInEnd", "oncompletetarget", this.gameObject ) );

		// KR用スキルボタン.
		if( Singleton<GlobalDataManager>.I.m_Config.IsValidSkillButton )
		{
			if( Singleton<GlobalDataManager>.I.m_Config.IsSkillButtonLeft )
			{
				iTween.MoveTo( this.AdventureButtonoRoot.gameObject, iTween.Hash( "x", defaultAdventureButtonoRootRightPosition.x, "islocal", true, "time", 0.5f ) );
			}
			else
			{
				iTween.MoveTo( this.AdventureButtonoRoot.gameObject, iTween.Hash( "x", defaultAdventureButtonoRootLeftPosition.x, "islocal", true, "time", 0.5f ) );
			}
		}
		else
		{
			if( Singleton<GlobalDataManager>.I.m_Config.IsFriendIconLeft)
			{
				iTween.MoveTo( this.AdventureButtonoRoot.gameObject, iTween.Hash( "x", defaultAdventureButtonoRootLeftPosition.x, "islocal", true, "time", 0.5f ) );
			}
			else
			{
				iTween.MoveTo( this.AdventureButtonoRoot.gameObject, iTween.Hash( "x", defaultAdventureButtonoRootRightPosition.x, "islocal", true, "time", 0.5f ) );
			}
		}

		if (Singleton<GlobalDataManager>.I.m_Config.IsMiniMapLeft)
		{
			iTween.MoveTo(this.RuneDriveButtonRoot.gameObject, iTween.Hash("x", defaultRuneDriveButtonRootLeftPosition.x, "islocal", true, "time", 0.5f));
		}
		else
		{
			iTween.MoveTo(this.RuneDriveButtonRoot.gameObject, iTween.Hash("x", defaultRuneDriveButtonRootRightPosition.x, "islocal", true, "time", 0.5f));
		}

		
	}

	/// <summary>
	/// Reverses RemoveForSkillCutIn: headers come back, the emotion menu closes, and the background
	/// and minimap slide back to y 0.
	/// </summary>
	public void AppearForSkillCutInEnd()
	{
		AppearHeaders();
		emotionMenu.Close();

		iTween.MoveTo( this.bgRoot.gameObject, iTween.Hash( "y", 0f, "islocal", true, "time", 0.5f ) );
		iTween.MoveTo( this.miniMapRoot.gameObject, iTween.Hash( "y", 0f, "islocal", true, "time", 0.5f ) );
	}

	public void OnCompleteAppearCutInEnd()
	{
		//スキルが終わり次第位置を元に戻す
		isSkillPlaying = false;
	}

	/// <summary>
	/// Does nothing without cutInUpper. The talk-event timer pauses for the cut-in. The first
	/// callback restores the headers and the second restarts the timer.
	/// </summary>
	public void PlayCutInUpper( int spriteId, int bgId, string msg, float viewTime, Vector2 charaImgOffset, Vector2 charaImgScale, float slashDeg, float sizeDeg, float posY )
	{
		if( this.cutInUpper == null )
		{
			return;
		}

		if ( this.ui_stageTalkEvent != null )
		{
			this.ui_stageTalkEvent.SetEnebleTimer(false);
		}

		RemoveForSkillCutIn();
		this.cutInUpper.Play( spriteId, bgId, msg, viewTime, charaImgOffset, charaImgScale, slashDeg, sizeDeg, posY,
			delegate
			{
				Singleton<InGameManager>.I.InGameUI.AppearForSkillCutInEnd();
			},
		delegate
		{
				if ( this.ui_stageTalkEvent != null )
				{
					this.ui_stageTalkEvent.SetEnebleTimer(true);
				}
			} );
	}

	/// <summary>
	/// Stops every cut-in tween, then snaps each element to its rest position, so an interrupted
	/// cut-in leaves nothing part-way.
	/// </summary>
	public void ResetSkillCutIn()
	{
		iTween.Stop( this.cutIn.gameObject );
		if ( this.cutInUpper != null )
		{
			iTween.Stop(this.cutInUpper.gameObject);
		}

		iTween.Stop( this.headerCharaRoot.gameObject );
		iTween.Stop( this.AdventureButtonoRoot.gameObject);
		iTween.Stop( this.RuneDriveButtonRoot.gameObject);
		iTween.Stop( this.CameraButtonRoot); //カメラボタン.
		iTween.Stop( this.bgRoot.gameObject );
		iTween.Stop( this.miniMapRoot.gameObject );

		var pos = this.headerCharaRoot.gameObject.transform.localPosition;
		pos.x = 0.0f;
		this.headerCharaRoot.gameObject.transform.localPosition = pos;

		if( Singleton<GlobalDataManager>.I.m_Config.IsFriendIconLeft )
		{
			this.AdventureButtonoRoot.gameObject.transform.localPosition = this.defaultAdventureButtonoRootLeftPosition;

			// カメラボタン.
			this.CameraButtonRoot.transform.localPosition = m_defaultCameraButtonRootLeftPos;
		}
		else
		{
			this.AdventureButtonoRoot.gameObject.transform.localPosition = this.defaultAdventureButtonoRootRightPosition;
			
			// カメラボタン.
			this.CameraButtonRoot.transform.localPosition = m_defaultCameraButtonRootRightPos;
		}

		// KR用スキルボタン.
		if( Singleton<GlobalDataManager>.I.m_Config.IsValidSkillButton )
		{
			if( Singleton<GlobalDataManager>.I.m_Config.IsSkillButtonLeft  )
			{
				// The skill-button setting is applied after the friend-icon setting and takes
				// priority for the adventure root.
				this.AdventureButtonoRoot.gameObject.transform.localPosition = defaultAdventureButtonoRootRightPosition;
			}
			else
			{
				this.AdventureButtonoRoot.gameObject.transform.localPosition = defaultAdventureButtonoRootLeftPosition;
			}
		}

		if (Singleton<GlobalDataManager>.I.m_Config.IsMiniMapLeft)
		{
			RuneDriveButtonRoot.gameObject.transform.localPosition = defaultRuneDriveButtonRootLeftPosition;
		}
		else
		{
			RuneDriveButtonRoot.gameObject.transform.localPosition = defaultRuneDriveButtonRootRightPosition;
		}

		if ( RuneDriveMenu != null )
		{
			RuneDriveMenu.Close(true);
		}

		emotionMenu.Close();

		pos = this.bgRoot.gameObject.transform.localPosition;
		pos.y = 0.0f;
		this.bgRoot.gameObject.transform.localPosition = pos;

		pos = this.miniMapRoot.gameObject.transform.localPosition;
		pos.y = 0.0f;
		this.miniMapRoot.gameObject.transform.localPosition = pos;

		this.cutIn.OnCompleteRemove();
		if ( this.cutInUpper != null )
		{
			this.cutInUpper.OnCompleteRemove();
		}

		this.isSkillPlaying = false;
	}

	/// <summary>
	/// Reparents and mirrors the HUD for the minimap side, then for the friend-icon side, then for
	/// the skill-button side. It finishes any running icon-change tweens and rebuilds the header
	/// layout and boss counter.
	/// </summary>
	public void ResetPosition()
	{
		if ( Singleton<GlobalDataManager>.I.m_Config.IsMiniMapLeft )
		{
			this.miniMapFrame.anchor = exPlane.Anchor.BotLeft;
			this.miniMapFrame.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
			this.miniMapRoot.transform.parent = this.bottomLeftRoot.transform;
			this.miniMapRoot.transform.localPosition = new Vector3( -15, 0.0f, 0.0f );

			this.topBG.anchor = exPlane.Anchor.BotRight;
			this.topBG.transform.localScale = Vector3.one;
			// The top background is drawn unmirrored with the minimap on the left and mirrored in
			// x on the right.
			this.topBG.scale = new Vector2( 1.0f, 1.0f );
			this.topBG.transform.localPosition = new Vector3( 0.0f, 0.0f, 1.0f );

			this.bgRoot.transform.parent = this.bottomRightRoot.transform;
			this.bgRoot.transform.localPosition = Vector3.zero;

			this.myCharaIconRoot.transform.localPosition = new Vector3( -81.25589f, 77.28357f, 0.0f );

			this.specialActionGauge.transform.localPosition = new Vector3( 5.0f, 42.0f, -10.0f );
			this.specialActionGauge.transform.localRotation = Quaternion.AngleAxis( 180.0f, Vector3.up );
			this.specialActionGauge.ResetPosition();

			this.emotionMenu.transform.parent = this.bottomRightRoot.transform;

			this.RuneDriveButtonRoot.transform.parent = this.leftTopAnchor.transform;
			this.RuneDriveButtonRoot.transform.localPosition = this.defaultRuneDriveButtonRootLeftPosition;
		}
		else
		{
			this.miniMapFrame.anchor = exPlane.Anchor.BotRight;
			this.miniMapFrame.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
			this.miniMapRoot.transform.parent = this.bottomRightRoot.transform;
			this.miniMapRoot.transform.localPosition = new Vector3( 15, 0.0f, 0.0f );

			this.topBG.anchor = exPlane.Anchor.BotRight;
			this.topBG.transform.localScale = Vector3.one;
			this.topBG.scale = new Vector2( -1.0f, 1.0f );
			this.topBG.transform.localPosition = new Vector3( 0.0f, 0.0f, 1.0f );

			this.bgRoot.transform.parent = this.bottomLeftRoot.transform;
			this.bgRoot.transform.localPosition = Vector3.zero;

			this.myCharaIconRoot.transform.localPosition = new Vector3( 81.25589f, 77.28357f, 0.0f );

			this.specialActionGauge.transform.localPosition = new Vector3( -5.0f, 42.0f, -10.0f );
			this.specialActionGauge.transform.localRotation = Quaternion.AngleAxis( 0.0f, Vector3.up );
			this.specialActionGauge.ResetPosition();

			this.emotionMenu.transform.parent = this.bottomLeftRoot.transform;

			this.RuneDriveButtonRoot.transform.parent = this.rightTopAnchor.transform;
			this.RuneDriveButtonRoot.transform.localPosition = this.defaultRuneDriveButtonRootRightPosition;
		}

		this.emotionMenu.SetupPosition( !Singleton<GlobalDataManager>.I.m_Config.IsMiniMapLeft );
		this.MiniMap.SetupPosition( Singleton<GlobalDataManager>.I.m_Config.IsMiniMapLeft );
		this.uiInGameHelper.SetupPosition(Singleton<GlobalDataManager>.I.m_Config.IsMiniMapLeft);

		if (RuneDriveMenu != null)
		{
			RuneDriveMenu.OnChangeMiniMapIconSide(Singleton<GlobalDataManager>.I.m_Config.IsMiniMapLeft);
		}

		if ( Singleton<GlobalDataManager>.I.m_Config.IsFriendIconLeft  )
		{
			this.headerCharaRoot.transform.parent = this.leftTopAnchor.transform;

			this.pauseButton.transform.parent = this.rightTopAnchor.transform;
			this.pauseButton.transform.localPosition = new Vector3( -50f, -50f, 0f );

			this.monsterAdviceButton.transform.parent = this.rightTopAnchor.transform;
			this.monsterAdviceButton.transform.localPosition = new Vector3( -65f, -165f, 0f );

			this.AdventureButtonoRoot.transform.parent = this.leftTopAnchor.transform;
			this.AdventureButtonoRoot.transform.localPosition = this.defaultAdventureButtonoRootLeftPosition;

			this.RensenButtonRoot.transform.parent = this.leftTopAnchor.transform;
			this.RensenButtonRoot.transform.localPosition = this.defaultAdventureButtonoRootLeftPosition;

			// カメラボタン.
			this.CameraButtonRoot.transform.parent = this.leftTopAnchor.transform;
			this.CameraButtonRoot.transform.localPosition = m_defaultCameraButtonRootLeftPos;
		}
		else
		{
			this.headerCharaRoot.transform.parent = this.rightTopAnchor.transform;

			this.pauseButton.transform.parent = this.leftTopAnchor.transform;
			this.pauseButton.transform.localPosition = new Vector3( 50f, -50f, 0f );

			this.monsterAdviceButton.transform.parent = this.leftTopAnchor.transform;
			this.monsterAdviceButton.transform.localPosition = new Vector3( 65f, -165f, 0f );

			this.AdventureButtonoRoot.transform.parent = this.rightTopAnchor.transform;
			this.AdventureButtonoRoot.transform.localPosition = this.defaultAdventureButtonoRootRightPosition;

			this.RensenButtonRoot.transform.parent = this.rightTopAnchor.transform;
			this.RensenButtonRoot.transform.localPosition = this.defaultAdventureButtonoRootRightPosition;

			// カメラボタン.
			this.CameraButtonRoot.transform.parent = this.rightTopAnchor.transform;
			this.CameraButtonRoot.transform.localPosition = m_defaultCameraButtonRootRightPos;
		}

		// KR用スキルボタン.
		if( Singleton<GlobalDataManager>.I.m_Config.IsValidSkillButton )
		{
			if( Singleton<GlobalDataManager>.I.m_Config.IsSkillButtonLeft )
			{
				this.AdventureButtonoRoot.transform.parent = this.rightTopAnchor.transform;
				this.AdventureButtonoRoot.transform.localPosition = defaultAdventureButtonoRootRightPosition;
			}
			else
			{
				this.AdventureButtonoRoot.transform.parent = this.leftTopAnchor.transform;
				this.AdventureButtonoRoot.transform.localPosition = defaultAdventureButtonoRootLeftPosition;
			}
		}

		// Completing the change tweens first puts the icons at their end positions before
		// SetupTransforms lays them out again.
		for ( int i = 0; i < 4; ++i )
		{
			var info = this.playerInfos[ i ];
			if ( info == null )
			{
				continue;
			}

			if ( info.Player == null )
			{
				continue;
			}
			string name = "PlayerChangeMove" + i.ToString();
			iTween.StopAndCompleteByName( info.gameObject, name );
		}

		this.headerCharaRoot.transform.localPosition = Vector3.zero;
		SetupTransforms(
			GetUISlotNo(
				this.gameManager.CurrentCharacterSlotNo ) );

		// ボスカウンター
		SetupBossCounterPosition();
	}

	#region 上記調整後に移動させる予定汎用ボス残り時間
	/// <summary>
	/// Keeps an existing counter of the requested type. A counter of the other type is destroyed
	/// before the new prefab is instantiated.
	/// </summary>
	public void SetupBossCounter(CounterType counterType)
	{
		//すでに生成している
		if (bossCounter != null && bossCounter.GetTargetType() == counterType)
		{
			return;
		}

		//もう片方を破棄する.
		if ( bossCounter != null )
		{
			GameObject.Destroy( bossCounter.gameObject );
			bossCounter = null;
		}

		GameObject goBossCount = null;

		switch (counterType)
		{
			case CounterType.Boss:
				goBossCount = ( GameObject.Instantiate( Resources.Load( "Common/Prefabs/BossCounter" ) ) as GameObject );
				break;

			case CounterType.Flag:
				goBossCount = ( GameObject.Instantiate( Resources.Load( "Common/Prefabs/FlagCounter" ) ) as GameObject );
				break;
		}

		bossCounter = (goBossCount.GetComponent<TargetCounterBase>() as TargetCounterBase);
		if ( bossCounter == null )
		{
			return;
		}

		SetupBossCounterPosition();
	}

	/// <summary>
	/// The x offset leaves room for the auto and high-speed buttons on the chosen side. On the
	/// right it is -348 with both shown, -245 with auto only, and -170 with neither.
	/// </summary>
	private void SetupBossCounterPosition()
	{
		if ( bossCounter == null )
		{
			return;
		}

		float xAnchor = 0f;
		if ( Singleton<GlobalDataManager>.I.m_Config.IsFriendIconLeft )
		{
			// 設置.
			bossCounter.transform.parent = Singleton<InGameManager>.I.InGameUI.rightTopAnchor.transform;

			if ( this.autoPlayButton.gameObject.activeInHierarchy && this.highSpeedButton.gameObject.activeInHierarchy )
			{
				xAnchor = -348.0f;
			}
			else if ( this.autoPlayButton.gameObject.activeInHierarchy )
			{
				xAnchor = -245.0f;
			}
			else
			{
				xAnchor = -170.0f;
			}
		}
		else
		{
			// 設置.
			bossCounter.transform.parent = Singleton<InGameManager>.I.InGameUI.leftTopAnchor.transform;

			if ( this.autoPlayButton.gameObject.activeInHierarchy && this.highSpeedButton.gameObject.activeInHierarchy )
			{
				xAnchor = 330.0f;
			}
			else if ( this.autoPlayButton.gameObject.activeInHierarchy )
			{
				xAnchor = 237.0f;
			}
			else
			{
				xAnchor = 140.0f;
			}
		}

		// ポジション調整.
		bossCounter.transform.localPosition = new Vector3( xAnchor, -45f, 0f );
		bossCounter.transform.localRotation = Quaternion.identity;
		bossCounter.transform.localScale = Vector3.one;
	}
	#endregion


	/// <summary>
	/// ボスHPバーが表示可能か
	/// NOTE:ここで管理だが、ボスHPバーの管理クラスを新設するべき
	/// </summary>
	public bool CanShowBossHpBar { get { return Singleton<StageManager>.I.Map.IsBoss && this.CurrentBossHpIndex <= 2; } }

	/// <summary>
	/// ボスHPバーのオフセット計算
	/// </summary>
	public float CurrentBossHpBarOffset
	{
		get
		{
			// Stacks bars downward from -40 by -60 each, so the third bar (index 2) sits at -160.
			return this.defaultBossHpBarOffset + ( UI_InGame.bossHpBarDiff * this.CurrentBossHpIndex );
		}
	}

	/// <summary>
	/// 次に生成されるボスHPバーの順番
	/// </summary>
	public int CurrentBossHpIndex
	{
		get
		{
			// index が小さいほどUIの順序が早い
			int index = 0;
			// A free slot left by a destroyed bar is reused first. With bars [A, null, C] the next
			// index is 1; with no gaps it is the list count.
			int emptyIndex = this.bossHpBars.FindIndex( ( UI_BossLife e ) => { return e == null; } );
			if ( emptyIndex >= 0 )
			{
				index = emptyIndex;
			}
			else
			{
				index = this.bossHpBars.Count;
			}

			return index;
		}
	}

	/// <summary>
	/// UI_BossLifeが生成されたときに呼ばれる
	/// </summary>
	/// <param name="bar"></param>
	/// <param name="index"></param>
	public void OnBossHpBarInstantiated( UI_BossLife bar, int index )
	{
		// リストの空きindexに格納できるようにあらかじめサイズを確保しておく
		{
			// Fills the slot when the index already exists and appends otherwise. An index beyond
			// the count is appended at the end, not placed at that index.
			if ( this.bossHpBars.Count > index )
			{
				this.bossHpBars[ index ] = bar;
			}
			else
			{
				this.bossHpBars.Add( bar );
			}
		}
	}

	/// <summary>
	/// UI_BossLifeがDestroyされたときに呼ばれる
	/// </summary>
	/// <param name="bar"></param>
	public void OnBossHpBarDestroyed( UI_BossLife bar )
	{
		if ( this.bossHpBars.Contains( bar ) )
		{
			// The slot is left empty so later bars keep their indices and a new bar can reuse it.
			this.bossHpBars[ this.bossHpBars.IndexOf( bar ) ] = null;
		}
	}

	/// <summary>
	/// スロットNoからUI用スロットNoを取得
	/// シングルなら引数だけ、マルチはスロットNOを探す
	/// </summary>
	/// <param name="slotNo">スロットNo</param>
	/// <returns>指定されたスロットNoに該当するUIスロット番号</returns>
	public int GetUISlotNo( int slotNo )
	{
		// In two-player co-op the slot number is searched in partyMembers and -1 is returned if it
		// is absent. Other modes return the slot number unchanged.
		if( Singleton<CoopManager>.I.IsCoop2p )
		{
			var players = Singleton<InGameManager>.I.partyMembers;
			for(int i=0;i<players.Count;i++)
			{
				if( players[i].PlayerSlotNo == slotNo )
				{
					return i;
				}
			}
		}
		else
		{
			return slotNo;
		}

		return -1;
	}

	/// <summary>
	/// Builds the adventure buttons down the column, 150 units apart, with skill buttons first and
	/// attack buttons after. Only adventure quests show the column.
	/// </summary>
	private void SetupAdventureSkillBtn()
	{
		// 冒険スキルボタン設置.

		// 冒険クエスト.
		if( !Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.IsAdventureQuest )
		{
			AdventureButtonoRoot.gameObject.SetActive( false );
			return;
		}

		// スタート.
		AdventureButtonoRoot.gameObject.SetActive( true );

		int count = 0;

		// ボタンを生成.
		foreach ( var skill in Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.adventureSkills )
		{
			string resourceName = ( (Refer.AdventureSkill)skill.adType == Refer.AdventureSkill.SummonMonster ) ? "UI/Prefabs/UI_AdventureSkillStatus" : "UI/Prefabs/UI_AdventureButton";
			GameObject prefab = GameObject.Instantiate( Resources.Load( resourceName ) ) as GameObject;
			prefab.transform.parent = AdventureButtonoRoot.gameObject.transform;
			prefab.transform.localPosition = Vector3.zero;

			prefab.transform.localPosition -= new Vector3( 0, count * 150, 0 );
			prefab.transform.localScale = Vector3.one;

			var ui_adventureButton = prefab.GetComponent<UI_AdventureSkillStatus>();
			ui_adventureButtons.Add( ui_adventureButton );

			ui_adventureButton.Setup( skill );
			++count;

			// The first cannon skill also builds an inactive snipe UI. Its maximum time is the
			// first number of the first hit of the skill's first attack, and any missing table
			// entry skips it.
			if( skill.adType == (int)Refer.AdventureSkill.CannonShoot && snipe == null )
			{
				// 砲撃用狙撃マシン
				ActionSkillTable.Data skillTbl;
				if( !ActionSkillTable.Datas.TryGetValue( skill.adSkillId, out skillTbl ) )
				{
					continue;
				}

				AttackTable.Data attackTbl;
				if( !AttackTable.Datas.TryGetValue( skillTbl.attackIds[ 0 ], out attackTbl ) )
				{
					continue;
				}

				var maxTime = attackTbl.hitDatas[ 0 ].num0;
				GameObject snipeObj = GameObject.Instantiate( Resources.Load( "UI/Prefabs/UI_InGameSnipe" ) ) as GameObject;
				snipe = snipeObj.GetComponent<UI_InGameSnipe>();
				snipe.Setup( skill.adSkillId, skill.adSkillIdRider, maxTime );
				snipeObj.SetActive( false );
				snipeObj.transform.SetParent( this.transform, false );
			}
		}

		foreach ( var item in Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.adventureAttacks )
		{
			string resourceName = "UI/Prefabs/UI_AdventureAttackButton";
			GameObject prefab = GameObject.Instantiate( Resources.Load( resourceName ) ) as GameObject;
			prefab.transform.parent = AdventureButtonoRoot.gameObject.transform;
			prefab.transform.localPosition = Vector3.zero;
			prefab.transform.localPosition -= new Vector3( 0, count * 150, 0 );
			prefab.transform.localScale = Vector3.one;

			var ui_itemButton = prefab.GetComponent<UI_AdventureAttackButton>();
			ui_adventureButtons.Add( ui_itemButton );

			// ボタンをセットアップ
			ui_itemButton.SetupAdventureAttackBtn( item );
			++count;
		}
	}

	/// <summary>
	/// Turns the first button of the matching skill type back on and, when asked, restarts that
	/// skill's recast.
	/// </summary>
	public void ResetAdventureButton( Refer.AdventureSkill skillType, bool isNeedRecast )
	{
		foreach ( var skill in ui_adventureButtons )
		{
			if ( skill.AdventureSkill.adType == (int)skillType )
			{
				skill.ChangeMode( UI_AdventureSkillStatus.Mode.ON );
				if ( isNeedRecast )
				{
					Singleton<InGameManager>.I.SetAdventureSkillStartTime( skill.AdventureSkill.adSkillId );
				}
				break;
			}
		}
	}

	/// <summary>
	/// Built only when rune drive is valid. A missing resource or a failed instantiate leaves
	/// runeDriveMenu null, and its users check for that.
	/// </summary>
	private void SetupRuneDriveBtn()
	{
		if ( !Singleton<InGameManager>.I.IsValidRuneDrive() )
		{
			return;
		}

		var resource = Singleton<ResourceManager>.I.Load( "InGame/RuneDrive/UI_InGameRuneDrive.prefab" );
		if ( resource == null )
		{
			return;
		}

		var runeDriveObj = GameObject.Instantiate( resource ) as GameObject;
		if ( runeDriveObj == null )
		{
			return;
		}

		runeDriveObj.transform.parent = RuneDriveButtonRoot.gameObject.transform;
		runeDriveObj.transform.localPosition = Vector3.zero;
		runeDriveObj.transform.localScale = Vector3.one;

		runeDriveMenu = runeDriveObj.GetComponent<UI_InGameRuneDrive>();
	}

	/// <summary>
	/// Builds the camera button only when an extra camera exists and it has UI, using its on and
	/// off texture paths.
	/// </summary>
	private void SetupCameraButton()
	{
		// カメラボタン設置.
		if( !Singleton<InGameManager>.IsValid() )
		{
			return;
		}

		var extraCameraInfo = Singleton<InGameManager>.I.GetExtraCameraInfo();
		if( extraCameraInfo == null )
		{
			return;
		}

		if( !extraCameraInfo.HasUI )
		{
			return;
		}

		var cameraButtonObj = (GameObject.Instantiate( Resources.Load( "UI/Prefabs/UI_InGameCameraButton" ) ) as GameObject);
		cameraButtonObj.transform.SetParent( this.CameraButtonRoot.transform, false );

		this.exCameraButton = cameraButtonObj.GetComponent<UI_InGameCameraButton>();
		this.exCameraButton.Setup( extraCameraInfo.uiInfo.btnOnTexPath, extraCameraInfo.uiInfo.btnOffTexPath );
	}

	/// <summary>
	/// Talk-event quests show the talk UI and get a new listener; other quests hide it.
	/// </summary>
	private void SetupStageTalkEvent()
	{
		if ( Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.IsStageTalkEventQuest )
		{
			this.ui_stageTalkEvent.gameObject.SetActive( true );
			this.ui_stageTalkEvent.SetupStageTalkEvent();
			this.stageTalkEventListener = new StageTalkEventListener();
		}
		else
		{
			this.ui_stageTalkEvent.gameObject.SetActive( false );
		}
	}

	public void AppearAdventureBtn()
	{
		// アドベンチャーボタン出現.
		PlayAdbBtnApperaAnim();
	}

	/// <summary>
	/// Pop-in sequence from scale 0.1: after a 0.4 s delay it grows to 1.6, then 1.0, then 1.3,
	/// then 1.0, taking 1.25 s in all. The completion callbacks are declared in reverse order so
	/// each can hand on to the next step.
	/// </summary>
	private void PlayAdbBtnApperaAnim()
	{
		Action OnComplete3 = delegate () {
			iTween.ScaleTo( AdventureButtonoRoot, iTween.Hash( 
				"name", ADV_BTN_ANIM_3,
				"y", 1.0f,
				"x", 1.0f,
				"time", 0.2f,
				"easetype", iTween.EaseType.easeInQuad ) );

		};

		Action OnComplete2 = delegate () {
			iTween.ScaleTo( AdventureButtonoRoot, iTween.Hash( 
				"name", ADV_BTN_ANIM_2,
				"y", 1.3f,
				"x", 1.3f,
				"time", 0.2f,
				"easetype", iTween.EaseType.easeOutQuad,
				"oncomplete", OnComplete3 ) );

		};

		Action OnComplete1 = delegate () {
			iTween.ScaleTo( AdventureButtonoRoot, iTween.Hash( 
				"name", ADV_BTN_ANIM_1,
				"y", 1.0f,
				"x", 1.0f,
				"time", 0.2f,
				"easetype", iTween.EaseType.easeInQuad,
				"oncomplete", OnComplete2) );
		};

		AdventureButtonoRoot.transform.localScale = new Vector3( 0.1f, 0.1f, 1.0f );
		iTween.ScaleTo( AdventureButtonoRoot, iTween.Hash(
			"name", ADV_BTN_ANIM_0,
			"y", 1.6f,
			"x", 1.6f,
			"time", 0.25f,
			"delay", 0.4f,
			"easetype", iTween.EaseType.easeOutQuad,
			"oncomplete", OnComplete1 ) );
	}

	/// <summary>
	/// キャノン用スナイパードットサイトを表示するための準備
	/// </summary>
	public void AcquireCannonSnipe()
	{
		// Keeps the first instance; the cannon snipe stays hidden until shown elsewhere.
		if( this.cannonSnipe != null )
		{
			return;
		}

		var cannonSnipeObj = (GameObject.Instantiate( Resources.Load( "UI/Prefabs/UI_InGameCannonSnipe" ) ) as GameObject);
		cannonSnipeObj.SetActive( false );
		cannonSnipeObj.transform.SetParent( this.transform, false );
		this.cannonSnipe = cannonSnipeObj.GetComponent<UI_InGameSnipe>();
	}

	/// <summary>
	/// The caption is created only when none is shown, so new text is ignored while one is on
	/// screen.
	/// </summary>
	public void SetupStageCaption( string capt )
	{
		if ( this.StageCaptionObj == null )
		{
			GameObject captionObj = (GameObject.Instantiate( Resources.Load( "UI/Prefabs/UI_InGameStageCaption" ) ) as GameObject);
			captionObj.transform.parent = topAnchor.transform;
			captionObj.transform.localPosition = Vector3.zero;
			captionObj.transform.localScale = Vector3.one;
			this.StageCaptionObj = captionObj.GetComponent<UI_InGameStageCaption>();
			this.StageCaptionObj.Open( capt,
				delegate ()
				{
					GameObject.Destroy( this.StageCaptionObj.gameObject );
					this.StageCaptionObj = null;
				});
		}

	}

	public void PlayTreasureGetEffect()
	{
		if(this.InfiniteDungeonObj == null)
		{
			return;
		}
		this.InfiniteDungeonObj.PlayTreasureGetEffect();
	}
	public bool IsPlayingTreasureGetEffect()
	{
		if(this.InfiniteDungeonObj == null )
		{
			return false;
		}
		return this.InfiniteDungeonObj.IsPlayingTreasureEffect();
	}

	/// <summary>
	/// プレイヤーアイコンに複合武器の属性アイコン表示
	/// </summary>
	public void SetupAttributeIcon( int attribute )
	{
		// Non-positive attributes show the single-weapon layout. Otherwise the weapon sprite index
		// is copied and the attribute sprite is chosen by a two-digit name, so attribute 3 picks
		// "att_03".
		if( attribute <= 0 )
		{
			singleWeaponRoot.SetActive( true );
			attributeWeaponRoot.SetActive( false );
		}
		else
		{
			singleWeaponRoot.SetActive( false );
			attributeWeaponRoot.SetActive( true );

			attributeWeaponSprite.SetSprite( attributeWeaponSprite.atlas, weaponSprite.index, false );
			attributeWeaponSprite.Commit();

			attributeSprite.SetSprite( attributeSprite.atlas, attributeSprite.atlas.GetIndexByName( "att_" + attribute.ToString( "D2" ) ), false );
			attributeSprite.Commit();
		}
	}

	/// <summary>
	/// Adds the rejection-burst UI only if some party member is an advanced lancer with a style
	/// job. If none is, the method returns and UpdateRejectBurstLevelUI tries again next frame.
	/// </summary>
	private void SetupRejectBurstLevelUI()
	{
		if ( IsUnnecessaryRejectBurstLevelUI() ) {
			return; }

		m_rejectBurstPhaseUI = this.gameObject.AddComponent<UI_InGameRejectBurstPhase>();
		m_rejectBurstPhaseUI.Setup();
	}

	private bool IsUnnecessaryRejectBurstLevelUI()
	{
		for ( int i = 0; i < UI_InGame.maxPlayerNum; ++i )
		{
			var info = this.playerInfos[i];
			if ( info == null || info.Player == null ) {
				continue; }

			if ( info.Player.IsAdvancedLancer() && info.Player.IsStyleJob() ) {
				return false; }
		}
		return true;
	}

	/// <summary>
	/// The first frame only tries creation. Afterward the UI is shown while the Player has
	/// rejection-burst parameters and a burst gauge controller, and the phase updates each frame
	/// while it is shown.
	/// </summary>
	private void UpdateRejectBurstLevelUI( Player player )
	{
		// UI未生成.
		if( this.m_rejectBurstPhaseUI == null )
		{
			SetupRejectBurstLevelUI();
			return;
		}

		// reject_burstが有効なとき経由.
		bool isWaitingShow = player.GetRejectBurstParam() != null && player.burstSkillGaugeController != null;

		// 表示切替.
		if ( m_rejectBurstPhaseUI.IsShow != isWaitingShow ) {
			m_rejectBurstPhaseUI.ToggleShow( isWaitingShow, player ); }

		// 値更新.
		if ( isWaitingShow ) {
			m_rejectBurstPhaseUI.UpdatePhase( player ); }
	}


	/// <summary>
	/// SPオーバーフロー用ゲージを生成
	/// </summary>
	public void CreateSpOverflowGage()
	{
		// Created once as a clone of the SP gauge, coloured with SP_GAGE_COLOR[1], placed just in
		// front of the SP background and scaled to zero width.
		if ( this.SpOverFlowGage == null )
		{
			this.SpOverFlowGage = GameObject.Instantiate( this.myCharaSpGauge1 ) as exSprite;
			this.SpOverFlowGage.transform.parent = this.myCharaSpBG.transform;
			this.SpOverFlowGage.color = SP_GAGE_COLOR[ 1 ];
			this.SpOverFlowGage.transform.localPosition = new Vector3( 0, 0, -4 );
			this.SpOverFlowGage.transform.localScale = Vector3.one;
			( this.SpOverFlowGage as exSpriteBase ).scale = new Vector2( 0, 1 );
			var index = this.SpOverFlowGage.atlas.GetIndexByName( "pl_sp_bar" );
			if ( this.SpOverFlowGage.index != index )
			{
				this.SpOverFlowGage.SetSprite( this.SpOverFlowGage.atlas, index, false );
				this.SpOverFlowGage.Commit();
			}
		}
	}

	/// <summary>
	/// HPオーバーフロー用ゲージを生成
	/// </summary>
	public void CreateHpOverflowGauge()
	{
		// Builds a new clone on every call; SetHpOverflowGauge calls it only while the field is
		// null.
		this.HpOverFlowGauge = GameObject.Instantiate( myCharaHpGauge1 ) as exSprite;
		this.HpOverFlowGauge.transform.parent = this.myCharaHpBG.transform;
		this.HpOverFlowGauge.color = UI_InGame.hpOverFlowGaugeColor;
		this.HpOverFlowGauge.transform.localPosition = new Vector3( 0, 0, -4 );
		this.HpOverFlowGauge.transform.localScale = Vector3.one;
		( this.HpOverFlowGauge as exSpriteBase ).scale = new Vector2( 0, 1 );
	}

	/// <summary>
	/// ダメージ量表示
	/// </summary>
	public void DrawDamageText( int damage_value, DamageFontBase.ColorType fontColorType, int element_value, Refer.ElementType element_type, Vector3 base_position, Vector3 attacker_position, DamageData.Efficacy damageEfficacy, DamageData.VictimInfo victim_info, int attackerTeamId )
	{
		if ( damageFontFactory != null )
		{
			this.damageFontFactory.DrawDamageText( damage_value, fontColorType, element_value, element_type, base_position, attacker_position, damageEfficacy, victim_info, attackerTeamId );
		}
	}

	/// <summary>
	/// クリティカル表示
	/// </summary>
	public void DrawCriticalText( Vector3 base_position, float height )
	{
		if ( damageFontFactory != null )
		{
			this.damageFontFactory.DrawCriticalText( base_position, height );
		}
	}

	/// <summary>
	/// 弱特攻撃表示
	/// </summary>
	public void DrawWeakResistText( Vector3 base_position, float height, DamageData.WeakResistType weak_resist, Refer.WeaponAttribute weapon_attribute )
	{
		if ( damageFontFactory != null )
		{
			this.damageFontFactory.DrawWeakResistText( base_position, height, weak_resist, weapon_attribute );
		}
	}

	/// <summary>
	/// ダメージログ集約フラグを設定
	/// 複数ヒットする大威力攻撃が処理落ちするためログの集約を行う
	/// コントロールしづらくなるので多用禁止
	/// IN
	///   enable:集約フラグ（true:集約有効, false:集約無効）
	/// </summary>
	public static void SetEnableDamageFontAggretation( bool enable )
	{
		// Static entry points that reach the live UI through InGameManager and do nothing if any
		// link in that chain is missing.
		if( !Singleton<InGameManager>.IsValid() ||
			Singleton<InGameManager>.I.InGameUI == null ||
			Singleton<InGameManager>.I.InGameUI.damageFontFactory == null )
		{
			return;
		}

		Singleton<InGameManager>.I.InGameUI.damageFontFactory.SetEnableAggretation( enable );
	}

	/// <summary>
	/// ダメージ表示用桁数集約フラグを設定
	/// IN
	///   enable:集約フラグを設定
	/// </summary>
	public static void SetEnableDamageDigitAggregation( bool enable )
	{
		if( !Singleton<InGameManager>.IsValid() ||
			Singleton<InGameManager>.I.InGameUI == null ||
			Singleton<InGameManager>.I.InGameUI.damageFontFactory == null )
		{
			return;
		}

		Singleton<InGameManager>.I.InGameUI.damageFontFactory.SetEnableDigitAggregation( enable );
	}

	/// <summary>
	/// クリティカル集約フラグを設定
	/// IN
	///   enable:集約フラグを設定
	/// </summary>
	public static void SetEnableCriticalAggregation( bool enable )
	{
		if( !Singleton<InGameManager>.IsValid() ||
			Singleton<InGameManager>.I.InGameUI == null ||
			Singleton<InGameManager>.I.InGameUI.damageFontFactory == null )
		{
			return;
		}
		Singleton<InGameManager>.I.InGameUI.damageFontFactory.SetEnableCriticalAggregation( enable );
	}

	/// <summary>
	/// ダメージログ全削除
	/// </summary>
	public void ClearDamageFont()
	{
		// Tweens are stopped before fonts are released. Back-attack fonts are destroyed, while the
		// other font kinds are released.
		iTween.Stop( damageFontRoot.gameObject, true );
		Singleton<LWTweenManager>.I.ClearTweens();
		
		DamageFontBase[] damageFonts = damageFontRoot.GetComponentsInChildren<DamageFontBase>( true );
		for ( int i = 0; i < damageFonts.Count(); i++ )
		{
			damageFonts[ i ].Release();
		}
		
		CriticalFont[] criticalFonts = damageFontRoot.GetComponentsInChildren<CriticalFont>( true );
		for ( int i = 0; i < criticalFonts.Count(); i++ )
		{
			criticalFonts[ i ].Release();
		}

		BackAttackFont[] backAttackFonts = damageFontRoot.GetComponentsInChildren<BackAttackFont>( true );
		for ( int i = 0; i < backAttackFonts.Count(); i++ )
		{
			GameObject.Destroy( backAttackFonts[ i ].gameObject );
		}

		WeakResistFont[] weakResistFonts = damageFontRoot.GetComponentsInChildren<WeakResistFont>( true );
		for( int i = 0; i < weakResistFonts.Count(); i++ )
		{
			weakResistFonts[ i ].Release();
		}
	}

	/// <summary>
	/// HPオーバーフローゲージの値を更新
	/// </summary>
	public void UpdateHpOverflowGauge( float overflowRate )
	{
		if ( this.HpOverFlowGauge != null )
		{
			( this.HpOverFlowGauge as exSpriteBase ).scale = new Vector2( overflowRate, 1 );
		}
	}

	/// <summary>
	/// HPにオーバーフロー分が付加された色にするかをセットする
	/// </summary>
	/// <param name="isActive"></param>
	public void SetHpOverflowGauge( bool isActive )
	{
		// Creates the gauge on first use, toggles it, and turns the HP digits green while overflow
		// is active.
		if ( this.HpOverFlowGauge == null )
		{
			this.CreateHpOverflowGauge();
		}

		this.HpOverFlowGauge.gameObject.SetActive( isActive );

		Color col = isActive ? UI_InGame.hpOverFlowNumColor : Color.white;

		// 数値の色を変更
		for ( int i = 0; i < this.myCharaHpLabel.Count; ++i )
		{
			this.myCharaHpLabel[ i ].color = col;
		}
	}

	/// <summary>
	/// プレイヤー交代時に随時呼ばれる
	/// </summary>
	/// <param name="player"></param>
	private void OnChangePlayer( Player player )
	{
		this.SetHpOverflowGauge( player.OverFlowHp.IsHpOverflow() );
	}

	/// <summary>
	/// Hides the whole top anchor on the friend-icon side, including every button parented to it.
	/// </summary>
	public void HideSideButtons()
	{
		if( Singleton<GlobalDataManager>.I.m_Config.IsFriendIconLeft )
		{
			this.leftTopAnchor.gameObject.SetActive( false );
		}
		else
		{
			this.rightTopAnchor.gameObject.SetActive( false );
		}
	}

	public void ShowRensenButton()
	{
		this.AdventureButtonoRoot.SetActive( false );
		this.RuneDriveButtonRoot.SetActive( false );
		this.RensenButtonRoot.SetActive( true );
	}

	// ------------------------------------------------------------------------
	// オートモード
	// ------------------------------------------------------------------------
	private void OnClickAutoPlay( GameObject buttonObj )
	{
		if ( !Singleton<InGameManager>.IsValid() )
		{
			return;
		}

		// Toggles the mode by passing the inverse of its current state.
		Singleton<InGameManager>.I.SetAutoMode( !Singleton<InGameManager>.I.IsAutoMode );
	}

	private void OnClickHighSpeed( GameObject buttonObj )
	{
		if ( !Singleton<InGameManager>.IsValid() )
		{
			return;
		}

		Singleton<InGameManager>.I.SetHighSpeedMode( !Singleton<InGameManager>.I.IsHighSpeedMode );
	}

	private void OnClickSkill( GameObject buttonObj )
	{
		var player = Singleton<CharacterManager>.I.myChara as Player;
		if ( player == null )
		{
			return;
		}

		var controller = player.controller as UserController;
		if ( controller == null )
		{
			return;
		}

		if ( controller.IsInvalidOnTouch() )
		{
			return;
		}

		// The skill slot comes from the clicked button, which UpdateSkillButton set to the real
		// slot index.
		controller.ControlInvokeSkill( buttonObj.GetComponent<UI_SkillButtonEx2d>().SlotNo );
	}

	// ------------------------------------------------------------------------
	// KR
	// ------------------------------------------------------------------------
	#region KR

	/// <summary>
	/// アクティブ状態を指定（切り替わるときのみ動かす）
	/// </summary>
	private void KR_SetActive( GameObject obj, bool flg )
	{
		// Calls SetActive only on a real change, avoiding enable and disable work every frame.
		if ( obj.activeSelf != flg )
		{
			obj.SetActive( flg );
		}
	}

	/// <summary>
	/// スキルボタン更新.
	/// </summary>
	private void UpdateSkillButton()
	{
		// KRのスキルボタン(消去強制)
		if ( this.skillButtonForceHideKr || !IsShowSkillButton() )
		{
			// Forced hiding, or any state where skills cannot show, hides the whole column.
			KR_SetActive( skillButtonRoot.gameObject, false );
			return;
		}

		var isValid = Singleton<GlobalDataManager>.I.m_Config.IsValidSkillButton;	// コンフィグで有効化
		var myChara = Singleton<CharacterManager>.I.myChara as Player;
		if ( myChara != null )
		{
			// The column shows when the config enables skill buttons or auto mode is on.
			if ( isValid || Singleton<InGameManager>.I.IsAutoMode )
			{
				KR_SetActive( skillButtonRoot.gameObject, true );

				// Locked slots are skipped and the remaining skills packed into the first buttons.
				// Setup receives currentSkillNum + lockedSkillNum, which equals the real slot.
				// With slot 1 locked: button 0 gets slot 0, button 1 slot 2, button 2 slot 3, and
				// button 3 hides.
				var currentSkillNum = 0;
				var lockedSkillNum = 0;
				for (int i = 0; i < 4; ++i )
				{
					var actionSkillId = myChara.GetSlotActionSkillId( i );
					if ( actionSkillId == -1 )
					{
						lockedSkillNum++;
						continue;
					}

					KR_SetActive( skillButtons[ currentSkillNum ].gameObject, true );
					skillButtons[ currentSkillNum ].Setup( ( currentSkillNum + lockedSkillNum ), ActionSkillTable.Datas[ actionSkillId ].category );

					// The first matching case wins: a change skill, then a ban or running recast,
					// then an SP skill with enough SP, then the fallback.
					if ( myChara.IsChangeSkill( actionSkillId ) )
					{
						skillButtons[ currentSkillNum ].SetSkillInvalidActive( false, true );
					}
					else if ( myChara.IsSkillBan( i ) ||
					          HasNormalSkillRecastTime( i, myChara ) )
					{
						skillButtons[ currentSkillNum ].SetSkillInvalidActive( true, false );
					}
					else if ( myChara.IsNeedSpSkill( actionSkillId ) && myChara.HasSkillSp( actionSkillId ) )
					{
						skillButtons[ currentSkillNum ].SetSkillInvalidActive( false, true );
					}
					else
					{
						skillButtons[ currentSkillNum ].SetSkillInvalidActive( true, true );
					}

					if ( myChara.handicapParam != null )
					{
						if ( myChara.handicapParam.IsHandicapSkillBanned )
						{
							// The handicap ban check uses the packed button index, not the real
							// slot.
							if ( myChara.IsBanSkillBySlotNo( currentSkillNum ) )
							{
								skillButtons[ currentSkillNum ].SetSkillInvalidActive( true, false );
							}
						}
					}

					skillButtons[ currentSkillNum ].SetSkillEnable( this.IsEnableSkillButton() );

					currentSkillNum++;
				}

				for ( var k = currentSkillNum; k < 4; ++k )
				{
					KR_SetActive( skillButtons[ k ].gameObject, false );
				}

				for( var k = currentSkillNum - 1; k >= 0; --k )
				{
					// Stacks upward from the last button. With three buttons, button 2 sits at 0,
					// button 1 at 125 and button 0 at 250.
					skillButtons[ k ].transform.SetLocalPosition( 0, 125f * ( ( ( currentSkillNum - 1 ) - k ) ), -1f );
				}

				// The column's height depends on whether it shares a side with the minimap: 320 on
				// the same side, 218 on the opposite side.
				var isLeft = Singleton<GlobalDataManager>.I.m_Config.IsSkillButtonLeft;
				if ( isLeft )
				{
					skillButtonRoot.transform.parent = bottomLeftRoot.transform;
					skillButtonRoot.transform.SetLocalPositionX( 75f );

					if ( Singleton<GlobalDataManager>.I.m_Config.IsMiniMapLeft )
					{
						skillButtonRoot.transform.SetLocalPositionY( 320f );
					}
					else
					{
						skillButtonRoot.transform.SetLocalPositionY( 218f );
					}
				}
				else
				{
					skillButtonRoot.transform.parent = bottomRightRoot.transform;
					skillButtonRoot.transform.SetLocalPositionX( -75f );

					if ( Singleton<GlobalDataManager>.I.m_Config.IsMiniMapLeft )
					{
						skillButtonRoot.transform.SetLocalPositionY( 218f );
					}
					else
					{
						skillButtonRoot.transform.SetLocalPositionY( 320f );
					}
				}
				return;
			}
		}

		// スキルボタンを閉じる
		KR_SetActive( skillButtonRoot.gameObject, false );
	}

	/// <summary>
	/// スキルの使用待機状態（使った直後で再使用できないなど）かどうか
	/// </summary>
	/// <returns>trueで待機中</returns>
	private bool HasNormalSkillRecastTime( int slotNo, Player player )
	{
		//スロットに装着しているスキル（通常アタック以外の物）取得、再使用タイマーが動いていたらtrue
		var skillTable = player.GetNormalActionSkill( slotNo );

		// True only when the skill has a recast time and the Player's timer for that slot is still
		// running.
		return ( skillTable != null && skillTable.skillRecastTime > 0 && player.skillRecastTimer[ slotNo ] > 0 );
	}

	/// <summary>
	/// Any blocking condition hides the column: a cut-in, snipe mode, a warp or lost control,
	/// carrying, a listed state, charging, a baton touch window, or rune drive.
	/// </summary>
	private bool IsShowSkillButton()
	{
		// スキルムービー中
		if( isSkillPlaying )
		{
			return false;
		}

		// プレイヤー係官
		var player = Singleton<CharacterManager>.I.myChara as Player;
		if( player != null )
		{
			// スナイパー係
			if( player.IsSnipeMode() ){
				return false;
			}

			// ワープ関係
			if( Singleton<StageManager>.IsValid() ){
				if ( Singleton<StageManager>.I.IsDuringWarp || !Singleton<StageManager>.I.IsUserControlable() ){
					return false;
				}
			}

			if ( player.isCarrying() ){
				return false;
			}

			// ステートチェック
			if( player.StateContext != null )
			{
				if( player.StateContext.CurrentState != null )
				{
					switch( (Character.StateID)player.StateContext.CurrentState.GetID() )
					{
						case Character.StateID.Predation:		// 捕食中
						case Character.StateID.Warp:			// ワープ中
						case Character.StateID.StandbyCannonWarp:// 砲台待機
						case Character.StateID.CannonWarp:		// 砲台ワープ中
						case Character.StateID.InCapsule:		// カプセルに入っている
						case Character.StateID.FookShootMove:	// フック移動中
						case Character.StateID.OnMountableBallista:	// バリスタに乗っている
						case Character.StateID.MoveFloorStep:	// フロアの下で移動中
						case Character.StateID.OnMountableCar:      // 乗りもの.
							return false;
					}
				}
			}

			// 溜めている
			if( player.GetComponent<CharacterStatusShootBulletCharge>() != null ){
				return false;
			}

			// バトンタッチ受付中
			var stateAction = player.StateContext.CurrentState as PlayerStateAction;
			// During an action whose skill has baton touch enabled, the column hides so it does
			// not cover that input.
			if ( stateAction != null &&
				 ActionSkillTable.Datas.ContainsKey( stateAction.SkillId ) &&
				 ActionSkillTable.Datas[ stateAction.SkillId ].batonTouchConditionType != BatonTouch.UserControlType.Disable )
			{
				return false;
			}

			// ルーンドライブ 変身中.
			if ( player.IsValidRuneDrive() )
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Decides whether the shown buttons accept input. It needs a Player with a UserController and
	/// refuses while rolling, moving outside, starting a skill, running an action skill, or while
	/// touch is invalid.
	/// </summary>
	private bool IsEnableSkillButton()
	{
		// プレイヤー係官
		var player = Singleton<CharacterManager>.I.myChara as Player;
		if( player == null )
		{
			return false;
		}

		var controller = player.controller as UserController;
		if( controller == null )
		{
			return false;
		}

		if ( player.IsRolling() )
		{
			return false;
		}

		if ( player.StateContext != null )
		{
			if ( player.StateContext.CurrentState != null )
			{
				switch ( (Character.StateID)player.StateContext.CurrentState.GetID() )
				{
					case Character.StateID.MoveOutside:     // 場外判定中
					{
						return false;
					}
				}
			}
		}

		// スキル使い始め
		if( player.IsSkillPlaying )
		{
			return false;
		}

		// 発動アクション中かつスキルアクション中は使用不可.
		if( player.ActingAction == Character.ActingActionMode.Normal )
		{
			// Blocked only during a normal acting action whose current state is an action-skill
			// state.
			var stateAction = player.StateContext.CurrentState as CharacterStateAction;
			if( stateAction != null )
			{
				if( player.IsActionSkill( stateAction.SkillId ) )
				{
					return false;
				}
			}
		}

		if( controller.IsInvalidOnTouch() )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// オートモードボタン更新.
	/// </summary>
	private void UpdateAutoMode()
	{
		// With no display flag, no CharacterManager, or no character, both buttons hide and the
		// pause button moves to the one-button spot.
		if ( !Singleton<InGameManager>.I.IsDispAutoModeButton )
		{
			KR_SetActive( autoPlayButton.gameObject, false );
			KR_SetActive( highSpeedButton.gameObject, false );
			this.UpdatePauseButton();
			return;
		}

		if ( !Singleton<CharacterManager>.IsValid() )
		{
			KR_SetActive( autoPlayButton.gameObject, false );
			KR_SetActive( highSpeedButton.gameObject, false );
			this.UpdatePauseButton();
			return;
		}

		if ( Singleton<CharacterManager>.I.myChara == null )
		{
			KR_SetActive( autoPlayButton.gameObject, false );
			KR_SetActive( highSpeedButton.gameObject, false );
			this.UpdatePauseButton();
			return;
		}

		KR_SetActive( autoPlayButton.gameObject, true );

		// When auto mode is not allowed, the NG mark shows and the collider is disabled, so taps
		// are ignored.
		if ( Singleton<InGameManager>.I.IsEnableAutoMode )
		{
			KR_SetActive( autoPlayNGMark.gameObject, false );
			autoPlayButton.collider.enabled = true;
		}
		else
		{
			KR_SetActive( autoPlayNGMark.gameObject, true );
			autoPlayButton.collider.enabled = false;
		}

		// Only x changes with the side; the prefab's y and z are kept.
		var autoButtonPos = autoPlayButton.transform.localPosition;
		var highSpeedButtonPos = highSpeedButton.transform.localPosition;
		if ( Singleton<GlobalDataManager>.I.m_Config.IsFriendIconLeft )
		{
			autoPlayButton.transform.parent = rightTopAnchor.transform;
			autoPlayButton.transform.SetLocalPosition( -55f, autoButtonPos.y, autoButtonPos.z );
			highSpeedButton.transform.parent = rightTopAnchor.transform;
			highSpeedButton.transform.SetLocalPosition( -148f, highSpeedButtonPos.y, highSpeedButtonPos.z );
		}
		else
		{
			autoPlayButton.transform.parent = leftTopAnchor.transform;
			autoPlayButton.transform.SetLocalPosition( 55f, autoButtonPos.y, autoButtonPos.z );
			highSpeedButton.transform.parent = leftTopAnchor.transform;
			highSpeedButton.transform.SetLocalPosition( 148f, highSpeedButtonPos.y, highSpeedButtonPos.z );
		}

		autoPlayButton.transform.SetLocalScaleOne();
		highSpeedButton.transform.SetLocalScaleOne();

		this.UpdatePauseButton();
		this.UpdateHighSpeedButton();

		// While auto mode is on, the light pulses between opaque and transparent white every 0.5
		// s. Both branches re-position the boss counter for the new button count.
		if ( Singleton<InGameManager>.I.IsAutoMode )
		{
			KR_SetActive( autoPlayLight.gameObject, true );
			var tween = autoPlayLight.GetComponent<TweenColor>();
			if ( tween == null )
			{
				tween = autoPlayLight.gameObject.AddComponent<TweenColor>();
			}
			tween.style = UITweener.Style.PingPong;
			tween.duration = 0.5f;
			tween.from = Color.white;
			tween.to = new Color( 1, 1, 1, 0 );

			// ボスカウンター位置.
			this.SetupBossCounterPosition();
		}
		else
		{
			// Leaving auto mode also hides the high-speed button and its light.
			KR_SetActive( autoPlayLight.gameObject, false );
			KR_SetActive( highSpeedLight.gameObject, false );
			KR_SetActive( highSpeedButton.gameObject, false );

			// ボスカウンター位置.
			this.SetupBossCounterPosition();
			return;
		}
	}

	/// <summary>
	/// ポーズボタンおいて
	/// </summary>
	private void UpdatePauseButton()
	{
		// ポーズボタンは常に置いておく
		if ( Singleton<GlobalDataManager>.I.m_Config.IsFriendIconLeft )
		{
			// Pause x by visible buttons on the right: -206 with both, -133 with auto only, and
			// -55 with neither. The left side uses 206, 135 and 50.
			if ( autoPlayButton.gameObject.activeInHierarchy && highSpeedButton.gameObject.activeInHierarchy )
			{
				pauseButton.transform.SetLocalPosition( -206f, -50f, 0f );
			}
			else if ( autoPlayButton.gameObject.activeInHierarchy )
			{
				pauseButton.transform.SetLocalPosition( -133f, -50f, 0f );
			}
			else
			{
				pauseButton.transform.SetLocalPosition( -55f, -50f, 0f );
			}
		}
		else
		{
			if ( autoPlayButton.gameObject.activeInHierarchy && highSpeedButton.gameObject.activeInHierarchy )
			{
				pauseButton.transform.SetLocalPosition( 206f, -50f, 0f );
			}
			else if ( autoPlayButton.gameObject.activeInHierarchy )
			{
				pauseButton.transform.SetLocalPosition( 135f, -50f, 0f );
			}
			else
			{
				pauseButton.transform.SetLocalPosition( 50f, -50f, 0f );
			}
		}
	}


	/// <summary>
	/// 高速モードボタン更新.
	/// </summary>
	private void UpdateHighSpeedButton()
	{
		// High speed shows only in auto mode with its display flag set. When not allowed it shows
		// the NG mark with the collider off; otherwise the light pulses while high speed is on.
		if ( !Singleton<InGameManager>.I.IsAutoMode )
		{
			KR_SetActive( highSpeedButton.gameObject, false );
			KR_SetActive( highSpeedNGMark.gameObject, false );
			KR_SetActive( highSpeedLight.gameObject, false );

			return;
		}

		// 高速系.
		if ( !Singleton<InGameManager>.I.IsDispHighSpeedButton )
		{
			KR_SetActive( highSpeedButton.gameObject, false );
			KR_SetActive( highSpeedNGMark.gameObject, false );
			KR_SetActive( highSpeedLight.gameObject, false );
			return;
		}

		KR_SetActive( highSpeedButton.gameObject, true );

		if ( !Singleton<InGameManager>.I.IsEnableHighSpeed )
		{
			KR_SetActive( highSpeedNGMark.gameObject, true );
			highSpeedButton.collider.enabled = false;

			KR_SetActive( highSpeedLight.gameObject, false );
			return;
		}

		KR_SetActive( highSpeedNGMark.gameObject, false );
		highSpeedButton.collider.enabled = true;

		var tween = highSpeedLight.GetComponent<TweenColor>();
		if ( Singleton<InGameManager>.I.IsHighSpeedMode )
		{
			if ( tween == null )
			{
				tween = highSpeedLight.gameObject.AddComponent<TweenColor>();
			}
			tween.style = UITweener.Style.PingPong;
			tween.duration = 0.5f;
			tween.from = Color.white;
			tween.to = new Color( 1, 1, 1, 0 );

			KR_SetActive( highSpeedLight.gameObject, true );
		}
		else
		{
			KR_SetActive( highSpeedLight.gameObject, false );
		}
	}

	/// <summary>
	/// Plays the movie named by TutoMovieName when InGameManager exists.
	/// </summary>
	private void OnClickReplayTutorialMovie(GameObject buttonObj)
	{
		if (!Singleton<InGameManager>.IsValid())
		{
			return;
		}
		Util.PlayFullScreenMovie(this.TutoMovieName);
	}

	#endregion

	// スキルボタンの有効状態を再反映.
	public void RefreshSkillButtonKr()
	{
		// For each active button, copies the button's isEnabled into its enabled flag.
		for ( int i = 0; i < this.skillButtons.Length; ++i )
		{
			if ( this.skillButtons[ i ] != null && this.skillButtons[ i ].gameObject.activeSelf )
			{
				this.skillButtons[ i ].button.enabled = this.skillButtons[ i ].button.isEnabled;
			}
		}
	}

	/// <summary>
	/// When true, UpdateSkillButton hides the column whatever other conditions hold.
	/// </summary>
	private bool skillButtonForceHideKr;
	public void UpdateSkillButtonForceHideKr()
	{
		// Cleared first, then set for racing or for any mountable car that forces mounting.
		this.skillButtonForceHideKr = false;

		if ( Singleton<InGameManager>.IsValid() &&
			 Singleton<InGameManager>.I.IsRacing )
		{
			this.skillButtonForceHideKr = true;
			return;
		}

		if( Singleton<StageManager>.IsValid() )
		{
			var mountableCarList = Singleton<StageManager>.I.GetMountableCarListKr();
			if( mountableCarList != null )
			{
				var mountableCarAll = mountableCarList.Count;
				for( var k = 0; k < mountableCarAll; ++k )
				{
					if( mountableCarList[k].IsForceMount )
					{
						this.skillButtonForceHideKr = true;
						return;
					}
				}
			}
		}
	}

}
