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
			GameObject obj = Instantiate(Resources.Load("UI/Prefabs/UI_ResultOpenBuildingListItem")) as GameObject;
			obj.transform.parent = m_ListRoot;
			obj.transform.localPosition = Vector3.down * LineHeight * i;
			obj.transform.localScale = Vector3.one;
			obj.GetComponent<UI_ResultOpenBuildingListItem>().Setup(infos[i]);
		}
		gameObject.SetActive(true);
	}

	private void OnClickOK(GameObject button)
	{
		Action onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose();
		}
	}
}
