// Stand-in for the game's server: the share house of an event area (its money and visitors, the
// invites that call visitors, and the renovation items that change the room).
using System;
using System.Linq;
using App.Network;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Handlers
	{
		/// <summary>Seconds before an invite can be used again.</summary>
		const int InviteWaitSeconds = 60 * 60;

		static void RegisterShareHouse(Server server, PlayerState state)
		{
			JObject House() { return (JObject)state.Data["shareHouse"]; }
			Func<int> now = () => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

			server.Handle(ShareHouseStatusModel.URL, request =>
			{
				var reply = new ShareHouseStatusModel();
				reply.result = House()["status"].ToObject<ShareHouseStatusModel.Param>();
				reply.result.areaId = request.Param<ShareHouseStatusModel.SendParam>().areaId;
				return reply;
			});

			server.Handle(ShareHouseInviteInfoModel.URL, request =>
			{
				var reply = new ShareHouseInviteInfoModel();
				reply.result.people = House()["people"].ToObject<ShareHouseInviteInfoModel.People>();
				reply.result.people.enablePremiumInvite = House()["people"]["items"].Any(p => !(bool)p["have"]);
				reply.result.renovation = House()["renovation"].ToObject<ShareHouseInviteInfoModel.Renovation>();
				return reply;
			});

			// a random (0) or premium (1) invite calls a visitor for the house money; a free one (2)
			// calls a visitor who came before
			server.Handle(ShareHouseInviteModel.URL, request =>
			{
				var send = request.Param<ShareHouseInviteModel.SendParam>();
				var status = (JObject)House()["status"];
				var people = (JObject)House()["people"];
				var items = people["items"];
				var reply = new ShareHouseInviteModel();
				string waitKey = send.type == 1 ? "premiumInviteAvailableAt" : "inviteAvailableAt";
				int cost = send.type == 2 ? 0 : (int)people[send.type == 1 ? "invitePremiumNeedMoney" : "inviteNeedMoney"];
				var visitor = send.type == 2 ? items.FirstOrDefault(p => (int)p["id"] == send.peopleId && (bool)p["have"])
					: send.type == 1 ? items.FirstOrDefault(p => !(bool)p["have"])
					: items.OrderBy(p => ((int)p["id"] * 7 + (int)status["eventPeople"]) % 5).FirstOrDefault();
				if (visitor == null || send.useMoney != cost || (int)status["eventMoney"] < cost || (send.type != 2 && (int)people[waitKey] > now()))
				{
					reply.Error = Error.ERR_CRYSTAL_NOT_ENOUGH;
					return reply;
				}
				status["eventMoney"] = (int)status["eventMoney"] - cost;
				if (send.type != 2) people[waitKey] = now() + InviteWaitSeconds;
				reply.result.name = (string)visitor["card"]["name"];
				reply.result.isNew = !(bool)visitor["have"];
				reply.result.nowPeople = (int)status["eventPeople"];
				reply.result.addPeople = send.type == 2 ? 0 : (int)visitor["rarity"];
				reply.result.sceneName = "invite_" + (int)visitor["id"];
				reply.result.modelPosition.modelId = (int)visitor["id"];
				reply.result.modelPosition.modelName = "Area/ShareHouse/Chara/chara_" + (int)visitor["id"];
				visitor["have"] = true;
				status["eventPeople"] = reply.result.nowPeople + reply.result.addPeople;
				return reply;
			});

			server.Handle(ShareHouseInviteBoostModel.URL, request =>
			{
				var send = request.Param<ShareHouseInviteBoostModel.SendParam>();
				var status = (JObject)House()["status"];
				var people = (JObject)House()["people"];
				var reply = new ShareHouseInviteBoostModel();
				if ((int)status["eventMoney"] < send.useMoney)
				{
					reply.Error = Error.ERR_CRYSTAL_NOT_ENOUGH;
					return reply;
				}
				status["eventMoney"] = (int)status["eventMoney"] - send.useMoney;
				people["inviteAvailableAt"] = 0;
				people["premiumInviteAvailableAt"] = 0;
				reply.result.people = people.ToObject<ShareHouseInviteInfoModel.People>();
				reply.result.renovation = House()["renovation"].ToObject<ShareHouseInviteInfoModel.Renovation>();
				return reply;
			});

			server.Handle(ShareHouseBuyRenovationItemModel.URL, request =>
			{
				int id = request.Param<ShareHouseBuyRenovationItemModel.SendParam>().itemId;
				var status = (JObject)House()["status"];
				var item = House()["renovation"]["items"].FirstOrDefault(i => (int)i["id"] == id);
				var reply = new ShareHouseBuyRenovationItemModel();
				if (item == null || (bool)item["have"] || (bool)item["isLock"] || (int)status["eventMoney"] < (int)item["money"])
				{
					reply.Error = Error.ERR_CRYSTAL_NOT_ENOUGH;
					return reply;
				}
				status["eventMoney"] = (int)status["eventMoney"] - (int)item["money"];
				item["have"] = true;
				return reply;
			});

			// the room shows one owned item of each kind
			server.Handle(ShareHouseRenovationModel.URL, request =>
			{
				var ids = request.Param<ShareHouseRenovationModel.SendParam>().items;
				var items = House()["renovation"]["items"];
				var chosen = items.Where(i => ids.Contains((int)i["id"])).ToList();
				var reply = new ShareHouseRenovationModel();
				if (chosen.Count != ids.Length || chosen.Any(i => !(bool)i["have"]) || chosen.Select(i => (int)i["type"]).Distinct().Count() != chosen.Count)
				{
					reply.Error = Error.ERR_QUEST_NOT_OPEN;
					return reply;
				}
				foreach (var item in items)
					if (chosen.Any(c => (int)c["type"] == (int)item["type"])) item["show"] = chosen.Contains(item);
				return reply;
			});
		}
	}
}
