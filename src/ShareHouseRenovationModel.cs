/// <summary>Reply to setting the renovation items shown in the share house.</summary>
public class ShareHouseRenovationModel : BaseModel
{
	public static string URL = "ajax/sharehouse/renovation";

	public class SendParam
	{
		public int areaId;
		public int[] items = new int[0];
	}
}
