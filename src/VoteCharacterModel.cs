/*
 * Models a ranking ballot. PostParameter sends location, mode, section, the npc user and the
 * ticket count. Param returns the status, ticket counts and rank list.
 */
using System.Collections.Generic;

public class VoteCharacterModel : BaseModel
{
	public static string URL = "ajax/ranking/ballot";

	public Param result;

	public class Param
	{
		public int status;

		public int level;

		public int remainingNum;

		public int hasTicketNum;

		public List<VoteTopModel.VoteRankInfo> rank = new List<VoteTopModel.VoteRankInfo>();
	}

	public class PostParameter
	{
		public int locationId;

		public int mode;

		public int section;

		public int npcUserId;

		public int ticketNum;
	}
}
