/*
 * A monster whose setup hook returns null instead of a CharacterController.
 */
using UnityEngine;

public class DummyMonster : Monster
{
	protected override CharacterController SetupCharacterController()
	{
		return null;
	}
}
