/*
 * Models the ranking top screen: banner asset names, ticket counts, candidates and ranks. The
 * lookups scan their lists in order and return the first match or null. Each banner path is built
 * by putting an asset name into one shared folder format.
 */
using System.Collections.Generic;

public class VoteTopModel : BaseModel
{
	public class Param
	{
		private const string ASSET_PATH_FORMAT = "TexturesDL/Vote/{0}";

		public string bgAsset;

		public string logoTex;

		public string votingLogoTex;

		public string primeLogoTex;

		public string helpUrl;

		public string limitData;

		public string collectDate;

		public int remainingNum;

		public int hasTicketNum;

		public List<VoteCandicateInfo> candidates = new List<VoteCandicateInfo>();

		public List<VoteRankInfo> rank = new List<VoteRankInfo>();

		public List<int> topNpcIds = new List<int>();

		public int boarder = 16;

		/// <summary>
		/// Matches on npcUserId and returns null when the npc has no rank entry.
		/// </summary>
		public VoteRankInfo GetRankInfo(int npcId)
		{
			for (int i = 0; i < rank.Count; i++)
			{
				VoteRankInfo voteRankInfo = rank[i];
				if (voteRankInfo.npcUserId == npcId)
				{
					return voteRankInfo;
				}
			}
			return null;
		}

		/// <summary>
		/// Matches on the candidate's userInfo.id, which is a different list from the rank entries.
		/// </summary>
		public VoteCandicateInfo GetCandicateInfo(int npcId)
		{
			for (int i = 0; i < candidates.Count; i++)
			{
				VoteCandicateInfo voteCandicateInfo = candidates[i];
				if (voteCandicateInfo.userInfo.id == npcId)
				{
					return voteCandicateInfo;
				}
			}
			return null;
		}

		public bool HasFinishBanner()
		{
			return !string.IsNullOrEmpty(logoTex);
		}

		/// <summary>
		/// The name is not checked here. string.Format writes a null logoTex as an empty string, so
		/// the result is only the folder prefix. Call HasFinishBanner first.
		/// </summary>
		public string GetFinishBannerPath()
		{
			return string.Format(ASSET_PATH_FORMAT, logoTex);
		}

		/// <summary>
		/// The voting and prime banners follow the same pattern: check with the Has method, then
		/// build the path.
		/// </summary>
		public string GetVotingBannerPath()
		{
			return string.Format(ASSET_PATH_FORMAT, votingLogoTex);
		}

		public bool HasVotingBanner()
		{
			return !string.IsNullOrEmpty(votingLogoTex);
		}

		public bool HasPrimeLogoTex()
		{
			return !string.IsNullOrEmpty(primeLogoTex);
		}

		public string GetPrimeLogoTexPath()
		{
			return string.Format(ASSET_PATH_FORMAT, primeLogoTex);
		}
	}

	public class VoteRankInfo
	{
		public int npcUserId;

		public int rank;

		public int voteNum;

		public int voteMyNum;
	}

	public class VoteCandicateInfo
	{
		public VoteUserInfo userInfo;

		public VoteUserStatus userStatus;

		public bool following;

		public bool follower;

		public bool adventureFlag;

		public VoteEquipmentInfo equipment;

		public CardModel.Param card;

		public WeaponModel.Param weapon;

		public bool[] fragments;

		public int fls;
	}

	public class VoteUserInfo
	{
		public int id;

		public string name;

		public string comment;

		public string lastLogin;
	}

	public class VoteUserStatus
	{
		public int level;
	}

	public class VoteEquipmentInfo
	{
		public string ueid;

		public string ucid;

		public string uwid;

		public string uaid;
	}

	public class PostParameter
	{
		public int locationId;

		public int mode;

		public int section;
	}

	public static string URL = "ajax/ranking/top";

	public Param result;
}
