using System;

/// <summary>
/// Sign-in to the device's game center account. A desktop device has no game center: nobody is signed
/// in there and a sign-in request fails at once.
/// </summary>
public static class GameCenterHelper
{
	public static bool IsGameCenterLogin()
	{
		return false;
	}

	/// <summary>Signs in locally; onComplete gets whether it worked and the data to register the account.</summary>
	public static void RequestLocalSigninToGameCenter(Action<bool, RegistAuthGameCenterModelSendParam> onComplete)
	{
		onComplete(false, null);
	}
}
