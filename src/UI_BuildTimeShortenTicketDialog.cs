using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Offers a build time shorten ticket for a building's construction. For a level-up it is asked
/// before the work starts: using the ticket levels up with the ticket, declining takes the normal
/// level-up. For a running construction, using it shortens the work.
/// </summary>
public class UI_BuildTimeShortenTicketDialog : MonoBehaviour
{
	[SerializeField]
	private UILabel m_NameLabel;
	[SerializeField]
	private UILabel m_TicketNumLabel;

	private ShopTownBuildingList.BuildingData m_Data;
	private Building m_Building;
	private Action<TownModel.BuiltBuildingInfo> m_OnNormal;

	public void Open(ShopTownBuildingList.BuildingData data, List<ItemModel.Param> stockItems, Action onUseTicket, Action<TownModel.BuiltBuildingInfo> onNormal, BuildingModel.BuildingInfo target)
	{
		m_Data = data;
		m_Building = null;
		m_OnNormal = onNormal;
		Show(data.param.name, stockItems);
	}

	public void Open(Building building, BuildingModel.Param data, List<ItemModel.Param> stockItems, BuildingModel.BuildingInfo target)
	{
		m_Data = null;
		m_Building = building;
		m_OnNormal = null;
		Show(data.name, stockItems);
	}

	private void Show(string name, List<ItemModel.Param> stockItems)
	{
		m_NameLabel.text = name;
		ItemModel.Param ticket = stockItems.Find(i => i.iId == TownManager.BUILD_TIME_SHORTEN_TICKET_ID);
		m_TicketNumLabel.text = ticket != null ? ticket.num.ToString() : "0";
		gameObject.SetActive(true);
	}

	private void OnButton(GameObject buttonObj)
	{
		gameObject.SetActive(false);
		bool use = buttonObj.name == "BtnYes";
		if (m_Building != null)
		{
			if (use)
			{
				Singleton<TownManager>.I.RequestServerUseShortenTicket(m_Building);
			}
			Singleton<TownManager>.I.CancelSelectBuilding(null, true);
		}
		else if (m_Data != null)
		{
			if (use)
			{
				Singleton<TownManager>.I.RequestServerLevelupBuilding(m_Data.info, true);
				Singleton<TownManager>.I.CancelSelectBuilding(null, true);
			}
			else
			{
				Util.SafeInvoke(m_OnNormal, m_Data.info);
			}
		}
	}
}
