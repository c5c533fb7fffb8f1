using UnityEngine;

/// <summary>
/// 曲射弾: a bullet lobbed from where it was shot to a landing point over a set time along an arc;
/// it bursts where it lands.
/// </summary>
public class CurveBulletController : BulletController
{
	Vector3 startPosition;
	Vector3 endPosition;
	iTween.EaseType easeType = iTween.EaseType.linear;
	float moveTime;
	float height;
	float moveTimer;
	bool isCurve;

	/// <summary>
	/// Sends the bullet to the end point in the given seconds, peaking at the given height above the
	/// straight line.
	/// </summary>
	public void SetupEndPosition(Vector3 end, iTween.EaseType easeType, float time, float height)
	{
		startPosition = myTransform.position;
		endPosition = end;
		this.easeType = easeType;
		moveTime = Mathf.Max(0.01f, time);
		this.height = height;
		moveTimer = 0f;
		isCurve = true;
		isBurstedMove = false;
		SetVelocity(Vector3.zero);
	}

	protected override void Update()
	{
		if (!isCurve)
		{
			base.Update();
			return;
		}
		float deltaTime = Singleton<TimeManager>.I.DeltaTime3D;
		timer += deltaTime;
		moveTimer += deltaTime;
		float t = Mathf.Clamp01(moveTimer / moveTime);
		float eased = Ease(t);
		Vector3 position = Vector3.Lerp(startPosition, endPosition, eased);
		// A parabola over the straight line: 0 at both ends, height at the middle.
		position.y += height * 4f * t * (1f - t);
		Vector3 move = position - myTransform.position;
		if (move.sqrMagnitude > 0f)
		{
			myTransform.rotation = Util.LookRotation(move);
		}
		myTransform.position = position;
		if (t >= 1f)
		{
			isCurve = false;
			Burst();
		}
	}

	float Ease(float t)
	{
		switch (easeType)
		{
		case iTween.EaseType.easeInSine:
			return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
		case iTween.EaseType.easeOutSine:
			return Mathf.Sin(t * Mathf.PI * 0.5f);
		default:
			return t;
		}
	}
}
