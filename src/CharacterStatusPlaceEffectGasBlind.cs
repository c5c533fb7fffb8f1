using UnityEngine;

/// <summary>
/// 目眩ましのガス: the gas blinds the party, lowering hit by statVal1 percent (30 by default).
/// </summary>
public class CharacterStatusPlaceEffectGasBlind : CharacterStatusPlaceEffect
{
	protected override Refer.Status PlaceStatus { get { return Refer.Status.PlaceEffectGasBlind; } }

	public override float GetRate()
	{
		return (hit != null && hit.statVal1 > 0 ? hit.statVal1 : 30) * 0.01f;
	}
}
