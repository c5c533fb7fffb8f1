/// <summary>States in which a character avoids an avoidable attack.</summary>
public enum AvoidableStatusType
{
	NONE = 0,
	FLYING = 1,
}
