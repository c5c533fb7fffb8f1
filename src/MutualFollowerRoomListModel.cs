/*
 * Describes the follower room list result: lobbies, refresh time, campaign icon names and friend
 * helper entries, with refreshTime defaulting to 1.
 */
using System.Collections.Generic;

public class MutualFollowerRoomListModel : BaseModel
{
    public static string URL = "ajax/coop2/publishlist";
	public Param result = new Param();
	public class Param
	{
		public List<LobbyInfo> lobbies = new List<LobbyInfo>();
		public int refreshTime = 1;
        public List<string> campaignIconNames = new List<string>();
        public List<HelperInfo> friends = new List<HelperInfo>();
	}
}
