/*
 * Models the bingo server responses. A Param holds the sheets, each sheet holds squares and line
 * rewards, and every square and line wraps a TownMissionModel.Param mission. Sheet and square
 * checks read that mission's IsCleared and IsAchieved flags; a square counts as newly cleared when
 * it is cleared but not yet achieved.
 */
using System.Collections.Generic;

public class BingoInfoModel : BaseModel
{
	public static string INFO_URL = "ajax/bingo/info";

	public static string RESULT_URL = "ajax/bingo/result";

	public Param result;

	public class Param
	{
		public List<SheetInfo> bingoInfo;

		/// <summary>
		/// A null list gives false; otherwise returns true as soon as any sheet has a square that
		/// is cleared but not yet achieved.
		/// </summary>
		public bool IsCurrentClearMissiton()
		{
			if (bingoInfo == null)
			{
				return false;
			}
			foreach (SheetInfo item in bingoInfo)
			{
				if (item.IsCurrentClear())
				{
					return true;
				}
			}
			return false;
		}
	}

	public class SheetInfo
	{
		public List<string> dialogText = new List<string>();

		public string bgAsset;

		public string logoAsset;

		public int sheetMaxNum;

		public int sheetCurrentNum;

		public int squareCurrentNum;

		public int lineCurrentNum;

		public List<SquareInfo> squareInfo = new List<SquareInfo>();

		public TownMissionModel.Param sheetReward;

		public List<LineRewardInfo> lineRewardList = new List<LineRewardInfo>();

		public bool isPlayBingoEffect;

		public QuestCompleteModel.RewardInfo bingoRewards;

		public QuestCompleteModel.ResultAdvancedJobItem advancedJobItemRewards;

		public string seNames;

		/// <summary>
		/// Clamps the index to the last entry: with three line rewards and lineCurrentNum 5, it
		/// returns index 2. Expects lineRewardList to hold at least one entry.
		/// </summary>
		public LineRewardInfo GetCurrentLineInfo()
		{
			if (lineCurrentNum >= lineRewardList.Count)
			{
				return lineRewardList[lineRewardList.Count - 1];
			}
			return lineRewardList[lineCurrentNum];
		}

		public bool IsPlayBingoEffect()
		{
			return isPlayBingoEffect;
		}

		public bool IsCurrentClear()
		{
			for (int i = 0; i < squareInfo.Count; i++)
			{
				if (squareInfo[i].IsCurrentClear())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A square passes if its mission is achieved or cleared, and one that is neither makes the
		/// sheet incomplete. A sheet with no squares counts as complete.
		/// </summary>
		public bool IsComplete()
		{
			for (int i = 0; i < squareInfo.Count; i++)
			{
				if (squareInfo[i].mission.IsAchieved)
				{
					continue;
				}
				if (!squareInfo[i].mission.IsCleared)
				{
					return false;
				}
			}
			return true;
		}

		public bool IsLastSheet()
		{
			return sheetCurrentNum == sheetMaxNum;
		}

		/// <summary>
		/// Appends to the caller's list rather than replacing it. Names are split on commas without
		/// trimming, so "a,b" adds "Sound/SE/a.wav" and "Sound/SE/b.wav". A null or empty seNames
		/// adds nothing.
		/// </summary>
		public void GetSeNames(List<string> paths)
		{
			if (!string.IsNullOrEmpty(seNames))
			{
				string[] array = seNames.Split(',');
				for (int i = 0; i < array.Length; i++)
				{
					paths.Add(AssetModel.Sound.GetAssetPath(array[i]));
				}
			}
		}
	}

	public class RewardInfo
	{
		public string rewardImage;

		public string rewardText;

		public string rewardName;

		public int type;

		public string val;
	}

	public class SquareInfo
	{
		public TownMissionModel.Param mission;

		public int position;

		public bool IsCurrentClear()
		{
			// A square without a mission never counts as cleared.
			if (mission != null)
			{
				return mission.IsCleared && !mission.IsAchieved;
			}
			return false;
		}
	}

	public class LineRewardInfo
	{
		public TownMissionModel.Param mission;

		public int lineNum;
	}
}
