using UnityEngine;

/// <summary>
/// A bullet that bursts at once in a shape given by the caller (a line drawn on the screen): the
/// burst covers a box of the given scale and rotation, and hurts every opponent inside it.
/// </summary>
public class DeformBurstBulletController : BulletController
{
	Vector3 deformScale = Vector3.one;
	Quaternion deformRotation = Quaternion.identity;
	float effectScale = 1f;

	/// <summary>
	/// Shapes the coming burst: box scale (width, height, length), its rotation, and the scale of
	/// the burst effect.
	/// </summary>
	public void DeformBurst(Vector3 scale, Quaternion rotation, float effectScale)
	{
		deformScale = scale;
		deformRotation = rotation;
		this.effectScale = effectScale;
		myTransform.localScale = Vector3.one * effectScale;
	}

	protected override System.Collections.IEnumerator BurstMulti()
	{
		if (attackCollision != null && Singleton<CharacterManager>.IsValid())
		{
			Quaternion inverse = Quaternion.Inverse(deformRotation);
			Vector3 half = deformScale * 0.5f;
			foreach (Character chara in Singleton<CharacterManager>.I.GetValidCharas())
			{
				if (chara == null || chara.IsDead() || !IsOpponent(chara))
				{
					continue;
				}
				// The weak point is taken into the box's own axes; height is not checked.
				Vector3 local = inverse * (chara.GetWeakPointTransform(null).position - myTransform.position);
				float r = chara.GetWeakPointRadius();
				if (Mathf.Abs(local.x) <= half.x + r && Mathf.Abs(local.z) <= half.z + r)
				{
					chara.BeHurt(chara.GetWeakPointTransform(null).gameObject, attackCollision);
				}
			}
		}
		yield break;
	}

	protected override bool HasBurstArea()
	{
		return true;
	}

	public override bool IsIgnorableFieldBullet()
	{
		return true;
	}
}
