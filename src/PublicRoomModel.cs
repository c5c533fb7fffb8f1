using System.Collections.Generic;

/// <summary>
/// A room in the public room list: its lobby data and its members' data from the same reply.
/// </summary>
public class PublicRoomModel
{
	private readonly LobbyInfo m_Lobby;
	private readonly HelperInfo m_Host;
	private readonly List<HelperInfo> m_Guests = new List<HelperInfo>();

	/// <summary>
	/// users holds every member of the listed rooms; the host and guests of this one are picked by
	/// their user ids.
	/// </summary>
	public PublicRoomModel(LobbyInfo lobby, List<HelperInfo> users)
	{
		m_Lobby = lobby;
		m_Host = FindUser(users, lobby.hostUserId);
		foreach (int guestId in new int[] { lobby.guestUserId1, lobby.guestUserId2, lobby.guestUserId3 })
		{
			HelperInfo guest = FindUser(users, guestId);
			if (guest != null)
			{
				m_Guests.Add(guest);
			}
		}
	}

	private static HelperInfo FindUser(List<HelperInfo> users, int userId)
	{
		if (userId == 0)
		{
			return null;
		}
		return users.Find(u => u.userInfo.id == userId);
	}

	public string InviteCode { get { return m_Lobby.inviteCode; } }
	public string BannerImgPath { get { return string.Format("Location/{0}.png", m_Lobby.locationInfo.bannerImg); } }
	public string CampaignStampPath { get { return m_Lobby.locationInfo.campaignStampPath; } }
	public int Difficulty { get { return m_Lobby.questInfo.difficulty; } }
	public string QuestName { get { return m_Lobby.questInfo.name; } }
	public RoomTag[] RoomTagList { get { return RoomTagUtil.FromFilterTag(m_Lobby.filterTag); } }
	public bool IsCoop4 { get { return (CoopManager.GameType)m_Lobby.gameType == CoopManager.GameType.Coop4; } }

	public string GetHostName() { return m_Host.userInfo.name; }
	public int GetHostRank() { return m_Host.userInfo.level; }
	public string GetHostBPName() { return m_Lobby.bpName; }
	public string GetHostComment() { return m_Host.userInfo.comment; }
	public UnitModel.Param GetHostUnit() { return m_Host.Unit; }

	public UnitModel.Param[] GetMemberUnitList()
	{
		var units = new UnitModel.Param[m_Guests.Count];
		for (int i = 0; i < units.Length; ++i)
		{
			units[i] = m_Guests[i].Unit;
		}
		return units;
	}
}
