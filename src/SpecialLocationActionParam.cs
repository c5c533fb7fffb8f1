using System;

/// <summary>
/// A special reveal effect for a location on the area map (from the quest list's
/// specialLocationActs): the effect prefab and sound to play, and when the icon changes.
/// </summary>
[Serializable]
public class SpecialLocationActionParam
{
	public int locationId;
	public string actPrefab = string.Empty;
	public string actSe = string.Empty;
	public string prevLocationIconName = string.Empty;
	/// <summary>
	/// Milliseconds from the start of the effect until the location icon is swapped.
	/// </summary>
	public int iconChangeWait;

	public string GetActPrefabPath()
	{
		return "OutGame/Area/SpecialAction/" + actPrefab + ".prefab";
	}

	public string GetSePath()
	{
		return AssetModel.Sound.GetAssetPath(actSe);
	}

	public float GetIconChangeWaitTime()
	{
		return iconChangeWait / 1000f;
	}
}
