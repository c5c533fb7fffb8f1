using UnityEngine;

/// <summary>
/// Tab of the infinite dungeon reward screen telling the floor the player has reached.
/// </summary>
public class UI_InfiniteFloorInfoTab : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelFloor;

	public void Open(InfiniteTopModel.Param param)
	{
		m_LabelFloor.text = param.rewardStatus != null ? param.rewardStatus.currentFloor : string.Empty;
	}
}
