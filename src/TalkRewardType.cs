/// <summary>What reading a talk gives; unavailable when it gives nothing.</summary>
public enum TalkRewardType
{
	unavailable = 0,
	money,
	soul,
	crystal,
	item,
	card,
	weapon,
}
