using System;

/// <summary>Reply to inviting a visitor: who came, the visitor counts, what they gave, and the scene to play.</summary>
public class ShareHouseInviteModel : BaseModel
{
	public static string URL = "ajax/sharehouse/invite";

	public Param result = new Param();

	public class SendParam
	{
		public int areaId;
		/// <summary>1: random invite, 2: invite a chosen visitor (peopleId).</summary>
		public int type;
		public int peopleId;
		public int useMoney;
		public int nowMoney;
	}

	[Serializable]
	public class ModelPosition : QuestListModel.ModelPosition
	{
		public string greetVoice = string.Empty;
	}

	[Serializable]
	public class Param
	{
		public string name = string.Empty;
		public bool isNew;
		public int nowPeople;
		public int addPeople;
		public int addGold;
		public int presentNum;
		public int deactivateModelId;
		public int areaReload;
		/// <summary>Milliseconds before the greeting voice.</summary>
		public int soundWait;
		public string sceneName = string.Empty;
		public ModelPosition modelPosition = new ModelPosition();

		public bool IsAreaReload
		{
			get { return areaReload == 1; }
		}

		public string GetScenePrefabPath(int areaId) { return "Area/ShareHouse/" + areaId + "/" + sceneName; }
		public string GetSceneStartAnimationPath(int areaId) { return "Area/ShareHouse/" + areaId + "/" + sceneName + "_start"; }
		public string GetSceneLoopAnimationPath(int areaId) { return "Area/ShareHouse/" + areaId + "/" + sceneName + "_loop"; }
	}
}
