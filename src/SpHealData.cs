/// <summary>An SP heal: the amount, whether a number is drawn, who it reaches and who gave it.</summary>
public class SpHealData
{
	public int HealValue;
	public bool IsDrawFont;
	public Refer.AttackTarget TargetType;
	public StageObject Attacker;

	public SpHealData(int healValue, bool isDrawFont, Refer.AttackTarget targetType = Refer.AttackTarget.Myself, StageObject attacker = null)
	{
		HealValue = healValue;
		IsDrawFont = isDrawFont;
		TargetType = targetType;
		Attacker = attacker;
	}
}
