// Stand-in for the game's server: the infinite dungeon. Its top tells the floor the player is at, that floor's
// quest and each floor's rewards; the generate request builds the battle of that floor in infinite mode (game
// type 5, the floor on each stage); the quest's complete (Handlers.Quest.cs) gives the floor's reward and raises the floor.
using System.Linq;
using App.Network;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Handlers
	{
		static void RegisterDungeon(Server server, PlayerState state)
		{
			server.Handle(InfiniteTopModel.URL, request =>
			{
				var reply = new InfiniteTopModel();
				var dungeon = (JObject)state.Data["dungeon"];
				if ((int?)request.Body?["locationId"] != (int)dungeon["location"]["locationId"])
				{
					reply.Error = Error.ERR_QUEST_NOT_OPEN;
					return reply;
				}
				int reached = (int)dungeon["floor"];
				reply.result.location = dungeon["location"].ToObject<LocationModel.Param>();
				reply.result.quest = FloorQuest(dungeon)?.ToObject<QuestModel.Param>();
				reply.result.rewardStatus.currentFloor = reached + "F";
				foreach (JObject floorSeed in (JArray)dungeon["floors"])
				{
					// the floor the player is at is marked; the rewards of the floors below it were received (given by their clears)
					var floor = new InfiniteTopModel.InfiniteFloorRewardInfo { floor = (int)floorSeed["floor"], current = (int)floorSeed["floor"] == reached ? 1 : 0 };
					foreach (JObject itemSeed in (JArray)floorSeed["items"])
					{
						var item = itemSeed.ToObject<InfiniteTopModel.InfiniteFloorRewardItemInfo>();
						if (item.type == UI_PresentIcon.IconInfo.Type.Item) item.texturePath = ItemModel.GetImagePath(item.id);
						floor.items.Add(item);
					}
					reply.result.rewardStatus.floorRewards.Add(floor);
				}
				return reply;
			});

			server.Handle(InfiniteQuestGenerateModel.Addres, request =>
			{
				var send = request.Param<QuestGenerateModel.RequestSendForm>();
				var reply = new InfiniteQuestGenerateModel();
				var dungeon = (JObject)state.Data["dungeon"];
				var quest = FloorQuest(dungeon);
				if (quest == null || (int)quest["questId"] != send.qid)
				{
					reply.Error = Error.ERR_QUEST_NOT_OPEN;
					return reply;
				}
				string battle = (string)quest["battle"];
				reply.result = GenerateQuest(state, (JObject)state.Data["questBattles"][battle], send);
				reply.result.questGameType = (int)quest["questGameType"];
				foreach (var stage in reply.result.stageDatas) stage.dFloor = new QuestGenerateModel.Stage.Floor { txt = (string)quest["name"] };
				StartPlay(state, send.qt, send.qid, battle);
				state.Data["playing"]["floor"] = dungeon["floor"];
				return reply;
			});
		}

		/// <summary>A floor's clear gives the floor's reward (its crystals at once, its items in the present box) and takes the player a floor up.</summary>
		static void ClearFloor(PlayerState state, int cleared, QuestCompleteModel.Param result)
		{
			var dungeon = (JObject)state.Data["dungeon"];
			var status = (JObject)state.Data["status"];
			foreach (JObject item in dungeon["floors"].First(f => (int)f["floor"] == cleared)["items"])
			{
				if ((string)item["type"] == "Crystal") status["crystal"] = (int)status["crystal"] + (int)item["num"];
				else AddPresent(state, new JObject { ["type"] = (int)PresentModel.Param.TypeIndex.Item, ["val"] = (string)item["id"], ["name"] = state.Data["items"].FirstOrDefault(i => (int)i["iId"] == (int)item["id"])?["name"], ["num"] = item["num"] }, dungeon["location"]["name"] + " " + cleared + "F");
			}
			dungeon["floor"] = cleared + 1;
			result.userStatus.after = status.ToObject<UserStatusModel.Param>();
		}

		/// <summary>The quest of the floor the player is at in the dungeon; null once no floor is left.</summary>
		static JObject FloorQuest(JObject dungeon)
		{
			return dungeon["floors"].FirstOrDefault(f => (int)f["floor"] == (int)dungeon["floor"]) as JObject;
		}
	}
}
