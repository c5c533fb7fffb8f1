/*
 * Abstract Unity component for a timed status effect on a Character. Setup stores the owner and
 * hit data, sets the countdown from the hit data or a default, and may spawn a visual effect.
 * Update counts the timer down with the owner's DeltaTime3D. It runs while no StageManager exists
 * or while the stage is in its playing state. At zero, OnTimeupStatus reports through PreDestroy
 * and then destroys the component. OnDestroy fires OnDestoyStatus and detaches the status from its
 * owner. timeUp holds elapsed seconds that are passed to the EndStatus and ChangeStatusAdder
 * handlers, and it restarts after each report.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public abstract class CharacterStatus : MonoBehaviour
{
	/// <summary>
	/// Only changed through CurrentStatusState, which notifies the owner on real transitions only.
	/// </summary>
	protected enum StatusState
	{
		Valid,
		CoolDown
	}

	public enum SearchTransformTypeKr
	{
		Default,
		HandR,
		HandL,
		HandF,
		Spine,
		Mouse
	}

	/// <summary>
	/// statusTime receives timeUp, the seconds accumulated since the last reset.
	/// </summary>
	public delegate void EndStatusHandler(StageObject owner, StageObject statusAdder, CharacterStatus status, float statusTime);

	/// <summary>
	/// diffTime receives the seconds accumulated while beforeStatusAdder was the adder.
	/// </summary>
	public delegate void ChangeStatusAdderHandler(StageObject owner, StageObject beforeStatusAdder, CharacterStatus status, float diffTime);

	/// <summary>
	/// Remaining seconds. ResetTimer fills it from GetEffectTime, and UpdateTimer lowers it each
	/// frame; it can go below zero on the last frame.
	/// </summary>
	public float timer;

	/// <summary>
	/// Elapsed seconds. It is reset to 0 after each EndStatus or ChangeStatusAdder report and by
	/// the two-argument Setup.
	/// </summary>
	private float timeUp;

	public Character owner;

	public EffectController effect;

	/// <summary>
	/// -1 means no effect. OnEnable and PlayEffectByOwner replay only when it is 0 or above, and
	/// Setup stores only positive ids.
	/// </summary>
	protected int effectId = -1;

	public int statusId;

	/// <summary>
	/// 0 means unset, so RealStatausId falls back to statusId.
	/// </summary>
	private int realStatausId;

	public bool groundEffect;

	/// <summary>
	/// When true, PreDestroy sends no EndStatus report and keeps timeUp.
	/// </summary>
	public bool IsMultiBuffContained;

	public AttackTable.HitData hit;

	protected float badStatusTimeUpRate;

	public bool IsLock;

	private CharacterStatus.StatusState statusState;

	protected int skillId;

	/// <summary>
	/// Starts as an empty delegate so OnDestroy can invoke it without a null check.
	/// </summary>
	public System.Action<int> OnDestoyStatus = delegate(int statusId)
	{
	};

	private CharacterStatus.EndStatusHandler endStatus;

	private CharacterStatus.ChangeStatusAdderHandler changeStatusAdder;

	public event CharacterStatus.EndStatusHandler EndStatus
	{
		add
		{
			endStatus = (CharacterStatus.EndStatusHandler)Delegate.Combine(endStatus, value);
		}
		remove
		{
			endStatus = (CharacterStatus.EndStatusHandler)Delegate.Remove(endStatus, value);
		}
	}

	public event CharacterStatus.ChangeStatusAdderHandler ChangeStatusAdder
	{
		add
		{
			changeStatusAdder = (CharacterStatus.ChangeStatusAdderHandler)Delegate.Combine(changeStatusAdder, value);
		}
		remove
		{
			changeStatusAdder = (CharacterStatus.ChangeStatusAdderHandler)Delegate.Remove(changeStatusAdder, value);
		}
	}

	public StageObject StatusAdder { get; protected set; }

	public int RealStatausId
	{
		get
		{
			// Example: realStatausId 0 and statusId 41 give 41; after setting 7, the result is 7.
			return (realStatausId == 0) ? statusId : realStatausId;
		}
		set
		{
			realStatausId = value;
		}
	}

	protected CharacterStatus.StatusState CurrentStatusState
	{
		get
		{
			return statusState;
		}
		set
		{
			if (statusState != value)
			{
				statusState = value;
				if (owner != null)
				{
					// statusId is cast directly to Refer.Status for the owner's notification.
					owner.OnChangeStatusState((Refer.Status)statusId);
				}
			}
		}
	}

	public bool IsValidState()
	{
		return statusState == CharacterStatus.StatusState.Valid;
	}

	public void SetStatusAdder(StageObject statusAdder)
	{
		// The speaker is registered whenever the current adder is still null, normally on the
		// first assignment.
		if (StatusAdder == null && Singleton<InGameManager>.IsValid() && Singleton<InGameManager>.I.QuestPlayingDataCtrl != null)
		{
			Singleton<InGameManager>.I.QuestPlayingDataCtrl.AddSpeaker(this);
		}
		// A change of adder, including null to the first adder, sends handlers the previous adder
		// and its accumulated time. timeUp then restarts, so later reports cover only the new
		// adder.
		if (StatusAdder != statusAdder && changeStatusAdder != null)
		{
			changeStatusAdder(owner, StatusAdder, this, timeUp);
			timeUp = 0f;
		}
		StatusAdder = statusAdder;
	}

	/// <summary>
	/// Passes effect id 0, so no effect spawns from this overload.
	/// </summary>
	public virtual void Setup(Character owner, AttackTable.HitData hit)
	{
		Setup(owner, hit, 0);
		timeUp = 0f;
	}

	protected virtual float GetDefaultTime()
	{
		return 10f;
	}

	protected virtual float GetEffectTime()
	{
		return GetEffectTime(true);
	}

	/// <summary>
	/// isUseNum1 chooses between Num1, where -1 means unset, and statVal2, where 0 means unset.
	/// Either unset value, or a null hit, falls back to GetDefaultTime. Example: Num1 -1 gives the
	/// base default of 10 seconds.
	/// </summary>
	protected float GetEffectTime(bool isUseNum1)
	{
		if (hit == null)
		{
			return GetDefaultTime();
		}
		if (isUseNum1)
		{
			if (hit.Num1 == -1f)
			{
				return GetDefaultTime();
			}
			return hit.Num1;
		}
		if (hit.statVal2 == 0)
		{
			return GetDefaultTime();
		}
		return hit.statVal2;
	}

	/// <summary>
	/// An attacking Player's rate replaces the stored value, and the owner's own rate is added on
	/// top. Example: player 0.2 plus owner 0.1 gives 0.3. A non-player attacker leaves the previous
	/// value in place before the owner's rate is added.
	/// </summary>
	protected void SetBadStatusTimeUpRate(Character owner, StageObject attacker)
	{
		if (attacker != null)
		{
			Player player = attacker as Player;
			if (player != null)
			{
				badStatusTimeUpRate = player.BadStatusTimeUpRate;
			}
		}
		if (owner != null)
		{
			badStatusTimeUpRate += owner.GetBadStatusTimeUpRate(this);
		}
	}

	public virtual void Setup(Character owner, AttackTable.HitData hit, int effectId)
	{
		Setup(owner, hit, effectId, 0);
	}

	public virtual void Setup(Character owner, AttackTable.HitData hit, int effectId, int skillId)
	{
		// The fields are stored before ResetTimer because GetEffectTime reads hit, and subclass
		// overrides also read owner.
		this.owner = owner;
		this.hit = hit;
		this.skillId = skillId;
		ResetTimer();
		// Non-positive ids leave effectId unchanged, so no effect is created.
		if (effectId > 0)
		{
			this.effectId = effectId;
			PlayEffect(effectId);
		}
	}

	protected virtual void ResetTimer()
	{
		timer = GetEffectTime();
	}

	/// <summary>
	/// Creates the effect from the effectId field under the owner's statusTransform, at zero local
	/// offset and unit scale.
	/// </summary>
	protected virtual void PlayEffect(int id)
	{
		// Skipped while inactive; OnEnable spawns it once the object is enabled again.
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		// A live effect is kept, so repeated calls do not stack duplicates.
		if (effect == null || effect.IsDestroyed)
		{
			Transform ownerStatusTransform = owner.statusTransform;
			effect = Singleton<EffectManager>.I.Create(effectId, ownerStatusTransform);
			if (effect != null)
			{
				effect.Parent = ownerStatusTransform;
				effect.LocalPosition = Vector3.zero;
				effect.LocalScale = Vector3.one;
				effect.isDependRotation = false;
			}
		}
	}

	/// <summary>
	/// Spawns at the owner, then reparents to the target cursor and scales by the owner's radius.
	/// groundEffect makes Replay leave it alone.
	/// </summary>
	protected void PlayEffectGround(int id)
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		if (effect == null || effect.IsDestroyed)
		{
			Transform ownerTransform = owner.transform;
			effect = Singleton<EffectManager>.I.Create(effectId, ownerTransform);
			if (effect != null)
			{
				effect.Parent = owner.GetTargetCursorTransform();
				effect.LocalScale = Vector3.one * owner.GetRadius();
				effect.isDependScale = false;
				effect.isDependRotation = false;
				groundEffect = true;
			}
		}
	}

	/// <summary>
	/// Same as PlayEffectGround but keeps unit scale.
	/// </summary>
	protected void PlayEffectGroundNonScale(int id)
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		if (effect == null || effect.IsDestroyed)
		{
			Transform ownerTransform = owner.transform;
			effect = Singleton<EffectManager>.I.Create(effectId, ownerTransform);
			if (effect != null)
			{
				effect.Parent = owner.GetTargetCursorTransform();
				effect.LocalScale = Vector3.one;
				effect.isDependScale = false;
				effect.isDependRotation = false;
				groundEffect = true;
			}
		}
	}

	public virtual void OnActionSkillRestart()
	{
	}

	public virtual void OnActionSkillStart()
	{
	}

	public virtual void OnActionSkillStart(int actionSkillId)
	{
	}

	/// <summary>
	/// Default: returns false for skills flagged allUnitFlag, true for all others and for null.
	/// </summary>
	public virtual bool OnActionSkillFinish(ActionSkillTable.Data skill)
	{
		if (skill != null && skill.allUnitFlag)
		{
			return false;
		}
		return true;
	}

	public virtual bool OnNotActionSkillFinish(ActionSkillTable.Data skill)
	{
		return true;
	}

	public virtual void OnChangeSubWeaponType()
	{
	}

	/// <summary>
	/// Restores the effect that OnDisable destroyed.
	/// </summary>
	protected virtual void OnEnable()
	{
		if (effectId >= 0)
		{
			PlayEffect(effectId);
		}
	}

	public virtual void OnCompleteCharaChangeApper()
	{
	}

	public virtual void OnCompleteCharaChangeDisapper()
	{
	}

	public virtual void OnPuppetCharaChangePacketAppear()
	{
	}

	public virtual void OnPuppetCharaChangePacketDisppear()
	{
	}

	public virtual void OnStartWarpEffect()
	{
	}

	public virtual void OnCompleteWarpEffect()
	{
	}

	public virtual void OnStartCannonWarp()
	{
	}

	public virtual void OnCompleteCannonWarp()
	{
	}

	public virtual void OnStartPredation()
	{
	}

	public virtual void OnEndPredation()
	{
	}

	public virtual void OnStartStageChange()
	{
	}

	public virtual void OnEndStageChange()
	{
	}

	public virtual void OnHitAttack(StageObject other, DamageData damage)
	{
	}

	public virtual void OnKill(Character c)
	{
	}

	public virtual bool IsForceDamageInSkill()
	{
		return false;
	}

	public virtual bool OnDamageProcess(GameObject hitObj, StageObject attacker, AttackTable.HitData hit, StatusData status, DamageData damage)
	{
		return true;
	}

	public virtual void OnEvaluateDamagedata()
	{
	}

	protected virtual void OnDisable()
	{
		DestoryEffect();
	}

	protected virtual void DestoryEffect()
	{
		if (effect != null)
		{
			Singleton<EffectManager>.I.Destroy(effect, true);
			effect = null;
		}
	}

	protected virtual void Start()
	{
	}

	/// <summary>
	/// Freezes both OnAlwaysEffect and the timer while a StageManager exists outside its playing
	/// state.
	/// </summary>
	protected virtual void Update()
	{
		if (Singleton<StageManager>.IsValid() && !(Singleton<StageManager>.I.StateContext.CurrentState is StageManagerStatePlaying))
		{
			return;
		}
		OnAlwaysEffect();
		UpdateTimer();
	}

	protected virtual void UpdateTimer()
	{
		timer -= owner.DeltaTime3D;
		timeUp += owner.DeltaTime3D;
		if (timer <= 0f)
		{
			OnTimeupStatus();
		}
	}

	/// <summary>
	/// Reports the end before Destroy; Destroy is deferred by Unity until the end of the frame.
	/// </summary>
	public virtual bool OnTimeupStatus()
	{
		PreDestroy();
		UnityEngine.Object.Destroy(this);
		return true;
	}

	public virtual void MultiStatusUpdate()
	{
	}

	protected virtual void OnAlwaysEffect()
	{
	}

	public virtual void PreDestroy()
	{
		if (endStatus != null && !IsMultiBuffContained)
		{
			endStatus(owner, StatusAdder, this, timeUp);
			timeUp = 0f;
		}
	}

	/// <summary>
	/// An effect marked unmanaged is only dropped here, not destroyed through EffectManager.
	/// </summary>
	protected virtual void OnDestroy()
	{
		OnDestoyStatus(statusId);
		if (effect != null)
		{
			if (effect.isManaged && Singleton<EffectManager>.IsValid())
			{
				Singleton<EffectManager>.I.Destroy(effect, true);
			}
			effect = null;
		}
		if (owner != null)
		{
			owner.RemoveStatus(this);
		}
	}

	public virtual float GetRate()
	{
		return 0f;
	}

	/// <summary>
	/// Non-players always count as damaged. Players do not when they ignore status damage, have an
	/// invincible passive, or are in an action state running an action skill.
	/// </summary>
	protected virtual bool IsDamagedState()
	{
		bool result = true;
		Player player = owner as Player;
		if (player != null)
		{
			if (player.IsIgnoreStatusDamage || player.IsInvinciblePassiveSkill())
			{
				result = false;
			}
			CharacterStateAction characterStateAction = player.StateContext.CurrentState as CharacterStateAction;
			if (characterStateAction != null && player.IsActionSkill(characterStateAction.SkillId))
			{
				result = false;
			}
		}
		return result;
	}

	public virtual bool IsCancel()
	{
		return true;
	}

	public virtual bool IsBad()
	{
		return true;
	}

	public virtual bool IsDebuff()
	{
		return false;
	}

	public virtual bool IsRule()
	{
		return false;
	}

	public virtual bool IsPlaceEffect()
	{
		return false;
	}

	/// <summary>
	/// During coop sync, only an original or standalone owner broadcasts a packet with statusId and
	/// the owner's stage object id. The status then ends locally the same way as a time-up.
	/// </summary>
	public virtual void End()
	{
		if (CoopManager.IsSynchronize && (owner.IsOriginal || owner.IsStandalone))
		{
			Coop_Model_StatusEnd coop_Model_StatusEnd = new Coop_Model_StatusEnd(statusId);
			coop_Model_StatusEnd.dest_object_id = Singleton<StageManager>.I.GetStageObjectId(owner);
			Singleton<CoopManager>.I.SendInGameEventPacketBroadcast(coop_Model_StatusEnd, true, null);
		}
		PreDestroy();
		UnityEngine.Object.Destroy(this);
	}

	public virtual void End(Coop_Model_StatusEnd statusEndModel)
	{
		End();
	}

	public virtual void OnStartStatusOnce()
	{
	}

	public virtual int OnDamage(DamageData damageData)
	{
		return 0;
	}

	public virtual void OnCounter(DamageData damageData)
	{
	}

	/// <summary>
	/// Setting effectId to -1 stops OnEnable and PlayEffectByOwner from respawning it; groundEffect
	/// is cleared too.
	/// </summary>
	public virtual void DeleteEffect()
	{
		DestoryEffect();
		effectId = -1;
		groundEffect = false;
	}

	public virtual void Replay()
	{
		// Rebuilds only a non-ground effect that currently exists and has a positive id on a
		// present owner.
		if (!(effect == null) && effectId > 0 && !(owner == null) && !groundEffect)
		{
			DestoryEffect();
			PlayEffect(effectId);
		}
	}

	public virtual void SetChangeEffectPosition(bool isChange)
	{
	}

	public virtual Refer.ActionSkillType GetCutInType()
	{
		return Refer.ActionSkillType.None;
	}

	public virtual int GetStyleType()
	{
		return 0;
	}

	public Transform SearchTransformKr(int searchId)
	{
		return SearchTransformKr(owner, searchId);
	}

	/// <summary>
	/// Non-players ignore searchId and use statusTransform. For players, Spine and Mouse search
	/// named children and fall back to statusTransform, as do unlisted ids.
	/// </summary>
	public Transform SearchTransformKr(Character chara, int searchId)
	{
		if (chara == null)
		{
			return null;
		}
		Player player = chara as Player;
		if (player == null)
		{
			return chara.statusTransform;
		}
		CharacterStatus.SearchTransformTypeKr searchTransformTypeKr = (CharacterStatus.SearchTransformTypeKr)searchId;
		Transform spineTransform;
		switch (searchTransformTypeKr)
		{
		case CharacterStatus.SearchTransformTypeKr.Default:
			return player.statusTransform;
		case CharacterStatus.SearchTransformTypeKr.HandR:
			return player.AttachHandR;
		case CharacterStatus.SearchTransformTypeKr.HandL:
			return player.AttachHandL;
		case CharacterStatus.SearchTransformTypeKr.HandF:
			return player.AttachHandF;
		case CharacterStatus.SearchTransformTypeKr.Spine:
			spineTransform = player.SearchTransform("Spine", false);
			if (spineTransform != null)
			{
				return spineTransform;
			}
			return player.statusTransform;
		case CharacterStatus.SearchTransformTypeKr.Mouse:
		{
			Transform mouseTransform = player.SearchTransform("KRMouse", false);
			if (mouseTransform != null)
			{
				return mouseTransform;
			}
			return player.statusTransform;
		}
		default:
			return player.statusTransform;
		}
	}

	public virtual bool CanUpdateRotation()
	{
		return true;
	}

	public virtual bool ChangeTapActionObject()
	{
		return false;
	}

	public virtual bool OnCoopEvent(Coop_Model_CharacterStatusEvent model)
	{
		return false;
	}

	public void PlayEffectByOwner()
	{
		if (effectId >= 0)
		{
			PlayEffect(effectId);
		}
	}

	public void DestroyEffectByOwner()
	{
		DestoryEffect();
	}

	public virtual bool IsAddAttack(string targetKeys)
	{
		return true;
	}

	/// <summary>
	/// A null or empty key list matches everything. Entries that do not parse are skipped, and any
	/// entry below 1 is a wildcard. Example: "3,x,7" with id 7 is true; "3,0" with id 5 is true
	/// because of the 0.
	/// </summary>
	protected bool IsMatchKey(int targetId, string targetKeys)
	{
		if (string.IsNullOrEmpty(targetKeys))
		{
			return true;
		}
		string[] keys = targetKeys.Split(',');
		foreach (string value in keys)
		{
			int result;
			if (!int.TryParse(value, out result))
			{
				continue;
			}
			if (result < 1)
			{
				return true;
			}
			if (targetId == result)
			{
				return true;
			}
		}
		return false;
	}

	public void OnAddAttack(Character attacker, string[] attackIds, int attackEffectId, float waitSec, bool isForceEndStatus)
	{
		StartCoroutine(OnAddAttackImpl(attacker, attackIds, attackEffectId, waitSec, isForceEndStatus));
	}

	/// <summary>
	/// attacker.currentAttack is copied before waiting, so later attacks use the data current at
	/// call time. The wait uses Time.deltaTime, then each id attacks the owner at the end of its
	/// own frame, and End runs last when requested.
	/// </summary>
	protected virtual IEnumerator OnAddAttackImpl(Character attacker, string[] attackIds, int attackEffectId, float waitSec, bool isForceEndStatus)
	{
		if (attackEffectId > 0)
		{
			EffectController ef = owner.PlayEffect(attackEffectId, string.Empty, Vector3.zero);
			if (ef != null)
			{
				ef.isManaged = false;
			}
		}
		AttackTable.Data attackData = new AttackTable.Data(attacker.currentAttack);
		float timer = waitSec;
		while (timer > 0f)
		{
			timer -= Time.deltaTime;
			yield return null;
		}
		foreach (string id in attackIds)
		{
			yield return new WaitForEndOfFrame();
			attacker.AttackToTarget(owner, id, attackData);
		}
		if (isForceEndStatus)
		{
			End();
		}
	}

	/// <summary>
	/// Builds a hit with effect 245, num0 set to the blocked status id and num1 set to the time,
	/// and applies it to the owner. A missing owner or non-positive time does nothing.
	/// </summary>
	protected void SetStatusBlock(int blockStatusId, int blockTime)
	{
		if (!owner || blockTime <= 0)
		{
			return;
		}
		QuestGenerateModel.Attack.HitInfo hitInfo = new QuestGenerateModel.Attack.HitInfo();
		hitInfo.effect = 245;
		hitInfo.num1 = blockTime;
		hitInfo.num0 = blockStatusId;
		QuestGenerateModel.Attack.HitInfo hit = hitInfo;
		AttackTable.HitData data = new AttackTable.HitData(hit);
		CharacterStatus characterStatus = owner.SetupStatusImpl(owner, data);
		owner.AddStatus(characterStatus);
	}

	/// <summary>
	/// Non-positive ids give null; otherwise "_0" is appended to the sound name.
	/// </summary>
	public static string GetSeName(int seId)
	{
		if (seId <= 0)
		{
			return null;
		}
		string seName = SoundManager.GetSeName(seId);
		return seName + "_0";
	}

	public virtual void OnChargeAttack()
	{
	}

	public virtual bool CheckPlaySEVoiceCondition(int param)
	{
		return true;
	}

	public virtual void OnSuccessJustGurd()
	{
	}

	public virtual void OnSuccessCounterSlash()
	{
	}

	/// <summary>
	/// Copies this status to reserve members of a player owner. It does nothing for a null owner,
	/// enemies, helpers outside coop, owners with auto support active, or non-players.
	/// </summary>
	public void SetReservePlayer()
	{
		if (owner == null)
		{
			return;
		}
		if (owner.IsEnemy())
		{
			return;
		}
		if (!Singleton<CoopManager>.IsValid() || !Singleton<CoopManager>.I.IsCoop)
		{
			if (Singleton<CharacterManager>.I.CheckHelper(owner))
			{
				return;
			}
		}
		if (owner.IsAutoSupportSkillActive)
		{
			return;
		}
		Player player = owner as Player;
		if (player == null)
		{
			return;
		}
		List<Player> members = null;
		// Outside coop, all players are used. In 2p coop, the party or buddy list depends on which
		// side owns the player. Other coop modes leave members null.
		if (!Singleton<CoopManager>.IsValid() || !Singleton<CoopManager>.I.IsCoop)
		{
			members = new List<Player>(Singleton<InGameManager>.I.players);
		}
		else if (Singleton<CoopManager>.I.IsCoop2p)
		{
			if (Singleton<CoopManager>.I.IsMyChara(player.PlayerSlotNo))
			{
				members = Singleton<InGameManager>.I.partyMembers;
			}
			else
			{
				members = Singleton<InGameManager>.I.buddyMembers;
			}
		}
		for (int i = 0; i < Util.Size(members); i++)
		{
			Player member = members[i];
			if (member == null)
			{
				continue;
			}
			// Skips members CharacterManager rejects or that block this status. The new status is
			// added only when BlockGoodStatus does not refuse it.
			if (Singleton<CharacterManager>.IsValid() && !Singleton<CharacterManager>.I.CheckReserve(owner, member, true))
			{
				continue;
			}
			if (member.IsBlockStatus((Refer.Status)statusId))
			{
				continue;
			}
			CharacterStatus reserveStatusData = SetupReserveStatus(member);
			if (!member.BlockGoodStatus(reserveStatusData))
			{
				member.SetStatusList(reserveStatusData);
			}
		}
	}

	/// <summary>
	/// Default copy: the same hit and concrete status type are applied to the character.
	/// </summary>
	protected virtual CharacterStatus SetupReserveStatus(Character character)
	{
		return character.SetStatus(hit, GetType(), Refer.Status.None);
	}
}
