using System;
using System.Collections.Generic;

/// <summary>A player in a friend list: their user info, the unit they lend, and the relation to the player.</summary>
public class FriendInfo
{
	public UserInfoModel.Param userInfo = new UserInfoModel.Param();
	public UserStatusModel.Param userStatus = new UserStatusModel.Param();
	public UnitModel.Param unit;
	public bool following;
	public bool follower;
	public int favorite;
	public int noReadNum;
	public int permitMessage = 1;
	public string prohibitMessage = string.Empty;

	public UnitModel.Param Unit { get { return unit; } set { unit = value; } }

	public CardModel.Param card { get { return unit == null ? null : unit.Card; } }

	public bool IsFavorite { get { return favorite == 1; } set { favorite = value ? 1 : 0; } }

	/// <summary>Whether the player may send this friend messages.</summary>
	public bool IsPermitted { get { return permitMessage == 1; } }
}
