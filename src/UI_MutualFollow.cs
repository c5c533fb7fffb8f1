using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Co-op rooms opened by players who follow each other with the player. The list is requested on
/// open and refreshed every refreshTime seconds while the window is shown.
/// </summary>
public class UI_MutualFollow : MonoBehaviour
{
	private const float ITEM_OFFSET_Y = 140f;

	[SerializeField]
	private Transform m_ListRoot;
	[SerializeField]
	private UILabel m_LabelNotFound;

	private Action m_OnClose;
	private MutualFollowerRoomListModel.Param m_Param;
	private List<GameObject> m_Rows = new List<GameObject>();
	private float m_RefreshTimer;

	public void Open(Action onClose)
	{
		m_OnClose = onClose;
		RequestList();
	}

	private void RequestList()
	{
		Singleton<NetworkManager>.I.Request<MutualFollowerRoomListModel>(MutualFollowerRoomListModel.URL, (MutualFollowerRoomListModel ret) =>
		{
			if (this == null)
			{
				return;
			}
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, (Dialog.Result r) => Close());
				return;
			}
			m_Param = ret.result;
			m_RefreshTimer = m_Param.refreshTime;
			UpdateView();
		});
	}

	void Update()
	{
		if (m_Param == null)
		{
			return;
		}
		m_RefreshTimer -= Time.deltaTime;
		if (m_RefreshTimer <= 0f)
		{
			m_Param = null;
			RequestList();
		}
	}

	private void UpdateView()
	{
		foreach (var row in m_Rows)
		{
			Destroy(row);
		}
		m_Rows.Clear();
		m_LabelNotFound.gameObject.SetActive(m_Param.lobbies.Count == 0);
		for (int i = 0; i < m_Param.lobbies.Count; i++)
		{
			var lobby = m_Param.lobbies[i];
			string quest = lobby.questInfo != null ? lobby.questInfo.name : string.Empty;
			string location = lobby.locationInfo != null ? lobby.locationInfo.name : string.Empty;
			var roomRow = UI_Util.CreateListRow("UI_MutualFollowRoomItem", m_ListRoot, i, ITEM_OFFSET_Y, "Room", location + "\n" + quest, gameObject, "OnSelectRoom");
			m_Rows.Add(roomRow);
		}
	}

	void OnButton(GameObject buttonObj)
	{
		Close();
	}

	/// <summary>
	/// A tapped row joins its room: the screen closes and the co-op portal shows the room. A room closed
	/// since the list was read is told, and the screen stays.
	/// </summary>
	void OnSelectRoom(GameObject row)
	{
		if (m_Param != null)
		{
			Singleton<CoopManager>.I.JoinRoomToPortal(m_Param.lobbies[m_Rows.IndexOf(row)].inviteCode, Close);
		}
	}

	public void Close()
	{
		Action onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose();
		}
	}
}
