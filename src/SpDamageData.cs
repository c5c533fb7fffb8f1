using UnityEngine;

/// <summary>An SP loss: the amount, whether a number is drawn, who it reaches and where it came from.</summary>
public class SpDamageData
{
	public int DamageValue;
	public bool IsDrawFont;
	public Refer.AttackTarget TargetType;
	public Vector3 AttackerPosition;

	public SpDamageData(int damageValue, bool isDrawFont, Refer.AttackTarget targetType, Vector3 attackerPosition)
	{
		DamageValue = damageValue;
		IsDrawFont = isDrawFont;
		TargetType = targetType;
		AttackerPosition = attackerPosition;
	}
}
