using System;

/// <summary>The player's exploration (a unit sent out from the town): when it ends.</summary>
public class UserExploreModel : BaseModel
{
	public static string URL = "ajax/user/explore";

	public Param result = new Param();

	[Serializable]
	public class Param
	{
		public string ucId = "0";
		public int exploreId;
		/// <summary>End of the exploration; empty when none is running.</summary>
		public string endDate = string.Empty;
	}
}
