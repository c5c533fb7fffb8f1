/// <summary>The parry of a player: a short window after starting it in which a hit is parried.</summary>
public class SpecialActionParry : SpecialAction
{
	/// <summary>Seconds the parry window stays open.</summary>
	public float judgeTime = 0.3f;
	/// <summary>Seconds before the next parry can start.</summary>
	public float coolTime = 1f;

	private float judgeStartTime = -100f;

	public bool IsJudging
	{
		get { return UnityEngine.Time.time - judgeStartTime <= judgeTime; }
	}

	public bool CanJudge()
	{
		return UnityEngine.Time.time - judgeStartTime >= judgeTime + coolTime;
	}

	public void SetParryJudging(bool isJudging)
	{
		judgeStartTime = isJudging ? UnityEngine.Time.time : -100f;
	}
}
