using System.Collections.Generic;

/// <summary>
/// The server's data of the co-op room the player is in (the result of RoomModel).
/// </summary>
public class RoomInfo
{
	/// <summary>
	/// The room itself: its id, owner, quest, options and the four slots.
	/// </summary>
	public class Lobby
	{
		public string lobbyId = string.Empty;
		public int hostUserId;
		public int gameType;			// CoopManager.GameType
		public bool isEvent;			// イベントクエスト
		public int hard;				// 超絶(0:通常)
		public int onlineMode;			// OnlineMode
		public bool isAutoMatchingOpen;
		public bool isOpenComment;		// ルームコメントを使う
		public string comment = string.Empty;
		public string inviteLink = string.Empty;
		public List<RoomModel.SlotInfo> slotInfos = new List<RoomModel.SlotInfo>();
		public RoomModel.PublishInfo publishInfo;
		public LobbyInfo.QuestInfo questInfo = new LobbyInfo.QuestInfo();	// 募集中のクエスト

		public bool isExistInviteLink()
		{
			return !string.IsNullOrEmpty(inviteLink);
		}
	}

	public Lobby userLobby;

	/// <summary>
	/// Set for the monthly commemorative boss room, whose quest cannot be changed.
	/// </summary>
	public CoopQuestModel.MonthlyBoss monthlyBoss;
}
