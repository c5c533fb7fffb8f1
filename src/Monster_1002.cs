using System.Collections;
using UnityEngine;

/// <summary>
/// Middle monster 1002, which swallows characters and spits them out, and makes things sprout
/// from the ground where it strikes (pilie). Its action events call Pilie, EatDamage and
/// EatRelease.
/// </summary>
public class Monster_1002 : MiddleMonster
{
	/// <summary>
	/// Action event: args are the placed object's name ("xxxx" + 8-digit object id), the delay in
	/// seconds, and optionally the position (the target's by default).
	/// </summary>
	protected void Pilie(object[] args)
	{
		string objectName = (string)args[0];
		float wait = args.Length > 1 ? (float)args[1] : 0f;
		Vector3 pos = args.Length > 2 ? (Vector3)args[2] : GetTargetPosition();
		StartCoroutine(ProcessPilie(pos, wait, objectName));
	}

	protected virtual IEnumerator ProcessPilie(Vector3 pos, float wait, string objectName)
	{
		yield return new WaitForSeconds(wait);

		// The object id is the 8 characters after the first 4 of the name.
		Singleton<StageManager>.I.PopPlacementObject(int.Parse(objectName.Substring(4, 8)), pos, Quaternion.identity, Vector3.one, -1, -1, false);
	}

	/// <summary>
	/// Spits out everyone it holds, each taking the hit attackId of the current attack.
	/// </summary>
	public virtual void EatRelease(int attackId)
	{
		EatDamage(attackId);
		ReleaseAllCatchCharacter(true);
	}

	/// <summary>
	/// Hurts everyone it holds with the hit attackId of the current attack, keeping them held.
	/// </summary>
	public virtual void EatDamage(int attackId)
	{
		Character[] catchCharacters = GetCatchCharacters();
		if (catchCharacters == null || currentAttack == null)
		{
			return;
		}
		foreach (Character chara in catchCharacters)
		{
			AttackCollision atkCollider = AttackCollision.CreateAttackBoxCollision(this, gameObject, currentAttack, attackId, Vector3.zero, Vector3.one, string.Empty, 0.1f);
			chara.BeHurt(chara.GetWeakPointTransform(this).gameObject, atkCollider);
		}
	}
}
