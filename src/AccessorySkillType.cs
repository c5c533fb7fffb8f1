/// <summary>Kind of a skill slot of an accessory.</summary>
public enum AccessorySkillType
{
	NONE = 0,
	PASSIVE = 1,
	ACTION = 2,
}
