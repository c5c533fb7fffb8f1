/// <summary>
/// A bad status that deals its owner damageValue every second (burning, a bee swarm), as slip
/// damage drawn in the judgment colour and credited to whoever added the status.
/// </summary>
public abstract class CharacterStatusSlipDamage : CharacterStatusSpaceTimeEffectBase
{
	protected int damageValue;

	protected override float GetSpaceTime()
	{
		return 1f;
	}

	protected override DamageData CreateDamageData()
	{
		AttackCollision.Attack attack = new AttackCollision.Attack();
		attack.AttackValue = damageValue;
		DamageData damage = new DamageData();
		damage.Setup(attack, null, -1, owner.defence, null, false, true, false, DamageFontBase.ColorType.Judgment, true, StatusAdder);
		return damage;
	}
}
