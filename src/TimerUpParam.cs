using System.Collections.Generic;

/// <summary>Time raises passive skills give a player's timed effects, by the id they target.</summary>
public class TimerUpParam
{
	private readonly Dictionary<int, float> upRates = new Dictionary<int, float>();

	public void AddTimerUpParam(Player owner, PassiveSkill skill, PassiveSkill.TimerUpData data)
	{
		if (data == null)
		{
			return;
		}
		float rate;
		upRates.TryGetValue(data.targetId, out rate);
		upRates[data.targetId] = rate + data.upRate;
	}

	/// <summary>The time with the raise for the target id.</summary>
	public float GetTime(int targetId, float time)
	{
		float rate;
		return upRates.TryGetValue(targetId, out rate) ? time * (1f + rate) : time;
	}
}
