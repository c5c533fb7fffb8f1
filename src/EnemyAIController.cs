/// <summary>
/// The AI of a monster: it senses characters around it, builds hate against its enemies and lets
/// its AI asset (run by the AIRuntimeController) choose what to do.
/// </summary>
public class EnemyAIController : AIControllerBase
{
	protected const string AI_PATH = "InGame/AI/Enemy/";

	/// <summary>The AI asset of the enemy data's AI number.</summary>
	public string GetAIPath(int ai)
	{
		return AI_PATH + ai;
	}
}
