using UnityEngine;

/// <summary>
/// 指揮バフ: a conductor's buff spread over the party. The hit's effect picks what it raises
/// (attack, defence, speed, attack speed, or attack and defence for the plain form) by statVal1
/// percent. The stage ticks it through UpdateAlways so it also runs for members off screen.
/// </summary>
public class CharacterStatusOrchestraBuff : CharacterStatusPlayerBuff
{
	const int DEFAULT_EFFECT_ID = 2878;

	BuffParamData.Param param;
	bool partyFlag;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		Setup(owner, hit, true);
	}

	public void Setup(Character owner, AttackTable.HitData hit, bool partyFlag)
	{
		this.partyFlag = partyFlag;
		base.Setup(owner, hit, hit.statVal2 > 0 ? hit.statVal2 : DEFAULT_EFFECT_ID);
		statusId = (int)Refer.Status.OrchestraBuff;

		param = CreateParam(hit);
		SetPlayerBuffParam(param);

		if (partyFlag)
		{
			SetReservePlayer();
		}
	}

	static BuffParamData.Param CreateParam(AttackTable.HitData hit)
	{
		BuffParamData.Param p = new BuffParamData.Param();
		float rate = hit.statVal1 * 0.01f;
		switch ((Refer.Status)hit.effect)
		{
		case Refer.Status.OrchestraAtkBuff:
			p.atkUpRate = rate;
			break;
		case Refer.Status.OrchestraDefBuff:
		case Refer.Status.OrchestraDamageCutBuff:
			p.defUpRate = rate;
			break;
		case Refer.Status.OrchestraSpeedBuff:
			p.spdUpRate = rate;
			break;
		case Refer.Status.OrchestraAtkSpeedBuff:
			p.atkSpdUpRate = rate;
			break;
		default:
			p.atkUpRate = rate;
			p.defUpRate = rate;
			break;
		}
		return p;
	}


	protected override void Update()
	{
		// Ticked by the stage through UpdateAlways.
	}

	public void UpdateAlways()
	{
		if (StageManager.IsValid() && !(StageManager.I.StateContext.CurrentState is StageManagerStatePlaying))
		{
			return;
		}
		OnAlwaysEffect();
		UpdateTimer();
	}

	protected override CharacterStatus SetupReserveStatus(Character character)
	{
		return character.SetupOrchestraBuff(hit, false);
	}
}
