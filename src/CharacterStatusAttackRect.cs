using UnityEngine;

/// <summary>
/// Box attack: like the field attack, but hurts with boxes laid along a bone of the owner
/// (ShadowCloneAttackRect).
/// </summary>
public class CharacterStatusAttackRect : CharacterStatusAttackInsideField
{
	protected override Refer.Status FieldStatus { get { return Refer.Status.AttackRect; } }

	protected override ShadowCloneAttackInsideField AddField(GameObject fieldObject)
	{
		return fieldObject.AddComponent<ShadowCloneAttackRect>();
	}
}
