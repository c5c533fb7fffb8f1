/// <summary>Reply to paying to skip the invite waits: the invite info again.</summary>
public class ShareHouseInviteBoostModel : BaseModel
{
	public static string URL = "ajax/sharehouse/inviteboost";

	public ShareHouseInviteInfoModel.Param result = new ShareHouseInviteInfoModel.Param();

	public class SendParam
	{
		public int areaId;
		public int useMoney;
		public int nowMoney;
	}
}
