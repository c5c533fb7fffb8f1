using UnityEngine;

/// <summary>
/// The game's data kept on the device (PlayerPrefs).
/// </summary>
public static class SaveData
{
	/// <summary>Writes the kept data out now.</summary>
	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
