using System;
using System.Collections.Generic;

/// <summary>
/// Reply to receiving presents: the player's status and new things after it, and what was turned
/// into something else because the box was full.
/// </summary>
public class PresentReceiveModel : BaseModel
{
	public static string URL = "ajax/present/receive";

	public Param result = new Param();

	/// <summary>An item given as another item.</summary>
	[Serializable]
	public class ConvertItem
	{
		public string fromItemName = string.Empty;
		public string toItemName = string.Empty;
	}

	/// <summary>A present sold for jewels.</summary>
	[Serializable]
	public class ConvertJewel
	{
		public string name = string.Empty;
		public int num;
	}

	[Serializable]
	public class Param
	{
		public UserStatusModel.Param userStatus = new UserStatusModel.Param();
		public UserStatusModel.AddParameter addParameter = new UserStatusModel.AddParameter();
		public List<CardModel.Param> userCards = new List<CardModel.Param>();
		public List<WeaponModel.Param> userWeapons = new List<WeaponModel.Param>();
		public List<AccessoryModel.Param> userAccessories = new List<AccessoryModel.Param>();
		public List<ExBoardModel.Param> userFragments = new List<ExBoardModel.Param>();
		public List<UnitModel.Param> units = new List<UnitModel.Param>();
		public int receivePresentNum;
		public List<ConvertItem> convertItem = new List<ConvertItem>();
		public List<ConvertJewel> convertJewel = new List<ConvertJewel>();
		public BaseModel.FooterData footerData;
	}
}
