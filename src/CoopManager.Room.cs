using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using App.Network;

/// <summary>
/// The room the player is in and the packets exchanged with its other members through the relay.
/// A session runs from EnterRoom to StopMatch (or LeaveRoom while still in the lobby); leaving the
/// relay during a quest keeps the session so that the quest can end as a co-op quest.
/// </summary>
public partial class CoopManager
{
	public const int SlotNum = 4;

	// 確認付きパケットを再送するまでの秒数と再送の上限
	private const float ResendInterval = 1f;
	private const int ResendLimit = 10;

	// ロビーでルーム情報を取り直す間隔(秒)
	private const float RoomInfoRefreshInterval = 5f;

	// sequence_no = ClientId * SequenceClientUnit + SendNo (see Coop_Model_Base)
	private const int SequenceClientUnit = 10000000;

	/// <summary>
	/// A packet sent with a promise, kept until every member it went to has acknowledged it.
	/// </summary>
	private class PendingPacket
	{
		public Coop_Model_Base model;
		public List<string> waiting;
		public Func<Coop_Model_ACK, bool> onAck;
		public int resendCount;
	}

	private RoomModel m_Room;
	private bool m_IsCoop;
	private RoomStatus m_RoomStatus = RoomStatus.NONE;
	private readonly string m_AccessId = Guid.NewGuid().ToString("N");
	private int m_SendNo;
	private readonly List<PendingPacket> m_Pending = new List<PendingPacket>();
	private readonly HashSet<string> m_Received = new HashSet<string>();
	private readonly HashSet<string> m_Accepted = new HashSet<string>();
	private Coroutine m_RefreshRoutine;
	private bool isWaitingAccept;

	public List<SlotInfo> SlotList = CreateSlotList();
	// No co-op game until a room gives one: -1, as the requests of a solo quest mark it.
	public GameType gameType = (GameType)(-1);

	/// <summary>
	/// The generated quest of the match, set just before the quest starts.
	/// </summary>
	public QuestGenerateModel.Param QuestData;

	// 公開情報(スロット毎の公開状態、参加可能人数)
	public int[] slotPublish = new int[SlotNum];
	public int availableNum;

	/// <summary>
	/// Whether random matching is open now (from the portal's quest list).
	/// </summary>
	public bool isAutoMatchingOpen;

	/// <summary>
	/// The room's online mode when the player entered it.
	/// </summary>
	public OnlineMode LastOnlineMode = OnlineMode.None;

	// 2人協力の相方
	public int buddyPlayerSlotNo = -1;
	public ClientInfo buddyInfo;
	public UnitModel.Param buddyPlayer;

	/// <summary>
	/// Runs when the match starts, before the quest is generated.
	/// </summary>
	public event OnInvokeMatchStartHandler OnInvokeMatch;

	private static List<SlotInfo> CreateSlotList()
	{
		var slots = new List<SlotInfo>();
		for (int i = 0; i < SlotNum; ++i)
		{
			slots.Add(new SlotInfo());
		}
		return slots;
	}

	// ---- state ----

	public RoomInfo RoomInfo
	{
		get { return m_Room != null ? m_Room.result : null; }
	}

	public bool IsCoop { get { return m_IsCoop; } }

	public bool IsGTCoop4 { get { return gameType == GameType.Coop4; } }
	public bool IsGTCoop2p { get { return gameType == GameType.Coop2p; } }
	public bool IsGTSingle2p { get { return gameType == GameType.Single2p; } }

	public bool IsCoop4 { get { return IsCoop && IsGTCoop4; } }

	/// <summary>
	/// Two-player co-op, including the single-player half of a two-player quest.
	/// </summary>
	public bool IsCoop2p { get { return IsCoop && (IsGTCoop2p || IsGTSingle2p); } }

	/// <summary>
	/// Whether game events are shared with other players.
	/// </summary>
	public static bool IsSynchronize
	{
		get { return IsValid() && I.IsCoop && !I.IsSinglePlayer(); }
	}

	/// <summary>
	/// Whether the quest's result is settled for the room together (not in single 2p).
	/// </summary>
	public bool IsQuestResultSync { get { return IsCoop && !IsGTSingle2p; } }

	public bool IsInLobby() { return IsCoop && m_RoomStatus == RoomStatus.LOBBY; }
	public bool IsInGame() { return IsCoop && m_RoomStatus == RoomStatus.MATCH; }

	/// <summary>
	/// Outside co-op the player owns the game.
	/// </summary>
	public bool IsRoomOwner()
	{
		return !IsCoop || IsHostPlayer();
	}

	/// <summary>
	/// No other person plays: single 2p, or every other member has left.
	/// </summary>
	public bool IsSinglePlayer()
	{
		if (IsGTSingle2p)
		{
			return true;
		}
		foreach (SlotInfo slot in SlotList)
		{
			ClientInfo client = slot.clientInfo;
			if (client != null && client.accessId != m_AccessId && client.status != ClientStatus.LEAVE)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Members in the room's slots (those who left included, as their units stay in the quest).
	/// </summary>
	public int GetValidClientCount()
	{
		int count = 0;
		foreach (SlotInfo slot in SlotList)
		{
			if (slot.status == RoomModel.SlotInfo.Status.APPLIED && slot.clientInfo != null)
			{
				++count;
			}
		}
		return count;
	}

	/// <summary>
	/// The members by slot, null for empty slots.
	/// </summary>
	public List<ClientInfo> ClientList
	{
		get
		{
			var clients = new List<ClientInfo>();
			foreach (SlotInfo slot in SlotList)
			{
				clients.Add(slot.clientInfo);
			}
			return clients;
		}
	}

	public ClientInfo GetLocalClientInfo()
	{
		SlotInfo slot = GetMySlot();
		return slot != null ? slot.clientInfo : null;
	}

	public string GetLocalAccessId()
	{
		return m_AccessId;
	}

	public string GetRoomId()
	{
		return RoomInfo.userLobby.lobbyId;
	}

	/// <summary>
	/// Whether the player in that players slot is one of this client's units.
	/// </summary>
	public bool IsMyChara(int playerSlotNo)
	{
		SlotInfo slot = GetSlotOfPlayer(playerSlotNo);
		return slot != null && slot == GetMySlot();
	}

	/// <summary>
	/// The room slot whose member owns the unit in that players slot: the same index in four-player
	/// co-op; in two-player co-op each member's hand units (at most four) follow one another.
	/// </summary>
	private SlotInfo GetSlotOfPlayer(int playerSlotNo)
	{
		if (!IsCoop2p)
		{
			return (0 <= playerSlotNo && playerSlotNo < SlotList.Count) ? SlotList[playerSlotNo] : null;
		}
		int first = 0;
		foreach (SlotInfo slot in SlotList)
		{
			if (slot.status != RoomModel.SlotInfo.Status.APPLIED || slot.clientInfo == null)
			{
				continue;
			}
			int count = Mathf.Min(slot.clientInfo.equipments.Length, 4);
			if (playerSlotNo < first + count)
			{
				return slot;
			}
			first += count;
		}
		return null;
	}

	// ---- continues ----

	public int GetRemainContinueCount()
	{
		int max = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.maxContinueCount;
		return Mathf.Max(0, max - GetLocalClientInfo().continueCount);
	}

	public bool canCoopContinue()
	{
		return GetRemainContinueCount() > 0;
	}

	public void IncrementMyCountinueCount()
	{
		GetLocalClientInfo().continueCount++;
	}

	/// <summary>
	/// Stores each member's continue token from the server.
	/// </summary>
	public void SetTargetTokens(List<QuestGenerateModel.UserContinueToken> tokens)
	{
		foreach (QuestGenerateModel.UserContinueToken token in tokens)
		{
			SlotInfo slot = GetSlot(token.userId);
			if (slot != null)
			{
				slot.continueToken = token.continueToken;
			}
		}
	}

	/// <summary>
	/// The owner and continue token of the player to be continued.
	/// </summary>
	public bool GetTargetToken(int playerId, out int targetUserId, out string targetToken)
	{
		targetUserId = 0;
		targetToken = null;
		SlotInfo slot = GetSlotOfPlayer(playerId);
		if (slot == null || slot.clientInfo == null || string.IsNullOrEmpty(slot.continueToken))
		{
			return false;
		}
		targetUserId = slot.clientInfo.userId;
		targetToken = slot.continueToken;
		return true;
	}

	/// <summary>
	/// As GetTargetToken, for a player of another member revived by this client's action.
	/// </summary>
	public bool GetActionTargetToken(int playerId, out int targetUserId, out string targetToken)
	{
		if (IsMyChara(playerId))
		{
			targetUserId = 0;
			targetToken = null;
			return false;
		}
		return GetTargetToken(playerId, out targetUserId, out targetToken);
	}

	// ---- room ----

	/// <summary>
	/// Starts a session in the room of the server's reply and connects to its relay; onEntered
	/// gets whether the connection opened.
	/// </summary>
	public void EnterRoom(RoomModel room, Action<bool> onEntered)
	{
		m_IsCoop = true;
		m_RoomStatus = RoomStatus.LOBBY;
		LastOnlineMode = room.OnlineMode;
		ApplyRoom(room);

		Singleton<ValnetixWebSocket>.I.Connect(GetRoomId(), (bool connected) =>
		{
			if (connected)
			{
				GetLocalClientInfo().status = ClientStatus.WAIT;
				var join = new Coop_Model_RoomJoin();
				join.roomId = GetRoomId();
				SendRoomPacketBroadcast(join, false, false);
				SendRoomPacketBroadcast(new Coop_Model_RequestClientStatus(), false, false);
				m_RefreshRoutine = StartCoroutine(RefreshRoomInfoLoop());
			}
			else
			{
				ClearRoom();
			}
			if (onEntered != null)
			{
				onEntered(connected);
			}
		}, OnRelayMessage, OnRelayClosed);
	}

	/// <summary>
	/// Fetches the room's data again; onComplete gets whether it came.
	/// </summary>
	public void UpdateRoomInfo(Action<bool> onComplete)
	{
		var send = new RoomModel.SendParam();
		send.lobbyId = GetRoomId();
		Singleton<NetworkManager>.I.Request<RoomModel.SendParam, RoomModel>(RoomModel.URL, send, (RoomModel ret) =>
		{
			bool ok = ret.Error == Error.None && ret.result.userLobby != null && m_IsCoop;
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

	private IEnumerator RefreshRoomInfoLoop()
	{
		while (true)
		{
			yield return new WaitForSeconds(RoomInfoRefreshInterval);
			UpdateRoomInfo(null);
		}
	}

	public void StopRefreshRoomInfo()
	{
		if (m_RefreshRoutine != null)
		{
			StopCoroutine(m_RefreshRoutine);
			m_RefreshRoutine = null;
		}
	}

	/// <summary>
	/// Takes the room's data: game type, publish state and each slot's member. Members already known
	/// keep their connection and status.
	/// </summary>
	private void ApplyRoom(RoomModel room)
	{
		m_Room = room;
		RoomInfo.Lobby lobby = room.result.userLobby;
		gameType = (GameType)lobby.gameType;
		SetPubishInfo(lobby.publishInfo);

		int myId = Singleton<GlobalDataManager>.I.m_Player.info.id;
		var known = new Dictionary<int, ClientInfo>();
		foreach (ClientInfo member in ClientList)
		{
			if (member != null)
			{
				known[member.userId] = member;
			}
		}

		for (int i = 0; i < SlotNum; ++i)
		{
			SlotInfo slot = SlotList[i];
			RoomModel.SlotInfo data = i < lobby.slotInfos.Count ? lobby.slotInfos[i] : new RoomModel.SlotInfo();
			slot.status = data.status;
			if (data.userInfo == null)
			{
				slot.clientInfo = null;
				continue;
			}

			ClientInfo client;
			if (!known.TryGetValue(data.userInfo.userId, out client))
			{
				client = new ClientInfo();
				if (data.userInfo.userId == myId)
				{
					client.accessId = m_AccessId;
				}
			}
			SetClientData(client, data.userInfo);
			client.slotIndex = i;
			client.isOwner = client.userId == lobby.hostUserId;
			slot.clientInfo = client;
		}

		buddyInfo = null;
		buddyPlayer = null;
		if (IsGTCoop2p || IsGTSingle2p)
		{
			foreach (ClientInfo member in ClientList)
			{
				if (member != null && member.userId != myId)
				{
					buddyInfo = member;
					buddyPlayer = member.equipments.Length > 0 ? member.UnitParams[0] : null;
					break;
				}
			}
		}
		NotifyRoomChanged();
	}

	private static void SetClientData(ClientInfo client, RoomModel.UserInfo user)
	{
		client.userId = user.userId;
		client.userName = user.name;
		client.level = user.level;
		client.bpLevel = user.bpLevel;
		client.bpName = user.bpName;
		client.message = user.comment;
		client.equipment = user.equipment;
		client.card = user.card;
		client.weapon = user.weapon;
		client.equippedAccessories = user.accessories;
		client.equipments = user.equipments;
		client.cards = user.cards;
		client.weapons = user.weapons;
		client.accessories = user.accessories.ToArray();
		client.fragments = user.fragments;
		client.emblem = user.emblem;
	}

	private void ClearAllPublishInfo()
	{
		for (int i = 0; i < slotPublish.Length; ++i)
		{
			slotPublish[i] = 0;
		}
		availableNum = 0;
	}

	/// <summary>
	/// Leaves the relay, telling the others. In the lobby this ends the session; during a quest the
	/// session stays until StopMatch.
	/// </summary>
	public void LeaveRoom(Action onLeft)
	{
		StopRefreshRoomInfo();
		if (Singleton<ValnetixWebSocket>.I.IsConnected())
		{
			SendRoomPacketBroadcast(new Coop_Model_RoomLeave(), false, false);
		}
		Singleton<ValnetixWebSocket>.I.Close();
		m_Pending.Clear();

		if (m_RoomStatus == RoomStatus.MATCH)
		{
			ClientInfo me = GetLocalClientInfo();
			if (me != null)
			{
				me.status = ClientStatus.LEAVE;
			}
		}
		else
		{
			ClearRoom();
		}

		if (onLeft != null)
		{
			onLeft();
		}
	}

	/// <summary>
	/// Ends the session after a quest.
	/// </summary>
	public void StopMatch(Action onStopped)
	{
		if (Singleton<ValnetixWebSocket>.I.IsConnected())
		{
			LeaveRoom(null);
		}
		ClearRoom();
		if (onStopped != null)
		{
			onStopped();
		}
	}

	private void ClearRoom()
	{
		StopRefreshRoomInfo();
		m_IsCoop = false;
		m_RoomStatus = RoomStatus.NONE;
		m_Room = null;
		SlotList = CreateSlotList();
		buddyInfo = null;
		buddyPlayer = null;
		buddyPlayerSlotNo = -1;
		isWaitingAccept = false;
		m_Accepted.Clear();
		m_Pending.Clear();
		m_Received.Clear();
		ClearAllPublishInfo();
		NotifyRoomChanged();
	}

	/// <summary>
	/// Closes the co-op line dialogs (continue, waiting for a continue, retire).
	/// </summary>
	public void CloseCoopDialogs()
	{
		CommonUI ui = Singleton<UIManager>.I.CommonUI;
		CloseLineDialog(ref ui.CoopContinueDialog);
		CloseLineDialog(ref ui.WaitForContinueDialog);
		CloseLineDialog(ref ui.CoopRetireDialog);
	}

	private static void CloseLineDialog(ref UI_CoopContinueDialog dialog)
	{
		if (dialog != null)
		{
			Destroy(dialog.gameObject);
			dialog = null;
		}
	}

	// ---- match ----

	/// <summary>
	/// The match starts: the quest is generated for this member and the game scene opens.
	/// </summary>
	private void InvokeMatch()
	{
		isWaitingAccept = false;
		m_Accepted.Clear();
		StopRefreshRoomInfo();
		m_RoomStatus = RoomStatus.MATCH;
		GetLocalClientInfo().status = ClientStatus.START;
		if (OnInvokeMatch != null)
		{
			OnInvokeMatch();
		}

		var request = new QuestGenerateModel.RequestCoop();
		request.id = GetRoomId();
		request.gameType = (int)gameType;
		Singleton<NetworkManager>.I.Request<QuestGenerateModel.RequestCoop, QuestGenerateModel>(QuestGenerateModel.RequestCoop.path, request, (QuestGenerateModel ret) =>
		{
			if (ret.Error != Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, (Dialog.Result r) =>
				{
					StopMatch(() => SceneManager.ChangeOutGame(OutGameManager.Scene.Portal));
				});
				return;
			}
			QuestData = ret.result;
			SetTargetTokens(QuestData.userContinueTokens);
			StartInGame();
		});
	}

	/// <summary>
	/// Whether every other member still in the room has accepted the owner's confirm.
	/// </summary>
	private bool IsAllAccepted()
	{
		foreach (string accessId in GetOtherAccessIds())
		{
			if (!m_Accepted.Contains(accessId))
			{
				return false;
			}
		}
		return true;
	}

	// ---- 2p character change ----

	/// <summary>
	/// Tells the partner that this client now plays the unit in that players slot; with swap the
	/// unit played until now was sent back.
	/// </summary>
	public void OnCoopCharacterChange(int playerSlotNo, bool swap = true)
	{
		var packet = new Coop_Model_CharacterChange();
		packet.slot = playerSlotNo;
		packet.swap = swap;
		SendInGamePacketBroadcast(packet, true, null);
	}

	/// <summary>
	/// The partner's change: their new unit takes the place of the one shown until now.
	/// </summary>
	private void OnPartnerCharacterChange(Coop_Model_CharacterChange packet)
	{
		Player[] players = Singleton<InGameManager>.I.players;
		Player before = buddyPlayerSlotNo >= 0 ? players[buddyPlayerSlotNo] : null;
		Player after = players[packet.slot];
		if (after == null)
		{
			return;
		}
		if (before != null && before != after)
		{
			after.transform.position = before.transform.position;
			after.transform.rotation = before.transform.rotation;
			if (packet.swap)
			{
				before.gameObject.SetActive(false);
			}
		}
		after.gameObject.SetActive(true);
		buddyPlayerSlotNo = packet.slot;
	}

	// ---- sending ----

	public int SendRoomPacketBroadcast(Coop_Model_Base packet, bool promise, bool loopback)
	{
		int no = Send(packet, packet.GetType(), null, promise, null);
		if (loopback)
		{
			Dispatch(packet);
		}
		return no;
	}

	public int SendRoomPacketTo(string accessId, Coop_Model_Base packet, bool promise)
	{
		return Send(packet, packet.GetType(), accessId, promise, null);
	}

	/// <summary>
	/// Sends a stage object's event to everyone; with promise onAck runs as acknowledgements come,
	/// until it returns true or all have come.
	/// </summary>
	public int SendInGameEventPacketBroadcast<T>(T model, bool promise = false, Func<Coop_Model_ACK, bool> onAck = null) where T : Coop_Model_Base
	{
		return Send(model, model.GetType(), null, promise, onAck);
	}

	/// <summary>
	/// Passes an event on to everyone, written as type.
	/// </summary>
	public int SendInGameEventPacketBroadcast(Coop_Model_Base model, Type type)
	{
		return Send(model, type, null, false, null);
	}

	public int SendInGameEventPacketToHost<T>(T model, bool promise) where T : Coop_Model_Base
	{
		return Send(model, model.GetType(), GetHostAccessId(), promise, null);
	}

	/// <summary>
	/// Sends a stage object's event to the client that owns the object: a member's character to that
	/// member, a monster to the room owner.
	/// </summary>
	public int SendInGameEventPacketToOwner<T>(StageObject owned, T model, bool promise) where T : Coop_Model_Base
	{
		Player player = owned as Player;
		ClientInfo client = player != null ? SlotList[player.PlayerSlotNo].clientInfo : null;
		return Send(model, model.GetType(), client != null ? client.accessId : GetHostAccessId(), promise, null);
	}

	public int SendInGamePacketBroadcast(Coop_Model_Base model, bool promise, Func<Coop_Model_ACK, bool> onAck)
	{
		return Send(model, model.GetType(), null, promise, onAck);
	}

	private string GetHostAccessId()
	{
		foreach (ClientInfo client in ClientList)
		{
			if (client != null && client.isOwner)
			{
				return client.accessId;
			}
		}
		return null;
	}

	/// <summary>
	/// The relay ids of the other members still in the room.
	/// </summary>
	private List<string> GetOtherAccessIds()
	{
		var ids = new List<string>();
		foreach (ClientInfo client in ClientList)
		{
			if (client != null && !string.IsNullOrEmpty(client.accessId) && client.accessId != m_AccessId && client.status != ClientStatus.LEAVE)
			{
				ids.Add(client.accessId);
			}
		}
		return ids;
	}

	private int MyClientId
	{
		get
		{
			ClientInfo me = GetLocalClientInfo();
			return me != null ? me.slotIndex + 1 : 0;
		}
	}

	/// <summary>
	/// Stamps the packet with this client's id and the next number and sends it, written as type, to
	/// one member (toAccessId) or to all (null).
	/// </summary>
	private int Send(Coop_Model_Base model, Type type, string toAccessId, bool promise, Func<Coop_Model_ACK, bool> onAck)
	{
		m_SendNo = (m_SendNo + 1) % SequenceClientUnit;
		model.from_user_id = m_AccessId;
		model.to_user_id = toAccessId;
		model.sequence_no = MyClientId * SequenceClientUnit + m_SendNo;
		model.p = promise;
		model.IsResent = false;
		model.lastTime = Time.time;
		Singleton<ValnetixWebSocket>.I.Send(model.Serialize(type));

		if (promise)
		{
			var pending = new PendingPacket();
			pending.model = model;
			pending.onAck = onAck;
			pending.waiting = toAccessId != null ? new List<string> { toAccessId } : GetOtherAccessIds();
			m_Pending.Add(pending);
		}
		return model.sequence_no;
	}

	private void SendAck(Coop_Model_Base model, bool positive)
	{
		var ack = new Coop_Model_ACK();
		ack.packet_type = PACKET_TYPE.ACK;
		ack.ack = model.sequence_no;
		ack.positive = positive;
		Send(ack, typeof(Coop_Model_ACK), model.from_user_id, false, null);
	}

	/// <summary>
	/// Starts the match once everyone has accepted the owner's confirm, and sends promised packets
	/// again until they are acknowledged; one sent to nobody completes at once.
	/// </summary>
	private void Update()
	{
		if (isWaitingAccept && IsAllAccepted())
		{
			SendRoomPacketBroadcast(new Coop_Model_MatchStart(), true, false);
			InvokeMatch();
		}

		foreach (PendingPacket pending in m_Pending.ToArray())
		{
			if (pending.waiting.Count == 0)
			{
				CompletePending(pending, null);
				continue;
			}
			if (Time.time - pending.model.lastTime < ResendInterval)
			{
				continue;
			}
			if (++pending.resendCount > ResendLimit)
			{
				m_Pending.Remove(pending);
				continue;
			}
			pending.model.IsResent = true;
			pending.model.lastTime = Time.time;
			Singleton<ValnetixWebSocket>.I.Send(pending.model.Serialize(pending.model.GetType()));
		}
	}

	private void OnAck(Coop_Model_ACK ack)
	{
		foreach (PendingPacket pending in m_Pending.ToArray())
		{
			if (pending.model.sequence_no != ack.ack || !pending.waiting.Remove(ack.from_user_id))
			{
				continue;
			}
			bool done = pending.onAck != null && pending.onAck(ack);
			if (done || pending.waiting.Count == 0)
			{
				m_Pending.Remove(pending);
			}
		}
	}

	private void CompletePending(PendingPacket pending, Coop_Model_ACK ack)
	{
		m_Pending.Remove(pending);
		if (pending.onAck != null)
		{
			if (ack == null)
			{
				ack = new Coop_Model_ACK();
				ack.packet_type = PACKET_TYPE.ACK;
				ack.ack = pending.model.sequence_no;
				ack.positive = true;
			}
			pending.onAck(ack);
		}
	}

	// ---- receiving ----

	private static Dictionary<int, Type> s_PacketTypes;

	/// <summary>
	/// The packet class of each packet type, from the type each class's constructor sets.
	/// </summary>
	private static Type GetPacketClass(int c)
	{
		if (s_PacketTypes == null)
		{
			s_PacketTypes = new Dictionary<int, Type>();
			s_PacketTypes[(int)PACKET_TYPE.ACK] = typeof(Coop_Model_ACK);
			foreach (Type type in typeof(CoopManager).Assembly.GetTypes())
			{
				if (type.IsAbstract || !typeof(Coop_Model_Base).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
				{
					continue;
				}
				var packet = (Coop_Model_Base)Activator.CreateInstance(type);
				if (packet.packet_type != PACKET_TYPE.NONE && !s_PacketTypes.ContainsKey(packet.c))
				{
					s_PacketTypes[packet.c] = type;
				}
			}
		}
		Type found;
		return s_PacketTypes.TryGetValue(c, out found) ? found : typeof(Coop_Model_Base);
	}

	private static Coop_Model_Base Decode(string json)
	{
		JObject packetJson = JObject.Parse(json);
		JToken c = packetJson["c"];
		Type type = GetPacketClass(c != null ? (int)c : 0);
		return (Coop_Model_Base)packetJson.ToObject(type, Newtonsoft.Json.JsonSerializer.Create(JSONSerializer.Settings));
	}

	private void OnRelayMessage(string json)
	{
		Coop_Model_Base model = Decode(json);
		// A blank to_user_id is addressed to the relay itself (suspend, resume).
		if (!string.IsNullOrEmpty(model.to_user_id) && model.to_user_id != m_AccessId)
		{
			return;
		}
		if (model.packet_type == PACKET_TYPE.ACK)
		{
			OnAck((Coop_Model_ACK)model);
			return;
		}

		// A packet sent again after its ACK was lost is acknowledged again but not handled twice.
		bool handled = true;
		if (m_Received.Add(model.from_user_id + "/" + model.sequence_no))
		{
			handled = Dispatch(model);
		}
		if (model.p)
		{
			SendAck(model, handled);
		}
	}

	private void OnRelayClosed()
	{
		Debug.Log("CoopManager: the relay closed the connection");
		StopRefreshRoomInfo();
		if (m_RoomStatus != RoomStatus.MATCH)
		{
			ClearRoom();
		}
	}

	/// <summary>
	/// Room and match packets are the manager's own; the others go to the stage object they name.
	/// </summary>
	private bool Dispatch(Coop_Model_Base model)
	{
		SlotInfo sender = (model.ClientId >= 1 && model.ClientId <= SlotNum) ? SlotList[model.ClientId - 1] : null;
		if (sender != null && sender.clientInfo != null && model.from_user_id != m_AccessId)
		{
			sender.clientInfo.accessId = model.from_user_id;
		}
		ClientInfo client = sender != null ? sender.clientInfo : null;

		switch (model.packet_type)
		{
		case PACKET_TYPE.ROOM_JOIN:
			// A new member: fetch their data (their relay id is known once their slot is) and tell
			// them this client's state.
			UpdateRoomInfo((bool ok) =>
			{
				SlotInfo joined = (model.ClientId >= 1 && model.ClientId <= SlotNum) ? SlotList[model.ClientId - 1] : null;
				if (ok && joined != null && joined.clientInfo != null)
				{
					joined.clientInfo.accessId = model.from_user_id;
				}
			});
			SendLocalClientStatus(model.from_user_id);
			SendLocalClientEditStatus(model.from_user_id);
			return true;

		case PACKET_TYPE.REQUEST_CLIENT_STATE:
			SendLocalClientStatus(model.from_user_id);
			SendLocalClientEditStatus(model.from_user_id);
			return true;

		case PACKET_TYPE.CLIENT_STATE:
			if (client != null)
			{
				client.status = (ClientStatus)((Coop_Model_ClientStatus)model).status;
			}
			return true;

		case PACKET_TYPE.CLIENT_EDIT_STATUS:
			if (client != null)
			{
				client.editStatus = (Coop_Model_ClientEditStatus.StatusType)((Coop_Model_ClientEditStatus)model).status;
			}
			return true;

		case PACKET_TYPE.ROOM_LEAVE:
			if (client != null)
			{
				client.status = ClientStatus.LEAVE;
				HandOnHost(client);
			}
			if (m_RoomStatus == RoomStatus.LOBBY)
			{
				UpdateRoomInfo(null);
			}
			return true;

		case PACKET_TYPE.ROOM_KICK:
			LeaveRoom(null);
			return true;

		case PACKET_TYPE.MATCH_START_CONFIRM:
			GetLocalClientInfo().status = ClientStatus.READY;
			SendRoomPacketTo(model.from_user_id, new Coop_Model_MatchAccept(), true);
			return true;

		case PACKET_TYPE.MATCH_START_ACCEPT:
			if (isWaitingAccept)
			{
				m_Accepted.Add(model.from_user_id);
			}
			return true;

		case PACKET_TYPE.MATCH_START:
			if (m_RoomStatus == RoomStatus.LOBBY)
			{
				InvokeMatch();
			}
			return true;

		case PACKET_TYPE.RENSEN_OK:
			if (sender != null)
			{
				sender.rensenOk = true;
			}
			return true;
		}

		// The rest belong to the quest being played.
		if (m_RoomStatus != RoomStatus.MATCH || !Singleton<InGameManager>.IsValid() || !Singleton<StageManager>.IsValid())
		{
			return false;
		}
		switch (model.packet_type)
		{
		case PACKET_TYPE.CHARACTER_CHANGE:
			OnPartnerCharacterChange((Coop_Model_CharacterChange)model);
			return true;

		case PACKET_TYPE.PLAYER_AUTO_SUPPORT:
			return Singleton<InGameManager>.I.AutoSupportPacketProcess(model);

		case PACKET_TYPE.STAMP_INGAME:
			// players stand in their room slots, and the sender's client id is its slot plus one
			Singleton<StampManager>.I.ShowStampPlayer(((Coop_Model_Integer)model).itv, Singleton<InGameManager>.I.players[model.ClientId - 1], false);
			return true;
		}
		StageObject target = Singleton<StageManager>.I.GetStageObject(model.dest_object_id);
		return target != null && target.HandleCoopEvent(model);
	}
}

/// <summary>
/// A two-player member now plays the unit in players slot `slot`; swap: the unit played until now
/// was sent back.
/// </summary>
[Serializable]
public class Coop_Model_CharacterChange : Coop_Model_Base
{
	public int slot;
	public bool swap;

	public Coop_Model_CharacterChange()
	{
		packet_type = PACKET_TYPE.CHARACTER_CHANGE;
		dest_object_id = (int)DEST_OBJECT_ID.COOP_MANAGER_ID;
	}
}
