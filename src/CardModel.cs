/*
 * Holds the player's card list, one Param per card, with helpers that turn a card's raw numeric
 * fields into enums, display text, asset paths and animation names. Param keeps the server fields
 * as public data and derives everything else on demand. Ids stored as strings are parsed with 0 as
 * the fallback, per-weapon data falls back to the first entry, and out-of-range lookups return 0
 * or an empty string rather than throwing. Asset paths pad the character id to four digits, and
 * motion names join a scene prefix, a base name and an optional numeric suffix.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A character card the player owns (user card): the character, its evolution, rarity, skills and
/// the asset paths and motion names built from its ids.
/// </summary>
public class CardModel : BaseModel
{
	public static string URL = "ajax/card/list";

	public List<Param> result = new List<Param>();

	public enum EvolveStep
	{
		None = 0,
		Evol,
		FriendEvol,
		GodEvol,
		Max,
	}

	public enum FriendEvolDirectionType
	{
		None = 0,
		SoloEvol,
		FriendEvol,
	}

	/// <summary>The step the card's next evolution takes it to.</summary>
	public static EvolveStep GetNextEvolveStep(Param card)
	{
		// GodEvol and anything above it map to Max, so the result never goes past Max; Evol gives
		// FriendEvol.
		if (card.evolveStep >= EvolveStep.GodEvol)
		{
			return EvolveStep.Max;
		}
		return card.evolveStep + 1;
	}

	/// <summary>Number of the first memory talk not yet seen (one past the last when all are seen).</summary>
	public static int GetTalkEventNo(List<int> talkEvents)
	{
		// Counts the leading entries equal to 1 and stops at the first other value: [1,1,0,1]
		// gives 3, and an empty list gives 1.
		int i = 0;
		while (i < talkEvents.Count && talkEvents[i] == 1)
		{
			i++;
		}
		return i + 1;
	}

	public static string GetElementTypeText(int elementType)
	{
		// A raw value with no listed case yields an empty string; the weapon attribute overload
		// below works the same way.
		return GetElementTypeText((Refer.ElementType)elementType);
	}

	public static string GetElementTypeText(Refer.ElementType elementType)
	{
		switch (elementType)
		{
			case Refer.ElementType.Fire: return "Fire";
			case Refer.ElementType.Water: return "Water";
			case Refer.ElementType.Thunder: return "Thunder";
			case Refer.ElementType.Light: return "Light";
			case Refer.ElementType.Dark: return "Dark";
			default: return string.Empty;
		}
	}

	public static string GetWeaponAttributeText(int attribute)
	{
		return GetWeaponAttributeText((Refer.WeaponAttribute)attribute);
	}

	public static string GetWeaponAttributeText(Refer.WeaponAttribute attribute)
	{
		switch (attribute)
		{
			case Refer.WeaponAttribute.Slash: return "Slash";
			case Refer.WeaponAttribute.Stab: return "Stab";
			case Refer.WeaponAttribute.Beat: return "Beat";
			case Refer.WeaponAttribute.Magic: return "Magic";
			default: return string.Empty;
		}
	}

	[Serializable]
	public class Param
	{
		public enum ImageKind
		{
			Icon,
			Bust,
			Full,
			Evol,
			Mask,
		}

		/// <summary>Where a character model is shown; it picks the motion set.</summary>
		public enum JobStyleScene
		{
			None,
			InGame,
			OutGame,
			Evolu,
			Gacha,
			Town,
		}

		public enum EventStepActionType
		{
			None = 0,
			CutScene = 1,
			IllustOnlyCutScene = 2,
		}

		/// <summary>Characters of the story who appear without a card of the player.</summary>
		public enum NPCIndex
		{
			Airis = 1,
			Baron = 2,
		}

		[Serializable]
		public class AdvancedJobInfo
		{
			public int level;
			public int maxLevel;
			public int styleLevel;
		}

		/// <summary>Weapon-specific data of a card: extra SP gains, run sound and motion names.</summary>
		[Serializable]
		public class ExtendData
		{
			[Serializable]
			public class AttackData
			{
				/// <summary>
				/// Per-attack SP additions; the special list is reached through
				/// GetSpecialAttackIdx.
				/// </summary>
				public List<int> normalAttackAddSPR = new List<int>();
				public List<int> specialAttackAddSPR = new List<int>();
				/// <summary>Special attack numbers in the order of specialAttackAddSPR.</summary>
				public List<int> specialAttackNos = new List<int>();
			}

			[Serializable]
			public class ActionData
			{
				/// <summary>0 when the card's rolling is an attack that deals damage.</summary>
				public int rollingAttack = 1;
			}

			public AttackData attack = new AttackData();
			public ActionData action = new ActionData();
			public string runSE = string.Empty;
			public string motionPrefix = string.Empty;

			/// <summary>Index into attack.specialAttackAddSPR of a special attack number, -1 when it has none.</summary>
			public int GetSpecialAttackIdx(int specialAttackNo)
			{
				// With no number list, numbers are taken as 1-based positions: number 3 gives
				// index 2, and number 0 gives -1. Otherwise the index is the number's place in the
				// list, or -1 when it is absent.
				if (attack.specialAttackNos.Count == 0)
				{
					return specialAttackNo - 1;
				}
				return attack.specialAttackNos.IndexOf(specialAttackNo);
			}
		}

		/// <summary>Base data of the card with one weapon sub type.</summary>
		[Serializable]
		public class DefaultData
		{
			public int subType;
			public string runEffectSE = string.Empty;
			public int attackBaseSPR;
			public List<int> normalAttackAddSPR = new List<int>();
			public List<int> specialAttackAddSPR = new List<int>();
		}

		/// <summary>
		/// Kept as a string; UcId parses it and gives 0 when it is not a valid int.
		/// </summary>
		public string ucId = "0";
		public int cId;
		public int cardId;
		public string name = string.Empty;
		public int level = 1;
		public int rar;
		public int rarity;
		public int cost;
		public int weaponType;
		public int elementType;
		public int eventType;
		public int tribeType1;
		public int tribeType2;
		public int cardType;
		public int lsId = -1;
		public string lsName = string.Empty;
		public string lsDesc = string.Empty;
		public EvolveStep evolveStep;
		public int friendEvolDirection;
		public bool favorite;
		/// <summary>Money the card sells for.</summary>
		public int sMoney;
		public int inExplore;
		public int eventStep;
		public int eventStepActionType;
		public int talkEventName0Status;
		public int talkEventName1Status;
		public int talkEventName2Status;
		public int talkEventName3Status;
		public int talkEventName4Status;
		public int talkEventName5Status;
		public int talkEventName6Status;
		/// <summary>
		/// The statuses GetTalkEventNo reads, where 1 marks a talk as seen.
		/// </summary>
		public List<int> talkEvents = new List<int>();
		public int uId;
		public int hp;
		public int sp;
		public int atk;
		public int def;
		public int hit;
		public int agi;
		public int addHp;
		public int addSp;
		public int addAtk;
		public int addDef;
		public int addHit;
		public int addAgi;
		public int elementAtk;
		public int weaponSubType;
		public int asId1;
		public int asId2;
		public int asExtId1;
		public int asExtId2;
		public int exceedCnt;
		public int exceedMaxCnt;
		public int excludeFlag;
		public int charaChange;
		public int runeDrive;
		/// <summary>
		/// Battle core ids as strings, "0" for an empty slot; read through GetEquipExBoardId.
		/// </summary>
		public string fSlot1 = "0";
		public string fSlot2 = "0";
		public string fSlot3 = "0";
		public string fSlot4 = "0";
		public ExtendData extendData;
		public AdvancedJobInfo advancedJobInfo = new AdvancedJobInfo();
		/// <summary>
		/// One entry per weapon sub type; GetDefaultData searches it by subType.
		/// </summary>
		public List<DefaultData> defaultDatas = new List<DefaultData>();

		public int UcId
		{
			// TryParse gives 0 for null, empty or non-numeric text.
			get { int id; return int.TryParse(ucId, out id) ? id : 0; }
		}

		public Refer.WeaponType WeaponType
		{
			get { return (Refer.WeaponType)weaponType; }
		}

		public Refer.CardType MotionType
		{
			get { return (Refer.CardType)cardType; }
		}

		public FriendEvolDirectionType FiendEvolveDirectionType
		{
			get { return (FriendEvolDirectionType)friendEvolDirection; }
		}

		public int WeaponSubType
		{
			get { return weaponSubType; }
		}

		public int[] TribeTypes
		{
			// Builds a new array on every call, so changing it never touches the card.
			get { return new int[] { tribeType1, tribeType2 }; }
		}

		/// <summary>Names of the card's tribes, from the race name master.</summary>
		public List<string> TribeNames
		{
			get
			{
				var names = new List<string>();
				foreach (int tribe in TribeTypes)
				{
					// A tribe of 0 or less means an empty slot and is skipped, so the list holds 0
					// to 2 names.
					if (tribe > 0)
					{
						names.Add(Singleton<GlobalDataManager>.I.m_RaceNameMaster.Get(tribe));
					}
				}
				return names;
			}
		}

		public string LeaderSkillName
		{
			get { return lsName; }
		}

		public string LeaderSkillDescription
		{
			get { return lsDesc; }
		}

		public bool HasElement
		{
			get { return elementType != 0; }
		}

		/// <summary>The card changes the character's costume rather than its model.</summary>
		public bool IsCharaChange
		{
			get { return charaChange == 1; }
		}

		public bool IsEventType(int type)
		{
			return eventType == type;
		}

		public bool IsElementType(int type)
		{
			return elementType == type;
		}

		public bool IsAdvancedJob
		{
			// A null advancedJobInfo counts as not advanced.
			get { return advancedJobInfo != null && advancedJobInfo.level > 0; }
		}

		public bool IsInExplore
		{
			get { return inExplore == 1; }
		}

		public bool IsTribe(int tribeType)
		{
			return tribeType1 == tribeType || tribeType2 == tribeType;
		}

		/// <summary>Id of the battle core in slot (0-3), 0 when the slot is empty.</summary>
		public int GetEquipExBoardId(int slot)
		{
			string id;
			switch (slot)
			{
				case 0: id = fSlot1; break;
				case 1: id = fSlot2; break;
				case 2: id = fSlot3; break;
				case 3: id = fSlot4; break;
				// Slots outside 0 to 3 give 0, and so do slot strings that do not parse.
				default: return 0;
			}
			int n;
			return int.TryParse(id, out n) ? n : 0;
		}

		public DefaultData GetDefaultData(int subType)
		{
			DefaultData data = defaultDatas.Find(d => d.subType == subType);
			// Fallback order: the exact sub type, then the first entry, then a new DefaultData
			// with all values 0 and empty lists, so the SPR getters below never receive null.
			return data ?? (defaultDatas.Count > 0 ? defaultDatas[0] : new DefaultData());
		}

		public int GetDefaultDataAttackBaseSPR(int subType)
		{
			return GetDefaultData(subType).attackBaseSPR;
		}

		public int GetDefaultDataNomalAttackAddSPR(int index, int subType)
		{
			List<int> list = GetDefaultData(subType).normalAttackAddSPR;
			// An index out of range gives 0 instead of throwing; the special list below works the
			// same way.
			return index >= 0 && index < list.Count ? list[index] : 0;
		}

		public int GetDefaultDataSpecialAttackAddSPR(int index, int subType)
		{
			List<int> list = GetDefaultData(subType).specialAttackAddSPR;
			return index >= 0 && index < list.Count ? list[index] : 0;
		}

		// ---- assets ----

		/// <summary>The character model a card shows: its character id.</summary>
		public int GetModelId()
		{
			return cId;
		}

		public static string GetModelPath(int cId, JobStyleScene scene)
		{
			// D4 pads to four digits: cId 12 gives Character/Player/pc0012/pc0012, with _evolu
			// added only for the Evolu scene.
			string name = "pc" + cId.ToString("D4");
			return "Character/Player/" + name + "/" + name + (scene == JobStyleScene.Evolu ? "_evolu" : string.Empty);
		}

		public string GetImagePath(ImageKind kind)
		{
			return GetImagePath(kind, cId, eventStep);
		}

		public static string GetImagePath(ImageKind kind, int cId, int eventStep = 0)
		{
			string id = cId.ToString("D4");
			switch (kind)
			{
				case ImageKind.Icon: return "Textures/CardIcon/card_icon_" + id;
				case ImageKind.Bust: return "Textures/CardBust/card_bust_" + id;
				case ImageKind.Full: return "Textures/CardFull/card_full_" + id;
				// Only Evol images add the event step: cId 7 at step 2 gives card_evol_0007_2.
				case ImageKind.Evol: return "Textures/CardEvol/card_evol_" + id + "_" + eventStep;
				// Mask, and any value with no listed case, resolve to the mask texture in the
				// CardIcon folder.
				default: return "Textures/CardIcon/card_mask_" + id;
			}
		}

		public string GetIconMaskPath()
		{
			return GetImagePath(ImageKind.Mask);
		}

		public static string GetEvolFrameImagePath(int rar)
		{
			return "Textures/CardEvol/evol_frame_" + rar;
		}

		public string GetRaritySpriteName()
		{
			// Rarity 5 and above uses the gold star; everything below uses the plain one.
			return rarity >= 5 ? "icon_star_gold" : "icon_star";
		}

		public string GetWeaponIconSpriteName()
		{
			return "icon_weapon_" + weaponType;
		}

		// ---- motions ----

		/// <summary>Motion names: scene prefix, motion, then the weapon sub type or variant when not 0.</summary>
		private string Motion(string name, int index, JobStyleScene scene)
		{
			// InGame, OutGame and None take no prefix.
			string prefix;
			switch (scene)
			{
				case JobStyleScene.Evolu: prefix = "evolu_"; break;
				case JobStyleScene.Gacha: prefix = "gacha_"; break;
				case JobStyleScene.Town: prefix = "town_"; break;
				default: prefix = string.Empty; break;
			}
			// An index of 0 or less adds no suffix: idle with sub type 2 in Gacha gives
			// gacha_idle_2, and with 0 in InGame gives idle.
			return prefix + name + (index > 0 ? "_" + index : string.Empty);
		}

		private static string Prefix(ExtendData extend)
		{
			// Null extend data adds no prefix.
			return extend == null ? string.Empty : extend.motionPrefix;
		}

		public string GetEvolStartMotion(int index, JobStyleScene scene) { return Motion("evol_start", index, scene); }
		public string GetEvolLoopMotion(int index, JobStyleScene scene) { return Motion("evol_loop", index, scene); }
		public string GetEvolHeroStartMotion(int index, JobStyleScene scene) { return Motion("evol_hero_start", index, scene); }
		public string GetEvolHeroLoopMotion(int index, JobStyleScene scene) { return Motion("evol_hero_loop", index, scene); }
		public string GetSecondEvolutionStartMotion(int index, JobStyleScene scene) { return Motion("second_evol_start", index, scene); }
		public string GetSecondEvolutionLoopMotion(int index, JobStyleScene scene) { return Motion("second_evol_loop", index, scene); }
		public string GetIdleMotion(int subType, JobStyleScene scene) { return Motion("idle", subType, scene); }
		/// <summary>
		/// The weapon's motionPrefix goes in front of the scene prefix: with "x_", Gacha and sub
		/// type 1 this gives x_gacha_walk_1.
		/// </summary>
		public string GetWalkMotion(ExtendData extend, int subType, JobStyleScene scene) { return Prefix(extend) + Motion("walk", subType, scene); }
		public string GetRunMotion(ExtendData extend, int subType, JobStyleScene scene) { return Prefix(extend) + Motion("run", subType, scene); }
		public string GetTownIdleMotion(int subType, JobStyleScene scene) { return Motion("town_idle", subType, scene); }
		public string GetTownWalkMotion(int subType, JobStyleScene scene) { return Motion("town_walk", subType, scene); }
		public string GetTownRunMotion(int subType, JobStyleScene scene) { return Motion("town_run", subType, scene); }
		public string GetChangeAppearMotion(int subType, JobStyleScene scene) { return Motion("change_appear", subType, scene); }
		public string GetChangeReturnMotion(int subType, JobStyleScene scene) { return Motion("change_return", subType, scene); }
		public string GetGachaApperStartMotion(int subType, JobStyleScene scene) { return Motion("gacha_appear_start", subType, scene); }
		public string GetGachaApperLoopMotion(int subType, JobStyleScene scene) { return Motion("gacha_appear_loop", subType, scene); }
		public string GetGachaApperCameraMotion(int subType, JobStyleScene scene) { return Motion("gacha_appear_camera", subType, scene); }
		public string GetMultiGachaRuneApperStartMotion(int subType, JobStyleScene scene) { return Motion("multi_gacha_rune_start", subType, scene); }
		public string GetMultiGachaRuneApperLoopMotion(int subType, JobStyleScene scene) { return Motion("multi_gacha_rune_loop", subType, scene); }
		public string GetMultiGachaRuneApperCameraMotion(int subType, JobStyleScene scene) { return Motion("multi_gacha_rune_camera", subType, scene); }
		/// <summary>
		/// The slot index is part of the base name and index is the suffix: slot 1, index 2 in
		/// OutGame gives explore_departure_1_2.
		/// </summary>
		public string GetPathExploreDepatureMotion(int slotIndex, int index, JobStyleScene scene) { return Motion("explore_departure_" + slotIndex, index, scene); }
	}
}
