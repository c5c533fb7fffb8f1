/// <summary>Request body for linking the account to the device's game center sign-in.</summary>
public class RegistAuthGameCenterModelSendParam
{
	public string playerId = string.Empty;
	public string signature = string.Empty;
}
