using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//! キャラ(自分,モンスター,NPC等): state, hit handling, damage, statuses, hate and motion.
public partial class Character : StageObject
{
	/// <summary>Ids of a character's states (what a CharacterState returns from GetID).</summary>
	public enum StateID
	{
		Idle = 0,
		STATE_WAIT = 0,
		Move = 1,
		MoveToPos = 2,
		MoveAction = 3,
		MoveSync = 4,
		Damage = 10,
		DamageBlast = 11,
		DamageUpper = 12,
		Down = 13,
		Dead = 14,
		Immobile = 15,
		ExtremeKnockDown = 16,
		Predation = 20,
		Warp = 21,
		StandbyWarp = 22,
		StandbyCannonWarp = 23,
		CannonWarp = 24,
		JumpWarp = 25,
		InCapsule = 26,
		InHotSprings = 27,
		FookShootMove = 28,
		OnMountableBallista = 29,
		MoveFloorStep = 30,
		OnMountableCar = 31,
		MoveOutside = 32,
		MoveOutSidePlayer = 33,
		Guard = 40,
		Action = (int)States.Action,
	}

	/// <summary>State ids as the character states report them (the same numbers as StateID).</summary>
	public enum StateType
	{
		Idle = (int)StateID.Idle,
		Action = (int)StateID.Action,
		Damage = (int)StateID.Damage,
		DamageBlast = (int)StateID.DamageBlast,
		DamageUpper = (int)StateID.DamageUpper,
		Down = (int)StateID.Down,
		Dead = (int)StateID.Dead,
		Immobile = (int)StateID.Immobile,
		Guard = (int)StateID.Guard,
		InCapsule = (int)StateID.InCapsule,
		InHotSprings = (int)StateID.InHotSprings,
		FookShotMove = (int)StateID.FookShootMove,
		CANNON_WARP = (int)StateID.CannonWarp,
		JUMP_WARP = (int)StateID.JumpWarp,
		STANDBY_WARP = (int)StateID.StandbyWarp,
		WARP = (int)StateID.Warp,
		MOVE_TO_POS = (int)StateID.MoveToPos,
		ON_MOUNTABLE_BALLISTA = (int)StateID.OnMountableBallista,
	}

	public enum State
	{
		Damaged = (int)StateID.Damage,
	}

	/// <summary>What the character is acting out: nothing, an ordinary action, or a skill.</summary>
	public enum ActingActionMode
	{
		None,
		Normal,
		Skill,
	}

	public enum MoveStateType
	{
		Stop,
		Walk,
		Run,
		Dash,
	}

	/// <summary>One entry of the hate map: how much hate a stage object has built up and how fast it fades.</summary>
	public class HateWrapper
	{
		public StageObject Key;
		public Hate Value;

		public HateWrapper(StageObject key, Hate value)
		{
			Key = key;
			Value = value;
		}
	}

	/// <summary>An extra weak point of a large character: a node and the radius around it that hits reach.</summary>
	public class ExtWeakPointInfo
	{
		public Transform transform;
		public float radius;
	}

	/// <summary>Called after a hit's damage has been dealt: defender, attacker, damage.</summary>
	public delegate void OnDamageProcessHandler(Character defender, StageObject attacker, DamageData damage);

	/// <summary>Called when a heal reaches the character: target, healer, value, whether it overflowed.</summary>
	public delegate void OnHealHandler(Character target, StageObject healer, int value, bool isOverflow);

	/// <summary>Bad statuses: ailments that count against a character.</summary>
	public static readonly Refer.Status[] badStatuses =
	{
		Refer.Status.Poison, Refer.Status.Burning, Refer.Status.SpeedDown, Refer.Status.Shock, Refer.Status.DontMove,
		Refer.Status.Darkness, Refer.Status.Freeze, Refer.Status.Stun, Refer.Status.Sleep, Refer.Status.SpPoison,
		Refer.Status.Confusion, Refer.Status.DevilFreeze, Refer.Status.ChocolateCovered, Refer.Status.Infect,
		Refer.Status.Stickiness, Refer.Status.SkillBan, Refer.Status.SuperiorSleep, Refer.Status.SuperiorBurning,
		Refer.Status.LockOn, Refer.Status.SuperiorFaint,
	};

	/// <summary>Debuffs: statuses lowering a parameter.</summary>
	public static readonly Refer.Status[] downStatuses =
	{
		Refer.Status.DebuffAtkDown, Refer.Status.DebuffDefDown, Refer.Status.DebuffAllElementDown, Refer.Status.DebuffSprDown,
		Refer.Status.DebuffAllStatusDown, Refer.Status.DebuffParamDown, Refer.Status.DebuffHealEnhanceBlock,
		Refer.Status.DebuffWeakBlockDown, Refer.Status.AtkDown, Refer.Status.DefDown, Refer.Status.DebuffSpeedDown,
	};

	/// <summary>The plain enhancement statuses a buff copy can take over.</summary>
	public static readonly List<Refer.Status> BASIC_ENHANCE_STATUSES = new List<Refer.Status>
	{
		Refer.Status.AtkUp, Refer.Status.DefUp, Refer.Status.SpeedUp, Refer.Status.HitUp, Refer.Status.AttackSpeedUp,
		Refer.Status.CriticalUpBuff, Refer.Status.SprUpBuff, Refer.Status.ElementUp, Refer.Status.DamageDown,
	};

	/// <summary>Barriers against damage; a knockback breaks the first one found.</summary>
	protected static readonly Refer.Status[] RELATED_BARRIER_STATUSES =
	{
		Refer.Status.DamageBarrier, Refer.Status.DamageBarrierLongRange, Refer.Status.DamageBarrierHeal, Refer.Status.AccumulationDamageBarrier,
		Refer.Status.HpDamageBarrier, Refer.Status.SpDamageBarrier, Refer.Status.DefenceChangeDamageBarrier, Refer.Status.DamageBarrierOfDefence,
	};

	/// <summary>Barriers from skills; a knockback breaks the first one found.</summary>
	protected static readonly Refer.Status[] RELATED_BARRIER_SKILL_STATUSES =
	{
		Refer.Status.DamageBarrierSkill, Refer.Status.NogateAttackBarrier, Refer.Status.HPOverflowBarrier,
	};

	/// <summary>While one of these is up, a knockback breaks no barrier.</summary>
	protected static readonly Refer.Status[] RevengeBarrierStatuses =
	{
		Refer.Status.RevengeBarrier, Refer.Status.RaceRevengeBarrier,
	};

	/// <summary>Cosine of the half angle behind a character within which a hit is a back attack.</summary>
	protected const float BACK_ATTACK_COS = 0.5f;

	/// <summary>Statuses by Refer.Status; one of each at a time.</summary>
	protected CharacterStatus[] statusList = new CharacterStatus[(int)Refer.Status.End];

	public InGameManager.Enemy stageEnemyData;
	public StatusAilments statusAilments;
	public BuffParamData BuffParams = new BuffParamData();
	public ControllerBase controller;
	public CharacterController characterController;
	public BlockType blockType = BlockType.BlockTypeNone;
	public EquipWeapon EquipWeapon { get; set; }
	public AttackTable.Data currentAttack;
	public List<int> Races = new List<int>();
	public Transform statusTransform;
	public string currentAnimationName = string.Empty;
	public StageObject CurrentMoveFloor;
	public SensorArea SensorArea;
	public IStateContext StateContext;

	public float TargetPriority { get; set; }
	public Quaternion TargetRotate { get; set; }
	public Vector3 MoveDirection { get; set; }
	public float MoveSpeed { get; set; }
	public MoveStateType MoveState { get; set; }
	public ActingActionMode ActingAction { get; set; }
	public bool IsMoving { get; set; }
	public bool IsGravity { get; set; }
	public bool IsInvalidDirection { get; set; }
	public bool IsNoDamage { get; set; }
	public bool IsUsing { get; set; }
	public bool IsPlayableAI { get; set; }
	public bool IsGhost { get; set; }
	public bool IsFriendshipGhost { get; set; }
	public bool isBuddyMember;
	public bool IsDeleteCageBullet { get; set; }
	public float CriticalRate { get; set; }
	public float AttackSpeedRate { get; set; }
	public float BuffBoostRate { get; set; }
	public float Height = 2f;
	public float WalkSpeed = 2f;
	public float RunSpeed = 5f;
	public float DashSpeed = 8f;
	public float BeforeSetSpeed;
	public float SensorUpValueForSneak;
	public int TapLoopEffectId = -1;

	public const int MONSTER_ID_FENRIR = 1300;
	public const int MONSTER_ID_KUJATA = 1301;
	public const int MONSTER_ID_HYDRA = 1302;
	public const int MONSTER_ID_OMEGA = 1303;
	public const int MONSTER_ID_KAIJU = 1304;
	public const int MONSTER_ID_KAIJU2 = 1305;

	protected List<HateWrapper> hates = new List<HateWrapper>();
	protected OnDamageProcessHandler onDamageProcess;
	protected OnHealHandler dut;
	protected RevengeAttack m_revengeAttack;
	protected BlockParams m_blockParams = new BlockParams();
	protected InGame.TemporaryStatusHolder m_StatusHolder = new InGame.TemporaryStatusHolder();
	protected List<ActionTimer> m_actionTimerList = new List<ActionTimer>();
	public List<CharacterScaleComponent> m_characterScaleComponents = new List<CharacterScaleComponent>();
	protected List<EffectController> playingEffects = new List<EffectController>();
	protected Dictionary<string, Transform> externalTransforms = new Dictionary<string, Transform>();
	protected List<Renderer> toonRenderers = new List<Renderer>();
	/// <summary>The colours statuses tint the character with, in the order set (the last one shows).</summary>
	protected System.Collections.Specialized.OrderedDictionary statusColorStack = new System.Collections.Specialized.OrderedDictionary();
	protected Color _statusColor = Color.white;
	protected Color defaultOutlineColor = Color.black;
	protected bool isUpdateOutline;
	protected bool isChangeAmbientColor;
	protected bool m_IsManualDirection;
	protected GameObject ShadowRoot;
	protected GameObject ShadowRootSub;
	protected GameObject m_JustDodgeCollider;
	protected Transform nameOverhead;
	protected float sensorUpValueForAction;
	protected float shootRandomDelayStartTime;
	protected float shootRandomDelayEndTime;
	protected int deadlyWeaponAtb;
	protected int noDamageWeaponAtb;
	protected int defenseMonsterStateKr = -1;
	protected int monsterIdKr;
	protected int m_LoopCount;
	protected bool m_tapLoopRegistered;
	protected bool m_tapLoopTapped;
	protected int m_tapLoopIndex = -1;
	protected int m_tapLoopMax;
	protected int m_tapLoopNeedSp;
	protected int m_tapLoopCancelIndex = -1;
	protected int m_tapLoopCount;
	protected List<ICanRemoveStatus> CanRemoveStatusList = new List<ICanRemoveStatus>();
	protected List<ICanRemovePassiveSkill> CanRemovePassiveSkillList = new List<ICanRemovePassiveSkill>();
	private bool hitMode = true;
	private bool isDeathStarted;

	protected CharacterManager characterManager
	{
		get { return Singleton<CharacterManager>.I; }
	}

	public List<HateWrapper> HateMap
	{
		get { return hates; }
	}

	/// <summary>Frame time of this character: the 3D time scaled by the character's own time scale.</summary>
	public float DeltaTime3D
	{
		get { return Singleton<TimeManager>.I.DeltaTime3D * DeltaTime3DScale; }
	}

	/// <summary>
	/// Walks (or runs, when forced or far) to the position and stands idle there. With path finding
	/// asked for, a position off the walkable region of the character is not moved to.
	/// </summary>
	public CharacterStateMoveToPos MovePos(Vector3 position, bool isUsePathFind, bool isForcedRun)
	{
		if (StateContext == null || IsDead())
		{
			return null;
		}
		if (isUsePathFind && PathFindingManager.IsValid() && PathFindingManager.I.IsWalkable(myTransform.position)
			&& !PathFindingManager.I.IsSameArea(myTransform.position, position))
		{
			return null;
		}
		CharacterStateMoveToPos state = new CharacterStateMoveToPos(this, position, isForcedRun);
		StateContext.SetState(state, true);
		return state;
	}

	/// <summary>Whether the character still lives: it exists and is not dead.</summary>
	public new bool IsAlive()
	{
		return this != null && !IsDead();
	}

	protected float noDamageTimer;

	/// <summary>Takes no damage for the given seconds (hits still land; Damage ignores them).</summary>
	public void SetNoDamage(float time)
	{
		IsNoDamage = true;
		noDamageTimer = time;
	}

	/// <summary>Heals the given share of max HP (0.2 heals a fifth), showing the number.</summary>
	public void HealMaxHpRate(float rate)
	{
		if (IsDead() || rate <= 0f)
		{
			return;
		}
		int value = Mathf.CeilToInt(MaxHp * rate);
		if (value > 0)
		{
			Heal(new HealData(value, true, this));
		}
	}

	/// <summary>Turns at once to face the current target.</summary>
	public void LookupTarget()
	{
		if (targetObject == null)
		{
			return;
		}
		Vector3 dir = targetObject.myTransform.position - myTransform.position;
		dir.y = 0f;
		if (dir == Vector3.zero)
		{
			return;
		}
		TargetRotate = Quaternion.LookRotation(dir);
		myTransform.rotation = TargetRotate;
	}

	/// <summary>Shows the current HP on the HP bar (and the boss gauge of a boss) without any number.</summary>
	public void SetHpSlider()
	{
		if (MaxHp <= 0)
		{
			return;
		}
		if (hpBar != null)
		{
			hpBar.Show((float)Hp / MaxHp, 3f);
		}
	}

	/// <summary>Starts a timer of another object (a warp, a stop) on this character's timers.</summary>
	public void RegisterActionTimer(ActionTimer actionTimer, float time)
	{
		if (actionTimer != null)
		{
			StartActionTimer(actionTimer, time);
		}
	}

	private int m_StopRequestCount;

	/// <summary>True while another character's timer (StopCharacterTimer) holds this one still.</summary>
	public bool IsStoppedByOther
	{
		get { return m_StopRequestCount > 0; }
	}

	public void AddStopRequest()
	{
		++m_StopRequestCount;
	}

	public void RemoveStopRequest()
	{
		if (m_StopRequestCount > 0)
		{
			--m_StopRequestCount;
		}
	}

	/// <summary>The character's own time scale (slowed by TimeScale, stopped by TimeStop or by another's timer).</summary>
	public float DeltaTime3DScale
	{
		get
		{
			if (m_StopRequestCount > 0 || IsStatusActive(Refer.Status.TimeStop))
			{
				return 0f;
			}
			CharacterStatus timeScale = GetStatus(Refer.Status.TimeScale);
			if (timeScale != null && timeScale.hit != null && timeScale.hit.value > 0)
			{
				return timeScale.hit.value * 0.01f;
			}
			return 1f;
		}
	}

	/// <summary>The character fell out of the stage; a kind that can fall puts itself back.</summary>
	protected virtual void OnFallDown()
	{
	}

	public virtual bool IsEnableExecAction
	{
		get { return true; }
	}

	public virtual bool IsAttractEnabled
	{
		get { return true; }
	}

	public virtual bool IsDebuffEnabled
	{
		get { return true; }
	}

	public virtual bool IsMainBody
	{
		get { return true; }
	}

	public bool IsBossMonster
	{
		get { return stageEnemyData != null && stageEnemyData.data.IsBoss(); }
	}

	public bool IsSkillPlaying
	{
		get { return ActingAction == ActingActionMode.Skill; }
	}

	public bool IsActiveStealthShader { get; private set; }

	public virtual bool IsAutoSupportSkillActive
	{
		get { return false; }
	}

	//-------------------------------------------------------------------------------------
	// Life cycle

	protected override void Awake()
	{
		base.Awake();
		// the body's motions play on the Animation its model carries
		if (GetComponent<Animation>() == null)
		{
			gameObject.AddComponent<Animation>();
		}
		StateContext = new StateContext<Character>();
		statusTransform = myTransform;
		characterController = SetupCharacterController();
		m_StatusHolder.SetTarget(this);
		BuffParams.Init(this);
		TargetRotate = myTransform.rotation;
		IsGravity = true;
		AttackSpeedRate = 1f;
	}

	protected override void Start()
	{
		base.Start();
		Singleton<CharacterManager>.I.AddCharacter(this);
		SetupSensorArea();
		if (StateContext.CurrentState == null)
		{
			Idle(false);
		}
	}

	protected override void Update()
	{
		base.Update();
		float dt = DeltaTime3D;
		if (StateContext != null)
		{
			StateContext.Update();
		}
		if (statusAilments != null)
		{
			statusAilments.Update();
		}
		if (noDamageTimer > 0f)
		{
			noDamageTimer -= dt;
			if (noDamageTimer <= 0f)
			{
				IsNoDamage = false;
			}
		}
		for (int i = m_actionTimerList.Count - 1; i >= 0; i--)
		{
			if (m_actionTimerList[i].UpdateTimer(dt))
			{
				m_actionTimerList.RemoveAt(i);
			}
		}
		UpdatePosition();
	}

	/// <summary>The speed the speed statuses leave (their rates are offsets from 1: speed up 0.3, speed down -0.5).</summary>
	public float GetStatusSpeedRate()
	{
		float rate = 1f;
		CharacterStatus up = GetStatus(Refer.Status.SpeedUp);
		CharacterStatus down = GetStatus(Refer.Status.SpeedDown);
		if (up != null)
		{
			rate += up.GetRate();
		}
		if (down != null)
		{
			rate += down.GetRate();
		}
		return Mathf.Max(0f, rate);
	}

	/// <summary>The attack the attack statuses leave (attack up's rate is an offset from 1: 0.3).</summary>
	public float GetStatusAttackRate()
	{
		CharacterStatus up = GetStatus(Refer.Status.AtkUp);
		return up != null ? 1f + up.GetRate() : 1f;
	}

	/// <summary>Moves along MoveDirection at MoveSpeed (as the speed statuses leave it) and turns towards TargetRotate.</summary>
	public virtual void UpdatePosition()
	{
		float dt = DeltaTime3D;
		if (MoveSpeed != 0f && MoveDirection != Vector3.zero && !IsDead())
		{
			Vector3 motion = MoveDirection.normalized * MoveSpeed * GetStatusSpeedRate() * dt;
			if (statusAilments != null && statusAilments.IsDuringKnockBackPushed)
			{
				motion += statusAilments.KnockBackPushedVelocity * dt;
			}
			if (characterController != null && characterController.enabled)
			{
				characterController.Move(motion);
			}
			else
			{
				myTransform.position += motion;
			}
		}
		if (!IsInvalidDirection && IsEnableRotate())
		{
			myTransform.rotation = Quaternion.Slerp(myTransform.rotation, TargetRotate, Mathf.Clamp01(dt * 10f));
		}
	}

	protected virtual CharacterController SetupCharacterController()
	{
		CharacterController cc = GetComponent<CharacterController>();
		if (cc == null)
		{
			cc = gameObject.AddComponent<CharacterController>();
		}
		return cc;
	}

	public override float GetRadius()
	{
		return characterController != null ? characterController.radius : base.GetRadius();
	}

	public float GetSensorRadius()
	{
		return 10f + sensorUpValueForAction;
	}

	public Transform GetTargetCursorTransform()
	{
		return myTransform;
	}

	public Vector3 GetTargetPosition()
	{
		return targetObject != null ? targetObject.myTransform.position : myTransform.position + myTransform.forward;
	}

	public Vector3 GetNextPlayerAppearPosition()
	{
		return myTransform.position - myTransform.forward * GetRadius() * 2f;
	}

	public Transform SearchTransform(string name, bool includeInactive = false)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		Transform found = StageObject.FindTransformInChildren(myTransform, name);
		if (found == null && externalTransforms.ContainsKey(name))
		{
			found = externalTransforms[name];
		}
		return found;
	}

	//-------------------------------------------------------------------------------------
	// Teams and relations

	public bool IsEnemy()
	{
		return InGameDefines.IsEnemyTeam(TeamID);
	}

	public bool IsMatchedRerationShip(StageObject other, Relationship.Type type)
	{
		if (other == null)
		{
			return false;
		}
		switch (type)
		{
		case Relationship.Type.Friend:
			return other.TeamID == TeamID;
		case Relationship.Type.Enemy:
			return other.TeamID != TeamID && other.TeamID >= 0 && TeamID >= 0;
		}
		return false;
	}


	//-------------------------------------------------------------------------------------
	// Hits and damage

	public bool IsHitMode()
	{
		return hitMode;
	}

	public void SetHitMode(bool enable)
	{
		hitMode = enable;
	}

	/// <summary>
	/// Receives a hit. Heal, SP heal, SP loss and status recovery hits do only that; any other
	/// hit deals its damage (unless it is status-only or a buff), drains for the attacker when
	/// the hit is a drain (effects 24, 25, 267, 268) or the attacker has AttackDrain, and then
	/// adds its ailment build-up and its status.
	/// </summary>
	public virtual void BeHurt(GameObject hitObj, AttackCollision ac)
	{
		if (ac == null || ac.hit == null || IsDead() || !IsHitMode())
		{
			return;
		}
		AttackTable.HitData hit = ac.hit;
		StageObject attacker = ac.Attacker;
		Character attackerChara = attacker as Character;
		int effect = hit.effect;

		if (IsHealAttackCollision(effect))
		{
			Heal(new HealData(attacker != null ? attacker.AttackValue : 0, hit, attacker, 0f, true, 0f, 0, false, effect == (int)Refer.Status.HealOverFlow, true));
			return;
		}
		if (IsSpHealAttackCollision(effect))
		{
			SpHeal(new SpHealData(hit.value, true, (Refer.AttackTarget)hit.target, attacker));
			return;
		}
		if (IsSpDamageAttackCollision(ac))
		{
			SpDamage(new SpDamageData(hit.value, true, (Refer.AttackTarget)hit.target, attacker != null ? attacker.myTransform.position : Vector3.zero));
			return;
		}
		StatusData statusData = new StatusData(attacker, hit, ac.skillId, ac.attack.IsIgnoreDamage);
		if (IsStatusRecoveryAttackCollision(effect))
		{
			StatusRecovery(statusData);
			return;
		}

		bool isStatusOnly = IsStatusOnlyAttackCollision(ac);
		if (!isStatusOnly && !IsReinforcementAttackCollision(effect, hit.value) && hit.value > 0)
		{
			Player player = attacker as Player;
			bool isBackAttack = player != null && BackAttack(player, hit);
			DamageData damage = CreateDamageData(hitObj, ac, isBackAttack);
			int dealt = Damage(damage);
			if (attackerChara != null && attackerChara != this)
			{
				attackerChara.OnHitAttack(this, damage);
			}
			if (attackerChara != null && dealt > 0)
			{
				if (effect == 24 || effect == 25 || effect == 267 || effect == 268)
				{
					attackerChara.Heal(attackerChara.CreateDrainHealData(hit, dealt, attacker));
				}
				if (attackerChara.GetStatus(Refer.Status.AttackDrain) != null)
				{
					attackerChara.Heal(attackerChara.CreateAttackDrainHealData(dealt));
				}
			}
			if (IsDead())
			{
				return;
			}
		}
		Status(statusData);
		if (effect > 0 && effect < (int)Refer.Status.End && !IsHealAttackCollision(effect))
		{
			AddHitStatus(hit, attacker, ac.skillId);
		}
	}

	/// <summary>A hit of this character landed on other: its statuses hear of it.</summary>
	protected void OnHitAttack(StageObject other, DamageData damage)
	{
		for (int i = 0; i < statusList.Length; i++)
		{
			if (statusList[i] != null)
			{
				statusList[i].OnHitAttack(other, damage);
			}
		}
	}

	/// <summary>Whether the player hits this character from behind.</summary>
	protected virtual bool BackAttack(Player p, AttackTable.HitData hit)
	{
		if (p == null)
		{
			return false;
		}
		Vector3 toAttacker = p.myTransform.position - myTransform.position;
		toAttacker.y = 0f;
		if (toAttacker.sqrMagnitude <= 0f)
		{
			return false;
		}
		return Vector3.Dot(myTransform.forward, toAttacker.normalized) < -BACK_ATTACK_COS;
	}

	/// <summary>The damage of the collision's hit against this character's defence.</summary>
	protected virtual DamageData CreateDamageData(GameObject hitObj, AttackCollision ac, bool isBackAttack)
	{
		DamageData damage = new DamageData();
		DamageFontBase.ColorType color = IsEnemy() ? DamageFontBase.ColorType.ToEnemy : DamageFontBase.ColorType.ToUser;
		damage.Setup(ac.attack, ac.hit, ac.hit.orderId, defence, hitObj, isBackAttack, false, ac.isForcedCutSpAdd, color, true, ac.Attacker);
		damage.AttackerPosition = ac.GetBurstCenter();
		if (ac.HitEffectId > 0)
		{
			damage.HitEffect = ac.HitEffectId;
		}
		damage.BlockType = blockType;
		if (blockType != null && blockType.Type != Refer.BlockType.None && !blockType.IsEffective(damage))
		{
			damage.SetPerfect(this);
		}
		int attribute = 1 << ((int)damage.AttackerWeaponAttribute & 31);
		if ((noDamageWeaponAtb & attribute) != 0)
		{
			damage.DamageValue = 0;
			damage.ElementDamageValue = 0;
		}
		if (IsGuarding(damage.AttackerPosition))
		{
			damage.IsGuard = true;
			damage.DamageValue = Util.Ftoi(damage.DamageValue * GetGuardDamageRate());
			damage.ElementDamageValue = Util.Ftoi(damage.ElementDamageValue * GetGuardDamageRate());
		}
		damage.SetupHitEffect();
		return damage;
	}

	/// <summary>Whether the character guards against a hit from the given position (guard state, facing it).</summary>
	protected bool IsGuarding(Vector3 attackerPosition)
	{
		if (StateContext == null || !(StateContext.CurrentState is CharacterStateGuard))
		{
			return false;
		}
		Vector3 toAttacker = attackerPosition - myTransform.position;
		toAttacker.y = 0f;
		return toAttacker.sqrMagnitude <= 0f || Vector3.Dot(myTransform.forward, toAttacker.normalized) > 0f;
	}

	/// <summary>Share of a guarded hit's damage that still goes through.</summary>
	protected virtual float GetGuardDamageRate()
	{
		return 0.2f;
	}

	/// <summary>
	/// Takes a hit's damage: no damage while invincible; damage barriers cut, fix or cancel it;
	/// element damage the defence absorbs heals instead; the rest comes off HP. When HP runs out
	/// the character dies, or keeps 1 HP when it cannot die now.
	/// </summary>
	public override int Damage(DamageData damage)
	{
		if (damage == null || IsDead())
		{
			return 0;
		}
		// A hit on another client's character goes to that client (a monster's to the room owner, a
		// member's character's to the member), whose character takes it and hands it on.
		if (CoopManager.IsSynchronize && IsPuppet)
		{
			SendDamagePacket(damage, true);
			DrawDamage(damage);
			return 0;
		}
		if (IsNoDamage || (GetStatus(Refer.Status.Invincible) != null && !damage.IsAbsoluteDamage))
		{
			return 0;
		}
		damage.ReceivedDefencer = this;
		bool cancelDamage = false;
		float elementDamageCutRate = 0f;
		if (!damage.IsSlipDamage && !damage.IsFixDamage && !damage.IsAbsoluteDamage)
		{
			for (int i = 0; i < statusList.Length; i++)
			{
				CharacterStatusDamageBarrierBase barrier = statusList[i] as CharacterStatusDamageBarrierBase;
				if (barrier != null)
				{
					SetBarrier(barrier, damage, ref cancelDamage, ref elementDamageCutRate);
				}
			}
		}
		if (cancelDamage)
		{
			return 0;
		}
		if (elementDamageCutRate > 0f)
		{
			damage.ElementDamageValue = Util.Ftoi(damage.ElementDamageValue * Mathf.Max(0f, 1f - elementDamageCutRate));
		}
		for (int i = 0; i < statusList.Length; i++)
		{
			// the barriers have met the hit above
			if (statusList[i] != null && !(statusList[i] is CharacterStatusDamageBarrierBase))
			{
				statusList[i].OnDamage(damage);
			}
		}
		if (damage.ElementAbsorptValue > 0)
		{
			EvaluateHeal(damage.ElementAbsorptValue, damage.IsDrawFont);
		}
		int dealt = EvaluateDamageData(damage);
		// The owner's client decides its character's HP; the others show the same damage.
		if (CoopManager.IsSynchronize && IsOriginal)
		{
			SendDamagePacket(damage, false);
		}
		DrawDamage(damage);
		AnyDamageProcess(damage);
		if (Hp <= 0)
		{
			DeathOnDamage();
		}
		return dealt;
	}

	/// <summary>Sends a damage of this character to the room, or to the client that owns the character.</summary>
	private void SendDamagePacket(DamageData damage, bool toOwner)
	{
		Coop_Model_Damage model = new Coop_Model_Damage(damage);
		model.dest_object_id = Singleton<StageManager>.I.GetStageObjectId(this);
		if (toOwner)
		{
			Singleton<CoopManager>.I.SendInGameEventPacketToOwner<Coop_Model_Damage>(this, model, true);
		}
		else
		{
			Singleton<CoopManager>.I.SendInGameEventPacketBroadcast<Coop_Model_Damage>(model, true);
		}
	}

	/// <summary>Takes the damage off HP; a hit an HP damage barrier met does the barrier's fixed damage.</summary>
	protected override int EvaluateDamageData(DamageData damage)
	{
		CharacterStatusHpDamageBarrier barrier = damage.IsFixDamageBarrier ? GetStatus(Refer.Status.HpDamageBarrier) as CharacterStatusHpDamageBarrier : null;
		if (barrier != null)
		{
			int damageValue = damage.DamageValue;
			int elementDamageValue = damage.ElementDamageValue;
			barrier.CalculateFinalDamage(ref damageValue, ref elementDamageValue);
			damage.DamageValue = damageValue;
			damage.ElementDamageValue = elementDamageValue;
		}
		return base.EvaluateDamageData(damage);
	}

	protected override void DecreaseHpAndShowHpBar(int damageValue, float displayTime, DamageData damage = null)
	{
		base.DecreaseHpAndShowHpBar(damageValue, displayTime, damage);
	}

	private void DrawDamage(DamageData damage)
	{
		if (!damage.IsDrawFont || !Singleton<InGameManager>.IsValid() || Singleton<InGameManager>.I.InGameUI == null)
		{
			return;
		}
		Singleton<InGameManager>.I.InGameUI.DrawDamageText(damage.DamageValue, damage.FontColorType, damage.ElementDamageValue, damage.Element, GetWeakPointTransform().position, damage.AttackerPosition, damage.HitEfficacy, new DamageData.VictimInfo(GetInstanceID()), damage.Attacker != null ? damage.Attacker.TeamID : -1);
		if (damage.IsCritical)
		{
			Singleton<InGameManager>.I.InGameUI.DrawCriticalText(GetWeakPointTransform().position, Height);
		}
	}

	/// <summary>Plays the hit reaction of a received damage (the state change of a knockback or a flinch).</summary>
	public virtual void DamageAction(StageObject attacker, AttackTable.HitData hit, DamageData damage)
	{
		if (IsDead() || damage == null || damage.IsSlipDamage || damage.IsGuard)
		{
			return;
		}
		if (hit != null && hit.knockBack > 0 && attacker != null)
		{
			Vector3 dir = myTransform.position - damage.AttackerPosition;
			dir.y = 0f;
			DamageKnockBack(dir.normalized * hit.knockBack * 0.01f);
		}
	}

	/// <summary>Loses a share of max HP (a hit's HP rate damage) on the host.</summary>
	public void HpRateDamage(DamageData damage)
	{
		EvaluateHpRateDamage(damage);
	}

	public void EvaluateHpRateDamage(DamageData damage)
	{
		int value = damage.IsHpRateDamage ? damage.HpRateDamageValue : damage.DamageValue;
		DecreaseHpAndShowHpBar(Mathf.Max(0, value), 3f, damage);
		if (Hp <= 0 && CanDeath())
		{
			Death();
		}
	}

	/// <summary>Adds HP directly (an item, a hot spring); returns the HP gained.</summary>
	public virtual int AddHp(int num, bool forceHeal = false, bool isHotSpringsHeal = false)
	{
		return EvaluateHeal(num, true, forceHeal);
	}

	public int GetStatusUpValue(int value, Refer.Status statusId)
	{
		CharacterStatus status = GetStatus(statusId);
		if (status == null || status.hit == null)
		{
			return 0;
		}
		return Util.Ftoi(value * status.hit.value * 0.01f);
	}

	public virtual void SpHeal(SpHealData spHealData)
	{
	}

	/// <summary>
	/// Heals SP by the data: this character, and with healReserves also the party members of its
	/// team standing by off the stage (they show no number).
	/// </summary>
	public void SpHeal(SpHealData spHealData, bool healReserves, bool isDrawFont, bool isForce = false)
	{
		SpHealSelf(spHealData, isDrawFont, isForce);
		if (!healReserves || !CharacterManager.IsValid())
		{
			return;
		}
		foreach (Character reserve in GetReserves())
		{
			reserve.SpHealSelf(spHealData, false, isForce);
		}
	}

	/// <summary>The SP regeneration tick: an SP heal that shows its number.</summary>
	public void SpRegenHeal(SpHealData spHealData, bool healReserves)
	{
		SpHeal(spHealData, healReserves, true);
	}

	/// <summary>Heals this character's own SP; only players have SP.</summary>
	protected virtual void SpHealSelf(SpHealData spHealData, bool isDrawFont, bool isForce)
	{
	}

	/// <summary>The players of this character's team that stand by off the stage (not the helpers).</summary>
	public List<Character> GetReserves()
	{
		List<Character> reserves = new List<Character>();
		if (!CharacterManager.IsValid())
		{
			return reserves;
		}
		CharacterManager cm = CharacterManager.I;
		foreach (Character chara in cm.characters)
		{
			if (chara == null || chara == this || !(chara is Player) || chara.TeamID != TeamID)
			{
				continue;
			}
			if (chara.gameObject.activeInHierarchy || cm.IsHelper(chara))
			{
				continue;
			}
			reserves.Add(chara);
		}
		return reserves;
	}

	/// <summary>The share by which heals this character gives grow (0.25 is a quarter more).</summary>
	public virtual float GetHealUpRate()
	{
		return 0f;
	}

	/// <summary>The fixed amount heals this character gives grow by.</summary>
	public virtual int GetHealUpValue()
	{
		return 0;
	}

	public virtual void SpDamage(SpDamageData spDamageData)
	{
	}

	//-------------------------------------------------------------------------------------
	// Death

	/// <summary>HP ran out from a hit: the character dies, or keeps 1 HP while it cannot die.</summary>
	protected virtual void DeathOnDamage()
	{
		if (CanDeath())
		{
			Death();
		}
		else
		{
			Hp = 1;
		}
	}

	/// <summary>Dies: HP to 0, every status ends and the character goes to the dead state.</summary>
	public override void Death()
	{
		if (isDeathStarted)
		{
			return;
		}
		isDeathStarted = true;
		Hp = 0;
		ActingAction = ActingActionMode.None;
		MoveSpeed = 0f;
		StatusAllEnd();
		if (StateContext != null)
		{
			StateContext.SetState(new CharacterStateDead(this), true);
		}
	}

	/// <summary>Back from death with the given HP; the character idles again.</summary>
	public virtual void Revive(int hp)
	{
		isDeathStarted = false;
		Hp = Mathf.Clamp(hp, 1, MaxHp);
		Idle(true);
	}

	public virtual void StateDeathEnter()
	{
	}

	public virtual void StateDeathExit()
	{
	}

	public bool IsPredation()
	{
		return StateContext != null && StateContext.CurrentState != null && StateContext.CurrentState.GetID() == (int)StateID.Predation;
	}

	public bool IsRolling()
	{
		CharacterStateAction action = StateContext != null ? StateContext.CurrentState as CharacterStateAction : null;
		return action != null && action.SkillId == GetRollingSkillId() && GetRollingSkillId() != 0;
	}

	public bool IsFlying()
	{
		return GetStatus(Refer.Status.FlyBuff) != null;
	}

	public bool IsStatusActive(Refer.Status statusId)
	{
		CharacterStatus status = GetStatus(statusId);
		return status != null && status.IsValidState();
	}

	public virtual bool IsAdvancedJob()
	{
		return false;
	}

	public bool IsActionSkill(int skillId)
	{
		return InGameUtility.IsActionSkill(skillId);
	}

	public bool IsSpecialActionSkill(int skillId)
	{
		return InGameUtility.IsSpecialAttack(skillId);
	}

	public int GetCurrentSkillId()
	{
		CharacterStateAction action = StateContext != null ? StateContext.CurrentState as CharacterStateAction : null;
		return action != null ? action.SkillId : -1;
	}

	public bool IsDisableThinkingByBadStatus()
	{
		return IsStatusActive(Refer.Status.Stun) || IsStatusActive(Refer.Status.Sleep) || IsStatusActive(Refer.Status.Freeze)
			|| IsStatusActive(Refer.Status.DevilFreeze) || IsStatusActive(Refer.Status.TimeStop) || IsStatusActive(Refer.Status.SuperiorSleep);
	}

	public bool IsPredactionUnableAct()
	{
		return IsPredation();
	}

	//-------------------------------------------------------------------------------------
	// Statuses

	/// <summary>
	/// Adds the ailment and debuff build-up of a hit and sets in each state whose threshold the
	/// build-up reaches (faint gives Stun, the others their status). A hit that carries the
	/// effect of the state itself is left to AddHitStatus.
	/// </summary>
	public virtual void Status(StatusData status)
	{
		if (status == null || statusAilments == null || IsDead())
		{
			return;
		}
		// A hit on another member's character: the build-up is its owner's, so the hit goes to
		// the room (the owner adds it, the others evaluate it).
		if (CoopManager.IsSynchronize && IsPuppet)
		{
			Coop_Model_Status model = new Coop_Model_Status();
			model.aid = status.AttackId;
			model.hid = status.HitId;
			model.sid = status.SkillId;
			model.atk = status.Attacker != null ? Singleton<StageManager>.I.GetStageObjectId(status.Attacker) : -1;
			model.iid = status.IsIgnoreDamage;
			model.dest_object_id = Singleton<StageManager>.I.GetStageObjectId(this);
			Singleton<CoopManager>.I.SendInGameEventPacketBroadcast<Coop_Model_Status>(model, true);
			return;
		}
		if (!statusAilments.IsFromHit(status))
		{
			return;
		}
		statusAilments.AddFaintGain(this, status);
		statusAilments.AddKnockBackGain(this, status);
		if (!defence.IsPreventStatusAilments)
		{
			statusAilments.AddStatusGain(this, status);
		}
		if (IsDebuffEnabled)
		{
			statusAilments.AddDebuffStatusGain(this, status);
		}
		EvaluateStatusData(status);
	}

	/// <summary>Sets in every state whose build-up has reached its threshold.</summary>
	public void EvaluateStatusData(StatusData status)
	{
		if (statusAilments == null)
		{
			return;
		}
		if (statusAilments.IsFaint())
		{
			AddAilmentStatus(Refer.Status.Stun, status);
		}
		StatusAilments.KnockBackType knockBack = statusAilments.GetKnockBackType();
		if (knockBack != StatusAilments.KnockBackType.None && status.Attacker != null)
		{
			statusAilments.ClearKnockBackValue(knockBack);
			Vector3 dir = myTransform.position - status.Attacker.myTransform.position;
			dir.y = 0f;
			KnockBack(knockBack, dir.normalized);
		}
		if (statusAilments.IsFlame(0)) AddAilmentStatus(Refer.Status.Burning, status);
		if (statusAilments.IsSlow(0)) AddAilmentStatus(Refer.Status.SpeedDown, status);
		if (statusAilments.IsShock(0)) AddAilmentStatus(Refer.Status.Shock, status);
		if (statusAilments.IsDontMove(0)) AddAilmentStatus(Refer.Status.DontMove, status);
		if (statusAilments.IsPoison(0)) AddAilmentStatus(Refer.Status.Poison, status);
		if (statusAilments.IsDark(0)) AddAilmentStatus(Refer.Status.Darkness, status);
		if (statusAilments.IsFreeze(0)) AddAilmentStatus(Refer.Status.Freeze, status);
		if (statusAilments.IsSpPoison(0)) AddAilmentStatus(Refer.Status.SpPoison, status);
		if (statusAilments.IsSleep(0)) AddAilmentStatus(Refer.Status.Sleep, status);
		if (statusAilments.IsConfusion(0)) AddAilmentStatus(Refer.Status.Confusion, status);
		if (statusAilments.IsInfect(0)) AddAilmentStatus(Refer.Status.Infect, status);
		if (statusAilments.IsStickiness(0)) AddAilmentStatus(Refer.Status.Stickiness, status);
	}

	/// <summary>Sets in an ailment from build-up: the status with the hit that built it up.</summary>
	private void AddAilmentStatus(Refer.Status statusId, StatusData status)
	{
		if (IsBlockStatus(statusId) || GetStatus(statusId) != null)
		{
			return;
		}
		AttackTable.HitData hit = status.Hit != null ? new AttackTable.HitData(status.Hit) : new AttackTable.HitData();
		hit.effect = (int)statusId;
		hit.attackId = status.AttackId;
		hit.orderId = status.HitId;
		hit.num1 = -1;
		CharacterStatus added = SetupStatusImpl(this, hit);
		if (added != null)
		{
			added.SetStatusAdder(status.Attacker);
			AddStatus(added);
		}
	}

	/// <summary>Adds the status a hit carries as its effect.</summary>
	protected void AddHitStatus(AttackTable.HitData hit, StageObject attacker, int skillId)
	{
		Refer.Status statusId = (Refer.Status)hit.effect;
		if (!IsUsingCharaAttackCollision(statusId) && !IsReinforcementAttackCollision(hit.effect, hit.value))
		{
			return;
		}
		if (IsBlockStatus(statusId))
		{
			return;
		}
		CharacterStatus status = SetupStatusImpl(this, hit);
		if (status == null)
		{
			return;
		}
		status.SetStatusAdder(attacker);
		if (!BlockGoodStatus(status))
		{
			SetStatusList(status);
		}
	}

	public void StatusRecovery(StatusData status)
	{
		EvaluateStatusRecovery(status);
	}

	/// <summary>Ends every bad status and debuff.</summary>
	public void EvaluateStatusRecovery(StatusData status)
	{
		for (int i = 0; i < badStatuses.Length; i++)
		{
			StatusEnd(badStatuses[i]);
		}
		for (int i = 0; i < downStatuses.Length; i++)
		{
			StatusEnd(downStatuses[i]);
		}
	}

	public void StatusRecoveryReserves(StatusData status)
	{
		foreach (Character chara in Singleton<CharacterManager>.I.GetFriends(this))
		{
			if (chara != this && Singleton<CharacterManager>.I.CheckReserve(this, chara, true))
			{
				chara.EvaluateStatusRecovery(status);
			}
		}
	}

	public void StatusInvalidPowerUp(StatusData status)
	{
		EvaluateStatusInvalidPowerUp(status);
	}

	/// <summary>Ends every good status (the enhancements).</summary>
	public void EvaluateStatusInvalidPowerUp(StatusData status)
	{
		for (int i = 0; i < statusList.Length; i++)
		{
			if (statusList[i] != null && !statusList[i].IsBad() && statusList[i].IsCancel())
			{
				statusList[i].End();
			}
		}
	}

	/// <summary>
	/// Makes the status a hit's effect names: the component CharacterStatus&lt;Name&gt; for the
	/// Refer.Status name (a few have their own class name), set up with the hit. An existing
	/// status of that id is set up again. Null for an effect that has no status class.
	/// </summary>
	public CharacterStatus SetupStatusImpl(Character owner, AttackTable.HitData hit)
	{
		Refer.Status statusId = (Refer.Status)hit.effect;
		Type type = GetStatusType(statusId);
		if (type == null)
		{
			return null;
		}
		CharacterStatus status = owner.GetStatus(statusId);
		if (status == null || status.GetType() != type)
		{
			status = owner.gameObject.AddComponent(type) as CharacterStatus;
		}
		status.Setup(owner, hit);
		if (status.statusId == 0)
		{
			status.statusId = (int)statusId;
		}
		return status;
	}

	private static Type GetStatusType(Refer.Status statusId)
	{
		string name;
		switch (statusId)
		{
		case Refer.Status.AbnormalAcumulationGrant: name = "CharacterStatusAbnormalAcumulationEnchant"; break;
		case Refer.Status.AtkUpDependOnHp: name = "CharacterStatusAtkUpDependOnConsumeHp"; break;
		case Refer.Status.SpRegen:
		case Refer.Status.PartySPRegen: name = "CharacterStatusSpPartyRegen"; break;
		case Refer.Status.HPOverflowBarrier: name = "CharacterStatusHPOverflow"; break;
		default: name = "CharacterStatus" + statusId; break;
		}
		Type type = Type.GetType(name);
		if (type == null || type.IsAbstract || !typeof(CharacterStatus).IsAssignableFrom(type))
		{
			return null;
		}
		return type;
	}

	/// <summary>A status of the given class set up with the hit (the copy of another character's status).</summary>
	public CharacterStatus SetStatus(AttackTable.HitData hit, Type statusType, Refer.Status statusId)
	{
		if (statusType == null || !typeof(CharacterStatus).IsAssignableFrom(statusType))
		{
			return null;
		}
		CharacterStatus status = gameObject.AddComponent(statusType) as CharacterStatus;
		status.Setup(this, hit);
		if (statusId != Refer.Status.None)
		{
			status.statusId = (int)statusId;
		}
		return status;
	}

	/// <summary>Registers a status that has been set up.</summary>
	public void SetStatusList(CharacterStatus status)
	{
		AddStatus(status);
	}

	/// <summary>
	/// A good status is refused (and removed) while the character has its heal and enhancement
	/// blocked. True when it was refused.
	/// </summary>
	public bool BlockGoodStatus(CharacterStatus status)
	{
		if (status == null || status.IsBad())
		{
			return false;
		}
		if (GetStatus(Refer.Status.DebuffHealEnhanceBlock) == null)
		{
			return false;
		}
		status.PreDestroy();
		Destroy(status);
		return true;
	}

	/// <summary>Whether a StatusBlock status keeps this status off now.</summary>
	public bool IsBlockStatus(Refer.Status statusId)
	{
		CharacterStatusStatusBlock block = GetStatus(Refer.Status.StatusBlock) as CharacterStatusStatusBlock;
		return block != null && block.IsBlockedStatus(statusId);
	}

	public virtual void OnChangeStatusState(Refer.Status statusId)
	{
	}

	/// <summary>Extra share of a bad status's time for this character (passive skills raise it).</summary>
	public virtual float GetBadStatusTimeUpRate(CharacterStatus status)
	{
		return 0f;
	}

	/// <summary>A buff's time with the character's buff time bonuses.</summary>
	public virtual float GetBuffTime(float time)
	{
		return time;
	}

	public CharacterStatusDefenceChangeDamageBarrier GetDefenceChangeDamageBarrier()
	{
		return GetStatus(Refer.Status.DefenceChangeDamageBarrier) as CharacterStatusDefenceChangeDamageBarrier;
	}

	/// <summary>Knocks the character back (a flinch for Pushed) in the given direction.</summary>
	public virtual void KnockBack(StatusAilments.KnockBackType type, Vector3 direction)
	{
		switch (type)
		{
		case StatusAilments.KnockBackType.Pushed:
			if (statusAilments != null)
			{
				statusAilments.KnockBackPushed(direction);
			}
			break;
		case StatusAilments.KnockBackType.BendBackward:
			DamageKnockBack(direction);
			break;
		case StatusAilments.KnockBackType.KnockBack:
			KnockBackBreakBarrier();
			DamageBlast(direction * 5f);
			break;
		}
	}

	//-------------------------------------------------------------------------------------
	// Hate and target

	public void AddHate(StageObject target)
	{
		if (target == null || ContainsHateMap(target))
		{
			return;
		}
		hates.Add(new HateWrapper(target, new Hate() { Accumulation = 1f, Volatilization = 0f }));
	}

	public bool ContainsHateMap(StageObject target)
	{
		return hates.Exists(h => h.Key == target);
	}

	public void RemoveFromHateMap(StageObject target)
	{
		hates.RemoveAll(h => h.Key == target);
		if (targetObject == target)
		{
			targetObject = null;
		}
	}

	public void SetTargetObject(StageObject target)
	{
		SetTargetObjectImpl(target);
	}

	protected void SetTargetObjectImpl(StageObject target)
	{
		targetObject = target;
	}

	//-------------------------------------------------------------------------------------
	// States and motions

	/// <summary>Goes to the idle state (again, when forced).</summary>
	public virtual void Idle(bool isForce = false)
	{
		if (StateContext == null)
		{
			return;
		}
		ActingAction = ActingActionMode.None;
		StateContext.SetState(new CharacterStateIdle(this), isForce);
	}

	public virtual void OnIdleStart()
	{
		if (controller != null)
		{
			controller.OnIdle();
		}
	}

	public virtual void OnIdleEnd()
	{
	}

	public virtual void OnGuardEnd()
	{
	}

	public virtual void OnStateDamageStart()
	{
	}

	public virtual void OnStateDamageEnd()
	{
	}

	public virtual void OnStateDamageBlastStart()
	{
	}

	public virtual void OnStateDamageBlastEnd()
	{
	}

	public virtual void OnActionStart(ActionSkillTable.Data skill)
	{
		ActingAction = InGameUtility.IsActionSkill(skill != null ? skill.skillId : -1) ? ActingActionMode.Skill : ActingActionMode.Normal;
	}

	public virtual void OnActionEnd(ActionSkillTable.Data skill)
	{
		ActingAction = ActingActionMode.None;
	}

	/// <summary>Plays a skill (its attacks' actions, one after another); null when the skill is unknown.</summary>
	public virtual CharacterStateAction Skill(int skillId)
	{
		ActionSkillTable.Data skill;
		if (!ActionSkillTable.Datas.TryGetValue(skillId, out skill) || StateContext == null)
		{
			return null;
		}
		CharacterStateAction.SKILL_TYPE type = CharacterStateAction.SKILL_TYPE.NONE;
		if (InGameUtility.IsNormalAttack(skillId)) type = CharacterStateAction.SKILL_TYPE.NORMAL_ATTACK;
		else if (InGameUtility.IsSpecialAttack(skillId)) type = CharacterStateAction.SKILL_TYPE.SPECIAL_ATTACK;
		else if (InGameUtility.IsActionSkill(skillId)) type = CharacterStateAction.SKILL_TYPE.ACTION_SKILL;
		else if (InGameUtility.IsAdventureSkill(skillId)) type = CharacterStateAction.SKILL_TYPE.ADVENTURE_SKILL;
		CharacterStateAction state = CreateActionState(skill, type);
		StateContext.SetState(state, true);
		return state;
	}

	protected virtual CharacterStateAction CreateActionState(ActionSkillTable.Data skill, CharacterStateAction.SKILL_TYPE skillType)
	{
		return new CharacterStateAction(this, skill, skillType);
	}

	public virtual string[] ForceExecActionObjectName()
	{
		return null;
	}

	public virtual bool IsEnableCreateAttackBoxCollision(ActionSkillTable.Data skill, ActionObject.Hit hit)
	{
		return hit != null && !string.IsNullOrEmpty(hit.type);
	}

	protected void PlayMotion(string motionName)
	{
		if (string.IsNullOrEmpty(motionName))
		{
			return;
		}
		currentAnimationName = motionName;
		Animation anim = animation;
		if (anim != null)
		{
			anim.CrossFade(motionName);
		}
	}

	public bool IsPlaying()
	{
		Animation anim = animation;
		return anim != null && Motion.IsPlaying(anim, currentAnimationName);
	}

	public virtual void PlayMotionIdle() { PlayMotion("idle"); }
	public virtual void PlayMotionIdleStun() { PlayMotion("stun"); }
	public virtual void PlayMotionWalk() { PlayMotion("walk"); }
	public virtual void PlayMotionRun() { PlayMotion("run"); }
	public virtual void PlayMotionDamage() { PlayMotion("damage"); }
	public virtual void PlayMotionGuard() { PlayMotion("guard"); }
	public virtual void PlayMotionGuardEnd() { PlayMotion("guard_end"); }
	public virtual void PlayMotionDie() { PlayMotion("die"); }

	public void PlayMotionDirect(int motionId)
	{
		PlayMotion("motion_" + motionId);
	}

	public bool IsNotSpeedUpAttackAnimation(string animeName)
	{
		return false;
	}

	public bool IsSpeedUpAttackMotion(string animeName)
	{
		return !string.IsNullOrEmpty(animeName) && animeName.Contains("attack");
	}

	public virtual bool IsSpeedUpEnableMotion(string name)
	{
		return false;
	}

	public virtual bool IsSpeedUpActionEffect()
	{
		return false;
	}

	public virtual bool IsShowNameBossAppear()
	{
		return IsBossMonster;
	}

	/// <summary>Shows the "!" over the character as it notices an enemy.</summary>
	public virtual void ShowExplamationMark()
	{
		if (Singleton<InGameManager>.IsValid() && Singleton<InGameManager>.I.InGameUI != null)
		{
			Singleton<InGameManager>.I.InGameUI.RequestExplamationMark(myTransform);
		}
	}

	public virtual void SetupHpBar()
	{
		if (hpBar == null)
		{
			GameObject go = new GameObject("HpBar");
			go.transform.SetParent(myTransform, false);
			hpBar = go.AddComponent<HpBar>();
		}
		SetHpBarColor();
	}

	public EffectController PlayEffect(EffectManager.Effect effect)
	{
		return PlayEffect(effect, string.Empty, Vector3.zero);
	}

	public void SetupStealthShader()
	{
		IsActiveStealthShader = true;
	}

	public void ResetStealthShader()
	{
		IsActiveStealthShader = false;
	}

	public void DestroyRegistIcon()
	{
	}

	public void RemoveAllBullets(bool isImmediate)
	{
		foreach (GameObject bullet in bullets)
		{
			if (bullet == null)
			{
				continue;
			}
			if (isImmediate)
			{
				DestroyImmediate(bullet);
			}
			else
			{
				Destroy(bullet);
			}
		}
		bullets.Clear();
	}

	public virtual SpecialAction GetSpecialAction(Refer.SpecialActionType type)
	{
		return null;
	}

	public bool CheckHpCondition(float conditionValue, AISystem.ValueType valueType, AISystem.FloatComparer comparer)
	{
		float value = valueType == AISystem.ValueType.Rate ? (MaxHp > 0 ? Hp * 100f / MaxHp : 0f) : Hp;
		switch (comparer)
		{
		case AISystem.FloatComparer.Greater: return value > conditionValue;
		case AISystem.FloatComparer.Less: return value < conditionValue;
		case AISystem.FloatComparer.GreaterEqual: return value >= conditionValue;
		case AISystem.FloatComparer.LessEqual: return value <= conditionValue;
		}
		return false;
	}

	public bool CheckScoreValueType1(int valueType)
	{
		return stageEnemyData != null && (int)stageEnemyData.param.scoreKey1 == valueType;
	}

	/// <summary>The attack value a hit of this character carries.</summary>
	public int GetAttackValue(AttackTable.HitData hit)
	{
		return AttackValue;
	}

	/// <summary>Shoots bullet bulletId with a hit from a node (or this body) at an offset, facing forward.</summary>
	public BulletController Shoot(AttackTable.HitData hit, int bulletId, int shotIndex, float speed, string boneName, Vector3 offset, int attackValue, int hitValue, bool isAimTarget, float delay, float choiceRadius, bool isFieldBullet, bool isNoCollision)
	{
		Transform from = string.IsNullOrEmpty(boneName) ? myTransform : (SearchTransform(boneName) ?? myTransform);
		Quaternion rotation = myTransform.rotation;
		if (isAimTarget && targetObject != null)
		{
			Vector3 dir = targetObject.myTransform.position - from.position;
			if (dir.sqrMagnitude > 0f)
			{
				rotation = Quaternion.LookRotation(dir);
			}
		}
		return Shoot(hit, bulletId, speed, from.TransformPoint(offset), rotation, attackValue, hitValue, from);
	}

	/// <summary>Shoots bullet bulletId with a hit from startTransform towards a position.</summary>
	public BulletController Shoot(AttackTable.HitData hit, int bulletId, int shotIndex, Vector3 targetPos, int offsetX, int offsetY, int offsetZ, Transform startTransform, bool isAimTarget, int delay, int choiceRadius, bool isFieldBullet, bool isNoCollision)
	{
		Transform from = startTransform != null ? startTransform : myTransform;
		Vector3 position = from.position + new Vector3(offsetX, offsetY, offsetZ);
		Vector3 dir = targetPos - position;
		Quaternion rotation = dir.sqrMagnitude > 0f ? Quaternion.LookRotation(dir) : from.rotation;
		return Shoot(hit, bulletId, 0f, position, rotation, AttackValue, Hit, from);
	}

	/// <summary>Shoots bullet bulletId with hit attackKey of the current attack, towards a position.</summary>
	public BulletController Shoot(int attackKey, int bulletId, float offsetZ, float startTime, string boneName, Vector3 targetPosition, bool isAimTarget, int shotIndex, float choiceRadius)
	{
		if (currentAttack == null || attackKey < 0 || attackKey >= currentAttack.hitDatas.Count)
		{
			return null;
		}
		AttackTable.HitData hit = currentAttack.hitDatas[attackKey];
		Transform from = string.IsNullOrEmpty(boneName) ? myTransform : (SearchTransform(boneName) ?? myTransform);
		Vector3 position = from.position + myTransform.forward * offsetZ;
		Quaternion rotation = myTransform.rotation;
		if (isAimTarget)
		{
			Vector3 dir = targetPosition - position;
			if (dir.sqrMagnitude > 0f)
			{
				rotation = Quaternion.LookRotation(dir);
			}
		}
		return Shoot(hit, bulletId, 0f, position, rotation, GetAttackValue(hit), Hit, from);
	}

	/// <summary>Shoots bullet bulletId with hit attackOrderNo of the current attack, straight ahead.</summary>
	public BulletController Shoot(int attackOrderNo, int bulletId, float offsetZ, float startTime)
	{
		return Shoot(attackOrderNo, bulletId, offsetZ, startTime, string.Empty, myTransform.position + myTransform.forward, false, 0, 10f);
	}

	/// <summary>
	/// Action event: shoots bullet args[1] with hit args[0] of the current attack at speed args[2],
	/// from node args[3] (empty: the body) at offset args[4], aimed at the target when args[5]. The
	/// bullet belongs to the skill playing; it is shot after the random delay ShootDelay set, if any.
	/// </summary>
	public void ShootBullet(object[] args)
	{
		int attackKey = (int)args[0];
		if (currentAttack == null || attackKey < 0 || attackKey >= currentAttack.hitDatas.Count)
		{
			return;
		}
		StartCoroutine(ShootBulletAfterDelay(currentAttack.hitDatas[attackKey], GetCurrentSkillId(), GetShootDelay(), args));
	}

	private IEnumerator ShootBulletAfterDelay(AttackTable.HitData hit, int skillId, float delay, object[] args)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		BulletController bullet = Shoot(hit, (int)args[1], 0, (float)args[2], (string)args[3], (Vector3)args[4], GetAttackValue(hit), Hit, (bool)args[5], delay, 10f, false, false);
		if (bullet != null)
		{
			bullet.SkillId = skillId;
		}
	}

	public bool IsEnableReserveHeal(Character chara, Player targetPlayer)
	{
		return chara != null && chara != this && chara != targetPlayer && !chara.IsDead() && chara.TeamID == TeamID;
	}

	public MonsterTable.Data GetMonsterData()
	{
		if (stageEnemyData == null)
		{
			return null;
		}
		MonsterTable.Data data;
		MonsterTable.Datas.TryGetValue((int)stageEnemyData.param.monsterId, out data);
		return data;
	}

	public void SetSpeed(float speed)
	{
		BeforeSetSpeed = MoveSpeed;
		MoveSpeed = speed;
	}

	public void SetTeleportationMoveAction(float distance, float moveSpeed)
	{
		MoveDirection = myTransform.forward;
		StartCoroutine(TeleportationMove(distance, moveSpeed));
	}

	private IEnumerator TeleportationMove(float distance, float moveSpeed)
	{
		float moved = 0f;
		while (moved < distance && moveSpeed > 0f)
		{
			float step = Mathf.Min(moveSpeed * DeltaTime3D, distance - moved);
			myTransform.position += myTransform.forward * step;
			moved += step;
			yield return null;
		}
	}

	public const string SHADOW_OBJECT_NAME = "Shadow";
	public const string TELEPO_COLLISION_NAME = "TelepoCollision";

	/// <summary>The blob shadow under the character, made by SetupShadow.</summary>
	public GameObject ShadowObject { get; private set; }
	/// <summary>Whether the shadow stays on the ground when the character rises (a jump, a flight).</summary>
	public bool IsShadowOnGround { get; private set; }
	/// <summary>The trigger a teleport move uses to stop at walls, made by CreateTelepoCollision.</summary>
	public SphereCollider TelepoCollision { get; private set; }

	/// <summary>
	/// Puts a round shadow of the given size under the character; hidden makes it start invisible,
	/// onGround keeps it on the ground under a character in the air.
	/// </summary>
	protected void SetupShadow(float size, bool hidden, bool onGround)
	{
		if (ShadowObject == null)
		{
			ShadowObject = new GameObject(SHADOW_OBJECT_NAME);
			ShadowObject.transform.SetParent(myTransform, false);
		}
		ShadowObject.transform.localPosition = Vector3.zero;
		ShadowObject.transform.localScale = new Vector3(size, 1f, size);
		ShadowObject.SetActive(m_HasKeptShadowVisible ? m_KeptShadowVisible : !hidden);
		IsShadowOnGround = onGround;
	}

	public void SetShadowVisible(bool visible)
	{
		if (ShadowObject != null)
		{
			ShadowObject.SetActive(visible);
		}
	}

	private bool m_HasKeptShadowVisible;
	private bool m_KeptShadowVisible;

	/// <summary>
	/// Shows or hides the shadow; with keep the choice also holds for a shadow set up later (a
	/// model shown without a ground, as in the gacha, keeps its shadow hidden).
	/// </summary>
	public void SetShadowRootVisible(bool visible, bool keep)
	{
		if (keep)
		{
			m_HasKeptShadowVisible = true;
			m_KeptShadowVisible = visible;
		}
		SetShadowVisible(visible);
	}

	public EffectController PlayEffect(int id, string parent_node_name)
	{
		return PlayEffect(id, parent_node_name, Vector3.zero);
	}

	/// <summary>Makes the trigger sphere, of the character's radius, that a teleport move checks walls with.</summary>
	protected void CreateTelepoCollision()
	{
		if (TelepoCollision != null)
		{
			return;
		}
		GameObject go = new GameObject(TELEPO_COLLISION_NAME);
		go.transform.SetParent(myTransform, false);
		SphereCollider sphere = go.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = Mathf.Max(GetRadius(), 0.1f);
		TelepoCollision = sphere;
	}

	public void SetupSensorArea()
	{
		if (SensorArea == null)
		{
			GameObject go = new GameObject("SensorArea");
			go.transform.SetParent(myTransform, false);
			SensorArea = go.AddComponent<SensorArea>();
		}
		SensorArea.radius = GetSensorRadius() + SensorUpValueForSneak;
	}

	/// <summary>Switches the weapon form (sub type) a player fights with, as its owner's client reported it.</summary>
	public void ChaingeSubWeaponType(int subWeaponType, bool isPlayEffect, int level)
	{
		Player player = this as Player;
		if (player != null)
		{
			player.CurrentWeaponSubType = subWeaponType;
		}
	}

	public void ChaingeSubWeaponTypePlayEffect(int subWeaponType, bool isPlayEffect, int level)
	{
		ChaingeSubWeaponType(subWeaponType, isPlayEffect, level);
	}

	/// <summary>The cook's client took an old wave of its cooking buff away: the copy of it here goes too.</summary>
	public bool HandleCoopEvent_PUMPKINBOM_CRUSH(Coop_Model_Base model)
	{
		int bodyId = ((Coop_Model_PumpkinBomCrush)model).bodyId;
		GameObject wave = bullets.Find(b => b != null && b.GetComponent<KRCookingBuffBulletController>() != null && b.GetComponent<KRCookingBuffBulletController>().Id == bodyId);
		if (wave != null)
		{
			bullets.Remove(wave);
			Destroy(wave);
		}
		return true;
	}

	public bool HandleCoopEvent_BULLET_SHOOT_SYNC(Coop_Model_Base model)
	{
		return true;
	}
}

/// <summary>Something that may refuse that a status is removed.</summary>
public interface ICanRemoveStatus
{
	bool CanRemoveStatus(CharacterStatus status);
}

/// <summary>Something that may refuse that a passive skill is removed.</summary>
public interface ICanRemovePassiveSkill
{
	bool CanRemovePassiveSkill(Character chara);
}
