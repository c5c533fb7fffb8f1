/// <summary>
/// Tournament ticket vote: the request sends count, vote id, number and section; the response
/// returns the updated current round.
/// </summary>
public class VoteTournamentExecModel : BaseModel
{
	public class Param
	{
		public VoteTournamentModel.TournamentInfo current;
	}

	public class PostParameter
	{
		public int useNum;

		public int voteId;

		public int no;

		public int section;
	}

	public static readonly string URL = "ajax/ranking-tournament/ticket-exe-vote";

	public Param result;
}
