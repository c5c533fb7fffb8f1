/// <summary>
/// Request to learn several skills of a board set on a unit at once.
/// </summary>
public class ExBoardLearnSkillsSendParam
{
	public int[] nos = new int[0];
	public string ufId;
	public int useCrystalFlag;
	public int nowCrystal;
}
