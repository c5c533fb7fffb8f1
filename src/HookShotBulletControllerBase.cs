using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the hook shots: the hook flies out from the shooter's weapon until it hits the stage,
/// reaches the end of its rope or its time runs out, then flies back to the weapon and is removed.
/// Opponents it touches on the way out are hurt and handed to AddAttractEnemy of the hook, if it
/// has one, to be pulled in.
/// </summary>
public class HookShotBulletControllerBase : BulletController
{
	protected Player m_ShootPlayer;
	protected Transform m_Hook;
	protected Transform m_WepTrans;
	protected bool m_IsGoAhead = true;
	/// <summary>
	/// Longest the rope reaches; 0 means no limit.
	/// </summary>
	protected float m_RopeLengthLimit;
	protected float m_SpeedFact = 1f;

	Vector3 m_StartPosition;

	protected virtual bool IsAttracting
	{
		get { return false; }
	}

	public override void Setup(GlobalDataManager.ProjectileWeapon weaponData, Transform startTransform)
	{
		base.Setup(weaponData, startTransform);
		m_WepTrans = startTransform != null ? startTransform : myTransform;
		m_StartPosition = myTransform.position;
		m_IsGoAhead = true;
	}

	public override void SetupBulletController(StageObject shooter, float speed, int nowAttackValue, AttackTable.HitData hitData, float distanceDamageRate = 0f, float choiceRadius = 10f)
	{
		base.SetupBulletController(shooter, speed, nowAttackValue, hitData, distanceDamageRate, choiceRadius);
		m_ShootPlayer = shooter as Player;
	}

	protected override void Start()
	{
		base.Start();
		if (m_Hook == null)
		{
			Transform hook = myTransform.Find("Hook");
			m_Hook = hook != null ? hook : myTransform;
		}
		if (m_WepTrans == null)
		{
			m_WepTrans = shooter != null ? shooter.myTransform : myTransform;
		}
		m_StartPosition = myTransform.position;
	}

	protected override void Update()
	{
		if (!IsShooterValid())
		{
			Destroy(gameObject);
			return;
		}

		float deltaTime = Singleton<TimeManager>.I.DeltaTime3D;
		timer += deltaTime;

		if (m_IsGoAhead)
		{
			float distance = Vector3.Distance(myTransform.position, m_StartPosition);
			m_SpeedFact = GetSpeedFact(distance);
			myTransform.position += myTransform.forward * speed * m_SpeedFact * deltaTime;
			bool ropeEnd = m_RopeLengthLimit > 0f && distance >= m_RopeLengthLimit;
			bool timeUp = lifeTime > 0f && timer >= lifeTime;
			if (ropeEnd || timeUp)
			{
				StartReturn();
			}
			return;
		}

		// Back to the weapon.
		Vector3 back = m_WepTrans.position - myTransform.position;
		m_SpeedFact = GetSpeedFact(back.magnitude);
		float step = speed * m_SpeedFact * deltaTime;
		if (IsEndLength() || back.magnitude <= step)
		{
			if (shooter != null && shooter.bullets != null)
			{
				shooter.bullets.Remove(gameObject);
			}
			Destroy(gameObject);
			return;
		}
		myTransform.position += back.normalized * step;
	}

	protected override void OnTriggerEnter(Collider collider)
	{
		if (collider == null)
		{
			return;
		}
		if (!m_IsGoAhead)
		{
			return;
		}
		Character enemy = collider.GetComponent<Character>();
		if (enemy != null)
		{
			if (IsValidEnemy(enemy))
			{
				OnHitImpl(collider);
				gameObject.SendMessage("AddAttractEnemy", enemy, SendMessageOptions.DontRequireReceiver);
			}
			return;
		}
		OnHit(collider);
	}

	protected override void OnHit(Collider colliHitOther)
	{
		// Whatever stops the hook sends it back.
		StartReturn();
	}

	/// <summary>
	/// Whether the returning hook is back at the weapon.
	/// </summary>
	protected virtual bool IsEndLength()
	{
		return Vector3.Distance(myTransform.position, m_WepTrans.position) < 0.5f;
	}

	/// <summary>
	/// Speed factor of the hook at the distance given.
	/// </summary>
	protected virtual float GetSpeedFact(float distance)
	{
		return 1f;
	}

	/// <summary>
	/// The hook is removed when its shooter is gone or dead.
	/// </summary>
	protected virtual bool IsShooterValid()
	{
		return shooter != null && !shooter.IsDead();
	}

	protected bool IsValidEnemy(Character enemy)
	{
		return enemy != null && !enemy.IsDead() && enemy.gameObject.activeInHierarchy && IsOpponent(enemy);
	}

	protected virtual bool IsEnableAttractEnemy(Character enemy)
	{
		return IsValidEnemy(enemy) && enemy.IsAttractEnabled;
	}

	protected virtual void UpdateAttractedEnemy()
	{
	}

	protected virtual void StartReturn()
	{
		m_IsGoAhead = false;
	}

	public override bool IsHitEnd()
	{
		// The hook ends by coming back, not by hitting.
		return false;
	}
}
