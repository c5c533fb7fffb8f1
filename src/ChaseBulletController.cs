using UnityEngine;

/// <summary>
/// 追尾弾: a bullet that turns toward the shooter's target every frame and flies where it faces.
/// If the target dies or leaves, it flies straight on.
/// </summary>
public class ChaseBulletController : BulletController
{
	/// <summary>
	/// How fast the bullet turns toward its target, as a lerp factor per second.
	/// </summary>
	[SerializeField] protected float rotateSpeed = 5f;

	protected StageObject target;

	protected override void Start()
	{
		base.Start();
		if (shooter != null)
		{
			target = shooter.TargetObject;
		}
		isBurstedMove = true;
	}

	protected override void Update()
	{
		base.Update();
		if (speed <= 0f)
		{
			return;
		}
		if (target != null && (target.IsDead() || !target.gameObject.activeInHierarchy))
		{
			target = null;
		}
		if (target == null)
		{
			return;
		}
		Vector3 targetPosition = target.GetWeakPointTransform(null).position;
		Vector3 toTarget = targetPosition - myTransform.position;
		if (toTarget.sqrMagnitude <= 0f)
		{
			return;
		}
		float deltaTime = Singleton<TimeManager>.I.DeltaTime3D;
		myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Util.LookRotation(toTarget), Mathf.Clamp01(rotateSpeed * deltaTime));
	}

	/// <summary>
	/// Moves on with the velocity the bullet has, no longer turning.
	/// </summary>
	protected void SetUpdateVelocity()
	{
		Move(Singleton<TimeManager>.I.DeltaTime3D);
	}
}
