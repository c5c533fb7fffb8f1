// Stand-in for the game's server: the exchange shops. The seed's "tradeShops" (if it has any) holds each
// building's (bId) shop: its title, time, and goods, each with how many are left, the
// items it costs and the reward it puts in the present box.
using System.Collections.Generic;
using System.Linq;
using App.Network;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Handlers
	{
		static void RegisterTrade(Server server, PlayerState state)
		{
			JObject Shop(int bId, int groupId) { return ((JArray)state.Data["tradeShops"] ?? new JArray()).Cast<JObject>().FirstOrDefault(s => (int)s["bId"] == bId && (int)s["groupId"] == groupId); }

			server.Handle(TradeShopListModel.URL, request =>
			{
				var send = request.Param<TradeListSendParam>();
				var reply = new TradeShopListModel();
				var shop = Shop(send.bId, send.groupId);
				if (shop != null) reply.result = shop.ToObject<TradeShopListModel.Param>();
				return reply;
			});

			// a trade takes the items the goods cost and puts their reward in the present box
			server.Handle(TradeCompleteModel.URL, request =>
			{
				var send = request.Param<TradeCompleteSendParam>();
				var goods = Shop(send.bId, send.groupId)?["tradeShopItem"].FirstOrDefault(g => (int)g["id"] == send.id);
				var items = (JArray)state.Data["items"];
				int Held(JToken cost) { return (int?)items.FirstOrDefault(i => (int)i["iId"] == (int)cost["id"])?["num"] ?? 0; }
				var reply = new TradeCompleteModel();
				if (goods == null || (int)goods["restCount"] == 0 || goods["requirement"].Any(cost => Held(cost) < (int)cost["num"]))
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				foreach (var cost in goods["requirement"]) GiveItem(state, (int)cost["id"], -(int)cost["num"]);
				if ((int)goods["restCount"] > 0) goods["restCount"] = (int)goods["restCount"] - 1;
				AddPresent(state, (JObject)goods["reward"], (string)goods["itemTitle"]);
				reply.result.completeMsg = (string)goods["completeMsg"] ?? string.Empty;
				reply.result.items = items.ToObject<List<ItemModel.Param>>();
				reply.result.userStatus = state.Data["status"].ToObject<UserStatusModel.Param>();
				return reply;
			});
		}
	}
}
