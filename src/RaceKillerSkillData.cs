/// <summary>A race killer of a player: the race group its hits do more damage to.</summary>
public class RaceKillerSkillData
{
	public int groupId;
}
