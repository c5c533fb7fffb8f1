// Stand-in for the game's server: the party, units and weapons (deck change, unit sale, the soul
// board's learns, limit break and class up, the battle cores set on a card and their board's learns,
// weapon combine, evolution and skill locks, warehouse moves, and the town master's building bonuses
// that the brigade status lists). The seed's "party" key holds what these menus read besides the
// player's stock: the warehouses, the soul board, the core board's skills by slot, the limit break and
// class costs, and the building bonuses.
using System.Collections.Generic;
using System.Linq;
using App.Network;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Handlers
	{
		/// <summary>Money one material costs in a weapon combine, and one step of weapon evolution.</summary>
		const int CombineCostPerMaterial = 100;
		const int EvolCostPerStep = 1000;
		/// <summary>The player's own weapons and accessories: the other side of every warehouse move.</summary>
		const int InventoryId = 0;

		static void RegisterParty(Server server, PlayerState state)
		{
			server.Handle(TownMasterModel.URL, request =>
			{
				var reply = new TownMasterModel();
				reply.result.cityBuildingBonusMasterArr = ((JArray)state.Data["party"]?["buildingBonuses"] ?? new JArray()).ToObject<List<TownMasterModel.BuildingBonus>>();
				return reply;
			});

			server.Handle(DeckCardChangeModel.URL, request =>
			{
				var send = request.Param<DeckCardChangeSendParam>();
				var reply = new DeckCardChangeModel();
				var deck = CurrentDeck(state);
				var units = (JArray)deck["units"];
				var hand = HandUnits(state, deck);
				JToken incoming = units.FirstOrDefault(u => (string)u["ucId"] == send.ucId);
				JToken outgoing = hand.FirstOrDefault(u => (string)Card(state, (string)u["ucId"])?["cId"] == send.cId);
				if (incoming == null || (outgoing == null && send.cId != "0"))
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				var order = units.ToList();
				int to = outgoing != null ? order.IndexOf(outgoing) : hand.Count;
				int from = order.IndexOf(incoming);
				order[from] = order[to];
				order[to] = incoming;
				var changed = new JArray(order.Select(u => u.DeepClone()));
				if (HandUnits(state, new JObject { ["units"] = changed }).Sum(u => (int)Card(state, (string)u["ucId"])["cost"]) > (int)state.Data["status"]["maxCost"])
				{
					reply.Error = Error.ERR_QUEST_COST_OVER;
					return reply;
				}
				deck["units"] = changed;
				reply.result.decks = state.Data["decks"].ToObject<List<DeckModel.Param>>();
				reply.result.card = Card(state, send.ucId).ToObject<CardModel.Param>();
				return reply;
			});

			server.Handle(CardSellModel.URL, request =>
			{
				var send = request.Param<CardSellSendParam>();
				var reply = new CardSellModel();
				var cards = (JArray)state.Data["cards"];
				var inHand = ((JArray)state.Data["decks"]).SelectMany(d => HandUnits(state, d)).Select(u => (string)u["ucId"]).ToList();
				var sold = send.ucIds.Select(id => Card(state, id)).ToList();
				if (sold.Count == 0 || sold.Any(c => c == null || (bool?)c["favorite"] == true || inHand.Contains((string)c["ucId"])))
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				int money = sold.Sum(c => (int?)c["sMoney"] ?? 0);
				foreach (var card in sold) card.Remove();
				foreach (JObject deck in (JArray)state.Data["decks"])
					foreach (var unit in ((JArray)deck["units"]).Where(u => send.ucIds.Contains((string)u["ucId"])).ToList()) unit.Remove();
				state.Data["status"]["money"] = (int)state.Data["status"]["money"] + money;
				reply.result.money = money;
				reply.result.cards = cards.ToObject<List<CardModel.Param>>();
				reply.result.decks = state.Data["decks"].ToObject<List<DeckModel.Param>>();
				reply.result.userStatus = state.Data["status"].ToObject<UserStatusModel.Param>();
				return reply;
			});

			server.Handle(DeckCombineWeaponModel.URL, request =>
			{
				var send = request.Param<DeckCombineWeaponSendParam>();
				var reply = new DeckCombineWeaponModel();
				var weapons = (JArray)state.Data["weapons"];
				var baseWeapon = Weapon(state, send.uwId);
				var materials = send.cwIds.Select(id => Weapon(state, id)).ToList();
				int cost = CombineCostPerMaterial * materials.Count;
				if (baseWeapon == null || materials.Count == 0 || materials.Any(m => m == null || m == baseWeapon || (bool?)m["favorite"] == true)
					|| materials.Any(m => EquippedIn(state, (string)m["uwId"])))
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				if ((int)state.Data["status"]["money"] < cost)
				{
					reply.Error = Error.ERR_GOLD_OUT_OF_PURCHASE_LIMIT;
					return reply;
				}
				// each material adds its rarity in levels; its custom skills go into the base's unlocked slots
				int levelMax = (int)baseWeapon["levelMax"];
				int before = (int)baseWeapon["level"];
				baseWeapon["level"] = System.Math.Min(levelMax, before + materials.Sum(m => System.Math.Max(1, (int?)m["rarity"] ?? 1)));
				var combine = baseWeapon["Combine"] as JObject ?? new JObject();
				var ids = (combine["skillIds"] as JArray ?? new JArray()).Select(x => (int)x).ToList();
				var names = (combine["skillNames"] as JArray ?? new JArray()).Select(x => (string)x).ToList();
				var locks = (combine["lockNo"] as JArray ?? new JArray()).Select(x => (int)x).ToList();
				var offered = materials.SelectMany(m => ((m["Combine"]?["skillIds"] as JArray) ?? new JArray()).Select((x, i) => ((int)x, (string)m["Combine"]["skillNames"]?[i]))).ToQueue();
				for (int slot = 0; slot < WeaponModel.Combine.SLOT_COUNT && offered.Count > 0; slot++)
				{
					if (locks.Contains(slot + 1)) continue;
					var (id, name) = offered.Dequeue();
					while (ids.Count <= slot) { ids.Add(0); names.Add(string.Empty); }
					ids[slot] = id;
					names[slot] = name ?? string.Empty;
				}
				baseWeapon["Combine"] = new JObject { ["skillIds"] = new JArray(ids), ["skillNames"] = new JArray(names), ["lockNo"] = new JArray(locks) };
				foreach (var m in materials) m.Remove();
				state.Data["status"]["money"] = (int)state.Data["status"]["money"] - cost;
				reply.result.money = (int)state.Data["status"]["money"];
				reply.result.isExpUp = (int)baseWeapon["level"] > before;
				reply.result.weapons = weapons.ToObject<List<WeaponModel.Param>>();
				return reply;
			});

			server.Handle(DeckCompoWeaponModel.URL, request =>
			{
				var send = request.Param<DeckCompoWeaponSendParam>();
				var reply = new DeckCompoWeaponModel();
				var weapon = Weapon(state, send.uwId);
				int cost = EvolCostPerStep * send.up;
				int step = (int?)weapon?["evolStep"] ?? 0;
				if (weapon == null || send.up <= 0 || step + send.up > ((int?)weapon["evolMax"] ?? 0))
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				if ((int)state.Data["status"]["money"] < cost)
				{
					reply.Error = Error.ERR_GOLD_OUT_OF_PURCHASE_LIMIT;
					return reply;
				}
				weapon["evolStep"] = step + send.up;
				weapon["atk"] = (int)weapon["atk"] * (10 + send.up) / 10;
				state.Data["status"]["money"] = (int)state.Data["status"]["money"] - cost;
				reply.result.money = (int)state.Data["status"]["money"];
				reply.result.weapon = weapon.ToObject<WeaponModel.Param>();
				return reply;
			});

			server.Handle(WeaponCustomLockModel.URL, request =>
			{
				var body = request.Body ?? new JObject();
				var reply = new WeaponCustomLockModel();
				var weapon = Weapon(state, (string)body["uwId"]);
				var lockNo = ((body["lockNo"] as JArray) ?? new JArray()).Select(x => (int)x).ToList();
				if (weapon == null || lockNo.Any(n => n < 1 || n > WeaponModel.Combine.SLOT_COUNT))
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				if (!(weapon["Combine"] is JObject)) weapon["Combine"] = new JObject { ["skillIds"] = new JArray(), ["skillNames"] = new JArray() };
				weapon["Combine"]["lockNo"] = new JArray(lockNo);
				reply.result = new WeaponCustomLockModel.Param { weapon = weapon.ToObject<WeaponModel.Param>() };
				return reply;
			});

			server.Handle(WarehouseListModel.URL, request =>
			{
				var send = request.Param<WarehouseListSendParam>();
				var reply = new WarehouseListModel();
				var house = Warehouse(state, send.warehouseId);
				if (house == null)
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				reply.result.weaponList = house["weapons"].ToObject<List<WeaponModel.Param>>();
				reply.result.accessoryList = house["accessories"].ToObject<List<AccessoryModel.Param>>();
				return reply;
			});

			server.Handle(WarehouseMoveWeaponModel.URL, request =>
			{
				var send = request.Param<WarehouseMoveWeaponSendParam>();
				var reply = new WarehouseMoveWeaponModel();
				var ids = send.uwIds.Select(i => i.ToString()).ToList();
				if (!Move(state, send.from, send.to, "weapons", "uwId", ids, "maxWeapon"))
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				reply.result.fromWarehouse = new WarehouseMoveWeaponModel.WeaponList { weaponList = Stock(state, send.from, "weapons").ToObject<List<WeaponModel.Param>>() };
				reply.result.toWarehouse = new WarehouseMoveWeaponModel.WeaponList { weaponList = Stock(state, send.to, "weapons").ToObject<List<WeaponModel.Param>>() };
				return reply;
			});

			server.Handle(WarehouseMoveAccessoryModel.URL, request =>
			{
				var send = request.Param<WarehouseMoveAccessorySendParam>();
				var reply = new WarehouseMoveAccessoryModel();
				var ids = send.uaIds.Select(i => i.ToString()).ToList();
				if (!Move(state, send.from, send.to, "accessories", "uaId", ids, null))
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				reply.result.fromWarehouse = new WarehouseMoveAccessoryModel.AccessoryList { accessoryList = Stock(state, send.from, "accessories").ToObject<List<AccessoryModel.Param>>() };
				reply.result.toWarehouse = new WarehouseMoveAccessoryModel.AccessoryList { accessoryList = Stock(state, send.to, "accessories").ToObject<List<AccessoryModel.Param>>() };
				return reply;
			});
		}

		static void RegisterSoulBoard(Server server, PlayerState state)
		{
			server.Handle(DeckUserCardDetailModel.URL, request =>
			{
				var card = Card(state, (string)request.Body?["ucId"]);
				var reply = new DeckUserCardDetailModel();
				if (card == null)
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				reply.result.cardDetail = CardDetail(card);
				// a classed-up (awakened) card may open all its skills at once
				reply.result.isAllSkillsOpen = ((int?)card["advancedJobInfo"]?["level"] ?? 0) > 0;
				// the open-all item, and whether this character may use it
				var open = state.Data["party"]["allSkillOpen"];
				reply.result.allSkillOpenItemId = (int)open["itemId"];
				reply.result.canUseAllSkillOpenItem = open["cIds"].Any(c => (int)c == (int)card["cId"]);
				reply.result.exceedCosts = state.Data["party"]["exceed"]["costs"].ToObject<List<DeckExceedModel.ExceedCost>>();
				reply.result.exceedAddParams = state.Data["party"]["exceed"]["addParams"].ToObject<List<DeckExceedModel.ExceedAddParam>>();
				return reply;
			});

			server.Handle(SkillTreeListModel.URL, request =>
			{
				string ucId = (string)request.Body?["ucId"];
				var reply = new SkillTreeListModel();
				if (Card(state, ucId) == null)
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				reply.result.skills = SkillTree(state.Data["party"]["skillTree"], state.Data["party"]["learned"][ucId]).ToObject<List<SkillTreeListModel.Skill>>();
				return reply;
			});

			server.Handle(ExBoardTreeListModel.URL, request =>
			{
				var card = Card(state, (string)request.Body?["ucId"]);
				var reply = new ExBoardTreeListModel();
				if (card == null) reply.Error = Error.ERR_CONNECT_FAILED;
				else reply.result.board = ExBoard(state, card).ToObject<ExBoardTreeListModel.Board>();
				return reply;
			});

			server.Handle(SkillTreeLearnSkillModel.URL, request =>
			{
				string ucId = (string)request.Body?["ucId"];
				var card = Card(state, ucId);
				var learned = (JObject)state.Data["party"]["learned"];
				var reply = new SkillTreeLearnSkillModel();
				var tree = SkillTree(state.Data["party"]["skillTree"], learned[ucId]);
				// the board's full open learns those of the skills it names that are learnable now (the open-all item, them all)
				if (request.Body?["nos"] is JArray nos && (int?)request.Body["useAllSkillOpenItem"] != 1)
					request.Body["nos"] = new JArray(nos.Where(no => tree.Any(s => (int)s["no"] == (int)no && (int)s["learnStatus"] == 1)));
				reply.Error = card == null ? Error.ERR_CONNECT_FAILED
					: Learn(state, request.Body, tree, (JArray)learned[ucId] ?? (JArray)(learned[ucId] = new JArray()), card);
				if (reply.Error != Error.None) return reply;
				reply.result.card = card.ToObject<CardModel.Param>();
				reply.result.userStatus = state.Data["status"].ToObject<UserStatusModel.Param>();
				reply.result.items = state.Data["items"].ToObject<List<ItemModel.Param>>();
				return reply;
			});

			// a board's skills are learned by the core set in their slot, and add to the card it is set on
			server.Handle(ExBoardLearnSkillModel.URL, request =>
			{
				string ufId = (string)request.Body?["ufId"];
				var fragment = Fragment(state, ufId);
				var card = Holder(state, ufId);
				var reply = new ExBoardLearnSkillModel();
				if (fragment == null || card == null)
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				var skills = ExBoard(state, card)["slots"].First(s => (string)(s["userFragment"] as JObject)?["ufId"] == ufId)["skills"];
				reply.Error = Learn(state, request.Body, (JArray)skills, (JArray)fragment["learned"] ?? (JArray)(fragment["learned"] = new JArray()), card);
				if (reply.Error != Error.None) return reply;
				reply.result.board = ExBoard(state, card).ToObject<ExBoardTreeListModel.Board>();
				reply.result.card = card.ToObject<CardModel.Param>();
				reply.result.userStatus = state.Data["status"].ToObject<UserStatusModel.Param>();
				reply.result.items = state.Data["items"].ToObject<List<ItemModel.Param>>();
				return reply;
			});

			// sets a core in a slot of a card ("0" takes it off); a core set elsewhere leaves that slot, and what
			// its learned skills add goes with it: off the card it leaves, onto the card it is set on
			server.Handle(DeckUpdateExBoardModel.URL, request =>
			{
				var send = request.Param<DeckUpdateFragmentSendParam>();
				var card = Card(state, send.ucId);
				var reply = new DeckUpdateExBoardModel();
				int.TryParse(send.slot, out int slot);
				if (card == null || slot < 1 || slot > UnitExBoardModel.SlotNum || (send.ufId != "0" && Fragment(state, send.ufId) == null))
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				var changed = new List<JToken> { card };
				var holder = send.ufId == "0" ? null : Holder(state, send.ufId);
				if (holder != null)
				{
					foreach (var key in SlotKeys.Where(k => (string)holder[k] == send.ufId)) holder[key] = "0";
					CoreAdds(state, send.ufId, holder, -1);
					changed.Add(holder);
				}
				CoreAdds(state, (string)card["fSlot" + slot], card, -1);
				card["fSlot" + slot] = send.ufId;
				CoreAdds(state, send.ufId, card, 1);
				reply.result.afterCards = changed.Distinct().Select(c => c.ToObject<CardModel.Param>()).ToList();
				reply.result.afterItems = state.Data["items"].ToObject<List<ItemModel.Param>>();
				reply.result.fragments = Fragments(state).ToObject<List<ExBoardModel.Param>>();
				reply.result.board = ExBoard(state, card).ToObject<ExBoardTreeListModel.Board>();
				reply.result.userStatus = state.Data["status"].ToObject<UserStatusModel.Param>();
				return reply;
			});

			server.Handle(DeckExceedModel.URL, request =>
			{
				var card = Card(state, (string)request.Body?["ucId"]);
				var reply = new DeckExceedModel();
				var exceed = state.Data["party"]["exceed"];
				if (card == null || ((int?)card["exceedCnt"] ?? 0) >= ((int?)card["exceedMaxCnt"] ?? 0))
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				int next = ((int?)card["exceedCnt"] ?? 0) + 1;
				var items = (JArray)state.Data["items"];
				var cost = ((JArray)exceed["costs"]).FirstOrDefault(c => (int)c["exceedCnt"] == next);
				var needs = cost == null ? new List<JToken>() : ((JArray)cost["items"]).ToList();
				if (needs.Any(n => items.Where(i => (int)i["iId"] == (int)n["iId"]).Sum(i => (int)i["num"]) < (int)n["num"]))
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				foreach (var n in needs)
				{
					var item = items.First(i => (int)i["iId"] == (int)n["iId"]);
					item["num"] = (int)item["num"] - (int)n["num"];
				}
				card["exceedCnt"] = next;
				var add = ((JArray)exceed["addParams"]).FirstOrDefault(a => (int)a["exceedCnt"] == next) as JObject;
				if (add != null) AddStatus(card, add);
				reply.result.card = card.ToObject<CardModel.Param>();
				reply.result.exceedAddParams = exceed["addParams"].ToObject<List<DeckExceedModel.ExceedAddParam>>();
				reply.result.items = items.ToObject<List<ItemModel.Param>>();
				reply.result.advancedJobItemInfo = AdvancedJobItems(state);
				reply.result.presentNum = (int?)state.Data["status"]["presentNum"] ?? 0;
				return reply;
			});

			server.Handle(AdvancedJobModel.URL, request =>
			{
				var card = Card(state, (string)request.Body?["ucId"]);
				var reply = new AdvancedJobModel();
				var classUp = state.Data["party"]["classUp"];
				var shard = ((JArray)classUp["items"]).FirstOrDefault(i => (int)i["id"] == (int)AdvancedJobItemModel.ID.Normal);
				var job = card?["advancedJobInfo"] as JObject;
				int level = (int?)job?["level"] ?? 0;
				int cost = (int)classUp["cost"];
				// a class up needs every limit break done, a class left, and the shards
				if (card == null || ((int?)card["exceedCnt"] ?? 0) < ((int?)card["exceedMaxCnt"] ?? 0) || level >= ((int?)job?["maxLevel"] ?? 0)
					|| shard == null || (int)shard["num"] < cost)
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				shard["num"] = (int)shard["num"] - cost;
				job["level"] = level + 1;
				AddStatus(card, (JObject)classUp["add"]);
				reply.result.card = card.ToObject<CardModel.Param>();
				reply.result.cardDetail = CardDetail(card);
				reply.result.userStatus = state.Data["status"].ToObject<UserStatusModel.Param>();
				reply.result.advancedJobItemInfo = AdvancedJobItems(state);
				return reply;
			});
		}

		/// <summary>A board's skills, each with its learn status (2 learned, 1 learnable, 0 locked) from the numbers learned.</summary>
		static JArray SkillTree(IEnumerable<JToken> skills, JToken learnedNos)
		{
			var learned = (learnedNos ?? new JArray()).Select(x => (int)x).ToList();
			var tree = new JArray(skills.Select(s => s.DeepClone()));
			foreach (var skill in tree)
			{
				int prev = (int)skill["prevNo"];
				skill["learnStatus"] = learned.Contains((int)skill["no"]) ? 2 : (prev == 0 || learned.Contains(prev) ? 1 : 0);
			}
			return tree;
		}

		/// <summary>
		/// Learns the skills the request names (no or nos) with the ones before them on their branch that are not learned
		/// yet, for their soul and items or, with useCrystalFlag, their crystals (with useAllSkillOpenItem, one open-all item that
		/// the card may use): their numbers go into learned and what they add into the card.
		/// </summary>
		static Error Learn(PlayerState state, JObject body, JArray tree, JArray learned, JToken card)
		{
			body = body ?? new JObject();
			var wanted = body["nos"] is JArray nos ? nos.Select(x => (int)x).ToList() : new List<int> { (int?)body["no"] ?? 0 };
			var learn = new List<JToken>();
			foreach (int no in wanted)
				for (var skill = tree.FirstOrDefault(x => (int)x["no"] == no); skill != null && (int)skill["learnStatus"] != 2 && !learn.Contains(skill);
					skill = tree.FirstOrDefault(x => (int)x["no"] == (int)skill["prevNo"]))
					learn.Add(skill);
			if (learn.Count == 0) return Error.ERR_CONNECT_FAILED;
			var status = state.Data["status"];
			var items = (JArray)state.Data["items"];
			int soul = learn.Sum(x => (int?)x["learnCost"]["soul"] ?? 0);
			var needItems = learn.SelectMany(x => (JArray)x["learnCost"]["items"] ?? new JArray()).GroupBy(i => (int)i["iId"]).ToDictionary(g => g.Key, g => g.Sum(i => (int)i["num"]));
			var open = state.Data["party"]["allSkillOpen"];
			var openItem = items.FirstOrDefault(i => (int)i["iId"] == (int)open["itemId"]);
			if ((int?)body["useAllSkillOpenItem"] == 1)
			{
				if (openItem == null || (int)openItem["num"] < 1 || !open["cIds"].Any(c => (int)c == (int)card["cId"])) return Error.ERR_CONNECT_FAILED;
				openItem["num"] = (int)openItem["num"] - 1;
			}
			else if ((int?)body["useCrystalFlag"] == 1)
			{
				int crystal = learn.Sum(x => (int?)x["learnCost"]["crystalNum"] ?? 0);
				if ((int)status["crystal"] < crystal) return Error.ERR_CRYSTAL_NOT_ENOUGH;
				status["crystal"] = (int)status["crystal"] - crystal;
			}
			else
			{
				if ((int)status["soul"] < soul || needItems.Any(n => items.Where(i => (int)i["iId"] == n.Key).Sum(i => (int)i["num"]) < n.Value)) return Error.ERR_CONNECT_FAILED;
				status["soul"] = (int)status["soul"] - soul;
				foreach (var n in needItems)
				{
					var item = items.First(i => (int)i["iId"] == n.Key);
					item["num"] = (int)item["num"] - n.Value;
				}
			}
			foreach (var skill in learn)
			{
				learned.Add((int)skill["no"]);
				AddStatus(card, (JObject)skill["add"]);
			}
			return Error.None;
		}

		static readonly string[] SlotKeys = Enumerable.Range(1, UnitExBoardModel.SlotNum).Select(i => "fSlot" + i).ToArray();

		/// <summary>A card's battle core board: each slot with the core set there and the slot's skills as that core has learned them.</summary>
		static JObject ExBoard(PlayerState state, JToken card)
		{
			var slots = new JArray();
			for (int slot = 0; slot < UnitExBoardModel.SlotNum; slot++)
			{
				var fragment = Fragment(state, (string)card[SlotKeys[slot]]);
				var skills = SkillTree(state.Data["party"]["exBoard"].Where(s => (int)s["slot"] == slot), fragment?["learned"]);
				slots.Add(new JObject { ["slotNo"] = slot, ["isOpen"] = true, ["userFragment"] = fragment?.DeepClone(), ["skills"] = skills });
			}
			return new JObject { ["slots"] = slots };
		}

		/// <summary>The player's cores, each naming the card it is set on.</summary>
		static JArray Fragments(PlayerState state)
		{
			foreach (var fragment in (JArray)state.Data["fragments"]) fragment["eqUcId"] = Holder(state, (string)fragment["ufId"])?["ucId"] ?? "0";
			return (JArray)state.Data["fragments"];
		}

		static JToken Fragment(PlayerState state, string ufId)
		{
			return ((JArray)state.Data["fragments"]).FirstOrDefault(f => (string)f["ufId"] == ufId);
		}

		/// <summary>The card a core is set on.</summary>
		static JToken Holder(PlayerState state, string ufId)
		{
			return ((JArray)state.Data["cards"]).FirstOrDefault(c => SlotKeys.Any(k => (string)c[k] == ufId));
		}

		static DeckUserCardDetailModel.CardDetail CardDetail(JToken card)
		{
			var detail = new JObject { ["ucId"] = card["ucId"], ["level"] = card["level"], ["levelMax"] = (int?)card["levelMax"] ?? 50 };
			foreach (var key in new[] { "hp", "sp", "atk", "def", "hit", "agi" }) detail[key] = (int?)card[key] ?? 0;
			return detail.ToObject<DeckUserCardDetailModel.CardDetail>();
		}

		static void AddStatus(JToken card, JObject add, int sign = 1)
		{
			foreach (var p in add?.Properties() ?? Enumerable.Empty<JProperty>())
				if (p.Name != "exceedCnt") card[p.Name] = ((int?)card[p.Name] ?? 0) + sign * (int)p.Value;
		}

		/// <summary>Puts on a card (sign 1) or takes off it (-1) what a core's learned board skills add.</summary>
		static void CoreAdds(PlayerState state, string ufId, JToken card, int sign)
		{
			var learned = (Fragment(state, ufId)?["learned"] ?? new JArray()).Select(x => (int)x).ToList();
			foreach (var skill in state.Data["party"]["exBoard"].Where(s => learned.Contains((int)s["no"]))) AddStatus(card, (JObject)skill["add"], sign);
		}

		static AdvancedJobItemModel.Param AdvancedJobItems(PlayerState state)
		{
			return new AdvancedJobItemModel.Param { items = state.Data["party"]["classUp"]["items"].ToObject<List<AdvancedJobItemModel.Item>>() };
		}

		static JObject CurrentDeck(PlayerState state)
		{
			var decks = (JArray)state.Data["decks"];
			int no = (int?)state.Data["status"]["deckNo"] ?? 0;
			return (JObject)(no >= 0 && no < decks.Count ? decks[no] : decks[0]);
		}

		/// <summary>The deck's battle members: its first units that have a card.</summary>
		static List<JToken> HandUnits(PlayerState state, JToken deck)
		{
			return ((JArray)deck["units"]).Where(u => Card(state, (string)u["ucId"]) != null).Take(DeckModel.HAND_UNIT_MAX).ToList();
		}

		static JToken Card(PlayerState state, string ucId)
		{
			return ((JArray)state.Data["cards"]).FirstOrDefault(c => (string)c["ucId"] == ucId);
		}

		static JToken Weapon(PlayerState state, string uwId)
		{
			return ((JArray)state.Data["weapons"]).FirstOrDefault(w => (string)w["uwId"] == uwId);
		}

		static bool EquippedIn(PlayerState state, string uwId)
		{
			return ((JArray)state.Data["decks"]).SelectMany(d => HandUnits(state, d)).Any(u => (string)u["uwId"] == uwId);
		}

		static JObject Warehouse(PlayerState state, int id)
		{
			return ((JArray)state.Data["party"]?["warehouses"] ?? new JArray()).FirstOrDefault(w => (int)w["id"] == id) as JObject;
		}

		/// <summary>The weapons or accessories of a warehouse, or the player's own for InventoryId.</summary>
		static JArray Stock(PlayerState state, int id, string key)
		{
			return id == InventoryId ? (JArray)state.Data[key] : (JArray)Warehouse(state, id)?[key];
		}

		/// <summary>
		/// Moves the items of those ids between two stocks; an equipped weapon stays, and the
		/// destination keeps to its size (the warehouse's, or the status field sizeKey for the inventory).
		/// </summary>
		static bool Move(PlayerState state, int from, int to, string key, string idKey, List<string> ids, string sizeKey)
		{
			var source = Stock(state, from, key);
			var target = Stock(state, to, key);
			if (source == null || target == null || from == to || ids.Count == 0) return false;
			var items = ids.Select(id => source.FirstOrDefault(x => (string)x[idKey] == id)).ToList();
			if (items.Any(x => x == null) || (key == "weapons" && items.Any(x => EquippedIn(state, (string)x[idKey])))) return false;
			int size = to == InventoryId ? (sizeKey == null ? int.MaxValue : (int)state.Data["status"][sizeKey]) : (int)Warehouse(state, to)["size"];
			if (target.Count + items.Count > size) return false;
			foreach (var item in items)
			{
				item.Remove();
				target.Add(item);
			}
			return true;
		}

		static Queue<T> ToQueue<T>(this IEnumerable<T> items) { return new Queue<T>(items); }
	}
}
