/// <summary>Asks for the current asset versions; the reply carries them in assetVersion (BaseModel).</summary>
public class AssetBundleVersionModel : BaseModel
{
	public static string URL = "ajax/asset/version";
}
