/// <summary>
/// Pairs an opinion message request with a numeric success result.
/// </summary>
public class OpinionPostModel : BaseModel
{
	public Param result = new Param();
	public class Request
	{
		public static string URL = "ajax/opinion/post";
		public string msg;
	}

	public class Param
	{
		public int success;
	}
}
