using System;
using System.Collections.Generic;

/// <summary>Quest progress a location shows in a tab of its own (a prefab and the numbers it displays).</summary>
[Serializable]
public class LocationAdditionalInfo
{
	public string assetName = string.Empty;
	public int progress;
	public int progressMax;
	public string text = string.Empty;

	/// <summary>Prefab of the tab; empty when the location shows none.</summary>
	public string GetAssetPath()
	{
		return string.IsNullOrEmpty(assetName) ? string.Empty : "Location/ProgressTab/" + assetName;
	}
}
