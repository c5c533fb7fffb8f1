/// <summary>
/// Request to learn one skill of a board set on a unit.
/// </summary>
public class ExBoardLearnSkillSendParam
{
	public int no;
	public string ufId;
	public int useCrystalFlag;
	public int nowCrystal;
}
