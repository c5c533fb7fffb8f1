/// <summary>
/// デバッグ用 一度しか購入不可ガチャ購入 API
/// </summary>
public class DebugOncePurchaseGachaModel : BaseModel
{
	//URL
	public static string URL = "ajax/debug/addoncepurchaceitem";
	        
	/// <summary>
	/// Request body that names the product to add as a once-only purchase.
	/// </summary>
	public class SendParam
	{
		public string productId;
	}
}
