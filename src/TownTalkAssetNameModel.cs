/// <summary>
/// 街起動時にRPGトークを出現させるかどうかに使用するモデル
/// </summary>
public class TownTalkAssetNameModel : BaseModel {

	/// <summary>
	/// Starts non-null, so callers read enable as 0 and assetName as null before any response.
	/// </summary>
	public Param result = new Param();

	public class Param {

		/// 0 or 1 
		public int enable;

		/// 起動時のRPGトークで使用するアセット名
		public string assetName;
	}

	public class Request {
		public static string path = "ajax/city/script";
		public string assetName;
	}
}
