using System;

/// <summary>The logo a quest shows when it starts (its asset and sound).</summary>
[Serializable]
public class QuestLogoModel
{
	public string assetName = string.Empty;
	public string seName = string.Empty;
}
