/// <summary>
/// The town shop's building list.
/// </summary>
public class ShopTownBuildingList
{
	/// <summary>
	/// A building offered or worked on: its master data and the player's built instance.
	/// </summary>
	public class BuildingData
	{
		public BuildingModel.Param param;
		public TownModel.BuiltBuildingInfo info;
	}
}
