using System;
using System.Collections.Generic;

/// <summary>Request body for marking friends as favourite: cancel 0 adds, 1 removes.</summary>
public class FriendFavoriteSendParam
{
	public List<int> toUserIds = new List<int>();
	public int cancel;
}
