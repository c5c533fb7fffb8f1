/// <summary>
/// How many status effects of each kind a character shrugs off (from its passive skills).
/// </summary>
public class InvalidCounter
{
	/// <summary>Number of HP/SP control effects that are blocked.</summary>
	public int hpSpControl;
}
