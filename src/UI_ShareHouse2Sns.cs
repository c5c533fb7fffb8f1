using UnityEngine;
using System;

/// <summary>
/// Extends the share-house SNS view so the status and visitor-list footer tabs open their
/// ShareHouse2 prefabs under m_UIRoot. Other tabs fall back to the base behaviour.
/// </summary>
public class UI_ShareHouse2Sns : UI_ShareHouseSns
{
	protected override void OpenUI(UI_ShareHouseSnsFooterButton.Type type, Action onOpenComplete)
	{
		switch (type)
		{
			case UI_ShareHouseSnsFooterButton.Type.Status2:
				{
					var prefab = Resources.Load("UI/Prefabs/Area/ShareHouse2/UI_ShareHouseStatus");
					var item = (GameObject)Instantiate(prefab);
					item.transform.SetParent(m_UIRoot, false);
					var ui = item.GetComponent<UI_ShareHouse2Status>();
					// OnClose is handed to the child view so its close button reaches this
					// container.
					ui.Open(OnClose, onOpenComplete);
					m_CurrentUIComponent = ui;
				}
				break;
			case UI_ShareHouseSnsFooterButton.Type.VisitorList:
				{
					var prefab = Resources.Load("UI/Prefabs/Area/ShareHouse2/UI_ShareHouseVisitorList");
					var item = (GameObject)Instantiate(prefab);
					item.transform.SetParent(m_UIRoot, false);
					var ui = item.GetComponent<UI_ShareHouse2VisitorList>();
					ui.Open(OnClose, onOpenComplete);
					m_CurrentUIComponent = ui;
				}
				break;
			default:
				base.OpenUI(type, onOpenComplete);
				break;
		}

		// Runs after every branch, including the base fallback, so the footer always returns to
		// the origin.
		OnMoveFooter(Vector3.zero);
	}
}
