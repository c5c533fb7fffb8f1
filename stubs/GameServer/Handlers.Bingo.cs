// Stand-in for the game's server: the event bingo sheet, its squares (missions the quests clear) and
// the rewards of the lines they make.
using System.Linq;
using App.Network;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Handlers
	{
		/// <summary>The rows, columns and diagonals of a 3 by 3 sheet, as square positions.</summary>
		static readonly int[][] BingoLines =
		{
			new[] { 0, 1, 2 }, new[] { 3, 4, 5 }, new[] { 6, 7, 8 },
			new[] { 0, 3, 6 }, new[] { 1, 4, 7 }, new[] { 2, 5, 8 },
			new[] { 0, 4, 8 }, new[] { 2, 4, 6 },
		};

		static void RegisterBingo(Server server, PlayerState state)
		{
			// the running event: its bingo sheet, its locations and their quests
			server.Handle(QuestEventListModel.URL, request => new QuestEventListModel { result = state.Data["event"].ToObject<QuestEventListModel.Param>() });

			server.Handle(BingoInfoModel.INFO_URL, request =>
			{
				var sheet = BingoSheet(state, request.Param<BingoInfoSendParam>().bingoId);
				var reply = new BingoInfoModel { result = new BingoInfoModel.Param { bingoInfo = new System.Collections.Generic.List<BingoInfoModel.SheetInfo>() } };
				if (sheet == null) reply.Error = Error.ERR_QUEST_NOT_OPEN;
				else reply.result.bingoInfo.Add(SheetInfo(sheet));
				return reply;
			});

			// the squares cleared since the last look are stamped; each line they complete sends its reward to the present box
			server.Handle(BingoInfoModel.RESULT_URL, request =>
			{
				var sheet = BingoSheet(state, request.Param<BingoResultSendParam>().bingoId);
				var reply = new BingoInfoModel { result = new BingoInfoModel.Param { bingoInfo = new System.Collections.Generic.List<BingoInfoModel.SheetInfo>() } };
				if (sheet == null)
				{
					reply.Error = Error.ERR_QUEST_NOT_OPEN;
					return reply;
				}
				foreach (var square in sheet["squares"].Where(s => (int)s["cleared"] == 1)) square["achieved"] = 1;
				var achieved = sheet["squares"].Where(s => (int)s["achieved"] == 1).Select(s => (int)s["position"]).ToList();
				int lines = BingoLines.Count(line => line.All(achieved.Contains));
				int before = (int)sheet["lineCurrentNum"];
				var rewards = new QuestCompleteModel.RewardInfo();
				var lineRewards = (JArray)sheet["lineRewards"];
				for (int i = before; i < lines && i < lineRewards.Count; i++)
				{
					// the reward waits in the present box
					int money = (int)lineRewards[i]["money"];
					rewards.getMoney += money;
					AddPresent(state, new JObject { ["type"] = (int)PresentModel.Param.TypeIndex.Money, ["val"] = "0", ["name"] = lineRewards[i]["rewardName"], ["num"] = money }, "Bingo line " + (i + 1));
					lineRewards[i]["achieved"] = 1;
				}
				sheet["lineCurrentNum"] = lines;
				var info = SheetInfo(sheet);
				info.isPlayBingoEffect = lines > before;
				info.bingoRewards = rewards;
				reply.result.bingoInfo.Add(info);
				return reply;
			});
		}

		static JObject BingoSheet(PlayerState state, int bingoId)
		{
			return (JObject)state.Data["bingo"].FirstOrDefault(b => (int)b["bingoId"] == bingoId);
		}

		static BingoInfoModel.SheetInfo SheetInfo(JObject sheet)
		{
			var info = sheet.ToObject<BingoInfoModel.SheetInfo>();
			info.squareInfo = sheet["squares"].Select(s => new BingoInfoModel.SquareInfo { position = (int)s["position"], mission = s.ToObject<TownMissionModel.Param>() }).ToList();
			info.lineRewardList = sheet["lineRewards"].Select((r, i) => new BingoInfoModel.LineRewardInfo { lineNum = i + 1, mission = r.ToObject<TownMissionModel.Param>() }).ToList();
			return info;
		}
	}
}
