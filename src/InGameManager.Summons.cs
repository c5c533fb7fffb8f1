/*
 * Picks where a summoned ally may appear by casting rays against stage and monster layers, then
 * runs the summon and character-switch flows. An ally comes in after a short delay with an appear
 * action, and goes back by losing its summon controllers and playing a return action.
 * PreReturnPlayer and the IsAppearing flag feed IsValidLayoutChange, which blocks layout changes
 * while a swap or skill is in progress. Item pickups, quest failure and retry transitions, and
 * leader and party skills are handled too. Party-skill conditions are counted over the cards of
 * whichever party the coop mode implies.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public partial class InGameManager : Singleton<InGameManager>
{
	/// <summary>
	/// 指定位置に障害物が無いか調べ、もしあった場合指定位置との間の有効な召喚位置を返却する。
	/// </summary>
	public static Vector3 GetValidSummonPopPosition(Vector3 ownerPosition, float charaRadius, Vector3 popPosition)
	{
		// マスク
		int stageMask = 0;
		// NameToLayer returns -1 for an undefined layer name, and the & 31 keeps every shift
		// within 0 to 31, so such a name sets bit 31 rather than throwing.
		stageMask |= 1 << (LayerMask.NameToLayer("Stage") & 31);
		stageMask |= 1 << (LayerMask.NameToLayer("StageAction") & 31);
		stageMask |= 1 << (LayerMask.NameToLayer("StageObject") & 31);
		stageMask |= 1 << (LayerMask.NameToLayer("BreakableStageObject") & 31);
		stageMask |= 1 << (LayerMask.NameToLayer("StageCharaHit") & 31);
		stageMask |= 1 << (LayerMask.NameToLayer("HitStageOnly") & 31);
		stageMask |= 1 << (LayerMask.NameToLayer("Monster") & 31);

		// 少しキャラクターの後ろに座標を下げて、透明な障害物も取るようにする
		float distance = charaRadius * 2.1f;
		// The ray is stretched past popPosition by 2.1 radii. With charaRadius 0.5 and a target 2
		// units away, distance is 1.05 and the ray length is 3.05, so obstacles just behind the
		// target point are also found.
		Vector3 ownerPop = popPosition - ownerPosition;
		ownerPop += ownerPop.normalized * distance;
		Ray ray = new Ray(ownerPosition, ownerPop);
		RaycastHit hit = new RaycastHit();

		Vector3 offsetPos;

		// 操作キャラ前方に障害物があったら、障害物のヒット位置よりも距離をおいて召喚位置を決定する。
		if (Physics.Raycast(ray, out hit, ownerPop.magnitude, stageMask))
		{
			// 障害物の手前に設置する。
			offsetPos = hit.point + (ownerPop * -1).normalized * distance;

			// 補正した結果上にブレないようにする。
			if (0 > offsetPos.y)
			{
				// Only a negative height is changed: a corrected point below zero is raised to
				// exactly zero.
				offsetPos.y = 0;
			}
			popPosition = offsetPos;

			// A second ray from the owner to the corrected point checks that nothing stands in
			// between. The earlier hit is overwritten, and any blocker sends the summon back to
			// the owner's own position.
			Vector3 dir = popPosition - ownerPosition;
			Ray rayValidCheck = new Ray(ownerPosition, dir);
			if (Physics.Raycast(rayValidCheck, out hit, dir.magnitude, stageMask))
			{
				// 障害物の手前に設置する。
				popPosition = ownerPosition;
			}
		}

		// Ground and wall checks use a narrower mask than the obstacle ray: only Stage and
		// StageCharaHit count as enclosing geometry here.
		int aroundMask = 0;
		aroundMask |= 1 << (LayerMask.NameToLayer("Stage") & 31);
		aroundMask |= 1 << (LayerMask.NameToLayer("StageCharaHit") & 31);

		// 少し後ろの座標から下／前後左右に下ろして、空中でないか判定する。
		if (!Physics.Raycast(new Ray(popPosition, Vector3.down), Mathf.Infinity, aroundMask))
		{
			// With no ground under the point at any depth, the point is treated as midair and the
			// owner's position is used instead.
			popPosition = ownerPosition;
		}
		else
		{
			// The && chain short-circuits, so the remaining rays are skipped after the first miss.
			// All four horizontal axis rays must hit something at unlimited range; a single open
			// direction counts as outside the stage and falls back to the owner.
			bool isRayHit = true;	// falseなら空中なのでまずい
			isRayHit = isRayHit && Physics.Raycast(new Ray(popPosition, Vector3.forward), Mathf.Infinity, aroundMask);
			isRayHit = isRayHit && Physics.Raycast(new Ray(popPosition, Vector3.back), Mathf.Infinity, aroundMask);
			isRayHit = isRayHit && Physics.Raycast(new Ray(popPosition, Vector3.right), Mathf.Infinity, aroundMask);
			isRayHit = isRayHit && Physics.Raycast(new Ray(popPosition, Vector3.left), Mathf.Infinity, aroundMask);
			if (!isRayHit)
			{
				// 障害物の手前に設置する。
				popPosition = ownerPosition;
			}
		}
	
		// The result is the untouched popPosition, the point pulled back in front of an obstacle,
		// or ownerPosition whenever a validity check failed.
		return popPosition;
	}

	// 召喚プレイヤーを配置
	private void SetupSummonPlayerTransform(Character readerPlayer, Character slotPlayer)
	{
		// 前に
		float frontDist = 1.1f;
		// Both offsets are zero, so the target point is 1.1 units straight along the leader's
		// facing and the rotation equals the leader's.
		int frontDirectionOffset = 0;
		int frontRotationOffset = 0;
		Vector3 summonPopPositionOnTemporary = readerPlayer.myTransform.position + readerPlayer.myTransform.rotation * Quaternion.Euler(0f, frontDirectionOffset, 0f) * (Vector3.forward * frontDist);
		Quaternion summonRotationOnTemporary = readerPlayer.myTransform.rotation * Quaternion.Euler(0f, frontRotationOffset, 0f);
		SetupSummonCharaTransform(readerPlayer, slotPlayer, summonPopPositionOnTemporary, summonRotationOnTemporary, true);
	}

	/// <summary>
	/// 召喚キャラクタを出現させる
	/// </summary>
	private IEnumerator AppearSummonPlayerImpl(int pushedCharacterSlotNo)
	{
		// Both the current and the chosen UI slots are locked against switching here. They are
		// unlocked only in the appear action's completion callback, so an interrupted appear
		// leaves them locked.
		int currentSlotNo = InGameUI.GetUISlotNo(CurrentCharacterSlotNo);
		InGameUI.playerInfos[ currentSlotNo ].IsPlayerChangeable = false;
		int selectSlotNo = InGameUI.GetUISlotNo(pushedCharacterSlotNo);
		InGameUI.playerInfos[ selectSlotNo ].IsPlayerChangeable = false;
		Player nextPlayer = GetNextAppearPlayer(pushedCharacterSlotNo);
		// While IsAppearing is set, IsValidLayoutChange returns false.
		nextPlayer.IsAppearing = true;

		// 面倒くさいのでここで無くす。
		nextPlayer.PushVelocity = Vector3.zero;

		// The summon duration is read from the leader's current action skill before any waiting.
		// The later SummonPlayerController setup therefore uses the skill that triggered the
		// summon, even if the leader's state changes during the delay.
		Player readerPlayer = Singleton<CharacterManager>.I.myChara as Player;
		PlayerStateAction playerStateAction = readerPlayer.StateContext.CurrentState as PlayerStateAction;

		float summonPlayerTime = playerStateAction.Skill.summonPlayerTime;

		// The appear voice plays at once, while the body only appears after the 0.25 second wait
		// below.
		nextPlayer.PlayVoice(SoundManager.VoiceType.Appear);

		// 遅延される呼び出し時間
		float waitTime = 0.25f;
		// WaitForSeconds follows the time scale, so a slowed or paused game stretches this delay.
		yield return new WaitForSeconds(waitTime);

		// Positioning happens after the wait, so the spawn point follows where the leader stands
		// and faces at that moment.
		SetupSummonPlayerTransform(readerPlayer, nextPlayer);

		// 再度有効化する。
		nextPlayer.gameObject.SetActive(true);

		// キャラ切替中は見た目だけにしておくので、コントローラをDestory
		Destroy(nextPlayer.controller);

		// The summon is registered as soon as it becomes visible, before its appear action
		// finishes; ReturnSummonPlayer clears it again.
		Singleton<CharacterManager>.I.SummonPlayer = nextPlayer;

		// 帰還キャラ用のアクションを止める
		nextPlayer.animation.Stop(nextPlayer.unit.GetChangeReturnMotion(nextPlayer.CurrentWeaponSubType, CardModel.Param.JobStyleScene.InGame));

		// The appear action's state is kept so its completion callback can finish the setup once
		// the entrance motion ends.
		CharacterStateAction state =
		nextPlayer.PlayActionPath(
			nextPlayer.unit.GetChangeAppearActionName(nextPlayer.CurrentWeaponSubType, CardModel.Param.JobStyleScene.InGame),
			Character.ActingActionMode.Normal, false, null, true);

		// 終了時処理
		state.onCompleteAction = delegate
		{
			// An existing SummonPlayerAIController is reused; ReturnSummonPlayer destroys it, so a
			// fresh one is normally added.
			SummonPlayerAIController controller = nextPlayer.gameObject.GetComponent<SummonPlayerAIController>();
			if (null == controller)
			{
				controller = nextPlayer.gameObject.AddComponent<SummonPlayerAIController>();
			}
			// The leader and AI setup must come before OnCompleteSummonPlayerAppear, as the
			// existing note says.
			controller.SetLeaderCharacter(readerPlayer);
			controller.SetupAIController();

			// このコールでコントローラーが初期化されるので、AIの後に行う
			nextPlayer.OnCompleteSummonPlayerAppear(false, true);

			InGameUI.playerInfos[ currentSlotNo ].IsPlayerChangeable = true;
			InGameUI.playerInfos[ selectSlotNo ].IsPlayerChangeable = true;

			// 切り替えられるコンポーネント
			SummonPlayerController summonController = nextPlayer.gameObject.AddComponent<SummonPlayerController>();
			summonController.Setup(readerPlayer, summonPlayerTime);

			nextPlayer.RemoveRuleStatus();
			nextPlayer.RemovePlaceEffectStatus();
		};

		// 初期化モーション適用
		state.ApplyFirstMotion();
	}

	/// <summary>
	/// 召喚キャラクタを戻す
	/// </summary>
	public void ReturnSummonPlayer(Player player, System.Action onComplete = null)
	{
		// The registration is cleared first. The summon and AI controllers are then destroyed, and
		// PreReturnPlayer marks the player as returning before the return coroutine starts.
		Singleton<CharacterManager>.I.SummonPlayer = null;
		GameObject.Destroy(player.gameObject.GetComponent<SummonPlayerController>());
		GameObject.Destroy(player.gameObject.GetComponent<SummonPlayerAIController>());
		PreReturnPlayer(player);
		StartCoroutine(ReturnSummonPlayerImpl(player, onComplete));
	}

	private IEnumerator ReturnSummonPlayerImpl(Player player, System.Action onComplete)
	{
		// Captured once before any waiting. The flag picks the branch below and is passed,
		// inverted, to OnCompleteCharaChangeReturn.
		bool isPredationUnableAct = player.IsPredactionUnableAct();

		// キャラ帰還用のアクション
		if (player.IsDead())
		{
			// A dead player plays no return action; the coroutine polls each frame until the death
			// sequence reports complete.
			while (!player.IsCompleteDead)
			{
				yield return null;
			}
		}
		else if (!isPredationUnableAct)
		{
			// When the player cannot act, neither branch runs and the coroutine continues in the
			// same frame without waiting.
			CharacterStateAction state = 
			player.PlayActionPath(
				player.unit.GetChangeReturnActionName(player.CurrentWeaponSubType, CardModel.Param.JobStyleScene.InGame),
				Character.ActingActionMode.Normal, false, null, true);

			bool finished = false;

			// 帰還アニメの終了時処理
			state.onCompleteAction = delegate
			{
				finished = true;
			};

			// The finished flag is set only by the action's completion callback, so the wait lasts
			// exactly as long as the return action.
			while (!finished)
			{
				yield return null;
			}
		}

		// Every status of the returning player is told that the disappearance has finished.
		player.ForEachStatus((CharacterStatus s) =>
		{
			s.OnCompleteCharaChangeDisapper();
		});

		// 帰還完了時に戻るので、たまに透明になったまま帰還する事がある。
		player.OnCompleteCharaChangeReturn(!isPredationUnableAct);

		// The leader's rule and place-effect statuses are then switched back with
		// SetReservePlayer; statuses the leader lacks come back null and are skipped.
		Player readerPlayer = Singleton<CharacterManager>.I.myChara as Player;
		foreach (Refer.Status ruleStatus in CharacterStatusRule.ruleStatuses)
		{
			CharacterStatusRule status = readerPlayer.GetStatus(ruleStatus) as CharacterStatusRule;
			if (null != status)
			{
				status.SetReservePlayer();
			}
		}
		foreach (Refer.Status ruleStatus in CharacterStatusPlaceEffect.DerivationType)
		{
			CharacterStatusPlaceEffect status = readerPlayer.GetStatus(ruleStatus) as CharacterStatusPlaceEffect;
			if (null != status)
			{
				status.SetReservePlayer();
			}
		}

		// onComplete is optional and runs last, after all status updates.
		if (null != onComplete)
		{
			onComplete();
		}
	}

	/// <summary>
	/// キャラクタ切替用
	/// </summary>
	public void PlayAppearAnimation(Player player)
	{
		// The object is activated before any action is played on it.
		player.gameObject.SetActive(true);

		// 帰還キャラ用のアクションを止める
		player.animation.Stop(player.unit.GetChangeAppearMotion(player.CurrentWeaponSubType, CardModel.Param.JobStyleScene.InGame));

		CharacterStateAction state = 
		player.PlayActionPath(
			player.unit.GetChangeAppearActionName(player.CurrentWeaponSubType, CardModel.Param.JobStyleScene.InGame),
			Character.ActingActionMode.Normal, false, null, true);

		// Thinking is halted for the length of the appear action and resumed in its completion
		// callback.
		player.controller.isStopThinking = true;

		// 終了時処理
		state.onCompleteAction = delegate
		{
			player.controller.isStopThinking = false;
		};

		// 初期化モーション適用
		state.ApplyFirstMotion();
	}

	/// <summary>
	/// 表示に変更を与えて良い状態かを返す
	/// </summary>
	public bool IsValidLayoutChange()
	{
		// Null slots are ignored. Any player still appearing or returning blocks layout changes,
		// and so does a playing skill.
		foreach (var player in players)
		{
			if (player == null) continue;

			// 出現中
			if (player.IsReturning || player.IsAppearing)
			{
				return false;
			}
		}

		// スキルを使用中
		if (InGameUI.IsSkillPlaying)
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// 帰還中になっていて、戻れない不具合を防ぐ
	/// 必殺技前に呼ぶ
	/// </summary>
	public void PreReturnPlayer(Player player)
	{
		// The return flag is set right after OnBeforeCharaChangeReturn and before the target is
		// dropped.
		player.OnBeforeCharaChangeReturn();
		player.IsReturning = true;
		player.LostTarget();
		player.HideHpBar();
		// 交代に当たり判定が影響しないようにする
		player.characterController.enabled = false;
	}

	/// <summary>
	/// 帰還
	/// </summary>
	public CharacterStateAction ReturnPlayer(Player player, Player nextPlayer = null)
	{
		// The player is marked returning before the voice and action, and its collision stays
		// disabled unless the AI branch below re-enables it.
		PreReturnPlayer(player);

		player.PlayVoice(SoundManager.VoiceType.Return);

		// The result stays null whenever CanReturn is false, including every all-playable AI case,
		// so callers must accept a null state.
		CharacterStateAction state = null;
		if (CanReturn())
		{
			// キャラ帰還用のアクション
			state = 
			player.PlayActionPath(
				player.unit.GetChangeReturnActionName(player.CurrentWeaponSubType, CardModel.Param.JobStyleScene.InGame),
				Character.ActingActionMode.Normal, false, null, true);

			// 帰還アニメの終了時処理
			state.onCompleteAction = delegate
			{
				// On completion, OnCompleteCharaChangeReturn gets true; the AI branch below passes
				// false instead.
				player.OnCompleteCharaChangeReturn(true);
			};

			player.GetAttackEffect(Refer.Status.IgnoreAttack).IsEnabled = false;
		}

		// AIプレイ
		if (IsAllPlayableModeAI())
		{
			player.OnCompleteCharaChangeReturn(false);
			SetupPlayableAIPlayer(player, nextPlayer);
			player.characterController.enabled = true;
		}

		return state;
	}

	/// <summary>
	/// 帰還
	/// </summary>
	public void DamageBlastAndReturnPlayer(Player player, Vector3 velocity)
	{
		// PreReturnPlayer runs here and again inside ReturnPlayer after the blast, so the player
		// is flagged as returning during the whole knockback.
		PreReturnPlayer(player);
		StartCoroutine(this.DamageBlastAndReturnPlayerImpl(player, velocity));
	}
	private IEnumerator DamageBlastAndReturnPlayerImpl(Player player, Vector3 velocity)
	{
		player.DamageBlast(velocity);
		// The blast gets a 1.5 second scaled wait before the player is idled and returned with no
		// next player.
		yield return new WaitForSeconds(1.5f);
		player.Idle();
		ReturnPlayer(player,null);
	}

	/// <summary>
	/// 次のキャラに交代する際に、現在のキャラの帰還を行うか
	/// </summary>
	bool CanReturn()
	{
		// 全プレイ モードだったら帰還に入らない
		if (IsAllPlayableMode() && this.m_allPlayableController != null)
		{
			// Returning is skipped in all-playable mode once its controller exists, and always in
			// all-playable AI mode.
			return false;
		}

		// 全プレイの AI なら帰らない
		if (IsAllPlayableModeAI())
		{
			return false;
		}

		// 今の所は常に帰る
		return true;
	}

	/// <summary>
	/// アイテムを拾った
	/// </summary>
	public void CatchItem(Item item)
	{
		switch (item.type)
		{
			case Refer.ItemType.Gold:
				// If the server already applies the leader-skill bonus, the raw amount is added.
				// Otherwise the bonus is added locally and truncated: 100 gold at rate 0.15 gives
				// 115, while 7 gold gives 7 plus (int)1.05, so 8.
				if (Singleton<GlobalDataManager>.I.m_Player.info.isCalcGoldSoulUpLeaderSkillByServer == true)
					result.gold = result.gold + item.num;
				else
					result.gold = result.gold + (item.num + (int)(item.num * this.InGameLeaderSkill.GoldUpRate));
				Singleton<SoundManager>.I.Play(SoundManager.SE.gold, false, 0f);
				break;

			// Soul follows the same rule as gold, using SoulUpRate.
			case Refer.ItemType.Soul:
				if (Singleton<GlobalDataManager>.I.m_Player.info.isCalcGoldSoulUpLeaderSkillByServer == true)
					result.soul = result.soul + item.num;
				else
					result.soul = result.soul + (item.num + (int)(item.num * this.InGameLeaderSkill.SoulUpRate));
				Singleton<SoundManager>.I.Play(SoundManager.SE.get1, false, 0f);
				break;

			case Refer.ItemType.EventPoint:
				this.questTypeEventController.OnCatchItem(item);
				break;

			case Refer.ItemType.Card:
				result.cardIds.Add(item.id);
				break;

			case Refer.ItemType.Weapon:
				AddItemGetLog(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.COMMON_WEAPON));
				result.weaponIds.Add(item.id);
				Singleton<SoundManager>.I.Play(SoundManager.SE.get2, false, 0f);
				break;

			case Refer.ItemType.TownDecoration:
				result.ornamentIds.Add(item.id);
				break;
			// Special treasures are recorded by treasureId, not id, and play the pickup effect
			// only in Infinite mode.
			case Refer.ItemType.SpecialTreasure:
				if(IsInfinite){
					InGameUI.PlayTreasureGetEffect();
				}
				result.spTreasureIds.Add(item.treasureId);
				break;
			case Refer.ItemType.Item:
				result.itemIds.Add(item.id);
				// The rune log line depends on the IsRenderingAll setting; the item is recorded
				// and the sound played either way.
				if (Singleton<GlobalDataManager>.I.m_Config.IsRenderingAll)
				{
					AddItemGetLog(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.COMMON_RUNE));
				}
				Singleton<SoundManager>.I.Play(SoundManager.SE.lune_get, false, 0f);
				break;

 			case global::Refer.ItemType.RandomDropAccessory:
				result.randomDropAccessoryGroupIds.Add(item.id);
				break;

			// Item types with no case here are ignored.
			case Refer.ItemType.Sp:
				CureSp(item.num, item.target);
				break;

			case Refer.ItemType.Hp:
				CatchHp(item.num);
				break;
		}
	}
	// アイテムの出現量
	public int GetCatchItemNum(int itemId)
	{
		int catchCount = 0;
		// Returns zero when there is no result or no picked-up items. Otherwise it counts entries
		// whose value equals itemId, so the same item picked up three times gives 3.
		if(result == null){ return catchCount; }
	
		var items = result.itemIds;
		if(items != null && items.Count > 0){
			// ToArray copies the list before iterating.
			foreach(var catchItemId in items.ToArray()){
				if(catchItemId.value == itemId){
					catchCount++;
				}
			}
		}
		return catchCount;
	}
	/// <summary>
	/// HP回復アイテムを拾った
	/// </summary>
	private void CatchHp(int hp)
	{
		if (Singleton<CharacterManager>.I.myChara == null)
		{
			return;
		}

		// The same HealData, built with the leader's heal-up rate and value, is applied to the
		// leader and to each non-null helper. Helpers are therefore healed with the leader's
		// bonuses.
		AttackTable.HitData hitData = new AttackTable.HitData();
		hitData.value = hp;
		hitData.target = 2;
		hitData.type = 0;
		float healUpRate = Singleton<CharacterManager>.I.myChara.GetHealUpRate();
		int healUpValue = Singleton<CharacterManager>.I.myChara.GetHealUpValue();
		HealData healData = new HealData(hp, hitData, null, 0f, true, healUpRate, healUpValue, false, false, false);
		if (Singleton<CharacterManager>.I.myChara != null)
		{
			Singleton<CharacterManager>.I.myChara.Heal(healData, true, true);
		}
		Character[] helpers = Singleton<CharacterManager>.I.helpers;
		foreach (Character character in helpers)
		{
			if (character != null)
			{
				character.Heal(healData);
			}
		}
		Singleton<SoundManager>.I.Play(SoundManager.SE.recover, false, 0f);
	}

	/// <summary>
	/// クエスト失敗処理
	/// </summary>
	public void FailedQuest()
	{
		// The in-game key is saved and cleared and the battle UI hidden before either branch runs.
		Singleton<GlobalDataManager>.I.SaveAndClearInGameKey();
		Singleton<InGameManager>.I.InGameUI.gameObject.SetActive(false);
		Singleton<UIManager>.I.UIBossHpRoot.gameObject.SetActive(false);

		float waitTime = 0f;
		// Scenario quests leave straight for the area scene, with no logo, jingle or fade.
		if (Singleton<InGameManager>.I.IsScenario)
		{
			SceneManager.ChangeOutGame(OutGameManager.Scene.Area);
		}
		else
		{
			waitTime = 2f;
			// The time scale is reset to 1 so the failure presentation runs at normal speed.
			Singleton<TimeManager>.I.SetTimeScale(1f);

			// A quest-specific failure logo is used when one exists; otherwise the generic
			// mission-failed logo is shown.
			if (CheckQuestLogo(QuestLogoType.Failed))
			{
				SetupQuestLogo(QuestLogoType.Failed, false);
			}
			else
			{
				SetupLogo(LogoType.MissionFailed, false);
			}

			Singleton<SoundManager>.I.Play(SoundManager.JINGLE.Missionfaild, false);

			// フェードアウト
			Singleton<TransitionManager>.I.FadeOut(waitTime, 3f, null, delegate
			{
				// ステージとキャラクタのリソースの解放
				Singleton<StageManager>.I.Cleanup(true);
				Singleton<CharacterManager>.I.CleanupAllCharacter();

				// In coop, the match is stopped first. Single2p games then go to the area scene
				// and other coop games to the portal.
				if (Singleton<CoopManager>.I.IsCoop)
				{
					Singleton<CoopManager>.I.StopMatch(
					delegate
					{
						if (CoopManager.GameType.Single2p == Singleton<CoopManager>.I.gameType)
						{
							SceneManager.ChangeOutGame(OutGameManager.Scene.Area);
						}
						else
						{
							SceneManager.ChangeOutGame(OutGameManager.Scene.Portal);
						}
					}
					);
				}
				else
				{
					Message.Common_msg[] hints = new Message.Common_msg[]{
					Message.Common_msg.HINT_61, Message.Common_msg.HINT_62,
					Message.Common_msg.HINT_63, Message.Common_msg.HINT_64
					};
					// The saved counter picks one of four hints and is advanced modulo 4, so
					// failures cycle through them. A stored value of 3 shows HINT_64 and stores 0.
					int hintIndex = Singleton<GlobalDataManager>.I.m_CommonSaveData.showParam.questFailedHint % hints.Length;
					Singleton<GlobalDataManager>.I.m_CommonSaveData.showParam.questFailedHint = (Singleton<GlobalDataManager>.I.m_CommonSaveData.showParam.questFailedHint + 1) % hints.Length;
					Message.Common_msg message = hints[hintIndex];
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(message), delegate(Dialog.Result r)
					{
						// After the dialog closes, a 0.25 second real-time wait runs even if the
						// time scale is zero. The exit scene then depends on online mode, explore
						// quest, Infinite mode, or the area by default.
						StartCoroutine(WaitForSecondsIgnoreTimeScale(0.25f,delegate()	{
							if (Singleton<NetworkManager>.I.m_IsOnlineMode)
							{
								if (CoopManager.GameType.Single2p == Singleton<CoopManager>.I.gameType)
								{
									SceneManager.ChangeOutGame(OutGameManager.Scene.Area);
								}
								else
								{
									SceneManager.ChangeOutGame(OutGameManager.Scene.Portal);
								}
							}
							else if (Singleton<GlobalDataManager>.I.isExploreQuest)
							{
								SceneManager.ChangeOutGame(OutGameManager.Scene.Explore);
							}
							else if (this.IsInfinite)
							{
								SceneManager.ChangeDungeonScene();
							}
							else
							{
								SceneManager.ChangeOutGame(OutGameManager.Scene.Area);
							}
						}));
					}, false);
				}
			});
		}
	}

	/// <summary>
	/// クエストのリトライ
	/// </summary>
	public void RetryQuest()
	{
		// The scene reloads only when the asset check reports valid; on failure nothing further
		// happens here.
		System.Action<bool> onCompleteAssetDownload = delegate(bool isValid)
		{
			if (isValid)
			{
				Util.GCCollect();
				SceneManager.ChangeScene(SceneManager.Scene.InGame);
			}
		};

		StartCoroutine(Singleton<GlobalDataManager>.I.assetVersionCheck.CheckVersionStartupDownloadBundles(this, onCompleteAssetDownload));
	}

	/// <summary>
	/// realtimeSinceStartup ignores Time.timeScale, so the wait length holds while the game is
	/// paused. It is polled once per frame at end of frame, so it may overshoot by up to a frame.
	/// </summary>
	private IEnumerator WaitForSecondsIgnoreTimeScale(float pauseTime, System.Action onComplete) 
	{
		// 現在のタイムスケールで、実経過時間の絶対待機時間を計算する
		float pauseFinishTime = Time.realtimeSinceStartup + pauseTime;
		
		// ポーズが完了するまでは、常にループする
		while (Time.realtimeSinceStartup < pauseFinishTime)
		{ 
			yield return new WaitForEndOfFrame();
		}
		
		if (null != onComplete)
		{
			onComplete();
		}
	}

	// リーダーと協力者のスキルをセットアップ
	void SetupLeaderSkill(List<LeaderSkill> setLeaderSkillList = null)
	{
		// The coop leader-skill ids are reset first and are set again only in the coop branch.
		Singleton<InGameManager>.I.CoopLeaderSkillId = 0;
		Singleton<InGameManager>.I.CoopLeaderSkillCardId = 0;

		if(Singleton<CoopManager>.I.IsCoop == false)
		{
			// リーダーのスキルをセットアップ
			var cardParam = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits[0].Card;
			// An lsId of -1 means the card has no leader skill. The first hand unit's card is
			// taken as the leader.
			if (cardParam.lsId != -1)
			{
				LeaderSkill skill = LeaderSkill.Create(cardParam);
				if (null != setLeaderSkillList)
				{
					setLeaderSkillList.Add(skill);
				}
				InGameLeaderSkill.SetupMyLeaderSkill(skill);
			}

			// フレンドのスキルをセットアップ
			if(Singleton<GlobalDataManager>.I.m_HelperInfo != null)
			{
				// A friend's skill applies only if the friend is followed or the skill is forced,
				// and a helper card exists.
				if (Singleton<GlobalDataManager>.I.m_HelperInfo.following || Singleton<GlobalDataManager>.I.m_HelperInfo.ForceLeaderSkill)
				{
					if (Singleton<GlobalDataManager>.I.m_Helper != null)
					{
						cardParam = Singleton<GlobalDataManager>.I.m_Helper.Card;
						if (cardParam.lsId != -1)
						{
							LeaderSkill skill = LeaderSkill.Create(cardParam);
							if (null != setLeaderSkillList)
							{
								setLeaderSkillList.Add(skill);
							}
							InGameLeaderSkill.SetupFriendLeaderSkill(skill);
						}
					}

				}
			}
			// モンスター固定クエストの場合はスキルを設定する
			if(Singleton<GlobalDataManager>.I.m_CurrentQuest != null && Singleton<GlobalDataManager>.I.m_CurrentQuest.IsMonsterHelperQuest == true &&
				Singleton<GlobalDataManager>.I.m_HelperMonsterInfo != null)
			{
				// On monster-helper quests SetupFriendLeaderSkill is called again with the
				// monster's skill, so it can run twice in one setup.
				LeaderSkill skill = LeaderSkill.Create(Singleton<GlobalDataManager>.I.m_HelperMonsterInfo.leaderSkill);
				if (null != setLeaderSkillList)
				{
					setLeaderSkillList.Add(skill);
				}
				InGameLeaderSkill.SetupFriendLeaderSkill(skill);
			}
		}
		else
		{
			// Only slots whose user is the room host are considered.
			int leaderUserId = Singleton<CoopManager>.I.RoomInfo.userLobby.hostUserId;
			CardModel.Param leaderCard = null;
			foreach (RoomModel.SlotInfo slotInfo in Singleton<CoopManager>.I.RoomInfo.userLobby.slotInfos)
			{
				RoomModel.UserInfo userInfo = slotInfo.userInfo;
				if (null == userInfo)
				{
					continue;
				}
				if (leaderUserId != userInfo.userId)
				{
					continue;
				}

				if (Singleton<CoopManager>.I.IsCoop2p)
				{
					// In 2p coop the host has several cards and the first equipment's ucid selects
					// the leader card. Otherwise the single card is used only if its ucId matches
					// the equipment.
					string equipUCID = userInfo.equipments[0].ucid;
					foreach (CardModel.Param param in userInfo.cards)
					{
						if (param.ucId == equipUCID)
						{
							leaderCard = param;
							break;
						}
					}
				}
				else
				{
					string equipUCID = userInfo.equipment.ucid;
					if (userInfo.card.ucId == equipUCID)
					{
						leaderCard = userInfo.card;
					}
				}
			}
			// The host's skill is applied as a friend skill, and its ids are stored for later use.
			if (null != leaderCard && leaderCard.lsId != -1)
			{
				LeaderSkill skill = LeaderSkill.Create(leaderCard);
				if (null != setLeaderSkillList)
				{
					setLeaderSkillList.Add(skill);
				}
				InGameLeaderSkill.SetupFriendLeaderSkill(skill);
				Singleton<InGameManager>.I.CoopLeaderSkillId = leaderCard.lsId;
				Singleton<InGameManager>.I.CoopLeaderSkillCardId = leaderCard.cardId;
			}
		}
	}

	/// <summary>
	/// パーティスキルをセットアップ
	/// </summary>
	void SetupPartySkill(List<LeaderSkill> lsList)
	{
		for (int ii = 0; ii < generate.partySkillInfo.Count; ii++)
		{
			var partySkillInfo = generate.partySkillInfo[ii];

			// The first time a party-skill uId appears, its entry is seeded with every skill in
			// lsList. Each party skill entry with that uId is then added, so duplicate uIds add to
			// one entry without reseeding.
			if (InGamePartySkills.ContainsKey(partySkillInfo.uId) == false)
			{
				InGameLeaderSkill value = new InGameLeaderSkill();

				for (int skillIndex = 0; skillIndex < lsList.Count; skillIndex++)
				{
					value.SetupPartySkill(lsList[skillIndex]);
				}
				InGamePartySkills.Add(partySkillInfo.uId, value);
			}

			var data = InGamePartySkills[partySkillInfo.uId];
			data.SetupPartySkill(LeaderSkill.Create(partySkillInfo));
		}
	}

	/// <summary>
	/// 与えられたスキルが有効なスキルかどうかを返す
	/// </summary>
	public bool IsValidPartyTargetLeaderSkill(LeaderSkill skill)
	{
		// A None category is never valid. Otherwise the skill is valid when at least border
		// characters qualify, so a border of 0 always passes.
		if (skill.partyTargetEffectUp.type == LeaderSkill.TargetTypeCategory.None)
		{
			return false;
		}
		int borderValue = skill.partyTargetEffectUp.border;
		// EventType always counts matches of the target type. Other categories with a nonzero
		// border count distinct kinds across the party instead.
		bool isTypeNum = skill.partyTargetEffectUp.type == LeaderSkill.TargetTypeCategory.EventType ? false : borderValue != 0;

		// 対象となるキャラクタ数をカウント
		int count = CountOfLeaderSkillTarget(skill.partyTargetEffectUp.type, skill.partyTargetEffectUp.targetType, isTypeNum);
		return borderValue <= count;
	}
	
	/// <summary>
	/// 最大でどれだけのTargetUpがあったか
	/// </summary>
	public int GetPartyConditionUpValue(LeaderSkill skill)
	{
		int borderValue = skill.partyTargetEffectUp.border;
		bool isTypeNum = skill.partyTargetEffectUp.type == LeaderSkill.TargetTypeCategory.EventType ? false : borderValue != 0;

		// 対象となるキャラクタ数をカウント
		var count = CountOfLeaderSkillTarget(skill.partyTargetEffectUp.type, skill.partyTargetEffectUp.targetType, isTypeNum);
		// Each qualifying character beyond the border adds one more step. With border 3, 5
		// qualifying and value 2, the result is (5-3+1)*2 = 6; with only 1 qualifying it is -2.
		return ((count - borderValue + 1) * skill.partyTargetEffectUp.value);
	}

	int CountOfLeaderSkillTarget(LeaderSkill.TargetTypeCategory category, int type, bool isTypeNum)
	{
		// The cards counted depend on the mode. Coop2p counts the own hand plus the buddy's units.
		// Coop4 counts one unit from each applied slot among the first four. Otherwise the own
		// hand plus the helper card are used.
		List<CardModel.Param> helpers = new List<CardModel.Param>();
		if (Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop2p)
		{
			foreach (var i in Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits)
				helpers.Add(i.Card);
			if (Singleton<CoopManager>.I.buddyInfo != null)
			{
				foreach (var p in Singleton<CoopManager>.I.buddyInfo.UnitParams)
					helpers.Add(p.Card);
			}
		}
		else if (Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop4)
		{
			for (int slotNo = 0; slotNo < 4; slotNo++)
			{
				if (Singleton<CoopManager>.I.SlotList[slotNo].status != RoomModel.SlotInfo.Status.APPLIED)
					continue;

				CoopManager.ClientInfo coopClientInfo = Singleton<CoopManager>.I.SlotList[slotNo].clientInfo;
				if (coopClientInfo == null)
					continue;

				UnitModel.Param helper = coopClientInfo.UnitParam;
				if (helper == null)
					continue;

				helpers.Add(helper.Card);
			}
		}
		else
		{
			foreach (var i in Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits)
				helpers.Add(i.Card);
			var helper = Singleton<GlobalDataManager>.I.m_Helper;
			if (helper != null)
				helpers.Add(helper.Card);
		}

		int count = 0;

		if (isTypeNum)
		{
			// Distinct mode counts how many different kinds the party covers. Weapon types 1, 1
			// and 3 give 2, and both tribe types of a card count.
			List<int> checkType = new List<int>(helpers.Count);
			for (int i = 0; i < helpers.Count; i++)
			{
				var itemType1 = -1;
				var itemType2 = -1;

				var helper = helpers[i];

				switch (category)
				{
					case LeaderSkill.TargetTypeCategory.WeaponType:
						itemType1 = (int)helper.WeaponType;
						break;

					case LeaderSkill.TargetTypeCategory.TribeType:
						itemType1 = helper.tribeType1;
						itemType2 = helper.tribeType2;
						break;

					case LeaderSkill.TargetTypeCategory.EventType:
						itemType1 = helper.eventType;
						break;

					case LeaderSkill.TargetTypeCategory.ElementType:
						// Element 0 is skipped; continue here moves on to the next card, not out
						// of the switch.
						if (helper.elementType == 0)
						{
							continue;
						}
						itemType1 = helper.elementType;
						break;
				}

				// カウントに含める
				if (itemType1 >= 0 && !checkType.Contains(itemType1))
				{
					count++;
					checkType.Add(itemType1);
				}
				if (itemType2 >= 0 && !checkType.Contains(itemType2))
				{
					count++;
					checkType.Add(itemType2);
				}
			}
		}
		else
		{
			// Matching mode counts cards whose attribute equals type; All counts every card, and
			// element 0 is again skipped.
			for (int i = 0; i < helpers.Count; i++)
			{
				var helper = helpers[i];

				switch (category)
				{
					case LeaderSkill.TargetTypeCategory.WeaponType:
						if ((int)helper.WeaponType == type)
						{
							count++;
						}
						break;

					case LeaderSkill.TargetTypeCategory.TribeType:
						if (helper.IsTribe(type))
						{
							count++;
						}
						break;

					case LeaderSkill.TargetTypeCategory.EventType:
						if (helper.eventType == type)
						{
							count++;
						}
						break;

					case LeaderSkill.TargetTypeCategory.ElementType:
						if (helper.elementType == 0)
						{
							continue;
						}
						if (helper.elementType == type)
						{
							count++;
						}
						break;

					case LeaderSkill.TargetTypeCategory.All:
						count++;
						break;
				}
			}
		}
		
		return count;
	}
	/// <summary>
	/// 指定グループの敵を取得する
	/// </summary>
	public List<Enemy> GetEnemyDatasFromGroup(int stageId, int groupId)
	{
		// A groupId of -1 returns every enemy of the stage; any other value keeps only that group,
		// in stage order.
		Stage stage = stages[stageId];
		List<Enemy> retEnemyList = new List<Enemy>();
		for (int ii = 0; ii < stage.enemies.Count; ii++)
		{
			Enemy enemy = stage.enemies[ii];

			// グループが異なる
			if (groupId != -1 && enemy.data.group != groupId)
			{
				continue;
			}

			retEnemyList.Add(enemy);
		}

		return retEnemyList;
	}
}
