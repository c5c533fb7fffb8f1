// Stand-in for the game's server: the area map, its locations and quests, and the running event's.
using System.Collections.Generic;
using System.Linq;
using App.Network;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Handlers
	{
		static void RegisterArea(Server server, PlayerState state)
		{
			server.Handle(AreaModel.URL, request =>
			{
				var reply = new AreaModel();
				var area = FindArea(state, (int?)request.Body?["areaId"] ?? 1);
				if (area == null)
				{
					reply.Error = Error.ERR_QUEST_NOT_OPEN;
					return reply;
				}
				reply.result = area.ToObject<AreaModel.Param>();
				reply.result.questList.quests.RemoveAll(q => !Appeared(state, q.appear));
				return reply;
			});

			server.Handle(LocationModel.URL, request =>
			{
				var reply = new LocationModel();
				int locationId = (int?)request.Body?["locationId"] ?? 0;
				var location = AllLocations(state).FirstOrDefault(l => (int)l["locationId"] == locationId);
				if (location == null) reply.Error = Error.ERR_QUEST_NOT_OPEN;
				else reply.result = location.ToObject<LocationModel.Param>();
				return reply;
			});

			// after a quest: whether the next quest (maybe in the next block of the area) may be played
			server.Handle(GoNextBlockModel.URL, request =>
			{
				var send = request.Param<GoNextBlockSendParam>();
				var reply = new GoNextBlockModel();
				reply.result.goNextable = FindOpenQuest(state, send.qid) != null;
				if (reply.result.goNextable) state.Data["nextQuestId"] = send.qid;
				return reply;
			});

			// before a quest: the quest to play (the next one found after a quest, else the location's first
			// one not yet cleared) and the helpers
			server.Handle(QuestListModel.URL, request =>
			{
				var send = request.Param<QuestListSendParam>();
				var reply = new QuestListModel();
				var location = AllLocations(state).FirstOrDefault(l => (string)l["code"] == send.questCode);
				if (location == null)
				{
					reply.Error = Error.ERR_QUEST_NOT_OPEN;
					return reply;
				}
				var quests = AllQuests(state).Where(q => (int)q["locationId"] == (int)location["locationId"] && Appeared(state, (int?)q["appear"] ?? 0)).ToList();
				var quest = state.Data["nextQuestId"] != null ? FindOpenQuest(state, (int)state.Data["nextQuestId"])
					: quests.FirstOrDefault(q => (int)q["questStatus"] != (int)QuestModel.Param.Status.ClearedComplete) ?? quests.LastOrDefault();
				state.Data.Remove("nextQuestId");
				if (quest != null) reply.findData.quest = quest.ToObject<QuestModel.Param>();
				reply.findData.friend = state.Data["helpers"].ToObject<List<UnitModel.UnitModelParam>>();
				return reply;
			});
		}

		/// <summary>The quest asked for, when the player may play it: it has appeared and its location is open.</summary>
		static JObject FindOpenQuest(PlayerState state, int questId)
		{
			var quest = AllQuests(state).FirstOrDefault(q => (int)q["questId"] == questId);
			if (quest == null || !Appeared(state, (int?)quest["appear"] ?? 0)) return null;
			var location = AllLocations(state).First(l => (int)l["locationId"] == (int)quest["locationId"]);
			return (bool?)location["isLock"] == true ? null : quest;
		}

		/// <summary>Whether a quest shows: it has no quest whose clear makes it appear, or that quest is cleared.</summary>
		static bool Appeared(PlayerState state, int appear)
		{
			return appear == 0 || AllQuests(state).Any(q => (int)q["questId"] == appear && (int)q["questStatus"] >= (int)QuestModel.Param.Status.ClearedHalfway);
		}

		static IEnumerable<JObject> AllLocations(PlayerState state)
		{
			return state.Data["areas"].SelectMany(a => a["questList"]["locations"]).Concat(state.Data["event"]["events"]).Cast<JObject>();
		}

		static IEnumerable<JObject> AllQuests(PlayerState state)
		{
			return state.Data["areas"].SelectMany(a => a["questList"]["quests"]).Concat(state.Data["event"]["quests"]).Cast<JObject>();
		}

		static JObject FindArea(PlayerState state, int areaId)
		{
			return state.Data["areas"].Cast<JObject>().FirstOrDefault(a => (int)a["areaId"] == areaId);
		}
	}
}
