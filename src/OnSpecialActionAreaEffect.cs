using System.Collections.Generic;

/// <summary>Area attacks a player's special actions set off, by special action type.</summary>
public class OnSpecialActionAreaEffect
{
	private Player owner;
	private readonly List<PassiveSkill.SpecialActionAreaEffectParam> effects = new List<PassiveSkill.SpecialActionAreaEffectParam>();

	public void Init(Player player)
	{
		owner = player;
		effects.Clear();
	}

	public void SetAreaEffect(PassiveSkill.SpecialActionAreaEffectParam param)
	{
		if (param != null)
		{
			effects.Add(param);
		}
	}

	/// <summary>Sets off the area attacks of the special action type: each hits the enemies within its radius.</summary>
	public void OnSpecialAction(Refer.SpecialActionType type)
	{
		if (owner == null)
		{
			return;
		}
		foreach (PassiveSkill.SpecialActionAreaEffectParam param in effects)
		{
			AttackTable.Data attack;
			if (param.subType != type || !AttackTable.Datas.TryGetValue(param.attackId, out attack) || attack.hitDatas.Count == 0)
			{
				continue;
			}
			PlacedAttack.HitNear(owner, owner, attack.hitDatas[0], param.radius);
			if (param.effectId > 0)
			{
				owner.PlayEffect(param.effectId, string.Empty, UnityEngine.Vector3.zero);
			}
		}
	}
}
