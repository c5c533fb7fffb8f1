using UnityEngine;

/// <summary>Geometry helpers for characters on the stage.</summary>
public static class CharacterUtility
{
	/// <summary>Where a hit aimed at target lands: its weak point, seen from the attacker.</summary>
	public static Vector3 CalcAttackCollisionPoint(StageObject target, Character attacker)
	{
		Transform weakPoint = target.GetWeakPointTransform(attacker);
		return weakPoint != null ? weakPoint.position : target.myTransform.position;
	}

	/// <summary>The radius a hit aimed at target must cover.</summary>
	public static float CalcAttackTargetRadius(StageObject target, Character attacker)
	{
		return target.GetWeakPointRadius();
	}

	/// <summary>
	/// A position for chara kept on the stage floor: never below the ground, and not inside the
	/// owner (pushed out along the line from the owner by the character's radius).
	/// </summary>
	public static Vector3 CorrectPosition(Vector3 pos, Vector3 ownerPos, Character chara)
	{
		Vector3 corrected = pos;
		if (corrected.y < 0f)
		{
			corrected.y = 0f;
		}
		Vector3 diff = corrected - ownerPos;
		diff.y = 0f;
		float radius = chara != null ? chara.GetRadius() : 0f;
		if (diff.magnitude < radius)
		{
			Vector3 dir = diff.sqrMagnitude > 0f ? diff.normalized : Vector3.forward;
			corrected = new Vector3(ownerPos.x, corrected.y, ownerPos.z) + dir * radius;
		}
		return corrected;
	}

	/// <summary>Puts back the shaders of an object's materials (visual only: nothing to do without a screen).</summary>
	public static void CheckShader(GameObject obj)
	{
	}
}
