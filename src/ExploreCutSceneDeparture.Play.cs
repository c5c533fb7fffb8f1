using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ExploreCutSceneDeparture : MonoBehaviour
{
	/// <summary>
	/// Seconds the departure plays before it closes by itself.
	/// </summary>
	private const float CUT_SCENE_TIME = 6f;

	/// <summary>
	/// Background taps that end the scene early once skipping is allowed.
	/// </summary>
	private const int SKIP_TAP_COUNT = 1;

	/// <summary>
	/// Loads the departure scene and the ship into m_Assets.
	/// </summary>
	private IEnumerator LoadAssetsCorutine(Action onComplete)
	{
		List<string> paths = new List<string>();
		paths.Add(m_CutScenePath);
		paths.Add(m_ShipPath);
		yield return StartCoroutine(Singleton<ResourceManager>.I.LoadAsync(paths, this, a => m_Assets = a));
		if (onComplete != null)
		{
			onComplete();
		}
	}

	/// <summary>
	/// Builds the scene with the ship and the party's characters, plays it, and closes after its
	/// time or after the player taps it away.
	/// </summary>
	private IEnumerator PlayCutScene()
	{
		m_Cut_Obj = InstantiateAsset(m_CutScenePath, "Explore_Departure");
		m_Cut_Obj.transform.SetParent(transform, false);

		GameObject ship = InstantiateAsset(m_ShipPath, "DepartureShip");
		ship.transform.SetParent(m_Cut_Obj.transform, false);

		List<UnitModel.Param> units = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.units;
		for (int i = 0; i < units.Count; i++)
		{
			if (units[i] != null && units[i].Card != null)
			{
				SetUpPlayers(units[i], i);
			}
		}

		ExploreDeparture departure = m_Cut_Obj.GetComponent<ExploreDeparture>();
		if (departure != null)
		{
			departure.Play();
		}

		m_CutSkipCount = 0;
		m_EnableSkip = true;
		float time = 0f;
		while (time < CUT_SCENE_TIME && m_CutSkipCount < SKIP_TAP_COUNT)
		{
			time += Time.deltaTime;
			yield return null;
		}
		m_EnableSkip = false;

		foreach (GameObject player in m_CutPlayerList)
		{
			Destroy(player);
		}
		m_CutPlayerList.Clear();
		Destroy(m_Cut_Obj);
		m_Cut_Obj = null;
		Close();
	}

	private GameObject InstantiateAsset(string path, string name)
	{
		UnityEngine.Object asset = null;
		AssetModel loaded;
		if (m_Assets != null && m_Assets.results.TryGetValue(path, out loaded))
		{
			asset = loaded.asset;
		}
		GameObject assetObject = asset != null ? Instantiate(asset) as GameObject : null;
		return assetObject != null ? assetObject : new GameObject(name);
	}
}
