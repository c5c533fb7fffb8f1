/*
 * Open fetches every town mission while the frontal collider blocks input, and UpdateView rebuilds
 * one row per mission with its icon. Rows and missions share the same indices, and OnSelectMission
 * relies on this to find the tapped mission. Finish delivers the close result once: false when the
 * fetch fails, true from the close button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The list of town missions with their progress; a tap shows the mission's detail and reward.
/// </summary>
public class UI_TownMission : MonoBehaviour
{
	private const float ITEM_OFFSET_Y = 140f;

	[SerializeField]
	private Transform m_ListRoot;
	[SerializeField]
	private UILabel m_LabelNotFound;

	private Action<bool> m_OnClose;
	private List<TownMissionModel.Param> m_Missions = new List<TownMissionModel.Param>();
	private List<GameObject> m_Rows = new List<GameObject>();
	private UI_TownMissionConfirm m_Confirm;

	public List<TownMissionModel.Param> Missions { get { return m_Missions; } }

	public void Open(Action<bool> onClose)
	{
		m_OnClose = onClose;
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<TownMissionModel>(TownMissionModel.URL, (TownMissionModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, (Dialog.Result r) => Finish(false));
				return;
			}
			m_Missions = ret.result.missions;
			UpdateView();
		});
	}

	private void UpdateView()
	{
		// Old rows are destroyed first, so a repeated UpdateView never leaves stale rows behind.
		foreach (var row in m_Rows)
		{
			Destroy(row);
		}
		m_Rows.Clear();
		m_LabelNotFound.gameObject.SetActive(m_Missions.Count == 0);
		for (int i = 0; i < m_Missions.Count; i++)
		{
			string rowText = m_Missions[i].name + "\n" + m_Missions[i].timeInfo;
			// This object and the name "OnSelectMission" are passed as the row's tap target. Rows
			// are spaced ITEM_OFFSET_Y apart by their index.
			var missionRow = UI_Util.CreateListRow("UI_TownMissionListItem", m_ListRoot, i, ITEM_OFFSET_Y, "TownMission", rowText, gameObject, "OnSelectMission");
			var icon = UI_Util.CreateUI<UI_TownMissionIcon>(missionRow.transform);
			icon.SetTownMission(m_Missions[i]);
			m_Rows.Add(missionRow);
		}
	}

	void OnSelectMission(GameObject rowObj)
	{
		// m_Rows is filled in the same order as m_Missions, so a row's index is also its mission's
		// index. A tap on an unknown object, or any tap while a detail is already open, is
		// ignored, so only one detail shows at a time.
		int index = m_Rows.IndexOf(rowObj);
		if (index < 0 || m_Confirm != null)
		{
			return;
		}
		m_Confirm = UI_Util.CreateUI<UI_TownMissionConfirm>(transform);
		m_Confirm.Open(m_Missions[index], () =>
		{
			// The detail is destroyed and the field cleared so the next tap can open a new one.
			Destroy(m_Confirm.gameObject);
			m_Confirm = null;
		});
	}

	void OnButton(GameObject buttonObj)
	{
		Close();
	}

	public void Close()
	{
		Finish(true);
	}

	private void Finish(bool result)
	{
		// Taken and cleared first, so the callback runs at most once.
		Action<bool> onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose(result);
		}
	}
}
