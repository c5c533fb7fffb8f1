// Stand-in for the game's server: the gacha and the shop. The seed's "gacha" key holds the gachas on
// offer, the pool they draw from (by weight; a gacha's chance slots only from its chance rarity up), the
// stamp cards, the tickets the player holds and the shop's products. A draw takes its price (crystals,
// tickets or the day's free draw) and adds the drawn cards; a card the player already has comes as a rune
// in the presents, and so does a full stamp card's reward. Purchases are never paid here: the server only
// says whether a product may be bought (on sale, and within its limit), and gives nothing a product pays for.
using System;
using System.Collections.Generic;
using System.Linq;
using App.Network;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Handlers
	{
		/// <summary>Item id of the rune a duplicate card turns into: this base plus the card's character id.</summary>
		const int RuneItemIdBase = 1000;
		/// <summary>Rarity from which a drawn card makes the legend entrance.</summary>
		const int LegendRarity = 5;

		static void RegisterGacha(Server server, PlayerState state)
		{
			if (state.Seed["gacha"] is JObject gacha)
				foreach (var item in (JArray)gacha["items"] ?? new JArray()) ((JArray)state.Seed["items"]).Add(item.DeepClone());

			server.Handle(GachaInfoModel.URL, request =>
			{
				var reply = new GachaInfoModel();
				reply.result.gachaList = OpenGachas(state).Select(g => g.ToObject<GachaMaster>()).ToList();
				reply.result.gachaStamps = ((JArray)state.Data["gacha"]?["stamps"] ?? new JArray()).ToObject<List<GachaStampModel>>();
				// the once-purchase offer: a gacha that a product pays for, once
				var once = OpenGachas(state).FirstOrDefault(g => g["oncePurchase"] is JObject);
				if (once != null)
				{
					reply.result.oncePurchaseInfoKr = once["oncePurchase"].ToObject<OncePurchaseInfoKr>();
					reply.result.oncePurchaseInfoKr.gachaId = (int)once["id"];
					reply.result.oncePurchaseInfoKr.num = (int)once["num"];
					reply.result.oncePurchaseInfoKr.productId = (string)once["productId"];
					reply.result.oncePurchaseInfoKr.productName = (string)once["name"];
				}
				return reply;
			});

			server.Handle(GachaExeModel.URL, request =>
			{
				var send = request.Body ?? new JObject();
				var reply = new GachaExeModel();
				var master = OpenGachas(state).FirstOrDefault(g => (int)g["id"] == (int?)send["id"]);
				if (master == null || master["costItem"] is JObject)
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				// a draw that a product pays for needs the product paid, which this server never sees
				if (master["productId"] != null)
				{
					reply.Error = Error.ERR_GOLD_CHARGE_IS_NOT_ENABLED;
					return reply;
				}
				var status = state.Data["status"];
				int price = master["freeGachaInfo"] is JObject ? 0 : (int?)master["crystalNum"] ?? 0;
				if ((int)status["crystal"] < price)
				{
					reply.Error = Error.ERR_CRYSTAL_NOT_ENOUGH;
					return reply;
				}
				status["crystal"] = (int)status["crystal"] - price;
				if (master["freeGachaInfo"] is JObject) state.Data["gacha"]["freeDrawnDay"] = DateTime.Now.ToString("yyyy-MM-dd");
				Draw(state, master, reply.result);
				return reply;
			});

			server.Handle(GachaExeModel.URL_TICKET.Trim('/'), request =>
			{
				var send = request.Body ?? new JObject();
				var reply = new GachaExeModel();
				var master = OpenGachas(state).FirstOrDefault(g => (int)g["id"] == (int?)send["gId"]);
				var cost = master?["costItem"] as JObject;
				if (cost == null)
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				var ids = ((JArray)cost["iIds"]).Select(x => (int)x).ToList();
				var tickets = ((JArray)state.Data["items"]).Where(i => ids.Contains((int)i["iId"])).ToList();
				int need = (int)cost["num"];
				if (tickets.Sum(t => (int)t["num"]) < need)
				{
					reply.Error = Error.ERR_TICKET_NOT_ENOUGH;
					return reply;
				}
				foreach (var ticket in tickets)
				{
					int used = Math.Min(need, (int)ticket["num"]);
					ticket["num"] = (int)ticket["num"] - used;
					need -= used;
				}
				Draw(state, master, reply.result);
				return reply;
			});

			server.Handle(UserPurchaseItemListModel.URL, request =>
			{
				var reply = new UserPurchaseItemListModel();
				reply.result.shopList = ((JArray)state.Data["gacha"]?["products"] ?? new JArray()).ToObject<List<UserPurchaseItemListModel.Param.Info>>();
				reply.result.newsBanner = state.Data["gacha"]?["shopNews"]?.ToObject<UserPurchaseItemListModel.Param.NewsBanner>() ?? reply.result.newsBanner;
				return reply;
			});

			server.Handle(UserCanPurchaseModel.URL, request =>
			{
				var send = request.Param<UserCanPurchaseSendParam>();
				var reply = new UserCanPurchaseModel();
				var product = Products(state).FirstOrDefault(p => (string)p["productId"] == send.productId);
				if (product == null)
				{
					reply.Error = Error.ERR_GOLD_OUTSIDE_THE_SPECIFIED_PERIOD;
				}
				else if (product["limit"] != null && ((int?)product["bought"] ?? 0) >= (int)product["limit"])
				{
					reply.Error = Error.ERR_GOLD_OUT_OF_PURCHASE_LIMIT;
				}
				return reply;
			});

			server.Handle(DirectBuyListModel.URL, request =>
			{
				var reply = new DirectBuyListModel();
				reply.result.directBuyInfos = ((JArray)state.Data["gacha"]?["directBuys"] ?? new JArray()).ToObject<List<DirectBuyListModel.PurchaseInfo>>();
				return reply;
			});

			// a product that a web page sells directly: what the store is asked for
			server.Handle(DirectBuyInfoModel.URL, request =>
			{
				string productId = request.Param<DirectBuyInfoModel.Request>().productId;
				var product = ((JArray)state.Data["gacha"]?["directBuys"] ?? new JArray()).FirstOrDefault(p => (string)p["productId"] == productId);
				var reply = new DirectBuyInfoModel();
				if (product == null) reply.Error = Error.ERR_GOLD_OUTSIDE_THE_SPECIFIED_PERIOD;
				else reply.result.info = product.ToObject<UserPurchaseItemListModel.Param.Info>();
				return reply;
			});

			server.Handle(DirectBuyAfterStatusModel.URL, request =>
			{
				var reply = new DirectBuyAfterStatusModel();
				reply.result.userStatus = state.Data["status"].ToObject<UserStatusModel.Param>();
				return reply;
			});
		}

		/// <summary>What a player may buy: the shop's products, the web pages' direct buys and the gachas that a product pays for.</summary>
		static IEnumerable<JToken> Products(PlayerState state)
		{
			var gacha = state.Data["gacha"];
			return ((JArray)gacha?["products"] ?? new JArray()).Concat((JArray)gacha?["directBuys"] ?? new JArray()).Concat(OpenGachas(state).Where(g => g["productId"] != null));
		}

		/// <summary>The gachas on offer: all of the seed's but the free draw once it has been taken today.</summary>
		static List<JObject> OpenGachas(PlayerState state)
		{
			var gacha = state.Data["gacha"];
			bool freeDrawn = (string)gacha?["freeDrawnDay"] == DateTime.Now.ToString("yyyy-MM-dd");
			return ((JArray)gacha?["list"] ?? new JArray()).Cast<JObject>().Where(g => !(freeDrawn && g["freeGachaInfo"] is JObject)).ToList();
		}

		/// <summary>
		/// Draws the master's number of cards from the pool by weight, its first chanceNum from the cards of
		/// its chanceRarity or more; each new character's card joins the player (with a unit in every deck),
		/// a duplicate becomes a rune present. The gacha's stamp card, if it has one, gets its next stamp,
		/// and a card that is full puts its reward in the present box.
		/// </summary>
		static void Draw(PlayerState state, JObject master, GachaExeModel.Param result)
		{
			var gacha = (JObject)state.Data["gacha"];
			var pool = ((JArray)gacha["pool"]).ToList();
			int draws = (int?)gacha["draws"] ?? 0;
			var random = new Random(((int?)gacha["seed"] ?? 0) + draws);
			gacha["draws"] = draws + 1;
			var cards = (JArray)state.Data["cards"];
			var status = state.Data["status"];
			var chancePool = pool.Where(p => (int)p["rarity"] >= ((int?)master["chanceRarity"] ?? 0)).ToList();
			for (int n = 0; n < ((int?)master["num"] ?? 1); n++)
			{
				var slot = n < ((int?)master["chanceNum"] ?? 0) ? chancePool : pool;
				int roll = random.Next(slot.Sum(p => (int)p["weight"]));
				var picked = slot.First(p => (roll -= (int)p["weight"]) < 0);
				int cId = (int)picked["cId"];
				var card = (JObject)picked.DeepClone();
				card.Remove("weight");
				card["cardId"] = cId;
				card["level"] = 1;
				var order = new GachaExeModel.OrderItem { cId = cId, elementType = (int)picked["elementType"], isLegend = (int)picked["rarity"] >= LegendRarity ? 1 : 0 };
				if (cards.Any(c => (int)c["cId"] == cId))
				{
					order.iId = RuneItemIdBase + cId;
					result.presentItems.Add(new GachaExeModel.PresentItem { iId = order.iId, name = picked["name"] + " Rune", rar = (int)picked["rarity"] });
					AddPresent(state, new JObject { ["type"] = (int)PresentModel.Param.TypeIndex.Item, ["val"] = order.iId.ToString(), ["name"] = picked["name"] + " Rune", ["num"] = 1 }, "Gacha");
				}
				else
				{
					string ucId = (cards.Max(c => (int)c["ucId"]) + 1).ToString();
					card["ucId"] = ucId;
					cards.Add(card);
					var unit = new JObject { ["ueId"] = ucId, ["ucId"] = ucId, ["uwId"] = "0", ["uaIds"] = new JArray() };
					foreach (var deck in (JArray)state.Data["decks"]) ((JArray)deck["units"]).Add(unit.DeepClone());
					result.userCards.Add(card.ToObject<CardModel.Param>());
					result.units.Add(unit.ToObject<UnitModel.Param>());
				}
				order.card = card.ToObject<CardModel.Param>();
				result.order.Add(order);
			}
			var stamp = ((JArray)gacha["stamps"] ?? new JArray()).FirstOrDefault(s => (int)s["gachaId"] == (int)master["id"]);
			if (stamp != null)
			{
				var sections = (JArray)stamp["stamps"];
				foreach (var section in sections) section["isNew"] = 0;
				var next = sections.FirstOrDefault(s => ((int?)s["isComp"] ?? 0) == 0);
				if (next != null)
				{
					next["isComp"] = 1;
					next["isNew"] = 1;
				}
				result.gachaStampResult = new GachaStampResult { gachaStamp = stamp.ToObject<GachaStampModel>(), getPresent = new List<PresentModel.Param>() };
				if (next != null && sections.All(s => (int)s["isComp"] == 1) && stamp["reward"] is JObject reward)
				{
					AddPresent(state, reward, (string)stamp["description"]);
					result.gachaStampResult.getPresent.Add(((JArray)state.Data["presents"]).Last.ToObject<PresentModel.Param>());
				}
			}
			result.crystal = (int)status["crystal"];
			result.presentNum = (int)status["presentNum"];
			result.items = state.Data["items"].ToObject<List<ItemModel.Param>>();
			result.gachaEndFlag = 0;
			result.gachaMaster = master.ToObject<GachaMaster>();
		}
	}
}
