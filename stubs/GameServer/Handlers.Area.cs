// Stand-in for the game's server: the area map, its locations and quests.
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
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				reply.result = area.ToObject<AreaModel.Param>();
				return reply;
			});
		}

		static JObject FindArea(PlayerState state, int areaId)
		{
			return state.Data["areas"].Cast<JObject>().FirstOrDefault(a => (int)a["areaId"] == areaId);
		}
	}
}
