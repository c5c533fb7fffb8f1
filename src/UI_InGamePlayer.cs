/*
 * Drives one in-game party member's portrait slot: each frame it decides whether that member can
 * be swapped in or revived, and fades the change button between gray and white to show it. It also
 * keeps the baton-touch, auto-support, touch-off and directive-AI icons in step with the
 * character's timers and skill states. A click runs the same checks in
 * IsEnableCharaChangeOrRevive, IsEnableRevive and IsEnableChange, then opens a continue dialog or
 * performs the swap in ChangePlayer. Slot entries share the IsPlayerChangeable flag through
 * InGameUI.playerInfos, so a swap started from one entry locks both the outgoing and incoming
 * entries. SetupRelay switches the panel from the HP/SP view to a floor-number view for
 * relay-style modes.
 */
using System;
using UnityEngine;

public class UI_InGamePlayer : UI_InGameCharacter
{
	private void Awake()
	{
		// Entries start unlocked; ChangePlayer clears this flag on both sides of a swap, and
		// IsEnableChange and IsEnableRevive read it.
		this.IsPlayerChangeable = true;
		this.PlayerChangeableTimer = 0f;
		// In four-player co-op the swap button is hidden for good, which matches IsEnableChange
		// refusing every swap when IsCoop4 is set.
		bool isCoop4 = Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop4;
		if (isCoop4)
		{
			this.charaChangeButton.gameObject.SetActive(false);
		}
	}

	protected override void Update()
	{
		// Base update runs first so the shared character state is current before the swap and
		// revive checks read it.
		base.Update();
		// Highlighted means the button should drift toward white: a dead or puppet member is
		// judged by revive rules, a living one by swap rules.
		bool isHighlighted = false;
		bool canChangeOrRevive = this.IsEnableCharaChangeOrRevive();
		if (canChangeOrRevive)
		{
			bool isDeadOrPuppet = this.player.IsDead() || this.player.IsEnemyPuppet;
			if (isDeadOrPuppet)
			{
				bool canRevive = this.IsEnableRevive();
				if (canRevive)
				{
					isHighlighted = true;
				}
			}
			else
			{
				bool canChange = this.IsEnableChange();
				if (canChange)
				{
					isHighlighted = true;
				}
			}
		}
		// The counter moves 4 units per second and is clamped to 0..1, so a full fade takes 0.25
		// seconds at normal time scale.
		if (isHighlighted)
		{
			bool isBelowMax = this.colorChangeCounter < 1f;
			if (isBelowMax)
			{
				this.colorChangeCounter += Singleton<TimeManager>.I.DeltaTime3D * 4f;
				bool isOverMax = this.colorChangeCounter > 1f;
				if (isOverMax)
				{
					this.colorChangeCounter = 1f;
				}
			}
		}
		else
		{
			bool isAboveMin = this.colorChangeCounter > 0f;
			if (isAboveMin)
			{
				this.colorChangeCounter -= Singleton<TimeManager>.I.DeltaTime3D * 4f;
				bool isUnderMin = this.colorChangeCounter < 0f;
				if (isUnderMin)
				{
					this.colorChangeCounter = 0f;
				}
			}
		}
		// The blend factor is 1 - cos(pi/2 * counter), an ease-in curve. At counter 0.5 it is
		// about 0.293, giving a gray level near 0.82; at 0 the button is 0.75 gray and at 1 it is
		// white.
		this.charaChangeButton.color = Color.Lerp(new Color(0.75f, 0.75f, 0.75f, 1f), Color.white, 1f - Mathf.Cos(Mathf.PI * 0.5f * this.colorChangeCounter));
		// The touch-off icon is updated after the highlight is computed, and IsEnableChange reads
		// that icon, so the highlight uses the icon state from the previous frame.
		this.UpdateBatonTouchIcon();
		this.UpdateAutoSupportIcon();
		this.UpdateTouchOffTimer();
		this.UpdateDirectiveAIIcon();
	}

	/// <summary>
	/// Guards run in order and return false at the first one that fails. Cheap game-state gates
	/// come first, then the stage must be in its Playing state and not warping, then the local
	/// character must exist and not be mid-skill. The extra rules near the end apply only outside
	/// four-player co-op.
	/// </summary>
	public bool IsEnableCharaChangeOrRevive()
	{
		// Blocks only when both normal operation and character change are off; either one alone
		// lets the check continue.
		bool isOperationLocked = !Singleton<InGameManager>.I.IsValidOperation && !Singleton<InGameManager>.I.IsValidCharaChange;
		if (isOperationLocked)
		{
			return false;
		}
		bool hasNoPlayer = this.player == null;
		if (hasNoPlayer)
		{
			return false;
		}
		// The member must still be registered in the manager's players array at its own slot
		// number.
		bool hasNoSlotPlayer = Singleton<InGameManager>.I.players[this.player.PlayerSlotNo] == null;
		if (hasNoSlotPlayer)
		{
			return false;
		}
		bool isReturning = this.player.IsReturning;
		if (isReturning)
		{
			return false;
		}
		// A public flag set elsewhere; while it is true no change or revive is offered.
		bool isCharaChangeCounterPlaying = this.isCharaChangeCounterPlaying;
		if (isCharaChangeCounterPlaying)
		{
			return false;
		}
		bool isStageInvalid = !Singleton<StageManager>.IsValid();
		if (isStageInvalid)
		{
			return false;
		}
		bool hasNoStateContext = Singleton<StageManager>.I.StateContext == null;
		if (hasNoStateContext)
		{
			return false;
		}
		bool hasNoCurrentState = Singleton<StageManager>.I.StateContext.CurrentState == null;
		if (hasNoCurrentState)
		{
			return false;
		}
		bool isNotPlaying = !(Singleton<StageManager>.I.StateContext.CurrentState is StageManagerStatePlaying);
		if (isNotPlaying)
		{
			return false;
		}
		bool isDuringWarp = Singleton<StageManager>.I.IsDuringWarp;
		if (isDuringWarp)
		{
			return false;
		}
		bool isCharacterManagerInvalid = !Singleton<CharacterManager>.IsValid();
		if (isCharacterManagerInvalid)
		{
			return false;
		}
		Character myChara = Singleton<CharacterManager>.I.myChara;
		bool hasNoMyChara = myChara == null;
		if (hasNoMyChara)
		{
			return false;
		}
		bool isSkillPlaying = myChara.IsSkillPlaying;
		if (isSkillPlaying)
		{
			return false;
		}
		bool isNotCoop4 = !Singleton<CoopManager>.I.IsCoop4;
		if (isNotCoop4)
		{
			bool isNormalAction = myChara.ActingAction == Character.ActingActionMode.Normal;
			if (isNormalAction)
			{
				// With the local character acting normally, this passes only when normal operation
				// is off and character change is on. Together with the first guard, that is
				// exactly the state where only character change is allowed.
				bool isChangeBlocked = Singleton<InGameManager>.I.IsValidOperation || !Singleton<InGameManager>.I.IsValidCharaChange;
				if (isChangeBlocked)
				{
					return false;
				}
			}
			bool isStatusBlocking = !this.IsCharaChangeEnableStatus();
			if (isStatusBlocking)
			{
				return false;
			}
			bool isPlayersAppearing = Singleton<InGameManager>.I.IsPlayersAppearing();
			if (isPlayersAppearing)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Four-player co-op requires the local character to be alive, continues to remain and the
	/// target to be completely dead. Two-player co-op needs only continues. Otherwise, regular
	/// slots count as revivable while their object is inactive in the hierarchy; slot 4 and plural
	/// helpers count as revivable while it is active. Every non-four-player case is then vetoed if
	/// the current character's entry is locked or is unable to act due to predation.
	/// </summary>
	private bool IsEnableRevive()
	{
		bool canRevive = false;
		bool isCoop = Singleton<CoopManager>.I.IsCoop4;
		if (isCoop)
		{
			canRevive = Singleton<CharacterManager>.I.myChara.IsAlive();
			bool isContinueBlocked = !Singleton<CoopManager>.I.canCoopContinue() || !this.player.IsCompleteDead;
			if (isContinueBlocked)
			{
				canRevive = false;
			}
		}
		else
		{
			bool isCoop2 = Singleton<CoopManager>.I.IsCoop2p;
			if (isCoop2)
			{
				canRevive = Singleton<CoopManager>.I.canCoopContinue();
			}
			else
			{
				bool isRegularSlot = this.player.PlayerSlotNo != 4 && !Singleton<InGameManager>.I.CheckPluralHelper(this.player.PlayerSlotNo);
				if (isRegularSlot)
				{
					canRevive = !this.player.gameObject.activeInHierarchy;
				}
				else
				{
					canRevive = this.player.gameObject.activeInHierarchy;
				}
			}
			// Character slot numbers and UI slot numbers differ, so the current character's slot
			// is mapped through GetUISlotNo before indexing playerInfos.
			int uislotNo = Singleton<InGameManager>.I.InGameUI.GetUISlotNo(Singleton<InGameManager>.I.CurrentCharacterSlotNo);
			UI_InGamePlayer currentPlayerInfo = Singleton<InGameManager>.I.InGameUI.playerInfos[uislotNo];
			bool isCurrentBlocked = !currentPlayerInfo.IsPlayerChangeable || (currentPlayerInfo.player != null && currentPlayerInfo.player.IsPredactionUnableAct());
			if (isCurrentBlocked)
			{
				canRevive = false;
			}
		}
		return canRevive;
	}

	/// <summary>
	/// Returns true only for a member other than the current one, outside four-player co-op, not a
	/// plural helper, not permanently barred, with both its own entry and the current entry
	/// unlocked, and with no touch-off icon showing.
	/// </summary>
	public bool IsEnableChange()
	{
		bool isCoop = Singleton<CoopManager>.I.IsCoop4;
		if (isCoop)
		{
			return false;
		}
		bool isCoopHelperSlot = Singleton<CoopManager>.I.IsCoop4 && this.player.PlayerSlotNo == 4;
		if (isCoopHelperSlot)
		{
			return false;
		}
		bool isPluralHelper = Singleton<InGameManager>.I.CheckPluralHelper(this.player.PlayerSlotNo);
		if (isPluralHelper)
		{
			return false;
		}
		bool isAlwaysChangeDisable = this.IsAlwaysChangeDisable;
		if (isAlwaysChangeDisable)
		{
			return false;
		}
		int targetUISlotNo = Singleton<InGameManager>.I.InGameUI.GetUISlotNo(this.player.PlayerSlotNo);
		int currentUISlotNo = Singleton<InGameManager>.I.InGameUI.GetUISlotNo(Singleton<InGameManager>.I.CurrentCharacterSlotNo);
		// Both ends of the swap must be unlocked. Right after a swap, ChangePlayer locks both
		// entries, which blocks a second swap from either side.
		bool isNotChangeable = !Singleton<InGameManager>.I.InGameUI.playerInfos[targetUISlotNo].IsPlayerChangeable || !Singleton<InGameManager>.I.InGameUI.playerInfos[currentUISlotNo].IsPlayerChangeable;
		if (isNotChangeable)
		{
			return false;
		}
		bool isCurrentCharacter = this.player.PlayerSlotNo == Singleton<InGameManager>.I.CurrentCharacterSlotNo;
		if (isCurrentCharacter)
		{
			return false;
		}
		// The touch-off icon's visibility is the gate here; UpdateTouchOffTimer keeps it in step
		// with the player's IsInvalidChange.
		bool activeSelf = this.touchOffIcon.gameObject.activeSelf;
		return !activeSelf;
	}

	private void OnClickCharacter(GameObject buttonObj)
	{
		// In auto mode a living, not permanently barred member is requested directly through
		// RequestChangePlayer, skipping the other checks below.
		bool isAutoChange = Singleton<InGameManager>.I.IsAutoMode && !this.IsAlwaysChangeDisable && !this.player.IsDead();
		if (isAutoChange)
		{
			Singleton<InGameManager>.I.RequestChangePlayer(this.player.PlayerSlotNo);
		}
		else
		{
			bool isDisabled = !this.IsEnableCharaChangeOrRevive();
			if (!isDisabled)
			{
				bool isDeadOrPuppet = this.player.IsDead() || this.player.IsEnemyPuppet;
				// Dead or puppet members take the revive path; every other member goes to
				// ChangePlayer.
				if (isDeadOrPuppet)
				{
					bool isCoop = Singleton<CoopManager>.I.IsCoop;
					if (isCoop)
					{
						// In co-op the dialogs are checked in order: no continues left first,
						// then, in four-player co-op only, a member whose client has left. Only
						// then is the revive checked.
						bool cannotContinue = !Singleton<CoopManager>.I.canCoopContinue();
						if (cannotContinue)
						{
							Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.CONTINUE_NO_CONTINUE_COUNT), null, false);
						}
						else
						{
							bool hasLeft = Singleton<CoopManager>.I.IsCoop4 && this.IsCoopLeavePlayer();
							if (hasLeft)
							{
								Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.ERR_COOP_CONTINUE_ALREADY_LEAVE), null, false);
							}
							else
							{
								bool canRevive = this.IsEnableRevive();
								if (canRevive)
								{
									Singleton<InGameManager>.I.InGameUI.CallOneCharaContinueDialog(this.player.PlayerSlotNo);
								}
							}
						}
					}
					else
					{
						bool canRevive = this.IsEnableRevive();
						if (canRevive)
						{
							Singleton<InGameManager>.I.InGameUI.CallOneCharaContinueDialog(this.player.PlayerSlotNo);
						}
					}
				}
				else
				{
					this.ChangePlayer();
				}
			}
		}
	}

	/// <summary>
	/// Returns true only when a swap was actually performed. A refused check, a busy
	/// all-playable-AI state, or a subscribed OnClickedIcon handler all return false.
	/// </summary>
	public bool ChangePlayer()
	{
		bool cannotChange = !this.IsEnableChange();
		bool result;
		if (cannotChange)
		{
			// The dialog opens only for permanently barred members; other refusals fail silently.
			this.OpenChangeDisableDialog();
			result = false;
		}
		else
		{
			bool isAllPlayableAI = Singleton<InGameManager>.I.IsAllPlayableModeAI();
			if (isAllPlayableAI)
			{
				// When all playable members are AI-driven, a swap is skipped while this member is
				// in predation or while the UI is playing its appear sequence.
				bool isBusy = this.player.IsPredation() || Singleton<InGameManager>.I.InGameUI.IsAppearing;
				if (isBusy)
				{
					result = false;
					return result;
				}
			}
			// Subscribers replace the swap entirely: they are invoked and nothing else happens.
			bool hasClickHandler = this.onClickedIcon != null;
			if (hasClickHandler)
			{
				this.onClickedIcon();
				result = false;
			}
			else
			{
				int targetUISlotNo = Singleton<InGameManager>.I.InGameUI.GetUISlotNo(this.player.PlayerSlotNo);
				int currentUISlotNo = Singleton<InGameManager>.I.InGameUI.GetUISlotNo(Singleton<InGameManager>.I.CurrentCharacterSlotNo);
				// Locks both entries before the swap so no other entry can start a swap while
				// return and appear run.
				Singleton<InGameManager>.I.InGameUI.playerInfos[currentUISlotNo].IsPlayerChangeable = false;
				Singleton<InGameManager>.I.InGameUI.playerInfos[targetUISlotNo].IsPlayerChangeable = false;
				// The outgoing character is the local character, cast to Player, and is handed to
				// ReturnPlayer below.
				Player player = (Player)Singleton<CharacterManager>.I.myChara;
				bool useAllPlayableController = Singleton<InGameManager>.I.IsAllPlayableMode() && Singleton<InGameManager>.I.GetAllPlayableController() != null && !Singleton<InGameManager>.I.IsPlayersAppearing();
				if (useAllPlayableController)
				{
					Singleton<InGameManager>.I.GetAllPlayableController().CharacterChange(this.player, player);
				}
				// The baton-touch flag is set before AppearPlayer so the incoming member appears
				// with the skill armed.
				bool canBatonTouch = this.player.IsEnableAppearSkill() || this.player.IsBatonTouchWaitEnable();
				if (canBatonTouch)
				{
					this.player.IsBatonTouchSkillActive = true;
				}
				// Return must come before appear: the current member leaves first, then the
				// incoming slot is spawned.
				Singleton<InGameManager>.I.ReturnPlayer(player, this.player);
				Singleton<InGameManager>.I.AppearPlayer(this.player.PlayerSlotNo, null);
				// Only two-player co-op with synchronisation enabled sends the swap to the
				// partner.
				bool shouldSync = CoopManager.IsSynchronize && Singleton<CoopManager>.I.IsCoop2p;
				if (shouldSync)
				{
					Singleton<CoopManager>.I.OnCoopCharacterChange(this.player.PlayerSlotNo, false);
				}
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// When the member is not permanently barred this does nothing. Otherwise it stops the time
	/// scale while the message is shown, and the dialog's close callback restores it.
	/// </summary>
	private void OpenChangeDisableDialog()
	{
		bool isAlwaysChangeDisable = this.IsAlwaysChangeDisable;
		if (isAlwaysChangeDisable)
		{
			string message = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.MSG_RELAY_CHARA_CHANGE);
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, message, delegate(Dialog.Result ret)
			{
				Singleton<TimeManager>.I.ResetTimeScaleFromStop();
			}, false);
			Singleton<TimeManager>.I.StopTimeScale();
		}
	}

	private bool IsCoopLeavePlayer()
	{
		// The co-op slot list is indexed by the character slot number, not the UI slot number.
		CoopManager.ClientInfo clientInfo = Singleton<CoopManager>.I.SlotList[this.player.PlayerSlotNo].clientInfo;
		return clientInfo.status == CoopManager.ClientStatus.LEAVE;
	}

	public void SetFaceIconImmutableColor(Color color)
	{
		// Assumes the base icon is a UI_FaceIconEx2D. The suppress flag is set after the color so
		// this gray stays and later color changes are held back.
		UI_FaceIconEx2D ui_FaceIconEx2D = (UI_FaceIconEx2D)this.icon;
		ui_FaceIconEx2D.SetCharaColor(color);
		ui_FaceIconEx2D.IsSuppressChangeColor = true;
	}

	public void SetRelayClear()
	{
		this.SetFaceIconImmutableColor(Color.gray);
		this.m_ClearedTexture.SetActive(true);
	}

	/// <summary>
	/// An index at or past the floor list length does nothing. Because the list defaults to empty,
	/// a panel with no floors assigned ignores every non-negative index.
	/// </summary>
	public void SetupRelay(int index)
	{
		bool isOutOfRange = index >= this.m_FloorNumberList.Length;
		if (!isOutOfRange)
		{
			this.m_HPSPRoot.SetActive(false);
			this.m_FloorRoot.SetActive(true);
			// In the ranking tower the stock floor number stays hidden, and a prefab loaded per
			// floor is shown instead.
			bool isRankingTowerKr = Singleton<InGameManager>.I.IsRankingTowerKr;
			if (isRankingTowerKr)
			{
				this.m_FloorNumberList[index].SetActive(false);
			}
			else
			{
				this.m_FloorNumberList[index].SetActive(true);
			}
			this.m_ClearedTexture.SetActive(false);
			this.charaChangeButton.gameObject.SetActive(false);
			bool isTowerOrTournament = Singleton<InGameManager>.I.IsTowerTimeAttack || Singleton<InGameManager>.I.IsTournament;
			if (isTowerOrTournament)
			{
				bool isRankingTowerKr2 = Singleton<InGameManager>.I.IsRankingTowerKr;
				if (isRankingTowerKr2)
				{
					this.m_FloorTexture.SetActive(false);
					// The prefab name ends in the 1-based floor, so index 0 loads the asset whose
					// name ends in 1. It is placed under the floor texture's grandparent, at the
					// parent's local position.
					GameObject floorIconObject = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/UI_KR/UI_TowerNumberInGameIconKr" + (index + 1))) as GameObject;
					floorIconObject.transform.parent = this.m_FloorTexture.gameObject.transform.parent.parent;
					floorIconObject.transform.localPosition = this.m_FloorTexture.gameObject.transform.parent.localPosition;
					floorIconObject.transform.localScale = Vector3.one;
				}
				else
				{
					this.m_FloorTexture.SetActive(true);
				}
			}
			bool isRankingTowerKr3 = Singleton<InGameManager>.I.IsRankingTowerKr;
			if (isRankingTowerKr3)
			{
				// The timer prefab is created once and cached, so repeated setup calls reuse it
				// and only rerun Setup.
				bool hasNoTimer = this.m_rankingTowerTimerKr == null;
				if (hasNoTimer)
				{
					GameObject timerObject = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/UI_KR/UI_InGameTowerTimerNumKr")) as GameObject;
					timerObject.transform.parent = base.transform;
					timerObject.transform.localPosition = new Vector3(0f, 65f, -60f);
					timerObject.transform.localScale = 0.4f * Vector3.one;
					this.m_rankingTowerTimerKr = timerObject.GetComponent<UI_InGameTowerTimerNumKr>();
				}
				this.m_rankingTowerTimerKr.Setup();
			}
		}
	}

	/// <summary>
	/// Does nothing unless the member has a baton-touch skill and the icon is assigned. While
	/// recasting, it advances the recast and feeds its rate to the overlay shader's _Rate value. It
	/// then works out readiness and plays the activation effect once on each change from not ready
	/// to ready.
	/// </summary>
	private void UpdateBatonTouchIcon()
	{
		bool isUnavailable = this.player == null || !this.player.HaveBatonTouchSkill || this.batonTouchIcon == null;
		if (!isUnavailable)
		{
			bool isBatonTouchSkillRecastTime = this.player.IsBatonTouchSkillRecastTime;
			if (isBatonTouchSkillRecastTime)
			{
				this.player.UpdateBatonTouchRecastTime();
				bool hasRecastTime = this.specialSkillRecastTime != null;
				if (hasRecastTime)
				{
					float batonTouchRecastTimeRate = this.player.BatonTouchRecastTimeRate;
					bool hasRenderer = this.specialSkillRecastTime.renderer != null;
					if (hasRenderer)
					{
						this.specialSkillRecastTime.renderer.material.SetFloat("_Rate", batonTouchRecastTimeRate);
					}
				}
				bool isRecastHidden = !this.SpecialSkillRecastObj.gameObject.activeSelf;
				if (isRecastHidden)
				{
					this.SpecialSkillRecastObj.gameObject.SetActive(true);
				}
			}
			// Operator precedence groups this as: (not recasting and overlay showing), or stage
			// not Playing, or crossfade visible. Any one of these hides the overlay, even one
			// shown earlier this frame.
			bool shouldHideRecast = !this.player.IsBatonTouchSkillRecastTime && this.SpecialSkillRecastObj != null && this.SpecialSkillRecastObj.gameObject.activeSelf || (Singleton<StageManager>.IsValid() && Singleton<StageManager>.I.GetStageStateId() != StageManager.StateID.Playing) || (Singleton<InGameManager>.I.InGameUI.crossfade != null && Singleton<InGameManager>.I.InGameUI.crossfade.gameObject.activeSelf);
			if (shouldHideRecast)
			{
				this.SpecialSkillRecastObj.gameObject.SetActive(false);
			}
			bool isIconHidden = !this.batonTouchIcon.gameObject.activeSelf;
			if (isIconHidden)
			{
				this.batonTouchIcon.gameObject.SetActive(true);
			}
			bool isStatusOk = this.IsCharaChangeEnableStatus();
			// Readiness comes straight from the appear skill when the status allows it. Otherwise
			// the wait timer advances only while the status allows a change and is reset when it
			// does not, and readiness falls back to that timer.
			bool isBatonTouchReady = this.player.IsEnableAppearSkill() && isStatusOk;
			if (!isBatonTouchReady)
			{
				if (isStatusOk)
				{
					this.player.UpdateBatonTouchEnableWaitTime();
				}
				else
				{
					this.player.ResetBatonTouchEnableWaitTime();
				}
				isBatonTouchReady = this.player.IsBatonTouchWaitEnable();
			}
			// A member under touch-off is never ready, and its wait timer restarts.
			bool isBlockedByTouchOff = isBatonTouchReady && this.player.IsInvalidChange;
			if (isBlockedByTouchOff)
			{
				isBatonTouchReady = false;
				this.player.ResetBatonTouchEnableWaitTime();
			}
			// batonTouchEffectActive remembers the previous frame, so the effect and voice fire
			// only on the first ready frame rather than every frame.
			bool becameReady = !this.batonTouchEffectActive && isBatonTouchReady;
			if (becameReady)
			{
				this.batonTouchEffectActive = true;
				this.ActivatePlayerIconSpecialSkillEffect(true);
				this.batonTouchIcon.color = Color.white;
				this.batonTouchActiveIcon.gameObject.SetActive(true);
			}
			else
			{
				bool isNotReady = !isBatonTouchReady;
				if (isNotReady)
				{
					this.batonTouchIcon.color = Color.gray;
					this.batonTouchEffectActive = false;
					this.batonTouchActiveAnimTime = 0f;
					this.batonTouchActiveIcon.gameObject.SetActive(false);
				}
			}
			if (isBatonTouchReady)
			{
				// Advances 2π per second, so the glow's alpha, 0.5 + 0.5·sin, completes one full 0
				// to 1 pulse each second.
				this.batonTouchActiveAnimTime += Singleton<TimeManager>.I.DeltaTime3D * 3.1415927f * 2f;
				float alpha = 0.5f + 0.5f * Mathf.Sin(this.batonTouchActiveAnimTime);
				Color color = this.batonTouchActiveIcon.color;
				color.a = alpha;
				this.batonTouchActiveIcon.color = color;
			}
		}
	}

	private void UpdateAutoSupportIcon()
	{
		// Same overlay handling as the baton-touch icon, but driven by the auto-support recast.
		// Both icons share one recast overlay.
		bool isUnavailable = this.player == null || !this.player.HasAutoSupportSkill || this.autoSupportIcon == null;
		if (!isUnavailable)
		{
			bool isInRecastTime = this.player.AutoSupport.IsInRecastTime;
			if (isInRecastTime)
			{
				bool hasRecastTime = this.specialSkillRecastTime != null;
				if (hasRecastTime)
				{
					float recastTimeRate = this.player.AutoSupport.RecastTimeRate;
					bool hasRenderer = this.specialSkillRecastTime.renderer != null;
					if (hasRenderer)
					{
						this.specialSkillRecastTime.renderer.material.SetFloat("_Rate", recastTimeRate);
					}
				}
				bool isRecastHidden = !this.SpecialSkillRecastObj.gameObject.activeSelf;
				if (isRecastHidden)
				{
					this.SpecialSkillRecastObj.gameObject.SetActive(true);
				}
			}
			bool shouldHideRecast = !this.player.AutoSupport.IsInRecastTime && this.SpecialSkillRecastObj != null && this.SpecialSkillRecastObj.gameObject.activeSelf || (Singleton<StageManager>.IsValid() && Singleton<StageManager>.I.GetStageStateId() != StageManager.StateID.Playing) || (Singleton<InGameManager>.I.InGameUI.crossfade != null && Singleton<InGameManager>.I.InGameUI.crossfade.gameObject.activeSelf);
			if (shouldHideRecast)
			{
				this.SpecialSkillRecastObj.gameObject.SetActive(false);
			}
			bool isIconHidden = !this.autoSupportIcon.gameObject.activeSelf;
			if (isIconHidden)
			{
				this.autoSupportIcon.gameObject.SetActive(true);
			}
			// The active icon simply follows IsSkillActive each frame; there is no one-shot effect
			// as with baton touch.
			bool isSkillActive = this.player.AutoSupport.IsSkillActive;
			if (isSkillActive)
			{
				this.autoSupportIcon.color = Color.white;
				this.autoSupportActiveIcon.gameObject.SetActive(true);
			}
			else
			{
				this.autoSupportIcon.color = Color.gray;
				this.batonTouchActiveAnimTime = 0f;
				this.autoSupportActiveIcon.gameObject.SetActive(false);
			}
		}
	}

	public void ActivatePlayerIconSpecialSkillEffect(bool playVoice = true)
	{
		// Creation can return null; in that case no effect is placed and no voice plays.
		EffectController effectController = Singleton<EffectManager>.I.Create(QuestGenerateModel.ActionSkill.ChargeChangeSkillEffectId);
		bool hasEffect = effectController != null;
		if (hasEffect)
		{
			effectController.Parent = base.transform;
			effectController.LocalScale = Vector3.one;
			// Placed at the panel's origin, with depth 10 below this panel's own local z, and
			// destroyed automatically after 2 seconds.
			effectController.LocalPosition = new Vector3(0f, 0f, base.transform.localPosition.z - 10f);
			effectController.isDependRotation = false;
			effectController.isDependScale = false;
			effectController.IsAutoDestroy = true;
			effectController.SetLifeTime(2f);
			if (playVoice)
			{
				this.player.PlayVoice(SoundManager.VoiceType.BatonTouchActive);
			}
		}
	}

	/// <summary>
	/// False when there is no local character. If this member's IsBadStatusEnableChange is true,
	/// statuses are ignored. Otherwise the local character, not this member, must lack the four
	/// listed statuses and must not be in the state with ID 40.
	/// </summary>
	private bool IsCharaChangeEnableStatus()
	{
		Character myChara = Singleton<CharacterManager>.I.myChara;
		bool hasNoMyChara = myChara == null;
		bool result;
		if (hasNoMyChara)
		{
			result = false;
		}
		else
		{
			bool isBadStatusBlocking = !this.player.IsBadStatusEnableChange();
			if (isBadStatusBlocking)
			{
				bool hasBlockingStatus = myChara.GetStatus(Refer.Status.Conversion) != null || myChara.GetStatus(Refer.Status.Sleep) != null || myChara.GetStatus(Refer.Status.SuperiorSleep) != null || myChara.GetStatus(Refer.Status.Stickiness) != null;
				if (hasBlockingStatus)
				{
					result = false;
					return result;
				}
				bool isBlockingState = myChara.StateContext != null && myChara.StateContext.CurrentState != null && myChara.StateContext.CurrentState.GetID() == 40;
				if (isBlockingState)
				{
					result = false;
					return result;
				}
			}
			result = true;
		}
		return result;
	}

	private void UpdateTouchOffTimer()
	{
		bool hasNoPlayer = this.player == null;
		if (!hasNoPlayer)
		{
			// The invalid-change recast advances here every frame, and the touch-off icon is
			// toggled only when it disagrees with IsInvalidChange, so SetActive is not called
			// redundantly.
			this.player.UpdateInvalidChangeRecastTime();
			bool isInvalidChange = this.player.IsInvalidChange;
			bool isIconStateDifferent = isInvalidChange != this.touchOffIcon.gameObject.activeSelf;
			if (isIconStateDifferent)
			{
				this.touchOffIcon.gameObject.SetActive(isInvalidChange);
			}
		}
	}

	private void UpdateDirectiveAIIcon()
	{
		bool hasNoPlayer = this.player == null;
		if (!hasNoPlayer)
		{
			// Animation runs only while the base icon is shown; SetDirectiveAIIconActive controls
			// that.
			bool isBaseIconHidden = !this.directiveAIIcon.baseIcon.gameObject.activeSelf;
			if (!isBaseIconHidden)
			{
				float alpha = 0f;
				// Dead or puppet members reset the phase and leave alpha at 0, so the lit icons
				// turn fully transparent.
				bool isDeadOrPuppet = this.player.IsDead() || this.player.IsEnemyPuppet;
				if (isDeadOrPuppet)
				{
					this.directiveAIAnimTime = 0f;
				}
				else
				{
					this.directiveAIAnimTime += Singleton<TimeManager>.I.DeltaTime3D * 3.1415927f * 2f;
					// The phase wraps after one 2π cycle, so it stays bounded. Alpha (1 + sin)/2
					// pulses from 0 to 1 once per second.
					bool isOverCycle = this.directiveAIAnimTime > 6.2831855f;
					if (isOverCycle)
					{
						this.directiveAIAnimTime -= 6.2831855f;
					}
					alpha = (1f + Mathf.Sin(this.directiveAIAnimTime)) * 0.5f;
				}
				bool activeSelf = this.directiveAIIcon.iconOnL.gameObject.activeSelf;
				if (activeSelf)
				{
					Color colorL = this.directiveAIIcon.iconOnL.color;
					colorL.a = alpha;
					this.directiveAIIcon.iconOnL.color = colorL;
				}
				bool activeSelfR = this.directiveAIIcon.iconOnR.gameObject.activeSelf;
				if (activeSelfR)
				{
					Color colorR = this.directiveAIIcon.iconOnR.color;
					colorR.a = alpha;
					this.directiveAIIcon.iconOnR.color = colorR;
				}
			}
		}
	}

	public void SetDirectiveAIIconActive(bool active)
	{
		this.directiveAIIcon.baseIcon.gameObject.SetActive(active);
	}

	/// <summary>
	/// A null or empty name hides that side; otherwise the side is shown with the sprite found by
	/// name in its own atlas.
	/// </summary>
	public void ChangeDirectiveAIIconOnSprite(string left_icon_name, string right_icon_name)
	{
		bool hasLeft = !string.IsNullOrEmpty(left_icon_name);
		if (hasLeft)
		{
			this.directiveAIIcon.iconOnL.gameObject.SetActive(true);
			this.directiveAIIcon.iconOnL.SetSprite(this.directiveAIIcon.iconOnL.atlas, this.directiveAIIcon.iconOnL.atlas.GetIndexByName(left_icon_name), false);
		}
		else
		{
			this.directiveAIIcon.iconOnL.gameObject.SetActive(false);
		}
		bool hasRight = !string.IsNullOrEmpty(right_icon_name);
		if (hasRight)
		{
			this.directiveAIIcon.iconOnR.gameObject.SetActive(true);
			this.directiveAIIcon.iconOnR.SetSprite(this.directiveAIIcon.iconOnR.atlas, this.directiveAIIcon.iconOnR.atlas.GetIndexByName(right_icon_name), false);
		}
		else
		{
			this.directiveAIIcon.iconOnR.gameObject.SetActive(false);
		}
	}

	public void ChangeDirectiveAIIconOffSprite(string left_icon_name, string right_icon_name)
	{
		bool hasLeft = !string.IsNullOrEmpty(left_icon_name);
		if (hasLeft)
		{
			this.directiveAIIcon.iconOffL.gameObject.SetActive(true);
			this.directiveAIIcon.iconOffL.SetSprite(this.directiveAIIcon.iconOffL.atlas, this.directiveAIIcon.iconOffL.atlas.GetIndexByName(left_icon_name), false);
		}
		else
		{
			this.directiveAIIcon.iconOffL.gameObject.SetActive(false);
		}
		bool hasRight = !string.IsNullOrEmpty(right_icon_name);
		if (hasRight)
		{
			this.directiveAIIcon.iconOffR.gameObject.SetActive(true);
			this.directiveAIIcon.iconOffR.SetSprite(this.directiveAIIcon.iconOffR.atlas, this.directiveAIIcon.iconOffR.atlas.GetIndexByName(right_icon_name), false);
		}
		else
		{
			this.directiveAIIcon.iconOffR.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Unlike the on and off setters, both names are looked up unconditionally, and the base
	/// sprites are never hidden.
	/// </summary>
	public void ChangeDirectiveAIBaseIconSprite(string left_icon_name, string right_icon_name)
	{
		this.directiveAIIcon.baseIconL.SetSprite(this.directiveAIIcon.baseIconL.atlas, this.directiveAIIcon.baseIconL.atlas.GetIndexByName(left_icon_name), false);
		this.directiveAIIcon.baseIconR.SetSprite(this.directiveAIIcon.baseIconR.atlas, this.directiveAIIcon.baseIconR.atlas.GetIndexByName(right_icon_name), false);
	}

	[SerializeField]
	protected exSprite charaChangeButton;

	[SerializeField]
	private GameObject m_HPSPRoot;

	[SerializeField]
	private GameObject m_FloorTexture;

	[SerializeField]
	private GameObject m_FloorRoot;

	[SerializeField]
	private GameObject m_ClearedTexture;

	/// <summary>
	/// Defaults to an empty array, so SetupRelay ignores any index until floors are assigned.
	/// </summary>
	[SerializeField]
	private GameObject[] m_FloorNumberList = new GameObject[0];

	[SerializeField]
	private exSprite touchOffIcon;

	[SerializeField]
	private exSprite batonTouchIcon;

	[SerializeField]
	private exSprite batonTouchActiveIcon;

	[SerializeField]
	private GameObject specialSkillRecastTime;

	/// <summary>
	/// One recast overlay shared by the baton-touch and auto-support updates, both of which show
	/// and hide it.
	/// </summary>
	[SerializeField]
	private GameObject SpecialSkillRecastObj;

	[SerializeField]
	private exSprite autoSupportIcon;

	[SerializeField]
	private exSprite autoSupportActiveIcon;

	[SerializeField]
	private UI_InGamePlayer.DirectiveAIIcon directiveAIIcon;

	private float directiveAIAnimTime = 0f;

	/// <summary>
	/// Runs from 0, fully gray, to 1, fully white, and sets the change button's blend in Update.
	/// </summary>
	protected float colorChangeCounter = 0f;

	/// <summary>
	/// True from the frame baton touch becomes ready until it stops being ready; it limits the
	/// activation effect to one play per ready period.
	/// </summary>
	private bool batonTouchEffectActive = false;

	private float batonTouchActiveAnimTime = 0f;

	/// <summary>
	/// While true, IsEnableCharaChangeOrRevive refuses every change and revive for this entry.
	/// </summary>
	public bool isCharaChangeCounterPlaying = false;

	private UI_InGameTowerTimerNumKr m_rankingTowerTimerKr;

	/// <summary>
	/// When any handler is subscribed, ChangePlayer invokes it in place of swapping.
	/// </summary>
	private UI_InGamePlayer.OnClickedIconEvent onClickedIcon;

	public event UI_InGamePlayer.OnClickedIconEvent OnClickedIcon
	{
		add
		{
			// Handlers are combined into a single multicast delegate, and removing the last one
			// leaves it null, which ChangePlayer checks.
			this.onClickedIcon = (UI_InGamePlayer.OnClickedIconEvent)Delegate.Combine(this.onClickedIcon, value);
		}
		remove
		{
			this.onClickedIcon = (UI_InGamePlayer.OnClickedIconEvent)Delegate.Remove(this.onClickedIcon, value);
		}
	}

	public bool IsPlayerChangeable { get; set; }

	public float PlayerChangeableTimer { get; set; }

	/// <summary>
	/// When set, swaps from this entry are refused with an explanation dialog, and auto mode does
	/// not request a swap from it.
	/// </summary>
	public bool IsAlwaysChangeDisable { get; set; }

	public UI_InGameTowerTimerNumKr RankingTowerTimerKr
	{
		get
		{
			return this.m_rankingTowerTimerKr;
		}
	}

	[Serializable]
	private class DirectiveAIIcon
	{
		[SerializeField]
		public exSprite baseIcon;

		[SerializeField]
		public exSprite baseIconL;

		[SerializeField]
		public exSprite baseIconR;

		[SerializeField]
		public exSprite iconOffL;

		[SerializeField]
		public exSprite iconOffR;

		[SerializeField]
		public exSprite iconOnL;

		[SerializeField]
		public exSprite iconOnR;
	}

	public delegate void OnClickedIconEvent();
}
