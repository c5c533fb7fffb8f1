using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tab of the infinite dungeon reward screen listing the floor rewards in order; the reward of
/// the floor the player is at is marked.
/// </summary>
public class UI_InfiniteReachRewardTab : MonoBehaviour
{
	public const float LineHeight = 48f;

	[SerializeField]
	private Transform m_ListRoot;

	private readonly List<GameObject> m_Lines = new List<GameObject>();

	public void Open(InfiniteTopModel.Param param)
	{
		for (int i = 0; i < m_Lines.Count; i++)
		{
			Destroy(m_Lines[i]);
		}
		m_Lines.Clear();
		if (param.rewardStatus == null)
		{
			return;
		}
		for (int i = 0; i < param.rewardStatus.floorRewards.Count; i++)
		{
			InfiniteTopModel.InfiniteFloorRewardInfo reward = param.rewardStatus.floorRewards[i];
			GameObject line = new GameObject("Reward " + (i + 1));
			line.transform.parent = m_ListRoot;
			line.transform.localPosition = Vector3.down * LineHeight * i;
			line.transform.localScale = Vector3.one;
			UILabel label = line.AddComponent<UILabel>();
			// The floor being played is marked.
			label.text = (reward.current != 0 ? "> " : "  ") + (i + 1).ToString();
			m_Lines.Add(line);
		}
	}
}
