/*
 * Holds the user status response and the data nested in it: level and experience, currencies,
 * limits, stat bonuses by weapon type and by card or tribe, passive skills, and time-limited
 * boosts. BoostInfo groups BoostElement entries, and each entry parses its own end-time text. The
 * Validate methods compare that time with the clock and reset an expired ratio to 1, so they
 * change state, while IsValid only reads it. Param turns level data into progress values by
 * dividing the span earned inside the current level by the span that level needs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserStatusModel : BaseModel
{
	/// <summary>
	/// Per-card stat bonus, keyed by cardId; AddParamTribe below has the same six stat fields keyed
	/// by tribeType.
	/// </summary>
	[Serializable]
	public class AddParamCard
	{
		public int cardId;

		public float hpUp;

		public float spUp;

		public float atkUp;

		public float defUp;

		public float hitUp;

		public float agiUp;
	}

	[Serializable]
	public class AddParamTribe
	{
		public int tribeType;

		public float hpUp;

		public float spUp;

		public float atkUp;

		public float defUp;

		public float hitUp;

		public float agiUp;
	}

	public class AddParamElement
	{
		public float elemAtkUp;
	}

	/// <summary>
	/// Passive skill entry whose targets come from the card id, tribe type and job type lists or
	/// from allFlag. psId, psCategory, psNum5 and psNum6 start at -1 instead of the default value.
	/// </summary>
	[Serializable]
	public class AddPassiveSkill
	{
		public List<int> cardIds;

		public List<int> tribeTypes;

		public List<int> jobTypes;

		public int allFlag;

		public XorInt psId = (XorInt)(-1);

		public XorInt psCategory = (XorInt)(-1);

		public XorInt psSubcategory;

		public string psName;

		public string psDesc;

		public XorInt psType;

		public XorInt psNum1;

		public XorInt psNum2;

		public XorInt psNum3;

		public XorInt psNum4;

		public XorInt psNum5 = (XorInt)(-1);

		public XorInt psNum6 = (XorInt)(-1);

		public string psAddInfo1;

		public XorInt psAdvancedJobLevel;
	}

	[Serializable]
	public class AddUserPassiveSkill
	{
		public int userId;

		public List<AddPassiveSkill> passiveSkillList = new List<AddPassiveSkill>();
	}

	/// <summary>
	/// Bonus totals: six stat fields for each weapon type, plus cost, weapon, follow and love
	/// limits and currency caps. The per-card, per-tribe, per-element and passive-skill lists start
	/// empty rather than null.
	/// </summary>
	[Serializable]
	public class AddParameter
	{
		public int costUp;

		public int weaponUp;

		public int followUp;

		public int loveUp;

		public float swordHpUp;

		public float swordSpUp;

		public float swordAtkUp;

		public float swordDefUp;

		public float swordHitUp;

		public float swordAgiUp;

		public float gloveHpUp;

		public float gloveSpUp;

		public float gloveAtkUp;

		public float gloveDefUp;

		public float gloveHitUp;

		public float gloveAgiUp;

		public float spearHpUp;

		public float spearSpUp;

		public float spearAtkUp;

		public float spearDefUp;

		public float spearHitUp;

		public float spearAgiUp;

		public float axeHpUp;

		public float axeSpUp;

		public float axeAtkUp;

		public float axeDefUp;

		public float axeHitUp;

		public float axeAgiUp;

		public float bowHpUp;

		public float bowSpUp;

		public float bowAtkUp;

		public float bowDefUp;

		public float bowHitUp;

		public float bowAgiUp;

		public float rodHpUp;

		public float rodSpUp;

		public float rodAtkUp;

		public float rodDefUp;

		public float rodHitUp;

		public float rodAgiUp;

		public float wswordHpUp;

		public float wswordSpUp;

		public float wswordAtkUp;

		public float wswordDefUp;

		public float wswordHitUp;

		public float wswordAgiUp;

		public float riderHpUp;

		public float riderSpUp;

		public float riderAtkUp;

		public float riderDefUp;

		public float riderHitUp;

		public float riderAgiUp;

		public float changerHpUp;

		public float changerSpUp;

		public float changerAtkUp;

		public float changerDefUp;

		public float changerHitUp;

		public float changerAgiUp;

		public float berserkerHpUp;

		public float berserkerSpUp;

		public float berserkerAtkUp;

		public float berserkerDefUp;

		public float berserkerHitUp;

		public float berserkerAgiUp;

		public float runesaberHpUp;

		public float runesaberSpUp;

		public float runesaberAtkUp;

		public float runesaberDefUp;

		public float runesaberHitUp;

		public float runesaberAgiUp;

		public int addTotalMoneyMax;

		public int addTotalSoulMax;

		public float funassyiHpUp;

		public float funassyiSpUp;

		public float funassyiAtkUp;

		public float funassyiDefUp;

		public float funassyiHitUp;

		public float funassyiAgiUp;

		public List<AddParamCard> addExt = new List<AddParamCard>();

		public List<AddParamTribe> addTribe = new List<AddParamTribe>();

		public List<AddParamElement> addElement = new List<AddParamElement>();

		public List<AddPassiveSkill> addPS = new List<AddPassiveSkill>();
	}

	/// <summary>
	/// One boost: a ratio, an end time stored as text, and a cId used to pick quest boosts by type.
	/// </summary>
	[Serializable]
	public class BoostElement
	{
		public int boostRatio;

		public string boostEndDate;

		public int boostEffectTime;

		public int cId;

		/// <summary>
		/// Tries the plain seconds format first and then a format with six fractional digits, both
		/// with the invariant culture. Text that fits neither, including null, gives
		/// DateTime.MinValue, which later counts as expired.
		/// </summary>
		public DateTime BoostEndDate
		{
			get
			{
				DateTime result;
				bool isParsed = DateTime.TryParseExact(boostEndDate, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out result);
				if (!isParsed)
				{
					isParsed = DateTime.TryParseExact(boostEndDate, "yyyy-MM-dd HH:mm:ss.ffffff", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out result);
				}
				if (!isParsed)
				{
					result = DateTime.MinValue;
				}
				return result;
			}
		}

		public bool IsValid()
		{
			// The ratio is an int, so only ratios of 2 or more count as an active boost.
			return boostRatio > 1;
		}

		public bool ValidateWithDateTime()
		{
			// The end time is compared with UtcNow by raw ticks, so the stored text is treated as
			// UTC.
			TimeSpan timeSpan = new TimeSpan(BoostEndDate.Ticks - DateTime.UtcNow.Ticks);
			// If the boost has expired or its time could not be parsed, the ratio is reset to 1,
			// so later IsValid calls also report no boost.
			if (timeSpan.Ticks <= 0)
			{
				boostRatio = 1;
				return false;
			}
			return IsValid();
		}
	}

	[Serializable]
	public class BoostInfo
	{
		public BoostElement money = new BoostElement();

		public BoostElement soul = new BoostElement();

		public BoostElement exp = new BoostElement();

		public BoostElement love = new BoostElement();

		public BoostElement rune = new BoostElement();

		public BoostElement eventMoney = new BoostElement();

		public List<int> warningIids = new List<int>();

		public List<BoostElement> loveKr = new List<BoostElement>();

		public List<BoostElement> questBoostsKr = new List<BoostElement>();

		public List<int> noOverlapItemIdsKr = new List<int>();

		public bool IsBoosted()
		{
			// Read-only check of all six single boosts and both lists; any ratio above 1 makes it
			// true.
			return money.IsValid() || soul.IsValid() || exp.IsValid() || love.IsValid() || rune.IsValid() || eventMoney.IsValid() || IsBoostedLoveKr() || IsQuestBoostedKr();
		}

		public bool ValidateWithDateTime()
		{
			// Because || stops at the first true, elements after the first active one are not
			// checked here, and their expired ratios are not reset by this call.
			return money.ValidateWithDateTime() || soul.ValidateWithDateTime() || exp.ValidateWithDateTime() || love.ValidateWithDateTime() || rune.ValidateWithDateTime() || eventMoney.ValidateWithDateTime() || ValidateWithDateTimeLoveKr() || ValidateWithDateTimeQuestBoostKr();
		}

		public bool IsOverwriteItemId(int iId)
		{
			// An id found in either list counts.
			return warningIids.Contains(iId) || noOverlapItemIdsKr.Contains(iId);
		}

		private bool IsBoostedLoveKr()
		{
			for (int i = 0; i < loveKr.Count; i++)
			{
				if (loveKr[i].IsValid())
				{
					return true;
				}
			}
			return false;
		}

		public bool IsBoostedLoveKr(int index)
		{
			// An index past the end gives false instead of throwing.
			if (index >= loveKr.Count)
			{
				return false;
			}
			if (loveKr[index].IsValid())
			{
				return true;
			}
			return false;
		}

		public bool ValidateWithDateTimeLoveKr()
		{
			for (int i = 0; i < loveKr.Count; i++)
			{
				if (loveKr[i].ValidateWithDateTime())
				{
					return true;
				}
			}
			return false;
		}

		public bool ValidateWithDateTimeLoveKr(int index)
		{
			if (index >= loveKr.Count)
			{
				return false;
			}
			if (loveKr[index].ValidateWithDateTime())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the first index at or after the start whose boost is still running, or -1. Each
		/// expired element passed on the way has its ratio reset to 1. With element 0 expired and
		/// element 1 active, a call from 0 resets element 0 and returns 1.
		/// </summary>
		public int GetValidateLoveKrIndex(int index = 0)
		{
			for (int i = index; i < loveKr.Count; i++)
			{
				if (loveKr[i].ValidateWithDateTime())
				{
					return i;
				}
			}
			return -1;
		}

		public BoostElement GetLoveKr(int index)
		{
			// Out of range gives null.
			if (loveKr.Count > index)
			{
				return loveKr[index];
			}
			return null;
		}

		private bool IsQuestBoostedKr()
		{
			for (int i = 0; i < questBoostsKr.Count; i++)
			{
				if (questBoostsKr[i].IsValid())
				{
					return true;
				}
			}
			return false;
		}

		private bool ValidateWithDateTimeQuestBoostKr()
		{
			for (int i = 0; i < questBoostsKr.Count; i++)
			{
				if (questBoostsKr[i].ValidateWithDateTime())
				{
					return true;
				}
			}
			return false;
		}

		public bool ValidateWithDateTimeQuestBoostKr(QuestBoostStatusTypeKr type)
		{
			for (int i = 0; i < questBoostsKr.Count; i++)
			{
				// Only the first element with a matching cId is checked, and later duplicates are
				// ignored.
				if (questBoostsKr[i].cId == (int)type)
				{
					return questBoostsKr[i].ValidateWithDateTime();
				}
			}
			return false;
		}

		public BoostElement GetQuestBoostKr(QuestBoostStatusTypeKr type)
		{
			for (int i = 0; i < questBoostsKr.Count; i++)
			{
				if (questBoostsKr[i].cId == (int)type)
				{
					return questBoostsKr[i];
				}
			}
			return null;
		}

		public int GetQuestBoostItemIdKr(QuestBoostStatusTypeKr type)
		{
			for (int i = 0; i < questBoostsKr.Count; i++)
			{
				// The two lists are paired by position: the item id for a quest boost sits at the
				// same index in noOverlapItemIdsKr. The method returns -1 if no cId matches or if
				// the id list is too short for the matching index.
				if (questBoostsKr[i].cId == (int)type && noOverlapItemIdsKr.Count > i)
				{
					return noOverlapItemIdsKr[i];
				}
			}
			return -1;
		}
	}

	[Serializable]
	public class Param
	{
		public int level;

		public int exp;

		public int expPrev;

		public int expNext;

		public int crystal;

		public int money;

		public int soul;

		public int deckNo;

		public int maxCost;

		public int maxWeapon;

		public int maxFollow;

		public int presentNum;

		public int noReadNum;

		public int canInviteCount;

		public List<int> maxWeaponWarehouse = new List<int>();

		public int maxTribeId = 7;

		public bool isWeaponSkillOpen;

		public bool isWeaponTradeOpen;

		public bool isWeaponCustomOpen = true;

		public int weaponWarehouseOpenLevel;

		public bool isCardTradeOpen;

		public int hasTownMission;

		public int hasTownMissionNew;

		public int hasTownMissionClear;

		public string townMissionAccessToken = string.Empty;

		public WcatDateTime townMissionClearExpire = new WcatDateTime();

		public WcatDateTime townMissionNewExpire = new WcatDateTime();

		public BoostInfo boostInfo = new BoostInfo();

		public int boostType;

		public int boostEffectTime;

		public int boostItemId;

		public int bp;

		public int bpLevel;

		public int bpPrev;

		public int bpNext;

		public string bpName = string.Empty;

		public LoginSlotDataKr loginSlotStatusKr = new LoginSlotDataKr();

		public int GetMaxTribeID
		{
			get
			{
				return maxTribeId;
			}
		}

		/// <summary>
		/// Only the first entry is read; a null or empty list gives 0.
		/// </summary>
		public int GetMaxWeaponWarehouse()
		{
			if (maxWeaponWarehouse == null || maxWeaponWarehouse.Count == 0)
			{
				return 0;
			}
			return maxWeaponWarehouse[0];
		}

		public int RelativeBp
		{
			get
			{
				return bp - bpPrev;
			}
		}

		public int RelativeBpNext
		{
			get
			{
				return bpNext - bpPrev;
			}
		}

		public float BpProgress01
		{
			get
			{
				// Share of the current bp level already earned. With bpPrev 100, bp 150 and bpNext
				// 200, the result is 50 / 100 = 0.5. A span of zero or less returns 1 instead of
				// dividing.
				return (RelativeBpNext <= 0) ? 1f : ((float)RelativeBp / (float)RelativeBpNext);
			}
		}

		/// <summary>
		/// Alias for money; reading or writing gold uses the same field.
		/// </summary>
		public int gold
		{
			get
			{
				return money;
			}
			set
			{
				money = value;
			}
		}

		public int Exp
		{
			get
			{
				return exp;
			}
			set
			{
				exp = value;
			}
		}

		public int ExpPrev
		{
			get
			{
				return expPrev;
			}
			set
			{
				expPrev = value;
			}
		}

		public int ExpNext
		{
			get
			{
				return expNext;
			}
			set
			{
				expNext = value;
			}
		}

		public int RelativeExp
		{
			get
			{
				return Exp - ExpPrev;
			}
		}

		public int RelativeExpNext
		{
			get
			{
				return ExpNext - ExpPrev;
			}
		}

		public float ExpProgress01
		{
			get
			{
				// Uses the same formula as BpProgress01. For example, exp 130 between expPrev 100
				// and expNext 220 gives 30 / 120 = 0.25.
				return (RelativeExpNext <= 0) ? 1f : ((float)RelativeExp / (float)RelativeExpNext);
			}
		}
	}

	public static string URL = "ajax/user/status";
}
