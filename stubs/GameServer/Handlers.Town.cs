// Stand-in for the game's server: the town and its explorations. Building work takes the level's gold and carpenters and
// runs for the level's build time; finishing it early costs a crystal a started minute.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using App.Network;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Handlers
	{
		/// <summary>Seconds of construction one crystal skips.</summary>
		const int SecondsPerCrystal = 60;
		const string DateFormat = "yyyy-MM-dd HH:mm:ss";
		/// <summary>How long a party explores.</summary>
		const int ExploreSeconds = 3600;
		/// <summary>Seconds of work a build time ticket takes off.</summary>
		const int TicketSeconds = 300;
		/// <summary>The item that calls an exploring party back (the explore skip menu's guild ticket).</summary>
		const int GuildTicketId = 20300010;

		static void RegisterTown(Server server, PlayerState state)
		{
			server.Handle(TownModel.URL, request => TownReply(state));

			server.Handle(BuildingModel.URL, request =>
			{
				var reply = new BuildingModel();
				var master = BuildingMaster(state, (int?)request.Body?["bId"] ?? 0);
				if (master == null) reply.Error = Error.ERR_CONNECT_FAILED;
				else reply.result = master.ToObject<BuildingModel.Param>();
				return reply;
			});

			server.Handle(TownManager.URL_BUILD, request =>
			{
				var send = request.Param<TownManager.BuildingSendParam>();
				var level = Level(BuildingMaster(state, send.bId), 1);
				if (level == null || !PayForWork(state, level, send.useCarpenterNum)) return TownError(Error.ERR_CONNECT_FAILED);
				var town = (JObject)state.Data["town"];
				int ubId = (int)town["nextUbId"];
				town["nextUbId"] = ubId + 1;
				((JArray)town["userCityBuildingArr"]).Add(new JObject
				{
					["ubId"] = ubId, ["bId"] = send.bId, ["bLevel"] = 1, ["posX"] = send.posX, ["posY"] = send.posY,
					["useCarpenterNum"] = send.useCarpenterNum, ["endDate"] = WorkEnd(level)
				});
				return TownReply(state);
			});

			server.Handle(TownManager.URL_LEVELUP, request =>
			{
				var send = request.Param<TownManager.BuildingSendParam>();
				var built = BuiltBuilding(state, send.ubId);
				var level = built == null || IsWorking(built) ? null : Level(BuildingMaster(state, (int)built["bId"]), (int)built["bLevel"] + 1);
				if (level == null || !PayForWork(state, level, send.useCarpenterNum)) return TownError(Error.ERR_CONNECT_FAILED);
				built["bLevel"] = (int)level["bLevel"];
				built["useCarpenterNum"] = send.useCarpenterNum;
				built["endDate"] = WorkEnd(level);
				return TownReply(state);
			});

			server.Handle(TownManager.URL_MOVE, request => ChangeBuilding(state, request, (built, send) =>
			{
				built["posX"] = send.posX;
				built["posY"] = send.posY;
				return true;
			}));

			server.Handle(TownManager.URL_ROTATE, request => ChangeBuilding(state, request, (built, send) =>
			{
				built["direction"] = send.direction;
				return true;
			}));

			// a decoration is taken away for its level's gold, as its destroy button shows
			server.Handle(TownManager.URL_DESTROY, request => ChangeBuilding(state, request, (built, send) =>
			{
				var status = (JObject)state.Data["status"];
				int money = (int)Level(BuildingMaster(state, (int)built["bId"]), (int)built["bLevel"])["money"];
				if (IsWorking(built) || (int)status["money"] < money) return false;
				status["money"] = (int)status["money"] - money;
				built.Remove();
				return true;
			}));

			// a cancelled work gives its gold back: a new building goes, a levelling one keeps its old level
			server.Handle(TownManager.URL_CANCEL, request => ChangeBuilding(state, request, (built, send) =>
			{
				if (!IsWorking(built)) return false;
				var status = (JObject)state.Data["status"];
				status["money"] = (int)status["money"] + (int)Level(BuildingMaster(state, (int)built["bId"]), (int)built["bLevel"])["money"];
				if ((int)built["bLevel"] == 1) built.Remove();
				else built["bLevel"] = (int)built["bLevel"] - 1;
				built["endDate"] = string.Empty;
				built["useCarpenterNum"] = 0;
				return true;
			}));

			// a ticket of the player's takes time off a running work
			server.Handle(TownManager.URL_SHORTEN, request => ChangeBuilding(state, request, (built, send) =>
			{
				var ticket = ((JArray)state.Data["items"]).FirstOrDefault(i => (int)i["iId"] == TownManager.BUILD_TIME_SHORTEN_TICKET_ID);
				if (send.useTicket != 1 || !IsWorking(built) || ticket == null || (int)ticket["num"] < 1) return false;
				ticket["num"] = (int)ticket["num"] - 1;
				built["endDate"] = DateTime.ParseExact((string)built["endDate"], DateFormat, CultureInfo.InvariantCulture).AddSeconds(-TicketSeconds).ToString(DateFormat, CultureInfo.InvariantCulture);
				return true;
			}));

			// finished top-level city buildings combine: the base and its materials leave, and the building the base's
			// master unites into stands at the base's place
			server.Handle(BuildingComposeModel.path, request =>
			{
				var send = request.Param<BuildingComposeModel.RequestBuildingCompose>();
				var reply = new BuildingComposeModel();
				var town = (JObject)state.Data["town"];
				var used = send.materialIds.Prepend(send.baseId).Distinct().Select(id => BuiltBuilding(state, id)).ToList();
				var master = BuildingMaster(state, send.buildingId);
				if ((int)town["isOpenUnion"] != 1 || master?["unionBId"] == null || (int?)used[0]?["bId"] != send.buildingId || used.Count < 2 || used.Any(b => b == null || !IsComposable(state, b)))
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				int ubId = (int)town["nextUbId"];
				town["nextUbId"] = ubId + 1;
				var union = new JObject { ["ubId"] = ubId, ["bId"] = master["unionBId"], ["bLevel"] = 1, ["posX"] = used[0]["posX"], ["posY"] = used[0]["posY"], ["direction"] = (int?)used[0]["direction"] ?? 0 };
				used.ForEach(b => b.Remove());
				((JArray)town["userCityBuildingArr"]).Add(union);
				reply.result = new BuildingComposeModel.Param
				{
					materialIds = used.Select(b => (int)b["ubId"]).ToList(),
					addUserCityBuilding = new List<TownModel.BuiltBuildingInfo> { union.ToObject<TownModel.BuiltBuildingInfo>() },
					userStatus = state.Data["status"].ToObject<UserStatusModel.Param>()
				};
				return reply;
			});

			server.Handle(BuildingCompleteModel.RequestCompleteBuilding.path, request =>
			{
				var send = request.Param<BuildingCompleteModel.RequestCompleteBuilding>();
				var reply = new BuildingCompleteModel();
				var built = BuiltBuilding(state, send.ubId);
				if (built == null || string.IsNullOrEmpty((string)built["endDate"]))
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				var status = (JObject)state.Data["status"];
				double remain = (DateTime.ParseExact((string)built["endDate"], DateFormat, CultureInfo.InvariantCulture) - DateTime.Now).TotalSeconds;
				int crystal = remain > 0 ? (int)Math.Ceiling(remain / SecondsPerCrystal) : 0;
				if (crystal > 0 && (send.bUseCrystal == 0 || (int)status["crystal"] < crystal))
				{
					reply.Error = send.bUseCrystal == 0 ? Error.ERR_CONNECT_FAILED : Error.ERR_CRYSTAL_NOT_ENOUGH;
					return reply;
				}
				status["crystal"] = (int)status["crystal"] - crystal;
				built["endDate"] = string.Empty;
				built["useCarpenterNum"] = 0;
				reply.result.crystal = crystal;
				reply.result.userStatus = status.ToObject<UserStatusModel.Param>();
				reply.serverDate = DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
				return reply;
			});
		}

		static void RegisterExplore(Server server, PlayerState state)
		{
			// the castle sends the chosen cards out; they are back after the exploration time
			server.Handle(TownManager.URL_EXPLORE_START, request =>
			{
				var send = request.Param<TownManager.ExploreSendParam>();
				var reply = new UserExploreModel();
				var cards = state.Data["cards"].Select(c => (string)c["ucId"]).ToList();
				if (state.Data["exploring"] != null || send.bId != TownManager.EXPLORE_BUILDING_ID || send.ucIds.Count == 0 || !send.ucIds.All(cards.Contains))
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				var explore = new JObject
				{
					["ucId"] = send.ucIds[0], ["exploreId"] = 1,
					["endDate"] = DateTime.UtcNow.AddSeconds(ExploreSeconds).ToString(DateFormat, CultureInfo.InvariantCulture)
				};
				state.Data["exploring"] = explore;
				reply.result = explore.ToObject<UserExploreModel.Param>();
				return reply;
			});

			// the party comes back: at its time, or earlier for a crystal a started minute or for a guild ticket
			server.Handle(TownManager.URL_EXPLORE_FINISH, request =>
			{
				var send = request.Param<TownManager.ExploreSendParam>();
				var reply = new UserExploreModel();
				var explore = state.Data["exploring"] as JObject;
				var status = (JObject)state.Data["status"];
				if (explore == null)
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				double remain = (DateTime.ParseExact((string)explore["endDate"], DateFormat, CultureInfo.InvariantCulture) - DateTime.UtcNow).TotalSeconds;
				int crystal = remain > 0 && send.useGuildTicket != 1 ? (int)Math.Ceiling(remain / SecondsPerCrystal) : 0;
				var ticket = ((JArray)state.Data["items"]).FirstOrDefault(i => (int)i["iId"] == GuildTicketId);
				if (send.useGuildTicket == 1 && (ticket == null || (int)ticket["num"] < 1))
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				if (send.useCrystal < crystal || (int)status["crystal"] < crystal)
				{
					reply.Error = Error.ERR_CRYSTAL_NOT_ENOUGH;
					return reply;
				}
				if (send.useGuildTicket == 1) ticket["num"] = (int)ticket["num"] - 1;
				status["crystal"] = (int)status["crystal"] - crystal;
				state.Data.Remove("exploring");
				return reply;
			});
		}

		/// <summary>A change to one placed building; the reply is the whole town.</summary>
		static TownModel ChangeBuilding(PlayerState state, Request request, Func<JObject, TownManager.BuildingSendParam, bool> change)
		{
			var send = request.Param<TownManager.BuildingSendParam>();
			var built = BuiltBuilding(state, send.ubId);
			if (built == null || !change(built, send)) return TownError(Error.ERR_CONNECT_FAILED);
			return TownReply(state);
		}

		static TownModel TownReply(PlayerState state)
		{
			var reply = new TownModel { result = state.Data["town"].ToObject<TownModel.Param>() };
			// the shop sells the buildings of the shop's categories (the castle and such stand from the start)
			reply.result.shopBuildingArr = state.Data["buildingMaster"].ToObject<List<BuildingModel.Param>>().FindAll(b => Enum.IsDefined(typeof(BuildingModel.Category), b.category));
			reply.serverDate = DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
			return reply;
		}

		static TownModel TownError(Error error)
		{
			return new TownModel { Error = error };
		}

		static JObject BuildingMaster(PlayerState state, int bId)
		{
			return state.Data["buildingMaster"].Cast<JObject>().FirstOrDefault(b => (int)b["bId"] == bId);
		}

		static JObject Level(JObject master, int level)
		{
			return master?["cityBuildlingLevelMasterArr"].Cast<JObject>().FirstOrDefault(l => (int)l["bLevel"] == level);
		}

		static JObject BuiltBuilding(PlayerState state, int ubId)
		{
			return state.Data["town"]["userCityBuildingArr"].Cast<JObject>().FirstOrDefault(b => (int)b["ubId"] == ubId);
		}

		static bool IsWorking(JObject built)
		{
			return !string.IsNullOrEmpty((string)built["endDate"]);
		}

		/// <summary>A finished city building at its master's top level.</summary>
		static bool IsComposable(PlayerState state, JObject built)
		{
			var master = BuildingMaster(state, (int)built["bId"]);
			return !IsWorking(built) && (int)master["category"] == (int)BuildingModel.Category.CITY && Level(master, (int)built["bLevel"] + 1) == null && Level(master, 2) != null;
		}

		/// <summary>Takes the level's gold when the player has it and enough carpenters are free.</summary>
		static bool PayForWork(PlayerState state, JObject level, int carpenters)
		{
			var town = (JObject)state.Data["town"];
			var status = (JObject)state.Data["status"];
			int busy = town["userCityBuildingArr"].Cast<JObject>().Where(IsWorking).Sum(b => Math.Max(1, (int?)b["useCarpenterNum"] ?? 0));
			if ((int)status["money"] < (int)level["money"] || busy + Math.Max(1, carpenters) > (int)town["carpenterNum"]) return false;
			status["money"] = (int)status["money"] - (int)level["money"];
			return true;
		}

		/// <summary>When the level's work ends; a level with no build time stands at once.</summary>
		static string WorkEnd(JObject level)
		{
			return (int)level["buildTime"] == 0 ? string.Empty : DateTime.Now.AddSeconds((int)level["buildTime"]).ToString(DateFormat, CultureInfo.InvariantCulture);
		}
	}
}
