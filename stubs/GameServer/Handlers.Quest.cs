// Stand-in for the game's server: quests. The generate request builds the battle (stages, enemies,
// monsters and drops) of a quest the player may play from the seeded quest data; completing a quest
// marks it cleared in the area and gives the drops of the defeated enemies, the exp and the gold (and
// grades a tower time attack); continues take crystals; retiring ends the play.
using System;
using System.Collections.Generic;
using System.Linq;
using App.Network;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Handlers
	{
		/// <summary>Crystals one continue costs.</summary>
		const int ContinueCost = 50;

		static void RegisterQuest(Server server, PlayerState state)
		{
			server.Handle(QuestGenerateModel.addres, request =>
			{
				var send = request.Param<QuestGenerateModel.RequestSendForm>();
				var reply = new QuestGenerateModel();
				var listed = FindOpenQuest(state, send.qid);
				string battle = (string)listed?["battle"] ?? send.qid.ToString();
				var quest = listed == null ? null : state.Data["questBattles"]?[battle] as JObject;
				if (quest == null)
				{
					reply.Error = Error.ERR_QUEST_NOT_OPEN;
					return reply;
				}
				reply.result = GenerateQuest(state, quest, send);
				StartPlay(state, send.qt, send.qid, battle);
				return reply;
			});

			server.Handle(QuestCompleteModel.URL, request =>
			{
				var reply = new QuestCompleteModel();
				var playing = state.Data["playing"] as JObject;
				if (playing == null || (string)playing["qt"] != (string)request.Body?["qt"])
				{
					reply.Error = Error.ERR_QUEST_NOT_OPEN;
					return reply;
				}
				var quest = (JObject)state.Data["questBattles"][(string)playing["battle"]];
				CompleteQuest(state, quest, (int)playing["qid"], request.Body, reply.result);
				if (playing["floor"] != null) ClearFloor(state, (int)playing["floor"], reply.result);
				state.Data.Remove("playing");
				return reply;
			});

			server.Handle(QuestContinueModel.URL_ONE, request =>
			{
				var send = request.Param<QuestContinueSendParam>();
				var reply = new QuestContinueModel();
				var playing = state.Data["playing"] as JObject;
				var status = (JObject)state.Data["status"];
				if (playing == null || (string)playing["qt"] != send.qt)
				{
					reply.Error = Error.ERR_QUEST_NOT_OPEN;
					return reply;
				}
				if ((int)status["crystal"] < ContinueCost)
				{
					reply.Error = Error.ERR_CRYSTAL_NOT_ENOUGH;
					return reply;
				}
				status["crystal"] = (int)status["crystal"] - ContinueCost;
				playing["continues"] = (int)playing["continues"] + 1;
				playing["ct"] = send.qt + "-c" + playing["continues"];
				reply.result.ct = (string)playing["ct"];
				reply.result.crystal = (int)status["crystal"];
				return reply;
			});

			server.Handle(QuestContinueModel.URL_ROD, request =>
			{
				var send = request.Param<QuestActionContinueSendParam>();
				var reply = new QuestContinueModel();
				var playing = state.Data["playing"] as JObject;
				if (playing == null || (string)playing["qt"] != send.qt)
				{
					reply.Error = Error.ERR_QUEST_NOT_OPEN;
					return reply;
				}
				// a revive with an action costs nothing: only the continue token moves on
				playing["continues"] = (int)playing["continues"] + 1;
				playing["ct"] = send.qt + "-c" + playing["continues"];
				reply.result.ct = (string)playing["ct"];
				reply.result.crystal = (int)state.Data["status"]["crystal"];
				foreach (int userId in send.targetUserIds)
				{
					reply.result.userContinueTokens.Add(new QuestGenerateModel.UserContinueToken { userId = userId, continueToken = reply.result.ct });
				}
				return reply;
			});

			server.Handle(QuestRetireModel.URL, request =>
			{
				var reply = new QuestRetireModel();
				var playing = state.Data["playing"] as JObject;
				if (playing == null || (string)playing["qt"] != (string)request.Body?["qt"])
				{
					reply.Error = Error.ERR_QUEST_NOT_OPEN;
					return reply;
				}
				// a retired quest gives nothing
				state.Data.Remove("playing");
				reply.result.userStatus = state.Data["status"].ToObject<UserStatusModel.Param>();
				reply.result.items = state.Data["items"].ToObject<List<ItemModel.Param>>();
				return reply;
			});
		}

		/// <summary>A play of a quest's battle begins: the quest complete, its continues and the retire take its token.</summary>
		static void StartPlay(PlayerState state, string qt, int questId, string battle)
		{
			state.Data["playing"] = new JObject { ["qt"] = qt, ["ct"] = qt, ["qid"] = questId, ["battle"] = battle, ["continues"] = 0 };
		}

		/// <summary>
		/// The battle of a seeded quest: each stage's enemies with the parameters of their monsters and
		/// their drops, the monster table, and the skills and attacks of the deck's and the chosen helper's cards
		/// (their weapons' normal attacks and their action skills) and of the monsters.
		/// </summary>
		static QuestGenerateModel.Param GenerateQuest(PlayerState state, JObject quest, QuestGenerateModel.RequestSendForm send)
		{
			var monsters = (JObject)state.Data["monsterMaster"];
			var param = new QuestGenerateModel.Param
			{
				qt = send.qt,
				questGameType = (int?)quest["questGameType"] ?? 0,
				questGameVal = (int?)quest["questGameVal"] ?? 0,
				totalFloor = (int?)quest["totalFloor"] ?? 0,
				timeAttackVal = (int?)quest["timeAttackVal"] ?? 0,
				respawnTime = 3000,
			};
			param.continueCostList.one = ContinueCost;
			param.continueCostList.all = ContinueCost;
			var skillIds = new List<int>();
			foreach (JObject stageSeed in (JArray)quest["stages"])
			{
				var stage = new QuestGenerateModel.Stage
				{
					stageId = (int)stageSeed["stageId"],
					mapId = (int)stageSeed["mapId"],
					sCaption = (string)stageSeed["caption"],
				};
				foreach (JObject enemySeed in (JArray)stageSeed["enemies"])
				{
					int monsterId = (int)enemySeed["monsterId"];
					var monster = (JObject)monsters[monsterId.ToString()];
					// one parameter set for each kind of monster on the stage
					if (!stage.stageEnemyParams.Exists(p => (int)p.monsterId == monsterId))
					{
						var enemyParam = monster.ToObject<QuestGenerateModel.Stage.EnemyParam>();
						enemyParam.smonId = monsterId;
						enemyParam.monsterId = monsterId;
						enemyParam.scale = 1f;
						stage.stageEnemyParams.Add(enemyParam);
					}
					stage.stageEnemies.Add(new QuestGenerateModel.Stage.Enemy
					{
						id = (int)enemySeed["id"],
						spawnId = (int)enemySeed["spawnId"],
						smonId = monsterId,
						itemId = (int?)enemySeed["itemId"] ?? 0,
						dropNum = (int?)enemySeed["dropNum"] ?? 0,
						boss = (int?)enemySeed["boss"] ?? 0,
					});
					if (!param.monsters.Exists(m => m.id == monsterId))
					{
						var data = monster.ToObject<QuestGenerateModel.Monster>();
						param.monsters.Add(data);
						skillIds.AddRange(new[] { data.skillId1, data.skillId2, data.skillId3, data.skillId4 });
					}
				}
				param.stageDatas.Add(stage);
			}
			var deck = state.Data["decks"].FirstOrDefault(d => (int)d["deckNo"] == send.did) ?? state.Data["decks"].First();
			var cards = deck["units"].Select(unit => state.Data["cards"].FirstOrDefault(c => (string)c["ucId"] == (string)unit["ucId"])).ToList();
			// the chosen helper fights too, with its own weapon's attacks
			cards.Add(state.Data["helpers"].FirstOrDefault(h => (int)h["userInfo"]["id"] == send.fid)?["unit"]["Card"]);
			foreach (var card in cards)
			{
				if (card == null) continue;
				for (int i = 0; i < 3; i++) skillIds.Add(InGameUtility.NORMAL_ATTACK_BASE + (int)card["weaponType"] * 100 + i);
				foreach (string slot in new[] { "asId1", "asId2", "asExtId1", "asExtId2" }) skillIds.Add((int?)card[slot] ?? 0);
			}
			var skills = (JObject)state.Data["battleSkills"];
			foreach (int skillId in skillIds.Distinct())
			{
				var skill = skills[skillId.ToString()] as JObject;
				if (skill == null) continue;
				var actionSkill = skill.ToObject<QuestGenerateModel.ActionSkill>();
				actionSkill.skillId = skillId;
				param.actionSkills.Add(actionSkill);
			}
			param.attacks = state.Data["battleAttacks"].ToObject<List<QuestGenerateModel.Attack>>();
			return param;
		}

		/// <summary>
		/// Records the clear and gives what the play earned: the quest's exp and gold, the exp of the
		/// defeated enemies, the gold and items picked up (as much as the defeated enemies dropped), and
		/// the exp to the cards that went.
		/// </summary>
		static void CompleteQuest(PlayerState state, JObject quest, int questId, JObject send, QuestCompleteModel.Param result)
		{
			var status = (JObject)state.Data["status"];
			var monsters = (JObject)state.Data["monsterMaster"];
			result.userStatus.before = status.ToObject<UserStatusModel.Param>();

			var destroyed = new HashSet<int>(send["destroyEnemyIds"]?.ToObject<List<int>>() ?? new List<int>());
			var picked = send["itemIds"]?.ToObject<List<int>>() ?? new List<int>();
			int exp = (int)quest["exp"];
			int droppedGold = 0;
			var rewards = new QuestCompleteModel.RewardInfo();
			foreach (JObject stage in (JArray)quest["stages"])
			{
				foreach (JObject enemy in (JArray)stage["enemies"])
				{
					if (!destroyed.Contains((int)enemy["id"])) continue;
					var monster = (JObject)monsters[(string)enemy["monsterId"]];
					exp += (int)monster["exp"];
					droppedGold += (int)monster["gold"];
					int itemId = (int?)enemy["itemId"] ?? 0;
					int num = 0;
					for (int i = Math.Max(1, (int?)enemy["dropNum"] ?? 1); itemId != 0 && i > 0 && picked.Remove(itemId); i--) num++;
					if (num > 0) rewards.getItems.Add(GiveItem(state, itemId, num));
				}
			}
			rewards.getMoney = (int)quest["gold"] + Math.Min(droppedGold, (int?)send["gold"] ?? 0);
			status["money"] = (int)status["money"] + rewards.getMoney;
			GiveUserExp(status, exp);
			result.retRewards.questRewards = rewards;

			foreach (string ueId in send["partyUeIds"]?.ToObject<List<string>>() ?? new List<string>())
			{
				var unit = state.Data["decks"].SelectMany(d => d["units"]).FirstOrDefault(u => (string)u["ueId"] == ueId);
				var card = unit == null ? null : state.Data["cards"].FirstOrDefault(c => (string)c["ucId"] == (string)unit["ucId"]);
				if (card == null) continue;
				card["exp"] = ((int?)card["exp"] ?? 0) + exp;
				result.userCards.Add(new QuestCompleteModel.UserCard { ucId = (string)card["ucId"], cId = (int)card["cId"], exp = (int)card["exp"], level = (int)card["level"] });
			}

			// the area's quest shows as cleared (a complete clear stays complete), the quests its clear makes appear show and the locations it opens (openedBy) open; a co-op quest is in no area
			var listed = AllQuests(state).FirstOrDefault(q => (int)q["questId"] == questId);
			if (listed != null) listed["questStatus"] = Math.Max((int)listed["questStatus"], (int)QuestModel.Param.Status.ClearedHalfway);
			foreach (var location in AllLocations(state).Where(l => (int?)l["openedBy"] == questId)) location["isLock"] = false;
			if (quest["gradeBorders"] != null)
			{
				result.retRewards.towerAttackRewards = GradeTower(quest, send, destroyed, rewards, listed);
			}
			result.userStatus.after = status.ToObject<UserStatusModel.Param>();
		}

		/// <summary>
		/// The record of a tower time attack: the floors cleared (all of them when every enemy fell), the
		/// time left, its grade (one for each of the quest's borders of seconds left that it reached, only
		/// when the tower was cleared), the same grade for the drops, the items, and whether it beat the
		/// best time left.
		/// </summary>
		static QuestCompleteModel.TowerAttackRewards GradeTower(JObject quest, JObject send, HashSet<int> destroyed, QuestCompleteModel.RewardInfo rewards, JObject clear)
		{
			bool allClear = ((JArray)quest["stages"]).SelectMany(st => st["enemies"]).All(e => destroyed.Contains((int)e["id"]));
			int restTime = (int?)send["restTime"] ?? 0;
			int grade = allClear ? quest["gradeBorders"].Count(b => restTime >= (int)b * 1000) : 0;
			var tower = new QuestCompleteModel.TowerAttackRewards
			{
				totalFloor = (int)quest["totalFloor"],
				clearFloor = allClear ? (int)quest["totalFloor"] : (int?)send["clearFloorNum"] ?? 0,
				allClear = allClear ? 1 : 0,
				restTime = allClear ? restTime : 0,
				timeAttackGrade = grade,
				grade = grade,
				newRecord = allClear && restTime > ((int?)clear["bestRestTime"] ?? -1) ? 1 : 0,
			};
			if (tower.IsNewRecord) clear["bestRestTime"] = restTime;
			foreach (var item in rewards.getItems)
				for (int i = 0; i < item.num; i++) tower.rewards.getItems.Add(item.iId);
			return tower;
		}

		/// <summary>Adds items to the player's and answers what was given.</summary>
		static ItemModel.Param GiveItem(PlayerState state, int itemId, int num)
		{
			var items = (JArray)state.Data["items"];
			var item = items.FirstOrDefault(i => (int)i["iId"] == itemId) as JObject;
			if (item == null)
			{
				var master = state.Data["itemMaster"]?[itemId.ToString()] as JObject;
				item = new JObject { ["iId"] = itemId, ["num"] = 0, ["name"] = (string)master?["name"] ?? string.Empty, ["desc"] = (string)master?["desc"] ?? string.Empty, ["rarity"] = (int?)master?["rarity"] ?? 1 };
				items.Add(item);
			}
			item["num"] = (int)item["num"] + num;
			var given = item.ToObject<ItemModel.Param>();
			given.num = num;
			return given;
		}

		/// <summary>Adds exp to the player; each level needs 100 more than the one before.</summary>
		static void GiveUserExp(JObject status, int exp)
		{
			status["exp"] = (int)status["exp"] + exp;
			while ((int)status["exp"] >= (int)status["expNext"])
			{
				status["level"] = (int)status["level"] + 1;
				status["expPrev"] = (int)status["expNext"];
				status["expNext"] = (int)status["expNext"] + 100 * (int)status["level"];
			}
		}
	}
}
