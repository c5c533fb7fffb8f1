using System;

/// <summary>Reply to entering a serial code: the message to show.</summary>
public class SerialInputModel : BaseModel
{
	public Param result = new Param();

	public class Request
	{
		public static string URL = "ajax/serial/input";

		public int id;
		public string code = string.Empty;
	}

	[Serializable]
	public class Param
	{
		public string message = string.Empty;
	}
}
