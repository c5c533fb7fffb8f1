using UnityEngine;

/// <summary>
/// Tower attack header: the time left and the floor reached out of the tower's floors.
/// </summary>
public class UI_InGameTowerAttackRemain : UI_InGameTimeLimitRemain
{
	[SerializeField]
	private UILabel m_LabelFloor;

	protected override bool HasTimeLimit
	{
		get { return Singleton<InGameManager>.I.HasTowerAttackTimeLimit; }
	}

	public void SetFloor(int floor)
	{
		int total = Singleton<InGameManager>.IsValid() ? Singleton<InGameManager>.I.TowerAttackFloorLevelTotal : 0;
		m_LabelFloor.text = (total > 0) ? string.Format("{0}F / {1}F", floor, total) : string.Format("{0}F", floor);
	}
}
