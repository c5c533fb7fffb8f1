using System;
using System.Collections.Generic;

/// <summary>
/// The quest list of an area (its locations, quests and map models), and the reply to the quest
/// list request made before a quest: the quest and the helpers the player may take.
/// </summary>
public class QuestListModel : BaseModel
{
	public static string URL = "ajax/quest/list";

	public FindData findData = new FindData();

	/// <summary>Negative when the request failed.</summary>
	public int resultCode
	{
		get { return error == 0 ? 0 : -Math.Abs(error); }
	}

	/// <summary>The quest asked for and the helpers offered for it.</summary>
	[Serializable]
	public class FindData
	{
		public QuestModel.Param quest = new QuestModel.Param();
		public List<UnitModel.UnitModelParam> friend = new List<UnitModel.UnitModelParam>();
	}

	/// <summary>A model placed on the area map (a character, a building), and its balloon.</summary>
	[Serializable]
	public class ModelPosition
	{
		public int id;
		public int modelId;
		public string modelName = string.Empty;
		/// <summary>"Location", "MultiLocation", "NoTouchLocation", "ShareHouse_Build", ...</summary>
		public string type = string.Empty;
		/// <summary>Location id (or location group id for MultiLocation).</summary>
		public string value = string.Empty;
		public float posX;
		public float posY;
		public float posZ;
		public float rotY;
		public float scale = 1f;
		public int emotionTime;
		public string animation = string.Empty;
		public string icon = string.Empty;
		public float iconPosX;
		public float iconPosY;
		public float iconPosZ;
		public float iconScale = 1f;
	}

	/// <summary>Locations shown together (as tabs, or as one map icon).</summary>
	[Serializable]
	public class LocationGroupInfo
	{
		public enum AssetUsage
		{
			LOCATION_TAB = 0,
			MAP_ICON = 1,
		}

		[Serializable]
		public class Member
		{
			public int locationId;
			public string assetName = string.Empty;
			public bool isExternal;

			public bool IsExternalAsset { get { return isExternal; } }

			public string GetAssetPath()
			{
				return (isExternal ? "Location/Tab/" : "UI/Prefabs/LocationTab/") + assetName;
			}
		}

		public int groupId;
		public int usage;
		public string assetName = string.Empty;
		public bool isExternal;
		public List<Member> locations = new List<Member>();

		public bool IsExternalAsset { get { return isExternal; } }

		public string GetAssetPath()
		{
			return (isExternal ? "Location/Group/" : "UI/Prefabs/LocationGroup/") + assetName;
		}
	}

	/// <summary>Talk that plays once the whole area is cleared.</summary>
	[Serializable]
	public class AreaClear
	{
		public string areaTalkEventName = string.Empty;
	}

	[Serializable]
	public class Param
	{
		public List<LocationModel.Param> locations = new List<LocationModel.Param>();
		public List<QuestModel.Param> quests = new List<QuestModel.Param>();
		public List<CoopQuestModel.Quest> coopQuests = new List<CoopQuestModel.Quest>();
		public List<ModelPosition> modelPositions = new List<ModelPosition>();
		public List<LocationGroupInfo> locationGroups = new List<LocationGroupInfo>();
		public List<LocationSituation> situations = new List<LocationSituation>();
		public List<SpecialLocationActionParam> specialLocationActs = new List<SpecialLocationActionParam>();
		public List<string> campaignIconNames = new List<string>();
		public AreaClear areaClear;
		public string notTouchableLocationMsg = string.Empty;
		public string compensationInfo = string.Empty;
		public int presentNum;
		public int enableCoop;

		public bool IsEnableCoop
		{
			get { return enableCoop == 1; }
		}

		public LocationModel.Param FindLocationById(int locationId)
		{
			return locations.Find(l => l.locationId == locationId);
		}

		public LocationSituation FindLocationSituationById(int locationId)
		{
			return situations.Find(s => s.locationId == locationId);
		}

		public LocationGroupInfo FindLocationGroupByLocationId(int locationId, LocationGroupInfo.AssetUsage usage)
		{
			return locationGroups.Find(g => g.usage == (int)usage && g.locations.Exists(m => m.locationId == locationId));
		}

		public List<int> GetLocationIdsFromGroupId(int groupId)
		{
			var ids = new List<int>();
			foreach (LocationGroupInfo group in locationGroups)
			{
				if (group.groupId == groupId)
				{
					group.locations.ForEach(m => ids.Add(m.locationId));
				}
			}
			return ids;
		}

		public string GetCampaignIconName(int id)
		{
			return id >= 0 && id < campaignIconNames.Count ? campaignIconNames[id] : string.Empty;
		}
	}
}
