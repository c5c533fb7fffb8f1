using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// A leader (or party) skill: the rates it raises the party's stats and earnings by, for the
/// weapon and tribe it targets, and the party-target condition of a party skill. The effects of
/// each leader skill id come from the data file Data/leader_skill.
/// </summary>
public class LeaderSkill
{
	public const string DataPath = "Data/leader_skill";

	public enum TargetTypeCategory
	{
		None = 0,
		WeaponType,
		TribeType,
		EventType,
		ElementType,
		All
	}

	/// <summary>
	/// A party skill raises the party by value for every card of the target past border - 1.
	/// </summary>
	public class PartyTargetEffectUp
	{
		public TargetTypeCategory type = TargetTypeCategory.None;
		public int targetType;
		public int border;
		public int value;
	}

	/// <summary>
	/// One entry of the data file.
	/// </summary>
	public class Data
	{
		public int lsId;
		// -1 targets every weapon / tribe.
		public int targetWeaponType = -1;
		public int targetTribeType = -1;
		public float hpUpRate;
		public float spUpRate;
		public float atkUpRate;
		public float defUpRate;
		public float goldUpRate;
		public float soulUpRate;
		public int hpUpValue;
		public float spRate;
		public float hitUpRate;
		public float agiUpRate;
		public float attackSpeedUpRate;
		public float speedUpRate;
		public float actionSkillUpRate;
		public float badStatusAddUpRate;
		public float reduceChargeTimeRate;
		public float chargeDamageUpRate;
	}

	private static Dictionary<int, Data> s_Datas;

	public int lsId = -1;
	public string lsName = string.Empty;
	public string lsDesc = string.Empty;
	public Data data = new Data();
	public PartyTargetEffectUp partyTargetEffectUp = new PartyTargetEffectUp();

	private static Data GetData(int lsId)
	{
		if (s_Datas == null)
		{
			s_Datas = new Dictionary<int, Data>();
			TextAsset text = Resources.Load<TextAsset>(DataPath);
			if (text != null)
			{
				foreach (Data d in JsonConvert.DeserializeObject<List<Data>>(text.text))
				{
					s_Datas[d.lsId] = d;
				}
			}
		}
		Data ret;
		// An id missing from the data has no effect.
		if (!s_Datas.TryGetValue(lsId, out ret))
		{
			ret = new Data();
			ret.lsId = lsId;
		}
		return ret;
	}

	public static LeaderSkill Create(int lsId)
	{
		LeaderSkill skill = new LeaderSkill();
		skill.lsId = lsId;
		skill.data = GetData(lsId);
		return skill;
	}

	public static LeaderSkill Create(CardModel.Param card)
	{
		LeaderSkill skill = Create(card.lsId);
		skill.lsName = card.lsName;
		skill.lsDesc = card.lsDesc;
		return skill;
	}

	/// <summary>
	/// A party skill of the generated quest: ptsType picks the target category, the category's own
	/// field the target, ptsNum1 the border and ptsNum2 the value.
	/// </summary>
	public static LeaderSkill Create(QuestGenerateModel.PartySkillInfo info)
	{
		LeaderSkill skill = new LeaderSkill();
		skill.lsId = info.ptsId;
		skill.data = GetData(info.ptsId);
		PartyTargetEffectUp up = skill.partyTargetEffectUp;
		up.type = (TargetTypeCategory)info.ptsType;
		switch (up.type)
		{
			case TargetTypeCategory.WeaponType: up.targetType = info.ptsWType; break;
			case TargetTypeCategory.TribeType: up.targetType = info.ptsTType; break;
			case TargetTypeCategory.ElementType: up.targetType = info.ptsElementType; break;
			case TargetTypeCategory.EventType: up.targetType = info.ptsEventType; break;
		}
		up.border = info.ptsNum1;
		up.value = info.ptsNum2;
		return skill;
	}
}
