/// <summary>
/// The AI of a friendly player character that nobody operates (a helper, or a member whose player
/// left): it follows its leader and fights with the AI asset made for its weapon.
/// </summary>
public class FriendAIController : AIControllerBase
{
	protected const string AI_PATH = "InGame/AI/";

	/// <summary>
	/// The character this one follows.
	/// </summary>
	protected Character leader;

	public override void SetLeaderCharacter(Character leader)
	{
		this.leader = leader;
		PassLeader();
	}

	/// <summary>
	/// Gives the leader to the AI asset's "Leader" parameter, which its follow states read.
	/// </summary>
	protected void PassLeader()
	{
		if (aiRuntimeController == null || aiRuntimeController.controller == null)
		{
			return;
		}
		AISystem.GameObjectParameter param = aiRuntimeController.controller.GetParameter("Leader") as AISystem.GameObjectParameter;
		if (param != null)
		{
			param.Value = leader != null ? leader.gameObject : null;
		}
	}

	/// <summary>
	/// Runs the AI asset for the weapon type and AI kind given.
	/// </summary>
	public void SetupAIController(Refer.WeaponType weaponType, int aiType)
	{
		SetupAIController(GetAIPath(weaponType, aiType));
		PassLeader();
	}

	/// <summary>
	/// Runs the AI of a helper that is to be escorted, which keeps away from the fight.
	/// </summary>
	public void SetupEscortHelperAIController()
	{
		SetupAIController(AI_PATH + "Friend/EscortHelper");
		PassLeader();
	}

	protected virtual string GetAIPath(Refer.WeaponType weaponType, int aiType)
	{
		return AI_PATH + "Friend/" + weaponType + "_" + aiType;
	}
}
