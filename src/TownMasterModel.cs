using System;
using System.Collections.Generic;

/// <summary>Town master data: the bonuses that sets of buildings give the units.</summary>
public class TownMasterModel : BaseModel
{
	public static string URL = "ajax/town/master";

	public Param result = new Param();

	/// <summary>A building the bonus needs, and how many of it (value1).</summary>
	[Serializable]
	public class TargetBuilding
	{
		public int buildingId;
		public int value1;
	}

	/// <summary>Status percentages given while every target building is built or kept.</summary>
	[Serializable]
	public class BuildingBonus
	{
		public int id;
		public string name = string.Empty;
		public List<TargetBuilding> targetBuildingIds = new List<TargetBuilding>();
		public float hpUp;
		public float spUp;
		public float atkUp;
		public float defUp;
		public float hitUp;
		public float agiUp;
	}

	[Serializable]
	public class Param
	{
		public List<BuildingBonus> cityBuildingBonusMasterArr = new List<BuildingBonus>();
	}
}
