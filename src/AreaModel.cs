using System;
using System.Collections.Generic;

/// <summary>An area of the world map: its clear state, difficulty modes and quest list.</summary>
public class AreaModel : BaseModel
{
	public static string URL = "ajax/area/info";

	public Param result = new Param();

	public static string GetAreaLocationAssetPath(string name)
	{
		return "Area/Location/" + name;
	}

	public static string GetEventImageAssetPath(string name)
	{
		return "TexturesDL/Area/Event/" + name;
	}

	[Serializable]
	public class Param
	{
		public enum Difficulty
		{
			Normal = 0,
			Hard = 1,
			VeryHard = 2,
		}

		/// <summary>What releasing an event difficulty leads to.</summary>
		public enum NextType
		{
			None = 0,
			Difficulty = 1,
			Warp = 2,
		}

		[Serializable]
		public class ModeData
		{
			public int mode;
			public string name = string.Empty;
		}

		public int areaId;
		public string name = string.Empty;
		public int eventIconPosX;
		public int eventIconPosY;
		public string eventIconName = string.Empty;
		public bool hasAreaCleard;
		public bool hardAreaCleard;
		public int openQuestMode;
		public int isEvent;
		public int multiAreaEvent;
		public int multiWarpAreaEvent;
		public int firstAreaId;
		public List<ModeData> modeDataArray = new List<ModeData>();
		public QuestListModel.Param questList = new QuestListModel.Param();

		public Difficulty OpenQuestMode { get { return (Difficulty)openQuestMode; } }
		public bool IsEvent { get { return isEvent == 1; } }
		public bool IsMultiAreaEvent { get { return multiAreaEvent == 1; } }
		public bool IsMultiWarpAreaEvent { get { return multiWarpAreaEvent == 1; } }
		public bool IsHaveModeChange { get { return modeDataArray.Count > 1; } }

		/// <summary>First area of a multi-area event (this area itself when it is the first or the area is not loaded).</summary>
		public Param GetFirstArea()
		{
			if (firstAreaId == 0 || firstAreaId == areaId)
			{
				return this;
			}
			Param first = AreaTable.LocalDatas.Find(a => a.areaId == firstAreaId);
			return first ?? this;
		}
	}
}
