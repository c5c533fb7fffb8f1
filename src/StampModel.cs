using System;

/// <summary>Stamps (chat stickers) the player owns.</summary>
public class StampModel : BaseModel
{
	public static string URL = "ajax/stamp/list";

	/// <summary>A stamp received as a reward.</summary>
	[Serializable]
	public class StampReceiveParam
	{
		public int stampId;
		public string name = string.Empty;
	}
}
