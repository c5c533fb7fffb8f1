/*
 * Runs the title screen. It queries the service status and starts a platform sign-in, then either
 * skips straight into the game or plays the title background animation and reveals the start,
 * cache-clear and device-change buttons. m_ServiceState, set from the status request, and
 * m_IsAlreadyRegister, set from the registration state, decide later what the start button does. A
 * 30-second timer checked in Update guards the sign-in request and offers a retry dialog if no
 * answer arrives. Entering the game goes through GotoArea, which fetches the default weapons,
 * stores them in global data and changes to the startup download scene.
 */
using UnityEngine;
using System;

public class UI_Title : UIController
{
	private const string pathTitleBack = "OutGame/Titleback/Titleback";

	[SerializeField]
	UITexture   m_SpriteButtonStart	= null;
	[SerializeField]
	UIButton	m_ButtonAdvanced	= null;
	[SerializeField]
	UIButton	m_ButtonCacheClear	= null;
	[SerializeField]
	UILabel		m_LabelVersion		= null;
	[SerializeField]
	UILabel		m_LabelBuild		= null;
	[SerializeField]
	UILabel		m_LabelServer		= null;

	// 開始処理を押せるかのフラグ.
	// 以下のフラグが立っていると押せない.
	// -.その画面で開始処理が是か非か.
	// -.その画面ですでに開始ボタンが押されていた場合.
	private bool                m_IsAlreadyRegister = false;
	private bool                m_IsAlreadyButtonDown = false;
	public  float m_TestButtonInTime = 1.0f;
	public  float m_TestButtonPingPongTime = 0.5f;
	public  float m_TestButtonPingPongAlpha = 0.5f;
	private UI_TitleBack        m_TitleBack = null;
	private UI_BAN				m_BAN		= null;

	private readonly System.Object lockObj = new UnityEngine.Object ();
	/// <summary>
	/// Error code from the status request in Open. ERR_SERVICE_FINISHED blocks GotoArea; for
	/// unregistered players, it or ERR_REGISTER_FINISHED turns the start button into opening the
	/// news page.
	/// </summary>
	private App.Network.Error			m_ServiceState = App.Network.Error.NONE;

	//google sign in用のタイムアウト関連
	private float m_Timeout = 0;
	private Action m_onTimeOut = null;

	/// <summary>
	/// Sets the button captions in code when each button has a child named Label; if that child is
	/// missing, the prefab text stays.
	/// </summary>
	private void Awake()
	{
		var tsfCommon = m_ButtonCacheClear.transform.FindChild( "Label" );
		if ( tsfCommon != null ) {
			tsfCommon.GetComponent<UILabel>().text = "캐시 삭제";
		}

		tsfCommon = m_ButtonAdvanced.transform.FindChild( "Label" );
		if ( tsfCommon != null ) {
			tsfCommon.GetComponent<UILabel>().text = "기종 변경은 이쪽";
		}
	}

	/// <summary>
	/// The title background is instantiated as its own root object, so it is destroyed here
	/// together with this controller.
	/// </summary>
	private void OnDestroy()
	{
		if ( m_TitleBack != null ) {
			GameObject.Destroy( m_TitleBack.gameObject );
			m_TitleBack = null;
		}

		if(m_BAN != null){
			GameObject.Destroy( m_BAN.gameObject );
			m_BAN = null;
		}
	}

	/// <summary>
	/// All buttons and labels start hidden and appear only when the title animation ends in
	/// OpenProc, so nothing can be pressed while the status request is in flight.
	/// </summary>
	public override void Open( Action<bool> onComplete = null )
	{
		Singleton<GlobalDataManager>.I.ShowWebviewShopItemKr = true;

		m_SpriteButtonStart.gameObject.SetActive( false );
		m_ButtonCacheClear.gameObject.SetActive( false );
		m_ButtonAdvanced.gameObject.SetActive( false );
		m_LabelVersion.gameObject.SetActive( false );
		m_LabelBuild.gameObject.SetActive( false );
		m_LabelServer.gameObject.SetActive( false );

		Singleton<OutGameManager>.I.Menu.CloseTopMenu();
		Singleton<OutGameManager>.I.Menu.CloseBottomMenu();

		// 通信エリア取得.
		Singleton<GlobalDataManager>.I.IsNeedRefleshAreaChache = true;

		Singleton<NetworkManager>.I.Request<KoreaStatusModel>(KoreaStatusModel.URL, (KoreaStatusModel ret) => {
			m_ServiceState = ret.Error;
			Open_Impl( onComplete );
		});
	}

	/// <summary>
	/// Sign-in is started but its result is ignored, so opening carries on without waiting. The
	/// skip flag is true only for registered players who have cleared the first quest, and OpenProc
	/// still skips only if the saved version name matches.
	/// </summary>
	private void Open_Impl( Action<bool> onComplete = null )
	{
		// 本格版のみガンジュのサインインを実施
		if (Native.GetPurchaseType () != (int)Native.PurchaseType.INHOUSE) {

		//いつも通りゲームセンタのサインインを要求
			RequestLocalSigninToGameCenterWrap(
				(bool success, RegistAuthGameCenterModelSendParam sendParam) => {
					if (success) {

						//googleログイン成功時の処理を入れるならここ。確実にサインインが通っている
					} else {
						//gameセンターへのサインインに失敗しましたが、握りつぶします
					}
				}
			);
		}

		// 登録完了を優先する.

		// すでに登録済み状態の場合.
		if( Singleton<GlobalDataManager>.I.m_AlreadyRegistered == true ) {
			// 初クエストが終了済みか.
			if( Singleton<GlobalDataManager>.I.m_Tutorial.IsQuest1stCleared() == false ) {
				// 演出がつくのでスキップしない.
				OpenProc( false, onComplete );
			} else {
				// 演出はつくが素早く居住エリアに入りたがる人がいるので演出を飛ばす
				OpenProc( true, onComplete );
			}
		}
		else {
			// 初起動時にPCなら推奨グラフィック設定へ
			Singleton<GraphicsManager>.I.RecommendSetting();
			// 演出スキップしない.
			OpenProc( false, onComplete );
		}
	}


	/// <summary> 受け皿 </summary>
	public void RequestLocalSigninToGameCenterWrap(
		Action<bool, RegistAuthGameCenterModelSendParam> onComplete
	){
		// If no answer arrives within 30 seconds, an OK dialog opens. Pressing it retries sign-in
		// when the helper reports a login; otherwise the callback gets failure and a null
		// parameter.
		StartCheckTimeOut(30, () => {
			if( onComplete != null ){
				Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage( Message.Common_msg.PRESS_OK_STARTUP ), ( Dialog.Result r ) => {
					if( GameCenterHelper.IsGameCenterLogin() ){
						GameCenterHelper.RequestLocalSigninToGameCenter(
							(bool success, RegistAuthGameCenterModelSendParam sendParam) => {
								onComplete(success, sendParam);
							}
						);
					}
					else{
						//OKって言っているのに未ログインのときはとりあえず強引にログイン失敗したことにする
						onComplete( false, null );
					}
				});	
			}
		});

		// An answer that arrives after the timeout has fired is dropped, because IsAlreadyTimeout
		// is then true, so the original request and the timeout path do not both report.
		GameCenterHelper.RequestLocalSigninToGameCenter(
			(bool success, RegistAuthGameCenterModelSendParam sendParam) => {
				if(!IsAlreadyTimeout()){
					CancelCheckTimeOut();
					onComplete(success, sendParam);
				}
		});

	}

	/// <summary> タイムアウト制御用 </summary>
	void Update(){
		if(m_Timeout > 0){
			m_Timeout -= Time.deltaTime;
			if( m_Timeout < 0 ){
				lock( lockObj ){
					if(m_onTimeOut != null){
						m_onTimeOut();
						m_onTimeOut = null;
					}
				}
			}
		}
	}
	void StartCheckTimeOut( float second, Action callback ){
		m_Timeout = second;
		m_onTimeOut = callback;
	}
	void CancelCheckTimeOut(){
		lock( lockObj ){
			m_onTimeOut = null;
		}
	}

	bool IsAlreadyTimeout(){
		return m_onTimeOut == null;
	}

	// デフォルト舞器情報を取得
	private void RequestDefaultWeapon( Action onComplete )
	{
		Singleton<NetworkManager>.I.Request<DefaultWeaponModel>(DefaultWeaponModel.URL, ( DefaultWeaponModel ret ) => {
			App.Network.Error nwErr = ret.Error;

			if( nwErr != App.Network.Error.NONE ) {
				Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.YesNo, ret.Error, ( Dialog.Result sel ) => {
					if ( sel == Dialog.Result.Yes ) {
						RequestDefaultWeapon( onComplete );
					} else {
						SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
					}
				});
				return;
			}

			Singleton<GlobalDataManager>.I.m_Environment.defaultWeapons = ret.result;
			Singleton<GlobalDataManager>.I.m_Player.appearanceListKr = ret.result.appearanceListKr;
			Singleton<GlobalDataManager>.I.m_Player.cannotEditApperanceListKr = ret.result.cannotEditApperanceListKr;
			Singleton<GlobalDataManager>.I.m_Player.RefreshDecks();

			onComplete();
		});
	}

	/// <summary>
	/// The skip needs both a registered player and a saved title-skip version name equal to the
	/// running app's. On that path the map BGM plays, GotoArea runs at once, and onComplete is not
	/// called.
	/// </summary>
	private void OpenProc( bool isAlreadyRegister, Action<bool> onComplete )
	{
		m_IsAlreadyRegister = isAlreadyRegister;
		if( m_IsAlreadyRegister == true &&
			Singleton< GlobalDataManager >.I.m_CommonSaveData.read.titleSkipVersionName == NetworkNative.getNativeVersionName() ) {
			// 演出無し.
			// 起動後使用せずに即アウトゲームに入る場合、TitleBGMを再生し続ける
			Singleton<SoundManager>.I.Play( Singleton<OutGameManager>.I.getSoundMngIdxMapBGM(), true, null );
			GotoArea( false, false );
			return;
		}

		// Saving the current version name here makes the next launch of the same version eligible
		// for the skip above.
		Singleton<GlobalDataManager>.I.m_CommonSaveData.read.titleSkipVersionName = NetworkNative.getNativeVersionName();

		// TitleBGMが単独再生されていなかったら再生する
		// 起動後使用せずに即アウトゲームに入る場合はTitleBGMを再生したままにしているので、こちらに入らない
		if( Singleton< TimeManager >.IsValid() ) {
			Singleton< TimeManager >.I.ResetMeasurement( TimeMeasurementLogModel.TypeId.Register );
		}
		if( string.IsNullOrEmpty( Singleton<GlobalDataManager>.I.titleBgm ) ) {
			Singleton<SoundManager>.I.Play( SoundManager.BGM.Title, true );
		} else {
			Singleton< SoundManager >.I.PlayWithoutCheck( Singleton< GlobalDataManager >.I.titleBgm, true, null );
		}

		Splash.FadeIn();

		GameObject go = Instantiate( Resources.Load( pathTitleBack ) ) as GameObject;
		m_TitleBack = go.GetComponent<UI_TitleBack>();
		// UI_TitleBack calls this once its animations stop playing; only then is the collider
		// dropped and the buttons shown.
		m_TitleBack.m_OnAnimationEnd = () => {
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;

			Action ButtonIn = () => {
				m_SpriteButtonStart.gameObject.SetActive( true );
				m_ButtonCacheClear.gameObject.SetActive( true );
				m_ButtonAdvanced.gameObject.SetActive( isAlreadyRegister == false && Singleton<GlobalDataManager>.I.m_IsResetUser == false );
				m_LabelVersion.text = string.Format( "Version {0}", NetworkNative.getNativeVersionName() );
				m_LabelVersion.gameObject.SetActive( true );
			};

			// The start button fades in from alpha 0 to 1 over m_TestButtonInTime, then loops
			// between 1 and m_TestButtonPingPongAlpha; with the defaults it takes 1 second to fade
			// in, then goes from 1 to 0.5 and back in 0.5-second legs.
			Action ButtonPingPong = () => {

				Action<float> onupdate = ( (float value) => {
					m_SpriteButtonStart.alpha = value;
				} );

				Action OnCompleteTestIn = () => {
					iTween.ValueTo( this.gameObject, iTween.Hash ( 
						"from", 1, 
						"to", m_TestButtonPingPongAlpha, 
						"time", m_TestButtonPingPongTime,
						"looptype", iTween.LoopType.pingPong,
						"onupdate",onupdate));
				};

				iTween.ValueTo( this.gameObject, iTween.Hash ( 
					"from", 0, 
					"to", 1, 
					"time", m_TestButtonInTime,
					"onupdate",onupdate,
					"oncomplete", OnCompleteTestIn ) );

				// Sets alpha 0 straight away so the button is not drawn fully opaque before the
				// tween's first update.
				onupdate(0);
			};

			ButtonIn ();
			ButtonPingPong ();
		};

		// Completion is reported as soon as the animation has started, before the buttons appear.
		if (onComplete != null) {
			onComplete (true);
		}
	}

	// エリア取得して進む.
	private void GotoArea( bool isSkipUpdate = false, bool isShowNews = true )
	{
		// When the service has finished, only the news notification opens and the game is not
		// entered.
		if( m_ServiceState == App.Network.Error.ERR_SERVICE_FINISHED ) {
			Singleton<NotificationManager>.I.Open( GlobalDataManager.NotificationUrl_News );
			return;
		}

		// Blocks input with the collider sprite hidden until the default-weapon request succeeds;
		// onComplete restores both settings.
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<UIManager>.I.CommonUI.FrontalColliderSpriteVisible = false;

		try
		{
			Native.checkAndGivePromotionItems();
		}
		catch(UnityException ex)
		{
			// ガンジュで実行された場合エラーが発生するので握りつぶす
			// ガンジュの場合但しステージのダウンロードが80%以上の場合ビルドをするので
			// そこでエラーは吐かれるはず
		}
		Action onComplete = () => {
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			Singleton<UIManager>.I.CommonUI.FrontalColliderSpriteVisible = true;
			Action action = () => {
				// 初期化処理.
				Singleton<OutGameManager>.I.Menu.InitUnitDetail();
				Singleton<OutGameManager>.I.RefreshInnWeaponUI();
				Singleton<OutGameManager>.I.RefreshInnAccessoryUI();

				// ログインボーナスの時間をリセット.
				Singleton<GlobalDataManager>.I.m_CommonSaveData.ResetLoginBonusClock();

				Singleton<GlobalDataManager>.I.IsEventQuestReload = true;
				Singleton<GlobalDataManager>.I.IsCoopQuestReload = true;

				// エリアダウンロード開始画面表示
				// 直インしたときのみ即時スタートアップダウンロード状態を開始する
				Singleton<OutGameManager>.I.ChangeScene(OutGameManager.Scene.StartupDownload, true);
			};

			action();
		};

		Action action = () => {
			RequestDefaultWeapon( onComplete );
		};
		action();
	}

	// ボタン処理共通.
	#region Button Events

	// Call by Title (Edit Manually)
	public void OnClick( GameObject buttonObj )
	{
		string name = buttonObj.name;
		switch( name )
		{
			// Call by Button (btn_start) (Edit Manually)
			case "Button (btn_start)":
			break;

			// Call by Button (btn_advanced) (Edit Manually)
			case "Button (btn_advanced)":
				// 強制リログイン.
				Singleton<NetworkManager>.I.m_TokenTemp = Singleton<GlobalDataManager>.I.m_Account.token = Singleton<GlobalDataManager>.I.m_Account.userHash = string.Empty;
				GameObject go = Instantiate( Resources.Load( "UI/Prefabs/UI_AccountLogin" ) ) as GameObject;
				go.transform.parent = this.transform;
				go.transform.localScale = Vector3.one;
				go.transform.position = Vector3.zero;
				UI_AccountLogin accountLogin = go.GetComponent<UI_AccountLogin>();
				// On success the player counts as registered and enters the area directly; on
				// failure the title screen stays as it was.
				accountLogin.Open( ( bool isSuccess ) => {
					if( isSuccess == true ) {
						m_IsAlreadyRegister = true;
						m_ButtonAdvanced.gameObject.SetActive( false );

						// アプリケーション再起動なしで復旧する場合、
						// ヌルじゃない別の端末依存IDストレージ値で即Insertが走ってしまうため
						// 空の値からIdを再作成する
						//
						// ヌル値を用いない理由としては、既存登録している端末があった場合、
						// PushNotificationIdのような初回インストールのタイミングとは別に
						// Unity側からNative側を呼び出せるように初期化するタイミングがあるので
						// Unity側から空値を返却しないように空文字を入れている状態
						NetworkNative.createRegistrationId();

						GotoArea( true, true );
					}
				});
				return;

			// Call by Button Cache Clear (Edit Manually)
			case "Button Cache Clear":
			{               
				Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.YesNo, Singleton<MessageManager>.I.GetMessage( Message.Common_msg.CACHE_CLEAR_QUESTION ), ( Dialog.Result sel ) => {
					if ( sel != Dialog.Result.Yes ) {
						return;
					}

					// キャッシュの消去
					Singleton<GlobalDataManager>.I.ClearCache( false );
				});
			}
			return;
			default:
				break;
		}

		// 開始ボタンは一度しか動かない.
		if( m_IsAlreadyButtonDown == true ) {
			return;
		}
		m_IsAlreadyButtonDown = true;

		if( m_IsAlreadyRegister ) {
			// アプリケーション再起動なしで復旧する場合、
			// ヌルじゃない別の端末依存IDストレージ値で即Insertが走ってしまうため
			// 空の値からIdを再作成する
			//
			// ヌル値を用いない理由としては、既存登録している端末があった場合、
			// PushNotificationIdのような初回インストールのタイミングとは別に
			// Unity側からNative側を呼び出せるように初期化するタイミングがあるので
			// Unity側から空値を返却しないように空文字を入れている状態
			NetworkNative.createRegistrationId();

			GotoArea( false, true );
		} else if( m_ServiceState == App.Network.Error.ERR_SERVICE_FINISHED || m_ServiceState == App.Network.Error.ERR_REGISTER_FINISHED ) {
			Singleton<NotificationManager>.I.Open( GlobalDataManager.NotificationUrl_News, null, true );
			// Resetting the guard lets the start button be pressed again after the news page.
			m_IsAlreadyButtonDown = false;
		} else {
			Singleton<OutGameManager>.I.ChangeScene( OutGameManager.Scene.StartupDownload, true );
		}
	}

	void SigninToGameCenterIfNeeded()
	{
	}

	/// <summary>
	/// Only an object named Button Back does anything here, and it quits the application.
	/// </summary>
	void OnButton( GameObject buttonObj )
	{
		string name = buttonObj.name;
		switch (name)
		{
			// Call by Button Back (Edit Manually)
			case "Button Back":
			{
				Native.applicationQuit();
			}
			break;
		default:
			break;
		}           
	}
	#endregion
}
