using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Buffs of a player's passive skills that are put on (with their effect) when their moment comes:
/// at the start, always, while patient or when hits land. Putting them on again does not stack.
/// </summary>
public class PassiveSkillBuffParam
{
	private Player owner;
	private readonly List<BuffParamData.Param> buffs = new List<BuffParamData.Param>();
	private readonly List<int> effectIds = new List<int>();
	private readonly List<EffectController> effects = new List<EffectController>();

	public bool IsActive { get; private set; }

	public void Init(Player player)
	{
		owner = player;
	}

	public void AddParam(BuffParamData.Param buffParam, int effectId)
	{
		if (buffParam != null)
		{
			buffs.Add(buffParam);
		}
		if (effectId > 0)
		{
			effectIds.Add(effectId);
		}
	}

	/// <summary>Puts the buffs on the owner (once: while on, doing it again changes nothing).</summary>
	public void OnBuffDuplicateStart()
	{
		if (IsActive || owner == null)
		{
			return;
		}
		IsActive = true;
		foreach (BuffParamData.Param buff in buffs)
		{
			owner.BuffParams.RegisterParam(buff);
		}
		foreach (int id in effectIds)
		{
			EffectController ec = owner.PlayEffect(id, string.Empty, Vector3.zero);
			if (ec != null)
			{
				effects.Add(ec);
			}
		}
	}

	/// <summary>Takes the buffs off again.</summary>
	public void OnBuffEnd()
	{
		if (!IsActive)
		{
			return;
		}
		IsActive = false;
		foreach (BuffParamData.Param buff in buffs)
		{
			owner.BuffParams.RemoveParam(buff);
		}
		foreach (EffectController ec in effects)
		{
			owner.StopEffect(ec);
		}
		effects.Clear();
	}
}
