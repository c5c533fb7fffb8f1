/*
 * Shows notices in an embedded web view over a framed UI panel and turns messages from the page
 * into game actions. Open picks a background frame, loads it asynchronously, and hands it to
 * Open_Impl. Open_Impl attaches the frame, resets cookies, loads the URL and fits the view inside
 * the safe area. While the view is open, OnWebViewEvent handles prefixed messages such as scene
 * jumps, purchases, sound and clipboard, and OnButton handles the close, browse-back and
 * important-news buttons using two back-step counters. Close tears the view down, restores volume
 * and BGM, calls the close callback and hides the UI. When the manager holds a URL list from
 * OpenMultipleNewsKr, the close button steps to the next URL instead.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using App.Network;

public class NotificationManager : Singleton<NotificationManager>
{
	/// <summary>
	/// Asset path of the frame, used only when IsAssetBundleBg accepts the URL; while empty,
	/// DEFAULT_FRAME_PATH is used.
	/// </summary>
	private string notificationFramePath = string.Empty;

	public string NotificationFramePath
	{
		get { return notificationFramePath; }

		set { notificationFramePath = value; }
	}

	#region Consts

	private const string COOKIE_PT_NAME = "wcatkrpt";

	/// <summary>
	/// Cookie names set on NetworkManager.APP_HOST in Open_Impl, holding the native version name
	/// and the URL-escaped user agent.
	/// </summary>
	private const string COOKIE_KEY_VERSION = "apv";
	private const string COOKIE_KEY_UNITY_UA = "unityua";

	/// <summary>
	/// Minimum seconds between browse-back presses, and how long SuspendBrowseBack keeps the back
	/// button disabled.
	/// </summary>
	private const float REPEAT_BROWSE_BACK_INTERVAL = 1f;

	private const string DEFAULT_FRAME_PATH = "OutGame/Notification/Normal/BG.prefab";

	#endregion

	private WebViewObject m_WebViewObject;

	/// <summary>
	/// The web view component exists only between Open_Impl and Close, so its presence alone
	/// defines the open state.
	/// </summary>
	private bool IsOpen { get { return m_WebViewObject != null; } }

	/// <summary>
	/// Holds fractions of the safe area rather than a rectangle: xMin gives the left margin, yMin
	/// the top, width the right and height the bottom.
	/// </summary>
	[SerializeField]
	private Rect m_Margine;

	[SerializeField]
	private GameObject m_UIObject;

	[SerializeField]
	private GameObject notificationBody;

	[SerializeField]
	private UIButton m_backButton;
	/// <summary>
	/// Counts page moves reported by hideBackBtn messages; browse-back presses decrement it, and
	/// the back button hides once both counters reach zero.
	/// </summary>
	private int m_canBackCount;
	private float m_lastBackTime;

	[SerializeField]
	private GameObject m_importantButton;
	/// <summary>
	/// Set to 1 when the important page opens; while it is positive, page moves and back presses
	/// count here instead of m_canBackCount, and the important button is ignored.
	/// </summary>
	private int m_canImportantBackCount;

	[SerializeField]
	private UILabel importantTimeLabel;

	[SerializeField]
	private GameObject m_closeButton;

	/// <summary>
	/// Receives the message that closed the view, for example "goto:gacha", "exit" or an empty
	/// string; Close clears it after one call.
	/// </summary>
	private System.Action<string> m_OnClose;

	/// <summary>
	/// Created by SetupNotification; while it is null, no button sends analytics.
	/// </summary>
	NotificationOperationModel.SendParam m_operationInfoSentParam;

	/// <summary>
	/// Set by SetSoundVolume when the page asks for a volume other than 1, so that Close restores
	/// full volume.
	/// </summary>
	private bool isChangeSoundVol = false;

	// 画像枠
	private GameObject notificationFrameObj = null;

	// 通知BGM変更中
	private bool m_isChangeNotificationBgm;

	// BGM退避用
	private string m_revertBgm = string.Empty;

	/// <summary>
	/// Resets the back-button state at once, but the web view appears only after the frame finishes
	/// loading in the callback.
	/// </summary>
	public void Open(string url, System.Action<string> onClose = null, bool canClose = true)
	{
		m_OnClose = onClose;

        m_backButton.gameObject.SetActive(false);
        m_canBackCount = 0;
        m_canImportantBackCount = 0;
        m_lastBackTime = 0f;
		
        m_closeButton.SetActive(canClose);
	    // Uses the configured frame only for the news URL; every other URL gets the default frame.
	    var frame = IsAssetBundleBg(url) ? NotificationFramePath : DEFAULT_FRAME_PATH;
		Singleton<ResourceManager>.I.LoadAsyncRequest(frame, this, (asset) =>
			{
		        // A failed load passes a null frame, so the web view still opens, just without a
		        // frame.
		        if (IsOpen == false)
		        {
			        GameObject frameObj = null;
			        if (asset.Error == Error.None && asset.asset != null)
			        {
				        frameObj = UnityEngine.Object.Instantiate(asset.asset) as GameObject;
			        }
			        Open_Impl(url, frameObj);
		        }
                else if (m_isOpenURLsContinuouslyKr) {
                    GameObject notificationBg = Instantiate(UnityEngine.Resources.Load("UI/Prefabs/UI_Notification_BG")) as GameObject;
                    Open_Impl(url, notificationBg);
                }
			});
	}

	/// <summary>
	/// Returns true only when global data exists, no tutorial is running, the URL exactly equals
	/// the news URL and a frame path is set.
	/// </summary>
	bool IsAssetBundleBg(string url)
	{
		if (Singleton<GlobalDataManager>.IsValid() == false)
			return false;
		if (Singleton<GlobalDataManager>.I.m_Tutorial.IsTutorial())
			return false;
		
		if (GlobalDataManager.NotificationUrl_News != url)
			return false;

		if (string.IsNullOrEmpty(NotificationFramePath))
			return false;

		return true;
	}

	private void Open_Impl(string url, GameObject frame)
	{
	    // Converts screen pixels to UI-root units; with activeHeight 720 and Screen.height 1440
	    // the rate is 0.5.
	    float unity2dLayoutCorrectionRate = (float)Singleton<UIManager>.I.UIRoot.activeHeight / (float)Screen.height;
	    
	    // 通知画像枠セット
		if (this.notificationFrameObj != null && this.notificationFrameObj != frame)
		{
			UnityEngine.Object.Destroy(this.notificationFrameObj);
		}
		this.notificationFrameObj = frame;
		if (this.notificationFrameObj != null)
		{
			this.notificationFrameObj.transform.SetParent(this.notificationBody.transform);
			this.notificationFrameObj.transform.localScale = Vector3.one;
			
			// UIStretch を適用する場合、無理やり軌道補正を挿入しているためそれを打ち消す為補正
			var stretch = this.notificationFrameObj.GetComponent<UIStretch>();
			if (stretch != null)
			{
			    // With insets top 88 and bottom 68 and a rate of 0.5, the padding becomes 78 and
			    // the frame moves down by 10 units.
			    var edgeInsets = Singleton<UIManager>.I.EdgeInsets;
			    var borderPaddingCorrection = (edgeInsets.bottom + edgeInsets.top) * unity2dLayoutCorrectionRate;
			    stretch.borderPadding.y = borderPaddingCorrection;
			    
			    Vector3 pos = this.notificationFrameObj.transform.localPosition;
			    pos.y += (edgeInsets.bottom - edgeInsets.top) * unity2dLayoutCorrectionRate;
			    this.notificationFrameObj.transform.localPosition = pos;
			}
		}
		
	    this.m_UIObject.SetActive(true);
	    
        // Runs once here and again for the important-page URL, so each load carries the purchase
        // type.
        url = GetUrl(url);
        
        try
        {
            // The component is kept between opens, and Init is called again each time to rebind
            // the message handler.
            if (m_WebViewObject == null)
            {
                m_WebViewObject = gameObject.AddComponent<WebViewObject>();
            }
            m_WebViewObject.Init(OnWebViewEvent);
            
            // Clears every cookie first, so each page sees only the version, user-agent and pt
            // cookies set below.
            m_WebViewObject.DeleteAllCookie();
            m_WebViewObject.SetCookie(NetworkManager.APP_HOST, COOKIE_KEY_VERSION, NetworkNative.getNativeVersionName());
            var unityUa = WWW.EscapeURL(Util.GetUserAgent());
            m_WebViewObject.SetCookie(NetworkManager.APP_HOST, COOKIE_KEY_UNITY_UA, unityUa);

            // The pt value is expected in "name=value" form; the text before the '=' becomes the
            // cookie name and the text after it the value.
            if(Singleton<NetworkManager>.I.GetPtCookieValue() != string.Empty)
            {
                string[] ptCookie = Singleton<NetworkManager>.I.GetPtCookieValue().Split('=');
                m_WebViewObject.SetCookie(NetworkManager.APP_HOST, ptCookie[0], ptCookie[1]);
            }

            m_WebViewObject.LoadURL(url);
            m_WebViewObject.SetVisibility(true);
            
            var edgeInsets = Singleton<UIManager>.I.EdgeInsets;
            // With a 1080×1920 screen, top inset 80, bottom inset 40 and m_Margine.yMin 0.1, the
            // usable height is 1800 and the top margin is 180 + 80 = 260 pixels.
            float screenHeightWithoutMergin = Screen.height - edgeInsets.top - edgeInsets.bottom;
            float screenWidthWithoutMergin = Screen.width - edgeInsets.left - edgeInsets.right;

            int marginLeft = (int)(screenWidthWithoutMergin * this.m_Margine.xMin + edgeInsets.left);
            int marginTop = (int)(screenHeightWithoutMergin * this.m_Margine.yMin + edgeInsets.top);
            int marginRight = (int)(screenWidthWithoutMergin * this.m_Margine.width + edgeInsets.right);
            int marginBottom = (int)(screenHeightWithoutMergin * this.m_Margine.height + edgeInsets.bottom);

            m_WebViewObject.SetMargins(marginLeft, marginTop, marginRight, marginBottom);
        }
        catch (Exception e)
        {
        }

	    // Starting a coop match closes the notice through OnInvokeMatch; Close removes this
	    // handler again.
	    if (Singleton<CoopManager>.IsValid())
	    {
		    Singleton<CoopManager>.I.OnInvokeMatch += OnInvokeMatch;
	    }
	    
	    // Records the BGM that RevertBgm will restore: the last requested BGM when there is one,
	    // otherwise the current BGM.
	    var currentBgm = Singleton<SoundManager>.I.LastBgmRequest;
	    if (currentBgm.HasValue)
	    {
	        // OutGameScene のBGM指定は Scene を移動出来ない為、途中でBGM変更させた場合も OutGameScene を戻しても BGMは OutGame と指定されたままになる。
	        // その対策として一度の指定。今回処理では OutGame を revert できる様退避。

		    m_revertBgm = Singleton<SoundManager>.I.LastBgmRequest.Value.bgmName;
	    }
	    else
	    {
		    m_revertBgm = Singleton<SoundManager>.I.m_CurrentBgm;
	    }
	}

	// URLを補正
	private string GetUrl(string _url)
	{
		// Only purchasetype is appended, so a URL passes through unchanged apart from that
		// parameter.
		string url = _url;

		// アイテム購入で使った課金形態を渡す
		url = Util.AddGetParam(_url, "purchasetype", Native.GetPurchaseType().ToString());
		return url;
	}

	/// <summary>
	/// Creates the analytics parameters for this news id, fetches the important-update time into
	/// importantTimeLabel, and posts a NewsOpen event; any error response is ignored. Call it
	/// before the buttons are used if analytics should be sent.
	/// </summary>
	public void SetupNotification(int _newsId)
	{
		m_operationInfoSentParam = new NotificationOperationModel.SendParam(_newsId);

		// 重要遷移時間取得
		Singleton<NetworkManager>.I.Request<NotificationImportantNewsModel>("ajax/news/news-info",
			(ret) =>
			{
				// App.Network.Error.None がエラーなし。
				Error error = ret.Error;
				if (error != Error.None)
				{
					return;
				}

				// Webviwe で戻る時の重要遷移書き換え時間をセット
				this.importantTimeLabel.text = ret.result.importantLastUpdate;
			}
		);

		// INIT
		m_operationInfoSentParam.UpdateAnalyzeData(NotificationOperationModel.AnalyzeType.NewsOpen);
		Singleton<NetworkManager>.I.Request<NotificationOperationModel.SendParam, NotificationOperationModel>("ajax/web-analyze/send", m_operationInfoSentParam, (ret) =>
			{
				// App.Network.Error.None がエラーなし。
				Error error = ret.Error;
				if (error != Error.None)
				{
					return;
				}
				// OpenはPOST結果の受け取り処理なし
			}
		);
	}

	/// <summary>
	/// Every prefix is checked by its own if-statement, in order, so after goto or movie has closed
	/// the view, the rest of that branch still runs on the saved message text.
	/// </summary>
	private void OnWebViewEvent(string msg)
	{
		if (string.IsNullOrEmpty(msg))
		{
			return;
		}

        // "hideBackBtn:1" hides the button and resets both counters; any other value adds one to
        // whichever counter is active and shows the button.
        if (msg.StartsWith("hideBackBtn:"))
        {
            var isHide = msg.Replace("hideBackBtn:", string.Empty) == "1";
            
            if (m_canImportantBackCount > 0)
            {
                m_canImportantBackCount++;
            }
            else
            {
                m_canBackCount++;
            }
            
            if (isHide)
            {
                m_canBackCount = 0;
                m_canImportantBackCount = 0;
            }
            
            m_backButton.gameObject.SetActive(!isHide);
        }
		if (msg.StartsWith("mailto:"))
		{
			Application.OpenURL(msg);
		}

		if (msg.StartsWith("browser:"))
		{
			string result = msg.Replace("browser:", string.Empty);
			
			Application.OpenURL(result);
		}

		// The movie is not played here: it is set as the web view's destroy callback, so it plays
		// when Close destroys the view. Unknown movie names only close the view.
		if (msg.StartsWith("movie:"))
		{
			string result = msg.Replace("movie:", string.Empty);
			switch (result)
			{
				case "tutorial":
					m_WebViewObject.m_OnDestroy = () =>
						{
							Util.PlayFullScreenMovie("tutorial_move.mp4");
						};
					break;
				case "skill":
					m_WebViewObject.m_OnDestroy = () =>
						{
							Util.PlayFullScreenMovie("tutorial_skill.mp4");
						};
					break;
			}
			Close(msg);
		}

		if (msg.StartsWith("checkPurchase:"))
		{
			string result = msg.Replace("checkPurchase:", string.Empty);
			// A value of 1 requests a manual restore; any other integer requests an automatic one.
			bool isManual = (int.Parse(result) == 1) ? true : false;
			Native.RestorePurchasedItem(isManual);
		}

		if (msg.StartsWith("goto:"))
		{
			// Closes before changing scene, and the callback receives the whole "goto:..."
			// message.
			Singleton<SoundManager>.I.Play(SoundManager.SE.decide, false);
			Close(msg);

			string result = msg.Replace("goto:", string.Empty);
			switch (result)
			{
				case "title":
					Singleton<GlobalDataManager>.I.m_CommonSaveData.read.titleSkipVersionName = string.Empty;
					Singleton<SceneManager>.I.ChangeSceneEx(SceneManager.Scene.Register);
					break;
				case "gacha":
					SceneManager.ChangeOutGame(OutGameManager.Scene.Gacha);
					break;
				case "portal":
					SceneManager.ChangeOutGame(OutGameManager.Scene.Portal);
					break;
				case "inn":
					SceneManager.ChangeOutGame(OutGameManager.Scene.Inn);
					break;
				case "weapon":
					Singleton<GlobalDataManager>.I.isInnWeapon = true;
					SceneManager.ChangeOutGame(OutGameManager.Scene.Inn);
					break;
				case "card_edit":
					Singleton<GlobalDataManager>.I.isInnOpenEdit = true;
					SceneManager.ChangeOutGame(OutGameManager.Scene.Inn);
					break;
				case "town":
					SceneManager.ChangeOutGame(OutGameManager.Scene.Town);
					break;
				case "weapon_gacha":
					SceneUtil.GotoWeaponGacha();
					break;
				case "event_quest":
					Singleton<GlobalDataManager>.I.m_IsReopenLocation = true;
					Singleton<GlobalDataManager>.I.m_CommonSaveData.isLastQuestEvent = true;
					Singleton<GlobalDataManager>.I.m_CommonSaveData.enableLastEventResume = false;
					Singleton<OutGameManager>.I.userActionLog.eventList.SetReferer(EventListActionLogModel.eRefererType.WebView);
					SceneManager.ChangeOutGame(OutGameManager.Scene.Area);
					break;
				case "purchase_item":
					SceneUtil.GotoGachaAndOpenItem();
					break;
				case "purchase_jewel":
					SceneUtil.GotoGachaAndOpenPurchase();
					break;
				case "mutual_follow":
					if (Singleton<OutGameManager>.IsValid())
						Singleton<OutGameManager>.I.Menu.OpenMutualFollow();
					break;
				case "explore":
					if (Singleton<GlobalDataManager>.I.IsExploreTutorialClear())
					{
						SceneManager.ChangeOutGame(OutGameManager.Scene.Explore);
					}
					else
					{
						Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.ERR_EXPLORE_NOT_OPEN));
					}
					break;
				case "townStorage":
					Singleton<OutGameManager>.I.Menu.OpenTownStorage((ret) =>
					{
					});
					break;
				case "travel":
				    Singleton<OutGameManager>.I.ChangeScene(OutGameManager.Scene.JetTravel);
					break;
				case "present":
					Singleton<OutGameManager>.I.Menu.OnButtonPresent(null);
					break;
			}

			// Destinations with arguments are checked after the switch; for example "dungeon:42"
			// stores location 42 and opens InfinitePortal.
			if (result.StartsWith("dungeon:"))
			{
				Singleton<GlobalDataManager>.I.m_NewsTransitionLocationId = int.Parse(result.Replace("dungeon:", string.Empty));
				SceneManager.ChangeOutGame(OutGameManager.Scene.InfinitePortal);
			}
			else if (result.StartsWith("travel:"))
			{
				Singleton<GlobalDataManager>.I.m_RuneMemoryLocationId = int.Parse(result.Replace("travel:", string.Empty));
				SceneManager.ChangeOutGame(OutGameManager.Scene.JetTravel);
			}
			else if (result.StartsWith("runeDriver:"))
			{
				//クエリパラメータから情報を取得する
				string rd = result.Replace("runeDriver:", string.Empty);
				// "runeDriver:3,12" sets world 3 and area 12 and opens RuneDriver; the message is
				// ignored unless both numbers parse.
				if (!string.IsNullOrEmpty(rd))
				{
					//','で叩く
					string [] idvals = rd.Split( ',' );
					if( idvals.Length > 1 )
					{
						int worldid = 0;
						int areaid	= 0;
						//int から string への変換を試みて成功したかで最終的に判断
						if( int.TryParse( idvals[0], out worldid ) && int.TryParse( idvals[ 1 ], out areaid ) )
						{
							Singleton<GlobalDataManager>.I.m_CommonSaveData.lastWorldId = worldid;
							Singleton<GlobalDataManager>.I.nextNormalAreaId = areaid;
							Singleton<GlobalDataManager>.I.IsRuneDriverStartAreaInfoView = true;
							SceneManager.ChangeOutGame( OutGameManager.Scene.RuneDriver );
						}
					}
				}
			}
		}

		if (msg.StartsWith("close:"))
		{
			Close(msg);
		}

		if (msg.StartsWith("openOpinionBox:"))
		{
			Close(msg);
			Singleton<OutGameManager>.I.Menu.OpenOpinionPage();
		}

		if (msg.StartsWith("copy:"))
		{
			string result = msg.Replace("copy:", string.Empty);
			Native.PostClipboard(result);
		}

		if (msg.StartsWith("soundVol:"))
		{
			string result = msg.Replace("soundVol:", string.Empty);
			var results = result.Split(',');
			
 			// Unparsable values fall back to volume 1 and a fade of 0.3, so "soundVol:x,y" behaves
 			// like "soundVol:1,0.3".
 			float soundVol = 1f;
			if (!System.Single.TryParse(results[0], out soundVol))
			{
				soundVol = 1f;
			}
		
 			float fadeTime = 0.3f;
			if (!System.Single.TryParse(results[1], out fadeTime))
			{
				fadeTime = 0.3f;
			}
			SetSoundVolume(soundVol, fadeTime);
		}
		
		if (msg.StartsWith("changeBgm:"))
		{
			string result = msg.Replace("changeBgm:", string.Empty);
			ChangeBgm(result);
		}
		
		if (msg.StartsWith("revertBgm:"))
		{
			RevertBgm();
		}
		
		if (msg.StartsWith("purchase_buy:"))
		{
			// Closes with "exit", then builds the purchase UI under the system GUI camera at unit
			// scale and origin, with the product id preset.
			string procuctId = msg.Replace("purchase_buy:", string.Empty);
			Close("exit");
			var buyUI = Instantiate(UnityEngine.Resources.Load("UI/Prefabs/UI_Purchase")) as GameObject;
			buyUI.transform.parent = Singleton<UIManager>.I.SystemGUICamera.transform;
			buyUI.transform.localScale = UnityEngine.Vector3.one;
			buyUI.transform.localPosition = UnityEngine.Vector3.zero;
			var ui = buyUI.GetComponent<UI_Purchase>();
            ui.DirectmodeProductIdKr = procuctId;
		}
	}

	/// <summary>
	/// JavaScript run in the page: onClose before teardown, onSleep when the app pauses, and
	/// history.back for the browse-back button.
	/// </summary>
	static readonly string onCloseJS = "onClose();";
	static readonly string onSleepJS = "onSleep();";
	static readonly string onPageBackJS = "history.back();";

    /// <summary>
    /// The close message that tells Close to advance through the URL list instead of closing.
    /// </summary>
    private static string KR_NEWS_OPEN_CONTINUOUSLY_MSG = "KR_OPEN_NEWS_CONTINUOUSLy";
	
	public void Close(string result)
	{
		if (!IsOpen)
			return;

	    // With three URLs, the index goes from 0 to 1 and the second URL opens; from index 2 it
	    // goes to 3, which is out of range, so a full close follows.
	    if (m_isOpenURLsContinuouslyKr && result == KR_NEWS_OPEN_CONTINUOUSLY_MSG)
	    {
		    this.m_KrNewsIndex++;
		    if (0 <= m_KrNewsIndex && m_KrNewsUrls.Count > m_KrNewsIndex)
		    {
			    Open(m_KrNewsUrls[m_KrNewsIndex], m_OnClose);
			    return;
		    }
	    }

		if (Singleton<CoopManager>.IsValid())
		{
			Singleton<CoopManager>.I.OnInvokeMatch -= OnInvokeMatch;
		}

		if (m_WebViewObject != null)
		{
			// The page is told about the close before the component is destroyed, which triggers
			// any m_OnDestroy callback.
			m_WebViewObject.EvaluateJS(onCloseJS);
			UnityEngine.Object.Destroy(m_WebViewObject);
			m_WebViewObject = null;
		}

		if (isChangeSoundVol)
		{
			SetSoundVolume(1f, 0f);
		}

		// Does nothing unless a changeBgm message changed the BGM.
		RevertBgm();

		try
		{
			// Any exception from the callback is swallowed, and the finally block clears the
			// callback so it runs at most once per opening.
			if (m_OnClose != null)
				m_OnClose(result);
		}
		catch (Exception e)
		{
		}
		finally
		{
			m_OnClose = null;
		}

		StopCoroutine(SuspendBrowseBack());
		m_backButton.isEnabled = true;
		
		
		// 通知画像解放
		if (notificationFrameObj != null) {
			UnityEngine.Object.Destroy(notificationFrameObj);
		}

		this.m_UIObject.SetActive(false);

	    // Leaves list mode, so later Open calls while the view is open do nothing.
	    if (m_isOpenURLsContinuouslyKr)
	    {
		    m_isOpenURLsContinuouslyKr = false;
		    m_KrNewsUrls.Clear();
		    m_KrNewsIndex = -1;
	    }
	}

	/// <summary>
	/// Drops the callback so that a later Close does not invoke it.
	/// </summary>
	public void Cleanup()
	{
		m_OnClose = null;
	}

	/// <summary>
	/// Returns num copies of URL-encoded CR LF; for example, 2 gives "%0D%0A%0D%0A".
	/// </summary>
	private string getMailParCode(int num)
	{
		string ret = string.Empty;
		for (int ii = 0; ii < num; ii++)
		{
			ret += "%0D%0A";
		}
		return ret;
	}

	public string ReplaceUrl(string srcUrl)
	{
		if (string.IsNullOrEmpty(srcUrl))
		{
			return srcUrl;
		}
		

		string url = srcUrl;

		url = url.Replace("<uid/>", Singleton<GlobalDataManager>.I.m_Player.info.id.ToString());
			
		int schemeIndex = url.IndexOf("://");
		string scheme = schemeIndex >= 0 ? url.Substring(0, schemeIndex + 3) : string.Empty;
		url = scheme + url.Substring(scheme.Length).Replace("//", "/");
		
		return url;
	}

	/// <summary>
	/// Buttons are told apart by the exact name of their GameObject.
	/// </summary>
	private void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
			case "Button (btn_back) Notification":
				// In list mode the close button advances through the URLs; the final press closes
				// without sending NewsClose analytics.
				if (m_isOpenURLsContinuouslyKr && 0 < m_KrNewsUrls.Count)
				{
					Close(KR_NEWS_OPEN_CONTINUOUSLY_MSG);
					break;
				}
				
				// 終了解析POST送信
				if(m_operationInfoSentParam != null)
				{
					m_operationInfoSentParam.UpdateAnalyzeData(NotificationOperationModel.AnalyzeType.NewsClose);
					Singleton<NetworkManager>.I.Request<NotificationOperationModel.SendParam, NotificationOperationModel>("ajax/web-analyze/send",
						m_operationInfoSentParam, (ret) =>
						{
							// The parameters are dropped only after a successful post, so a failed
							// post leaves them in place for later events.
							if(ret.Error == Error.None)
							{
								m_operationInfoSentParam = null;
							}
						});
				}

				Close(string.Empty);
				break;
			case "Button (btn_browse_back) Notification":
				if (m_WebViewObject != null)
				{
					// A press within one second of the previous one is ignored.
					if (m_lastBackTime > Time.time - REPEAT_BROWSE_BACK_INTERVAL)
					{
						break;
					}

					if (m_canImportantBackCount > 0)
                    {
                        m_canImportantBackCount--;
                    }
                    else
                    {
                        m_canBackCount--;
                    }

					// The button hides when both counters reach zero; for example, after two page
					// moves, the second press hides it.
					if (m_canBackCount <= 0 && m_canImportantBackCount <= 0)
					{
                        m_backButton.gameObject.SetActive(false);
                    }

					m_WebViewObject.EvaluateJS(onPageBackJS);

					StopCoroutine(SuspendBrowseBack());
					StartCoroutine(SuspendBrowseBack());

					// 戻る解析POST送信
					if (m_operationInfoSentParam != null)
					{
						m_operationInfoSentParam.UpdateAnalyzeData(NotificationOperationModel.AnalyzeType.NewsBack);
						Singleton<NetworkManager>.I.Request<NotificationOperationModel.SendParam, NotificationOperationModel>("ajax/web-analyze/send",
							m_operationInfoSentParam, (ret) =>
							{
								// POSTしてるだけなので、レスポンス処理はいらない
							});
					}
				}
				break;
			case "Button (btn_open_important) Notification":
			    // While the important page is already open, this button does nothing.
			    if (m_canImportantBackCount > 0)
			    {
				    break;
			    }
			    
                Singleton<SoundManager>.I.Play(SoundManager.SE.decide, false);

				if(m_operationInfoSentParam != null)
				{
					m_operationInfoSentParam.UpdateAnalyzeData(NotificationOperationModel.AnalyzeType.NewsImportant);
					Singleton<NetworkManager>.I.Request<NotificationOperationModel.SendParam, NotificationOperationModel>("ajax/web-analyze/send",
						m_operationInfoSentParam, (ret) =>
						{
							// POST送信だけなので、処理なし
						});
				}

                // Treats the important page as one back step, so the first back press after it
                // hides the button.
                m_canImportantBackCount = 1;
                m_backButton.gameObject.SetActive(true);
                
				m_WebViewObject.LoadURL(GetUrl(GlobalDataManager.NotificationUrl_important_News));
				break;
		}
	}

	/// <summary>
	/// Runs history-free onSleep in the page whenever the app pauses or resumes.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if (m_WebViewObject != null)
			m_WebViewObject.EvaluateJS(onSleepJS);
	}

	/// <summary>
	/// Negative volumes are clamped to 0; for example, -0.5 becomes 0. Any value other than 1 sets
	/// isChangeSoundVol and replaces the web view's destroy callback with one that calls onClose
	/// and restores full volume. A volume of exactly 1 only sets the rate.
	/// </summary>
	void SetSoundVolume(float vol = 1, float fadeTime = 0)
	{
		var _vol = vol;
		if (_vol != 1)
		{
			if (_vol < 0) 
			{
				_vol = 0;
			}
			if(vol != 1)
			{
				this.isChangeSoundVol = true;
			}
			else
			{
				this.isChangeSoundVol = false;
			}
			m_WebViewObject.m_OnDestroy = () =>
			{
				if (m_WebViewObject != null)
				{
					m_WebViewObject.EvaluateJS(onCloseJS);
				}
				if (isChangeSoundVol)
				{
					SetSoundVolume(1f, 0f);
				}
			};
		}
		Singleton<SoundManager>.I.SetSoundVolumeRate(_vol);
	}

	void OnInvokeMatch()
	{
		Close(string.Empty);
	}

	/// <summary>
	/// State of list mode: the URLs to show one after another and the index of the URL currently
	/// shown, or -1 when idle.
	/// </summary>
	private bool m_isOpenURLsContinuouslyKr;
	private List<string> m_KrNewsUrls = new List<string>();
	private int m_KrNewsIndex = -1;
	/// <summary>
	/// Keeps a reference to the caller's list rather than a copy; an empty list turns list mode on
	/// but opens nothing.
	/// </summary>
	public void OpenMultipleNewsKr(List<string> urls, System.Action<string> onClose = null)
	{
		m_isOpenURLsContinuouslyKr = true;
		m_KrNewsUrls = urls;
		m_KrNewsIndex = 0;
		
		if (0 < m_KrNewsUrls.Count)
		{
			Open(m_KrNewsUrls[0], onClose);
		}
	}
	
	/// <summary>
	/// Ignored when the view is closed or the BGM is already playing; the name must match a
	/// SoundManager.BGM member, and NONE is ignored.
	/// </summary>
	private void ChangeBgm(string bgm)
	{
		if (!IsOpen) return;

		if( Singleton<SoundManager>.I.m_CurrentBgm == bgm ) return;

		var bgmType = (SoundManager.BGM)Enum.Parse(typeof(SoundManager.BGM), bgm);
		if (bgmType == SoundManager.BGM.NONE)
		{
			return;
		}

        m_isChangeNotificationBgm = true;
        Singleton<SoundManager>.I.PlayWithoutCheck(bgm, true);
    }
    
    private void RevertBgm()
    {
        if (!m_isChangeNotificationBgm)
        {
	        return;
        }

        // The flag is cleared only in the completion callback, so a second call made before
        // playback finishes asks for the revert again.
        Singleton<SoundManager>.I.PlayWithoutCheck(m_revertBgm, true, () =>
        {
	        m_isChangeNotificationBgm = false;
        });
    }

    /// <summary>
    /// Disables the back button and records the press time, then enables the button again after
    /// REPEAT_BROWSE_BACK_INTERVAL seconds.
    /// </summary>
    private IEnumerator SuspendBrowseBack()
    {
        m_backButton.isEnabled = false;
        m_lastBackTime = Time.time;

        yield return new WaitForSeconds(REPEAT_BROWSE_BACK_INTERVAL);

        m_backButton.isEnabled = true;
    }
}
