/// <summary>Request body for asking whether the player may buy a product.</summary>
public class UserCanPurchaseSendParam
{
	public string productId = string.Empty;
	/// <summary>The parental lock password, when the player set one.</summary>
	public string safetyLockPassword = string.Empty;
}
