using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tab of the infinite dungeon reward screen listing the floor rewards in order, each floor with
/// its reward items; the reward of the floor the player is heading for is marked, and the rewards
/// of the floors before it show as received.
/// </summary>
public class UI_InfiniteReachRewardTab : MonoBehaviour
{
	public const string ItemPrefabPath = "UI/Prefabs/InfiniteDungeon/UI_InfiniteRewardItem";
	public const float LineHeight = 96f;
	public const float ItemWidth = 90f;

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
		List<InfiniteTopModel.InfiniteFloorRewardInfo> rewards = param.rewardStatus.floorRewards;
		int current = rewards.FindIndex(r => r.current != 0);
		// Past the last floor none is marked: every floor is below the player's.
		if (current < 0) current = rewards.Count;
		for (int i = 0; i < rewards.Count; i++)
		{
			InfiniteTopModel.InfiniteFloorRewardInfo reward = rewards[i];
			GameObject line = new GameObject("Reward " + reward.floor + "F");
			line.transform.parent = m_ListRoot;
			line.transform.localPosition = Vector3.down * LineHeight * i;
			line.transform.localScale = Vector3.one;
			UILabel label = line.AddComponent<UILabel>();
			// The floor being played for is marked.
			label.text = (i == current ? "> " : "  ") + reward.floor + "F";
			for (int j = 0; j < reward.items.Count; j++)
			{
				GameObject rewardItem = Instantiate(Resources.Load(ItemPrefabPath)) as GameObject;
				rewardItem.transform.parent = line.transform;
				rewardItem.transform.localPosition = Vector3.right * ItemWidth * (j + 1);
				rewardItem.transform.localScale = Vector3.one;
				// The rewards of the floors before the marked one have been received.
				rewardItem.GetComponent<UI_InfiniteRewardItem>().Open(reward.items[j], i < current);
			}
			m_Lines.Add(line);
		}
	}
}
