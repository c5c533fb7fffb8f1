// Stand-in for the game's server: the co-op portal. Rooms are kept here, shared by all players: create,
// join by invite code, leave (the owner's role goes to the next member), kick, change the quest, change
// the unit brought, the public room list and the mutual followers' rooms, the room's data, and the quest's start.
using System.Collections.Generic;
using System.Linq;
using App.Network;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Handlers
	{
		/// <summary>A room: its quest, owner, and the players (sessions) in its four slots with the unit each brings.</summary>
		class CoopRoom
		{
			public string LobbyId;
			public string InviteCode;
			public int QuestId;
			public int GameType;
			public int FilterTag;
			public int HostUserId;
			public readonly string[] Members = new string[CoopManager.SlotNum];
			public readonly string[] Units = new string[CoopManager.SlotNum];
			/// <summary>The quest has started: the room is no longer listed or joinable.</summary>
			public bool Started;
		}

		static void RegisterCoop(Server server, PlayerState state)
		{
			var rooms = new List<CoopRoom>();
			int nextRoom = 1;

			JArray CoopQuests() { return (JArray)state.Data["coop"]["quests"]; }
			JObject FindQuest(int questId) { return (JObject)CoopQuests().FirstOrDefault(q => (int)q["questId"] == questId); }
			int UserId(string account) { return (int)state.Get(account)["user"]["id"]; }
			CoopRoom FindRoom(string lobbyId) { return rooms.Find(r => r.LobbyId == lobbyId && r.Members.Contains(state.Account)); }
			object Error(Error error) { return new { error = (int)error, errorMsg = error.ToString() }; }

			// the unit a member brings: the one chosen in the room, else the leader of their deck
			RoomModel.UserInfo UserInfo(CoopRoom room, int slot)
			{
				JObject data = state.Get(room.Members[slot]);
				var user = data["user"];
				var info = new RoomModel.UserInfo { userId = (int)user["id"], name = (string)user["name"], level = (int)user["level"], comment = (string)user["comment"] };
				int deckNo = (int)data["status"]["deckNo"];
				var units = data["decks"].First(d => (int)d["deckNo"] == deckNo)["units"];
				var unit = units.FirstOrDefault(u => (string)u["ueId"] == room.Units[slot]) ?? units.First();
				info.equipment = new RoomModel.Equipment { eid = (string)unit["ueId"], ucid = (string)unit["ucId"], uwid = (string)unit["uwId"], uaids = unit["uaIds"].ToObject<List<string>>() };
				info.card = data["cards"].First(c => (string)c["ucId"] == info.equipment.ucid).ToObject<CardModel.Param>();
				info.weapon = data["weapons"].First(w => (string)w["uwId"] == info.equipment.uwid).ToObject<WeaponModel.Param>();
				return info;
			}

			LobbyInfo.QuestInfo QuestInfo(int questId)
			{
				var q = FindQuest(questId);
				return new LobbyInfo.QuestInfo { questId = questId, name = (string)q["name"], clearRequirement = (string)q["clearRequirement"], teamBp = (int)q["teamBp"], difficulty = (int)q["difficulty"] };
			}

			object RoomReply(CoopRoom room)
			{
				var lobby = new RoomInfo.Lobby
				{
					lobbyId = room.LobbyId,
					hostUserId = room.HostUserId,
					gameType = room.GameType,
					questInfo = QuestInfo(room.QuestId),
					publishInfo = new RoomModel.PublishInfo { availableNum = room.Members.Count(m => m == null) },
				};
				for (int i = 0; i < CoopManager.SlotNum; i++)
				{
					lobby.slotInfos.Add(room.Members[i] == null
						? new RoomModel.SlotInfo()
						: new RoomModel.SlotInfo { status = RoomModel.SlotInfo.Status.APPLIED, userInfo = UserInfo(room, i) });
				}
				return new { error = 0, result = new RoomInfo { userLobby = lobby } };
			}

			// a player is in one room at a time: joining or creating leaves the one before
			void Leave(string account)
			{
				foreach (var room in rooms.Where(r => r.Members.Contains(account)).ToArray())
				{
					int slot = System.Array.IndexOf(room.Members, account);
					room.Members[slot] = null;
					room.Units[slot] = null;
					string next = room.Members.FirstOrDefault(m => m != null);
					if (next == null) rooms.Remove(room);
					else if (room.HostUserId == UserId(account)) room.HostUserId = UserId(next);
				}
			}

			server.Handle(CoopQuestModel.path, request =>
			{
				var reply = new CoopQuestModel();
				reply.result.coopLists = state.Data["coop"]["locations"].ToObject<List<CoopQuestModel.Mission>>();
				reply.result.coopQuests = CoopQuests().ToObject<List<CoopQuestModel.Quest>>();
				reply.result.isAutoMultiEnabled = (bool?)state.Data["coop"]["isAutoMultiEnabled"] ?? false;
				return reply;
			});

			server.Handle(QuestModel.URL, request =>
			{
				var q = FindQuest(request.Param<QuestModel.SendParam>().questId);
				if (q == null) return Error(App.Network.Error.ERR_COOP_SEARCH_NOT_FOUND_LOBBY);
				var reply = new QuestModel();
				reply.result = q.ToObject<QuestModel.Param>();
				reply.result.locationId = (int)q["listId"];
				reply.result.hard = (int)q["difficulty"];
				// the monsters of the quest's battle, each once, for the monster info list
				var enemies = state.Data["questBattles"][(string)q["battle"]]["stages"].SelectMany(s => s["enemies"]);
				foreach (var enemy in enemies.GroupBy(e => (string)e["monsterId"]).Select(g => g.First()))
				{
					var monster = state.Data["monsterMaster"][(string)enemy["monsterId"]];
					reply.result.monsterData.Add(new QuestModel.Param.MonsterInfo { id = (int)monster["id"], name = (string)monster["name"], level = (int)monster["level"], isBoss = (int?)enemy["boss"] == 1 });
				}
				return reply;
			});

			server.Handle(RoomModel.CreateURL, request =>
			{
				var send = request.Param<RoomModel.CreateSendParam>();
				if (FindQuest(send.questId) == null) return Error(App.Network.Error.ERR_COOP_SEARCH_NOT_FOUND_LOBBY);
				Leave(state.Account);
				int no = nextRoom++;
				var room = new CoopRoom { LobbyId = "L" + no, InviteCode = "R" + (1000 + no), QuestId = send.questId, GameType = send.gameType, FilterTag = send.filterTag, HostUserId = UserId(state.Account) };
				room.Members[0] = state.Account;
				rooms.Add(room);
				return RoomReply(room);
			});

			server.Handle(RoomModel.ApplyURL, request =>
			{
				string code = request.Param<RoomModel.ApplySendParam>().inviteCode;
				var room = rooms.Find(r => r.InviteCode == code && !r.Started);
				if (room == null) return Error(App.Network.Error.ERR_COOP_SEARCH_NOT_FOUND_LOBBY);
				if (room.Members.Contains(state.Account)) return RoomReply(room);
				int slot = System.Array.IndexOf(room.Members, null);
				if (slot < 0) return Error(App.Network.Error.ERR_COOP_APPLY_ERR_ALREADY_NO_SLOT);
				Leave(state.Account);
				room.Members[slot] = state.Account;
				return RoomReply(room);
			});

			server.Handle(RoomModel.LeaveURL, request =>
			{
				Leave(state.Account);
				return new { error = 0, result = new RoomInfo() };
			});

			server.Handle(RoomModel.URL, request =>
			{
				var room = FindRoom(request.Param<RoomModel.SendParam>().lobbyId);
				return room == null ? Error(App.Network.Error.ERR_COOP_SEARCH_NOT_FOUND_LOBBY) : RoomReply(room);
			});

			// the owner's requests: kick a member, change the quest
			server.Handle(RoomModel.KickURL, request =>
			{
				var send = request.Param<RoomModel.KickSendParam>();
				var room = FindRoom(send.lobbyId);
				if (room == null || room.HostUserId != UserId(state.Account)) return Error(App.Network.Error.ERR_COOP_SEARCH_NOT_FOUND_LOBBY);
				string member = room.Members.FirstOrDefault(m => m != null && m != state.Account && UserId(m) == send.userId);
				if (member != null) Leave(member);
				return RoomReply(room);
			});

			server.Handle(RoomModel.ChangeQuestURL, request =>
			{
				var send = request.Param<RoomModel.ChangeQuestSendParam>();
				var room = FindRoom(send.lobbyId);
				if (room == null || room.HostUserId != UserId(state.Account) || FindQuest(send.questId) == null) return Error(App.Network.Error.ERR_COOP_SEARCH_NOT_FOUND_LOBBY);
				room.QuestId = send.questId;
				return RoomReply(room);
			});

			server.Handle(CoopUpdateDeck.URL, request =>
			{
				// (the game's send-param takes its room from the client's CoopManager when made: read the fields)
				var room = FindRoom((string)request.Body["lobbyId"]);
				if (room == null) return Error(App.Network.Error.ERR_COOP_SEARCH_NOT_FOUND_LOBBY);
				room.Units[System.Array.IndexOf(room.Members, state.Account)] = (string)request.Body["ueid"];
				return new CoopUpdateDeck();
			});

			// the match starts: each member generates the room's quest; the room closes to new members
			server.Handle(QuestGenerateModel.RequestCoop.path, request =>
			{
				var room = FindRoom(request.Param<QuestGenerateModel.RequestCoop>().id);
				if (room == null) return Error(App.Network.Error.ERR_COOP_SEARCH_NOT_FOUND_LOBBY);
				room.Started = true;
				var reply = new QuestGenerateModel();
				string battleId = (string)FindQuest(room.QuestId)["battle"];
				reply.result = GenerateQuest(state, (JObject)state.Data["questBattles"][battleId], new QuestGenerateModel.RequestSendForm { qt = room.LobbyId + "-" + room.QuestId, qid = room.QuestId });
				StartPlay(state, reply.result.qt, room.QuestId, battleId);
				foreach (string member in room.Members.Where(m => m != null))
				{
					reply.result.userContinueTokens.Add(new QuestGenerateModel.UserContinueToken { userId = UserId(member), continueToken = room.LobbyId + "-" + UserId(member) });
				}
				return reply;
			});

			// rooms others may join: open, not started, with a free slot, not the player's own
			server.Handle(PublicRoomListModel.URL, request => new PublicRoomListModel { result = Lobbies(r => true) });
			// the rooms of those the player follows who follow back
			server.Handle(MutualFollowerRoomListModel.URL, request =>
			{
				var friends = state.Data["friends"];
				var lobbies = Lobbies(r => friends["follows"].Any(id => (int)id == r.HostUserId) && friends["followers"].Any(id => (int)id == r.HostUserId));
				return new MutualFollowerRoomListModel { result = { lobbies = lobbies.lobbies, friends = lobbies.friends } };
			});

			PublicRoomListModel.Param Lobbies(System.Func<CoopRoom, bool> shown)
			{
				var reply = new PublicRoomListModel();
				foreach (var room in rooms.Where(r => !r.Started && r.Members.Contains(null) && !r.Members.Contains(state.Account) && shown(r)))
				{
					var ids = room.Members.Where(m => m != null).Select(UserId).ToList();
					var guests = ids.Where(id => id != room.HostUserId).ToList();
					var quest = FindQuest(room.QuestId);
					var location = state.Data["coop"]["locations"].First(l => (int)l["locationId"] == (int)quest["listId"]);
					reply.result.lobbies.Add(new LobbyInfo
					{
						hostUserId = room.HostUserId,
						guestUserId1 = guests.Count > 0 ? guests[0] : 0,
						guestUserId2 = guests.Count > 1 ? guests[1] : 0,
						guestUserId3 = guests.Count > 2 ? guests[2] : 0,
						gameType = room.GameType,
						questInfo = QuestInfo(room.QuestId),
						locationInfo = new LobbyInfo.LocationInfo { locationId = (int)location["locationId"], name = (string)location["name"], bannerImg = (string)location["bannerImg"] ?? string.Empty },
						inviteCode = room.InviteCode,
						filterTag = room.FilterTag,
					});
					for (int i = 0; i < CoopManager.SlotNum; i++)
					{
						if (room.Members[i] == null || reply.result.friends.Any(f => f.userInfo.id == UserId(room.Members[i]))) continue;
						var member = UserInfo(room, i);
						var helper = new HelperInfo();
						helper.userInfo = state.Get(room.Members[i])["user"].ToObject<UserInfoModel.Param>();
						helper.unit = new UnitModel.Param { ueId = member.equipment.eid, ucId = member.equipment.ucid, uwId = member.equipment.uwid, Card = member.card, Weapon = member.weapon };
						reply.result.friends.Add(helper);
					}
				}
				return reply.result;
			}
		}
	}
}
