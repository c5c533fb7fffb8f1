using UnityEngine;

/// <summary>
/// Racing header: the time left and the lap being run out of the race's laps.
/// </summary>
public class UI_InGameRacingRemain : UI_InGameTimeLimitRemain
{
	[SerializeField]
	private UILabel m_LabelLap;

	protected override bool HasTimeLimit
	{
		get { return Singleton<InGameManager>.I.HasRacingTimeLimit; }
	}

	/// <summary>
	/// The lap shown never passes the last lap.
	/// </summary>
	public void SetLap(int lap)
	{
		int total = Singleton<InGameManager>.IsValid() ? Singleton<InGameManager>.I.RacingLapTotal : 0;
		if (total > 0)
		{
			m_LabelLap.text = string.Format("LAP {0}/{1}", Mathf.Min(lap, total), total);
		}
		else
		{
			m_LabelLap.text = string.Format("LAP {0}", lap);
		}
	}
}
