using UnityEngine;

/// <summary>
/// The move of an action skill received from another player: the character that moved, where it
/// ends up and the direction (yaw in degrees) it faces there.
/// </summary>
public class ActionSkillMoveData
{
	public Character Owner;
	public Vector3 Position;
	public float Direction;

	/// <summary>The facing as a rotation about the up axis.</summary>
	public Quaternion Rotation
	{
		get { return Quaternion.Euler(0f, Direction, 0f); }
	}

	/// <summary>Puts the owner at the position, facing the direction.</summary>
	public void Apply()
	{
		if (Owner == null)
		{
			return;
		}
		Owner.myTransform.position = Position;
		Owner.myTransform.rotation = Rotation;
	}
}
