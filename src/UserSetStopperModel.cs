/// <summary>Turns the spending stopper on; the answer is the error code.</summary>
public class UserSetStopperModel : BaseModel
{
	public static string URL = "ajax/user/setstopper";
}
