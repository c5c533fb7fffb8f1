/*
 * Drives a slide-out panel that offers either emotion buttons or stamp buttons. Open and Close
 * tween the panel with iTween between basePosition and endX, and they set isMoving until the
 * OnCompleteOpen or OnCompleteClose callback fires; while stamps are usable they also push the
 * shared continue and retire dialogs aside. A button click reports through EmotionCallBack or
 * StampCallBack and may close the panel on its own. Update and OnClickStamp share the stamp rate
 * limits: a short recast after each stamp, and a longer ban when too many stamps fall inside a
 * time window. SetupPosition mirrors the whole layout for the left or right screen edge.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_EmotionMenu : MonoBehaviour
{
	/// <summary>
	/// Seconds the stamp buttons stay disabled after a normal stamp before Update enables them
	/// again.
	/// </summary>
	[SerializeField] private const float STAMP_RECAST_TIME = 0.8f;
	/// <summary>
	/// Seconds the stamp buttons stay disabled once a barrage is detected, counted on
	/// stampRecastTimer from the stamp that caused it.
	/// </summary>
	[SerializeField] private const float BARRAGE_BAN_TIME = 5.0f;
	/// <summary>
	/// A barrage is BARRAGE_LIMIT stamps whose first and last come less than BARRAGE_TIME seconds
	/// apart; stamps at 0, 1, 2, 3 and 4 s trip the ban on the fifth, since 4 - 0 &lt; 5.
	/// </summary>
	[SerializeField] private const float BARRAGE_TIME = 5.0f;
	[SerializeField] private const int BARRAGE_LIMIT = 5;
	[HideInInspector] public UI_InGame inGameUI;
	[SerializeField] public GameObject menuButton; // メニューオープンボタン

	[SerializeField] protected GameObject switchButton; // スタンプ切り替えボタン
	[SerializeField] protected GameObject menuIcon;	// メニューボタンのアイコン
	[SerializeField] protected GameObject bg;
	
	[SerializeField] private GameObject emotionRoot;
	[SerializeField] private GameObject stampRoot;

	[SerializeField] protected List<GameObject> buttons;
	[SerializeField] public List<UI_StampButton> stampButtons;

	public System.Action<Refer.EmotionType> EmotionCallBack;
	public System.Action<int> StampCallBack;
	
	/// <summary>
	/// barrageTimer value recorded at each recent stamp; its length is BARRAGE_LIMIT, so once it is
	/// full slot 0 holds the oldest of the last five stamps.
	/// </summary>
	private float[] stampUseTimes = new float[BARRAGE_LIMIT];
	/// <summary>
	/// Time since the last stamp, or since the last cooldown ended; both the recast wait and the
	/// ban wait read it.
	/// </summary>
	private float stampRecastTimer;
	/// <summary>
	/// False from a stamp until Update finishes the cooldown; only while it is false does Update
	/// check for re-enabling.
	/// </summary>
	private bool isReadyStamp;
	
	/// <summary>
	/// Next slot to write in stampUseTimes; it stays at BARRAGE_LIMIT - 1 once the history is full.
	/// </summary>
	private int barrageCount;
	/// <summary>
	/// Clock whose values go into stampUseTimes; it is reset only when a ban ends, and by then the
	/// history has already been zeroed.
	/// </summary>
	private float barrageTimer;
	private bool isStampBan;

	/// <summary>
	/// Closed local position: Close tweens x back to it, and Open compares endX with it to choose
	/// which way the dialogs slide.
	/// </summary>
	protected Vector3 basePosition;

	/// <summary>
	/// Local x that the panel tweens to when it opens; it is 640 until SetupPosition sets 425 or
	/// -425.
	/// </summary>
	protected int endX = 640;

	/// <summary>
	/// isOpen changes only in the completion callbacks and in SetupPosition, so it stays false
	/// during the opening tween.
	/// </summary>
	private bool isOpen;
	/// <summary>
	/// Blocks menu and switch clicks from the start of a tween until its completion callback runs.
	/// </summary>
	private bool isMoving;

	/// <summary>
	/// True while the stamp root is the visible one.
	/// </summary>
	private bool isStamp;

	public bool isAutoClose = true;	// 自動で閉じるかどうか

	[SerializeField] protected exSprite menuButtonSprite;	// EmotionMenuボタンの拡張スプライト
	[SerializeField] protected exSpriteBorder bgSpriteBorder;			// 背景用画像の境界線

	[SerializeField] private BoxCollider bgCollider;			// 背景用コライダー	

	/// <summary>
	/// Set in Awake; SetupPosition then mirrors through the sprite and border scale rather than
	/// through the transform scale.
	/// </summary>
	private bool useEx2d;		// このインスタンスでexSpriteを使用しているか否か
	
	/// <summary>
	/// OnClickEmotion and OnClickStamp compare the running tween's name with ITOpenEmotion to
	/// decide whether to close.
	/// </summary>
	private static readonly string ITOpenEmotion	= "OpenEmotion";			// 開く時のイージング関数生成用コールバック
	private static readonly string ITCloseEmotion	= "CloseEmotion";			// 閉じる時のイージング関数生成用コールバック

	public System.Action m_OnPreOpen = null;		// EmotionMenuが開く時のイース
	public System.Action m_OnPostClose = null;		// EmotionMenuが閉じた時のイース

	//---------------<関数>	----------------------------------------------

	/*-----------------------------------------------*/
	void Awake()
	{
		// With exSprite in use, the transforms go back to unit scale because SetupPosition mirrors
		// through the sprite scale instead.
		if( null != menuButtonSprite )
		{
			// menuButtonSpriteが存在するならexSpriteのスプライトで形成する（UITextureを使用しない）
			useEx2d = true;
			bg.transform.localScale = Vector3.one;
			menuButton.transform.localScale = Vector3.one;
		}
		
		// Loads the in-game stamp deck during a match and the waiting-menu deck otherwise, so the
		// button textures are in place before Start runs.
		StampData.DeckType deckType = ( Singleton<CoopManager>.I.IsInGame() ) ? StampData.DeckType.INGAME : StampData.DeckType.WAIT_MENU;
		
		SetStampButtons( deckType );

	}

	// Use this for initialization
	void Start ()
	{
		// Records the authored position; SetupPosition replaces it whenever it is called.
		basePosition = this.transform.localPosition;
		
		// If stamps are usable and the type is neither Emoticon nor Stamp, neither branch runs, so
		// both roots stay as authored and isStamp stays false.
		ConfigModel.Param.CommunicationType comm = Singleton<GlobalDataManager>.I.m_Config.commyunicationType;
        //協力・対戦どちらにせよ、スタンプ通信が出来ない場合は感情表出に切り替え
		if((comm == ConfigModel.Param.CommunicationType.Emoticon) || 
	 	   (!Singleton<StampManager>.I.CAN_USE_STAMP) ){
			emotionRoot.gameObject.SetActive(true);
			stampRoot.gameObject.SetActive(false);
			
			isStamp = false;
			
		}else if(comm == ConfigModel.Param.CommunicationType.Stamp )
		{
			emotionRoot.gameObject.SetActive(false);
			stampRoot.gameObject.SetActive(true);
			
			isStamp = true;
		}
		
		// The switch button is shown only while open: Open shows it when stamps are usable, and
		// Close hides it.
		switchButton.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Setting the world rotation every frame keeps the icon upright, whatever rotation its
		// parents get.
		if( null != menuIcon ) {
			menuIcon.transform.rotation = Quaternion.identity;
		}
		
		// Both timers run on the UI delta time, so the cooldowns follow the UI clock.
		stampRecastTimer += Singleton<TimeManager>.I.DeltaTimeUI;
		barrageTimer += Singleton<TimeManager>.I.DeltaTimeUI;

		// Runs only while a stamp cooldown is pending; the ban branch waits BARRAGE_BAN_TIME and
		// the normal branch waits STAMP_RECAST_TIME, both counted from the stamp, because
		// OnClickStamp zeroes stampRecastTimer.
		if (!isReadyStamp)
		{
			if (isStampBan)
			{
				if (BARRAGE_BAN_TIME < stampRecastTimer)
				{
					isStampBan = false;
					isReadyStamp = true;
					// The history is already zeroed, so restarting barrageTimer starts the next
					// barrage window from the same origin.
					barrageTimer = 0;
					stampRecastTimer = 0;
					SetStampButtonEnable (true);
				}
			}
			else
			{
				if (STAMP_RECAST_TIME < stampRecastTimer)
				{
					SetStampButtonEnable (true);
					
					isReadyStamp = true;
					stampRecastTimer = 0;
				}	
			}
		}


	}

	//---------------------------------------------
	// 開くボタン
	private void OnClickMenuButton(){

		// 再生中やスタンプ選択中なら閉じない
		if( isMoving ){
			return;
		}

		// Ignores the click while the continue dialog is playing OpenLineDialog1; the
		// wait-for-continue dialog is checked only when the continue dialog exists.
		if(Singleton<UIManager>.I.CommonUI.CoopContinueDialog != null &&
	 		(iTween.IsRunningByName(Singleton<UIManager>.I.CommonUI.CoopContinueDialog.gameObject,"OpenLineDialog1") || 
			 (Singleton<UIManager>.I.CommonUI.WaitForContinueDialog != null &&
			  iTween.IsRunningByName(Singleton<UIManager>.I.CommonUI.WaitForContinueDialog.gameObject,"OpenLineDialog1")) )
		){
			return;
		}

		if (isOpen) {
			Close ();
		} else {
			Open ();
		}
	}
	

	/*-----------------------------------------------*/
	private void OnClickSwitchButton()
	{
		if (isMoving) return;
		
		if (isStamp)
		{
			emotionRoot.gameObject.SetActive(true);
			stampRoot.gameObject.SetActive(false);
			isStamp = false;
		}
		else
		{
			emotionRoot.gameObject.SetActive(false);
			stampRoot.gameObject.SetActive(true);
			isStamp = true;
		}
		
		// Writes the choice to the config, so Start later picks the same root.
		Singleton<GlobalDataManager>.I.m_Config.commyunicationType = (isStamp) ? ConfigModel.Param.CommunicationType.Stamp : ConfigModel.Param.CommunicationType.Emoticon;
	}
	
	// 開く時の処理
	public void Open()
	{
		if( null != m_OnPreOpen ){
			m_OnPreOpen();
		}

		// Stopping the panel's tweens first lets Open take over from a Close that is still
		// running.
		iTween.Stop(this.gameObject);

		iTween.MoveTo(this.gameObject, iTween.Hash(
			"name",			ITOpenEmotion,
			"x", endX,
			"islocal", true,
			"time", 0.25f,
			"easetype", iTween.EaseType.easeOutQuad,
			"oncomplete", "OnCompleteOpen"
		));

		// Turns the button half a turn only from its rest angle; OnCompleteOpen then snaps it to
		// exactly 180.
		if( menuButton.transform.eulerAngles.z == 0 )
		{
			iTween.RotateAdd( menuButton.gameObject, iTween.Hash(
				"z", -180.0f,
				"islocal", true,
				"time", 0.25f,
				"easetype", iTween.EaseType.easeOutQuad
			));
		}
			
		
		// スタンプフラグ確認	
		if( Singleton<StampManager>.IsValid() && Singleton<StampManager>.I.CAN_USE_STAMP )
		{
			switchButton.SetActive( true );

			// スタンプ機能が使える
			// iTweenを動かす
			if( Singleton<UIManager>.I.CommonUI.CoopContinueDialog != null &&
				 !iTween.IsRunningByName(Singleton<UIManager>.I.CommonUI.CoopContinueDialog.gameObject,"OpenLineDialog1") )
			{
				Vector3 openPos = Singleton<UIManager>.I.CommonUI.CoopContinueDialog.transform.localPosition;
				// Dialogs slide off in the direction the panel opens: on the left, 425 - (-2.5) >
				// 0 gives x = 1000; on the right, -425 - (-14.5) < 0 gives -1000. Dialogs already
				// playing OpenLineDialog1 are left alone.
				openPos.x = (0 < (endX - basePosition.x)) ? 1000 : -1000;
				Singleton<UIManager>.I.CommonUI.CoopContinueDialog.Move( openPos );
			}
			
			if( Singleton<UIManager>.I.CommonUI.WaitForContinueDialog != null &&
				 !iTween.IsRunningByName(Singleton<UIManager>.I.CommonUI.WaitForContinueDialog.gameObject,"OpenLineDialog1") )
			{
				Vector3 openPos = Singleton<UIManager>.I.CommonUI.WaitForContinueDialog.transform.localPosition;
				openPos.x = (0 < (endX - basePosition.x)) ? 1000 : -1000;
				Singleton<UIManager>.I.CommonUI.WaitForContinueDialog.Move( openPos );
			}
			
			if( Singleton<UIManager>.I.CommonUI.CoopRetireDialog != null &&
				 !iTween.IsRunningByName(Singleton<UIManager>.I.CommonUI.CoopRetireDialog.gameObject,"OpenLineDialog1") )
			{
				Vector3 openPos = Singleton<UIManager>.I.CommonUI.CoopRetireDialog.transform.localPosition;
				openPos.x = (0 < (endX - basePosition.x)) ? 1000 : -1000;
				Singleton<UIManager>.I.CommonUI.CoopRetireDialog.Move( openPos );
			}
		}		
		
		
        // Open,Close時のフラグ操作はIsOpen判定で行わないともう数が合わない
		isMoving = true;
	}
	
	// 閉じる時の処理
	public void Close()
	{
		iTween.Stop(this.gameObject);

		iTween.MoveTo(this.gameObject, iTween.Hash(
			"name",			ITCloseEmotion,
			"x", basePosition.x,
			"islocal", true,
			"time", 0.25f,
			"easetype", iTween.EaseType.easeOutQuad,
			"oncomplete", "OnCompleteClose"
		));

		// Runs only away from rest: snapping to 180 and then adding -180 always ends at 0,
		// wherever an interrupted Open left the button.
		if( menuButton.transform.eulerAngles.z != 0 )
		{
			menuButton.transform.localRotation = Quaternion.Euler( 0,0, 180 );
			
			iTween.RotateAdd( menuButton.gameObject, iTween.Hash(
				"z", -180.0f,
				"islocal", true,
				"time", 0.25f,
				"easetype", iTween.EaseType.easeOutQuad
			));
		}
		
		
		// スタンプフラグ確認	
		if( Singleton<StampManager>.IsValid() && Singleton<StampManager>.I.CAN_USE_STAMP )
		{
			// スタンプ機能が使える
			// iTweenを動かす
			if( Singleton<UIManager>.I.CommonUI.CoopContinueDialog != null &&
				 !iTween.IsRunningByName(Singleton<UIManager>.I.CommonUI.CoopContinueDialog.gameObject,"OpenLineDialog1") )
			{
				Vector3 openPos = Singleton<UIManager>.I.CommonUI.CoopContinueDialog.transform.localPosition;
				// Dialogs return to the centre x of 0.
				openPos.x = 0f;
				Singleton<UIManager>.I.CommonUI.CoopContinueDialog.Move( openPos );
			}
			
			if( Singleton<UIManager>.I.CommonUI.WaitForContinueDialog != null &&
				 !iTween.IsRunningByName(Singleton<UIManager>.I.CommonUI.WaitForContinueDialog.gameObject,"OpenLineDialog1") )
			{
				Vector3 openPos = Singleton<UIManager>.I.CommonUI.WaitForContinueDialog.transform.localPosition;
				openPos.x = 0f;
				Singleton<UIManager>.I.CommonUI.WaitForContinueDialog.Move( openPos );
			}
			
			if( Singleton<UIManager>.I.CommonUI.CoopRetireDialog != null &&
				 !iTween.IsRunningByName(Singleton<UIManager>.I.CommonUI.CoopRetireDialog.gameObject,"OpenLineDialog1") )
			{
				Vector3 openPos = Singleton<UIManager>.I.CommonUI.CoopRetireDialog.transform.localPosition;
				openPos.x = 0f;
				Singleton<UIManager>.I.CommonUI.CoopRetireDialog.Move( openPos );
			}
		}		
		
		switchButton.SetActive( false );
		
		// Open,Close時のフラグ操作はIsOpen判定で行わないともう数が合わない
		isMoving = true;
	}

	// ここから下は開閉処理の後に行いたい処理

	private void OnCompleteOpen()
	{
		// iTween calls this by name through oncomplete; stopping the rotation tween and snapping
		// the angle leaves the button at exactly 180.
		isOpen = true;
		isMoving = false;
		iTween.Stop(menuButton.gameObject);
		menuButton.transform.localRotation = Quaternion.Euler( 0,0, 180 );
	}

	private void OnCompleteClose()
	{
		// m_OnPostClose fires only after the close tween finishes, not when Close is called.
		isOpen = false;
		isMoving = false;
		
		iTween.Stop(menuButton.gameObject);
		menuButton.transform.localRotation = Quaternion.identity;

		if( null != m_OnPostClose ){
			m_OnPostClose();
		}
	}
	
	/*-----------------------------------------------*/
	private void OnClickEmotion( GameObject clickedButton )
	{
		// The clicked object must carry UI_EmotionButton; its emotion type is what the callback
		// receives.
		UI_EmotionButton emotionButton = clickedButton.GetComponent <UI_EmotionButton>();
		
		if( null != EmotionCallBack )
		{
			EmotionCallBack( emotionButton.emotionType );
		}
		
		iTween tween = base.gameObject.GetComponent<iTween>();
		if(isAutoClose) {
			// Closes when the panel has no iTween component or its opening tween is still running,
			// so a click during the closing tween does not restart Close.
			if(tween == null || (tween.isRunning && tween._name == ITOpenEmotion) ){
				Close ();	// ボタンが押されたら閉じるまでの動き
			}
		}
	}
	
	/*-----------------------------------------------*/
	private void OnClickStamp( GameObject clickedButton )
	{
		UI_StampButton emotionButton = clickedButton.GetComponent <UI_StampButton>();
		
		if( null != StampCallBack )
		{
			StampCallBack( emotionButton.stampId );
		}
		
		// Stamps stay disabled until Update sees the recast or ban time pass.
		SetStampButtonEnable(false);
		isReadyStamp = false;
		stampRecastTimer = 0;
		
		
		iTween tween = base.gameObject.GetComponent<iTween>();
		if(isAutoClose) {
			if(tween == null || (tween.isRunning && tween._name == ITOpenEmotion)){
				Close ();	// ボタンが押されたら閉じるまでの動き
			}
		}
		
		// Records this stamp's time. When the history is full (count 4), the stamp is compared
		// with the oldest one, and then the history shifts left so the next stamp overwrites the
		// last slot.
		if( barrageCount < stampUseTimes.Length && 0 <= barrageCount)
		{
			stampUseTimes[barrageCount] = barrageTimer;
			if(barrageCount == BARRAGE_LIMIT - 1 ){
				// This always works out to 0 (5 - 4 - 1), the oldest entry in the full history.
				int bansedTimerNum = BARRAGE_LIMIT - barrageCount - 1;
				if(bansedTimerNum > -1 && bansedTimerNum < stampUseTimes.Length && 
					barrageTimer - stampUseTimes[bansedTimerNum] < BARRAGE_TIME )
				{
					// Update carries out the ban, because isReadyStamp is already false and it now
					// takes the BARRAGE_BAN_TIME branch.
					isStampBan = true;
					
					for(int j=0; j<stampUseTimes.Length; j++)
					{
						stampUseTimes[j] = 0;
					}

					barrageCount = 0;
				}

				//リジェクトの範囲より最新を指すリストの要素が大きいならリジェクトの上限に収まるようリストのスペースを開ける
				for(int i=0; i<(stampUseTimes.Length-1); i++) {
					stampUseTimes[i]=stampUseTimes[i+1];
				}
				// After a ban this leaves -1, and the increment brings it back to 0; otherwise it
				// stays at BARRAGE_LIMIT - 1, so each later stamp is judged against the one four
				// stamps before it.
				barrageCount--;
			}
			barrageCount++;
		}
	}

	/*-----------------------------------------------*/
	public void SetupPosition( bool isLeft )
	{
		// Left edge; when the skill button is also on the left, the base y moves to 745.
		if( isLeft )
		{
			basePosition = new Vector3( -2.5f, 227, -20 );
			
			if( Singleton<GlobalDataManager>.I.m_Config.IsValidSkillButton && Singleton<GlobalDataManager>.I.m_Config.IsSkillButtonLeft ) {
				basePosition = new Vector3( 0, 745, -20 );
			}
			
			this.transform.localPosition = basePosition;
			
			if( useEx2d )
			{
				bgSpriteBorder.scale = Vector2.one;
				// The collider centre x is forced negative here and positive on the right, to
				// match the mirrored background.
				bgCollider.center = new Vector3( -Mathf.Abs( bgCollider.center.x ), bgCollider.center.y, bgCollider.center.z );
			}
			else
			{
				bg.transform.localScale = Vector3.one;
			}
			// A positive endX makes the panel open toward the right, and Open sends the dialogs to
			// +1000.
			endX = 425;

			
			Transform pull = bg.transform.FindChild( "EmotionPull" );
			if( pull != null )
			{
				pull.transform.localPosition = Vector3.zero;
			}

			menuButton.transform.localPosition = new Vector3( 55, 0, -1 );
			switchButton.transform.localPosition = new Vector3( 50, -188, -1 );


			if( useEx2d )
			{
				// Flips the menu button horizontally so it faces inward from the left edge.
				menuButtonSprite.scale = new Vector2( -1, 1 );
				
				menuIcon.transform.localPosition = new Vector3( -Mathf.Abs( menuIcon.transform.localPosition.x ), menuIcon.transform.localPosition.y, menuIcon.transform.localPosition.z );
			}
			else
			{
				menuButton.transform.localScale = new Vector3( -1, 1, 1 );
			}
			
			menuButton.transform.localRotation = Quaternion.Euler( 0,0,0 );
			switchButton.transform.localRotation = Quaternion.Euler( 0,0,0 );
			
			
			// Two columns of three; buttons and stampButtons each need at least six entries, and
			// matching indices share a position.
			buttons[0].transform.localPosition = new Vector3( -324.76f, 147, -1 );
			buttons[1].transform.localPosition = new Vector3( -324.76f, 5, -1 );
			buttons[2].transform.localPosition = new Vector3( -324.76f, -140, -1 );
			
			buttons[3].transform.localPosition = new Vector3( -129.4f, 147, -1 );
			buttons[4].transform.localPosition = new Vector3( -129.4f, 5, -1 );
			buttons[5].transform.localPosition = new Vector3( -129.4f, -140, -1 );

			
			stampButtons[0].transform.localPosition = new Vector3( -324.76f, 147, -1 );
			stampButtons[1].transform.localPosition = new Vector3( -324.76f, 5, -1 );
			stampButtons[2].transform.localPosition = new Vector3( -324.76f, -140, -1 );
			
			stampButtons[3].transform.localPosition = new Vector3( -129.4f, 147, -1 );
			stampButtons[4].transform.localPosition = new Vector3( -129.4f, 5, -1 );
			stampButtons[5].transform.localPosition = new Vector3( -129.4f, -140, -1 );
		}
		else
		{
			// Right edge; when the skill button is also on the right, the base y moves to 745.
			basePosition = new Vector3( -14.5f, 227, -20 );
			if( Singleton<GlobalDataManager>.I.m_Config.IsValidSkillButton && !Singleton<GlobalDataManager>.I.m_Config.IsSkillButtonLeft ) {
				basePosition = new Vector3( -13, 745, -20 );
			}
			
			
			this.transform.localPosition = basePosition;
			
			if( useEx2d )
			{
				bgSpriteBorder.scale = new Vector2( -1, 1 );
				bgCollider.center = new Vector3( Mathf.Abs( bgCollider.center.x ), bgCollider.center.y, bgCollider.center.z );
			}
			else
			{
				bg.transform.localScale = new Vector3( -1, 1, 1 );
			}
			endX = -425;

			
			Transform pull = bg.transform.FindChild( "EmotionPull" );
			if( pull != null )
			{
				pull.transform.localPosition = Vector3.zero;
			}

			menuButton.transform.localPosition = new Vector3( -37, 0, -1 );
			switchButton.transform.localPosition = new Vector3( -32, -188, -1 );


			if( useEx2d )
			{	
				menuButtonSprite.scale = Vector2.one;
				
				menuIcon.transform.localPosition = new Vector3( Mathf.Abs( menuIcon.transform.localPosition.x ), menuIcon.transform.localPosition.y, menuIcon.transform.localPosition.z );
			}
			else
			{
				menuButton.transform.localScale = Vector3.one;
			}
			
			menuButton.transform.localRotation = Quaternion.Euler( 0,0,0 );
			switchButton.transform.localRotation = Quaternion.Euler( 0,0,0 );
			
			
			// Mirror of the left layout, with the columns at positive x.
			buttons[0].transform.localPosition = new Vector3( 125.3852f, 147, -1 );
			buttons[1].transform.localPosition = new Vector3( 125.3852f, 5, -1 );
			buttons[2].transform.localPosition = new Vector3( 125.3852f, -140, -1 );

			buttons[3].transform.localPosition = new Vector3( 329.4995f, 147, -1 );
			buttons[4].transform.localPosition = new Vector3( 329.4995f, 5, -1 );
			buttons[5].transform.localPosition = new Vector3( 329.4995f, -140, -1 );

			
			stampButtons[0].transform.localPosition = new Vector3( 125.3852f, 147, -1 );
			stampButtons[1].transform.localPosition = new Vector3( 125.3852f, 5, -1 );
			stampButtons[2].transform.localPosition = new Vector3( 125.3852f, -140, -1 );
			
			stampButtons[3].transform.localPosition = new Vector3( 329.4995f, 147, -1 );
			stampButtons[4].transform.localPosition = new Vector3( 329.4995f, 5, -1 );
			stampButtons[5].transform.localPosition = new Vector3( 329.4995f, -140, -1 );
		}
		
		
		// スタンプフラグ確認	
		if( Singleton<StampManager>.I.CAN_USE_STAMP )
		{
			// スタンプ機能が使える
			// iTweenを動かす
			if( Singleton<UIManager>.I.CommonUI.CoopContinueDialog != null &&
				 !iTween.IsRunningByName(Singleton<UIManager>.I.CommonUI.CoopContinueDialog.gameObject,"OpenLineDialog1") )
			{
				Vector3 openPos = Singleton<UIManager>.I.CommonUI.CoopContinueDialog.transform.localPosition;
				openPos.x = 0f;
				Singleton<UIManager>.I.CommonUI.CoopContinueDialog.Move( openPos );
			}
			
			if( Singleton<UIManager>.I.CommonUI.WaitForContinueDialog != null &&
				 !iTween.IsRunningByName(Singleton<UIManager>.I.CommonUI.WaitForContinueDialog.gameObject,"OpenLineDialog1") )
			{
				Vector3 openPos = Singleton<UIManager>.I.CommonUI.WaitForContinueDialog.transform.localPosition;
				openPos.x = 0f;
				Singleton<UIManager>.I.CommonUI.WaitForContinueDialog.Move( openPos );
			}
			
			if( Singleton<UIManager>.I.CommonUI.CoopRetireDialog != null &&
				 !iTween.IsRunningByName(Singleton<UIManager>.I.CommonUI.CoopRetireDialog.gameObject,"OpenLineDialog1") )
			{
				Vector3 openPos = Singleton<UIManager>.I.CommonUI.CoopRetireDialog.transform.localPosition;
				openPos.x = 0f;
				Singleton<UIManager>.I.CommonUI.CoopRetireDialog.Move( openPos );
			}
		}
		
		
		// The position was set instantly, so the panel counts as closed and idle; the dialogs have
		// been recentred and the switch is hidden.
		isOpen = false;
		isMoving = false;
		
		switchButton.SetActive( false );
		
	}
	
	/// <summary>
	/// True only after the opening tween completes; it is false while the panel is opening.
	/// </summary>
	public bool GetIsOpen()
	{
		return isOpen;
	}
	
	/*-----------------------------------------------*/
	// スタンプの設定
	public void SetStampButtons( StampData.DeckType type )
	{
		// Fills the buttons in deck order up to the shorter of the two lists; a missing texture
		// hides its button, and buttons past the end of the deck keep what they had.
		if( Singleton<StampManager>.IsValid() )
		{
			int[] ids =  Singleton<StampManager>.I.GetMyStampDeckIds( type );
			
			for( int i=0; i<ids.Length && i<stampButtons.Count; ++i )
			{
				Texture2D texture = Singleton<StampManager>.I.GetStampTexture( ids[i] );
				
				if( null != texture )
				{
					stampButtons[i].GetComponent <UITexture>().mainTexture = texture;
					stampButtons[i].GetComponent <UI_StampButton>().stampId = ids[i];
				}
				else
				{
					stampButtons[i].gameObject.SetActive( false );
				}
			}
		}
	}
	
	// すべてのスタンプボタンの状態をセットする
	private void SetStampButtonEnable( bool flag )
	{
		// Null entries are skipped, so gaps in the list do not stop the rest from updating.
		if(stampButtons != null)
		{
			for(int i=0; i<stampButtons.Count; i++)
			{
				if( stampButtons[i] != null )
				{
					stampButtons[i].setEnable(flag);
				}
			}
		}
	}

	/// <summary>
	/// Open and Close treat a z of 0 as the closed rest angle, so this value decides whether they
	/// rotate the button.
	/// </summary>
	public void SetMenuButtonRotation( float z )
	{
		menuButton.transform.localRotation = Quaternion.Euler( 0,0, z );	
	}


	/// <summary>
	/// Each enable clears the cooldown, the ban and the barrage history, so a panel enabled again
	/// during a ban can be used at once.
	/// </summary>
	void OnEnable()
	{
		//スタンプ初回使用時、有効にする
		if(Singleton<StampManager>.IsValid() && Singleton<StampManager>.I.CAN_USE_STAMP) {
			SetStampButtonEnable (true);
			isReadyStamp = true;
			stampRecastTimer = 0;
			isStampBan = false;

			for(int i=0; i<stampUseTimes.Length; i++)
			{
				stampUseTimes[i] = 0;
			}
			
			barrageCount = 0;
		}
	}
}
