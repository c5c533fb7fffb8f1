using UnityEngine;

/// <summary>
/// 上位火炎: a stronger burn that keeps ordinary burning off the owner; each tick also flares the
/// extra effect.
/// </summary>
public class CharacterStatusSuperiorBurning : CharacterStatusBurning
{
	public const int EFFECT_ID_EX = 7626;
	const int SUPERIOR_BURNING_EFFECT_ID = 7625;

	protected override Refer.Status BurningStatus { get { return Refer.Status.SuperiorBurning; } }

	protected override int BurningEffectId { get { return SUPERIOR_BURNING_EFFECT_ID; } }

	protected override void OnBurningStart()
	{
		// An ordinary burn already on the owner is replaced by this one.
		owner.RemoveStatus(Refer.Status.Burning);
	}

	protected override void OnSlipAction()
	{
		base.OnSlipAction();
		if (Singleton<EffectManager>.IsValid())
		{
			Singleton<EffectManager>.I.Create(EFFECT_ID_EX, owner.statusTransform);
		}
	}
}
