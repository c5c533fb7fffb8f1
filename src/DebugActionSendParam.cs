/// <summary>
/// Request body naming the action id to test.
/// </summary>
public class DebugActionSendParam
{
	public string actionId;
}
