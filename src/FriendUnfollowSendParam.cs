using System;
using System.Collections.Generic;

/// <summary>Request body for unfollowing a player.</summary>
public class FriendUnfollowSendParam
{
	public int friendUserId;
}
