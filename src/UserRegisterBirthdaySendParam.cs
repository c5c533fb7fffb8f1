/// <summary>Request body for registering the player's birthday (year and month as typed; day is 1).</summary>
public class UserRegisterBirthdaySendParam
{
	public string year = string.Empty;
	public string month = string.Empty;
	public string day = string.Empty;
}
