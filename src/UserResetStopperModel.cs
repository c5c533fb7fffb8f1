/// <summary>Turns the spending stopper off; the answer is the error code.</summary>
public class UserResetStopperModel : BaseModel
{
	public static string URL = "ajax/user/resetstopper";
}
