/*
 * Base for server response models. It carries the shared error code and message plus optional
 * global settings. Apply copies each setting into the GlobalDataManager singleton only when the
 * response actually carried it. The nested classes are plain data shapes for tips, footer banners,
 * shop banners, monster book and mission status, with small helpers that turn integer flags or
 * image names into booleans and paths. Derived models can override SkipResponse, RequireHash and
 * HashKey, which default here to false, false and empty.
 */
using System;
using System.Collections.Generic;
using App;
using App.Network;

public class BaseModel
{
	[Serializable]
	public class AssetVersionInfo
	{
		public string name = string.Empty;

		public int version;

		public int size;
	}

	public int error;

	public string errorMsg = string.Empty;

	public AreaResetInfoModel.Param areaReset;

	/// <summary>
	/// -1 marks a value that was not sent, so Apply still pushes a tutorial step of 0.
	/// </summary>
	public int tutorial = -1;

	public List<AssetVersionInfo> assetVersion;

	public string serverDate;

	/// <summary>
	/// Uses the same -1 marker as tutorial, so an interval of 0 still passes through Apply.
	/// </summary>
	public int sendLogInterval = -1;

	public List<int> sendLogTargets;

	/// <summary>
	/// Apply copies this and loadStartupParallelNum only when they are positive, so a 0 leaves the
	/// current global value in place.
	/// </summary>
	public int byteShowPopup;

	public int loadStartupParallelNum;

	/// <summary>
	/// Exposes the raw integer code as the Error enum; the cast accepts any integer, including
	/// values with no named member.
	/// </summary>
	public Error Error
	{
		get
		{
			return (Error)error;
		}
		set
		{
			error = (int)value;
		}
	}

	public string ErrorMsg
	{
		get
		{
			return errorMsg;
		}
	}

	public bool ExistsErrorMsg
	{
		get
		{
			return !string.IsNullOrEmpty(errorMsg);
		}
	}

	public virtual bool SkipResponse
	{
		get
		{
			return false;
		}
	}

	public virtual bool RequireHash
	{
		get
		{
			return false;
		}
	}

	public virtual string HashKey
	{
		get
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Each field is copied only when it differs from its absent marker (negative, zero, null or
	/// empty, depending on the field). A partial response therefore leaves the other globals
	/// untouched.
	/// </summary>
	public void Apply()
	{
		if (tutorial >= 0)
		{
			Singleton<GlobalDataManager>.I.m_Tutorial.step = tutorial;
		}
		if (assetVersion != null)
		{
			Singleton<GlobalDataManager>.I.UpdateAssetVersionInfos(assetVersion);
		}
		if (byteShowPopup > 0)
		{
			Singleton<GlobalDataManager>.I.m_byteShowPopup = byteShowPopup;
		}
		if (loadStartupParallelNum > 0)
		{
			Singleton<GlobalDataManager>.I.m_loadStartupParallelNum = loadStartupParallelNum;
		}
		if (areaReset != null)
		{
			Singleton<GlobalDataManager>.I.m_AreaResetInfo = areaReset;
		}
		if (!string.IsNullOrEmpty(serverDate))
		{
			Singleton<GlobalDataManager>.I.SetServerTime(serverDate);
		}
		if (sendLogInterval >= 0)
		{
			Singleton<GlobalDataManager>.I.sendLogInterval = sendLogInterval;
		}
		if (sendLogTargets != null)
		{
			Singleton<GlobalDataManager>.I.sendLogTargets = sendLogTargets;
		}
	}

	public class TipsGroup
	{
		public class TipsInfo
		{
			public int id;

			public string txt;

			public string assets;

			public int delay;
		}

		public int grpId;

		public int weight;

		public List<TipsInfo> list;
	}

	public class FooterBanner
	{
		public int icon_type;

		public string image;

		public int buttonNo;

		/// <summary>
		/// A null or empty image gives an empty string instead of a bare folder path. Otherwise the
		/// name is appended as given, with no extension added.
		/// </summary>
		public string GetImagePath()
		{
			if (string.IsNullOrEmpty(image))
			{
				return string.Empty;
			}
			return "TexturesDL/FooterBanner/" + image;
		}
	}

	public class FooterData
	{
		public int ticketGachaButton;

		public int revivalGachaButton;

		public int basement;

		public int basementTutorialComplete;

		public List<FooterBanner> footerBannerData = new List<FooterBanner>();

		public List<FooterBanner> footerSubBannerData = new List<FooterBanner>();

		public string presentUrl;

		/// <summary>
		/// Only the value 1 enables the button; 0, 2 or any other value reads as false, and the
		/// three other flag properties below follow the same rule.
		/// </summary>
		public bool IsEnableTicketGachaButton
		{
			get
			{
				return this.ticketGachaButton == 1;
			}
		}

		public bool IsEnableRevivalGachaButton
		{
			get
			{
				return this.revivalGachaButton == 1;
			}
		}

		public bool IsEnableBasementTownButton
		{
			get
			{
				return this.basement == 1;
			}
		}

		public bool IsBasementTutorialComplete
		{
			get
			{
				return this.basementTutorialComplete == 1;
			}
		}
	}

	public class ItemShopBanner
	{
		public string image;

		public string startDateTime;

		public string endDateTime;

		/// <summary>
		/// Static and fed a name by the caller. It does not read this banner's image field, and it
		/// appends ".png".
		/// </summary>
		public static string GetImagePath(string name)
		{
			return "Shop/Banner/" + name + ".png";
		}
	}

	public class MonsterBookData
	{
		public bool hasReward;

		public bool hasNewInfo;

		public bool HasUpdateInfo
		{
			get
			{
				// True when either a reward or new info is pending.
				return this.hasReward || this.hasNewInfo;
			}
		}
	}

	public class MissionStatus
	{
		public int hasTownMission;

		public int hasTownMissionNew;

		public string townMissionAccessToken = string.Empty;

		public int hasTownMissionClear;

		/// <summary>
		/// The parameterless constructor keeps these non-null and the token empty; the other
		/// constructor stores whatever it is given, including null.
		/// </summary>
		public WcatDateTime townMissionClearExpire = new WcatDateTime();

		public WcatDateTime townMissionNewExpire = new WcatDateTime();

		public MissionStatus()
		{
		}

		public MissionStatus(int hasMission, int hasNew, int hasClear, string token, WcatDateTime clearExpiredAt, WcatDateTime newExpiredAt)
		{
			hasTownMission = hasMission;
			hasTownMissionNew = hasNew;
			hasTownMissionClear = hasClear;
			townMissionAccessToken = token;
			townMissionClearExpire = clearExpiredAt;
			townMissionNewExpire = newExpiredAt;
		}
	}

	public class WcatDateTime
	{
		public string date;

		public int timezone_type;

		public string timezone;
	}
}
