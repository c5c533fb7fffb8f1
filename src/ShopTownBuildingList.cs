using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The town shop's building list: its button stands in the town; the list names each building the
/// town sells with the gold of its first level, and a row, once confirmed, builds that building on
/// a free place of the town.
/// </summary>
public class ShopTownBuildingList : MonoBehaviour, ShopMenuInterface
{
	/// <summary>
	/// A building offered or worked on: its master data and the player's built instance.
	/// </summary>
	public class BuildingData
	{
		public BuildingModel.Param param;
		public TownModel.BuiltBuildingInfo info;
	}

	private const float ITEM_OFFSET_Y = 120f;

	[SerializeField]
	private GameObject m_List;
	[SerializeField]
	private Transform m_ListRoot;

	private readonly List<BuildingData> m_Rows = new List<BuildingData>();
	private readonly List<GameObject> m_RowObjects = new List<GameObject>();
	private Action<bool> m_OnComplete;

	public void Open(Action<bool> onComplete)
	{
		m_OnComplete = onComplete;
		m_List.SetActive(true);
		UpdateDisplay();
	}

	public void Close(bool decision = false)
	{
		m_List.SetActive(false);
		Action<bool> onComplete = m_OnComplete;
		m_OnComplete = null;
		Util.SafeInvoke(onComplete, decision);
	}

	public void UpdateDisplay()
	{
		m_RowObjects.ForEach(Destroy);
		m_RowObjects.Clear();
		m_Rows.Clear();
		foreach (BuildingModel.Param param in Singleton<TownManager>.I.Data.shopBuildingArr)
		{
			BuildingModel.BuildingInfo first = param.cityBuildlingLevelMasterArr.Find(o => o.bLevel == 1);
			string rowText = param.name + "\n" + (first != null ? first.money : 0).ToString("#,0");
			m_RowObjects.Add(UI_Util.CreateListRow("Town/ShopTownBuildingListItem", m_ListRoot, m_Rows.Count, ITEM_OFFSET_Y, "ShopBuilding", rowText, gameObject, "OnSelectBuilding"));
			m_Rows.Add(new BuildingData { param = param });
		}
	}

	void OnSelectBuilding(GameObject rowObj)
	{
		BuildingData data = m_Rows[m_RowObjects.IndexOf(rowObj)];
		Close(true);
		TownManager town = Singleton<TownManager>.I;
		Singleton<GlobalDataManager>.I.buildingMaster[data.param.bId] = data.param;
		town.BuildingConfirmMenu.Open(data.param.bId, 1, false, result =>
		{
			if (result)
			{
				town.RequestServerBuildBuilding(data.param.bId, town.GetFreePlace());
			}
		});
	}

	void OnButton(GameObject buttonObj)
	{
		if (buttonObj.name == "Button Shop")
		{
			Open(null);
		}
		else
		{
			Close();
		}
	}
}
