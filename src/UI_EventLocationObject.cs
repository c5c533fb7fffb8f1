using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The object a location opens on touch (from its dialog parameters). Confirming it starts the
/// location's special actions on the map; closing it does nothing.
/// </summary>
public class UI_EventLocationObject : MonoBehaviour
{
	private LocationModel.Param m_Location;
	private Action<int, List<SpecialLocationActionParam>> m_OnAction;
	private Action m_OnClose;

	public void Open(LocationModel.Param location, List<UI_AreaLocation> areaLocations, Action<int, List<SpecialLocationActionParam>> onAction, Action onClose)
	{
		m_Location = location;
		m_OnAction = onAction;
		m_OnClose = onClose;
	}

	private void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
		case "BtnYes":
			// The location's own special action plays; the area screen loads and runs it.
			SpecialLocationActionParam act = new SpecialLocationActionParam();
			act.locationId = m_Location.locationId;
			Util.SafeInvoke(m_OnAction, m_Location.locationId, new List<SpecialLocationActionParam> { act });
			break;
		case "Close":
			Util.SafeInvoke(m_OnClose);
			break;
		}
		Destroy(gameObject);
	}
}
