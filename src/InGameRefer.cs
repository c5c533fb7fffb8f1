/// <summary>Numbers of the in-game data that code compares with.</summary>
public static class InGameRefer
{
	/// <summary>How an enemy of a stage appears (QuestGenerateModel.Stage.Enemy.appear).</summary>
	public static class EnemyAppearType
	{
		public const int Normal = 0;
		public const int Boss_KeyOn = 1;
		public const int AIChange_Boss = 2;
		public const int AIChange_Member = 3;
		/// <summary>Popped by the monster of its group and cluster (PopEnemyParam), not at the stage's start.</summary>
		public const int Pop = 6;
	}
}
