/// <summary>Ids of the stage manager's states that other code compares with.</summary>
public static class StageState
{
	public const int GamePlay = (int)StageManager.State.Playing;
}
