using System;
using System.Collections.Generic;

/// <summary>A helper the player may take into a quest: a friend, another player, an NPC, or the "nobody" row.</summary>
public class HelperInfo : FriendInfo
{
	public bool isHelper;
	public int forceLeaderSkill;
	/// <summary>1 for the row that means "no helper".</summary>
	public int nobodyState;

	public bool IsNobody { get { return nobodyState == 1; } }

	/// <summary>The helper's leader skill works even when the player does not follow them.</summary>
	public bool ForceLeaderSkill { get { return forceLeaderSkill == 1; } }

	public void Setup(UnitModel.UnitModelParam param)
	{
		userInfo = param.userInfo;
		unit = param.unit;
		following = param.following;
		follower = param.follower;
		isHelper = param.isHelper;
		forceLeaderSkill = param.forceLeaderSkill;
		nobodyState = 0;
	}
}
