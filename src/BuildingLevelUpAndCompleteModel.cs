/*
 * Extends the completion Param with items and advanced job item info. The result starts non-null,
 * and the request reuses BuildingCompleteModel's level-up-and-complete path.
 */
using System;
using System.Collections.Generic;

public class BuildingLevelUpAndCompleteModel : BaseModel
{
	public Param result = new Param();

	[Serializable]
	public class Param : BuildingCompleteModel.Param
	{
		public List<ItemModel.Param> items = new List<ItemModel.Param>();

		public AdvancedJobItemModel.Param advancedJobItemInfo = new AdvancedJobItemModel.Param();
	}

	public class RequestLevelupAndCompleteBuilding
	{
		public static string path = "ajax/city/levelupandcomplete";

		public int ubId;

		public int basement;
	}
}
