using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Device values the network side needs: the app version, the session and host for purchases, the push
/// registration id, and the game services' achievements (a desktop device has no game services).
/// </summary>
public static class NetworkNative
{
	private static string s_SidToken = string.Empty;
	private static string s_Host = string.Empty;
	private static string s_RegistrationId = string.Empty;

	public static string getNativeVersionName()
	{
		return Application.version;
	}

	public static void setSidToken(string token)
	{
		s_SidToken = token;
	}

	public static void setHost(string host)
	{
		s_Host = host;
	}

	/// <summary>Makes a new push registration id for this install.</summary>
	public static void createRegistrationId()
	{
		s_RegistrationId = System.Guid.NewGuid().ToString("N");
	}

	public static bool isAchievementServicesConnected()
	{
		return false;
	}

	/// <summary>Unlocks achievements on the game services; with none, nothing unlocks.</summary>
	public static void unlockAchievements(List<AchievementModel.Param> achievements)
	{
		Debug.Log("achievements to unlock: " + string.Join(",", achievements.ConvertAll(a => a.key).ToArray()));
	}

	/// <summary>Checks the unlocked achievements against the game services; the answer goes to NativeReceiver.</summary>
	public static void syncUnlockedAchievements(List<AchievementModel.Param> achievements)
	{
		Singleton<NativeReceiver>.I.OnAchievementSyncUnlock(new List<string>());
	}

	public static void showAchievementsList()
	{
	}
}
