using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of everything placed on a stage that can be targeted, hit or healed: characters, switches,
/// bombs and carried objects. It holds the team, the co-op role, HP and the plain damage and heal
/// rules; Character adds statuses, guard and the rest.
/// </summary>
public class StageObject : MonoBehaviour
{
	public enum StageObjectType
	{
		Player,
		Enemy,
		Object,
	}

	/// <summary>Role of this copy in co-op: the original owns the rules, mirrors and puppets follow it.</summary>
	public enum CoopModeType
	{
		NONE,
		ORIGINAL,
		MIRROR,
		PUPPET,
		STANDALONE,
	}

	/// <summary>The object's HP and team as the quest keeps them (shared with the stage's enemy data).</summary>
	[System.Serializable]
	public class QuestData
	{
		public XorInt hp;
		public XorInt maxHp;
		public int teamID;
	}

	public StageObjectType stageObjectType = StageObjectType.Object;

	public QuestData questData = new QuestData();

	public CoopModeType CoopMode { get; set; }

	public bool IsOriginal { get { return CoopMode == CoopModeType.ORIGINAL; } }
	public bool IsMirror { get { return CoopMode == CoopModeType.MIRROR; } }
	public bool IsPuppet { get { return CoopMode == CoopModeType.PUPPET; } }
	public bool IsStandalone { get { return CoopMode == CoopModeType.STANDALONE; } }

	private Transform m_myTransform;

	public Transform myTransform
	{
		get
		{
			if (m_myTransform == null)
			{
				m_myTransform = transform;
			}
			return m_myTransform;
		}
	}

	/// <summary>Team of the object; below 0 is neutral.</summary>
	public int TeamID
	{
		get { return questData.teamID; }
		set { questData.teamID = value; }
	}

	/// <summary>The character that summoned this object, if any.</summary>
	public StageObject SummonsOwner { get; set; }

	public virtual int Hp
	{
		get { return questData.hp; }
		set { questData.hp = value; }
	}

	public virtual int MaxHp
	{
		get { return questData.maxHp; }
		set { questData.maxHp = value; }
	}

	public Defence defence = new Defence();

	public int AttackValue { get; set; }
	public int Hit { get; set; }

	/// <summary>Overhead HP bar, when the object shows one.</summary>
	protected HpBar hpBar;

	protected float radius = 0.5f;

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	/// <summary>The stage map's data this object was made from (an enemy, a placed object ...).</summary>
	public InGameManager.Data baseData;

	/// <summary>Whether the hit of the collision is meant for this object, from its target type and teams.</summary>
	public virtual bool IsValidAttackRelationship(AttackCollision ac)
	{
		if (ac == null || ac.hit == null)
		{
			return false;
		}
		StageObject attacker = ac.Attacker;
		bool isMyself = attacker == this || (attacker != null && attacker.SummonsOwner == this && !(attacker is Character));
		bool isFriend = attacker != null && attacker.TeamID == TeamID;
		switch ((Refer.AttackTarget)ac.hit.target)
		{
		case Refer.AttackTarget.Enemy:
			return attacker != null && !isFriend;
		case Refer.AttackTarget.Friend:
			return isFriend;
		case Refer.AttackTarget.Myself:
			return attacker == this;
		case Refer.AttackTarget.All:
			return true;
		case Refer.AttackTarget.AllWithoutMyself:
			return attacker != this;
		case Refer.AttackTarget.FriendWithoutMyself:
		case Refer.AttackTarget.FriendAndReservesWithoutMyself:
			return isFriend && attacker != this && !isMyself;
		}
		return false;
	}

	/// <summary>HP runs out: the object is dead. Characters add their death state.</summary>
	public virtual void Death()
	{
		Hp = 0;
	}

	/// <summary>Objects without HP never die.</summary>
	public virtual bool IsDead()
	{
		return MaxHp > 0 && Hp <= 0;
	}

	private bool isTargetable = true;

	/// <summary>Whether attacks and aiming may pick the object: not dead, active, and not taken off (a character in a capsule).</summary>
	public virtual bool IsTargetable
	{
		get { return isTargetable && !IsDead() && gameObject.activeInHierarchy; }
		set { isTargetable = value; }
	}

	/// <summary>The bullets this object has shot that are still flying; a bullet takes itself off when it ends.</summary>
	public List<GameObject> bullets = new List<GameObject>();

	/// <summary>Numbers the cooking buff placements this object has made, so each gets its own id.</summary>
	public int krCookingBuffPlacementCount;

	/// <summary>What the object aims at.</summary>
	public StageObject targetObject;
	public StageObject TargetObject
	{
		get { return targetObject; }
		set { targetObject = value; }
	}

	/// <summary>Where an attacker aims at this object: its weak point for that attacker.</summary>
	public Vector3 GetWeakPointPosition(StageObject attacker = null)
	{
		Transform weak = GetWeakPointTransform(attacker);
		return weak != null ? weak.position : myTransform.position;
	}

	public virtual Transform GetWeakPointTransform(StageObject attacker = null)
	{
		return myTransform;
	}

	public virtual float GetWeakPointRadius()
	{
		return GetRadius();
	}

	public virtual float GetRadius()
	{
		return radius;
	}

	public virtual bool IsHighHateTarget(Character chara)
	{
		return false;
	}

	public virtual bool IsChocolateCovered()
	{
		return false;
	}

	public virtual int GetScoreValue1_1(int value_type)
	{
		return 0;
	}

	public virtual int GetScoreValue1_2(int value_type)
	{
		return 0;
	}

	public virtual int GetScoreValue2()
	{
		return 0;
	}

	public virtual float GetTimeAttackScoreValue()
	{
		return 0f;
	}

	public virtual float GetTimeAttackMinusScoreValue()
	{
		return 0f;
	}

	/// <summary>Applies a received co-op packet; true when it was handled.</summary>
	public virtual bool HandleCoopEvent(Coop_Model_Base model)
	{
		switch (model.packet_type)
		{
		case PACKET_TYPE.DAMAGE:
			// Damage another member's client worked out: the owner takes it, a copy shows it (and falls with it).
			DamageData damage = ((Coop_Model_Damage)model).ConvertToDamageData(this);
			if (IsOriginal)
			{
				Damage(damage);
			}
			else if (EvaluateDamageData(damage) > 0 && IsDead())
			{
				Death();
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Takes a hit's damage: the damage and element values together come off HP. Returns the HP
	/// actually taken.
	/// </summary>
	public virtual int Damage(DamageData damage)
	{
		if (damage == null || IsDead())
		{
			return 0;
		}
		return EvaluateDamageData(damage);
	}

	protected virtual int EvaluateDamageData(DamageData damage)
	{
		int damageValue = damage.DamageValue + damage.ElementDamageValue;
		if (damageValue < 0)
		{
			damageValue = 0;
		}
		DecreaseHpAndShowHpBar(damageValue, 3f, damage);
		return damageValue;
	}

	protected virtual void DecreaseHpAndShowHpBar(int damageValue, float displayTime, DamageData damage = null)
	{
		Hp = Mathf.Max(0, Hp - damageValue);
		if (hpBar != null)
		{
			hpBar.Show(MaxHp > 0 ? (float)Hp / MaxHp : 0f, displayTime);
		}
	}

	public virtual void Heal(HealData healData)
	{
		EvaluateHeal(healData.HealValue, healData.IsDrawFont, healData.IsForceHeal, healData.IsOverFlowHeal, healData.IsTargetOfHpOverflow, healData.HitData, healData.Healer, healData.isStopRecoveryLimiter);
	}

	/// <summary>
	/// Adds HP up to MaxHp (a dead object is healed only when forced), showing the heal's number
	/// when asked to. Returns the HP gained.
	/// </summary>
	protected virtual int EvaluateHeal(int healValue, bool isDrawFont, bool isForceHeal = false, bool isOverFlowHeal = false, bool isTargetOfHpOverflow = false, AttackTable.HitData hit = null, StageObject healer = null, bool isStopRecoveryLimiter = false)
	{
		if (healValue <= 0 || (IsDead() && !isForceHeal))
		{
			return 0;
		}
		int before = Hp;
		Hp = Mathf.Min(MaxHp, Hp + healValue);
		int healed = Hp - before;
		if (hpBar != null)
		{
			hpBar.Show(MaxHp > 0 ? (float)Hp / MaxHp : 0f, 3f);
		}
		if (isDrawFont)
		{
			UI_Life.Draw(healValue, GetWeakPointTransform().position);
		}
		return healed;
	}

	protected virtual void SetHpBarColor()
	{
		if (hpBar != null)
		{
			hpBar.color = Singleton<GlobalDataManager>.I.GetDefaultColor(GlobalDataManager.ColorType.PlayerHp);
		}
	}

	public virtual void HideHpBar()
	{
		if (hpBar != null)
		{
			hpBar.gameObject.SetActive(false);
		}
	}

	public virtual void SetupDefaultShader()
	{
	}

	public virtual void SetupTargetShader()
	{
	}

	public virtual void SetupManualTargetShader()
	{
	}

	public virtual void ResetColor()
	{
	}

	/// <summary>Finds a transform by name anywhere below root (root included).</summary>
	public static Transform FindTransformInChildren(Transform root, string name)
	{
		if (root == null)
		{
			return null;
		}
		if (root.name == name)
		{
			return root;
		}
		for (int i = 0; i < root.childCount; i++)
		{
			Transform found = FindTransformInChildren(root.GetChild(i), name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Shoots the projectile weapon bulletId from position with the given rotation; the bullet
	/// carries the hit and this object's attack. Null when the weapon is unknown.
	/// </summary>
	public virtual BulletController Shoot(AttackTable.HitData hit, int bulletId, float speed, Vector3 position, Quaternion rotation, int attackValue, int hitValue, Transform startTransform)
	{
		GlobalDataManager.ProjectileWeapon weapon = Singleton<ProjectileWeaponManager>.I.GetProjectileWeapon(bulletId);
		if (weapon == null)
		{
			return null;
		}
		BulletController bullet = Singleton<ProjectileWeaponManager>.I.CreateBullet(weapon, position, rotation);
		if (bullet == null)
		{
			return null;
		}
		// the shooter and the attack first: a bullet's setup may build on them (a hook's attack)
		bullet.SetupBulletController(this, speed, attackValue, hit);
		bullet.Setup(weapon, startTransform != null ? startTransform : myTransform);
		bullets.Add(bullet.gameObject);
		return bullet;
	}
}

/// <summary>
/// Overhead HP bar of a stage object: the fill rate, colour, level and boss name it shows.
/// </summary>
public class HpBar : MonoBehaviour
{
	public Color color = Color.green;
	public float rate = 1f;
	public float displayTimer;
	public int level;
	public bool isBoss;
	public string bossName = string.Empty;

	public void Show(float rate, float displayTime)
	{
		this.rate = Mathf.Clamp01(rate);
		displayTimer = displayTime;
	}

	public void SetupLevel(bool isShow, int level)
	{
		this.level = isShow ? level : 0;
	}

	public void SetupBossStatus(bool isBoss, int level, string name)
	{
		this.isBoss = isBoss;
		this.level = level;
		bossName = name;
	}

	private void Update()
	{
		if (displayTimer > 0f)
		{
			displayTimer -= Time.deltaTime;
		}
	}
}
