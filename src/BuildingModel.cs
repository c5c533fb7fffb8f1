using System;
using System.Collections.Generic;

/// <summary>Master data of a town building: its category, levels, costs and models.</summary>
public class BuildingModel : BaseModel
{
	public static string URL = "ajax/town/building";

	public Param result = new Param();

	public enum Category
	{
		CITY = 1,
		DECORATION = 2,
	}

	/// <summary>One level of a building: cost, carpenters needed and the model(s) it shows.</summary>
	[Serializable]
	public class BuildingInfo
	{
		public int id;
		public int bLevel;
		public int money;
		public int carpenterNum;
		/// <summary>Crystals to finish the construction at once.</summary>
		public int crystal;
		public int buildTime;
		public List<int> modelIds = new List<int>();

		/// <summary>Model of a level: the changeable model at index modelNo (the first one when out of range).</summary>
		public string GetModelId(int modelNo)
		{
			if (modelIds.Count == 0)
			{
				return id.ToString();
			}
			return modelIds[modelNo >= 0 && modelNo < modelIds.Count ? modelNo : 0].ToString();
		}

		/// <summary>Model of a themed look: the theme's time variant of the model, when it has one.</summary>
		public static string GetModelId(int modelId, List<int> themeTimeIds, int themeOrder)
		{
			if (themeTimeIds != null && themeOrder >= 0 && themeOrder < themeTimeIds.Count && themeTimeIds[themeOrder] > 0)
			{
				return modelId + "_" + themeTimeIds[themeOrder];
			}
			return modelId.ToString();
		}

		public static string GetDecoImagePathKr(string modelId)
		{
			return "TexturesDL/Town/Deco/deco_" + modelId;
		}
	}

	[Serializable]
	public class Param
	{
		public int bId;
		public string name = string.Empty;
		public Category category = Category.CITY;
		/// <summary>Non-zero when the player may move the building.</summary>
		public int move = 1;
		public List<BuildingInfo> cityBuildlingLevelMasterArr = new List<BuildingInfo>();
	}
}
