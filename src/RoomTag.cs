/// <summary>
/// The tags a room owner sets on a room; the server sends them as the bits of a filterTag.
/// </summary>
public enum RoomTag
{
	Beginner = 1 << 0,		// 初心者歓迎
	Casual = 1 << 1,		// まったり
	Speed = 1 << 2,			// 速攻
	Farming = 1 << 3,		// 周回
}

public static class RoomTagUtil
{
	/// <summary>
	/// The tags set in a filterTag, lowest bit first.
	/// </summary>
	public static RoomTag[] FromFilterTag(int filterTag)
	{
		var tags = new System.Collections.Generic.List<RoomTag>();
		foreach (RoomTag tag in System.Enum.GetValues(typeof(RoomTag)))
		{
			if ((filterTag & (int)tag) != 0)
			{
				tags.Add(tag);
			}
		}
		return tags.ToArray();
	}
}
