using System;

/// <summary>The player's status after a direct purchase (crystals and presents).</summary>
public class DirectBuyAfterStatusModel : BaseModel
{
	public static string URL = "ajax/shop/directbuyafterstatus";

	public Param result = new Param();

	[Serializable]
	public class Param
	{
		public UserStatusModel.Param userStatus = new UserStatusModel.Param();
	}
}
