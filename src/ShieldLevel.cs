/// <summary>
/// Strength of a guard field; a guard matches damage of the same level.
/// </summary>
public enum ShieldLevel
{
	NONE = 0,
	LV1,
	LV2,
	LV3,
}
