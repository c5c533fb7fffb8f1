/// <summary>Reply to buying a renovation item.</summary>
public class ShareHouseBuyRenovationItemModel : BaseModel
{
	public static string URL = "ajax/sharehouse/buyrenovation";

	public class SendParam
	{
		public int areaId;
		public int itemId;
	}
}
