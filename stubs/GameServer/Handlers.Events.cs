// Stand-in for the game's server: a tower location's progress and the log of the player's visits to the event list.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Handlers
	{
		static void RegisterEvents(Server server, PlayerState state)
		{
			// a tower's floors are its location's quests; the floor reached is the number cleared
			server.Handle(EventTowerModel.URL, request =>
			{
				int locationId = request.Param<EventTowerModel.SendParam>().locationId;
				var quests = AllQuests(state).Where(q => (int)q["locationId"] == locationId).Select(q => q.ToObject<QuestModel.Param>()).ToList();
				var reply = new EventTowerModel();
				reply.result.questIds = quests.Select(q => q.questId).ToList();
				reply.result.maxFloor = quests.Count;
				reply.result.currentFloor = quests.Count(q => q.IsComplete);
				return reply;
			});

			server.Handle(EventListActionLogModel.URL, request =>
			{
				Log(state, "eventListLog", request.Body);
				return new EventListActionLogModel();
			});
		}
	}
}
