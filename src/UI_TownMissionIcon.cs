using UnityEngine;

/// <summary>
/// Reward icon of a town mission: the reward name, and a cleared mark once the mission is done.
/// </summary>
public class UI_TownMissionIcon : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private GameObject m_ObjCleared;

	private TownMissionModel.Param m_Mission;

	public TownMissionModel.Param Mission { get { return m_Mission; } }

	public void SetTownMission(TownMissionModel.Param mission)
	{
		m_Mission = mission;
		if (m_LabelName != null)
		{
			m_LabelName.text = mission.rewardName;
		}
		if (m_ObjCleared != null)
		{
			m_ObjCleared.SetActive(mission.IsCleared);
		}
	}
}
