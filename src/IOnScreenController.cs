/// <summary>Controllers that show something on the screen for their character.</summary>
public static class IOnScreenController
{
	/// <summary>A user's controller, which shows the ready skill icon (the "punicon").</summary>
	public interface UserController
	{
		void UpdatePunicon(bool isPlayAnimation);
	}
}
