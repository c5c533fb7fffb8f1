/// <summary>Fixed numbers of the battle: the teams.</summary>
public static class InGameDefines
{
	/// <summary>Team of the user and the party.</summary>
	public const int USER_TEAM_ID = 0;
	/// <summary>Team of the stage's monsters.</summary>
	public const int ENEMY_TEAM_ID = 1;

	/// <summary>A team other than the user's; neutral objects (below 0) are nobody's enemy.</summary>
	public static bool IsEnemyTeam(int teamId)
	{
		return teamId >= 0 && teamId != USER_TEAM_ID;
	}
}
