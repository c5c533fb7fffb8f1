using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Result screen of a race: the quest result plus the laps run and the time left at the goal.
/// </summary>
public class UI_ResultRacing : UI_ResultGameTypeBase
{
	public const string PrefabPath = "UI/Prefabs/UI_ResultRacing";

	[SerializeField]
	private UILabel m_LabelLap;
	[SerializeField]
	private UILabel m_LabelRestTime;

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
		InGameManager igm = Singleton<InGameManager>.I;
		m_LabelLap.text = string.Format("{0}/{1}", Mathf.Min(igm.RacingLap, igm.RacingLapTotal), igm.RacingLapTotal);
		m_LabelRestTime.text = UI_InGameTimeAttackRemainTime.FormatTime(result.RestTime / 1000f);
	}
}
