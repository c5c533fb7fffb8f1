using System;
using System.Collections.Generic;

/// <summary>A page of a friend list (follows, followers, search results or message threads).</summary>
public class FriendModel : BaseModel
{
	public Param result = new Param();
	public class Param
	{
		public List<FriendInfo> friends = new List<FriendInfo>();
		public int page;
		public int maxPage;
	}
}
