/*
 * Adds up status enhance rates from passive skills by status id. A rate is read as its own entry
 * plus the entry under id 0, which applies to all statuses.
 */
using System.Collections.Generic;

/// <summary>Raises of the statuses a player gives: longer time and stronger value, by status id (0 for all).</summary>
public class StatusEffectEnhancer
{
	private readonly Dictionary<int, PassiveSkill.StatusEffectEnhance> enhances = new Dictionary<int, PassiveSkill.StatusEffectEnhance>();

	public void ApplyParam(PassiveSkill.StatusEffectEnhance param)
	{
		if (param == null)
		{
			return;
		}
		PassiveSkill.StatusEffectEnhance current;
		// A repeat id adds its rates into the stored entry.
		if (enhances.TryGetValue(param.statusId, out current))
		{
			current.timeRate += param.timeRate;
			current.valueRate += param.valueRate;
		}
		else
		{
			// A new entry is stored rather than param itself, so later changes to param are not
			// seen here.
			enhances[param.statusId] = new PassiveSkill.StatusEffectEnhance { statusId = param.statusId, timeRate = param.timeRate, valueRate = param.valueRate };
		}
	}

	public float GetTimeRate(Refer.Status status)
	{
		return Get((int)status, e => e.timeRate);
	}

	public float GetValueRate(Refer.Status status)
	{
		return Get((int)status, e => e.valueRate);
	}

	private float Get(int id, System.Func<PassiveSkill.StatusEffectEnhance, float> pick)
	{
		float rate = 0f;
		PassiveSkill.StatusEffectEnhance e;
		if (enhances.TryGetValue(id, out e)) rate += pick(e);
		// The id-0 entry is added to every other id, but only once for id 0 itself. For example,
		// id 5 with timeRate 0.1 and id 0 with 0.2 gives 0.3.
		if (id != 0 && enhances.TryGetValue(0, out e)) rate += pick(e);
		return rate;
	}
}
