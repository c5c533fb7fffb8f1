/*
 * Builds and wires the in-game manager objects, runs the per-frame updates for chains, dialogs,
 * regeneration, sub-bullets, rule timers, auto-support skills and the helper monster, and handles
 * swapping or summoning playable characters. The Create methods load prefabs from Resources and
 * parent them under this manager, and several depend on objects made earlier: the camera manager
 * needs the UI manager, and relay observers need the base event observer. The updaters read and
 * write shared fields such as the dialog queues, timers and chain count. Character swaps run as a
 * coroutine that waits, switches CharacterManager.myChara, and then finishes the arrival animation
 * for the new player.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// InGameManager.
/// インゲームの統括クラス
/// </summary>
public partial class InGameManager : Singleton<InGameManager> {
	/// <summary>
	/// Builds event observers only for relay play. The base InGameEventObserver is created first,
	/// and then one relay-specific observer is parented under it and registered with it.
	/// </summary>
	private void CreateObserver()
	{
		// The flag is OR-ed from IsRelay alone, so every non-relay quest returns here with no
		// observer created.
		bool isCreateObserver = false;

		//InGameEventObserver
		isCreateObserver |= IsRelay;
		if(isCreateObserver == false)
		{
			return;
		}

		CreateInGameEventObserver();

		//TowerRelay
		if( IsRelay == true && IsTournament == true )
		{
			UnityEngine.Object observerPrefab = Resources.Load(TournamentEventObserver.PrefabPath);
			GameObject observerObject = (GameObject)GameObject.Instantiate(observerPrefab);
			// Parents under whatever Singleton<InGameEventObserver>.I returns, so
			// CreateInGameEventObserver must have run before this point.
			observerObject.transform.SetParent( Singleton<InGameEventObserver>.I.transform, false );
			TournamentEventObserver observer = observerObject.GetComponent<TournamentEventObserver>();
			Singleton<InGameEventObserver>.I.Register(observer);
		}
		else if( IsRelay == true )
		{
			UnityEngine.Object observerPrefab = Resources.Load(TowerRelayEventObserver.PrefabPath);
			GameObject observerObject = (GameObject)GameObject.Instantiate(observerPrefab);
			observerObject.transform.SetParent( Singleton<InGameEventObserver>.I.transform, false );
			TowerRelayEventObserver observer = observerObject.GetComponent<TowerRelayEventObserver>();
			Singleton<InGameEventObserver>.I.Register(observer);
		}
	}

	public void CreateInGameEventObserver()
	{
		UnityEngine.Object observerPrefab = Resources.Load(InGameEventObserver.PrefabPath);
		GameObject observerObject = (GameObject)GameObject.Instantiate(observerPrefab);
		// SetParent with worldPositionStays false keeps the prefab's local transform under this
		// manager.
		observerObject.transform.SetParent( transform, false );
	}
	
	// UIManagerを作成
	private void CreateUIManager()
	{
		// The cast with "as" gives null if the loaded prefab isn't a GameObject. The fixed name
		// replaces Unity's "(Clone)" suffix.
		uiManagerObj = GameObject.Instantiate(Resources.Load("Common/Prefabs/UIManager")) as GameObject;
		uiManagerObj.transform.parent = gameObject.transform;
		uiManagerObj.name = "UIManager";
	}
	
	// PathFindingManagerを作成
	private void CreatePathFindingManager()
	{
		pathFindingManagerObj = GameObject.Instantiate(Resources.Load("Common/Prefabs/PathFindingManager")) as GameObject;
		pathFindingManagerObj.transform.parent = gameObject.transform;
		pathFindingManagerObj.name = "PathFindingManager";
	}

	// CameraManagerを作成
	private void CreateCameraManager()
	{
		// Needs fieldCamera and uiManagerObj to exist already, so CreateUIManager must be called
		// before this method.
		cameraManagerObj = GameObject.Instantiate(Resources.Load("Common/Prefabs/CameraManager")) as GameObject;
		cameraManagerObj.transform.parent = gameObject.transform;
		// Links the manager to the 3D field camera and to the UI manager's UICamera as its 2D
		// root.
		cameraManagerObj.GetComponent<CameraManager>().root3D = fieldCamera.camera;
		cameraManagerObj.GetComponent<CameraManager>().root2D = uiManagerObj.GetComponent<UIManager>().UICamera.camera;
		cameraManagerObj.name = "CameraManager";
	}
	
	// CharacterManagerを作成
	private void CreateCharacterManager()
	{
		characterManagerObj = GameObject.Instantiate(Resources.Load("Common/Prefabs/CharacterManager")) as GameObject;
		characterManagerObj.transform.parent = gameObject.transform;
		characterManagerObj.name = "CharacterManager";
	}
	
	// CharaIconManagerを作成
	private void CreateCharaIconManager()
	{
		charaIconManagerObj = GameObject.Instantiate(Resources.Load("Common/Prefabs/CharaIconManager")) as GameObject;
		charaIconManagerObj.transform.parent = gameObject.transform;
		charaIconManagerObj.name = "CharaIconManager";
	}
	
	// StageManagerを作成
	private void CreateStageManager()
	{
		stageManagerObj = GameObject.Instantiate(Resources.Load("Common/Prefabs/StageManager")) as GameObject;
		stageManagerObj.transform.parent = gameObject.transform;
		// Passes fieldRoot and fieldCamera to the stage manager, so both must be set before this
		// is called.
		stageManagerObj.GetComponent<StageManager>().fieldRoot = fieldRoot;
		stageManagerObj.GetComponent<StageManager>().mainCamera = fieldCamera;
		stageManagerObj.name = "StageManager";
	}

	//CreateTransitionManager
	private void CreateTransitionManager()
	{
		transitionManagerObj = GameObject.Instantiate(Resources.Load("Common/Prefabs/TransitionManager")) as GameObject;
		transitionManagerObj.transform.parent = gameObject.transform;
		transitionManagerObj.name = "TransitionManager";

		// A zero-length ColorOut with hints shown is started as soon as the transition manager
		// exists.
		TransitionManager.TransitionInfo transition = new TransitionManager.TransitionInfo();
		transition.time = 0.0f;
		transition.isShowHint = true;

		transitionManagerObj.GetComponent<TransitionManager>().ColorOut( transition );
	}

	private void CreateQuickTimeEventManager()
	{
		// The null check means repeated calls create at most one manager, and only for quests
		// where generate reports quick-time events.
		if( generate.IsQuickTimeEvent() == true && quickTimeEventManager == null )
		{
			UnityEngine.Object prefab = Resources.Load("Common/Prefabs/QuickTimeEventManager");
			quickTimeEventManager = (GameObject.Instantiate(prefab) as GameObject).GetComponent<QuickTimeEventManager>();
			quickTimeEventManager.transform.parent = gameObject.transform;
		}
	}
	
	/// <summary>
	/// Fades the chain logo and ends the chain when its 5-second window runs out. Values of zero or
	/// below mean no active chain, so nothing updates.
	/// </summary>
	private void UpdateChain(){
		if( ChainCount <= 0 ){ 
			return;
		}
		
		if( InGameUI == null ){
			return;
		}
		
		if( InGameUI.chainLogo == null ){
			return;
		}
		// Alpha is chainTimer / 5. For example, 2.5 seconds left gives an alpha of 0.5, so the
		// yellow tint fades out over the window.
		InGameUI.chainLogo.SetColor( new Color( 1.0f, 1.0f, 0.0f, chainTimer / 5.0f ), Color.white );
		
		// Counts down with the TimeManager's 3D delta rather than Time.deltaTime.
		chainTimer -= Singleton<TimeManager>.I.DeltaTime3D;
		if( chainTimer <= 0.0f ){
			// -1 marks the chain as over, and the early return above then skips every frame until
			// CountUpChain raises the count above zero.
			ChainCount = -1;
			InGameUI.chainLogo.SetupNumber( ChainCount );
		}
	}
	
	private void UpdateItemIcon(){
		// The gold and soul totals are truncated to int. The item icon shows the combined count of
		// item, card, ornament and weapon ids.
		InGameUI.goldIcon.SetEndValue( (int)result.gold );
		InGameUI.soulIcon.SetEndValue( (int)result.soul );
		InGameUI.itemIcon.SetEndValue( result.itemIds.Count + result.cardIds.Count + result.ornamentIds.Count + result.weaponIds.Count );
	}

	/// <summary>
	/// Shows the monster advice button once advice is ready, and hides it and resets the advice 10
	/// seconds after iconShowLastTime. Co-op play never shows it.
	/// </summary>
	private void UpdateShowMonsterAdvice()
	{
		if( IsCoop() )
		{
			return;
		}

		if( monsterAdvice.IsShowReady() == false )
		{
			return;
		}
		
		if( InGameUI.monsterAdviceButton.activeSelf == false )
		{
			InGameUI.ShowMonsterAdviceButton( true );
		}

		// Uses Time.time, so the 10-second limit follows scaled game time. For example, a last
		// show time of 30 hides the button at 40.
		if( (monsterAdvice.iconShowLastTime + 10.0f) <= Time.time )
		{
			monsterAdvice.Reset();
			InGameUI.ShowMonsterAdviceButton( false );
		}
	}
	
	/// <summary>
	/// Shows at most one queued dialog at a time. It waits while any common dialog is open or one
	/// of its own dialogs is still up, and picture dialogs take priority over text messages.
	/// </summary>
	private void UpdateShowDialog(){
		if( Singleton<UIManager>.I.CommonUI.IsOpenDialog() == true ){
			return;
		}
		
		if( isShowDialogOpened == true || isShowTextureDialogOpened == true ){
			return;
		}
		
		if( showDialogMessages.Count == 0 && showTextureDialogAssetPassList.Count == 0 ){
			return;
		}
		
		//ダイアログを出すまでの待ち
		if( isWaitCharacterMessageDialog == true ){
			if( Singleton<TransitionManager>.IsValid() == true && Singleton<TransitionManager>.I.IsCrossFading == true ){
				return;
			}
			
			if( Singleton<StageManager>.IsValid() == true ){
				StageManagerStatePlaying machine = Singleton<StageManager>.I.StateContext.CurrentState as StageManagerStatePlaying;
				if( machine != null ){
					machine.SetWaitCharacter( false );
				}
				
				Singleton<StageManager>.I.KeepTime();
			}
			
			Singleton<InGameManager>.I.virtualStick.SetVirtualStickDisp( true );
			isWaitCharacterMessageDialog = false;
		}
		
		// Game time is stopped only outside co-op play, and the OK callback below restarts it
		// under the same condition.
		if( IsCoop() == false ){
			Singleton<TimeManager>.I.StopTimeScale();
		}
		
		//画像用ダイアログ
		if( 0 < showTextureDialogAssetPassList.Count ){
			// Hides the stick and its move circle so they aren't drawn over the picture dialog.
			virtualStick.SetVirtualStickDisp( false );
			virtualStick.HideMoveCircleForced();
			InGameUI.DrawRemainingTime(-1, false);
			
			UI_TextureDialog questHelpDialog = UI_Util.CreateUI<UI_TextureDialog>(Singleton<UIManager>.I.SystemGUICamera.transform);
			questHelpDialog.Open(showTextureDialogAssetPassList,
				delegate{
					ClearTextureDialog();
					GameObject.Destroy( questHelpDialog.gameObject );
				}
			);
			
			if( String.IsNullOrEmpty( showTextureDialogTitle ) == false )
			{
				questHelpDialog.SetCaption(showTextureDialogTitle, UI_TextureDialog.CaptionBgType.Default);
			}

			isShowTextureDialogOpened = true;
			
		}else if( 0 < showDialogMessages.Count ){
			// Only the head of the message queue is shown. Its callback removes that message and
			// clears the open flag, so the next message opens on a later frame.
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, showDialogMessages[0],
				delegate( Dialog.Result r ) {
					if( IsCoop() == false ){
						Singleton<TimeManager>.I.ResetTimeScaleFromStop();
					}
					// The count is checked before RemoveAt so that a queue emptied while the
					// dialog was open doesn't throw.
					if( 0 < showDialogMessages.Count ){
						showDialogMessages.RemoveAt( 0 );
					}
					isShowDialogOpened = false;
				},
				false
			);

			isShowDialogOpened = true;
		}
	}

	/// <summary>
	/// Uses the same one-at-a-time queue pattern as UpdateShowDialog, but for event dialogs with
	/// their own queue, flags and OpenDialogEvent.
	/// </summary>
	private void UpdateShowDialogEvent(){
		if( Singleton<UIManager>.I.CommonUI.IsOpenDialogEvent() == true ){
			return;
		}
		
		if( isShowDialogOpenedEvent == true || 0 >= showDialogMessagesEvent.Count ){
			return;
		}
		
		//ダイアログを出すまでの待ち
		if( isWaitCharacterMessageDialogEvent == true ){
			if( Singleton<TransitionManager>.IsValid() == true && Singleton<TransitionManager>.I.IsCrossFading == true ){
				return;
			}
			
			if( Singleton<StageManager>.IsValid() == true ){
				StageManagerStatePlaying machine = Singleton<StageManager>.I.StateContext.CurrentState as StageManagerStatePlaying;
				if( machine != null ){
					machine.SetWaitCharacter( false );
				}
				
				Singleton<StageManager>.I.KeepTime();
			}
			
			Singleton<InGameManager>.I.virtualStick.SetVirtualStickDisp( true );
			isWaitCharacterMessageDialogEvent = false;
		}
		
		// The open flag is set before the dialog opens, so later frames return early until the
		// callback clears it.
		isShowDialogOpenedEvent = true;
		
		// The co-op state is captured once, and the callback reuses it so that time is restarted
		// under the same condition that stopped it.
		bool isCoop = (Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop);
		if( !isCoop )
		{
			Singleton<TimeManager>.I.StopTimeScale();
		}
		
		Singleton<UIManager>.I.CommonUI.OpenDialogEvent(Dialog.Type.OK, showDialogMessagesEvent[0],
			delegate( Dialog.Result r ) {
				if( !isCoop ){
					Singleton<TimeManager>.I.ResetTimeScaleFromStop();
				}
				if( 0 < showDialogMessagesEvent.Count ){
					showDialogMessagesEvent.RemoveAt( 0 );
				}
				isShowDialogOpenedEvent = false;
			}
		);
	}
	
	/// <summary>
	/// Adds one to the chain, redraws the logo, restarts the 5-second window and records a new
	/// maximum in the result. Starting from -1, the first call gives 0, which UpdateChain ignores
	/// until a second call gives 1.
	/// </summary>
	public void CountUpChain(){
		if( InGameUI == null ){
			return;
		}
		
		if( InGameUI.chainLogo == null ){
			return;
		}
		ChainCount ++;
		InGameUI.chainLogo.SetupNumber( ChainCount );
		chainTimer = 5.0f;
		
		if( ChainCount > Singleton<InGameManager>.I.result.MaxChainNum ){
			Singleton<InGameManager>.I.result.MaxChainNum = ChainCount;
		} 
	}

	/// <summary>
	/// For every non-null character, ticks any PartyRegen, PartySPRegen and OrchestraBuff statuses
	/// it holds. A missing status fails the "as" cast and is skipped.
	/// </summary>
	public void UpdateCharacterStatus(){
		foreach ( Character c in Singleton<CharacterManager>.I.characters ){
			if( c != null ){
				CharacterStatusPartyRegen regen = c.GetStatus( Refer.Status.PartyRegen ) as CharacterStatusPartyRegen;
				if( regen != null ){
					regen.UpdatePartyRegen();
				}
				CharacterStatusSpPartyRegen spregen = c.GetStatus( Refer.Status.PartySPRegen ) as CharacterStatusSpPartyRegen;
				if( spregen != null ){
					spregen.UpdatePartyRegen();
				}
				CharacterStatusOrchestraBuff orchestra = c.GetStatus( Refer.Status.OrchestraBuff ) as CharacterStatusOrchestraBuff;
				if( orchestra != null )
				{
					orchestra.UpdateAlways();
				}
			}
		}
	}

	/// <summary>
	/// While RegenRestTime is positive, heals the controlled character once per RegenSpaceTimer of
	/// elapsed 3D time. RegenSpaceTimer must be positive, or the loop never ends.
	/// </summary>
	private void UpdateRegenStatus(){
		if( RegenRestTime > 0.0f ){
			RegenRestTime -= Singleton<TimeManager>.I.DeltaTime3D;
			RegenTimer += Singleton<TimeManager>.I.DeltaTime3D;
			// The while loop applies every interval passed in a long frame. With a spacing of 1, a
			// timer of 0.2 and a delta of 2.1, it heals twice and leaves 0.3.
			while( RegenTimer >= RegenSpaceTimer ){
				if( Singleton<CharacterManager>.I.myChara != null ){
					// If there is no controlled character, the interval is still used up, so those
					// heals are lost rather than saved for later.
					Singleton<CharacterManager>.I.myChara.RegenHeal( RegenHeal, false );
				}
				RegenTimer -= RegenSpaceTimer;
			}
		}
	}

	/// <summary>
	/// Uses the same interval pattern as UpdateRegenStatus for SP. SpRegenSpaceTimer must be
	/// positive, or the loop never ends.
	/// </summary>
	private void UpdateSpRegenStatus() {
		if (SpRegenRestTime > 0.0f) {
			SpRegenRestTime -= Singleton<TimeManager>.I.DeltaTime3D;
			SpRegenTimer += Singleton<TimeManager>.I.DeltaTime3D;
			while (SpRegenTimer >= SpRegenSpaceTimer) {
				if (Singleton<CharacterManager>.I.myChara != null) {
					Singleton<CharacterManager>.I.myChara.SpRegenHeal(SpRegenHeal, false);
				}
				SpRegenTimer -= SpRegenSpaceTimer;
			}
		}
	}

	private void UpdateSubBullet(){
		// Each entry fires at most once per frame. It then waits bulletInfo.Interval before its
		// next shot.
		foreach ( ShootSubBulletInfo info in subBulletInfos ){
			info.waitTime -= Singleton<TimeManager>.I.DeltaTime3D;
			if( info.waitTime <= 0.0f ){
				ShootSubBullet( info );
				info.shootCount ++;
				info.waitTime = info.bulletInfo.Interval;
			}
		}
		// Spent entries are removed after the loop, because removing from the list inside foreach
		// would throw. For example, an entry with a Count of 3 is removed right after its third
		// shot.
		subBulletInfos.RemoveAll( o => o.bulletInfo.Count <= o.shootCount );
	}

	/// <summary>
	/// Counts the rule timer down only while the stage is in its Playing state.
	/// </summary>
	private void UpdateRuleStatus(){
		if( Singleton<StageManager>.IsValid() == false ||
			Singleton<StageManager>.I.StateContext == null ||
			Singleton<StageManager>.I.StateContext.CurrentState == null ||
			( Singleton<StageManager>.I.StateContext.CurrentState is StageManagerStatePlaying) == false )
		{
			return;
		}

		if( RuleRestTime > 0.0f ){
			RuleRestTime -= Singleton<TimeManager>.I.DeltaTime3D;
			
			// OnTimeupRule runs only on the frame the timer crosses zero. After that RuleRestTime
			// is no longer positive, so it isn't called again. It decides whether the rule is
			// removed from all players.
			if( RuleRestTime <= 0.0f && OnTimeupRule() ){
				RemoveRuleForceAllPlayer();
			}
		}
	}

	/// <summary>
	/// Every Playing frame, advances the recast time of each auto-support player. Each
	/// AUTO_SUPPORT_CHECK_INTERVAL, it starts at most one skill.
	/// </summary>
	private void UpdateAutoSupportSkill()
	{
		if( HasAutoSupportPlayers == null )
		{
			return;
		}

		if( Singleton<StageManager>.IsValid() == false ||
			Singleton<StageManager>.I.StateContext == null ||
			Singleton<StageManager>.I.StateContext.CurrentState == null ||
			Singleton<StageManager>.I.StateContext.CurrentState.GetID() != (int)StageManager.State.Playing)
		{
			return;
		}

		for( int i = 0; i < HasAutoSupportPlayers.Count; ++i )
		{
			Player currentPlayer = HasAutoSupportPlayers[i];
			if( currentPlayer != null )
			{
				currentPlayer.AutoSupport.UpdateRecastTime();
			}
		}

		m_autoSupportValidateCheckTimer = m_autoSupportValidateCheckTimer - Singleton<TimeManager>.I.DeltaTime3D;
		// The comparison is strictly below zero, so the check runs on the first frame after the
		// interval is fully used up.
		if( m_autoSupportValidateCheckTimer < 0.0f )
		{
			// The first ready player whose party has no auto-support skill already active starts
			// its skill, and the break stops any other from starting in the same check.
			for( int i = 0; i < HasAutoSupportPlayers.Count; ++i )
			{
				Player currentPlayer = HasAutoSupportPlayers[i];
				if( currentPlayer != null && currentPlayer.AutoSupport.IsEnablePlaySkill() )
				{
					if( IsSamePartyAutoSupportActive(currentPlayer) == false )
					{
						currentPlayer.AutoSupport.StartSkill();
						break;
					}
				}
			}

			m_autoSupportValidateCheckTimer = AUTO_SUPPORT_CHECK_INTERVAL;
		}
	}

	/// <summary>
	/// Reports whether any member of the given player's group, including the player, has an active
	/// auto-support skill.
	/// </summary>
	private bool IsSamePartyAutoSupportActive(Player player)
	{
		// Co-Op
		if( Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop2p )
		{
			if( player.isBuddyMember == true )
			{
				for( int i = 0; i < buddyMembers.Count; ++i )
				{
					Player tmpPlayer = buddyMembers[i];
					if( tmpPlayer.IsAutoSupportSkillActive )
					{
						return true;
					}
				}
			}
			else
			{
				for( int i = 0; i < partyMembers.Count; ++i )
				{
					Player tmpPlayer = partyMembers[i];
					if( tmpPlayer.IsAutoSupportSkillActive )
					{
						return true;
					}
				}
			}
		}
		else	// Solo
		{
			for( int i = 0; i < players.Length; ++i )
			{
				Player tmpPlayer = players[i];
				if( tmpPlayer != null && tmpPlayer.IsAutoSupportSkillActive )
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// ヘルパーモンスターのUpdate処理
	/// </summary>
	void UpdateHelperMonster() {
		// The helper monster controller is updated only when IsHelperMonsterValid is true.
		if( IsHelperMonsterValid ) {
			m_HelperMonsterController.Update();
		}
	}

	public void CreateInGameUI()
	{
		GameObject inGameUIObject = null;
		// Requires the UIManager singleton, because the UI is parented under its UIParent.
		inGameUIObject = GameObject.Instantiate(Resources.Load("UI/Prefabs/UI_InGame")) as GameObject;
		inGameUIObject.transform.parent = Singleton<UIManager>.I.UIParent.transform;
		// Setting transform.parent keeps the world transform, so the scale is reset to one to
		// match the parent.
		inGameUIObject.transform.localScale = Vector3.one;
		// The virtual stick comes from the common UI rather than from the new in-game UI object.
		virtualStick = Singleton<UIManager>.I.CommonUI.GetComponentInChildren<VirtualStick>();
		
		cutin = inGameUIObject.GetComponentInChildren<CutIn>();
		InGameUI = inGameUIObject.GetComponent<UI_InGame>();
		// InGameUI must be assigned before the player infos are set up and positions are reset.
		InGameUI.SetupPlayerInfos();
		InGameUI.ResetPosition();
	}

	/// <summary>
	/// Creates a child object holding the base QuestTypeEventController and stores it in
	/// questTypeEventController.
	/// </summary>
	public void CreateQuestTypeEventListener()
	{
		GameObject eventController = new GameObject( "QuestTypeEventController" );
		eventController.transform.parent = transform;
		questTypeEventController = eventController.AddComponent<QuestTypeEventController>();
	}

	/// <summary>
	/// Adds the controller subclass that GetQuestControllerType maps to the quest type and returns
	/// it. This overload doesn't store it in questTypeEventController.
	/// </summary>
	public QuestTypeEventController CreateQuestTypeEventListener( Refer.QuestGameType type )
	{
		GameObject eventController = new GameObject( "QuestTypeEventController" );
		eventController.transform.parent = transform;

		Type questEventController = QuestTypeEventController.GetQuestControllerType( type );
		if( questEventController != null )
		{
			return eventController.AddComponent( questEventController ) as QuestTypeEventController;
		}

		// When no type is mapped, null is returned, but the empty child GameObject stays in the
		// hierarchy.
		return null;
	}
	
	public void SetupPlayersUI(){
		SetupPlayerSlot();
		// Slots are attached first, and the layout is then arranged around the UI slot of the
		// current character.
		InGameUI.SetupTransforms( InGameUI.GetUISlotNo( CurrentCharacterSlotNo ) );
	}
	
	/// <summary>
	/// Replaces any existing AllPlayableController with a new one and sets up the hand units'
	/// players at the stage start point. Nothing happens outside all-playable mode.
	/// </summary>
	public void CreateAllPlayableMode(){
		List<UnitModel.Param> handUnits = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits;
		
		if( IsAllPlayableMode() == true ){
			if( m_allPlayableController != null ){
				// Destroy is given the component, so only the old controller is removed from this
				// GameObject.
				GameObject.Destroy( m_allPlayableController );
				m_allPlayableController = null;
			}
			
			m_allPlayableController = gameObject.AddComponent<AllPlayableController>();
			
			// Without a valid stage manager, the new controller is left attached but not set up.
			if( Singleton<StageManager>.IsValid() == false ){
				return;
			}
			
			bool isSelectorAdjustment = false;
			Transform appearTransform = Singleton<StageManager>.I.GetStartTransform(out isSelectorAdjustment);
			
			m_allPlayableController.SetupPlayers(handUnits, players, appearTransform);
		}
	}
	
	private void SetupPlayerSlot(){
		// Two-player co-op fills the four slots from partyMembers, with null for empty slots, and
		// the helper slot from the first buddy. Otherwise players[0] to players[3] fill the slots
		// and players[4] goes to the helper slot, so the array needs at least five entries.
		if( Singleton<CoopManager>.I.IsCoop2p == true ){
			for( int index = 0; index < 4; ++index ){
				if( partyMembers.Count > index )
				{
					InGameUI.playerInfos[index].AttachPlayer( partyMembers[index] );
				}
				else
				{
					InGameUI.playerInfos[index].AttachPlayer( null );
				}
			}
			
			if( 0 < buddyMembers.Count ){
				InGameUI.uiInGameHelper.AttachPlayer( buddyMembers[0] );
			}
		}else{
			for( int index = 0; index < 4; ++index ){
				InGameUI.playerInfos[index].AttachPlayer( players[index] );
			}
			InGameUI.uiInGameHelper.AttachPlayer( players[4] );
		}
	}

	/// <summary>
	/// Returns true if any non-null player is still in its appear sequence. AppearPlayer and
	/// AppearSummonPlayer use it to refuse overlapping swaps.
	/// </summary>
	public bool IsPlayersAppearing()
	{
		foreach( Player tmpPlayer in players )
		{
			if( tmpPlayer == null )
			{
				continue;
			}
			
			if( tmpPlayer.IsAppearing )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The current slot's player is the one leaving. OnOptionalAppear is called on the incoming
	/// player only when the leaving one is alive.
	/// </summary>
	private void InnerAppearPlayer(int pushedCharacterSlotNo, InGameManager.AppearPlayerInfo info)
	{
		// 消すメンバー
		Player myChara = players[CurrentCharacterSlotNo];
		if (myChara.IsDead() == false) {
			// 出すメンバー
			Player nextPlayer = players[pushedCharacterSlotNo];
			nextPlayer.OnOptionalAppear();
		}
		
		if( Singleton<StampManager>.IsValid() ){
			Singleton<StampManager>.I.CloseStampByPlayer( myChara );
		}

		// The actual swap runs over several frames in AppearPlayerImpl.
		StartCoroutine( AppearPlayerImpl( pushedCharacterSlotNo, info ) );
	}

	/// <summary>
	/// Ignored while any player is appearing. If a summoned player is out, it is sent back first
	/// and the swap continues in the callback.
	/// </summary>
	public void AppearPlayer(int pushedCharacterSlotNo, InGameManager.AppearPlayerInfo info = null)
	{
		if (IsPlayersAppearing()) {
			return;
		}
		
		if( Singleton<CharacterManager>.I.SummonPlayer != null ){
			ReturnSummonPlayer( Singleton<CharacterManager>.I.SummonPlayer as Player, delegate{
				InnerAppearPlayer(pushedCharacterSlotNo, info);
			});
		}else{
			InnerAppearPlayer(pushedCharacterSlotNo, info);
		}
	}

	/// <summary>
	/// Returns the player in the given slot with no bounds or null check.
	/// </summary>
	public Player GetNextAppearPlayer( int pushedCharacterSlotNo ){
		Player nextPlayer = players[pushedCharacterSlotNo];
		return nextPlayer;
	}

	private IEnumerator AppearPlayerImpl(int pushedCharacterSlotNo, InGameManager.AppearPlayerInfo info) {
		
		// Locks the incoming player's UI slot and marks the player as appearing, which blocks
		// further swaps through IsPlayersAppearing.
		int slotNo = InGameUI.GetUISlotNo(pushedCharacterSlotNo);
		InGameUI.playerInfos[slotNo].IsPlayerChangeable = false;
		Player nextPlayer = GetNextAppearPlayer( pushedCharacterSlotNo );
		nextPlayer.IsAppearing = true;
		nextPlayer.PushVelocity = Vector3.zero;
		
		// 出てくる人間のカードにする
		InGameUI.PlayAppearMyChara( nextPlayer, 0.5f );

		//キャラ交代時の特殊挙動を行うかどうか.
		bool canCharaChangeSpecialBehavior = true;
		// The onCharaChange hook can veto special swap behavior. A false result turns off the
		// baton-touch skill for this swap.
		if( onCharaChange != null )
		{
			canCharaChangeSpecialBehavior = onCharaChange(Singleton<CharacterManager>.I.myChara as Player ,nextPlayer);
		}

		// バトンタッチスキル
		if (canCharaChangeSpecialBehavior == false)
		{
			nextPlayer.IsBatonTouchSkillActive = false;
		}

		// The wait before switching is 0.25 seconds, or 0.5 seconds with the ambient skill color
		// when baton touch is active.
		float waitTime = (!nextPlayer.IsBatonTouchSkillActive) ? 0.25f : 0.50f;
		if( nextPlayer.IsBatonTouchSkillActive && Singleton<StageManager>.IsValid() )
		{
			Singleton<StageManager>.I.ChangeAmbientSkillColor(0.5f);
		}

		yield return new WaitForSeconds( waitTime );
		// The slot number changes only after the wait, so the UI card animation plays first.
		Singleton<InGameManager>.I.CurrentCharacterSlotNo = pushedCharacterSlotNo;

		// 実際にキャラを切り替える
		if( Singleton<CharacterManager>.I.myChara != nextPlayer ) {
			Character oldPlayer = Singleton<CharacterManager>.I.myChara;

			// In all-playable AI mode, the leaving player's place effects are disabled and their
			// screen effects cleared. They are re-enabled on the new player further down.
			if( IsAllPlayableModeAI() ) {
				List<Refer.Status> placeEffectStatuses = CharacterStatusPlaceEffect.DerivationType;
				
				foreach( Refer.Status ruleStatus in placeEffectStatuses ) {
					CharacterStatusPlaceEffect placeEffect = oldPlayer.GetStatus( ruleStatus ) as CharacterStatusPlaceEffect;
					if( null != placeEffect ) {
						placeEffect.CallOnDisable();
						placeEffect.CleanupScreenEffect();
					}
				}
			}

			ClonePlayerStatus( oldPlayer as Player, nextPlayer );
			Singleton<CharacterManager>.I.myChara = nextPlayer;

			// A player that is already active in the scene and isn't auto-supporting finishes the
			// swap at once, without the arrival motion.
			if( nextPlayer.gameObject.activeInHierarchy && nextPlayer.IsAutoSupportSkillActive != true ) {
				nextPlayer.OnCompleteCharaChangeApper( oldPlayer, true, true );	// アクティブの時は普通に モーションうんぬんは入れない
			} else {
				if( nextPlayer.IsAutoSupportSkillActive == true )
				{
					// An auto-supporting player has its skill stopped and is set to idle before it
					// takes control.
					nextPlayer.AutoSupport.IsSkillActive = false;
					nextPlayer.Idle();
				}
				
				if( IsAllPlayableMode() == true && m_allPlayableController != null ){
					m_allPlayableController.StartAppearPlayer(nextPlayer);
				}else{
					// The player is placed at the point the leaving player provides for the next
					// arrival, unless the all-playable controller handles the appearance.
					nextPlayer.myTransform.position = oldPlayer.GetNextPlayerAppearPosition();	// まず交代してきた時の位置に置く
				}

				nextPlayer.gameObject.SetActive( true );
				// The AI controller component is destroyed because the player is now directly
				// controlled.
				GameObject.Destroy( nextPlayer.controller );
				nextPlayer.animation.Stop( nextPlayer.unit.GetChangeReturnMotion( nextPlayer.CurrentWeaponSubType, CardModel.Param.JobStyleScene.InGame ) );
				// A dead arrival completes at once and plays its death motion. A baton-touch
				// arrival completes at once with no special behavior. All others complete only
				// when the appear action ends.
				if( nextPlayer.IsDead() ) {
					nextPlayer.OnCompleteCharaChangeApper( oldPlayer, false, false );
					nextPlayer.PlayMotionDie();
				}else if (nextPlayer.IsBatonTouchSkillActive) {
					nextPlayer.OnCompleteCharaChangeApper( oldPlayer, false, false );
				}else{
					// キャラ交代してきた時の動作が終わったら終了する
					CharacterStateAction state = nextPlayer.PlayActionPath( nextPlayer.unit.GetChangeAppearActionName( nextPlayer.CurrentWeaponSubType, CardModel.Param.JobStyleScene.InGame ), Character.ActingActionMode.Normal, false );
					state.onCompleteAction = delegate () { nextPlayer.OnCompleteCharaChangeApper( oldPlayer, true, canCharaChangeSpecialBehavior ); };
					state.ApplyFirstMotion();
				}
			}
		} else {
			// When the chosen player is already in control, it is activated and completed with no
			// previous player.
			nextPlayer.gameObject.SetActive( true );
			GameObject.Destroy( nextPlayer.controller );
			nextPlayer.OnCompleteCharaChangeApper( null, true, true );
		}

		Player curPlayer = Singleton<CharacterManager>.I.myChara as Player;
		if( curPlayer != null )
		{
			// Optional info can grant a no-damage period to the player now in control.
			if( info != null && info.IsNoDamage)
			{
				curPlayer.SetNoDamage(info.NoDamageTimer);
			}

			//	すべてプレイアブル状態のプレーヤー処理
			if( IsAllPlayableModeAI() == true ) {
				// Every other AI-controlled friend is pointed at the new player as its leader.
				for( int cnt = 0; cnt < friends.Count; ++cnt )
				{
					Player friendPlayer = friends[cnt] as Player;
					if( friendPlayer != null && friendPlayer != curPlayer && friendPlayer.controller != null )
					{
						friendPlayer.controller.SetLeaderCharacter( curPlayer );
					}
				}


				List<Refer.Status> placeEffectStatuses = CharacterStatusPlaceEffect.DerivationType;
				
				foreach( Refer.Status ruleStatus in placeEffectStatuses ) {
					CharacterStatusPlaceEffect placeEffect = curPlayer.GetStatus( ruleStatus ) as CharacterStatusPlaceEffect;
					if( null != placeEffect ) {
						placeEffect.CallOnEnable();
					}
				}
			}
			
			//	ヘルパーモンスター
			if( IsHelperMonsterValid )
			{
				m_HelperMonsterController.OnChangeCurrentOperatedPlayer(curPlayer);
			}
			
			// OnAppear runs last, after the leader, place effect and helper monster updates.
			curPlayer.OnAppear();
		}
	}

	private void ClonePlayerStatus(Player player, Player nextPlayer) {
		// If either player is null, nothing is transferred.
		if (player == null || nextPlayer == null) {
			return;
		}

		// IgnoreAttackはクローンしない
		if( CanReturn() ){
			// Only when CanReturn() is true is the leaving player's IgnoreAttack effect handed to
			// the next player through ChangeCharacter.
			player.GetAttackEffect(Refer.Status.IgnoreAttack).ChangeCharacter( nextPlayer );
		}
	}
	
	public void ChangeSummonHelperMonsterEnable() {
		// This and the helper monster wrappers below forward to the controller only when
		// IsHelperMonsterValid is true.
		if( IsHelperMonsterValid ) {
			m_HelperMonsterController.ChangeSummonMonsterEnable();
		}
	}
	
	//	SummonHelperMonster
	public void SummonHelperMonster() {
		//	ヘルパーモンスターがあるか？
		if( IsHelperMonsterValid && Singleton<CharacterManager>.IsValid() ) {
			// Summons for the controlled character, and also requires a valid CharacterManager.
			m_HelperMonsterController.Summon(Singleton<CharacterManager>.I.myChara);
		}
	}

	public void SummonHelperMonsterOnQuestStart( Character owner ) {
		// Owners whose GameObject is inactive get no helper monster at quest start.
		if( owner.gameObject.activeSelf && IsHelperMonsterValid ) {
			m_HelperMonsterController.Summon(owner);
		}
	}
	
	//	ResetHelperMonster
	public void ResetHelperMonster() {
		//	ヘルパーモンスターがあるか？
		if( IsHelperMonsterValid ) {
			m_HelperMonsterController.ResetHelperMonster();
		}
	}
	
	public void ResetHelperMonsterPosition() {
		//	ヘルパーモンスターがあるか？
		if( IsHelperMonsterValid ) {
			m_HelperMonsterController.ResetHelperMonsterPosition();
		}
	}

	/// <summary>
	/// Summons a slot's player alongside the current one. It is refused while any player is
	/// appearing, when the slot is empty, or when that player is dead, and any summon already out
	/// is returned first.
	/// </summary>
	public void AppearSummonPlayer(int pushedCharacterSlotNo) {

		if (IsPlayersAppearing()) {
			return;
		}

		// 出てくるメンバー
		Player nextPlayer = GetNextAppearPlayer( pushedCharacterSlotNo );

		// プレイヤーがいないのでボツ
		if( nextPlayer == null ) {
			return;
		}

		// 死んでる人間は出てこない
		if( nextPlayer.IsDead() ) {
			return;
		}

		if( Singleton<CharacterManager>.I.SummonPlayer != null ){
			ReturnSummonPlayer( Singleton<CharacterManager>.I.SummonPlayer as Player, delegate{
				StartCoroutine( AppearSummonPlayerImpl( pushedCharacterSlotNo ) );
			});
		}else{
			StartCoroutine( AppearSummonPlayerImpl( pushedCharacterSlotNo ) );
		}
	}
	
	//召喚位置を設定する.
	public static void SetupSummonCharaTransform( Character owner , Character chara , Vector3 popPosition , Quaternion popRotation , bool isCheckValidPosition = true )
	{
		//台に乗っていたらその上に出す.
		if( owner.CurrentMoveFloor != null )
		{
			// On a moving floor, the character is placed at the floor's x and z with the owner's
			// height, and popPosition is ignored. For example, a floor at (3, 0, 5) and an owner
			// at height 2 give (3, 2, 5).
			Vector3 floorWorldPos = owner.CurrentMoveFloor.myTransform.position;
			chara.myTransform.position = new Vector3( floorWorldPos.x , owner.myTransform.position.y , floorWorldPos.z );
			chara.myTransform.rotation = popRotation;
			// TargetRotate is set to the same rotation so the character doesn't turn away from it
			// afterwards.
			chara.TargetRotate = popRotation;

		}
		else
		{
			//出現位置に何かいたら出さない座標を出す
			if( isCheckValidPosition == true ){
				// The spawn point is adjusted using the owner's position and the character's
				// controller radius, so the character doesn't appear on top of something.
				popPosition = GetValidSummonPopPosition( owner.myTransform.position , chara.characterController.radius , popPosition );
			}

			chara.myTransform.position = popPosition;
			chara.myTransform.rotation = popRotation;
			chara.TargetRotate = popRotation;
		}


	}
}
