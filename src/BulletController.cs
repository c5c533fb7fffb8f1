using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 弾: a projectile shot by a stage object (StageObject.Shoot). It flies along its facing at its
/// speed, carries the attack of the shot in its AttackCollision, and hurts the opponents it touches.
/// It bursts when it hits (unless it penetrates), when it meets the stage, or when its life time
/// runs out; a burst with a range also hurts every opponent within the range.
/// </summary>
public class BulletController : MonoBehaviour
{
	/// <summary>
	/// Projectile data of the bullet (id, life time, burst effect and range).
	/// </summary>
	public GlobalDataManager.ProjectileWeapon weaponData;

	/// <summary>
	/// The object that shot the bullet; its team decides who the bullet hurts.
	/// </summary>
	public StageObject shooter;

	/// <summary>
	/// The attack carried by the bullet.
	/// </summary>
	public AttackCollision attackCollision;

	/// <summary>
	/// Seconds since the bullet was shot.
	/// </summary>
	public float timer;

	/// <summary>
	/// A penetrating bullet goes on through the opponents it hurts; it still bursts on the stage
	/// and at the end of its life. Set on the bullet's prefab.
	/// </summary>
	[SerializeField] public bool isPenetrate;

	/// <summary>
	/// Where the burst effect is placed; the bullet itself when unset.
	/// </summary>
	public Transform burstTransformParent;
	public Vector3 burstTransformPosition;

	public float skillDamageUpRate;
	public float soulBoostDamageUpRate;
	public float rejectBurstDamageUpRate;
	public int usedSpBySkill;

	protected float speed;
	protected float lifeTime;
	protected float choiceRadius = 10f;
	protected float distanceDamageRate;
	protected int nowAttackValue;
	protected AttackTable.HitData hitData;
	protected Transform startTransform;

	/// <summary>
	/// While set the bullet's course follows its facing every frame, so a bullet that turns (a
	/// chaser) flies where it looks; a stopped bullet clears it.
	/// </summary>
	protected bool isBurstedMove;

	/// <summary>
	/// Opponents hurt so far.
	/// </summary>
	protected int hitCount;

	/// <summary>
	/// The characters hurt so far: a bullet hurts each once.
	/// </summary>
	readonly List<Character> hitCharacters = new List<Character>();

	bool isBursted;
	int skillId;

	public Transform myTransform { get; private set; }

	public float Speed
	{
		get { return speed; }
		set { speed = value; }
	}

	public int SkillId
	{
		get { return skillId; }
		set
		{
			skillId = value;
			if (attackCollision != null)
			{
				attackCollision.skillId = value;
			}
		}
	}

	public int AttackId
	{
		get { return hitData != null ? hitData.attackId : 0; }
	}

	public int OffsetOrderId { get; set; }

	public float ActionUpRateToTheEnd { get; set; }

	public int AttackBoostValue { get; set; }

	/// <summary>
	/// Hits counted for the "damage up every X hits" bonus.
	/// </summary>
	public int ChainDamageNum
	{
		get { return hitCount; }
	}

	protected virtual void Awake()
	{
		myTransform = transform;
		// The prefab gives a bullet a kinematic body and a trigger; a bare object gets them here.
		Rigidbody body = GetComponent<Rigidbody>();
		if (body == null)
		{
			body = gameObject.AddComponent<Rigidbody>();
		}
		body.isKinematic = true;
		body.useGravity = false;
		if (GetComponent<Collider>() == null)
		{
			SphereCollider sphere = gameObject.AddComponent<SphereCollider>();
			sphere.radius = 0.3f;
			sphere.isTrigger = true;
		}
	}

	protected virtual void Start()
	{
	}

	/// <summary>
	/// Takes the projectile data; startTransform is where the shot comes from (the weapon).
	/// </summary>
	public virtual void Setup(GlobalDataManager.ProjectileWeapon weaponData, Transform startTransform)
	{
		if (myTransform == null)
		{
			myTransform = transform;
		}
		this.weaponData = weaponData;
		this.startTransform = startTransform;
		if (weaponData != null)
		{
			lifeTime = weaponData.lifeTime;
		}
		timer = 0f;
		hitCount = 0;
		isBursted = false;
	}

	/// <summary>
	/// Gives the bullet its shooter, speed and attack.
	/// </summary>
	public virtual void SetupBulletController(StageObject shooter, float speed, int nowAttackValue, AttackTable.HitData hitData, float distanceDamageRate = 0f, float choiceRadius = 10f)
	{
		this.shooter = shooter;
		this.speed = speed;
		this.nowAttackValue = nowAttackValue;
		this.hitData = hitData;
		this.distanceDamageRate = distanceDamageRate;
		this.choiceRadius = choiceRadius;
		if (myTransform == null)
		{
			myTransform = transform;
		}
		SetVelocity(myTransform.forward * speed);
		if (hitData != null && attackCollision == null)
		{
			SetupShootAttackCollision(shooter, lifeTime, hitData, nowAttackValue, shooter != null ? shooter.Hit : 0);
		}
	}

	/// <summary>
	/// Builds the attack the bullet carries: the hit of the shot with the shooter's attack and hit
	/// values, alive for the bullet's life time.
	/// </summary>
	public void SetupShootAttackCollision(StageObject shooter, float lifeTime, AttackTable.HitData hit, int attackValue, int hitValue)
	{
		this.lifeTime = lifeTime;
		hitData = hit;
		nowAttackValue = attackValue;
		if (hit == null)
		{
			return;
		}
		// A bullet without a life time keeps its attack for as long as it flies.
		float collisionLife = lifeTime > 0f ? lifeTime : float.MaxValue;
		// The box is empty: the bullet's own trigger decides whom it touches (OnTriggerEnter). A
		// bullet that carries its attack collision already (a hook) has it set up.
		if (attackCollision != null && shooter != null)
		{
			attackCollision.Setup(shooter, hit, collisionLife);
		}
		else
		{
			attackCollision = AttackCollision.CreateAttackBoxCollision(shooter, gameObject, hit, Vector3.zero, Vector3.zero, string.Empty, collisionLife);
		}
		if (attackCollision == null)
		{
			return;
		}
		attackCollision.hit = hit;
		attackCollision.attack.IsProjectileWeapon = true;
		attackCollision.skillId = SkillId;
		attackCollision.attack.AttackValue = attackValue;
		attackCollision.attack.Hit = hitValue;
	}

	protected virtual void Update()
	{
		float deltaTime = Singleton<TimeManager>.I.DeltaTime3D;
		timer += deltaTime;

		if (lifeTime > 0f && timer >= lifeTime)
		{
			Burst();
			return;
		}

		if (isBurstedMove)
		{
			SetVelocity(myTransform.forward * speed);
		}
		Move(deltaTime);
	}

	/// <summary>
	/// Moves the bullet by its velocity over the time given; the body is kinematic, so the bullet
	/// moves itself.
	/// </summary>
	protected void Move(float deltaTime)
	{
		Rigidbody body = rigidbody;
		if (body == null)
		{
			return;
		}
		Vector3 velocity = body.velocity;
		if (velocity.sqrMagnitude > 0f)
		{
			body.MovePosition(myTransform.position + velocity * deltaTime);
		}
	}

	protected void SetVelocity(Vector3 velocity)
	{
		Rigidbody body = rigidbody;
		if (body != null)
		{
			body.velocity = velocity;
		}
	}

	protected virtual void OnTriggerEnter(Collider collider)
	{
		if (isBursted || collider == null)
		{
			return;
		}
		if (IsDeleteCollider(collider))
		{
			Burst();
			return;
		}
		if (IsStageLayer(collider.gameObject.layer))
		{
			if (!IsInvalidStageCollision(collider))
			{
				OnHitStage(collider);
			}
			return;
		}
		// The bullet's attack hurts whom it touches; whether the bullet itself reacts (bursts,
		// stops, sticks) is up to IsValidCollision and OnHit.
		OnHitImpl(collider);
		if (IsValidCollision(collider))
		{
			OnHit(collider);
		}
	}

	static bool IsStageLayer(int layer)
	{
		return layer == LayerMask.NameToLayer("Stage") || layer == LayerMask.NameToLayer("StageObject");
	}

	/// <summary>
	/// The bullet met the stage: a valid wall stops it and bursts it.
	/// </summary>
	protected virtual void OnHitStage(Collider collider)
	{
		if (IsValidCollision(collider))
		{
			isBurstedMove = false;
			speed = 0f;
			SetVelocity(Vector3.zero);
			OnHit(collider);
		}
	}

	/// <summary>
	/// The bullet met something that stops it: it bursts, unless it goes on through characters.
	/// </summary>
	protected virtual void OnHit(Collider colliHitOther)
	{
		if (colliHitOther == null || IsStageLayer(colliHitOther.gameObject.layer) || IsHitEnd())
		{
			Burst();
		}
	}

	/// <summary>
	/// Applies the bullet's attack to the character touched, if the attack is for it.
	/// </summary>
	protected void OnHitImpl(Collider colliHitOther)
	{
		if (colliHitOther == null || IsStageLayer(colliHitOther.gameObject.layer))
		{
			return;
		}
		Character target = colliHitOther.GetComponent<Character>();
		if (target == null || target.IsDead() || !IsApplyTarget(target) || hitCharacters.Contains(target))
		{
			return;
		}
		hitCharacters.Add(target);
		hitCount++;
		ApplyCollision(colliHitOther);
	}

	/// <summary>
	/// Whom the bullet's attack is for: the shooter's opponents.
	/// </summary>
	protected virtual bool IsApplyTarget(Character target)
	{
		return target != shooter && IsOpponent(target);
	}

	/// <summary>
	/// Hurts the character hit with the bullet's attack.
	/// </summary>
	protected virtual void ApplyCollision(Collider colliHitOther)
	{
		if (attackCollision == null || colliHitOther == null)
		{
			return;
		}
		Character target = colliHitOther.GetComponent<Character>();
		if (target == null || target.IsDead())
		{
			return;
		}
		target.BeHurt(target.GetWeakPointTransform(null).gameObject, attackCollision);
	}

	/// <summary>
	/// Whether the hit that was just applied ends the bullet.
	/// </summary>
	public virtual bool IsHitEnd()
	{
		return !isPenetrate;
	}

	/// <summary>
	/// Ends the bullet: plays its burst, hurts everyone in the burst range and removes it.
	/// </summary>
	public void Burst()
	{
		if (isBursted)
		{
			return;
		}
		isBursted = true;
		isBurstedMove = false;
		speed = 0f;
		SetVelocity(Vector3.zero);
		PlayBurstEffect();
		if (HasBurstArea() && gameObject.activeInHierarchy)
		{
			StartCoroutine(BurstAndRemove());
		}
		else
		{
			RemoveBullet();
		}
	}

	protected virtual bool HasBurstArea()
	{
		return weaponData != null && weaponData.burstRange > 0f;
	}

	IEnumerator BurstAndRemove()
	{
		yield return StartCoroutine(BurstMulti());
		RemoveBullet();
	}

	protected virtual IEnumerator BurstMulti()
	{
		yield return StartCoroutine(BurstMultiImpl());
	}

	/// <summary>
	/// Hurts every opponent of the shooter whose weak point is within the burst range.
	/// </summary>
	protected IEnumerator BurstMultiImpl()
	{
		if (attackCollision != null && weaponData != null && Singleton<CharacterManager>.IsValid())
		{
			foreach (Character chara in Singleton<CharacterManager>.I.GetValidCharas())
			{
				if (chara == null || chara.IsDead() || !IsOpponent(chara))
				{
					continue;
				}
				if (IsInside(chara, weaponData.burstRange))
				{
					chara.BeHurt(chara.GetWeakPointTransform(null).gameObject, attackCollision);
				}
			}
		}
		yield break;
	}

	void PlayBurstEffect()
	{
		if (weaponData == null || weaponData.burstEffectId <= 0 || !Singleton<EffectManager>.IsValid())
		{
			return;
		}
		if (burstTransformParent != null)
		{
			EffectController effect = Singleton<EffectManager>.I.Create(weaponData.burstEffectId, burstTransformParent);
			if (effect != null)
			{
				effect.Parent = burstTransformParent;
				effect.LocalPosition = burstTransformPosition;
			}
		}
		else
		{
			Singleton<EffectManager>.I.Create(weaponData.burstEffectId, myTransform.position, myTransform.rotation);
		}
	}

	void RemoveBullet()
	{
		if (shooter != null && shooter.bullets != null)
		{
			shooter.bullets.Remove(gameObject);
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Whether the weak point of the character lies within the radius of the bullet on the ground
	/// plane.
	/// </summary>
	protected bool IsInside(Character chara, float radius)
	{
		Vector3 diff = chara.GetWeakPointTransform(null).position - myTransform.position;
		diff.y = 0f;
		float r = radius + chara.GetWeakPointRadius();
		return diff.sqrMagnitude <= r * r;
	}

	protected bool IsOpponent(StageObject target)
	{
		return shooter == null || target.TeamID != shooter.TeamID;
	}

	/// <summary>
	/// Whether the collider stops or hurts the bullet: the stage does, and so does a live opponent
	/// of the shooter that can be targeted.
	/// </summary>
	protected virtual bool IsValidCollision(Collider collider)
	{
		if (collider == null)
		{
			return false;
		}
		if (IsStageLayer(collider.gameObject.layer))
		{
			return true;
		}
		StageObject target = collider.GetComponent<StageObject>();
		if (target == null || target == shooter || target.IsDead())
		{
			return false;
		}
		if (!IsOpponent(target))
		{
			return false;
		}
		return !IsInvalidPlayerActionCollisionStageObjects(collider);
	}

	/// <summary>
	/// Colliders that remove the bullet at once (the stage's bullet eraser).
	/// </summary>
	protected bool IsDeleteCollider(Collider collider)
	{
		return collider != null && collider.gameObject.layer == LayerMask.NameToLayer("BulletDelete");
	}

	/// <summary>
	/// Stage colliders the bullet passes through: event triggers and areas that only stop
	/// characters.
	/// </summary>
	protected bool IsInvalidStageCollision(Collider collider)
	{
		int layer = collider.gameObject.layer;
		return layer == LayerMask.NameToLayer("StageEvent") || layer == LayerMask.NameToLayer("StageCharacterOnly");
	}

	/// <summary>
	/// Stage objects a player's shot passes through: placed objects that cannot be targeted.
	/// </summary>
	protected bool IsInvalidPlayerActionCollisionStageObjects(Collider collider)
	{
		if (gameObject.layer != LayerMask.NameToLayer("PlayerAction"))
		{
			return false;
		}
		PlacementObject placement = collider.GetComponent<PlacementObject>();
		return placement != null && !placement.IsTargetable;
	}

	/// <summary>
	/// Bullets that a field which clears bullets may leave alone.
	/// </summary>
	public virtual bool IsIgnorableFieldBullet()
	{
		return false;
	}

	/// <summary>
	/// A puppet's bullet (another player's copy) is drawn faded with the colour given.
	/// </summary>
	protected void SetupPuppetColor(string propertyName, Color color)
	{
		Character chara = shooter as Character;
		if (chara == null || !chara.IsPuppet)
		{
			return;
		}
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			foreach (Material m in r.materials)
			{
				m.SetColor(propertyName, color);
			}
		}
	}

	protected virtual void OnDestroy()
	{
	}
}
