using System;
using System.Collections.Generic;

/// <summary>Request body for removing a follower.</summary>
public class FriendDeleteFollowSendParam
{
	public int friendUserId;
}
