/// <summary>The service status shown on the title: its error code says whether the service or registration has ended.</summary>
public class KoreaStatusModel : BaseModel
{
	public static string URL = "ajax/korea/status";
}
