/// <summary>Holds while its rune drive is switched on.</summary>
public class PassiveSkillRuneDrive : PassiveSkillStatusRateCondition
{
	private readonly ParamUpRuneDrive runeDrive;

	public PassiveSkillRuneDrive(ParamUpRuneDrive param) : base(param)
	{
		runeDrive = param;
	}

	public override bool IsEffective(Player player)
	{
		return runeDrive != null && runeDrive.IsEffective;
	}
}
