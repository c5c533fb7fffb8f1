using System;
using App.Network;

/// <summary>
/// The portal's room requests: create a room or join one by its invite code (then enter it), leave it,
/// and the owner's kick and quest change; a member changes the unit they bring.
/// </summary>
public partial class CoopManager
{
	/// <summary>
	/// Runs when the room's data changes (entered, fetched again, the owner changed) and when the
	/// player is no longer in a room.
	/// </summary>
	public event Action OnRoomChanged;

	public RoomModel Room { get { return m_Room; } }

	private void NotifyRoomChanged()
	{
		if (OnRoomChanged != null)
		{
			OnRoomChanged();
		}
	}

	/// <summary>
	/// Opens a four-player room for the quest, with this player as its owner.
	/// </summary>
	public void CreateRoom(int questId, Action<Error> onComplete)
	{
		var send = new RoomModel.CreateSendParam();
		send.questId = questId;
		send.gameType = (int)GameType.Coop4;
		RequestEnterRoom(RoomModel.CreateURL, send, onComplete);
	}

	public void JoinRoom(string inviteCode, Action<Error> onComplete)
	{
		var send = new RoomModel.ApplySendParam();
		send.inviteCode = inviteCode;
		RequestEnterRoom(RoomModel.ApplyURL, send, onComplete);
	}

	/// <summary>
	/// Joins the room of the invite code (a number typed in, a mutual follower's room): onJoined runs and
	/// the co-op portal shows the room; a code of no open room is told in the common dialog.
	/// </summary>
	public void JoinRoomToPortal(string inviteCode, Action onJoined)
	{
		JoinRoom(inviteCode, (Error error) =>
		{
			if (error != Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, error, null);
				return;
			}
			Util.SafeInvoke(onJoined);
			Singleton<OutGameManager>.I.ChangeScene(OutGameManager.Scene.Portal, true);
		});
	}

	private void RequestEnterRoom<T>(string url, T send, Action<Error> onComplete)
	{
		Singleton<NetworkManager>.I.Request<T, RoomModel>(url, send, (RoomModel ret) =>
		{
			if (ret.Error != Error.None)
			{
				onComplete(ret.Error);
				return;
			}
			EnterRoom(ret, (bool connected) => onComplete(connected ? Error.None : Error.ERR_CONNECT_FAILED));
		});
	}

	/// <summary>
	/// Leaves the room: the server takes the player out (the owner's role goes to the next member),
	/// then the others are told through the relay.
	/// </summary>
	public void ExitRoom(Action onLeft)
	{
		var send = new RoomModel.SendParam();
		send.lobbyId = GetRoomId();
		Singleton<NetworkManager>.I.Request<RoomModel.SendParam, RoomModel>(RoomModel.LeaveURL, send, (RoomModel ret) => LeaveRoom(onLeft));
	}

	/// <summary>
	/// The owner sends a member out: the server takes them out of the room, then they are told.
	/// </summary>
	public void KickMember(int userId, Action<bool> onComplete)
	{
		SlotInfo slot = GetSlot(userId);
		string accessId = slot != null ? slot.clientInfo.accessId : null;
		var send = new RoomModel.KickSendParam();
		send.lobbyId = GetRoomId();
		send.userId = userId;
		Singleton<NetworkManager>.I.Request<RoomModel.KickSendParam, RoomModel>(RoomModel.KickURL, send, (RoomModel ret) =>
		{
			bool ok = ret.Error == Error.None && m_IsCoop;
			if (ok)
			{
				if (!string.IsNullOrEmpty(accessId))
				{
					SendRoomPacketTo(accessId, new Coop_Model_RoomKick(), false);
				}
				ApplyRoom(ret);
			}
			if (onComplete != null)
			{
				onComplete(ok);
			}
		});
	}

	/// <summary>
	/// The owner changes the room's quest; the others see it when they next fetch the room's data.
	/// </summary>
	public void ChangeQuest(int questId, Action<bool> onComplete)
	{
		var send = new RoomModel.ChangeQuestSendParam();
		send.lobbyId = GetRoomId();
		send.questId = questId;
		Singleton<NetworkManager>.I.Request<RoomModel.ChangeQuestSendParam, RoomModel>(RoomModel.ChangeQuestURL, send, (RoomModel ret) =>
		{
			bool ok = ret.Error == Error.None && m_IsCoop;
			if (ok)
			{
				ApplyRoom(ret);
			}
			if (onComplete != null)
			{
				onComplete(ok);
			}
		});
	}

	/// <summary>
	/// The unit this member brings to the quest.
	/// </summary>
	public void UpdateDeck(UnitModel.Param unit, Action<bool> onComplete)
	{
		var send = new CoopUpdateDeckSendParam();
		send.SetUeid(unit);
		Singleton<NetworkManager>.I.Request<CoopUpdateDeckSendParam, CoopUpdateDeck>(CoopUpdateDeck.URL, send, (CoopUpdateDeck ret) =>
		{
			if (ret.Error != Error.None)
			{
				if (onComplete != null)
				{
					onComplete(false);
				}
				return;
			}
			UpdateRoomInfo(onComplete);
		});
	}

	/// <summary>
	/// When the owner leaves, the next member still there (by slot) becomes the owner, as the server
	/// decides it; every member works it out alike.
	/// </summary>
	private void HandOnHost(ClientInfo leaver)
	{
		if (leaver == null || RoomInfo == null || RoomInfo.userLobby.hostUserId != leaver.userId)
		{
			return;
		}
		foreach (ClientInfo client in ClientList)
		{
			if (client != null && client != leaver && client.status != ClientStatus.LEAVE)
			{
				RoomInfo.userLobby.hostUserId = client.userId;
				break;
			}
		}
		foreach (ClientInfo client in ClientList)
		{
			if (client != null)
			{
				client.isOwner = client.userId == RoomInfo.userLobby.hostUserId;
			}
		}
		// Mid-quest the new owner's copies of the monsters become the originals (StageManager.SpawnEnemy).
		if (IsHostPlayer() && Singleton<CharacterManager>.IsValid())
		{
			Singleton<CharacterManager>.I.GetEnemies(false).ForEach(enemy => enemy.CoopMode = StageObject.CoopModeType.ORIGINAL);
		}
		NotifyRoomChanged();
	}
}
