using System;
using System.Collections.Generic;

/// <summary>
/// The player's profile (user info): id, name, comment and codes, what the server opened for them,
/// and the tuning values the battle reads for them.
/// </summary>
public class UserInfoModel : BaseModel
{
	public Param result = new Param();

	/// <summary>Combo hit counts that trigger the mental up state, per advanced job level.</summary>
	[Serializable]
	public class MentalUpsageJobData
	{
		public List<int> ahc = new List<int>();
	}

	/// <summary>Mental up data of one weapon type.</summary>
	[Serializable]
	public class MentalUpsageInfo
	{
		public List<MentalUpsageJobData> jobData = new List<MentalUpsageJobData>();
	}

	/// <summary>Request body for entering a friend's invite code.</summary>
	public class RequestInputInviteCode
	{
		public static string URL = "ajax/user/inputinvitecode";

		public string inviteCode = string.Empty;
	}

	[Serializable]
	public class AdvancedJobCalcInfo
	{
		/// <summary>Percent of the normal SP cost that advanced jobs pay.</summary>
		public int spRate = 100;
	}

	[Serializable]
	public class AdvancedJobCalcInfoByJob
	{
		public float swordGuardVitalRate;
		public float swordGuardVitalAdd;
		public float algVitalRateLv1;
		public float algVitalAddLv1;
		public float algVitalRateLv2;
		public float algVitalAddLv2;
	}

	[Serializable]
	public class ShiftAttackInfo
	{
		public int sprType;
	}

	/// <summary>How much each bad status builds up less on the player's units (rates).</summary>
	[Serializable]
	public class BadStatusGainDownRatio
	{
		public float dark, faint, flame, freeze, knockback, poison, shock, dontMove, slow, sleep, sppoison, confusion;
		public float devilFreeze, chocolateCovered, infect, stickiness, superiorsleep, superiorflame, lockOn, dominant;
	}

	[Serializable]
	public class DebuffStatusGainDownRatio
	{
		public float atkDown, defDown, allElementDown, sprDown, allStatusDown, paramDown, healEnhanceBlock, weakBlockDown;
	}

	[Serializable]
	public class Param
	{
		public int id;
		public string name = string.Empty;
		public string comment = string.Empty;
		public string inviteCode = string.Empty;
		public string birthday = string.Empty;
		public int level;
		public int isModifiedName;
		public bool codeDispFlag;
		public bool inputInviteFlag;
		public bool communityFlag;
		public bool krMessageFlag;
		public bool loginStampDispFlag;
		public bool loginBonusHourlyKr;
		public bool showCoopRewardFlagKr;
		public bool startDashFlag;
		public bool goNextQuestEventFlag;
		public bool goNextQuestAreaFlag;
		public bool lancerImproveOpen;
		public bool isCardChangeOpen;
		public bool isTouchableFlag;
		public bool guildEncounterMonsterFlag;
		public bool isCalcGoldSoulUpLeaderSkillByServer;
		public int isAddStatusKeepBuilding;
		public int stopperSet;
		public int parentPassSet;
		public int slowThinkDelay;
		public float slowThinkDelayTime;
		public int cookingBuffMax;
		public float cookingBuffDisableTime;
		public float cookingBuffChangeIgnoreTime;
		public int allStatusDownHoarding;
		public float badStatusGainMinimum;
		public List<int> sprCap = new List<int>();
		public List<int> weakStat1 = new List<int>();
		public List<int> weakStat2 = new List<int>();
		public List<int> weakDebuffStat1 = new List<int>();
		public List<int> weakDebuffStat2 = new List<int>();
		public List<MentalUpsageInfo> comboCharge = new List<MentalUpsageInfo>();
		public AdvancedJobCalcInfo advancedJobCalcInfo = new AdvancedJobCalcInfo();
		public AdvancedJobCalcInfoByJob advancedJobCalcInfoByJob = new AdvancedJobCalcInfoByJob();
		public ShiftAttackInfo shiftAttackInfo = new ShiftAttackInfo();
		public BadStatusGainDownRatio badstatusGainDownRatio = new BadStatusGainDownRatio();
		public DebuffStatusGainDownRatio debuffStatusGainDownRatio = new DebuffStatusGainDownRatio();

		/// <summary>The player has chosen a name (the tutorial asks for it).</summary>
		public bool IsModiedName
		{
			get { return isModifiedName == 1; }
		}

		public bool IsShowCommunityButton
		{
			get { return communityFlag; }
		}

		public bool IsShowLoginBonusHourlyKr
		{
			get { return loginBonusHourlyKr; }
		}

		public bool IsAddStatusKeepBuilding
		{
			get { return isAddStatusKeepBuilding == 1; }
		}

		public bool IsStopperSet
		{
			get { return stopperSet == 1; }
			set { stopperSet = value ? 1 : 0; }
		}

		public bool IsParentPassSet
		{
			get { return parentPassSet == 1; }
			set { parentPassSet = value ? 1 : 0; }
		}

		public bool IsActiveSlowThinkDelay
		{
			get { return slowThinkDelay == 1; }
		}

		/// <summary>Name for other players' screens: all but the first character hidden.</summary>
		public string GetMaskedName()
		{
			if (string.IsNullOrEmpty(name))
			{
				return string.Empty;
			}
			return name.Substring(0, 1) + new string('*', name.Length - 1);
		}
	}
}
