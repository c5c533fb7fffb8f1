using System;
using System.Collections.Generic;

/// <summary>Areas whose progress the server reset (a replay of an event area), sent with any reply.</summary>
public class AreaResetInfoModel : BaseModel
{
	public static string URL = "ajax/area/resetinfo";

	public Param result = new Param();

	[Serializable]
	public class Param
	{
		public List<int> areaIds = new List<int>();
		public string message = string.Empty;
	}
}
