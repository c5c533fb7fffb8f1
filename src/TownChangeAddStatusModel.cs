using System;
using System.Collections.Generic;

/// <summary>Reply to switching whether kept buildings add status: the flag, status and bonuses after it.</summary>
public class TownChangeAddStatusModel : BaseModel
{
	public static string URL = "ajax/town/changeaddstatus";

	public Param result = new Param();

	public class Post
	{
		public int isAddStatusKeepBuilding;
	}

	[Serializable]
	public class Param
	{
		public int isAddStatusKeepBuilding;
		public UserStatusModel.Param userStatus = new UserStatusModel.Param();
		public UserStatusModel.AddParameter addParameter = new UserStatusModel.AddParameter();
		public List<CardModel.Param> cards = new List<CardModel.Param>();
	}
}
