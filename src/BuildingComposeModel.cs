/*
 * Shapes the building compose call. The request names a building, a base, materials and kept
 * buildings to use. The Param result returns the resulting items, user status and building
 * changes. The result field stays null until it is assigned, while the request lists start empty.
 */
using System.Collections.Generic;

public class BuildingComposeModel : BaseModel
{
	public static string path = "ajax/city/union";

	public Param result;

	public class RequestBuildingCompose
	{
		public int buildingId;

		public int baseId;

		public List<int> materialIds = new List<int>();

		public List<int> useKeepBuildingIds = new List<int>();

		public int basement;
	}

	[System.Serializable]
	public class Param
	{
		public List<ItemModel.Param> afterItems;

		public UserStatusModel.Param userStatus = new UserStatusModel.Param();

		public List<int> materialIds = new List<int>();

		public List<TownModel.BuiltBuildingInfo> addUserCityBuilding = new List<TownModel.BuiltBuildingInfo>();

		public List<TownModel.MaterialInfo> subKeepBuildings = new List<TownModel.MaterialInfo>();
	}
}
