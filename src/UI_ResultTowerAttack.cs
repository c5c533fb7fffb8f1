using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Result screen of a tower attack: the quest result plus the floors cleared out of the tower's
/// floors.
/// </summary>
public class UI_ResultTowerAttack : UI_ResultGameTypeBase
{
	public const string PrefabPath = "UI/Prefabs/UI_ResultTowerAttack";

	[SerializeField]
	private UILabel m_LabelFloor;

	/// <summary>
	/// What the screen loads, so that it can be read ahead while the battle runs.
	/// </summary>
	public static List<string> GetPreLoadPaths()
	{
		return new List<string> { PrefabPath, "UI/Prefabs/UI_ResultDropItem" };
	}

	public override void Setup(InGameManager.Result result, int score)
	{
		base.Setup(result, score);
		int total = Singleton<InGameManager>.I.TowerAttackFloorLevelTotal;
		m_LabelFloor.text = string.Format("{0}F / {1}F", (int)result.ClearFloorNum, total);
	}
}
