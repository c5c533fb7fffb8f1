/// <summary>
/// "-N sec" pop-up of a time penalty. It flies to the timer like the time bonus pop-up.
/// </summary>
public class TimeScoreSub : AddTimeScore
{
	protected override string GetText()
	{
		// scoreValue is negative; the sign is shown once.
		float value = scoreValue < 0f ? -scoreValue : scoreValue;
		return string.Format("-{0:0.0}", value);
	}
}
