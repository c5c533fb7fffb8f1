/// <summary>
/// A special action of a player (a loop of an accumulated skill, a parry, ...), with the settings
/// that other parts of the battle read from it.
/// </summary>
public class SpecialAction
{
	/// <summary>
	/// Set from the action's data: while Alma's accumulation loop runs, her stand keeps its default
	/// rotation instead of turning to the target.
	/// </summary>
	public bool resetRotationForAlma;

	public virtual bool IsResetRotationForAlma()
	{
		return resetRotationForAlma;
	}

	/// <summary>Called for each damage the holder is about to take; an action that changes damage overrides it.</summary>
	public virtual void OnEvaluateDamage(DamageData damage)
	{
	}
}
