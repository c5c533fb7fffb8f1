/// <summary>
/// Request body that carries the skill ids packed in one string.
/// </summary>
public class DebugSkillSendParam
{
	public string ids;
}
