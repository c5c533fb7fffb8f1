/*
 * A player buff that never times out: GetEffectTime is float.MaxValue and IsCancel is false. Setup
 * turns hit percentages into rates in a BuffParamData.Param and registers it under statusId.
 * OnDestroy removes that entry. Non-player owners get no parameters.
 */
using UnityEngine;

public class CharacterStatusSpecialStatusUp : CharacterStatus {

	public override void Setup(Character powner, AttackTable.HitData phit) {
		base.Setup (powner, phit, phit.num2);
		this.statusId = (int)Refer.Status.SpecialStatusUp;

		var p = owner as Player;
		if(p == null)
			return;

		// Each value is a percentage divided by 100, so statGain 25 becomes a 0.25 normal attack
		// damage rate.
		BuffParamData.Param param = new BuffParamData.Param()
		{
			normalAttackDamageUpRate = (hit.statGain / 100f),
			actionSkillDamageUpRate = (hit.statVal1 / 100f),
			atkSpdUpRate = (hit.value / 100f),
			spdUpRate = (hit.rate / 100f),
		};
		// Every element slot receives the same statVal2 rate.
		for(int y=0; y < param.elementAttackDamageUpRate.Length; y++) {
			param.elementAttackDamageUpRate[y] = (float)(hit.statVal2 / 100f);
		}
		p.BuffParams.RegisterParam(statusId, param);
	}

	public override bool IsBad() {
		return false;
	}

	protected override float GetEffectTime() {
		return float.MaxValue;
	}

	public override bool IsCancel() {
		return false;
	}

	protected override void OnDestroy()
	{
		var p = owner as Player;
		// Non-player owners never registered a parameter, so there is nothing to remove.
		if (p != null) {
			p.BuffParams.RemoveParam(this.statusId);
		}

		base.OnDestroy ();
	}
}
