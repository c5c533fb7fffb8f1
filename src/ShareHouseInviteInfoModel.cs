using System;
using System.Collections.Generic;

/// <summary>What the share house invite and renovation screens show: visitors, invite costs and waits, renovation items.</summary>
public class ShareHouseInviteInfoModel : BaseModel
{
	public static string URL = "ajax/sharehouse/inviteinfo";

	public Param result = new Param();

	public class SendParam
	{
		public int areaId;
	}

	[Serializable]
	public class People
	{
		public PeopleItemModel[] items = new PeopleItemModel[0];
		public int inviteNeedMoney;
		public int invitePremiumNeedMoney;
		public bool enablePremiumInvite;
		public string helpUrl = string.Empty;
		/// <summary>Unix times from which the invites can be used again.</summary>
		public int inviteAvailableAt;
		public int premiumInviteAvailableAt;
		/// <summary>Money per started minute of waiting to skip the wait.</summary>
		public int boostMoneyPerMinute = 1;

		public TimeSpan GetInviteRemainingTime()
		{
			return Singleton<GlobalDataManager>.I.m_TimerKr.GetRemainingTime(inviteAvailableAt.ToString());
		}

		public TimeSpan GetPremiumInviteRemainingTime()
		{
			return Singleton<GlobalDataManager>.I.m_TimerKr.GetRemainingTime(premiumInviteAvailableAt.ToString());
		}

		/// <summary>Money to skip the longer of the two waits.</summary>
		public int GetBoostMoney()
		{
			double seconds = Math.Max(GetInviteRemainingTime().TotalSeconds, GetPremiumInviteRemainingTime().TotalSeconds);
			return seconds <= 0 ? 0 : (int)Math.Ceiling(seconds / 60.0) * boostMoneyPerMinute;
		}
	}

	[Serializable]
	public class Renovation
	{
		public RenobationItemModel[] items = new RenobationItemModel[0];
		public string helpUrl = string.Empty;
	}

	[Serializable]
	public class Param
	{
		public People people = new People();
		public Renovation renovation = new Renovation();
	}
}
