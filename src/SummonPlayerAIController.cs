/// <summary>
/// The AI of a summoned player character while it is out: it fights beside the player who called
/// it until it is sent back.
/// </summary>
public class SummonPlayerAIController : FriendAIController
{
}
