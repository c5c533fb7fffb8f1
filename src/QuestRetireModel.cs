using System;
using System.Collections.Generic;

/// <summary>Reply to giving up a quest: the status and items after it.</summary>
public class QuestRetireModel : BaseModel
{
	public static string URL = "ajax/quest/retire";

	public Param result = new Param();

	[Serializable]
	public class Param
	{
		public UserStatusModel.Param userStatus = new UserStatusModel.Param();
		public List<ItemModel.Param> items;
	}
}
