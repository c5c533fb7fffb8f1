/// <summary>
/// Asset paths and sprite names of the share house screens, built from the short names that the
/// server and the message scripts use.
/// </summary>
public static class UI_ShareHouseUtil
{
	public static string CreateCharacterIconPath(string name)
	{
		return "TexturesDL/ShareHouse/Chara/" + name + ".png";
	}

	public static string CreateStampPath(string name)
	{
		return "TexturesDL/ShareHouse/Stamp/" + name + ".png";
	}

	public static string CreateStillPath(string name)
	{
		return "TexturesDL/ShareHouse/Still/" + name + ".png";
	}

	public static string CreateMissionAssetPath(string name)
	{
		return "Data/ShareHouse/Mission/" + name + ".txt";
	}

	/// <summary>
	/// Emotion sprites live in the share house atlas as "emo_" + name.
	/// </summary>
	public static string CreateEmotionName(string name)
	{
		return "emo_" + name;
	}
}
