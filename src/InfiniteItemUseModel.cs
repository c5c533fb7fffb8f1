/*
 * Models the dungeon item-use call: the request carries qid, hard, itemId and ucId, and result
 * stays null until it is assigned.
 */
using System;
using System.Collections.Generic;

public class InfiniteItemUseModel : BaseModel
{
	public static string URL = "ajax/dungeon/useitem";

	public InfiniteItemUseModel.Param result;

	[System.Serializable]
	public class Param
	{
		public List<ItemModel.Param> retItems;
	}

	public class PostParameter
	{
		public int qid;
		public int hard;
		public int itemId;
		public string ucId;
	}
}
