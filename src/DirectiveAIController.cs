/// <summary>
/// The AI of a party member in a domination quest, which follows the directions given to the
/// party.
/// </summary>
public class DirectiveAIController : PlayableAIController
{
	protected override string GetAIPath(Refer.WeaponType weaponType, int aiType)
	{
		return AI_PATH + "Directive/" + weaponType + "_" + aiType;
	}
}
