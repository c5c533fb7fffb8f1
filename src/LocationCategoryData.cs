using System;

/// <summary>
/// One tab category of the event location list: its id and an optional badge prefab shown on the
/// tab instead of the new-location count.
/// </summary>
[Serializable]
public class LocationCategoryData
{
	public int category;
	public string badgeAsset = string.Empty;

	public bool IsNeedAssetBadge()
	{
		return !string.IsNullOrEmpty(badgeAsset);
	}

	public string GetBadgeAssetPath()
	{
		return "UI/Prefabs/LocationCategoryBadge/" + badgeAsset + ".prefab";
	}
}
