using System.Collections.Generic;

/// <summary>Raises and cuts a player's passive skills give while an enemy (or the player) suffers an ailment.</summary>
public class StatusAilmentCondition
{
	/// <summary>More damage to an enemy suffering the status (the skill's first number).</summary>
	public class StatusUp
	{
		public Refer.Status status;
		public float rate;

		public StatusUp(PassiveSkill skill)
		{
			status = (Refer.Status)(skill.Nums.Count > 0 ? skill.Nums[0] : 0);
			rate = skill.Nums.Count > 1 ? skill.Nums[1] * 0.01f : 0f;
		}
	}

	/// <summary>Less damage taken while the player suffers the status.</summary>
	public class StatusDown
	{
		public Refer.Status status;
		public float rate;

		public StatusDown(PassiveSkill skill)
		{
			status = (Refer.Status)(skill.Nums.Count > 0 ? skill.Nums[0] : 0);
			rate = skill.Nums.Count > 1 ? skill.Nums[1] * 0.01f : 0f;
		}
	}

	private readonly List<StatusUp> ups = new List<StatusUp>();
	private readonly List<StatusDown> downs = new List<StatusDown>();

	public void AddConditionStatusUp(StatusUp up)
	{
		ups.Add(up);
	}

	public void AddConditionStatusDown(StatusDown down)
	{
		downs.Add(down);
	}

	public float GetDamageUpRate(Character target)
	{
		float rate = 0f;
		foreach (StatusUp up in ups)
		{
			if (target != null && target.GetStatus(up.status) != null)
			{
				rate += up.rate;
			}
		}
		return rate;
	}

	public float GetDamageDownRate(Character self)
	{
		float rate = 0f;
		foreach (StatusDown down in downs)
		{
			if (self != null && self.GetStatus(down.status) != null)
			{
				rate += down.rate;
			}
		}
		return rate;
	}
}
