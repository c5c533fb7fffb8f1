/*
 * Describes the public room list: SendData filters by tag, location and quest ids, and result
 * returns lobbies and friends.
 */
using System.Collections.Generic;

public class PublicRoomListModel : BaseModel
{
	public static string URL = "ajax/coop2/room-list";
	public Param result = new Param();

	public class SendData
	{
		public int filterTag;
		public int locationId;
		public List<int> questIds;
	}
	
	public class Param
	{
		public List<LobbyInfo> lobbies = new List<LobbyInfo>();
		public List<HelperInfo> friends = new List<HelperInfo>();
	}
}
