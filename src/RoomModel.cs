using System.Collections.Generic;

/// <summary>
/// The server's reply about the co-op room the player is in, and the portal's model of that room:
/// the slots and their clients come from CoopManager, which keeps them up to date.
/// </summary>
public class RoomModel : BaseModel
{
	public static string URL = "ajax/coop2/roominfo";

	public RoomInfo result = new RoomInfo();

	// ルームの作成・入室・退室・キック・クエスト変更: 返信はどれもルーム情報
	public static string CreateURL = "ajax/coop2/create";
	public static string ApplyURL = "ajax/coop2/apply";
	public static string LeaveURL = "ajax/coop2/leave";
	public static string KickURL = "ajax/coop2/kick";
	public static string ChangeQuestURL = "ajax/coop2/changequest";

	public class SendParam
	{
		public string lobbyId;
	}

	public class CreateSendParam
	{
		public int questId;
		public int gameType;		// CoopManager.GameType
		public int filterTag;		// RoomTag bits
	}

	/// <summary>
	/// Joins the room of an invite code (from the public room list or typed in).
	/// </summary>
	public class ApplySendParam
	{
		public string inviteCode;
	}

	public class KickSendParam : SendParam
	{
		public int userId;
	}

	public class ChangeQuestSendParam : SendParam
	{
		public int questId;
	}

	/// <summary>
	/// One unit's set: equipment set id, card, weapon and accessories.
	/// </summary>
	public class Equipment
	{
		public string eid;
		public string ucid;
		public string uwid;
		public List<string> uaids = new List<string>();

		public string[] CreateUaIdArray()
		{
			return uaids.ToArray();
		}
	}

	/// <summary>
	/// A member as the server knows them. Single-unit rooms fill equipment, card and weapon;
	/// party rooms (2p) fill the arrays.
	/// </summary>
	public class UserInfo
	{
		public int userId;
		public string name = string.Empty;
		public int level = 1;
		public int bpLevel;
		public string bpName = string.Empty;
		public string comment = string.Empty;
		public Equipment equipment;
		public CardModel.Param card;
		public WeaponModel.Param weapon;
		public List<AccessoryModel.Param> accessories = new List<AccessoryModel.Param>();
		public Equipment[] equipments = new Equipment[0];
		public CardModel.Param[] cards = new CardModel.Param[0];
		public WeaponModel.Param[] weapons = new WeaponModel.Param[0];
		public ExBoardModel.Param[] fragments = new ExBoardModel.Param[0];
		public EmblemModel.Info emblem;
	}

	public class SlotInfo
	{
		public enum Status
		{
			EMPTY = 0,		// 空き
			APPLIED,		// 参加中
			CLOSED,			// 募集しない
		}

		public Status status = Status.EMPTY;
		public UserInfo userInfo;
	}

	/// <summary>
	/// Which of slots 1 to 3 are open to the public, and how many may still join.
	/// </summary>
	public class PublishInfo
	{
		public int slotState1;
		public int slotState2;
		public int slotState3;
		public int availableNum;
	}

	private RoomInfo.Lobby Lobby { get { return result.userLobby; } }

	public bool IsCoop4 { get { return (CoopManager.GameType)Lobby.gameType == CoopManager.GameType.Coop4; } }
	public bool IsCoop2p { get { return !IsCoop4; } }

	public bool IsRoomOwner
	{
		get { return Lobby.hostUserId == Singleton<GlobalDataManager>.I.m_Player.info.id; }
	}

	public OnlineMode OnlineMode { get { return (OnlineMode)Lobby.onlineMode; } }
	public bool IsAutoMatchingOpen { get { return Lobby.isAutoMatchingOpen; } }

	public bool IsRoomMessageKr { get { return Lobby.isOpenComment; } }
	public string RoomMessageKr { get { return Lobby.comment; } }

	public List<RoomSlotModel> SlotList
	{
		get
		{
			var slotModels = new List<RoomSlotModel>();
			var slots = Singleton<CoopManager>.I.SlotList;
			for (int i = 0; i < slots.Count; ++i)
			{
				slotModels.Add(new RoomSlotModel(slots[i]));
			}
			return slotModels;
		}
	}

	/// <summary>
	/// The owner's slot, or null while the owner's data has not arrived.
	/// </summary>
	public RoomSlotModel GetLeaderSlot()
	{
		foreach (RoomSlotModel slot in SlotList)
		{
			if (slot.Client != null && slot.Client.userId == Lobby.hostUserId)
			{
				return slot;
			}
		}
		return null;
	}

	public CoopQuestModel.MonthlyBoss GetMonthlyBossData()
	{
		return result.monthlyBoss;
	}
}
