/*
 * Status that hangs an effect on each hand for players, or one effect on statusTransform for other
 * characters. Players use the alternate hand transforms while a changer form is active. The
 * effects live in two-slot arrays rather than the base effect field, so PlayEffect, DestoryEffect
 * and OnDestroy are replaced. Setup picks the attach points first, then runs base Setup with
 * hit.num0 as the effect id and finally sets statusId to 102. Duration passes through the owner's
 * GetBuffTime, and the accessors expose hit fields to callers deciding what the status grants.
 */
using UnityEngine;

public class CharacterStatusAbnormalAcumulationEnchant : CharacterStatus
{
	private enum Attach
	{
		eLeft,
		eRight,
		eMax
	}

	/// <summary>
	/// Slot 0 is the left attach point and slot 1 the right; a null slot gets no effect.
	/// </summary>
	private Transform[] effectAttach = new Transform[2];

	private EffectController[] effectControllers = new EffectController[2];

	/// <summary>
	/// True for non-players: zero position, unit scale, no rotation dependence. False for players,
	/// who also get reset rotation.
	/// </summary>
	private bool isDependEffect = true;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		// Clears effects from any earlier attach points before new ones are chosen.
		DestoryEffect();
		Player player = owner as Player;
		if (player != null)
		{
			if (player.IsChangingChanger())
			{
				effectAttach[0] = player.AttachHandL_m;
				effectAttach[1] = player.AttachHandR_m;
			}
			else
			{
				effectAttach[0] = player.AttachHandL;
				effectAttach[1] = player.AttachHandR;
			}
			isDependEffect = false;
		}
		else
		{
			effectAttach[0] = owner.statusTransform;
			effectAttach[1] = null;
			isDependEffect = true;
		}
		Setup(owner, hit, hit.num0);
		statusId = 102;
	}

	protected override void PlayEffect(int id)
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		for (int i = 0; i < 2; i++)
		{
			// Skips empty slots and slots whose controller is still alive.
			if (effectAttach[i] == null || (!(effectControllers[i] == null) && !effectControllers[i].IsDestroyed))
			{
				continue;
			}
			effectControllers[i] = Singleton<EffectManager>.I.Create(id, effectAttach[i]);
			if (effectControllers[i] != null)
			{
				effectControllers[i].Parent = effectAttach[i];
				if (isDependEffect)
				{
					effectControllers[i].LocalPosition = Vector3.zero;
					effectControllers[i].LocalScale = Vector3.one;
					effectControllers[i].isDependRotation = false;
				}
				else
				{
					effectControllers[i].LocalScale = Vector3.one * owner.GetRadius();
					effectControllers[i].LocalPosition = Vector3.zero;
					effectControllers[i].LocalRotation = Quaternion.identity;
					effectControllers[i].LocalScale = Vector3.one;
				}
			}
		}
	}

	protected override void OnDisable()
	{
		DestoryEffect();
	}

	protected override void DestoryEffect()
	{
		for (int i = 0; i < 2; i++)
		{
			if (Singleton<EffectManager>.IsValid() && null != effectControllers[i])
			{
				Singleton<EffectManager>.I.Destroy(effectControllers[i], true);
			}
			effectControllers[i] = null;
		}
	}

	/// <summary>
	/// Replaces base OnDestroy: it only clears both controllers and detaches from the owner.
	/// </summary>
	protected override void OnDestroy()
	{
		DestoryEffect();
		if (owner != null)
		{
			owner.RemoveStatus(this);
		}
	}

	/// <summary>
	/// statVal2 0 grants only non-action skills, 1 grants only action skills, and any other value
	/// grants all skills.
	/// </summary>
	public bool IsValidGrant(int skillId)
	{
		if (hit.statVal2 == 0)
		{
			if (owner.IsActionSkill(skillId))
			{
				return false;
			}
		}
		else if (hit.statVal2 == 1)
		{
			if (!owner.IsActionSkill(skillId))
			{
				return false;
			}
		}
		return true;
	}

	public Refer.AbnormalState GetStatusType()
	{
		return (Refer.AbnormalState)hit.num2;
	}

	public int GetActionId()
	{
		return hit.attackId;
	}

	public int GetHitId()
	{
		return hit.orderId + 1;
	}

	public int GetStatusGain()
	{
		return hit.statVal1;
	}

	public override bool IsBad()
	{
		return false;
	}

	protected override float GetEffectTime()
	{
		float effectTime = base.GetEffectTime();
		return owner.GetBuffTime(effectTime);
	}

	/// <summary>
	/// Only the attach points change; existing effects stay where they are until Replay rebuilds
	/// them.
	/// </summary>
	public override void SetChangeEffectPosition(bool isChange)
	{
		base.SetChangeEffectPosition(isChange);
		if (owner == null)
		{
			return;
		}
		Player player = owner as Player;
		if (player != null)
		{
			if (isChange)
			{
				effectAttach[0] = player.AttachHandL_m;
				effectAttach[1] = player.AttachHandR_m;
			}
			else
			{
				effectAttach[0] = player.AttachHandL;
				effectAttach[1] = player.AttachHandR;
			}
			isDependEffect = false;
		}
		else
		{
			effectAttach[0] = owner.statusTransform;
			effectAttach[1] = null;
			isDependEffect = true;
		}
	}

	/// <summary>
	/// Unlike the base version, this always tears down both effects and respawns them for any
	/// positive id.
	/// </summary>
	public override void Replay()
	{
		DestoryEffect();
		if (effectId > 0)
		{
			PlayEffect(effectId);
		}
	}
}
