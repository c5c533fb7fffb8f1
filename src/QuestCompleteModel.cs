using System;
using System.Collections.Generic;

/// <summary>Reply to finishing a quest: what the player got, the status before and after, and boost marks.</summary>
public class QuestCompleteModel : BaseModel
{
	public static string URL = "ajax/quest/complete";

	public Param result = new Param();

	/// <summary>Kind of a single reward shown by itself.</summary>
	public enum RewardTypeIndex
	{
		Money = 0,
		Soul,
		Crystal,
		Item,
		Card,
		Weapon,
	}

	/// <summary>Everything a quest (or a bingo line) gave.</summary>
	[Serializable]
	public class RewardInfo
	{
		public string message = string.Empty;
		public int getMoney;
		public int getSoul;
		public int getAether;
		public int getCrystal;
		public List<int> getTicket = new List<int>();
		public List<CardModel.Param> getCards = new List<CardModel.Param>();
		public List<WeaponModel.Param> getWeapons = new List<WeaponModel.Param>();
		public List<AccessoryModel.Param> getAccessories = new List<AccessoryModel.Param>();
		public List<AdvancedJobItemModel.Item> getAdvancedJobItems = new List<AdvancedJobItemModel.Item>();
		public List<ItemModel.Param> getItems = new List<ItemModel.Param>();
		public List<ExBoardModel.Param> getFragments = new List<ExBoardModel.Param>();
		public List<StampModel.StampReceiveParam> getStamps = new List<StampModel.StampReceiveParam>();
		public List<EmblemModel.Info> getEmblems = new List<EmblemModel.Info>();
		public List<BuildingModel.Param> getOrnaments = new List<BuildingModel.Param>();
	}

	/// <summary>Rewards of a tower time attack, by id (user card, weapon, accessory and core ids; item and building ids).</summary>
	[Serializable]
	public class TowerRewardIds
	{
		public List<string> getCards = new List<string>();
		public List<string> getWeapons = new List<string>();
		public List<string> getAccessories = new List<string>();
		public List<string> getFragments = new List<string>();
		public List<int> getItems = new List<int>();
		public List<int> getOrnaments = new List<int>();
	}

	[Serializable]
	public class TowerAttackRewards
	{
		public int clearFloor;
		public int totalFloor;
		public int allClear;
		public int restTime;
		public int grade;
		public int timeAttackGrade;
		public int newRecord;
		public TowerRewardIds rewards = new TowerRewardIds();

		public bool IsNewRecord
		{
			get { return newRecord == 1; }
		}
	}

	[Serializable]
	public class RetRewards
	{
		public RewardInfo questRewards;
		public TowerAttackRewards towerAttackRewards = new TowerAttackRewards();
	}

	/// <summary>A status value before and after the quest.</summary>
	[Serializable]
	public class StatusChange
	{
		public UserStatusModel.Param before = new UserStatusModel.Param();
		public UserStatusModel.Param after = new UserStatusModel.Param();
	}

	/// <summary>A card that joined or grew in the quest.</summary>
	[Serializable]
	public class UserCard
	{
		public string ucId = "0";
		public int cId;
		public int exp;
		public int level;
		public int isNew;
	}

	/// <summary>Advanced job items gained.</summary>
	[Serializable]
	public class ResultAdvancedJobItem
	{
		public List<AdvancedJobItemModel.Item> items = new List<AdvancedJobItemModel.Item>();
	}

	/// <summary>Rewards for sub missions and talks.</summary>
	[Serializable]
	public class SubMissionReward
	{
		[Serializable]
		public class ClearIds
		{
			[Serializable]
			public class Info
			{
				public TalkRewardType rewardType = TalkRewardType.unavailable;
				public int id;
				public int num;
			}

			public List<int> ids = new List<int>();
			public List<Info> rewards = new List<Info>();
		}

		public ClearIds clearIds = new ClearIds();
	}

	[Serializable]
	public class Param
	{
		public RetRewards retRewards = new RetRewards();
		public StatusChange userStatus = new StatusChange();
		public List<UserCard> userCards = new List<UserCard>();
		public SubMissionReward subMissionReward = new SubMissionReward();
		public int boostMoney;
		public int boostSoul;
		public int boostItem;
		public int boostCampaign;

		public bool IsBoostedMoney() { return boostMoney == 1; }
		public bool IsBoostedSoul() { return boostSoul == 1; }
		public bool IsItemBoosted() { return boostItem == 1; }
		public bool IsCampaignBoosted() { return boostCampaign == 1; }
		public bool IsBoosted() { return IsBoostedMoney() || IsBoostedSoul() || IsItemBoosted() || IsCampaignBoosted(); }
	}
}
