/*
 * Spawns the party characters for a stage and runs the stage timer display and the message
 * dialogs. PopAsyncPlayers chooses the four-player coop, two-player coop, all-playable-AI or
 * single-player routine by mode. Each routine fills the shared friends list and the slot-indexed
 * players array, yielding one frame per character, then runs PopSummonsCharacter to add summons, a
 * helper monster and friendship characters. The dialog methods set isWaitCharacterMessageDialog
 * while a dialog holds the game, and DrawRemainingTime checks that flag so the timer is not
 * redrawn underneath the dialog.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class InGameManager : Singleton<InGameManager>
{
	/// <summary>
	/// Picks one timer display by quest mode. The first matching check wins, in this order:
	/// time-attack or boss, tower, racing, infinite, event tower, and otherwise the plain timer.
	/// </summary>
	public void DrawRemainingTime(float nowTime,float remainingTime)
	{
		//ダイアログ表示中は何もしない
		if( isWaitCharacterMessageDialog )
		{
			return ;
		}


		float	ret = 0.0f;
		// A negative nowTime leaves ret at 0. Otherwise remainingTime 300 and nowTime 120 give ret
		// 180.
		if( nowTime >= 0.0f )		ret = remainingTime - nowTime;//time;
		// In each timed mode a finished mission falls back to the plain timer call with true as
		// its second argument, instead of the mode-specific display.
		if( IsTimeAttack || IsMonthlyBoss || IsMonthlySeriesBoss || HasHpGauge ){
			if( InGameManager.I.IsMissionFinished() ){
				InGameUI.DrawRemainingTime( ret , true );
			}else{
				// Monthly boss, series boss and HP-gauge quests all use the "MonthlyBoss" label,
				// so only a pure time attack gets "TimeAttack".
				string	timeType = IsMonthlyBoss || IsMonthlySeriesBoss || HasHpGauge ? "MonthlyBoss" : "TimeAttack";
				InGameUI.DrawRemainingTime_TimeAttack( ret , timeType );
			}
		}else if( IsTowerAttack || IsTowerTimeAttack ){
			if( InGameManager.I.IsMissionFinished() ){
				InGameUI.DrawRemainingTime( ret , true );
			}else{
				int	level = TowerAttackFloorLevel;
				InGameUI.DrawRemaining_TowerAttack( ret , level );
			}
		}else if( IsRacing ){
			if( InGameManager.I.IsMissionFinished() ){
				InGameUI.DrawRemainingTime( ret , true );
			}else{
				int	laps = RacingLap;
				InGameUI.DrawRemaining_Racing( ret , laps );
			}
		}else if( IsInfinite){
			if( InGameManager.I.IsMissionFinished() ){
				InGameUI.Draw_InfiniteDungeon( GetCurrentStageData().data.dFloor.txt);
			}else{
				// A zero or negative remaining time is sent as -1, the same value the dialog code
				// sends when it blanks the timer.
				if( ret <= 0.0f ){
					InGameUI.DrawRemainingTime( -1.0f , false );
				}else{
					InGameUI.DrawRemainingTime( ret , false );
				}
				InGameUI.Draw_InfiniteDungeon( GetCurrentStageData().data.dFloor.txt );
			}
		}else if( IsEventTower ){
			// Unlike the infinite mode, the event tower draws the floor text first and ignores
			// IsMissionFinished.
			InGameUI.Draw_InfiniteDungeon( GetCurrentStageData().data.dFloor.txt);
			if( ret <= 0.0f ){
				InGameUI.DrawRemainingTime( -1.0f , false );
			}else{
				InGameUI.DrawRemainingTime( ret , false );
			}
		}else{
			InGameUI.DrawRemainingTime( ret , false );
		}
	}
	
	/// <summary>
	/// Checks no mode flags at all: while the mission runs it always draws the boss-style timer
	/// with the "MonthlyBoss" label.
	/// </summary>
	public	void DrawRemainingTimeAttack(float nowTime,float remainingTime)
	{
		//ダイアログ表示中は何もしない
		if( isWaitCharacterMessageDialog )
		{
			return ;
		}

		float	ret = 0.0f;
		if( nowTime >= 0.0f )		ret = remainingTime - nowTime;//time;
		if( InGameManager.I.IsMissionFinished() ){
			InGameUI.DrawRemainingTime( ret , true );
		}else{
			InGameUI.DrawRemainingTime_TimeAttack( ret , "MonthlyBoss" );
		}
	}

	/// <summary>
	/// Spawns the locally controlled character, stores it in CharacterManager.myChara, and hands
	/// the shared virtual stick to its UserController. Later code here reads myChara as the leader
	/// for the AI characters.
	/// </summary>
	Character PopUserPlayer(UnitModel.Param unit, Transform startTransform, bool isTouchWarpBox)
	{
		Vector3 pos = startTransform.position;
		Quaternion rot = startTransform.rotation;
		
		// タッチしたワープボックスからキャラを出す時は180度回転して出す
		if (isTouchWarpBox) 
		{
			// Shifts the spawn point backwards by the box's z scale plus 0.42. For example, a z
			// scale of 1 puts the character 1.42 units behind the box, then it is turned 180
			// degrees to face away from it.
			pos += (-startTransform.forward).normalized * (startTransform.localScale.z + 0.42f);
			rot *= Quaternion.Euler(0f, 180f, 0f);
		}
		
		Singleton<CharacterManager>.I.myChara = Singleton<CharacterManager>.I.PopUserPlayer<UserController>(unit, pos, rot);
		UserController user_ctrl = Singleton<CharacterManager>.I.myChara.controller as UserController;
		user_ctrl.virtualStick = InGameManager.I.virtualStick;
		if (Singleton<CoopManager>.I.IsCoop) 
		{
			// In coop the local character is marked ORIGINAL, and its emitter sends its position
			// every 3 seconds.
			Singleton<CharacterManager>.I.myChara.CoopMode = StageObject.CoopModeType.ORIGINAL;
			var comp = Singleton<CharacterManager>.I.myChara.gameObject.AddComponent<SyncPositionEventEmitter>();
			comp.EmissionInterval = 3.0f;
		}
		return Singleton<CharacterManager>.I.myChara;

	}

	/// <summary>
	/// A remote player gets a NetworkController, a new player state context and an idle pose, and
	/// is set to PUPPET coop mode.
	/// </summary>
	Character PopNetworkPlayer(UnitModel.Param unit, Transform startTransform)
	{
		Vector3 pos = startTransform.position;
		Quaternion rot = startTransform.rotation;
		
		Character chara = Singleton<CharacterManager>.I.PopUserPlayer<NetworkController>(unit, pos, rot);
		
		chara.StateContext = new StateContext<Player>();
		chara.Idle(false);
		chara.CoopMode = StageObject.CoopModeType.PUPPET;
		return chara;
	}

	/// <summary>
	/// Spawns a bare AI character; every caller attaches or configures the controller afterwards.
	/// </summary>
	Character PopAIPlayer(UnitModel.Param unit, Transform startTransform)
	{
		Vector3 pos = startTransform.position;
		Quaternion rot = startTransform.rotation;
		
		Character chara = Singleton<CharacterManager>.I.PopAIPlayer(unit, pos, rot);
		
		return chara;
	}
	
	/// <summary>
	/// A reserve party member is spawned like an AI character but marked ORIGINAL with a 3-second
	/// position emitter, the same way PopUserPlayer treats the local character in coop.
	/// </summary>
	Character PopReservePlayer(UnitModel.Param unit, Transform startTransform)
	{
		Vector3 pos = startTransform.position;
		Quaternion rot = startTransform.rotation;
		
		Character chara = Singleton<CharacterManager>.I.PopAIPlayer(unit, pos, rot);
		chara.CoopMode = StageObject.CoopModeType.ORIGINAL;
		
		var comp = chara.gameObject.AddComponent<SyncPositionEventEmitter>();
		comp.EmissionInterval = 3.0f;
		
		return chara;
	}

	/// <summary>
	/// プレイヤーを展開する（非同期生成）
	/// </summary>
	public IEnumerator PopAsyncPlayers(Transform startTransform, bool isTouchWarpBox)
	{
		// Coop4 is checked before Coop2p, and the all-playable-AI routine runs only when neither
		// coop mode applies.
		if (Singleton<CoopManager>.I.IsCoop4)
		{
			yield return StartCoroutine(PopCoop4Players(startTransform, isTouchWarpBox));
		}
		else if (Singleton<CoopManager>.I.IsCoop2p)
		{
			yield return StartCoroutine(PopCoop2pPlayers(startTransform, isTouchWarpBox));
		}
		else if (IsAllPlayableModeAI())
		{
			yield return StartCoroutine(PopAllPlayablePlayers(startTransform, isTouchWarpBox));
		}
		else
		{
			yield return StartCoroutine(PopSinglePlayers(startTransform, isTouchWarpBox));
		}
		
		// プレイヤーリスト情報をキャラクターコントローラに受け渡す
		foreach (var friend in friends)
		{
			// This runs after spawning has finished, so each controller receives the full list,
			// including the summons and friendship characters added by PopSummonsCharacter.
			if (friend.GetComponent<ControllerBase>() != null)
			{
				friend.GetComponent<ControllerBase>().SetFriends(friends);
			}
		}
		
		foreach (var friend in friends)
		{
			// Each call appends to playerDatas without clearing it first.
			playerDatas.Add(friend.baseData);
		}
		
		if (QuestPlayingDataCtrl != null)
		{
			QuestPlayingDataCtrl.SetupPlayers(players);
		}
	}

	/// <summary>
	/// Always uses the single-player routine, and only passes the friends list on. It adds nothing
	/// to playerDatas and does not touch QuestPlayingDataCtrl.
	/// </summary>
	public IEnumerator PopAsyncPlayableAIPlayers(Transform startTransform, bool isTouchWarpBox)
	{
		yield return StartCoroutine(PopSinglePlayers(startTransform, isTouchWarpBox));
		
		// プレイヤーリスト情報をキャラクターコントローラに受け渡す
		foreach (var friend in friends)
		{
			if (friend.GetComponent<ControllerBase>() != null)
			{
				friend.GetComponent<ControllerBase>().SetFriends(friends);
			}
		}
	}

	/// <summary>
	/// Spawns one character per APPLIED slot out of four, and the players index equals the room
	/// slot index, so slots that are not applied leave null entries.
	/// </summary>
	IEnumerator PopCoop4Players(Transform defaultStartTransform, bool isTouchWarpBox)
	{
		Character p = null;
		var myAccessId = Singleton<CoopManager>.I.GetLocalAccessId();
		
		var initialPositions = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.initPos;
		
		var aiPlayerList = new List<Character>();
		
		for (int index = 0; index < 4; index++)
		{
			if (Singleton<CoopManager>.I.SlotList[index].status != RoomModel.SlotInfo.Status.APPLIED)
			{
				continue;
			}
			
			// Transform is a reference type, so startTransform is the same object as
			// defaultStartTransform. Setting its position or rotation moves the caller's
			// transform, and later slots without an initPos entry start from the last value
			// written.
			Transform startTransform = defaultStartTransform;
			
			var isApplyOffset = true;
			
			// Slot 0 always starts at the default transform. Other slots take the initPos entry
			// whose slotIndex matches, and when one is found the side-by-side offset is skipped.
			if (initialPositions != null && index != 0)
			{
				var ret = initialPositions.Find(pos => pos.slotIndex == index);
				if (ret != null)
				{
					startTransform.position = ret.StartPosition;
					startTransform.rotation = Quaternion.Euler(new Vector3(0f, ret.rotateY, 0f));
					isApplyOffset = false;
				}
			}
			
			var info = Singleton<CoopManager>.I.SlotList[index].clientInfo;
			
			var unit = info.UnitParam;
			var town = GetTownParam(info.userId);
			unit.UserTownParam = town;
			unit.UserExtraParams = GetExtraParams(info.userId);
			
			// The local client becomes the user player and its ueId is recorded in the result. A
			// remote client that is still present becomes a network puppet, and one with LEAVE
			// status becomes a standalone AI.
			if (info.accessId == myAccessId)
			{
				p = PopUserPlayer(unit, startTransform, isTouchWarpBox);	
				result.partyUeIds.Add(unit.ueId);
			}
			else
			{
				if (info.status != CoopManager.ClientStatus.LEAVE)
				{
					p = PopNetworkPlayer(unit, startTransform);	
				}
				else
				{
					p = PopAIPlayer(unit, startTransform);
					// The AI behaviour is chosen from the equipped weapon type. The AI is
					// collected so it can be given a leader after all characters exist.
					var ai = p.gameObject.AddComponent<FriendAIController>();
					ai.SetupAIController(p.EquipWeapon.type , 0);
					p.controller = ai;
					p.CoopMode = StageObject.CoopModeType.STANDALONE;
					
					aiPlayerList.Add(p);
				}
			}
			friends.Add(p);
			// Adds a 1-based slot suffix to the name, so slot 2 becomes name plus "3".
			p.name += (index + 1).ToString();
			players[index] = p as Player;
			players[index].PlayerSlotNo = index;
			players[index].SetupName(info.userName);
			
			if (isApplyOffset)
			{
				// Cyclopsを中心にして生成位置を横に並ぶようにオフセット
				players[index].transform.position += startTransform.rotation * coopPlayerPopOffsets[index];
			}
			
			// Waits one frame per character so that spawning is spread over several frames.
			yield return null;
		}
		
		// Leaders are assigned after the loop, because myChara is only set once PopUserPlayer has
		// run for the local slot.
		yield return StartCoroutine(PopSummonsCharacter());
		
		// PC-AIのリーダーにCyclopsを設定
		foreach (var aiPlayer in aiPlayerList)
		{
			var ai = aiPlayer.gameObject.GetComponent<FriendAIController>();
			ai.SetLeaderCharacter(Singleton<CharacterManager>.I.myChara);
		}
	}
	
	/// <summary>
	/// Each APPLIED slot brings up to four hand units, and players and PlayerSlotNo use a running
	/// index rather than the room slot. For example, if slot 0 has four units they fill 0–3, and
	/// the next applied slot starts at 4.
	/// </summary>
	IEnumerator PopCoop2pPlayers(Transform defaultStartTransform, bool isTouchWarpBox)
	{
		Character p = null;
		var myAccessId = Singleton<CoopManager>.I.GetLocalAccessId();
		
		// 座標指定情報
		var initialPositions = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.initPos;

		// PC-AI用リスト
		var aiPlayerList = new List<Character>();

		int index = 0;
		for (int i = 0; i < 4; i++) 
		{
			if (Singleton<CoopManager>.I.SlotList[i].status != RoomModel.SlotInfo.Status.APPLIED)
			{
				continue;
			}
			
			Transform startTransform = defaultStartTransform;
			
			var isApplyOffset = true;
			
			// Uses the same initPos rule as the four-player routine, but Rotate adds rotateY to
			// the current rotation instead of replacing it. On the shared transform these turns
			// add up across slots.
			if (initialPositions != null && i != 0)
			{
				var ret = initialPositions.Find(pos => pos.slotIndex == i);
				if (ret != null)
				{
					startTransform.position = ret.StartPosition;
					startTransform.Rotate(Vector3.up * ret.rotateY);
					isApplyOffset = false;
				}
			}
			
			var info = Singleton<CoopManager>.I.SlotList[i].clientInfo;
			
			var town = GetTownParam(info.userId);
			var extra = GetExtraParams(info.userId);
			// Every slot other than 0 uses the second offset, and all units of that client share
			// it.
			var isHelperPosition = i > 0;

			var handUnits = info.UnitParams;
			for (int j = 0; j < handUnits.Length; j++)
			{
				if (j == 4) break;
				var unit = handUnits[j];
				unit.UserTownParam = town;
				unit.UserExtraParams = extra;

				if (info.accessId == myAccessId)
				{
					// The local client's first unit becomes the controllable character and sets
					// CurrentCharacterSlotNo to its running index. Its other units are reserve
					// characters that start hidden.
					if (j == 0)
					{
						p = PopUserPlayer(unit, startTransform, isTouchWarpBox);
						CurrentCharacterSlotNo = index;
					}
					else
					{
						p = PopReservePlayer(unit, startTransform);
						p.gameObject.SetActive(false);	
					}
					partyMembers.Add(p as Player);
					result.partyUeIds.Add(unit.ueId);
				}
				else
				{
					if (info.status != CoopManager.ClientStatus.LEAVE)
					{
						p = PopNetworkPlayer(unit, startTransform);
					}
					else
					{
						p = PopAIPlayer(unit, startTransform);
						var ai = p.gameObject.AddComponent<FriendAIController>();
						ai.SetupAIController(p.EquipWeapon.type , 0);
						p.controller = ai;
						p.CoopMode = StageObject.CoopModeType.STANDALONE;
						
						aiPlayerList.Add(p);
					}
					// For a remote client only the first unit stays active, and its running index
					// is stored as buddyPlayerSlotNo. Every remote unit is flagged as a buddy
					// member.
					bool isLeader = j == 0;
					p.gameObject.SetActive(isLeader);
					if (isLeader)
						Singleton<CoopManager>.I.buddyPlayerSlotNo = index;

					p.isBuddyMember = true;
					buddyMembers.Add(p as Player);
				}
				
				friends.Add(p);
				players[index] = p as Player;
				p.name += (index + 1).ToString();
				players[index].PlayerSlotNo = index;
				players[index].SetupName(info.userName);
				
				if (isApplyOffset)
				{
					// Index 0 is the offset for slot 0 and index 1 is the offset for every helper
					// slot.
					int idx = isHelperPosition ? 1 : 0;
					p.transform.position += startTransform.rotation * coop2pPlayerPopOffsets[idx];
				}

				index++;
				// The inner yield spaces out units within one slot; the outer yield adds one more
				// frame after each slot.
				yield return null;
			}
			yield return null;
		}
		
		yield return StartCoroutine(PopSummonsCharacter());
		
		// PC-AIのリーダーにCyclopsを設定
		foreach (var aiPlayer in aiPlayerList)
		{
			var ai = aiPlayer.gameObject.GetComponent<FriendAIController>();
			// Left-player AIs follow the first entry of partyMembers, which this loop fills with
			// the local client's units, active unit first.
			ai.SetLeaderCharacter(partyMembers[0]);
		}
	}

	/// <summary>
	/// Spawns up to four hand units from the current deck, plus helpers from slot 4 upward. The
	/// unit at CurrentCharacterSlotNo becomes the user; the others are AI characters without a
	/// controller attached here.
	/// </summary>
	IEnumerator PopSinglePlayers(Transform startTransform, bool isTouchWarpBox)
	{
		var extra = GetExtraParams();
		Character p = null;
		var handUnits = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits;
		for (int i = 0; i < handUnits.Count; i++)
		{
			if (i == 4) break;
			var unit = handUnits[i];
			unit.UserExtraParams = extra;
			if (i == CurrentCharacterSlotNo)
			{
				p = PopUserPlayer(unit, startTransform, isTouchWarpBox);
			}
			else
			{
				p = PopAIPlayer(unit, startTransform);
			}
			friends.Add(p);
			players[i] = (Player)p;
			p.name += (i + 1).ToString();
			players[i].PlayerSlotNo = i;
			yield return null;
		}
		
		// Clears the first five helper entries so that helpers from an earlier spawn are not
		// checked later by CheckHelper.
		Array.Clear(Singleton<CharacterManager>.I.helpers, 0, 5);
		Character helper = null;
		
		// 応援アイルー設定　全員
		if (IsAllNpcMode())
		{
			// Valid helpers take slots 4, 5, 6 in turn, each placed 0.8 units out along the 130,
			// 230 or 170 degree direction. Invalid entries are skipped without using up a slot.
			int helpcount = 0;
			var startEuler = new Quaternion[] {
				Quaternion.Euler(0f, 130f, 0f),
					Quaternion.Euler(0f, 230f, 0f),
					Quaternion.Euler(0f, 170f, 0f)
			};
			foreach (var info in Singleton<GlobalDataManager>.I.m_HelperInfos)
			{
				UnitModel.Param unit = info.Unit;
				if (unit != null && unit.IsValid())
				{
					unit.UserExtraParams = extra;
					helper = SetupHelperUnit(unit, startTransform, startEuler[helpcount], 0.8f);
					
					friends.Add(helper);
					players[4 + helpcount] = helper as Player;
					helper.name += "Helper" + (helpcount + 1).ToString();
					players[4 + helpcount].PlayerSlotNo = 4 + helpcount;
					Singleton<CharacterManager>.I.helpers[helpcount] = helper;
					
					var name = info.userInfo.GetMaskedName();
					players[4 + helpcount].SetupName(name);
					
					helpcount++;
					yield return null;
				}
			}
		}
		else
		{
			// With one helper, it takes slot 4 at the 130 degree direction, 0.6 units out, and is
			// registered as helpers[0].
			var unit = Singleton<GlobalDataManager>.I.m_Helper;
			if (unit != null && unit.IsValid()) 
			{
				unit.UserExtraParams = extra;
				helper = SetupHelperUnit(unit, startTransform, Quaternion.Euler(0f, 130f, 0f), 0.6f);

				friends.Add(helper);
				players[4] = helper as Player;
				helper.name += "Helper";
				players[4].PlayerSlotNo = 4;
				Singleton<CharacterManager>.I.helpers[0] = helper;
				
				// 応援アイルー設定　単独
				var name = Singleton<GlobalDataManager>.I.m_HelperInfo == null ? string.Empty : Singleton<GlobalDataManager>.I.m_HelperInfo.userInfo.GetMaskedName();
				// The name is left empty when there is no helper info.
				players[4].SetupName(name);

				yield return null;
			}
		}

		yield return StartCoroutine(PopSummonsCharacter());
		
		foreach (var friend in friends)
		{
			// Hides every friend except the user character and the registered helpers, including
			// the AI deck members. Hidden characters stay in friends and players.
			if (Singleton<CharacterManager>.I.myChara != friend && !Singleton<CharacterManager>.I.CheckHelper(friend))
			{
				friend.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Every hand unit is playable: the non-user units get a playable AI controller led by myChara,
	/// and every spawned unit, the user included, is flagged IsPlayableAI.
	/// </summary>
	IEnumerator PopAllPlayablePlayers(Transform startTransform, bool isTouchWarpBox)
	{
		Character p = null;
		var handUnits = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits;
		
		var startEuler = new Quaternion[] {
			Quaternion.Euler(0f, 130f, 0f),
			Quaternion.Euler(0f, 230f, 0f),
			Quaternion.Euler(0f, 170f, 0f)
		};
		
		int aiCount = 0;
		for (int i = 0; i < handUnits.Count; i++)
		{
			if (i == 4) break;
			
			// An initPos entry for slot i rewrites the shared start transform, so slots without an
			// entry start from the last position written.
			var initialPositions = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.initPos;
			var ret = initialPositions != null ? initialPositions.Find(pos => pos.slotIndex == i) : null;
			if (ret != null)
			{
				startTransform.position = ret.StartPosition;
				startTransform.rotation = Quaternion.Euler(new Vector3(0f, ret.rotateY, 0f));
			}
			
			var unit = handUnits[i];
			unit.UserExtraParams = GetExtraParams();
			if (i == CurrentCharacterSlotNo)
			{
				p = PopUserPlayer(unit, startTransform, isTouchWarpBox);	
			}
			else
			{
				p = PopAIPlayer(unit, startTransform);
				
				// Without an initPos entry, the AIs are placed 1.5 units out in the preset
				// directions. aiCount only counts AIs, so with the user in slot 0 the AIs in slots
				// 1, 2 and 3 take 130, 230 and 170 degrees.
				if (ret == null)
				{
					p.myTransform.position = startTransform.transform.position
						+ startTransform.rotation * startEuler[aiCount] * Vector3.forward * 1.5f;
				}
				
				SetupPlayableAIPlayer(p, Singleton<CharacterManager>.I.myChara);
					
				Player player = p as Player;
				if (player != null)
				{
					// Sets the idle motion with no cross-fade, so there is no blend from the spawn
					// pose.
					player.PlayMotionIdleNonCrossFade();
				}
				aiCount++;
			}
			p.IsPlayableAI = true;
			friends.Add(p);
			players[i] = p as Player;
			p.name += (i + 1).ToString();
			players[i].PlayerSlotNo = i;
			yield return null;
		}
		
		yield return StartCoroutine(PopSummonsCharacter());
	}
	
	// <summary>
	// フィールドに牛を召喚する
	// </summary>
	IEnumerator PopSummonsCharacter() 
	{
		// Each filled slot whose player yields summon enemy data spawns a summon tied to that
		// player. The summon is hidden only after one frame has passed.
		foreach (var tmp in players) 
		{
			if (tmp == null) continue;
			
			var enemy = tmp.CreateSummonsMonsterEnemyData();
			if (enemy == null) continue;

			var sm = Singleton<CharacterManager>.I.PopSummonsMonster(tmp, enemy, false);
			friends.Add(sm);

			yield return null;
			sm.gameObject.SetActive(false);
		}
		
		// In a monster-helper quest, the helper monster is spawned with no owner and true as its
		// last argument, then handed to a new HelperMonsterController.
		if (Singleton<GlobalDataManager>.I.m_CurrentQuest != null && Singleton<GlobalDataManager>.I.m_CurrentQuest.IsMonsterHelperQuest)
		{
			var enemy = Singleton<GlobalDataManager>.I.m_HelperMonsterInfo;
			if (enemy != null)
			{
				var sm = Singleton<CharacterManager>.I.PopSummonsMonster(null, enemy.CreateEnemy(), true);
				friends.Add(sm);
				
				yield return null;
				sm.gameObject.SetActive(false);
				
				m_HelperMonsterController = new HelperMonsterController();
				m_HelperMonsterController.Setup(sm, enemy);
			}
		}

		// フレンドシッププレイヤー
		foreach (var tmp in players)
		{
			// Every slot, null ones included, is passed to PopFriendshipPlayer. Only non-null
			// results are added, and they start hidden.
			var fc = Singleton<CharacterManager>.I.PopFriendshipPlayer(tmp);
			if (fc != null)
			{
				friends.Add(fc);
				fc.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Rotates the start facing by startEuler, then moves forward by the given distance. For
	/// example, 130 degrees and 0.8 put the helper 0.8 units along a direction turned 130 degrees
	/// from the start facing. A stage event containing "EscortHelper" switches the helper to escort
	/// behaviour.
	/// </summary>
	Character SetupHelperUnit(UnitModel.Param unit, Transform startTransform, Quaternion startEuler, float forward)
	{
		var helper = PopAIPlayer(unit, startTransform);
		
		helper.myTransform.position = startTransform.transform.position
			+ startTransform.rotation * startEuler * Vector3.forward * forward;
		
		var ai = helper.gameObject.AddComponent<FriendAIController>();
		ai.SetLeaderCharacter(Singleton<CharacterManager>.I.myChara);
		
		string stageEvent = Singleton<StageManager>.I.CurrentStage.data.ev;
		if (stageEvent != null && stageEvent.Contains("EscortHelper"))
		{
			ai.SetupEscortHelperAIController();
		}
		else
		{
			ai.SetupAIController(helper.EquipWeapon.type, 0);
		}
		
		return helper;
	}
	
	public void SetupPlayableAIPlayer(Character chara, Character leader)
	{
		// Domination mode uses DirectiveAIController. An existing component of the chosen type is
		// reused, so calling this again does not stack controllers.
		Type scriptType = IsDominationMode() ? typeof(DirectiveAIController) : typeof(PlayableAIController);
		
		var ai = chara.gameObject.GetComponent(scriptType) as PlayableAIController;
		if (ai == null)
		{
			ai = chara.gameObject.AddComponent(scriptType) as PlayableAIController;
		}
		
		// The leader is set before SetupAIController.
		ai.SetLeaderCharacter(leader);
		ai.SetupAIController(chara.EquipWeapon.type, 0);
	}

	/// <summary>
	/// A userId of 0 returns every extra param, while any other id returns only that user's
	/// entries, possibly an empty array. The result is null when the quest has no extra params.
	/// </summary>
	QuestGenerateModel.PlayerExtraAddParam[] GetExtraParams(int userId = 0)
	{
		var extra = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.playerExtraAddParams;
		if (extra == null) 
		{
			return null;
		}
		
		if (userId == 0)
		{
			return extra.ToArray();
		}
		else
		{
			return extra.Where(p => p.userId == userId).ToArray();
		}
	}
	
	UserStatusModel.AddParameter GetTownParam(int userId)
	{
		var townParams = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.playerAddParams;
		
		// If the quest has no per-user list, or no entry matches userId, this returns the local
		// player's own addParameter, for remote users too.
		if (townParams == null) 
		{
			return Singleton<GlobalDataManager>.I.m_Player.addParameter;
		}
		
		foreach (var p in townParams)
		{
			if (p != null && p.userId == userId)
			{
				return p;
			}
		}
		
		return Singleton<GlobalDataManager>.I.m_Player.addParameter;
	}

//////////////////////////////////
//メッセージダイアログ表示
//////////////////////////////////
	public void ShowMessageDialog( string message )
	{
		bool isCoop = Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop;
		bool isCrossFading = Singleton<TransitionManager>.IsValid() && Singleton<TransitionManager>.I.IsCrossFading;
		// Only outside coop and during a cross-fade does a dialog freeze the game: the stage
		// waits, the stick is hidden, the timer is blanked and the flag is set. Otherwise the
		// message is just queued.
		if ( !isCoop && isCrossFading )
		{
			if( Singleton<StageManager>.IsValid() )
			{
				//Player以外は、入力自体無視
				var state = (Singleton<StageManager>.I.StateContext.CurrentState as StageManagerStatePlaying);
				if (state != null)
					state.SetWaitCharacter( true ); //これもゲームらしくない
			}
			//入力無効
			virtualStick.SetVirtualStickDisp( false );
			virtualStick.HideMoveCircleForced();
			//残り時間もゲームらしくない
			InGameUI.DrawRemainingTime( -1 , false );
			isWaitCharacterMessageDialog = true ;
		}
		showDialogMessages.Add( message );
	}

	//メッセージを強制的に消す
	public void ClearMessageDialog()
	{
		// The freeze is undone only if the show method set the flag. The move circle is not
		// restored here, and the timer comes back on the next DrawRemainingTime call.
		if( isWaitCharacterMessageDialog )
		{
			if( Singleton<StageManager>.IsValid() )
			{
				//Player以外は、入力自体無視
				var state = (Singleton<StageManager>.I.StateContext.CurrentState as StageManagerStatePlaying);
				if (state != null)
					state.SetWaitCharacter( false ); //これもゲームらしくない
			}
			//入力有効
			virtualStick.SetVirtualStickDisp( true );
			isWaitCharacterMessageDialog = false;
		}

		showDialogMessages.Clear();
		// The dialog is closed only when it is marked open, but the open flag is reset either way.
		if( isShowDialogOpened )
		{
			Singleton<UIManager>.I.CommonUI.CloseDialog( Dialog.Result.No );
		}
		isShowDialogOpened = false;
	}

	//タイトルコール用
	public void CallDescriptionDialog(bool isEnableContinue, string timeLimitMessage = null)
	{
		// module無限のクリア条件は表示しない
		if(IsInfinite)
			return;

		// Only the first call goes through. isDescriptionDialogOpened is set here and nothing in
		// this code resets it.
		if (isDescriptionDialogOpened)
		{
			return;
		}

		isDescriptionDialogOpened = true;

		string message = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.STAGE_CLEAR_CONDITION_TITLE);
		
		// The objective is lotObjective when present, otherwise the quest's clearRequirement.
		if (string.IsNullOrEmpty(Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.lotObjective))
		{
			message += Singleton<GlobalDataManager>.I.m_CurrentQuest.clearRequirement;
		}
		else
		{
			message += Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.lotObjective;
		}

		// The warning header is appended once if continues are disabled or a time-limit text is
		// given, followed by whichever of those parts applies.
		if (!isEnableContinue || !string.IsNullOrEmpty(timeLimitMessage))
		{
			message += Singleton<MessageManager>.I.GetMessage(Message.Common_msg.STAGE_CLEAR_CONDITION_WARNING);
			
			if (!isEnableContinue)
			{
				message += Singleton<MessageManager>.I.GetMessage(Message.Common_msg.STAGE_CLEAR_CONDITION_NOCONTINUE);
			}

			if (!string.IsNullOrEmpty(timeLimitMessage)) 
			{
				message += timeLimitMessage;
			}
		}
		
		currentQuestDescription = message;
		ShowMessageDialog( currentQuestDescription );
	}

//////////////////////////////////////////
//メッセージダイアログ表示（イベント用）
//////////////////////////////////////////
	public void ShowMessageDialogEvent( string message )
	{
		// Uses the same freeze conditions as ShowMessageDialog, but with its own flag and queue,
		// so clearing one kind of dialog does not release the other.
		bool isCoop = Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop ;
		bool isCrossFading = Singleton<TransitionManager>.IsValid() && Singleton<TransitionManager>.I.IsCrossFading;
		if ( !isCoop && isCrossFading )
		{
			if( Singleton<StageManager>.IsValid() )
			{
				//Player以外は、入力自体無視
				var state = (Singleton<StageManager>.I.StateContext.CurrentState as StageManagerStatePlaying);
				if (state != null)
					state.SetWaitCharacter( true ); //これもゲームらしくない
			}
			//入力無効
			virtualStick.SetVirtualStickDisp( false );
			virtualStick.HideMoveCircleForced();
			//残り時間もゲームらしくない
			InGameUI.DrawRemainingTime( -1 , false );
			isWaitCharacterMessageDialogEvent = true ;
		}
		showDialogMessagesEvent.Add( message );
	}
	
	//メッセージを強制的に消す
	public void ClearMessageDialogEvent()
	{
		if( isWaitCharacterMessageDialogEvent )
		{
			if( Singleton<StageManager>.IsValid() )
			{
				//Player以外は、入力自体無視
				var state = (Singleton<StageManager>.I.StateContext.CurrentState as StageManagerStatePlaying);
				if (state != null)
					state.SetWaitCharacter( false ); //これもゲームらしくない
			}
			//入力有効
			virtualStick.SetVirtualStickDisp( true );
			isWaitCharacterMessageDialogEvent = false;
		}
		
		showDialogMessagesEvent.Clear();
		// Closes the dialog through CloseDialogEvent, but checks and resets the same
		// isShowDialogOpened flag that ClearMessageDialog uses.
		if( isShowDialogOpened )
		{
			Singleton<UIManager>.I.CommonUI.CloseDialogEvent( Dialog.Result.No );
		}
		isShowDialogOpened = false;
	}
}
