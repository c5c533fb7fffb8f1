/*
 * Open fetches every town mission and keeps only those whose questChallengeId matches, then lists
 * an icon for each and shows OK only when IsAllCleared holds. The result reaches the caller once
 * through Finish: false on a fetch error or on Close, and true from OK only if IsAllCleared still
 * holds when it is tapped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the town missions a quest challenge requires before it can be played. OK answers true
/// when every one of them is cleared, Close answers false.
/// </summary>
public class UI_TownMissionQuestCondition : MonoBehaviour
{
	private const float ITEM_OFFSET_Y = 120f;

	[SerializeField]
	private Transform m_ListRoot;
	[SerializeField]
	private UILabel m_LabelTitle;
	[SerializeField]
	private GameObject m_ButtonOK;

	private int m_QuestChallengeId;
	private Action<bool> m_OnClose;
	private List<TownMissionModel.Param> m_Missions = new List<TownMissionModel.Param>();

	public int QuestChallengeId { get { return m_QuestChallengeId; } }

	public void Open(int questChallengeId, Action<bool> onClose)
	{
		m_QuestChallengeId = questChallengeId;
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
			// questChallengeId here is Open's argument, the same value that is stored in
			// m_QuestChallengeId.
			m_Missions = ret.result.missions.FindAll(m => m.questChallengeId == questChallengeId);
			UpdateView();
		});
	}

	public bool IsAllCleared
	{
		// A mission counts if it is either cleared or achieved. With no matching missions
		// TrueForAll returns true, so OK shows and answers true.
		get { return m_Missions.TrueForAll(m => m.IsCleared || m.IsAchieved); }
	}

	private void UpdateView()
	{
		for (int i = 0; i < m_Missions.Count; i++)
		{
			var icon = UI_Util.CreateUI<UI_TownMissionIcon>(m_ListRoot);
			// Icons step ITEM_OFFSET_Y downward: the second icon is at y = -120.
			icon.transform.localPosition = Vector3.down * ITEM_OFFSET_Y * i;
			icon.SetTownMission(m_Missions[i]);
		}
		m_ButtonOK.SetActive(IsAllCleared);
	}

	void OnButton(GameObject buttonObj)
	{
		// Any other button, or OK while not every mission is cleared, answers false.
		Finish(buttonObj.name == "Button OK" && IsAllCleared);
	}

	public void Close()
	{
		Finish(false);
	}

	private void Finish(bool result)
	{
		Action<bool> onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose(result);
		}
	}
}
