using System;
using System.Collections.Generic;

/// <summary>The share house of the current event area: its money, visitors and the residents' heart levels.</summary>
public class ShareHouseStatusModel : BaseModel
{
	public static string URL = "ajax/sharehouse/status";

	public Param result = new Param();

	public class SendParam
	{
		public int areaId;
	}

	/// <summary>Asks for the status of the current area; onComplete gets null when the request failed.</summary>
	public static void RequestStatus(Action<Param> onComplete)
	{
		var post = new SendParam { areaId = Singleton<GlobalDataManager>.I.m_CurrentArea.areaId };
		Singleton<NetworkManager>.I.Request<SendParam, ShareHouseStatusModel>(URL, post, ret =>
		{
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
				Util.SafeInvoke(onComplete, (Param)null);
				return;
			}
			Util.SafeInvoke(onComplete, ret.result);
		});
	}

	/// <summary>A resident of the share house.</summary>
	[Serializable]
	public class EventCharactorModel
	{
		public int locationId;
		public int charaId;
		public string assetName = string.Empty;
		public string statusName = string.Empty;
		/// <summary>Comma separated status values.</summary>
		public string statusDescription = string.Empty;
		public int heart;
		public int heartMax = 1;
		public int heartLevel;
		public int heartLevelMax;

		public string GetAssetPath() { return "UI/Prefabs/Area/ShareHouse/" + assetName; }
		public string GetTextureAssetPath() { return "TexturesDL/ShareHouse/Chara/chara_" + charaId; }
		public string GetStatusTextureAssetPath() { return "TexturesDL/ShareHouse/Status/status_" + charaId; }
	}

	[Serializable]
	public class Param
	{
		public int areaId;
		public int eventMoney;
		public int eventPeople;
		public string statusHelp = string.Empty;
		public string statusTexture = string.Empty;
		public EventCharactorModel[] characters = new EventCharactorModel[0];

		public string GetStatusTextureAssetPath()
		{
			return "TexturesDL/ShareHouse/Status/" + statusTexture;
		}

		/// <summary>The resident who lives at the location, or null.</summary>
		public EventCharactorModel GetCharacterData(int locationId)
		{
			return Array.Find(characters, c => c.locationId == locationId);
		}
	}
}
