// Stand-in for the game's server: the menus (presents, login stamps, bingo missions, friends and messages,
// share house, monster book, gallery and the options' log).
using System.Collections.Generic;
using System.Linq;
using App.Network;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Handlers
	{
		static void RegisterMenus(Server server, PlayerState state)
		{
			// the graphics options the player chose, kept for the server's statistics
			server.Handle(new GraphicOptionLogModel().URL, request =>
			{
				var send = request.Param<GraphicOptionLogSendParam>();
				state.Data["graphicOptionLog"] = JObject.FromObject(send);
				return new GraphicOptionLogModel();
			});
		}
	}
}
