/// <summary>
/// Request to learn several skills of a unit's soul board at once.
/// </summary>
public class SkillTreeLearnSkillsSendParam
{
	public int[] nos = new int[0];
	public string ucId;
	public int useCrystalFlag;
	public int nowCrystal;
	/// <summary>1 when one open-all item pays for the skills.</summary>
	public int useAllSkillOpenItem;
}
