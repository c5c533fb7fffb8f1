/*
 * Holds the server's unit list, and in each Param joins the stored ids (ueId, ucId, uwId, uaIds)
 * with the card, weapon and accessory objects loaded for them. Derived values come from Card when
 * it is set and fall back to 0 or empty otherwise. Bonuses come in two kinds: quest extra params
 * summed as plain numbers, and town bonuses summed as percents and returned as rates. Motion
 * getters pass through to the card.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A unit: a card with the weapon, accessories and battle cores it carries in a deck. The battle
/// reads its status, bonuses and motions from here.
/// </summary>
public class UnitModel : BaseModel
{
	public static string URL = "ajax/unit/list";

	/// <summary>
	/// One entry per unit of the player.
	/// </summary>
	public List<Param> result = new List<Param>();

	/// <summary>Status the quest adds to a unit (summed extra params).</summary>
	public struct ExtraParamSum
	{
		public int hp;
		public int sp;
		public int atk;
		public int def;
		public int hit;
	}

	/// <summary>A helper as the quest list sends it: the player and the unit they lend.</summary>
	[Serializable]
	public class UnitModelParam
	{
		public UserInfoModel.Param userInfo = new UserInfoModel.Param();
		public Param unit;
		public bool following;
		public bool follower;
		public bool isHelper;
		public int forceLeaderSkill;
	}

	[Serializable]
	public class Param
	{
		/// <summary>Deck slot (equipment set) id.</summary>
		public string ueId = "0";
		/// <summary>
		/// Ids are kept as strings and default to "0".
		/// </summary>
		public string ucId = "0";
		public string uwId = "0";
		public List<string> uaIds = new List<string>();
		public bool isNpc;

		public CardModel.Param Card;
		public WeaponModel.Param Weapon;
		public List<AccessoryModel.Param> Accessories = new List<AccessoryModel.Param>();
		/// <summary>
		/// Fields marked NonSerialized are filled at runtime and are not part of the stored data.
		/// </summary>
		[NonSerialized] public UnitExBoardModel ExBoard = new UnitExBoardModel();
		[NonSerialized] public UserStatusModel.AddParameter UserTownParam;
		[NonSerialized] public QuestGenerateModel.PlayerExtraAddParam[] UserExtraParams;
		[NonSerialized] public List<PassiveSkill> PassiveSkills = new List<PassiveSkill>();

		public int UcId
		{
			// Prefers the card's id. Without a card the string is parsed, so "abc" gives 0.
			get { return Card != null ? Card.UcId : ParseId(ucId); }
		}

		public string Name
		{
			get { return Card == null ? string.Empty : Card.name; }
		}

		public int Level
		{
			get { return Card == null ? 0 : Card.level; }
		}

		public int Cost
		{
			get { return Card == null ? 0 : Card.cost; }
		}

		public bool IsValid()
		{
			// A unit counts only with both a card and a weapon.
			return Card != null && Weapon != null;
		}

		/// <summary>The unit's card can use rune drive.</summary>
		public bool IsValidRuneDrive()
		{
			return Card != null && Card.runeDrive == 1;
		}

		public void SetUaIds(string[] ids)
		{
			// Copies the array into a new list. A null array throws from the List constructor.
			uaIds = new List<string>(ids);
		}

		private static int ParseId(string id)
		{
			int n;
			return int.TryParse(id, out n) ? n : 0;
		}

		/// <summary>Passive skills of the unit's accessories, at the card's advanced job level.</summary>
		public void SetupPassiveSkill(bool includeLeader)
		{
			// Level 0 is used when there is no card or no advanced job info. The list is replaced,
			// not appended to.
			int advancedJobLevel = Card != null && Card.advancedJobInfo != null ? Card.advancedJobInfo.level : 0;
			PassiveSkills = AccessoryModel.GetAccessoriesPassiveSkillList(Accessories, advancedJobLevel);
		}

		public int GetBaseAtk()
		{
			// Card attack plus its added attack, the weapon's attack and the ex board total cast
			// to int. For example, 100 + 10 + 50 + 12 gives 172. Without a card the card part is
			// 0.
			int atk = Card == null ? 0 : Card.atk + Card.addAtk;
			if (Weapon != null)
			{
				atk += Weapon.atk;
			}
			return atk + (int)ExBoard.GetTotalAtk;
		}

		// ---- bonuses ----

		/// <summary>Sum of the extra params the quest gives this unit's player.</summary>
		public ExtraParamSum ExtraParam
		{
			get
			{
				var sum = new ExtraParamSum();
				// With no extra params every field stays 0.
				if (UserExtraParams != null)
				{
					foreach (QuestGenerateModel.PlayerExtraAddParam p in UserExtraParams)
					{
						sum.hp += p.hpUp;
						sum.sp += p.spUp;
						sum.atk += p.atkUp;
						sum.def += p.defUp;
						sum.hit += p.hitUp;
					}
				}
				return sum;
			}
		}

		/// <summary>
		/// The numbers follow Pick's order: 0 hp, 1 sp, 2 atk, 3 def, 4 hit, 5 agi.
		/// </summary>
		public float TownAddHPRate { get { return TownRate(0); } }
		public float TownAddSPRate { get { return TownRate(1); } }
		public float TownAddAtkRate { get { return TownRate(2); } }
		public float TownAddDefRate { get { return TownRate(3); } }
		public float TownAddHitRate { get { return TownRate(4); } }
		public float TownAddAgiRate { get { return TownRate(5); } }

		/// <summary>
		/// Town (building) bonus as a rate: the percent for the card's weapon type, its tribes and the
		/// card itself, summed. stat: 0 hp, 1 sp, 2 atk, 3 def, 4 hit, 5 agi.
		/// </summary>
		private float TownRate(int stat)
		{
			// Without town params or a card every rate is 0.
			UserStatusModel.AddParameter p = UserTownParam;
			if (p == null || Card == null)
			{
				return 0f;
			}
			float percent = WeaponTypeUp(p, Card.WeaponType, stat);
			// Every matching tribe entry adds, and so does every entry for the same card id. For
			// example, weapon type atk 5, tribe 3 and card 2 give 10, returned as 0.1.
			foreach (UserStatusModel.AddParamTribe t in p.addTribe)
			{
				if (Card.IsTribe(t.tribeType))
				{
					percent += Pick(stat, t.hpUp, t.spUp, t.atkUp, t.defUp, t.hitUp, t.agiUp);
				}
			}
			foreach (UserStatusModel.AddParamCard c in p.addExt)
			{
				if (c.cardId == Card.cardId)
				{
					percent += Pick(stat, c.hpUp, c.spUp, c.atkUp, c.defUp, c.hitUp, c.agiUp);
				}
			}
			return percent / 100f;
		}

		/// <summary>
		/// Any stat outside 0 to 4 falls through to agi.
		/// </summary>
		private static float Pick(int stat, float hp, float sp, float atk, float def, float hit, float agi)
		{
			switch (stat)
			{
				case 0: return hp;
				case 1: return sp;
				case 2: return atk;
				case 3: return def;
				case 4: return hit;
				default: return agi;
			}
		}

		private static float WeaponTypeUp(UserStatusModel.AddParameter p, Refer.WeaponType type, int stat)
		{
			// Each weapon type reads its own field set: Orb reads the changer fields, RiderLance
			// the rider fields and DoubleSword the wsword fields. Other types give 0.
			switch (type)
			{
				case Refer.WeaponType.Sword: return Pick(stat, p.swordHpUp, p.swordSpUp, p.swordAtkUp, p.swordDefUp, p.swordHitUp, p.swordAgiUp);
				case Refer.WeaponType.Spear: return Pick(stat, p.spearHpUp, p.spearSpUp, p.spearAtkUp, p.spearDefUp, p.spearHitUp, p.spearAgiUp);
				case Refer.WeaponType.Axe: return Pick(stat, p.axeHpUp, p.axeSpUp, p.axeAtkUp, p.axeDefUp, p.axeHitUp, p.axeAgiUp);
				case Refer.WeaponType.Bow: return Pick(stat, p.bowHpUp, p.bowSpUp, p.bowAtkUp, p.bowDefUp, p.bowHitUp, p.bowAgiUp);
				case Refer.WeaponType.Rod: return Pick(stat, p.rodHpUp, p.rodSpUp, p.rodAtkUp, p.rodDefUp, p.rodHitUp, p.rodAgiUp);
				case Refer.WeaponType.Glove: return Pick(stat, p.gloveHpUp, p.gloveSpUp, p.gloveAtkUp, p.gloveDefUp, p.gloveHitUp, p.gloveAgiUp);
				case Refer.WeaponType.DoubleSword: return Pick(stat, p.wswordHpUp, p.wswordSpUp, p.wswordAtkUp, p.wswordDefUp, p.wswordHitUp, p.wswordAgiUp);
				case Refer.WeaponType.RiderLance: return Pick(stat, p.riderHpUp, p.riderSpUp, p.riderAtkUp, p.riderDefUp, p.riderHitUp, p.riderAgiUp);
				case Refer.WeaponType.Orb: return Pick(stat, p.changerHpUp, p.changerSpUp, p.changerAtkUp, p.changerDefUp, p.changerHitUp, p.changerAgiUp);
				case Refer.WeaponType.Berserker: return Pick(stat, p.berserkerHpUp, p.berserkerSpUp, p.berserkerAtkUp, p.berserkerDefUp, p.berserkerHitUp, p.berserkerAgiUp);
				case Refer.WeaponType.RuneSaber: return Pick(stat, p.runesaberHpUp, p.runesaberSpUp, p.runesaberAtkUp, p.runesaberDefUp, p.runesaberHitUp, p.runesaberAgiUp);
				default: return 0f;
			}
		}

		// ---- motions (by weapon sub type) ----

		public string GetIdleMotion(int subType, CardModel.Param.JobStyleScene scene) { return Card.GetIdleMotion(subType, scene); }
		/// <summary>
		/// All motion getters need Card and throw when it is null. Walk and run also pass the
		/// card's extendData.
		/// </summary>
		public string GetWalkMotion(int subType, CardModel.Param.JobStyleScene scene) { return Card.GetWalkMotion(Card.extendData, subType, scene); }
		public string GetRunMotion(int subType, CardModel.Param.JobStyleScene scene) { return Card.GetRunMotion(Card.extendData, subType, scene); }
		public string GetChangeAppearMotion(int subType, CardModel.Param.JobStyleScene scene) { return Card.GetChangeAppearMotion(subType, scene); }
		public string GetChangeReturnMotion(int subType, CardModel.Param.JobStyleScene scene) { return Card.GetChangeReturnMotion(subType, scene); }
		/// <summary>
		/// Action names are the motion name under "Action/".
		/// </summary>
		public string GetChangeAppearActionName(int subType, CardModel.Param.JobStyleScene scene) { return "Action/" + GetChangeAppearMotion(subType, scene); }
		public string GetChangeReturnActionName(int subType, CardModel.Param.JobStyleScene scene) { return "Action/" + GetChangeReturnMotion(subType, scene); }
	}
}
