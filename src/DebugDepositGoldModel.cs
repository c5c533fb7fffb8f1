/// <summary>
/// Debug response carrying a message, empty until set.
/// </summary>
public class DebugDepositGoldModel : BaseModel
{
	public static string URL = "ajax/debug/depositgold";
	
	public string message = string.Empty;
}
