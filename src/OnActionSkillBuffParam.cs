using System.Collections.Generic;

/// <summary>The stacking buffs a player's passive skills give each time it uses an action skill, and their totals.</summary>
public class OnActionSkillBuffParam
{
	protected Player owner;
	protected readonly List<ActionSkillBuffParamUnit> units = new List<ActionSkillBuffParamUnit>();

	public void Init(Player player)
	{
		owner = player;
		units.Clear();
	}

	public void AddBuffParam(ActionSkillBuffParamUnit unit)
	{
		units.Add(unit);
	}

	/// <summary>Stacks every buff once more; true when any stacked.</summary>
	public bool StackBuff()
	{
		bool stacked = false;
		foreach (ActionSkillBuffParamUnit unit in units)
		{
			stacked |= unit.StackBuff();
		}
		return stacked;
	}

	public void ClearStack()
	{
		foreach (ActionSkillBuffParamUnit unit in units)
		{
			unit.ClearStack();
		}
	}

	public float addAtkRate { get { float v = 0f; foreach (var u in units) v += u.addAtkRate; return v; } }
	public float addDefRate { get { float v = 0f; foreach (var u in units) v += u.addDefRate; return v; } }
	public float addHitRate { get { float v = 0f; foreach (var u in units) v += u.addHitRate; return v; } }
	public float addDamageCutRate { get { float v = 0f; foreach (var u in units) v += u.addDamageCutRate; return v; } }
}
