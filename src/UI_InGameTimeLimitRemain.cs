using UnityEngine;

/// <summary>
/// Header of a game with an optional time limit (racing, tower attack): the time attack timer, whose
/// time shows only when the game has a limit, beside what the game counts (laps, floors).
/// </summary>
public abstract class UI_InGameTimeLimitRemain : UI_InGameTimeAttackRemainTime
{
	// Where added and subtracted time pop-ups fly to.
	public GameObject objTimerNumsRoot;

	/// <summary>
	/// Whether the game being played has a time limit; read only while the in-game manager is valid.
	/// </summary>
	protected abstract bool HasTimeLimit { get; }

	/// <summary>
	/// A game without a time limit shows no time.
	/// </summary>
	public override void SetTime(float leastTime, float prevTime)
	{
		m_Time = Mathf.Max(0f, leastTime);
		bool hasLimit = !Singleton<InGameManager>.IsValid() || HasTimeLimit;
		m_LabelTime.text = hasLimit ? FormatTime(m_Time) : string.Empty;
	}
}
