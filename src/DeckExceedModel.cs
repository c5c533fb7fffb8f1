using System;
using System.Collections.Generic;

/// <summary>Reply to a limit break (exceed) of a card: the card after it and what it cost and gave.</summary>
public class DeckExceedModel : BaseModel
{
	public static string URL = "ajax/deck/exceed";

	public Param result = new Param();

	/// <summary>Status a limit break count adds.</summary>
	[Serializable]
	public class ExceedAddParam
	{
		public int exceedCnt;
		public int hp;
		public int sp;
		public int atk;
		public int def;
		public int hit;
		public int agi;
	}

	/// <summary>Items a limit break count costs.</summary>
	[Serializable]
	public class ExceedCost
	{
		public int exceedCnt;
		public List<ItemModel.Param> items = new List<ItemModel.Param>();
	}

	[Serializable]
	public class Param
	{
		public CardModel.Param card;
		public List<ExceedAddParam> exceedAddParams = new List<ExceedAddParam>();
		public List<ItemModel.Param> items = new List<ItemModel.Param>();
		public AdvancedJobItemModel.Param advancedJobItemInfo = new AdvancedJobItemModel.Param();
		public List<UserStatusModel.BoostElement> loveKr = new List<UserStatusModel.BoostElement>();
		public int presentNum;
		public bool isGetRainbowTicket;
	}
}
