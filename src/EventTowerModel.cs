using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Progress of an event tower location: the floor reached and the quests of its floors. Read
/// before the tower location's quest list opens.
/// </summary>
public class EventTowerModel : BaseModel
{
	public static string URL = "ajax/event/tower";

	public Param result = new Param();

	/// <summary>
	/// The tower progress read last, by location id.
	/// </summary>
	public static readonly Dictionary<int, Param> Towers = new Dictionary<int, Param>();

	[Serializable]
	public class Param
	{
		public int locationId;
		public int currentFloor;
		public int maxFloor;
		public List<int> questIds = new List<int>();
	}

	public class SendParam
	{
		public int locationId;
	}

	/// <summary>
	/// Reads the location's tower progress, then calls onComplete (also when the request fails, so
	/// the quest list still opens).
	/// </summary>
	public static void RequestQuestList(MonoBehaviour owner, LocationModel.Param location, Action onComplete)
	{
		owner.StartCoroutine(Request(owner, location, onComplete));
	}

	private static IEnumerator Request(MonoBehaviour owner, LocationModel.Param location, Action onComplete)
	{
		SendParam param = new SendParam();
		param.locationId = location.locationId;
		EventTowerModel ret = null;
		yield return owner.StartCoroutine(Singleton<NetworkManager>.I.Request<SendParam, EventTowerModel>(URL, param, r => ret = r));
		if (ret.Error == App.Network.Error.NONE)
		{
			ret.result.locationId = location.locationId;
			Towers[location.locationId] = ret.result;
		}
		Util.SafeInvoke(onComplete);
	}
}
