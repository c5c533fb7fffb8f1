/*
 * Open fills the name, progress slider, time label and reward icon from one mission, then shows
 * the achieved or the in-progress frame according to IsAchieved. The same dialog can be opened
 * again: the icon is created once and reused. The other public methods let a caller show, hide or
 * read the position of the dialog body separately from the frames.
 */
using System;
using UnityEngine;

/// <summary>
/// Dialog that shows one town mission: its name, progress and reward, with the achieved or the
/// in-progress frame.
/// </summary>
public class UI_TownMissionConfirm : MonoBehaviour
{
	[SerializeField]
	private GameObject m_DialogObject;
	[SerializeField]
	private GameObject m_ObjAchieved;
	[SerializeField]
	private GameObject m_ObjNotAchieved;
	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private UISlider m_Progress;
	[SerializeField]
	private UILabel m_LabelLimit;
	[SerializeField]
	private Transform m_IconRoot;

	private TownMissionModel.Param m_Mission;
	private UI_TownMissionIcon m_Icon;
	private Action m_OnClose;

	public void Open(TownMissionModel.Param mission, Action onClose)
	{
		m_Mission = mission;
		m_OnClose = onClose;
		gameObject.SetActive(true);

		m_LabelName.text = mission.name;
		// The slider takes progression as it is, with no scaling.
		m_Progress.value = mission.progression;
		m_LabelLimit.text = mission.timeInfo;

		// Created only on the first Open, so reopening does not stack more icons under m_IconRoot.
		if (m_Icon == null)
		{
			m_Icon = UI_Util.CreateUI<UI_TownMissionIcon>(m_IconRoot);
		}
		m_Icon.SetTownMission(mission);

		ChangeDialogObject(mission.IsAchieved);
	}

	/// <summary>
	/// Shows the achieved frame or the in-progress one.
	/// </summary>
	public void ChangeDialogObject(bool isAchieved)
	{
		m_ObjAchieved.SetActive(isAchieved);
		m_ObjNotAchieved.SetActive(!isAchieved);
	}

	public void SetActiveDialogObject(bool active)
	{
		m_DialogObject.SetActive(active);
	}

	public Vector3 GetDialogObjectPostion()
	{
		return m_DialogObject.transform.localPosition;
	}

	void OnButton(GameObject buttonObj)
	{
		Close();
	}

	public void Close()
	{
		// Cleared before the call, so the button and an outside Close together still invoke the
		// callback only once.
		Action onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose();
		}
	}
}
