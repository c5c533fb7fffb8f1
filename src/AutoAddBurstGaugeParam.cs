using UnityEngine;

/// <summary>A passive skill that fills the burst gauge by itself: value every interval seconds.</summary>
public class AutoAddBurstGaugeParam
{
	public int interval;
	public int value;
	private float timer;

	public void SetUp(PassiveSkill skill)
	{
		PassiveSkill.AutoAddBurstGaugeData data = skill.AutoAddBurstGauge;
		if (data != null)
		{
			interval = data.interval;
			value = data.value;
		}
	}

	public void Update(Player player, float dt)
	{
		if (interval <= 0 || player.burstSkillGaugeController == null)
		{
			return;
		}
		timer += dt;
		if (timer >= interval)
		{
			timer -= interval;
			player.burstSkillGaugeController.AddGaugeVal(value);
		}
	}
}
