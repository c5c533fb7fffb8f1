/// <summary>
/// The AI of a party member in a quest where the player switches between members: it runs the
/// members the player is not operating.
/// </summary>
public class PlayableAIController : FriendAIController
{
	protected override string GetAIPath(Refer.WeaponType weaponType, int aiType)
	{
		return AI_PATH + "Playable/" + weaponType + "_" + aiType;
	}
}
