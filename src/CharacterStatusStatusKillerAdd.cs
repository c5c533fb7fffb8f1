/*
 * A buff that exposes a target status id and a rate through GetRate. Setup reads the target from
 * num0, the rate from value as a percentage (30 gives 0.3) and the effect from num2. Its effect
 * plays on the ground, and its duration passes through GetBuffTime.
 */
using UnityEngine;


public class CharacterStatusStatusKillerAdd : CharacterStatus
{
	int targetId;
	public int TargetStatusId {
		get { return targetId; }
		private set { targetId = value; }
	}


	/// <summary>增加攻撃被ダメージの現在の上昇率</summary>
	float upRate;


	public override void Setup(Character owner, AttackTable.HitData hit) {
		// Clears any effect from an earlier setup before the new one is created.
		DestoryEffect();

		int effectId = 0;
		if (0 < hit.num2) {
			effectId = hit.num2;
		}

		//対象ステータス
		if (0 < hit.num0) {
			// Set only when positive, so 0 keeps the previous target.
			TargetStatusId = hit.num0;
		}

		//値
		if (0 < hit.value) {
			upRate = hit.value * 0.01f;
		}

		base.Setup(owner, hit, effectId);
		this.statusId = (int)Refer.Status.StatusKillerAdd;
	}

	public override float GetRate () {
		return upRate;
	}

	protected override void PlayEffect(int id) {
		PlayEffectGround(id);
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
}
