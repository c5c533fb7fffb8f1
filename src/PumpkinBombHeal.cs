using UnityEngine;

/// <summary>
/// パンプキンボム(回復): a bomb set on the ground. After disableTime it goes off when a friend of
/// the shooter steps on it, applying its attack (a heal or buff) to that friend and every friend
/// within half the burst range, and is gone. A shooter keeps at most placementMax of them; setting
/// one more removes the oldest.
/// </summary>
public class PumpkinBombHeal : BulletController
{
	protected int id;
	protected int placementMax = 3;
	protected float disableTime = 1f;
	protected Animator animator;

	/// <summary>
	/// Radius within which a friend sets the bomb off.
	/// </summary>
	[SerializeField] protected float touchRadius = 0.5f;

	public int Id
	{
		get { return id; }
	}

	protected override void Start()
	{
		base.Start();
		animator = GetComponentInChildren<Animator>();
		CheckBulletCount();
	}

	/// <summary>
	/// Over the cap, the shooter's oldest bomb of the same kind is removed and its id reused.
	/// </summary>
	protected void CheckBulletCount()
	{
		if (shooter == null || shooter.bullets == null)
		{
			return;
		}
		int count = 0;
		PumpkinBombHeal oldest = null;
		foreach (GameObject obj in shooter.bullets)
		{
			if (obj == null)
			{
				continue;
			}
			PumpkinBombHeal bomb = obj.GetComponent<PumpkinBombHeal>();
			if (bomb != null && bomb.GetType() == GetType())
			{
				if (oldest == null && bomb != this)
				{
					oldest = bomb;
				}
				count++;
			}
		}
		if (count > placementMax && oldest != null)
		{
			id = oldest.id;
			shooter.bullets.Remove(oldest.gameObject);
			Destroy(oldest.gameObject);
		}
	}

	protected override void Update()
	{
		float deltaTime = Singleton<TimeManager>.I.DeltaTime3D;
		timer += deltaTime;
		if (lifeTime > 0f && timer >= lifeTime)
		{
			Burst();
			return;
		}
		if (timer < disableTime)
		{
			return;
		}
		if (collider != null && !collider.enabled)
		{
			collider.enabled = true;
		}
		// A friend standing on the bomb sets it off.
		if (!Singleton<CharacterManager>.IsValid())
		{
			return;
		}
		foreach (Character chara in Singleton<CharacterManager>.I.GetValidCharas())
		{
			if (chara == null || chara.IsDead() || IsOpponent(chara))
			{
				continue;
			}
			if (IsInside(chara, touchRadius) && chara.collider != null)
			{
				OnTriggerEnter(chara.collider);
				return;
			}
		}
	}

	protected override bool IsValidCollision(Collider collider)
	{
		if (collider == null || timer < disableTime)
		{
			return false;
		}
		Character chara = collider.GetComponent<Character>();
		return chara != null && !chara.IsDead() && !IsOpponent(chara);
	}

	protected override void OnHitStage(Collider collider)
	{
		// A bomb lies on the ground; the stage does not set it off.
	}

	protected override bool IsApplyTarget(Character target)
	{
		return timer >= disableTime && !IsOpponent(target);
	}

	protected override void OnHit(Collider colliHitOther)
	{
		if (colliHitOther != null)
		{
			Burst();
		}
	}

	protected override void ApplyCollision(Collider colliHitOther)
	{
		if (attackCollision == null || !Singleton<CharacterManager>.IsValid())
		{
			return;
		}
		Character hitChara = colliHitOther != null ? colliHitOther.GetComponent<Character>() : null;
		float range = weaponData != null ? weaponData.burstRange / 2f : 0f;
		foreach (Character chara in Singleton<CharacterManager>.I.GetValidCharas())
		{
			if (chara == null || chara.IsDead() || IsOpponent(chara))
			{
				continue;
			}
			if (chara == hitChara || IsInside(chara, range))
			{
				chara.BeHurt(chara.GetWeakPointTransform(null).gameObject, attackCollision);
			}
		}
	}

	protected override bool HasBurstArea()
	{
		// The friends in range were served by ApplyCollision.
		return false;
	}
}
