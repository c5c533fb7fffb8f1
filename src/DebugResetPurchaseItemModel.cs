/// <summary>
/// デバッグ用 購入フラグ全消去 API
/// </summary>
public class DebugResetPurchaseItemModel : BaseModel
{
	//URL
	public static string URL = "ajax/debug/resetoncepurchaceitem";
	        
}
