using System;
using System.Collections.Generic;

/// <summary>The town missions: what each asks, how far the player is, and its reward.</summary>
public class TownMissionModel : BaseModel
{
	public static string URL = "ajax/town/mission";

	public Result result = new Result();

	[Serializable]
	public class Result
	{
		public List<Param> missions = new List<Param>();
	}

	/// <summary>The share house talk of a mission (before and after it is cleared).</summary>
	[Serializable]
	public class SharehouseData
	{
		public string charaName = string.Empty;
		public string comment = string.Empty;
		public string msgAssetName = string.Empty;
		public int beforeRead;
		public int afterRead;

		public bool IsBeforeRead { get { return beforeRead == 1; } }
		public bool IsAfterRead { get { return afterRead == 1; } }
	}

	[Serializable]
	public class Param
	{
		public string id = string.Empty;
		public string name = string.Empty;
		public string rewardName = string.Empty;
		public string timeInfo = string.Empty;
		/// <summary>0..1 of the way to clearing.</summary>
		public float progression;
		public int questChallengeId;
		public int isNew;
		public int cleared;
		public int achieved;
		public SharehouseData sharehouseData = new SharehouseData();

		/// <summary>The mission's condition is met.</summary>
		public bool IsCleared { get { return cleared == 1; } }

		/// <summary>The reward has been taken.</summary>
		public bool IsAchieved { get { return achieved == 1; } }
	}
}
