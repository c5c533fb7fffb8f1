using System;
using System.Collections.Generic;

/// <summary>The serial code campaigns the player may enter a code for.</summary>
public class SerialListModel : BaseModel
{
	public static string URL = "ajax/serial/list";

	public Param result = new Param();

	[Serializable]
	public class Serial
	{
		public int id;
		public string name = string.Empty;
		public WcatDateTime endDate = new WcatDateTime();
	}

	[Serializable]
	public class Param
	{
		public List<Serial> serials = new List<Serial>();
	}
}
