/// <summary>
/// Request body for the name update; name starts as an empty string.
/// </summary>
public class UserUpdateNameSendParam
{
	public string name = string.Empty;
}
