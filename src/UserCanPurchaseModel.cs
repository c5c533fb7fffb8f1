/// <summary>Reply to asking whether a product may be bought (the answer is the error code).</summary>
public class UserCanPurchaseModel : BaseModel
{
	public static string URL = "ajax/user/canpurchase";
}
