/*
 * Open builds one list row per unlocked building from a prefab, stacks the rows downward under
 * m_ListRoot and then shows the dialog; OK hands control back through the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dialog on a result screen listing the town buildings (ornaments) the quest unlocked. OK closes
/// it.
/// </summary>
public class UI_ResultOpenBuildingDialog : MonoBehaviour
{
	public const float LineHeight = 60f;

	[SerializeField]
	private Transform m_ListRoot;

	private Action m_OnClose;

	public void Open(List<UI_ResultOpenBuildingListItem.OpenBuildingInfo> infos, Action onClose)
	{
		m_OnClose = onClose;
		for (int i = 0; i < infos.Count; i++)
		{
			GameObject itemObj = Instantiate(Resources.Load("UI/Prefabs/UI_ResultOpenBuildingListItem")) as GameObject;
			itemObj.transform.parent = m_ListRoot;
			// Each row sits LineHeight below the previous one: the third row (i = 2) is at y =
			// -120.
			itemObj.transform.localPosition = Vector3.down * LineHeight * i;
			itemObj.transform.localScale = Vector3.one;
			itemObj.GetComponent<UI_ResultOpenBuildingListItem>().Setup(infos[i]);
		}
		gameObject.SetActive(true);
	}

	private void OnClickOK(GameObject button)
	{
		// Cleared before the call, so repeated OK taps invoke the callback at most once per Open.
		Action onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose();
		}
	}
}
