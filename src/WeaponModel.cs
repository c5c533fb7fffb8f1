using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A weapon the player owns (user weapon): its status, element, bad status, evolution, look and
/// the combined (custom) skills.
/// </summary>
public class WeaponModel : BaseModel
{
	public static string URL = "ajax/weapon/list";

	public List<Param> result = new List<Param>();

	public enum CustomSkillLockStatus
	{
		Unlocked = 0,
		Locked = 1,
	}

	/// <summary>Skills combined into a weapon, slot by slot, and which of them are locked.</summary>
	[Serializable]
	public class Combine
	{
		public const int SLOT_COUNT = 3;

		public List<int> skillIds = new List<int>();
		public List<string> skillNames = new List<string>();
		public List<int> lockNo = new List<int>();

		/// <summary>lockNo holds 1-based slot numbers.</summary>
		public CustomSkillLockStatus GetLockStatus(int slotIndex)
		{
			return lockNo.Contains(slotIndex + 1) ? CustomSkillLockStatus.Locked : CustomSkillLockStatus.Unlocked;
		}
	}

	/// <summary>The weapon a unit holds when it has none of the player's: one per weapon type.</summary>
	public static Param GetDefaultWeapon(Refer.WeaponType weaponType)
	{
		DefaultWeaponModel.Param defaults = Singleton<GlobalDataManager>.I.m_Environment.defaultWeapons;
		Param weapon = defaults.weapons.Find(w => w.WeaponType == weaponType);
		if (weapon != null)
		{
			return weapon;
		}
		weapon = new Param();
		weapon.weaponId = (int)weaponType * 10000 + 1;
		weapon.wId = weapon.weaponId;
		weapon.appearanceId = weapon.weaponId;
		weapon.name = weaponType.ToString();
		return weapon;
	}

	/// <summary>Prefab of a weapon look; double weapons have a sub (left hand) model.</summary>
	public static string GetModelPath(int appearanceId, bool isSub)
	{
		return "Weapon/wp" + appearanceId + (isSub ? "_sub" : string.Empty);
	}

	[Serializable]
	public class Param
	{
		public enum TradeType
		{
			None = 0,
			Tradable = 1,
			IsExchanged = 2,
		}

		/// <summary>A look the weapon can change to.</summary>
		[Serializable]
		public class ChangeInfo
		{
			public int wId;
			public int elem;
		}

		public string uwId = "0";
		public int weaponId;
		public int wId;
		public int awId;
		public int appearanceId;
		public int appearanceCnt;
		public string name = string.Empty;
		public int rar;
		public int rarity;
		public int level = 1;
		public int levelMax = 1;
		public int evolStep;
		public int evolMax;
		public int atk;
		public int def;
		public int hit;
		public int agi;
		public int attribute;
		public int elem;
		public int elemAtk;
		public int statType;
		public int statLv;
		public string statName = string.Empty;
		public string wsName1 = string.Empty;
		public bool favorite;
		public int isPresent;
		public int tradeType;
		public string tradeLimitDate = string.Empty;
		public List<ChangeInfo> changeList = new List<ChangeInfo>();
		public Combine Combine = new Combine();

		public int UwId
		{
			get { int id; return int.TryParse(uwId, out id) ? id : 0; }
		}

		/// <summary>The weapon class is the weapon id divided by 10000.</summary>
		public Refer.WeaponType WeaponType
		{
			get { return (Refer.WeaponType)(weaponId / 10000); }
		}

		public int defense
		{
			get { return def; }
		}

		/// <summary>Slash, stab, beat or magic.</summary>
		public Refer.WeaponAttribute WeaponAttribute
		{
			get { return (Refer.WeaponAttribute)attribute; }
		}

		public TradeType mTradeType
		{
			get { return (TradeType)tradeType; }
		}

		/// <summary>Came as a present and cannot be sold.</summary>
		public bool IsPresent
		{
			get { return isPresent == 1; }
		}

		public bool HasElementDamage()
		{
			return elem != 0 && elemAtk > 0;
		}

		public bool HasBadStatus()
		{
			return statType != 0;
		}

		public string GetBadStatusName()
		{
			return statName;
		}

		public string GetSpriteBadStatusName()
		{
			return "icon_bad_" + statType;
		}

		public string GetSpriteElementName()
		{
			return GetSpriteElementName(elem);
		}

		public static string GetSpriteElementName(int elementType)
		{
			return "icon_element_" + elementType;
		}

		public string GetSpriteElmName()
		{
			return "icon_elm_" + elem;
		}

		public string GetRarityStarSpriteName(bool isSmall)
		{
			return (rarity >= 5 ? "icon_star_gold" : "icon_star") + (isSmall ? "_s" : string.Empty);
		}

		public string GetImagePath()
		{
			return "Textures/WeaponIcon/wp_icon_" + appearanceId;
		}

		private DateTime TradeLimit
		{
			get
			{
				DateTime date;
				DateTime.TryParse(tradeLimitDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
				return date;
			}
		}

		public string GetLimitDateTextShort()
		{
			return string.IsNullOrEmpty(tradeLimitDate) ? string.Empty : TradeLimit.ToString("MM/dd");
		}

		public string GetLimitDateTextFull()
		{
			return string.IsNullOrEmpty(tradeLimitDate) ? string.Empty : TradeLimit.ToString("yyyy/MM/dd HH:mm");
		}
	}
}
