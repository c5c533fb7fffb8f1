using System;
using UnityEngine;

/// <summary>Sign-in to the device's game center account, through the engine's Social API.</summary>
public static class GameCenterHelper
{
	public static bool IsGameCenterLogin()
	{
		return Social.localUser.authenticated;
	}

	/// <summary>Signs in locally; onComplete gets whether it worked and the data to register the account.</summary>
	public static void RequestLocalSigninToGameCenter(Action<bool, RegistAuthGameCenterModelSendParam> onComplete)
	{
		Social.localUser.Authenticate(success =>
		{
			RegistAuthGameCenterModelSendParam sendParam = null;
			if (success)
			{
				sendParam = new RegistAuthGameCenterModelSendParam();
				sendParam.playerId = Social.localUser.id;
			}
			onComplete(success, sendParam);
		});
	}
}
