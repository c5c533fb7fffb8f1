/// <summary>
/// The AI of a monster: it senses characters around it, builds hate against its enemies and lets
/// its AI asset (run by the AIRuntimeController) choose what to do.
/// </summary>
public class EnemyAIController : AIControllerBase
{
}
