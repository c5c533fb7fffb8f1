/// <summary>
/// Request to learn one skill of a unit's soul board; the server also learns the skills before it
/// on its branch. With useCrystalFlag 1 crystals stand in for the missing materials.
/// </summary>
public class SkillTreeLearnSkillSendParam
{
	public int no;
	public string ucId;
	public int useCrystalFlag;
	public int nowCrystal;
}
