using System;
using System.Collections.Generic;

/// <summary>The player's town: the buildings placed, kept and their looks, the carpenters and what the town has opened.</summary>
public class TownModel : BaseModel
{
	public static string URL = "ajax/town/info";

	public Param result = new Param();

	/// <summary>Which floor of the town is shown.</summary>
	public enum BasementType
	{
		Unknown = -1,
		Ground = 0,
		Basement = 1,
	}

	/// <summary>A look a building can change to.</summary>
	[Serializable]
	public class ChangeModel
	{
		public int modelChangeNo;
		public int modelId;
		public List<int> themeTimeIds = new List<int>();
	}

	[Serializable]
	public class WebviewButton
	{
		public string prefab = string.Empty;
		public string url = string.Empty;
	}

	/// <summary>A building placed in the town.</summary>
	[Serializable]
	public class BuiltBuildingInfo
	{
		public int ubId;
		public int bId;
		public int bLevel = 1;
		public float posX;
		public float posY;
		public int direction;
		public int useCarpenterNum;
		/// <summary>End of construction ("yyyy-MM-dd HH:mm:ss"); empty when built.</summary>
		public string endDate = string.Empty;
		public int currentModelNo;
		public List<ChangeModel> models = new List<ChangeModel>();
		public WebviewButton webviewButton;
	}

	/// <summary>A building the player keeps in storage.</summary>
	[Serializable]
	public class KeepInfo
	{
		public int bId;
		public int bLevel = 1;
		public int num = 1;
	}

	/// <summary>A kept building used up as material.</summary>
	[Serializable]
	public class MaterialInfo
	{
		public int bId;
		public int num;
	}

	[Serializable]
	public class Param
	{
		public List<BuiltBuildingInfo> userCityBuildingArr = new List<BuiltBuildingInfo>();
		public List<KeepInfo> keepList = new List<KeepInfo>();
		/// <summary>The buildings the town's shop sells.</summary>
		public List<BuildingModel.Param> shopBuildingArr = new List<BuildingModel.Param>();
		public int carpenterNum;
		public int roomNo;
		public int shipThemeOrder;
		public int variation;
		public bool isGalleryLevelOpen;
		public bool isOpenShopTradeListAll;
		public int isOpenUnion;
		public int unionOpenLv;

		public bool IsVariation
		{
			get { return variation == 1; }
		}
	}
}
