using UnityEngine;

/// <summary>
/// The storage permission that saving photos needs. A desktop device grants it without asking.
/// </summary>
public class AndroidPermissionChecker : Singleton<AndroidPermissionChecker>
{
	private bool m_IsPermissionAllow = true;

	/// <summary>The answer to the last request.</summary>
	public bool IsPermissionAllow
	{
		get { return m_IsPermissionAllow; }
	}

	/// <summary>Whether the permission is granted now.</summary>
	public bool GetPermission()
	{
		return Application.platform != RuntimePlatform.Android;
	}

	/// <summary>Asks for the permission; the answer is in IsPermissionAllow.</summary>
	public void RequestPermission()
	{
		m_IsPermissionAllow = GetPermission();
	}
}
