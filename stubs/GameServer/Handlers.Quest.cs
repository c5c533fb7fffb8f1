// Stand-in for the game's server: quests. The generate request builds the battle (stages, enemies,
// monsters and drops) from the seeded quest data; completing a quest records the clear and gives the
// drops of the defeated enemies, the exp and the gold; continues take crystals; retiring ends the play.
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
				var quest = state.Data["questBattles"]?[send.qid.ToString()] as JObject;
				if (quest == null)
				{
					reply.Error = Error.ERR_QUEST_NOT_OPEN;
					return reply;
				}
				reply.result = GenerateQuest(state, quest, send.qt);
				state.Data["playing"] = new JObject { ["qt"] = send.qt, ["ct"] = send.qt, ["qid"] = send.qid, ["continues"] = 0 };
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
				var quest = (JObject)state.Data["questBattles"][(string)playing["qid"]];
				CompleteQuest(state, quest, (int)playing["qid"], request.Body, reply.result);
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

		/// <summary>
		/// The battle of a seeded quest: each stage's enemies with the parameters of their monsters, the
		/// monster table, and each enemy's drop.
		/// </summary>
		static QuestGenerateModel.Param GenerateQuest(PlayerState state, JObject quest, string qt)
		{
			var monsters = (JObject)state.Data["monsterMaster"];
			var param = new QuestGenerateModel.Param
			{
				qt = qt,
				questGameType = (int?)quest["questGameType"] ?? 0,
				questGameVal = (int?)quest["questGameVal"] ?? 0,
				totalFloor = (int?)quest["totalFloor"] ?? 0,
				timeAttackVal = (int?)quest["timeAttackVal"] ?? 0,
				respawnTime = 3000,
			};
			param.continueCostList.one = ContinueCost;
			param.continueCostList.all = ContinueCost;
			var usedMonsters = new HashSet<int>();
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
						stage.stageEnemyParams.Add(new QuestGenerateModel.Stage.EnemyParam
						{
							smonId = (XorInt)monsterId,
							monsterId = (XorInt)monsterId,
							hp = (XorInt)(int)monster["hp"],
							atk = (XorInt)(int)monster["atk"],
							def = (XorInt)(int)monster["def"],
							hit = (XorInt)(int)monster["hit"],
							agi = (XorInt)(int)monster["agi"],
							level = (XorInt)(int)monster["level"],
							exp = (XorInt)(int)monster["exp"],
							gold = (XorInt)(int)monster["gold"],
							scale = 1f,
							range = (float)monster["range"],
						});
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
					usedMonsters.Add(monsterId);
				}
				param.stageDatas.Add(stage);
			}
			foreach (int monsterId in usedMonsters)
			{
				var monster = (JObject)monsters[monsterId.ToString()];
				param.monsters.Add(new QuestGenerateModel.Monster
				{
					id = monsterId,
					name = (string)monster["name"],
					modelId = (int)monster["modelId"],
					range = (float)monster["range"],
					speed = (float)monster["speed"],
					height = 1f,
				});
			}
			return param;
		}

		/// <summary>
		/// Records the clear and gives what the play earned: the drops of the defeated enemies, their exp
		/// and gold with the quest's own, and the exp of the cards that went.
		/// </summary>
		static void CompleteQuest(PlayerState state, JObject quest, int questId, JObject send, QuestCompleteModel.Param result)
		{
			var status = (JObject)state.Data["status"];
			var monsters = (JObject)state.Data["monsterMaster"];
			result.userStatus.before = status.ToObject<UserStatusModel.Param>();

			var destroyed = new HashSet<int>(send["destroyEnemyIds"]?.ToObject<List<int>>() ?? new List<int>());
			int exp = (int)quest["exp"];
			int gold = (int)quest["gold"];
			var rewards = new QuestCompleteModel.RewardInfo();
			foreach (JObject stage in (JArray)quest["stages"])
			{
				foreach (JObject enemy in (JArray)stage["enemies"])
				{
					if (!destroyed.Contains((int)enemy["id"])) continue;
					var monster = (JObject)monsters[(string)enemy["monsterId"]];
					exp += (int)monster["exp"];
					gold += (int)monster["gold"];
					int itemId = (int?)enemy["itemId"] ?? 0;
					if (itemId != 0) rewards.getItems.Add(GiveItem(state, itemId, Math.Max(1, (int?)enemy["dropNum"] ?? 1)));
				}
			}
			rewards.getMoney = gold;
			status["money"] = (int)status["money"] + gold;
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

			var clears = state.Data["questClears"] as JObject ?? (JObject)(state.Data["questClears"] = new JObject());
			var clear = clears[questId.ToString()] as JObject ?? (JObject)(clears[questId.ToString()] = new JObject { ["count"] = 0, ["bestScore"] = 0 });
			clear["count"] = (int)clear["count"] + 1;
			clear["bestScore"] = Math.Max((int)clear["bestScore"], (int?)send["score"] ?? 0);
			result.userStatus.after = status.ToObject<UserStatusModel.Param>();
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
