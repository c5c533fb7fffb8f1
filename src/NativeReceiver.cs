using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Receives the device's answers to the native calls (achievements, game services sign-in) and hands
/// them to whoever waits for them.
/// </summary>
public class NativeReceiver : Singleton<NativeReceiver>
{
	/// <summary>Gets the achievements that the device could not unlock while syncing.</summary>
	public Action<List<string>> m_OnAchievementSyncUnlock;

	/// <summary>Whether the game services sign-in connected.</summary>
	public event Action<bool> GooglePlaySignInEvent;

	public void OnAchievementSyncUnlock(List<string> notUnlocked)
	{
		if (m_OnAchievementSyncUnlock != null)
		{
			m_OnAchievementSyncUnlock(notUnlocked);
		}
	}

	public void OnGooglePlaySignIn(bool connected)
	{
		if (GooglePlaySignInEvent != null)
		{
			GooglePlaySignInEvent(connected);
		}
	}
}
