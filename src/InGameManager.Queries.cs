/*
 * Answers queries about the current quest, stage state, co-op mode and characters for the in-game
 * manager, and runs a few small actions tied to those answers. The actions cover one-shot dialogs,
 * skill and effect preloading, object pre-caching, player switching, sub-bullet firing, HP gauge
 * creation and revival counting. Most checks read shared singletons such as StageManager,
 * CoopManager and GlobalDataManager. Mode queries mostly first check whether the session is co-op,
 * because several quest flags count only outside co-op. Sub-bullets are either queued in
 * subBulletInfos for later processing or fired at once through ShootSubBullet.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public partial class InGameManager : Singleton<InGameManager>
{
	public void CallDescriptionDialogEvent( bool isEnableContinue, string timeLimitMessage = null )
	{

		// Infinite quests never show the condition dialog, and the flag set below makes it
		// one-shot: later calls return here until isDescriptionDialogOpenedEvent is cleared
		// elsewhere.
		if( IsInfinite ) return;
		if( isDescriptionDialogOpenedEvent ) return;
	
		isDescriptionDialogOpenedEvent = true;

		// The text is built in a fixed order: condition title, clear requirement, then an optional
		// warning block.
		string str =
			Singleton<MessageManager>.I.GetMessage( Message.Common_msg.STAGE_CLEAR_CONDITION_TITLE )	//!< クエスト条件
			+ Singleton<GlobalDataManager>.I.m_CurrentQuest.clearRequirement;		//!< クリア条件

		// The warning header is added only when there is something to warn about, either no
		// continue or a non-empty time-limit text. Each of the two parts follows it only if its
		// own case holds.
		if( !isEnableContinue || !string.IsNullOrEmpty( timeLimitMessage ) ) {
			str +=	Singleton<MessageManager>.I.GetMessage( Message.Common_msg.STAGE_CLEAR_CONDITION_WARNING );	//!< 注意
			if( !isEnableContinue ) {
				str +=	Singleton<MessageManager>.I.GetMessage( Message.Common_msg.STAGE_CLEAR_CONDITION_NOCONTINUE );	//!< コンティニュー不可
			}
			if( !string.IsNullOrEmpty( timeLimitMessage ) ) {
				str += timeLimitMessage;
			}
		}
		
		ShowMessageDialogEvent( str );
	}

	/// <summary>
	/// Does nothing in co-op. Otherwise it pauses character processing in the playing state and
	/// stores the asset paths and title for the dialog to pick up.
	/// </summary>
	public void ShowTextureDialog( List<string> path, string title )
	{
		if( !IsCoop() ) {
			if( Singleton<StageManager>.IsValid() ) {
				StageManagerStatePlaying playing = Singleton<StageManager>.I.StateContext.CurrentState as StageManagerStatePlaying;
				if( playing != null ) {
					playing.SetWaitCharacter( true );
				}
			}
			isWaitCharacterMessageDialog = true;
			// This stores a reference to the caller's list, not a copy, so ClearTextureDialog
			// clearing it also empties the caller's list.
			showTextureDialogAssetPassList = path;
			showTextureDialogTitle = title;
		}
	}
	
	public void ClearTextureDialog()
	{
		if( Singleton<StageManager>.IsValid() ) {
			StageManagerStatePlaying playing = Singleton<StageManager>.I.StateContext.CurrentState as StageManagerStatePlaying;
			if( playing != null ) {
				playing.SetWaitCharacter( false );
			}
		}
		// While paused, the stick display, time scale and wait flag are left as they are, so that
		// resuming from the pause can restore them.
		if ( !IsDuringPause )
		{
			virtualStick.SetVirtualStickDisp(true);
			Singleton<TimeManager>.I.ResetTimeScaleFromStop();
			isWaitCharacterMessageDialog = false;
		}
		showTextureDialogAssetPassList.Clear();
		showTextureDialogTitle = null;
		isShowTextureDialogOpened = false;
	}

	/// <summary>
	/// Walks every Player among friends and preloads effects for the skills set in action-skill
	/// slots 0 to 3. Negative ids mark empty slots.
	/// </summary>
	public void PriorLoadActionSkill ()
	{
		foreach ( Character chara in friends )
		{
			Player player = chara as Player;
			if ( player == null ) continue;
			// パーティに設定したスキルを全て読み込み
			for ( int i = 0; i < 4; i++ )
			{
				int id = player.GetSlotActionSkillId ( i );
				if ( id < 0 ) continue;

				// SPスキルはSPが足りていないと読み込まない
				if ( player.IsNeedSpSkill( id ) && player.HasSkillSp( id ) || player.IsChangeSkill( id ) )
				{
					PriorLoadActionSkill ( id );
				}
			}
		}
	}

	/// <summary>
	/// Follows the chain action skill → attack ids → action object table → events, and preloads
	/// each executive effect with a non-negative id. Unknown skill or attack ids are skipped
	/// without error.
	/// </summary>
	void PriorLoadActionSkill ( int id )
	{
		if( !ActionSkillTable.Datas.ContainsKey( id ) ) return;
		
		ActionSkillTable.Data actSkill = ActionSkillTable.Datas[id];
		foreach( var attackId in actSkill.attackIds )
		{
			if ( !AttackTable.Datas.ContainsKey ( attackId ) ) continue;

			UnityEngine.Object rawAct = Singleton<CharacterManager>.I.LoadAction( AttackTable.Datas[attackId].actionId );
			if( null != rawAct )
			{
				// LoadAction returns a plain UnityEngine.Object, so it is cast to
				// ActionObjectTable before its action objects are read.
				ActionObjectTable act = (ActionObjectTable)rawAct;
				foreach ( var ao in act.actionObjects )
				{
					foreach ( var e in ao.events )
					{
						if ( e.effect == null ) continue;
						if ( e.effect.id < 0 ) continue;
						if ( e.HasExecutiveEffect() )
						{
							Singleton<EffectManager>.I.PriorLoad( e.effect.id );
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Loads the hit-feedback prefabs and fills the object cache ahead of play, so spawning damage
	/// numbers during combat can draw from the cache.
	/// </summary>
	void PreCacheObjects()
	{
		var imageNumberPrefab = Resources.Load( "Common/Prefabs/ImageNumber" ) as GameObject;
		var damageFontPrefab = Resources.Load( "Common/Prefabs/DamageFont" ) as GameObject;
		var aggregateDamageFontPrefab = Resources.Load( "Common/Prefabs/AggregateDamageFont" ) as GameObject;
		var elementDamageFontPrefab = Resources.Load( "Common/Prefabs/ElementDamageFont" ) as GameObject;
		var hitCounterPrefab = Resources.Load( "Common/Prefabs/HitCounter" ) as GameObject;
		var characterHitPrefab = Resources.Load( "Character/Prefabs/CharacterHit" ) as GameObject;
		var gardFontPrefab = Resources.Load( "Common/Prefabs/GuardFont" ) as GameObject;
		var critFontPrefab = Resources.Load( "Common/Prefabs/CriticalFont" ) as GameObject;
		var spDamageFontPrefab = Resources.Load( "Common/Prefabs/SpDamageFont" ) as GameObject;
		var healFontPrefab = Resources.Load( "Common/Prefabs/HealFont" ) as GameObject;
		var spHealFontPrefab = Resources.Load( "Common/Prefabs/SpHealFont" ) as GameObject;
		var justGuardFontPrefab = Resources.Load( "Common/Prefabs/JustGuardFont" ) as GameObject;
		var weakFontPrefab = Resources.Load( "Common/Prefabs/WeakFont" ) as GameObject;
		var resistFontPrefab = Resources.Load( "Common/Prefabs/ResistFont" ) as GameObject;

		// Tutorials use 50 as the base count instead of 200.
		int preCacheNum = !Singleton<GlobalDataManager>.I.m_Tutorial.IsTutorial() ? 200 : 50/*チュートリアルは使用量が抑えられる*/;
		// Integer division rounds down. The aggregate, element, hit counter, weak and resist pools
		// share this reduced count, while the rest use the full count, the slot count or a fixed
		// small number.
		int collectCacheNum = preCacheNum / SAVE_SKILL_SLOTID_COUNT;

		Singleton<CachedObjectManager>.I.PreCacheObject( imageNumberPrefab, preCacheNum );
		Singleton<CachedObjectManager>.I.PreCacheObject( damageFontPrefab, preCacheNum );
		Singleton<CachedObjectManager>.I.PreCacheObject( aggregateDamageFontPrefab, collectCacheNum );
		Singleton<CachedObjectManager>.I.PreCacheObject( elementDamageFontPrefab, collectCacheNum );
		Singleton<CachedObjectManager>.I.PreCacheObject( hitCounterPrefab, collectCacheNum );
		Singleton<CachedObjectManager>.I.PreCacheObject( characterHitPrefab, SAVE_SKILL_SLOTID_COUNT );
		Singleton<CachedObjectManager>.I.PreCacheObject( gardFontPrefab, 5 );
		Singleton<CachedObjectManager>.I.PreCacheObject( critFontPrefab, 5 );
		Singleton<CachedObjectManager>.I.PreCacheObject( spDamageFontPrefab, SAVE_SKILL_SLOTID_COUNT );
		Singleton<CachedObjectManager>.I.PreCacheObject( healFontPrefab, 20 );
		Singleton<CachedObjectManager>.I.PreCacheObject( spHealFontPrefab, SAVE_SKILL_SLOTID_COUNT );
		Singleton<CachedObjectManager>.I.PreCacheObject( justGuardFontPrefab, 5 );
		Singleton<CachedObjectManager>.I.PreCacheObject( weakFontPrefab, collectCacheNum );
		Singleton<CachedObjectManager>.I.PreCacheObject( resistFontPrefab, collectCacheNum );
	}

	public void ResetInGameUI()
	{
		InGameUI.ResetPosition();
	}

	/// <summary>
	/// True only when the current stage id equals the id of the last entry in the generated stage
	/// list. An empty list gives false.
	/// </summary>
	public bool IsLastStage()
	{
		var lastStage = generate.stageDatas.LastOrDefault();
		if ( lastStage == null )
		{
			return false;
		}
		if ( currentStageId == lastStage.stageId )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Counts as finished only in the clear or fail states. IsMissionFinishedOrResult also accepts
	/// the result state that follows.
	/// </summary>
	public bool IsMissionFinished ()
	{
		if ( Singleton<StageManager>.I.StateContext.CurrentState is StageManagerStateStageClear ||
			 Singleton<StageManager>.I.StateContext.CurrentState is StageManagerStateStageFail ) return true;

		return false;
	}

	public bool IsMissionFinishedOrResult ()
	{
		if ( IsMissionFinished() ||
			 Singleton<StageManager>.I.StateContext.CurrentState is StageManagerStateResult ) return true;

		return false;
	}

	/// <summary>
	/// A non-owner in a GTSingle2p room reads the difficulty from the room's lobby info rather than
	/// from local save data.
	/// </summary>
	public bool IsHardMode()
	{
		if( Singleton<CoopManager>.I.IsGTSingle2p && (false == Singleton<CoopManager>.I.IsRoomOwner()) ) {
			return ( Singleton<CoopManager>.I.RoomInfo.userLobby.hard != 0 );
		} else {
			// Event quests keep a difficulty per event location id. Other quests use the last
			// quest difficulty saved. Anything other than Normal counts as hard.
			if( IsEventMode() && Singleton<GlobalDataManager>.I.m_CurrentQuest != null ) {
				int eventId = Singleton<GlobalDataManager>.I.m_CurrentQuest.locationId;
				return Singleton<GlobalDataManager>.I.m_CommonSaveData.GetLastSelectEventDifficulty( eventId ) != GlobalDataModel.KindOfQuestDifficulty.Normal;
			}
			return Singleton<GlobalDataManager>.I.m_CommonSaveData.LastQuestDifficulty != GlobalDataModel.KindOfQuestDifficulty.Normal;
		}
	}

	public bool IsEventMode()
	{
		// In co-op the event flag comes from the room's lobby info, otherwise from the locally
		// saved last quest.
		if( Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop ) {
			return Singleton<CoopManager>.I.RoomInfo.userLobby.isEvent;
		} else {
			return Singleton<GlobalDataManager>.I.m_CommonSaveData.isLastQuestEvent;
		}
	}

	/// <summary>
	/// Switching is never allowed in Coop4. Otherwise both the target and the current UI slot must
	/// be marked changeable, and the target must differ from the current slot.
	/// </summary>
	public bool IsEnableChange(int slotNo)
	{
		if( Singleton<CoopManager>.I.IsCoop4 ) {
			return false;
		} else	if( Singleton<CoopManager>.I.IsCoop4 && slotNo == 4 ) {
			return false;
		} else {

			int uiSlotFrom = InGameUI.GetUISlotNo(slotNo);
			int uiSlotTo = InGameUI.GetUISlotNo(CurrentCharacterSlotNo);

			if ( !InGameUI.playerInfos[uiSlotFrom].IsPlayerChangeable || !InGameUI.playerInfos[uiSlotTo].IsPlayerChangeable )
				return false;

			if ( slotNo == CurrentCharacterSlotNo )
				return false;
		}

		return true;
	}

	/// <summary>
	/// Both UI slots are locked before the swap so that repeated input cannot start a second
	/// change. ReturnPlayer runs before AppearPlayer, so the current character leaves before the
	/// new one enters. Afterwards the pending request is reset to -1.
	/// </summary>
	public bool ChangePlayer( int changeSlotNo )
	{
		if ( !IsEnableChange(changeSlotNo) ) return false;

		int uiSlotTo = InGameUI.GetUISlotNo(changeSlotNo);
		int uiSlotFrom = InGameUI.GetUISlotNo(CurrentCharacterSlotNo);

		InGameUI.playerInfos [uiSlotFrom ].IsPlayerChangeable = false;
		InGameUI.playerInfos [uiSlotTo ].IsPlayerChangeable = false;
		ReturnPlayer((Player)Singleton<CharacterManager>.I.myChara);
		AppearPlayer(changeSlotNo);

		// 協力プレイ(2p)の処理
		if( Singleton<CoopManager>.I.IsCoop2p ) {
			CoopManager.I.OnCoopCharacterChange(changeSlotNo);
		}

		requestCharaChangeSlotId = -1;

		return true;
	}

	/// <summary>
	/// Each guard returns false on its first failed check, so missing singletons, a missing state
	/// context or a missing character are handled before any member access.
	/// </summary>
	public bool IsEnableCharaChangeOrRevive ( int slotNo )
	{
		// 有効なオペレーション状態でなければ、キャラ変更できませんことよ
		if ( !IsValidOperation ) return false;
		if ( players[ slotNo ] == null ) return false;
		if ( !Singleton<StageManager>.IsValid() ) return false;
		if ( Singleton<StageManager>.I.StateContext == null ) return false;
		if ( Singleton<StageManager>.I.StateContext.CurrentState == null ) return false;
		if ( !(Singleton<StageManager>.I.StateContext.CurrentState is StageManagerStatePlaying) ) return false;

		if ( !Singleton<CharacterManager>.IsValid() ) return false;
		Character mychara = Singleton<CharacterManager>.I.myChara;
		if ( mychara == null ) return false;

		// Outside Coop4 the character must not be in Normal acting mode and must have neither the
		// Conversion nor the Stickiness status.
		if( !Singleton<CoopManager>.I.IsCoop4 ) {
			if ( mychara.ActingAction == Character.ActingActionMode.Normal ) return false;
			if ( mychara.GetStatus(Refer.Status.Conversion) != null ) return false;
			if ( mychara.GetStatus(Refer.Status.Stickiness) != null ) return false;
		}

		return true;
	}

	/// <summary>
	/// Static, so it can be called before the manager exists, in which case it returns team 0.
	/// </summary>
	public static int GetUserTeamId()
	{
		if( InGameManager.IsValid() ) {
			return InGameManager.I.UserTeamId;
		}
		return 0;
	}

	public void SetDialogWindowType( int type )
	{
		dialogWindowType = type;
	}

	/// <summary>
	/// Retry is never offered in co-op or scenario quests. A generated quest without retry info
	/// counts as not retryable.
	/// </summary>
	public bool IsValidQuestRetry()
	{
		if ( Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop ) return false;
		if ( IsScenario ) return false;
		return Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.retryInfo == null ? false :
			Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.retryInfo.Enable;
	}

	public bool IsValidCoopQuestRetry()
	{
		if ( (Singleton<CoopManager>.I.IsGTCoop4 || Singleton<CoopManager>.I.IsGTCoop2p) &&
			 Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.isCoopRetryOpen ) return true;
		return false;
	}

	public void ClearSubBullet()
	{
		subBulletInfos.Clear();
	}

	/// <summary>
	/// Queues a sub-bullet for deferred firing. A null shooter, main bullet or bullet info drops
	/// the request without queuing anything.
	/// </summary>
	public void ShootSubBulletAll(StageObject shooter, BulletController mainBullet, GlobalDataManager.ProjectileWeapon.Bullet bulletInfo)
	{
		if (null == shooter)
		{
			return;
		}
		if (null == mainBullet)
		{
			return;
		}
		if (null == bulletInfo)
		{
			return;
		}

		subBulletInfos.Add(new ShootSubBulletInfo(shooter, mainBullet, bulletInfo));
	}
	/// <summary>
	/// Same checks as ShootSubBulletAll, but the bullet is fired at once instead of being queued.
	/// </summary>
	public void ShootSubBulletInstant(StageObject shooter, BulletController mainBullet, GlobalDataManager.ProjectileWeapon.Bullet bulletInfo)
	{
		if( null == shooter ) {
			return;
		}
		if( null == mainBullet ) {
			return;
		}
		if( null == bulletInfo ) {
			return;
		}
		ShootSubBullet( new ShootSubBulletInfo( shooter, mainBullet, bulletInfo ) );
	}
	
	/// <summary>
	/// Fires one sub-bullet. It returns silently if the projectile data is missing or the bullet's
	/// AttackNo is beyond the attack's hit data list.
	/// </summary>
	void ShootSubBullet(ShootSubBulletInfo info)
	{
		if( null == info ) {
			return;
		}
		var projData = ProjectileWeaponManager.I.GetProjectileWeapon( info.bulletInfo.BulletId );
		if( null == projData ) {
			return;
		}

		// Uses the indexer, not a key check, so attackId must already exist in AttackTable.
		var att = AttackTable.Datas[info.attackId];
		if (att.hitDatas.Count <= info.bulletInfo.AttackNo)
		{
			return;
		}
		var hit = att.hitDatas[info.bulletInfo.AttackNo];

		// With no start transform, the offset is added in world axes to the stored position,
		// without rotation.
		Vector3 position = info.position + info.bulletInfo.Offset;

		if( null != info.startTransform )
		{
			// With w set to 0 the matrix applies only rotation and scale to the offset, not
			// translation. That is why the transform's position is added separately on the next
			// line.
			Vector4 pos0 = info.startTransform.localToWorldMatrix * new Vector4( info.bulletInfo.Offset.x, info.bulletInfo.Offset.y, info.bulletInfo.Offset.z, 0 );
			position = info.startTransform.position + new Vector3( pos0.x, pos0.y, pos0.z );
		}

		if ( info.shooter == null ) return;
		// The bullet's rotation is the stored rotation plus an extra yaw of bulletInfo.Rotate
		// degrees about the Y axis.
		var bullet = info.shooter.Shoot(hit, info.bulletInfo.BulletId, info.bulletInfo.Speed, position, info.rotate * Quaternion.Euler( 0, info.bulletInfo.Rotate, 0 ), info.shooter.AttackValue, info.shooter.Hit, info.startTransform );

		if ( null != bullet )
		{
			// Copies the damage modifiers saved with the info onto the bullet, and then onto its
			// attack collision, so hits from the sub-bullet carry the same boosts as the main
			// shot.
			bullet.SkillId = info.skillId;
			bullet.ActionUpRateToTheEnd = info.actionUpRateToTheEnd;
			bullet.skillDamageUpRate = info.skillDamageUpRate;
			bullet.soulBoostDamageUpRate = info.soulBoostDamageUpRate;
			bullet.rejectBurstDamageUpRate = info.rejectBurstDamageUpRate;
			bullet.AttackBoostValue = info.attackBoostValue;
			bullet.usedSpBySkill = info.usedSpBySkill;
			bullet.OffsetOrderId = info.bulletInfo.AttackNo;
			// The collision's attack value is the shooter's attack plus this bullet's
			// AttackBoostValue.
			bullet.SetupShootAttackCollision(info.shooter, projData.lifeTime, hit, info.shooter.AttackValue + bullet.AttackBoostValue, info.shooter.Hit);
			
			AttackCollision col = bullet.GetComponent<AttackCollision>();
			if (null != col )
			{
				Player player = info.shooter as Player;
				// The skill id goes onto the collision for non-players and for players whose card
				// fails the IsBerumeru check.
				if( player == null || !GlobalDataManager.IsBerumeru( player.unit.Card ) ) {
					col.skillId = info.skillId;
				}
				col.attack.ActionUpRateToTheEnd = bullet.ActionUpRateToTheEnd;
				col.attack.SkillDamageUpRate = bullet.skillDamageUpRate;                    // スキル威力上昇
				col.attack.SoulBoostDamageUpRate = bullet.soulBoostDamageUpRate;            // 魂威力上昇
				col.attack.RejectBurstDamageUpRate = bullet.rejectBurstDamageUpRate;        // バースト拒否威力上昇
				col.attack.ChainDamageNum = bullet.ChainDamageNum;                          // X回ヒットで威力Up
				col.attack.UsedSpBySkill = bullet.usedSpBySkill;                            // スキル使用時に消費したSP量

				// For this bullet script, the collision's skill id is replaced by the attacking
				// player's normal-attack skill id for index 5.
				if ( projData.scriptName == "KRChainChaseBulletController" )
				{
					Player fromPlayer = col.Attacker.GetComponent<Player>();
					if ( fromPlayer != null )
					{
						col.skillId = fromPlayer.GetNormalAttackSkillId(5);
					}
				}
			}
		}
	}

	/// <summary>
	/// In all-NPC mode, slots 4 and above count as helper slots.
	/// </summary>
	public bool CheckPluralHelper ( int slotNo )
	{
		return ( IsAllNpcMode() && slotNo >= 4 );
	}

	// 低負荷モードを返す
	public bool IsLowMultiMode(StageObject chara)
	{
		bool isLow = false;

		// マルチプレイかつ、他プレイヤーのキャラの場合
		if (Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop)
		{
			// Low-load mode applies only in co-op, to Player characters that are not the local
			// original, not enemies and not friendship ghosts, and only when the config option is
			// on.
			Player player = chara as Player;
			if (player != null && !player.IsOriginal && !player.IsEnemy() && !player.IsFriendshipGhost)
			{
				isLow = Singleton<GlobalDataManager>.IsValid() && Singleton<GlobalDataManager>.I.m_Config.isLowMultiMode;
			}
		}

		return isLow;
	}

	//--------------------------------------------------
	#region ダメージ表示
	public bool IsShowDamage(StageObject chara)
	{
		if( chara == null ) {
			return true;
		}
		if (Singleton<CoopManager>.IsValid ()) {
			if (Singleton<CoopManager>.I.IsCoop) {
				if (Singleton<GlobalDataManager>.I.m_Config.doAggregateDamage) {
					Player player = GetAttackPlayer (chara);
					if (player != null)
					{
						return player.IsOriginal;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Returns the attacking player, first the object itself, then its summons owner. Enemy-side
	/// players and non-player owners give null.
	/// </summary>
	Player GetAttackPlayer(StageObject so)
	{
		Player player = so as Player;

		//プレイヤーか
		if( player != null && !player.IsEnemy() ) {
			return player;
		}

		//召喚物の持ち主はプレイヤーか
		if( so.SummonsOwner != null ) {
			player = so.SummonsOwner as Player;
			if( player != null && !player.IsEnemy() ) {
				return player;
			}
		}

		return null;
	}
	#endregion

	/// <summary>
	/// These quest-mode flags are ignored in co-op. Each reads m_CurrentQuest, so a quest must be
	/// set once GlobalDataManager is valid.
	/// </summary>
	public bool IsAllNpcMode()
	{
		return Singleton<GlobalDataManager>.IsValid()
			&& Singleton<GlobalDataManager>.I.m_CurrentQuest.IsPluralHelper
			&& !(Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop);
	}
	public bool IsAllPlayableMode()
	{
		return Singleton<GlobalDataManager>.IsValid()
			&& Singleton<GlobalDataManager>.I.m_CurrentQuest.IsAllPlayable
			&& !(Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop);
	}
	/// <summary>
	/// Unlike the checks above, this combines with OR the flag from the quest and the flag from the
	/// generated quest, and skips whichever is null.
	/// </summary>
	public bool IsAllPlayableModeAI()
	{
		if( IsCoop() ) return false;
		if( !Singleton<GlobalDataManager>.IsValid() ) return false;

		bool isAllPlayableMode = false;
		if( Singleton<GlobalDataManager>.I.m_CurrentQuest != null ) {
			isAllPlayableMode |= Singleton<GlobalDataManager>.I.m_CurrentQuest.IsAllPlayableAI;
		}
		if( Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest != null ) {
			isAllPlayableMode |= Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.IsAllPlayableAI;
		}
		return isAllPlayableMode;
	}

	public bool IsDominationMode()
	{
		return Singleton<GlobalDataManager>.IsValid()
			&& Singleton<GlobalDataManager>.I.m_CurrentQuest.IsDomination
			&& !(Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop);
	}

	private bool IsCoop()
	{
		return Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop;
	}

	/// <summary>
	/// &amp;&amp; binds tighter than ||. In co-op the time counts for the local original character.
	/// In solo it counts for Player-typed characters that are not helpers, since some enemies are
	/// Player-typed too.
	/// </summary>
	public void UpdateTotalActionTime( Character chara )
	{
		// 協力プレイの時は自分のプレイヤーに対して実施
		// ソロプレイの時は、EnemyがPlayer型の場合があるので、Helperは除外してPlayerだけが通るように
		if( Singleton<CoopManager>.I.IsCoop && chara.IsOriginal ||
			!Singleton<CoopManager>.I.IsCoop && chara is Player && !Singleton<CharacterManager>.I.IsHelper( chara ) ) {
			// Adds the frame time in milliseconds, for example 0.016 s becomes 16, and caps the
			// total at int.MaxValue - 1000 so later additions stay within range.
			int a = Math.Min( (int)Singleton<InGameManager>.I.result.TotalActionTime + Util.Ftoi( Singleton<TimeManager>.I.DeltaTime3D * 1000f ), int.MaxValue - 1000 );
			Singleton<InGameManager>.I.result.TotalActionTime = (XorInt)a;
		}
	}

	/// <summary>
	/// Appends to destlist every entry whose cId matches the card. A null source or card adds
	/// nothing.
	/// </summary>
	private void PickUpPlayableAIInfoList(List<QuestGenerateModel.PlayableAIInfo> srclist, CardModel.Param card, List<QuestGenerateModel.PlayableAIInfo> destlist)
	{
		if( srclist == null ) {
			return;
		}
		if( card == null ) {
			return;
		}

		for( int i = 0; i < srclist.Count; ++i ) {
			QuestGenerateModel.PlayableAIInfo info = srclist[i];
			if( info.cId == card.cId ) {
				destlist.Add(info);
			}
		}
	}
	
	/// <summary>
	/// Always returns a new list, which is empty when generation data or the AI list is missing or
	/// nothing matches.
	/// </summary>
	public List<QuestGenerateModel.PlayableAIInfo> LookUpPlayableAIInfoList(CardModel.Param card)
	{
		List<QuestGenerateModel.PlayableAIInfo> returnList = new List<QuestGenerateModel.PlayableAIInfo>();
		if( generate == null || generate.playableAiInfoList == null ) {
			return returnList;
		}		
		PickUpPlayableAIInfoList(generate.playableAiInfoList, card, returnList);
		return returnList;
	}

	public List<QuestGenerateModel.PlayableAIInfo> LookUpSummonPlayerAIInfoList(CardModel.Param card)
	{
		List<QuestGenerateModel.PlayableAIInfo> returnList = new List<QuestGenerateModel.PlayableAIInfo>();
		if( generate == null || generate.summonPlayerAiInfoList == null ) {
			return returnList;
		}		
		PickUpPlayableAIInfoList(generate.summonPlayerAiInfoList, card, returnList);
		return returnList;
	}

	public QuestGenerateModel.ExtraCameraInfo GetExtraCameraInfo()
	{
		if( generate == null || generate.exCameraInfo == null ) {
			return null;
		}
		return generate.exCameraInfo;
	}

	/// <summary>
	/// Returns null when the current stage is unknown or has no camera entries. Otherwise the first
	/// entry is used.
	/// </summary>
	public QuestGenerateModel.Stage.StageMapCameraInfo GetStageMapCameraInfo()
	{
		Stage	stage;
		if( !stages.TryGetValue( currentStageId, out stage ) ) {
			return null;
		}
		if( stage.data.stageMapCameraInfoDatas == null ) {
			return null;
		}
		if( stage.data.stageMapCameraInfoDatas.Count <= 0 ) {
			return null;
		}
		return stage.data.stageMapCameraInfoDatas[0];           // 先頭の設定を使用
	}

	/// <summary>
	/// The local player's own uid is never recorded. The map is created on first use, and a
	/// repeated uid overwrites the older character id.
	/// </summary>
	public void SetCoopPartyInfo(int uid, int ucid)
	{
		if( uid == Singleton<GlobalDataManager>.I.m_Player.info.id ) {
			return;
		}

		if( coopPartyIds == null ) {
			coopPartyIds = new Dictionary<int, int>();
		}

		if( !coopPartyIds.ContainsKey(uid) ) {
			coopPartyIds.Add( uid, ucid );
		} else {
			coopPartyIds[uid] = ucid;
		}
	}

	public void RequestPing ()
	{
		// Throttles pings to one per requestSpan of real time. A stamp of 0 means nothing has been
		// sent yet, so the first call always sends. The response is ignored.
		if ( currentRequestPing == 0f || Time.realtimeSinceStartup - currentRequestPing > requestSpan )
		{
			currentRequestPing = Time.realtimeSinceStartup;
			Singleton<NetworkManager>.I.Request<PingModel>( PingModel.URL, ( PingModel ret ) => { /* NOP */ } );
		}
	}

	/// <summary>
	/// Built once and cached. Later calls keep the counts computed the first time, even if the
	/// party changes.
	/// </summary>
	void CreateMyCharaRevivalParam()
	{
		if ( myCharaRevivalParam == null )
		{
			myCharaRevivalParam = new CharacterRevivalField.Param();
			int baseCount = 0;
			int addCount = 0;

			for ( int i=0, max = players.Length; i<max; ++i )
			{
				Player player = InGameManager.I.players [i];
				if ( player == null || player.PlayerSlotNo < 0 ) continue;

				bool isMyChara = false;
				if ( Singleton<CoopManager>.I.IsCoop )
				{
					isMyChara = Singleton<CoopManager>.I.IsMyChara( player.PlayerSlotNo );
				}
				else if ( player.PlayerSlotNo != 4 && !Singleton<InGameManager>.I.CheckPluralHelper( player.PlayerSlotNo ) )
				{
					isMyChara = true;
				}

				if ( isMyChara )
				{
					int limitCount = player.GetRevivalLimit();
					if ( limitCount > 0 )
					{
						PassiveSkill.RaysPowerUp raysPoweurup = player.GetRaysPowerUpParam;
						int raysAddCount = 0;
						if ( raysPoweurup != null ) raysAddCount = raysPoweurup.raysAddCount;

						// 一番強力なものを採用する
						if ( ( baseCount + addCount  ) < ( limitCount + raysAddCount ) )
						{
							baseCount = limitCount;
							addCount = raysAddCount;
						}
					}
				}
			}

			myCharaRevivalParam.limitCount = baseCount + addCount;
			myCharaRevivalParam.defaultLimitCount = baseCount - 1;
		}
	}

	public CharacterRevivalField.Param GetMyCharaRevivalParam ()
	{
		CreateMyCharaRevivalParam();
		return myCharaRevivalParam;
	}

	/// <summary>
	/// Does nothing until the param has been created through GetMyCharaRevivalParam.
	/// </summary>
	public void MyCharaRevivalCountUp ()
	{
		if ( myCharaRevivalParam != null )
		{
			myCharaRevivalParam.raysCount++;
		}
	}

	/// <summary>
	/// クイックタイムイベント中か
	/// </summary>
	/// <returns></returns>
	public bool IsStartQuickTimeEvent()
	{
		// Both checks need the generated quest to be set, since generate is dereferenced before
		// the null check on the manager.
		if ( !generate.IsQuickTimeEvent() ) return false;
		if ( quickTimeEventManager == null ) return false;
		return quickTimeEventManager.IsEventTime;
	}
	
	/// <summary>
	/// クイックタイムイベントのジャッジ中か
	/// </summary>
	/// <returns></returns>
	public bool IsJudgeQuickTimeEvent()
	{
		if ( !generate.IsQuickTimeEvent() ) return false;
		if ( quickTimeEventManager == null ) return false;
		return quickTimeEventManager.IsEventJudge;
	}
	
	//--------------------------- 
	
	List<string> GetRebornQuestAssetPaths()
	{
		List<string> ret = new List<string>();
		ret.Add(AssetModel.Effect.GetAssetPath(11529));
		ret.Add(AssetModel.Effect.GetAssetPath(11529));
		ret.Add(AssetModel.Sound.GetAssetPath(RebornSE));
		return ret;
	}

	//--------------------------- 
	/// <summary>
	/// 自分が操作しているプレイヤーを返す(コネクトオーダー用)
	/// bool isBuddyは協力プレイ時にバディを操作する場合に使用
	/// </summary>
	public Player GetCurrentOperatedPlayer(bool isBuddy = false)
	{
		// Buddy mode indexes players by CoopManager's buddy slot. Otherwise it uses the current
		// character slot. The entry may be null.
		if(isBuddy) {
			return this.players [Singleton<CoopManager>.I.buddyPlayerSlotNo];
		}

		return this.players [this.CurrentCharacterSlotNo];
	}

	//自動サポートスキル発動
	public bool AutoSupportPacketProcess( Coop_Model_Base model )
	{
		// Only the first buddy whose stage object id matches the packet's destination and who has
		// an auto-support skill starts it.
		for( int n = 0; n < buddyMembers.Count; n++ ) {
			Player buddy = buddyMembers [n];

			if( Singleton<StageManager>.I.GetStageObjectId (buddy ) == model.dest_object_id && buddy.HasAutoSupportSkill ) {
				
				buddy.StartAutoSupport ();
				return true;
			}
		}
		return false;
	}
	
	/*
	 プレイヤーHPゲージ管理IF
	 */
	//--------------------------------
	private bool HasHpGauge
	{
		get { return (m_hpGaugeObject != null); }
	}
	
	/// <summary>
	/// The prefab name is appended to the base path. The new object replaces any stored gauge
	/// reference and is attached under the in-game UI with zero position and unit scale.
	/// </summary>
	public UI_InGameHpGauge CreateHpGauge( string prefabName )
	{
		UnityEngine.Object obj = Resources.Load("UI/Prefabs/UI_InGameHpGauge" + prefabName);
		m_hpGaugeObject = UnityEngine.Object.Instantiate(obj) as GameObject;


		UI_InGameHpGauge hpgauge = m_hpGaugeObject.GetComponent<UI_InGameHpGauge>();
		hpgauge.transform.parent = this.InGameUI.transform;
		hpgauge.transform.localPosition = Vector3.zero;
		hpgauge.transform.localScale = Vector3.one;

		// Sends the current handedness setting so the new gauge can lay itself out to match.
		if( Singleton<InGameEventObserver>.IsValid() ) {
			Singleton<InGameEventObserver>.I.NotifyEvent( new InGameEventChangeHandednessType( Singleton<GlobalDataManager>.I.m_Config.IsFriendIconLeft ) );
		}

		return hpgauge;
	}
	
	/// <summary>
	/// Clears the reference after destroying the object, so HasHpGauge reports false afterwards.
	/// </summary>
	public void DestroyHpGauge()
	{
		Util.SafeDestroy( m_hpGaugeObject );
		m_hpGaugeObject = null;
	}

	public void ActiveInGameUI()
	{
		// The virtual stick stays hidden even when the UI is shown. ClearTextureDialog turns it
		// back on when not paused.
		this.InGameUI.gameObject.SetActive( true );
		virtualStick.SetVirtualStickDisp(false);
	}
	
	public void CloseInGameUI()
	{
		// Event logs and the skill cut-in are reset before the UI is deactivated, so they do not
		// reappear when it is shown again.
		this.InGameUI.CleanupEventLogs();
		this.InGameUI.ResetSkillCutIn();
		this.InGameUI.gameObject.SetActive( false );
		virtualStick.SetVirtualStickDisp(false);
	}

#region INGAME_AUTO_SKIP_UI
	public bool IsDispAutoModeButton { get { return isDispAutoModeButton; } }

	public bool IsDispHighSpeedButton { get { return isDispHighSpeedButton; } }

	public bool IsEnableAutoMode { get { return isEnableAutoMode; } }

	public bool IsEnableHighSpeed { get { return isEnableHighSpeed; } }

	public bool IsAutoMode { get { return isAutoMode; } }

	public bool IsHighSpeedMode { get { return isHighSpeedMode; } }
#endregion //INGAME_AUTO_SKIP_UI
}
