using System;
using System.Collections.Generic;

/// <summary>Request body for following a player.</summary>
public class FriendFollowSendParam
{
	public int friendUserId;
}
