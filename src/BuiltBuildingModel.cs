using System;
using System.Collections.Generic;

/// <summary>Reply to placing a building: the town after it, the status and bonuses it changed, and what it opened.</summary>
public class BuiltBuildingModel : BaseModel
{
	public static string URL = "ajax/town/build";

	public Param result = new Param();

	[Serializable]
	public class Param
	{
		public TownModel.Param town = new TownModel.Param();
		public int expPrev;
		public int expNext;
		public int regionId;
		public int addMoney;
		public int crystal;
		public UserStatusModel.Param userStatus = new UserStatusModel.Param();
		public UserStatusModel.AddParameter addParameter = new UserStatusModel.AddParameter();
		public List<CardModel.Param> cards = new List<CardModel.Param>();
		public List<BuildingCompleteModel.OpenBuilding> openBuildList = new List<BuildingCompleteModel.OpenBuilding>();
		public TutorialPresentModel.Param tutorialPresent = new TutorialPresentModel.Param();
	}
}
