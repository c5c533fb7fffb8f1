/*
 * Declares the nested logo, quest logo and quest event enumerations of the partial InGameManager
 * singleton class.
 */
using UnityEngine;

public partial class InGameManager : Singleton<InGameManager>
{
	public enum LogoType
	{
		EpicAppear = 0,
		MissionStartMovieKr,
		VictoryMovieKr,
		MissionCompleteMovieKr,
		MissionStart,
		MissionComplete,
		MissionFailed,
		BossApper,
		Victory,
		Finish,
		RacingGoal,
		DungeonNext,
		TournamentStart

	}

	public enum QuestLogoID
	{
		Normal = 0,
		ElectricSpace

	}

	public enum QuestLogoType
	{
		/// <summary>
		/// Numbering starts at 1, so Victory is 5, and the default value 0 matches no named member.
		/// </summary>
		Start = 1,
		BossAppear,
		Complete,
		Failed,
		Victory

	}

	public enum QuestEventTypeKr
	{
		NONE = 0,
		DEFENSE_MONSTER,
		DESTROY_TARGET_IN_TIME,
		DESTROY_TARGET
	}
}
