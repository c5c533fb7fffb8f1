using UnityEngine;

/// <summary>
/// Shadow clone funnels that vanish when the owner is knocked up or blown away.
/// </summary>
public class CharacterStatusShadowCloneFunnelDownClear : CharacterStatusShadowCloneFunnel
{
	protected override Refer.Status FunnelStatus { get { return Refer.Status.ShadowCloneFunnelDownClear; } }

	protected override void OnAlwaysEffect()
	{
		IState state = owner.StateContext.CurrentState;
		if (state is CharacterStateDamageUpper || state is CharacterStateDamageBlast)
		{
			DestroyAll();
		}
		base.OnAlwaysEffect();
	}
}
