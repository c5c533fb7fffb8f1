/*
 * Holds the friend top screen's counts with their limits, and two server flags that count as on
 * only when they are exactly 1.
 */
using System;
using System.Collections.Generic;

/// <summary>Follow and follower counts of the friend top screen.</summary>
public class FriendTopModel : BaseModel
{
	public static string URL = "ajax/friend/top";

	public Param result = new Param();
	public class Param
	{
		public int followNum;
		public int followMaxNum;
		public int followerNum;
		public int followerMaxNum;
		public int favoriteOpen;
		public int sortEnable;
		public bool IsFavoriteOpen { get { return favoriteOpen == 1; } }
		public bool IsSortEneble { get { return sortEnable == 1; } }
	}
}
