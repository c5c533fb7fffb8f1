using System.Collections.Generic;

/// <summary>The raise a rune drive passive skill gives; it holds only while the rune is equipped and switched on.</summary>
public class ParamUpRuneDrive : PassiveSkill.ParameterUp
{
	public bool IsEffective { get; private set; }

	public static ParamUpRuneDrive Create(List<int> nums)
	{
		ParamUpRuneDrive p = new ParamUpRuneDrive();
		p.Set(FromNums(nums));
		return p;
	}

	public void SetEffective(bool isEffective, Player player)
	{
		IsEffective = isEffective;
	}
}
