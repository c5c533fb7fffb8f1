/*
 * Models the ranking tournament screen. Param holds the parts of the asset names and a list of
 * sections. Each section has its current round, past rounds and entries, and each round lists
 * match-ups of entry numbers with votes and win flags. Match-ups are ordered by CompareTo, and
 * MatchUpInfoComparer just forwards to it.
 */
using System;
using System.Collections.Generic;

public class VoteTournamentModel : BaseModel
{
	public class Param
	{
		public string bgAsset;

		public string tournamentUrl;

		public string tournamentAssetBasePath;

		public string tournamentAssetPrefix;

		public string tournamentVoteAssetPrefix;

		public int voteId;

		public int isEventVote;

		public string voteOperationText;

		public List<SectionInfo> sectionList = new List<SectionInfo>();

		public bool IsAssetPathValid
		{
			get
			{
				// All three parts must be non-empty. The path properties below join them with no
				// separator, so any separator has to be part of the base path already.
				return !string.IsNullOrEmpty(tournamentAssetBasePath) && !string.IsNullOrEmpty(tournamentAssetPrefix) && !string.IsNullOrEmpty(tournamentVoteAssetPrefix);
			}
		}

		public string PerformanceAssetPath
		{
			get
			{
				// For example, base A/ and prefix B give A/B.prefab.
				return string.Format("{0}{1}{2}", tournamentAssetBasePath, tournamentAssetPrefix, ".prefab");
			}
		}

		public string VSIconPath
		{
			get
			{
				return string.Format("{0}{1}{2}", tournamentAssetBasePath, tournamentAssetPrefix, "_VSIco.prefab");
			}
		}

		public string ListAnimationAssetPath
		{
			get
			{
				// Uses the vote prefix instead of the main prefix.
				return string.Format("{0}{1}{2}", tournamentAssetBasePath, tournamentVoteAssetPrefix, "_Event_List.anim");
			}
		}

		public bool IsEventVote
		{
			get
			{
				// Only the value 1 counts as an event vote.
				return isEventVote == 1;
			}
		}
	}

	public class SectionInfo
	{
		public int id;

		public string sectionName;

		public TournamentInfo current = new TournamentInfo();

		public List<TournamentInfo> historyList = new List<TournamentInfo>();

		public List<EntryInfo> entryList = new List<EntryInfo>();

		/// <summary>
		/// Returns the card of the first entry whose no matches, or null.
		/// </summary>
		public CardModel.Param FindEntryChracter(int no)
		{
			for (int i = 0; i < entryList.Count; i++)
			{
				if (entryList[i].no == no)
				{
					return entryList[i].card;
				}
			}
			return null;
		}
	}

	public class EntryInfo
	{
		public int no;

		public CardModel.Param card;
	}

	public class TournamentInfo
	{
		public const int INVALID_ROUND = 0;

		public int round;

		public string roundName;

		public int remainingNum;

		public List<MatchUpInfo> matchUpInfoList = new List<MatchUpInfo>();

		public List<int> voteNoList = new List<int>();
	}

	public class MatchUpInfo : IComparable<MatchUpInfo>
	{
		public enum RoundType
		{
			None,
			Final,
			SemiFinal,
			ThirdPlace
		}

		public int roundType;

		public string vsNameTex;

		public string vsNameMaskTex;

		public List<MatchUpCharaInfo> matchUpCharaInfoList = new List<MatchUpCharaInfo>();

		/// <summary>
		/// Equal types compare as 0, and None sorts before every other type. Otherwise the higher
		/// roundType sorts first: Final (1) against ThirdPlace (3) gives 3 - 1 = 2, which puts
		/// Final after ThirdPlace. The order is therefore None, ThirdPlace, SemiFinal, Final.
		/// </summary>
		public int CompareTo(MatchUpInfo dst)
		{
			if (dst.roundType == roundType)
			{
				return 0;
			}
			if (roundType == (int)RoundType.None)
			{
				return -1;
			}
			if (dst.roundType == (int)RoundType.None)
			{
				return 1;
			}
			return dst.roundType - roundType;
		}
	}

	public class MatchUpInfoComparer : IComparer<MatchUpInfo>
	{
		/// <summary>
		/// Lets List.Sort take the MatchUpInfo order as a comparer; lhs must not be null.
		/// </summary>
		public int Compare(MatchUpInfo lhs, MatchUpInfo rhs)
		{
			return lhs.CompareTo(rhs);
		}
	}

	public class MatchUpCharaInfo
	{
		public int votes;

		public int win;

		public int no;

		public bool IsWin
		{
			get
			{
				// Only the value 1 marks a win.
				return win == 1;
			}
		}
	}

	public class PostParameter
	{
		public int lid;
	}

	public static readonly string URL = "ajax/ranking-tournament/top";

	public Param result;
}
