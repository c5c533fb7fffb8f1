/*
 * Describes the building completion response and the shapes of its requests. The result starts as
 * a non-null Param with empty lists and fresh nested objects. Each request class pairs its body
 * fields with a static path string. BuildingLevelUpAndCompleteModel.Param extends this Param.
 */
using System;
using System.Collections.Generic;

public class BuildingCompleteModel : BaseModel
{
	public Param result = new Param();

	[Serializable]
	public class Param
	{
		public int expPrev;

		public int expNext;

		public int regionId;

		public int[] regionIds;

		public int addMoney;

		public int crystal;

		public UserStatusModel.Param userStatus = new UserStatusModel.Param();

		public UserStatusModel.AddParameter addParameter = new UserStatusModel.AddParameter();

		public List<CardModel.Param> cards = new List<CardModel.Param>();

		public List<OpenBuilding> openBuildList = new List<OpenBuilding>();

		public TutorialPresentModel.Param tutorialPresent = new TutorialPresentModel.Param();

		public Param()
		{
		}

		/// <summary>
		/// Copies every field from the source except regionIds, which stays null. The cards and
		/// openBuildList lists are the source's own list instances, so changes made through one are
		/// seen through the other.
		/// </summary>
		public Param(BuiltBuildingModel.Param _param)
		{
			userStatus = _param.userStatus;
			addParameter = _param.addParameter;
			cards = _param.cards;
			openBuildList = _param.openBuildList;
			expPrev = _param.expPrev;
			expNext = _param.expNext;
			regionId = _param.regionId;
			addMoney = _param.addMoney;
			crystal = _param.crystal;
			tutorialPresent = _param.tutorialPresent;
		}
	}

	public class OpenBuilding
	{
		public int bId;

		public string name;

		public OpenBuildingItem before;

		public OpenBuildingItem after;
	}

	public class OpenBuildingItem
	{
		public string modelId;

		public int level;

		public int num;
	}

	public class RequestCompleteBuilding
	{
		public int ubId;

		public int bUseCrystal;

		public int nowCrystal;

		public int basement;

		public static string path = "ajax/city/complete";
	}

	public class RequestCompleteAllBuilding
	{
		public static string path = "ajax/city/completeall";

		public List<int> ubId;

		public int basement;
	}

	/// <summary>
	/// Uses the same path string as
	/// BuildingLevelUpAndCompleteModel.RequestLevelupAndCompleteBuilding and has the same fields.
	/// </summary>
	public class RequestLevelupAndCompleteBuilding
	{
		public static string path = "ajax/city/levelupandcomplete";

		public int ubId;

		public int basement;
	}
}
