using UnityEngine;

/// <summary>
/// 粘付: the owner is stuck in goo; it moves at statVal1 percent of its speed (50 by default) for
/// statVal2 seconds.
/// </summary>
public class CharacterStatusStickiness : CharacterStatus
{
	const int STICKINESS_EFFECT_ID = 3460;
	const int DEFAULT_SPEED = 50;
	static readonly Color statusColor = new Color(0.6f, 0.8f, 0.2f, 1f);

	float speedRate;
	float effectTime;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		Setup(owner, hit, (StageObject)null);
	}

	public void Setup(Character owner, AttackTable.HitData hit, StageObject attacker)
	{
		SetBadStatusTimeUpRate(owner, attacker);
		speedRate = (hit.statVal1 > 0 ? hit.statVal1 : DEFAULT_SPEED) * 0.01f;
		effectTime = hit.statVal2 > 0 ? hit.statVal2 : GetDefaultTime();
		base.Setup(owner, hit, STICKINESS_EFFECT_ID);
		statusId = (int)Refer.Status.Stickiness;
		timer = effectTime * (1f + badStatusTimeUpRate);
		owner.SetStatusColor(this, statusColor);
	}

	protected override float GetEffectTime()
	{
		return effectTime > 0f ? effectTime : GetDefaultTime();
	}

	/// <summary>
	/// Offset from normal speed, e.g. 0.5 gives -0.5.
	/// </summary>
	public override float GetRate()
	{
		return speedRate - 1f;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (owner != null)
		{
			owner.RemoveStatusColor(this);
		}
	}
}
