// Stand-in for the game's server: the menus (presents, login stamps and the hourly login slot, bingo missions, friends and messages,
// share house, monster book, gallery and the options' log).
using System.Collections.Generic;
using System.Linq;
using App.Network;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Handlers
	{
		/// <summary>Monsters on one page of the monster book.</summary>
		const int MonsterBookPageSize = 9;

		/// <summary>Presents on one page of the present box.</summary>
		const int PresentPageSize = 10;

		/// <summary>Seconds from one login slot to the next.</summary>
		const int LoginSlotWaitSeconds = 60 * 60;

		static void RegisterMenus(Server server, PlayerState state)
		{
			server.Handle(PresentListModel.URL, request =>
			{
				var send = request.Param<PresentListSendParam>();
				var all = (JArray)state.Data["presents"];
				var shown = PresentModel.StringToFilterTypes(send.filters).Select(t => (int)t).ToList();
				var filtered = all.Where(p => shown.Contains((int)p["type"])).OrderBy(p => int.Parse((string)p["id"])).ToList();
				if (send.sortOrder == (int)PresentModel.Param.SortOrder.Desc) filtered.Reverse();
				var reply = new PresentListModel();
				reply.result.userPresentNum = all.Count;
				reply.result.filteredPresentNum = filtered.Count;
				reply.result.pageNumMax = (filtered.Count + PresentPageSize - 1) / PresentPageSize;
				int page = System.Math.Max(0, System.Math.Min(send.page, reply.result.pageNumMax - 1));
				reply.result.presents = filtered.Skip(page * PresentPageSize).Take(PresentPageSize).Select(p => p.ToObject<PresentModel.Param>()).ToList();
				state.Data["status"]["presentNum"] = all.Count;
				return reply;
			});

			// a received present leaves the box for the player's items, money, weapons or units
			server.Handle(PresentReceiveModel.URL, request =>
			{
				var send = request.Param<PresentReceiveSendParam>();
				var all = (JArray)state.Data["presents"];
				var reply = new PresentReceiveModel();
				foreach (var id in send.ids)
				{
					var present = all.FirstOrDefault(p => (string)p["id"] == id);
					if (present == null) continue;
					GivePresent(present.ToObject<PresentModel.Param>(), state, reply.result);
					present.Remove();
					reply.result.receivePresentNum++;
				}
				state.Data["status"]["presentNum"] = all.Count;
				reply.result.userStatus = state.Data["status"].ToObject<UserStatusModel.Param>();
				return reply;
			});

			// the menu shows the stamp card's button when the server has a card
			state.Seed["user"]["loginStampDispFlag"] = state.Seed["loginStamp"] != null;

			// the day's login bonus: the day's stamp of the card, given on the day's first look
			server.Handle(DailyBonusModel.URL, request =>
			{
				var reply = new DailyBonusModel();
				reply.result.loginStamp = LoginStampCard(state);
				reply.result.totalLoginCount = (int)state.Data["loginStamp"]["given"];
				reply.result.presentNum = ((JArray)state.Data["presents"]).Count;
				return reply;
			});

			server.Handle(LoginStampModel.URL, request =>
			{
				var reply = new LoginStampModel();
				reply.result = LoginStampCard(state);
				reply.result.slotStatus = LoginSlotStatus(state);
				return reply;
			});

			// the slot open now sends its reward to the present box; the next one opens an hour later
			server.Handle(LoginSlotKrModel.URL, request =>
			{
				int id = request.Param<LoginSlotKrSendParam>().sId;
				var reply = new LoginSlotKrModel();
				var status = LoginSlotStatus(state);
				var slot = (JObject)state.Data["loginSlot"];
				if (id != status.slotId || id > status.certainSum.Count || status.avaiableAt > status.stkr)
				{
					reply.Error = Error.ERR_USER_LOGINBONUS;
					return reply;
				}
				var reward = slot["rewards"][id - 1];
				AddPresent(state, StampPresent(reward), "Login slot");
				slot["slotId"] = id + 1;
				slot["avaiableAt"] = status.stkr + LoginSlotWaitSeconds;
				reply.result.slotItem = reward.ToObject<LoginStampModel.LoginStampInfo>();
				reply.result.desc = reward["name"] + " is in the present box.";
				reply.result.slotStatus = LoginSlotStatus(state);
				return reply;
			});

			// the monster book: the page of monsters that pass the filters, sorted as asked
			server.Handle(MonsterBook.MonsterListModel.URL, request =>
			{
				var send = request.Param<MonsterBook.MonsterListModel.SendParam>();
				var monsters = (JArray)state.Data["monsterBook"]["monsters"];
				var all = monsters.Select(m => m.ToObject<MonsterBook.MonsterInfo>()).ToList();
				var race = monsters.ToDictionary(m => (int)m["id"], m => (int)m["race"]);
				var shown = all.Where(m => !send.filterList.Contains((int)MonsterBookFilter(m))).ToList();
				shown = (send.sortType == (int)ConfigModel.Param.SortTypeMonsterBook.Name ? shown.OrderBy(m => m.name)
					: send.sortType == (int)ConfigModel.Param.SortTypeMonsterBook.Race ? shown.OrderBy(m => race[m.id]).ThenBy(m => m.id)
					: shown.OrderBy(m => m.id)).ToList();
				if (send.sortDesc == 1) shown.Reverse();
				var reply = new MonsterBook.MonsterListModel();
				reply.result.total = all.Count;
				reply.result.collectionNum = all.Count(m => MonsterBookFilter(m) != ConfigModel.Param.FilterTypeMonsterBook.None);
				reply.result.maxPage = (shown.Count + MonsterBookPageSize - 1) / MonsterBookPageSize;
				reply.result.page = System.Math.Max(0, System.Math.Min(send.page, reply.result.maxPage - 1));
				reply.result.monsterList = shown.Skip(reply.result.page * MonsterBookPageSize).Take(MonsterBookPageSize).ToList();
				return reply;
			});

			// reading a met monster's detail marks its new info as read
			server.Handle(MonsterBook.DetailModel.URL, request =>
			{
				int id = request.Param<MonsterBook.DetailModel.SendParam>().id;
				var reply = new MonsterBook.DetailModel();
				var monster = state.Data["monsterBook"]["monsters"].FirstOrDefault(m => (int)m["id"] == id);
				if (monster == null || (int)monster["infoStateList"][0]["state"] == (int)MonsterBook.MonsterInfo.InfoState.State.Lock)
				{
					reply.Error = Error.ERR_QUEST_NOT_OPEN;
					return reply;
				}
				foreach (var info in monster["infoStateList"])
					if ((int)info["state"] == (int)MonsterBook.MonsterInfo.InfoState.State.Unread) info["state"] = (int)MonsterBook.MonsterInfo.InfoState.State.Readed;
				return reply;
			});

			// the illustrations of a gallery building
			server.Handle(DivaIllustrationGalleryModel.URL, request =>
			{
				int buildingId = request.Param<DivaIllustrationGalleryModel.SendParam>().buildingId;
				var gallery = state.Data["illustGalleries"].FirstOrDefault(g => (int)g["buildingId"] == buildingId);
				var reply = new DivaIllustrationGalleryModel();
				if (gallery != null) reply.result = gallery.ToObject<DivaIllustrationGalleryModel.Param>();
				return reply;
			});

			// the graphics options the player chose, kept for the server's statistics
			server.Handle(new GraphicOptionLogModel().URL, request =>
			{
				var send = request.Param<GraphicOptionLogSendParam>();
				state.Data["graphicOptionLog"] = JObject.FromObject(send);
				return new GraphicOptionLogModel();
			});
		}

		/// <summary>Puts a reward (type, val, name, num) in the player's present box, with its message.</summary>
		static void AddPresent(PlayerState state, JObject reward, string message)
		{
			var presents = (JArray)state.Data["presents"];
			var present = new JObject { ["id"] = NextId(presents, "id") };
			present.Merge(reward);
			present["message"] = message;
			present["limitDate"] = "";
			presents.Add(present);
			state.Data["status"]["presentNum"] = presents.Count;
		}

		static void GivePresent(PresentModel.Param present, PlayerState state, PresentReceiveModel.Param result)
		{
			var status = (JObject)state.Data["status"];
			switch (present.PresentType)
			{
			case PresentModel.Param.TypeIndex.Money:
				status["money"] = (int)status["money"] + present.num;
				break;
			case PresentModel.Param.TypeIndex.Soul:
				status["soul"] = (int)status["soul"] + present.num;
				break;
			case PresentModel.Param.TypeIndex.Crystal:
				status["crystal"] = (int)status["crystal"] + present.num;
				break;
			case PresentModel.Param.TypeIndex.Item:
				var items = (JArray)state.Data["items"];
				var item = items.FirstOrDefault(i => (string)i["iId"] == present.val);
				if (item == null) items.Add(item = new JObject { ["iId"] = int.Parse(present.val), ["num"] = 0, ["name"] = present.name, ["desc"] = "", ["rarity"] = 1 });
				item["num"] = (int)item["num"] + present.num;
				break;
			case PresentModel.Param.TypeIndex.Weapon:
				for (int i = 0; i < present.num; i++)
				{
					var weapons = (JArray)state.Data["weapons"];
					var weapon = new JObject { ["uwId"] = NextId(weapons, "uwId"), ["weaponId"] = int.Parse(present.val), ["wId"] = int.Parse(present.val), ["name"] = present.name, ["rarity"] = 1, ["level"] = 1, ["levelMax"] = 30 };
					weapons.Add(weapon);
					result.userWeapons.Add(weapon.ToObject<WeaponModel.Param>());
				}
				break;
			case PresentModel.Param.TypeIndex.Card:
				for (int i = 0; i < present.num; i++)
				{
					var cards = (JArray)state.Data["cards"];
					var card = new JObject { ["ucId"] = NextId(cards, "ucId"), ["cId"] = int.Parse(present.val), ["cardId"] = int.Parse(present.val), ["name"] = present.name, ["level"] = 1, ["rarity"] = 1 };
					cards.Add(card);
					result.userCards.Add(card.ToObject<CardModel.Param>());
				}
				break;
			}
		}

		/// <summary>
		/// The stamp card; the day's first call stamps the next day of the card, puts its reward in the
		/// present box and names it in getLoginBonus.
		/// </summary>
		static LoginStampModel.Param LoginStampCard(PlayerState state)
		{
			var card = (JObject)state.Data["loginStamp"];
			var stamps = (JArray)card["stamps"];
			var result = new LoginStampModel.Param { description = (string)card["description"] };
			string today = System.DateTime.Now.ToString("yyyy-MM-dd");
			int given = (int)card["given"];
			if ((string)card["lastDay"] != today && given < stamps.Count)
			{
				var stamp = stamps[given];
				AddPresent(state, StampPresent(stamp), "Login stamp");
				card["given"] = ++given;
				card["lastDay"] = today;
				result.getLoginBonus.name = (string)stamp["name"];
			}
			result.totalStampCount = given - 1;
			for (int i = 0; i < stamps.Count; i++)
			{
				var info = stamps[i].ToObject<LoginStampModel.LoginStampInfo>();
				info.number = i;
				result.loginStampList.Add(info);
			}
			result.totalLoginCount = given;
			return result;
		}

		/// <summary>The present (type, val, name, num) that a login stamp's or login slot's reward makes.</summary>
		static JObject StampPresent(JToken stamp)
		{
			var stampType = (LoginStampModel.LoginStampInfo.TypeIndex)(int)stamp["type"];
			var presentType = stampType == LoginStampModel.LoginStampInfo.TypeIndex.Gold ? PresentModel.Param.TypeIndex.Money
				: stampType == LoginStampModel.LoginStampInfo.TypeIndex.Crystal ? PresentModel.Param.TypeIndex.Crystal
				: stampType == LoginStampModel.LoginStampInfo.TypeIndex.Soul ? PresentModel.Param.TypeIndex.Soul
				: stampType == LoginStampModel.LoginStampInfo.TypeIndex.Weapon ? PresentModel.Param.TypeIndex.Weapon
				: PresentModel.Param.TypeIndex.Item;
			var info = stamp.ToObject<LoginStampModel.LoginStampInfo>();
			string val = presentType == PresentModel.Param.TypeIndex.Item ? info.iId.ToString() : presentType == PresentModel.Param.TypeIndex.Weapon ? info.wId.ToString() : "0";
			return new JObject { ["type"] = (int)presentType, ["val"] = val, ["name"] = stamp["name"], ["num"] = info.Num };
		}

		/// <summary>
		/// The hourly login slot: its rewards' counts, and the slot to take and when it opens; the first look
		/// of a new day starts the slots again, the first one open since midnight.
		/// </summary>
		static LoginSlotDataKr LoginSlotStatus(PlayerState state)
		{
			var slot = (JObject)state.Data["loginSlot"];
			int now = (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			if (now >= (int)slot["resetAt"])
			{
				slot["slotId"] = 1;
				slot["avaiableAt"] = slot["resetAt"];
				slot["resetAt"] = (int)new System.DateTimeOffset(System.DateTime.Today.AddDays(1)).ToUnixTimeSeconds();
			}
			var status = slot.ToObject<LoginSlotDataKr>();
			status.stkr = now;
			status.certainSum = slot["rewards"].Select(r => r.ToObject<LoginStampModel.LoginStampInfo>().Num).ToList();
			return status;
		}

		/// <summary>Which of the book's filters a monster falls under: not met, met, or defeated.</summary>
		static ConfigModel.Param.FilterTypeMonsterBook MonsterBookFilter(MonsterBook.MonsterInfo monster)
		{
			if (!monster.IsEncountered()) return ConfigModel.Param.FilterTypeMonsterBook.None;
			return monster.destroyNum > 0 ? ConfigModel.Param.FilterTypeMonsterBook.Defeated : ConfigModel.Param.FilterTypeMonsterBook.Seen;
		}

		/// <summary>The next free number id of a list of the player's things.</summary>
		static string NextId(JArray list, string key)
		{
			return (list.Select(x => int.Parse((string)x[key])).DefaultIfEmpty(0).Max() + 1).ToString();
		}
	}
}
