using UnityEngine;

/// <summary>
/// A regeneration a passive skill gives under a condition written in its description:
/// "hp,rate,interval,threshold" heals rate of max HP every interval seconds while HP is at or
/// below threshold (all rates in percent).
/// </summary>
public class PassiveSkillConditionRegen : MonoBehaviour
{
	private Player owner;
	private float rate;
	private float interval = 1f;
	private float threshold = 100f;
	private float timer;

	public void Setup(Player player, string description)
	{
		owner = player;
		string[] parts = (description ?? string.Empty).Split(',');
		float value;
		if (parts.Length > 1 && float.TryParse(parts[1], out value)) rate = value * 0.01f;
		if (parts.Length > 2 && float.TryParse(parts[2], out value) && value > 0f) interval = value;
		if (parts.Length > 3 && float.TryParse(parts[3], out value)) threshold = value;
	}

	private void Update()
	{
		if (owner == null || owner.IsDead() || owner.MaxHp <= 0 || rate <= 0f)
		{
			return;
		}
		if (owner.Hp * 100f / owner.MaxHp > threshold)
		{
			timer = 0f;
			return;
		}
		timer += Time.deltaTime;
		if (timer >= interval)
		{
			timer -= interval;
			owner.Heal(new HealData(Mathf.Max(1, Util.Ftoi(owner.MaxHp * rate)), true, owner));
		}
	}
}
