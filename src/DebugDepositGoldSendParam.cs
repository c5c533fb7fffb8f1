/// <summary>
/// Request body naming an item id, empty by default.
/// </summary>
public class DebugDepositGoldSendParam
{
	public string itemId = string.Empty;
}
