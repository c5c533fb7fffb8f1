/*
 * Fills one mission list row from a TownMissionModel.Param: the character name, a comment line
 * chosen by isNew, an optional time limit and progress bar, and a reward icon built from a prefab
 * under m_RewardIconRoot. The icon instance is kept in m_Reward so that OnDestroy can destroy it
 * together with the row.
 */
using System;
using UnityEngine;

public class UI_ShareHouseMissionListItemStatus : MonoBehaviour
{
	[SerializeField]
	private UILabel m_Limit;

	[SerializeField]
	private UILabel m_CharaName;

	[SerializeField]
	private UILabel m_Comment;

	[SerializeField]
	private Transform m_RewardIconRoot;

	[SerializeField]
	private UISlider m_Progress;

	private TownMissionModel.Param m_Data;

	private UI_TownMissionIcon m_Reward;

	public void Setup(TownMissionModel.Param data, bool isNew, bool isArchived)
	{
		this.m_CharaName.text = data.sharehouseData.charaName;
		// A new mission shows the character's own comment; any other mission shows its name
		// instead.
		if (isNew)
		{
			this.m_Comment.text = data.sharehouseData.comment;
		}
		else
		{
			this.m_Comment.text = data.name;
		}
		// The limit label and the progress slider are optional in the prefab, so both are
		// null-checked.
		if (this.m_Limit != null)
		{
			this.m_Limit.text = data.timeInfo;
		}
		// Every Setup call loads the icon prefab by resource path and instantiates a new copy. It
		// is parented without keeping world position, so the zero local position and unit scale
		// below take effect.
		GameObject rewardIconObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/UI_TownMissionIcon"));
		rewardIconObject.transform.SetParent(this.m_RewardIconRoot, false);
		rewardIconObject.transform.localPosition = Vector3.zero;
		rewardIconObject.transform.localScale = Vector3.one;
		this.m_Reward = rewardIconObject.GetComponent<UI_TownMissionIcon>();
		this.m_Reward.SetTownMission(data);
		// Archived missions tint every widget in the icon gray, including widgets on inactive
		// children.
		if (isArchived)
		{
			UIWidget[] widgets = rewardIconObject.GetComponentsInChildren<UIWidget>(true);
			for (int i = 0; i < widgets.Length; i++)
			{
				UIWidget widget = widgets[i];
				widget.color = Color.gray;
			}
		}
		if (this.m_Progress != null)
		{
			this.m_Progress.value = data.progression;
		}
	}

	private void OnDestroy()
	{
		if (this.m_Reward != null)
		{
			UnityEngine.Object.DestroyImmediate(this.m_Reward.gameObject);
		}
	}
}
