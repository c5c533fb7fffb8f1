using UnityEngine;

/// <summary>
/// Tab of the infinite dungeon reward screen telling the block (group of floor rewards) the
/// player is in: which reward of the block is next, out of how many.
/// </summary>
public class UI_InfiniteBlockInfoTab : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelBlock;

	public void Open(InfiniteTopModel.Param param)
	{
		if (param.rewardStatus == null || param.rewardStatus.floorRewards.Count == 0)
		{
			m_LabelBlock.text = string.Empty;
			return;
		}
		int count = param.rewardStatus.floorRewards.Count;
		// With no reward marked current, the last reward of the block is next.
		int current = count - 1;
		for (int i = 0; i < count; i++)
		{
			if (param.rewardStatus.floorRewards[i].current != 0)
			{
				current = i;
				break;
			}
		}
		m_LabelBlock.text = string.Format("{0}/{1}", current + 1, count);
	}
}
