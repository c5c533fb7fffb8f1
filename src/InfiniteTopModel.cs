using System;
using System.Collections.Generic;

/// <summary>The infinite dungeon's top screen: the floor reached and the rewards of each floor.</summary>
public class InfiniteTopModel : BaseModel
{
	public static string URL = "ajax/infinite/top";

	public Param result = new Param();

	/// <summary>A reward of a floor, shown as a present icon.</summary>
	[Serializable]
	public class InfiniteFloorRewardItemInfo : UI_PresentIcon.IconInfo
	{
		public int num;
		public int limited;

		public int Num
		{
			get { return num; }
		}
	}

	/// <summary>The rewards for reaching a floor; current is non-zero for the floor the player is at.</summary>
	[Serializable]
	public class InfiniteFloorRewardInfo
	{
		public int floor;
		public int current;
		public List<InfiniteFloorRewardItemInfo> items = new List<InfiniteFloorRewardItemInfo>();
	}

	[Serializable]
	public class RewardStatus
	{
		public string currentFloor = string.Empty;
		public List<InfiniteFloorRewardInfo> floorRewards = new List<InfiniteFloorRewardInfo>();
	}

	/// <summary>A talk of the dungeon and whether it was read.</summary>
	[Serializable]
	public class InfiniteTalkInfo
	{
		public string talkEventName = string.Empty;
		public int isRead;
	}

	[Serializable]
	public class Param
	{
		/// <summary>The dungeon's location, and the quest of the floor the player is at (null once no floor is left).</summary>
		public LocationModel.Param location = new LocationModel.Param();
		public QuestModel.Param quest;
		public RewardStatus rewardStatus = new RewardStatus();
		public string treasureLink = string.Empty;
		public List<InfiniteTalkInfo> talks = new List<InfiniteTalkInfo>();

		/// <summary>Some floor has a reward that is given for a limited time only.</summary>
		public bool IsExistLimitedReward()
		{
			if (rewardStatus == null)
			{
				return false;
			}
			return rewardStatus.floorRewards.Exists(f => f.items.Exists(i => i.limited == 1));
		}
	}
}
