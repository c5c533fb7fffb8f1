/*
 * A player-only mode-change buff with two phases. Setup registers a BuffParamData entry under
 * statusId that grants stat rates, immunity to bad statuses and optional invalid flags, and
 * decodes the buff time and the lock time from num1. During the buff phase, UpdateTimer counts the
 * timer down; once it expires while the owner is waiting, the entry is swapped for one that may
 * lock both action skills, and the end effects play. The end phase then counts paramDownTimer
 * down, and the status destroys itself when the owner is waiting again. With the extendData bit
 * set, the stat rates and a sustained effect come from the next hit row, and that effect follows
 * enable, disable and warp events.
 */
using UnityEngine;

public class CharacterStatusKRSuperParamUp : CharacterStatusModeChange
{
	public enum ExtraData
	{
		/// <summary>
		/// Bit flags read from hit.faint.
		/// </summary>
		invalidAtk = 1 << 0,
		invalidDef = 1 << 1,
		invalidHit = 1 << 2,
		extendData = 1 << 3, // 1000배의 데이터 영역 받아서 소수 표현
	} // ExtraData

	protected float paramDownTimer = 0f;
	protected bool endFlag = false;
	public EffectController endEffectCon = null;
	protected int endEffectId = 0;
	protected int finishEndEffectId = 0;
	protected bool isUseExtendData = false;

	private int buffEffectExId = 0;
	private EffectController buffEffectEx = null;
	private Transform buffEffectExAttachTrans = null;

	/* virtual */ public override void Setup(Character owner, AttackTable.HitData hit)
	{
		// A status that is already playing ignores further Setup calls, so a re-hit neither
		// restarts the timer nor registers the entry twice.
		if (playFlag == true)
			return;

		base.Setup(owner, hit);
		statusId = 122;

		// End effect ids are offsets from num0, so num0 = 500 gives 502 for the end loop and 503
		// for the final one.
		endEffectId = hit.num0 + 2;
		finishEndEffectId = hit.num0 + 3;
		isUseExtendData = ((hit.faint & (int)ExtraData.extendData) !=0 ) ? true : false;

		Player player = owner as Player;
		if (player != null)
		{
			// num1 packs two values. Its last three digits are a time code, and its thousands are
			// the lock time, so num1 = 3050 gives a time code of 50 and a lock time from 3.05 via
			// Util.Ftoi.
			int time = hit.num1 % 1000;
			int paramDown = Util.Ftoi(hit.num1 * 0.001f);

			// A code above 100 means literal seconds plus 100, so 130 gives 30 seconds. Otherwise
			// it is a percent of MaxSp, so code 50 with MaxSp 200 gives 100 seconds.
			if (time > 100)
				timer = time - 100;
			else
				timer = (int)player.MaxSp * time * 0.01f;

			paramDownTimer = paramDown;

			BuffParamData.Param p = new BuffParamData.Param();
			p.invalidBadStatus = true;

			// STATUS 추가
			SetStatus(ref p, hit);
			// INVALID 추가
			SetInvalid(ref p, hit);

			player.BuffParams.RegisterParam(statusId, p);

			// BUFF EFFECT EX 추가
			SetBuffEffectEx(hit);
		}
		
	}

	/* virtual */ protected override void UpdateTimer()
	{
		// Both phases only advance to their next step while the owner is in STATE_WAIT, so an
		// expiry during an action waits until the action ends.
		var curState = owner.StateContext.CurrentState.GetID();
		if (endFlag == true)
		{
			paramDownTimer -= Singleton<TimeManager>.I.DeltaTime3D;

			// 꺼질 시간 다 됐으면, 제거
			if (paramDownTimer <= 0f && curState == (int)Character.StateID.STATE_WAIT)
				Object.Destroy(this);

			return;
		}

		// 버프 종료 이펙트 재생
		timer -= Singleton<TimeManager>.I.DeltaTime3D;
		// The timer can run below zero while waiting for the wait state. endFlag then switches
		// every later frame to the lock phase above.
		if (timer <= 0f && curState == (int)Character.StateID.STATE_WAIT && owner != null)
		{
			endFlag = true;

			Player player = owner as Player;
			if (player != null)
			{
				// The stat entry is replaced under the same id by an empty param, which drops all
				// boosts. It only locks both action skills when a lock time was decoded.
				player.BuffParams.RemoveParam(statusId);
				BuffParamData.Param p = new BuffParamData.Param();
				if(paramDownTimer > 0.0f)
				{
					p.invalidActionSkill1 = true;
					p.invalidActionSkill2 = true;
				}
				player.BuffParams.RegisterParam(statusId, p);

				if(Singleton<EffectManager>.IsValid() && finishEffectId > 0)
				{
					Singleton<EffectManager>.I.Create(finishEffectId, owner.transform);
					// Setting the id to -1 makes the finish effect play once.
					finishEffectId = -1;
				}

				ChangeEnd();
				// endFlag is already true here, so this routes to PlayEndEffect whatever id is
				// passed.
				PlayEffect(eja);

				// 지속 버프 이펙트 삭제
				DestroyBuffEffectEx();
			}
		}
	}

	/* virtual */ public override Refer.ActionSkillType GetCutInType()
	{
		// After the buff phase ends, the special cut-in and style type fall back to none and 0.
		if (endFlag == true)
			return Refer.ActionSkillType.None;

		return Refer.ActionSkillType.SpecialCutIn1;
	}

	/* virtual */ public override int GetStyleType()
	{
		if (endFlag == true)
			return 0;
		
		return 1;
	}
	
	/* virtual */ protected override void OnDestroy()
	{
		// Removing the entry here covers both phases, whether the status is destroyed during the
		// buff or after the lock.
		Player player = owner as Player;
		if (player != null)
			player.BuffParams.RemoveParam(statusId);

		if (Singleton<EffectManager>.IsValid() && finishEndEffectId > 0 && owner != null)
			Singleton<EffectManager>.I.Create(finishEndEffectId, owner.transform);

		// 지속 버프 이펙트 삭제
		DestroyBuffEffectEx();

		base.OnDestroy();
	}

	/* virtual */ protected override void ChangeEnd()
	{
		// Effects are cleared before the voice type is restored and the base mode change is ended.
		DestoryEffect();

		if (owner != null)
		{
			Player player = owner as Player;
			if (player != null)
				player.CurrentVoiceType = backupVoiceType;
		}

		base.ChangeEnd();
	}

	/* virtual */ protected override void PlayEffect(int id)
	{
		if (endFlag == true)
			PlayEndEffect();
		else
			base.PlayEffect(id);
	}

	/* virtual */ protected override void DestoryEffect()
	{
		// Only the end-loop effect is handled here; the base clears the regular effects.
		if (endEffectId > 0 && endEffectCon != null)
		{
			Singleton<EffectManager>.I.Destroy(endEffectCon, true);
			endEffectCon = null;
		}

		base.DestoryEffect();
	}

	private void PlayEndEffect()
	{
		// The effect is recreated only when it is missing or destroyed, so repeated calls never
		// stack effects.
		if (endEffectCon == null || endEffectCon.IsDestroyed)
		{
			endEffectCon = Singleton<EffectManager>.I.Create(endEffectId, effectAttachTrans);
			if (endEffectCon != null)
			{
				endEffectCon.Parent = effectAttachTrans;
				endEffectCon.LocalPosition = Vector3.zero;
				endEffectCon.LocalScale = Vector3.one;
				endEffectCon.isDependRotation = false;
			}
		}
	}

	// 상태치 관련 세팅
	private void SetStatus(ref BuffParamData.Param param, AttackTable.HitData hit)
	{
		// Plain mode uses statVal1 as a percent for attack, defense and hit, and statVal2 for move
		// and attack speed, so statVal1 = 30 gives 0.3.
		if (isUseExtendData == false)
		{
			param.atkUpRate = hit.statVal1 * 0.01f;
			param.defUpRate = hit.statVal1 * 0.01f;
			param.hitUpRate = hit.statVal1 * 0.01f;

			param.spdUpRate = hit.statVal2 * 0.01f;
			param.atkSpdUpRate = hit.statVal2 * 0.01f;
		}
		else
		{
			// Extend mode reads packed percents from the next hit row, which must exist.
			int connectedHitOrderId = hit.orderId + 1;
			AttackTable.Data attackData = AttackTable.Datas[hit.attackId];
			AttackTable.HitData nextHit = attackData.hitDatas[connectedHitOrderId];

			// 공격력, 방어력, 명중률
			param.atkUpRate = (nextHit.num0 / 1000000) * 0.01f;
			// num0 holds three 3-digit fields, so 20030010 gives attack 0.2, defense 0.3 and hit
			// 0.1.
			param.defUpRate = ((nextHit.num0 / 1000) % 1000) * 0.01f;
			param.hitUpRate = (nextHit.num0 % 1000) * 0.01f;

			// 이속, 공속
			param.spdUpRate = (nextHit.num1 / 1000) * 0.01f;
			// num1 holds two 3-digit fields, so 15025 gives move speed 0.15 and attack speed 0.25.
			param.atkSpdUpRate = (nextHit.num1 % 1000) * 0.01f;
		}
	}

	// invalid 부여
	private void SetInvalid(ref BuffParamData.Param param, AttackTable.HitData hit)
	{
		// Each set bit of faint turns on the matching invalid flag, and the bits are independent.
		if ((hit.faint & (int)ExtraData.invalidAtk) != 0)
		{
			param.invalidAtkVal = true;
		}

		if ((hit.faint & (int)ExtraData.invalidDef) != 0)
		{
			param.invalidDefVal = true;
		}

		if ((hit.faint & (int)ExtraData.invalidHit) != 0)
		{
			param.invalidHitVal = true;
		}
	}

	private void SetBuffEffectEx(AttackTable.HitData hit)
	{
		// Only extend mode has a sustained effect. The next row's statVal2 is the effect id, and
		// its statVal1 selects the bone through SearchTransformKr.
		if (isUseExtendData == false)
			return;

		int connectedHitOrderId = hit.orderId + 1;
		AttackTable.Data attackData = AttackTable.Datas[hit.attackId];
		AttackTable.HitData nextHit = attackData.hitDatas[connectedHitOrderId];

		// 지속 버프 이펙트가 있다면
		if (nextHit.statVal2 > 0)
		{
			buffEffectExId = nextHit.statVal2;
			// 이펙트를 부착시킬 본 검색
			buffEffectExAttachTrans = SearchTransformKr(nextHit.statVal1);

			// 이펙트를 재생시킨다.
			PlayBuffEffectEx();
		}
	}

	private void PlayBuffEffectEx()
	{
		// Nothing plays if the bone lookup found no transform.
		if (buffEffectExId > 0 && buffEffectExAttachTrans != null)
		{
			if (buffEffectEx == null || buffEffectEx.IsDestroyed)
			{
				buffEffectEx = Singleton<EffectManager>.I.Create(buffEffectExId, buffEffectExAttachTrans);
				if (buffEffectEx != null)
				{
					buffEffectEx.Parent = buffEffectExAttachTrans;
					buffEffectEx.LocalPosition = Vector3.zero;
					buffEffectEx.LocalRotation = Quaternion.identity;
					buffEffectEx.LocalScale = Vector3.one;
				}
			}
		}
	}

	private void DestroyBuffEffectEx()
	{
		if (buffEffectEx != null)
		{
			if (Singleton<EffectManager>.IsValid())
			{
				// Managed effects go back through the manager, and others are destroyed directly.
				// If the manager is gone, the reference is only dropped.
				if (buffEffectEx.isManaged)
					Singleton<EffectManager>.I.Destroy(buffEffectEx, true);
				else
					Object.Destroy(buffEffectEx.gameObject);
			}
			buffEffectEx = null;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Re-creating the effect on enable and after a warp, and removing it on disable and at the
		// start of a warp, keeps the sustained effect tied to the character's visibility.
		PlayBuffEffectEx();
	}

	protected override void OnDisable()
	{
		DestroyBuffEffectEx();
		base.OnDisable();
	}

	public override void OnStartWarpEffect()
	{
		DestroyBuffEffectEx();
		base.OnStartWarpEffect();
	}

	public override void OnCompleteWarpEffect()
	{
		base.OnCompleteWarpEffect();
		PlayBuffEffectEx();
	}
} // CharacterStatusKRSuperParamUp
