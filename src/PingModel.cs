/// <summary>Keeps the server session alive; the reply carries nothing but the error code.</summary>
public class PingModel : BaseModel
{
	public static string URL = "ajax/ping";
}
