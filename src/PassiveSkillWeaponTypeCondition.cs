/// <summary>Holds while the player holds the weapon class the parameter names.</summary>
public class PassiveSkillWeaponTypeCondition : PassiveSkillStatusRateCondition
{
	public PassiveSkillWeaponTypeCondition(PassiveSkill.ParameterUp param) : base(param)
	{
	}

	public override bool IsEffective(Player player)
	{
		return base.IsEffective(player) || (player != null && player.EquipWeapon != null && (int)player.EquipWeapon.type == param.targetId);
	}
}
