/// <summary>How a player guards: a shield, or the sword guard of the sword master.</summary>
public enum ShieldType
{
	NONE = 0,
	SHIELD,
	SWORD_GUARD,
}
