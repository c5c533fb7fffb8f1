using UnityEngine;

/// <summary>
/// Breath attack: a box attack whose box shrinks as the breath weakens
/// (ShadowCloneAttackInsideRectField).
/// </summary>
public class CharacterStatusAttackInsideRectField : CharacterStatusAttackInsideField
{
	protected override Refer.Status FieldStatus { get { return Refer.Status.AttackInsideRectField; } }

	protected override ShadowCloneAttackInsideField AddField(GameObject fieldObject)
	{
		return fieldObject.AddComponent<ShadowCloneAttackInsideRectField>();
	}
}
