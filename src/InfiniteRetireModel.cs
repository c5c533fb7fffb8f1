/*
 * Holds the dungeon retire response: the reward summary plus updated cards, weapons, items,
 * explores, status and fragments, with every list starting empty. RewardInfo lists gained items
 * and ornaments by int id, and cards and weapons by string id.
 */
using System;
using System.Collections.Generic;

public class InfiniteRetireModel : BaseModel
{
	public static string URL = "ajax/dungeon/retire";

	public InfiniteRetireModel.Param result = new Param();

	public class Param
	{
		public RewardInfo retReward = new RewardInfo();

		public List<CardModel.Param> cards = new List<CardModel.Param>();
		public List<WeaponModel.Param> weapons = new List<WeaponModel.Param>();
		public List<ItemModel.Param> items = new List<ItemModel.Param>();
		public List<QuestCompleteModel.UserCard> userCards = new List<QuestCompleteModel.UserCard>();
		public List<UserExploreModel.Param> userExplores = new List<UserExploreModel.Param>();
		public UserStatusModel.Param userStatus = new UserStatusModel.Param();
		public List<ExBoardModel.Param> fragments = new List<ExBoardModel.Param>();
	}
	[System.Serializable]
	public class RewardInfo
	{
		public int getMoney;
		public int getSoul;
		public int rank;

		public List<int> getItems = new List<int>();
		public List<string> getCards = new List<string>();
		public List<string> getWeapons = new List<string>();
		public List<int> getOrnaments = new List<int>();

		/// <summary>
		/// HasQuest needs isQuest to be exactly 1 and questId to be positive, so isQuest 2 or
		/// questId 0 reads as false.
		/// </summary>
		public int questId;
		public int isQuest;
		public int questEnvType;

		/// <summary>クエストのリワードが含まれているか</summary>
		public bool HasQuest { get { return isQuest == 1 && questId > 0; } }
	}
}
