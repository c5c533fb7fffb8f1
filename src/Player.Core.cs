/*
 * Holds the per-unit state of a playable character and builds it from a unit in Setup: the weapon,
 * the passive skill list, then the parameters. Passive skills are applied first, then the leader
 * skill, and the unit-only values are used when there is no leader skill. The many rate and value
 * fields hold the sums those skills add up, and the rest of the class reads them. All SP changes
 * go through AddSp, which keeps Sp between 0 and MaxSp. Update counts down the recast, shield-hit
 * and shield-break timers each frame. The remaining methods answer skill-slot, job and shield
 * questions and run the appear and return steps of a member change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//! プレイヤー: unit setup, SP, skills and the parameters passive and leader skills give.
public partial class Player : Character
{
	/// <summary>Special actions a player may have (a parry ...).</summary>
	public enum SpecialActionType
	{
		/// <summary>
		/// IsJustDodgeAttack compares these values as ints with
		/// InGameUtility.GetCharacterSpecialActionType, so their order matters: None is 0, Parry 1,
		/// JustGuard 2, Counter 3.
		/// </summary>
		None = 0,
		Parry,
		JustGuard,
		Counter,
	}

	/// <summary>Shield levels of an advanced lancer.</summary>
	public enum ShieldLevel
	{
		/// <summary>
		/// The values also index shieldValueMaxes, which has two entries, so LV1 is slot 0 and LV2
		/// slot 1.
		/// </summary>
		LV1 = 0,
		LV2 = 1,
	}

	public const float SHIELD_VITAL_RATE = 1.0f;
	/// <summary>
	/// CreateShieldDisableEffect plays the effect whose id is one below this value.
	/// </summary>
	public const int SwordGuardDisableEndEffectId = 910010;
	/// <summary>
	/// Length of BadStatusKiller; InitBadStatusKiller allocates a new array of this length, so
	/// every per-status rate goes back to 0.
	/// </summary>
	private const int BAD_STATUS_NUM = 279;

	//-------------------------------------------------------------------------------------
	// Unit and body

	public UnitModel.Param unit;
	/// <summary>
	/// Setup replaces this with the unit's own list, or with an empty list when the unit has none,
	/// so it is not null after a Setup with a unit.
	/// </summary>
	public List<PassiveSkill> PassiveSkills = new List<PassiveSkill>();
	public int PlayerSlotNo;
	/// <summary>
	/// Clip names that AddAnimationClip has added, each listed once.
	/// </summary>
	public List<string> animationNames = new List<string>();
	public Transform AttachHandR;
	public Transform AttachHandL;
	public Transform AttachHandF;
	public Transform AttachHandR_m;
	public Transform AttachHandL_m;
	public Transform HumanTransform;
	public Camera dispCamera;
	/// <summary>
	/// Start calls this once after the base start, through Util.SafeInvoke.
	/// </summary>
	public System.Action OnStart;
	public int CurrentWeaponSubType;
	public SoundManager.VoiceType CurrentVoiceType;
	public Vector3 PushVelocity;

	//-------------------------------------------------------------------------------------
	// SP and parameters

	public XorInt Sp;
	/// <summary>
	/// Setup leaves Sp and MaxSp at 1 or more when there is no leader skill. AddSp clamps Sp to
	/// 0..MaxSp, and SpRate returns 0 while MaxSp is 0 or below.
	/// </summary>
	public int MaxSp;
	/// <summary>
	/// Setup copies Sp into this at the end, and Update copies it again whenever the two differ, so
	/// it is at most one frame behind Sp.
	/// </summary>
	public int DisplaySp;
	public int Agi;
	/// <summary>
	/// These are the values before the up rates and fixed bonuses. SetupParameterWithoutLeaderSkill
	/// stores them next to the final AttackValue, DefenseValue and Hit.
	/// </summary>
	public XorInt baseAttackValue;
	public XorInt baseDefenseValue;
	public XorInt baseHit;
	public XorInt baseAgi;
	/// <summary>
	/// Rate and fixed-value pairs summed from passive skills. InitParameterFromPassiveSkill zeroes
	/// the hp, sp, atk, def and hit pairs, and SetupParameterWithoutLeaderSkill applies each pair
	/// as base plus base times rate plus value.
	/// </summary>
	public float hpUpRate;
	public float hpUpValue;
	public float spUpRate;
	public float spUpValue;
	public float atkUpRate;
	public float atkUpValue;
	public float defUpRate;
	public float defUpValue;
	public float hitUpRate;
	public float hitUpValue;
	public float ActionSkillBuffRate;
	public float ActionSkillDamageRateKr;
	public float AddSpeedRate;
	public float DefaultAttackSpeedRate = 1f;
	public float AtkNormDamageUpRate;
	public float BackAttackDamageUpRate;
	public float BadStatusAddUpRate;
	public float badStatusTimeUpRate;
	public float BuffForceTimeUpRate;
	public float BuffTimeUpRate;
	public float BuffTimeUpValue;
	public float OrchestraBuffBoostRate;
	public float SkillCoolTimeRate;
	public float SkillCoolTimeValue;
	public float HealUpRate;
	public int HealUpValue;
	public float sensorUpRate;
	public float sensorUpValue;
	public float shieldUpRate;
	public float shieldUpValue;
	public float shieldSPRUpValue;

	public float ShieldSPRUpValue
	{
		get { return shieldSPRUpValue; }
	}

	public float AddShieldSPRUpValue;
	public int changeSprUpValue;
	public float changeCostReductionRate;
	public float CounterAttackDamageUpRate;
	public float CounterAttackElementUpRate;
	public float CounterRate;
	public float CounterSpRecoverValue;
	public float CriticalOccurrenceUpRate;
	public float criticalActionDamageUpRate;
	public float criticalNormalDamageUpRate;
	public float FaintUpRate;
	public float JustTouchTimeUpRate;
	public float JustDodgeColliderSizeUpRate;
	public float JustDodgeColliderSizeUpRateDefault;
	public float spDistributeRate;
	public float SpCostReductionRate;
	public float damageTakenOffRate;
	public float damageTakenOffFlyingRate;
	public float damageHpAbsorptionRate;
	public float damageHpAbsorptionRateWithChange;
	public float DtBarrierAttackVal;
	public float AddHatePlus;
	public float AddHateRatio;
	public float reduceChargeTimeRate;
	public int ReduceComboChargeNum;
	public float justGuardHpRecoverRate;
	public float justGuardSpRecoverRate;
	public float parryHpRecoverRate;
	public float parrySpRecoverRate;
	public float guardRate;
	public bool hasGuard;
	public bool HasInstantDeath;
	public float InstantDeathRate;
	public float KillerBoostRate;
	public bool HasInvincibleDash;
	public bool HasReleaseChargeLevelForBow;
	public bool m_EnableSpreadReinforcement;
	public int rollingActionId;
	public int sprUp;
	public int sprMaxUp;
	public int sprUpValue;
	public int sprMaxUpValue;
	public float chargeDamageUpRate;
	public float spLeaderSkillRate;
	public float spConditionRate;
	public float nextSkillSpDownRate;
	public bool IsMoveSpeedFixed;
	public float FixedMoveSpeed;
	/// <summary>
	/// Multiplies the frame time in UpdateBatonTouchRecastTime: 1 counts the recast down in real
	/// time, 2 twice as fast.
	/// </summary>
	public float BatonTouchRecastTimeRate = 1f;

	/// <summary>
	/// One rate per bad status; InitBadStatusKiller resets it together with the two flags below.
	/// </summary>
	public float[] BadStatusKiller = new float[BAD_STATUS_NUM];
	public bool HasBadStatusKiller;
	public bool HasBadStatusKillerElement;
	public List<BadStatusKillerElementInfo> BadStatusKillerElementInfoList = new List<BadStatusKillerElementInfo>();
	/// <summary>
	/// Six per-element slots. The Add helpers sum skill arrays into these slot by slot and skip
	/// entries beyond the shorter length.
	/// </summary>
	public float[] elementUpRateArray = new float[6];
	public float[] elementUpFixedArray = new float[6];
	public float[] elementActionSkillUpRateArray = new float[6];
	public float[] elementActionSkillUpFixedArray = new float[6];
	public float[] elementNormalUpRateArray = new float[6];
	public float[] elementNormalUpFixedArray = new float[6];
	/// <summary>
	/// One slot per name in Refer.ActionSkillCategory, so its length follows that enum.
	/// </summary>
	public float[] actionSkillCategoryBuffArray = new float[Enum.GetNames(typeof(Refer.ActionSkillCategory)).Length];
	public ElementCriticalData[] elementCriticalBaseDamageUp;

	/// <summary>
	/// InitParameterFromPassiveSkill replaces both regeneration objects with new ones instead of
	/// clearing them.
	/// </summary>
	public RegenerationClass hpRegeneration = new RegenerationClass();
	public RegenerationClass spRegeneration = new RegenerationClass();
	public List<HpSpRegenEx> hpspRegenerationEx = new List<HpSpRegenEx>();
	public List<PassiveSkillStatusRateCondition> passiveSkillStatusRateConditions = new List<PassiveSkillStatusRateCondition>();
	public List<PassiveSkillMultiSpCondition> multiSpPinchConditions = new List<PassiveSkillMultiSpCondition>();
	public List<PassiveSkillMultiSpCondition> multiSpEnoughConditions = new List<PassiveSkillMultiSpCondition>();
	public List<PassiveSkillKillGain> multiKillGainConditions = new List<PassiveSkillKillGain>();
	public List<RaceKillerSkillData> psRaceKillerSkillData = new List<RaceKillerSkillData>();
	public List<PassiveSkill.ChargeUpInfo> chargeUpInfos = new List<PassiveSkill.ChargeUpInfo>();
	public List<PassiveSkill.ChargeParamUpInfo> chargeParamUpInfos = new List<PassiveSkill.ChargeParamUpInfo>();
	public List<PassiveSkill.ChargeLevelDamageUpInfo> m_chargeLevelDamageUpInfoList = new List<PassiveSkill.ChargeLevelDamageUpInfo>();
	public List<PassiveSkill.HpSpRatioUpParam> hpSpRatioUpConditions = new List<PassiveSkill.HpSpRatioUpParam>();
	public List<PassiveSkill.CondReduceChargeTimeParam> reduceChargeTimeConditions = new List<PassiveSkill.CondReduceChargeTimeParam>();
	public List<PassiveSkill.ParameterUpBySpeedParam> parameterUpBySpeeds = new List<PassiveSkill.ParameterUpBySpeedParam>();
	public List<PassiveSkill.DistanceAmplificationInfo> distanceAmplificationInfos = new List<PassiveSkill.DistanceAmplificationInfo>();
	public List<PassiveSkill.ParameterUp> parameterUpWithChange = new List<PassiveSkill.ParameterUp>();
	public List<PassiveSkill.ParamUpLvGap> psParamUpLvGaps = new List<PassiveSkill.ParamUpLvGap>();
	public List<PassiveSkill.KrParamUpEnemRemainHp> psParamUpOnEnemRemainHpKr = new List<PassiveSkill.KrParamUpEnemRemainHp>();
	public List<PassiveSkill.ActUpByNeedSp> actUpByNeedSpParams = new List<PassiveSkill.ActUpByNeedSp>();
	public List<PassiveSkill.SkillDamageUpByUsedSp> m_skillDamageUpByUsedSpParams = new List<PassiveSkill.SkillDamageUpByUsedSp>();
	public List<PassiveSkill.SpGainDownParam> spGainDowns = new List<PassiveSkill.SpGainDownParam>();
	public List<HpSpRecoveryLimit.HpRecoveryLimitParam> hpRecoveryLimitParams = new List<HpSpRecoveryLimit.HpRecoveryLimitParam>();
	public List<HpSpRecoveryLimit.SpRecoveryLimitParam> spRecoveryLimitParams = new List<HpSpRecoveryLimit.SpRecoveryLimitParam>();
	public List<AutoAddBurstGaugeParam> m_AutoAddBurstGaugeDatas = new List<AutoAddBurstGaugeParam>();
	public List<PassiveSkillSpellBurstEnd> m_SpellBurstEndPassiveList = new List<PassiveSkillSpellBurstEnd>();
	public Dictionary<PassiveSkill.SpecialDamageOff, float> specialDamageOffValues = new Dictionary<PassiveSkill.SpecialDamageOff, float>();
	/// <summary>
	/// Keyed by special action index; GetSpecialActionSPRUpValue returns 0 for a missing key.
	/// </summary>
	public Dictionary<int, int> SpecialActionSPRUpValue = new Dictionary<int, int>();
	public Dictionary<int, float> SpecialActionDamageUpRate = new Dictionary<int, float>();
	public Dictionary<int, float> SpecialActionElementDamageUpRate = new Dictionary<int, float>();
	public Dictionary<int, int> ConditionSpecialActionSPRUpValue = new Dictionary<int, int>();
	public Dictionary<int, float> ConditionSpecialActionDamageUpRate = new Dictionary<int, float>();
	public Dictionary<int, float> ConditionSpecialActionElementDamageUpRate = new Dictionary<int, float>();
	public List<int> LastRevengeRaces = new List<int>();
	public int[] m_avoidGimmickCounts;
	public StatusAilmentCondition statusAilmentCondtions;
	public StatusEffectEnhancer statusEffectEnhancer;
	public ChainUpParam normalAtkChainDamageUp;
	public ChainUpParam skillAtkChainDamageUp;
	public ParamUpFixed paramUpFixed;
	public SpOverflowParam m_spOverflowParam;
	public AttackHitParam psAttackHitParam;
	public PassiveSkill.RaysPowerUp raysPowerUpParam;
	public PassiveSkill.ForceTargetComponentParam forceTargetComponentParam;
	public ForceTargetComponent forceTargetComponent;
	public PassiveSkill.SkillDamageUpDashTimeParam SkillDamageUpDashTime;
	public PassiveSkill.StartUpSpParam m_startUpSpParam;
	public PassiveSkill.ResurrectionParam resurrectionParam;
	public PassiveSkill.ShieldLevelBuffBoost shieldLevelBuffBoostParam = new PassiveSkill.ShieldLevelBuffBoost();
	public bool hasShieldLevelBuffBoost;
	public TimerUpParam m_timerUpParam = new TimerUpParam();

	//-------------------------------------------------------------------------------------
	// Buffs from passive skills

	public KillBuffParam OnKillBuff;
	public OnDamageBuffParam OnDamageBuff;
	public OnActionSkillBuffParam OnActionSkillBuff;
	/// <summary>
	/// Created at declaration. The kill, damage and action skill buffs are instead created by their
	/// Init methods.
	/// </summary>
	public CounterBuffParam OnSpecialActionBuff = new CounterBuffParam();
	public OnSpecialActionAreaEffect OnSpecialActionAreaEffect = new OnSpecialActionAreaEffect();
	public OnParameterUpBuffNumBoost OnParameterUpBuffNumBoost = new OnParameterUpBuffNumBoost();
	/// <summary>
	/// These stay null until SetupPassiveSkillBuffParam first adds to them. That method creates and
	/// initialises the object through its ref argument.
	/// </summary>
	public PassiveSkillBuffParam OnStartUpBuff;
	public PassiveSkillBuffParam OnResidentBuff;
	public PassiveSkillBuffParam OnPatienceBuff;
	public MentalUpsageParam mentalUpsageParam;
	public bool hasKillBuff;
	public bool hasOnDamageBuff;
	public bool hasOnActionSkillBuff;
	public bool hasKRHitDamageBuff;
	public bool hasKRActionSkillBuff;
	public bool hasSpecialActionBuff;
	public bool hasSpecialActionAreaEffect;
	public bool hasParameterUpBuffNumBoost;
	public bool bValidMentalConcentaration;

	//-------------------------------------------------------------------------------------
	// Guard and shield

	public XorInt ShieldValue;
	/// <summary>
	/// ShieldValueMax follows the entry of shieldValueMaxes for the current shieldLevel.
	/// </summary>
	public XorFloat ShieldValueFloat;
	public XorInt ShieldValueMax;
	/// <summary>
	/// Max shield for each ShieldLevel, filled by SetShieldValueMax. If the next level's entry is
	/// 0, SetShieldLevelBuff will not raise the level.
	/// </summary>
	private XorInt[] shieldValueMaxes = new XorInt[2];
	/// <summary>
	/// Update clears this when ShieldBreakTime runs out.
	/// </summary>
	public bool IsShieldBreak;
	public float ShieldBreakTime;
	public float ShieldBreakTimeMax = 5f;
	public float shieldHitEffectTimer;
	public float shieldHitEffectTimerMax = 0.3f;
	/// <summary>
	/// Update calls this once, when ShieldBreakTime reaches 0 or below, and clears the field before
	/// the call.
	/// </summary>
	public System.Action onRecoveryShieldBreak;
	public RejectBurstParam m_rejectBurstParam;
	public BurstSkillGaugeController burstSkillGaugeController;

	/// <summary>Which of the card's motion sets the player plays (the town and evolution scenes have their own).</summary>
	protected CardModel.Param.JobStyleScene jobStyleScene = CardModel.Param.JobStyleScene.None;

	/// <summary>
	/// Checks the playing clip against the card's walk motion for slot 0 in the current
	/// jobStyleScene. unit and its Card are not checked here and have to be set.
	/// </summary>
	public virtual bool IsWalkPlaying()
	{
		return Motion.IsPlaying(animation, unit.Card.GetWalkMotion(unit.Card.extendData, 0, jobStyleScene));
	}

	public virtual bool IsRunPlaying()
	{
		return Motion.IsPlaying(animation, unit.Card.GetRunMotion(unit.Card.extendData, 0, jobStyleScene));
	}
	/// <summary>
	/// ForceEndOverFlowHP sets its value to 0.
	/// </summary>
	public OverFlowHp OverFlowHp = new OverFlowHp();
	private EffectController shieldDisableEffect;
	/// <summary>
	/// Index into shieldValueMaxes. It starts at 0 (LV1), and only SetShieldLevelBuff raises it,
	/// one step at a time.
	/// </summary>
	private int shieldLevel;

	//-------------------------------------------------------------------------------------
	// Patience (surviving a fatal hit)

	public bool HasPatience;
	/// <summary>
	/// Used by DeathOnDamage together with HasPatience: a fatal hit leaves 1 HP and clears
	/// HasPatience, so patience works once until it is set again.
	/// </summary>
	public int PatienceHp;
	public float patienceRate = 100f;
	public float ChargePatienceRate = 100f;
	public bool EnableChargeDamageDead;
	/// <summary>
	/// CreateActionState copies this into every action state it builds; it is -1 by default.
	/// </summary>
	public int chargeMode = -1;

	//-------------------------------------------------------------------------------------
	// Long tap skills

	public bool IsLongTap;
	public bool IsLongTapEnd;
	public bool IsLongTapSkillEnd;
	public bool CanStartLongTap;
	public bool ActionTimeCheck;
	public int CurrentLongTapSkillIndex;
	public float CurrentLongTapInterval;
	public int LongTapEndActionIndex = -1;
	public float LongTapEndActionTime = 1f;
	public float LongTapStartActionTime = 1f;
	public float LongTapStartActionTimeLog;
	public int LongTapActionSPRate = 1;
	public List<float> LongTapSkillIndexs = new List<float>();
	public List<float> LongTapSkillIntervals = new List<float>();
	public int longTapSkillIndex;
	public int maxTapNumOnSkill;
	public int tapNumOnSkill;
	public float touchableTimer;
	public float touchableLimitTime;
	public int[] spBeforeSkillsKr = new int[4] { -1, -1, -1, -1 };
	public QuestBoostStatusKr cacheAddStatusKr;

	//-------------------------------------------------------------------------------------
	// State

	public bool IsAppearing;
	public bool IsReturning;
	public bool IsDamaged;
	public bool IsCompleteDead;
	public bool IsEnemyPuppet;
	public bool IsInvalidChange;
	public bool IsIgnoreStatusDamage;
	public bool IsNowUserTouching;
	public bool IsSpOverflow;
	public bool IsBatonTouchSkillActive;
	public bool LancerImproveEnable;
	public bool isOverrideFlying;
	public float flyingTime;
	public float NonTargetingTimer;
	public int puppetRingleaderObjectId;
	/// <summary>
	/// One countdown per skill slot, in DeltaTime3D seconds. Update lowers each one only while it
	/// is above 0, and ResetRecastTimer sets them all to 0.
	/// </summary>
	public float[] skillRecastTimer = new float[4];
	public HandicapParam handicapParam;
	public AutoSupport AutoSupport = new AutoSupport();
	public List<SpecialAction> specialActions = new List<SpecialAction>();
	public int ComboNum = 3;
	/// <summary>
	/// Positive while the baton touch skill is recasting; both Update and
	/// UpdateBatonTouchRecastTime lower it.
	/// </summary>
	private float batonTouchRecastTimer;
	private float batonTouchEnableWaitTimer;
	/// <summary>
	/// While this is above 0, UpdateInvalidChangeRecastTime keeps IsInvalidChange true; the frame
	/// it reaches 0 or below clears the flag.
	/// </summary>
	private float invalidChangeRecastTimer;
	private bool isSnipeMode;
	private bool isCarryingObject;
	/// <summary>
	/// Revive counts this up, and IsReborn compares it with resurrectionParam.count.
	/// </summary>
	private int revivalCount;
	/// <summary>
	/// The last amount ConsumedHP worked out.
	/// </summary>
	private int consumedHp;

	public float BadStatusTimeUpRate
	{
		get { return badStatusTimeUpRate; }
	}

	/// <summary>
	/// Fraction of SP left, from 0 to 1: Sp 30 of MaxSp 120 gives 0.25. A MaxSp of 0 gives 0
	/// instead of dividing by zero.
	/// </summary>
	public float SpRate
	{
		get { return MaxSp > 0 ? (float)Sp / MaxSp : 0f; }
	}

	public bool IsGlove
	{
		get { return EquipWeapon != null && EquipWeapon.type == Refer.WeaponType.Glove; }
	}

	/// <summary>
	/// Slot 3 of GetSlotActionSkillId holds the auto support skill.
	/// </summary>
	public bool HasAutoSupportSkill
	{
		get { return GetSlotActionSkillId(3) > 0; }
	}

	/// <summary>
	/// Slot 2 holds the baton touch skill.
	/// </summary>
	public bool HaveBatonTouchSkill
	{
		get { return InGameUtility.IsBatonTouchSkill(GetSlotActionSkillId(2)); }
	}

	public bool IsBatonTouchSkillRecastTime
	{
		get { return batonTouchRecastTimer > 0f; }
	}

	public PassiveSkill.RaysPowerUp GetRaysPowerUpParam
	{
		get { return raysPowerUpParam; }
	}

	public override bool IsAutoSupportSkillActive
	{
		get { return AutoSupport.IsActive; }
	}

	//-------------------------------------------------------------------------------------
	// Setup

	/// <summary>
	/// Makes the body of a unit: its weapon, passive skills, parameters (passive skills, then the
	/// leader skill) and full HP and SP.
	/// </summary>
	public void Setup(UnitModel.Param unit)
	{
		this.unit = unit;
		// stageObjectType is set before the null check, so a null unit still gives a player-typed
		// object, with unit null and no weapon.
		stageObjectType = StageObjectType.Player;
		if (unit == null)
		{
			return;
		}
		// A new EquipWeapon is made on every call. Type and element come from the card, and the
		// attribute is derived from the type even when there is no card.
		EquipWeapon = new EquipWeapon();
		if (unit.Card != null)
		{
			EquipWeapon.type = unit.Card.WeaponType;
			EquipWeapon.element = (Refer.ElementType)unit.Card.elementType;
		}
		EquipWeapon.attribute = EquipWeapon.GetAttribute(EquipWeapon.type);
		if (unit.Weapon != null)
		{
			EquipWeapon.elementAttack = unit.Weapon.elemAtk;
		}
		// The unit builds its passive skill list before PassiveSkills takes it; a null list
		// becomes an empty one.
		unit.SetupPassiveSkill(false);
		PassiveSkills = unit.PassiveSkills ?? new List<PassiveSkill>();
		statusAilments = new StatusAilments(defence.StatusAilmentsBlock, defence.StatusDebuffBlock);
		// Passive skills are applied first, then the leader skill. Without a valid leader skill,
		// the unit-only values are computed from the rates the passive skills left.
		SetupParameterFromPassiveSkill();
		SetupParameterFromLeaderSkill();
		if (GetValidLeaderSkill() == null)
		{
			SetupParameterWithoutLeaderSkill();
		}
		// DisplaySp starts equal to whatever SP the setup left.
		DisplaySp = Sp;
	}

	/// <summary>The parameters of the unit alone (outside a quest, or for an enemy body).</summary>
	private void SetupParameterWithoutLeaderSkill()
	{
		// Card HP plus its add, or 1 when there is no card. The result is base plus Util.DtoI(base
		// times rate plus value), kept at 1 or more: hp 1000 with hpUpRate 0.1 and hpUpValue 50
		// gives 1000 + 150 = 1150.
		int hp = (unit.Card != null ? unit.Card.hp + unit.Card.addHp : 1);
		MaxHp = Hp = Mathf.Max(1, hp + Util.DtoI(hp * hpUpRate + hpUpValue));
		int sp = (unit.Card != null ? unit.Card.sp + unit.Card.addSp : 1);
		// SP follows the same rule as HP, including the base of 1 without a card and the floor of
		// 1.
		MaxSp = Sp = Mathf.Max(1, sp + Util.DtoI(sp * spUpRate + spUpValue));
		baseAttackValue = unit.GetBaseAtk();
		// Attack is base times (1 + rate) plus value: base 500 with atkUpRate 0.2 and atkUpValue
		// 30 gives 600 + 30 = 630. It has no floor of 1.
		AttackValue = Util.DtoI((int)baseAttackValue * (1.0 + atkUpRate) + atkUpValue);
		// Defense and hit add the weapon's share to the card's before the rates apply, and the
		// stored base includes that share. Without a card they start from 0, not 1.
		int def = unit.Card != null ? unit.Card.def + unit.Card.addDef : 0;
		if (unit.Weapon != null)
		{
			def += unit.Weapon.defense;
		}
		baseDefenseValue = def;
		defence.DefenseValue = Util.DtoI(def * (1.0 + defUpRate) + defUpValue);
		int hit = unit.Card != null ? unit.Card.hit + unit.Card.addHit : 0;
		if (unit.Weapon != null)
		{
			hit += unit.Weapon.hit;
		}
		baseHit = hit;
		Hit = Util.DtoI(hit * (1.0 + hitUpRate) + hitUpValue);
		// Critical rate is Hit per mille plus the passive bonus, clamped to 0..1: Hit 300 with a
		// 0.05 bonus gives 0.3 + 0.05 = 0.35.
		CriticalRate = Mathf.Clamp01(Hit * 0.001f + CriticalOccurrenceUpRate);
	}

	/// <summary>
	/// Zeroes only the hp, sp, atk, def and hit pairs and empties the condition lists, so skills
	/// can be summed again from nothing. The other rate fields keep their values.
	/// </summary>
	void InitParameterFromPassiveSkill()
	{
		hpUpRate = hpUpValue = spUpRate = spUpValue = 0f;
		atkUpRate = atkUpValue = defUpRate = defUpValue = hitUpRate = hitUpValue = 0f;
		passiveSkillStatusRateConditions.Clear();
		multiSpPinchConditions.Clear();
		multiSpEnoughConditions.Clear();
		multiKillGainConditions.Clear();
		psRaceKillerSkillData.Clear();
		hpspRegenerationEx.Clear();
		hpRegeneration = new RegenerationClass();
		spRegeneration = new RegenerationClass();
	}

	/// <summary>
	/// Allocates a new array, so every status returns to 0 together with both flags and the element
	/// list.
	/// </summary>
	void InitBadStatusKiller()
	{
		BadStatusKiller = new float[BAD_STATUS_NUM];
		HasBadStatusKiller = false;
		HasBadStatusKillerElement = false;
		BadStatusKillerElementInfoList.Clear();
	}

	/// <summary>
	/// Each Init method replaces the previous object outright, so anything stacked on the old one
	/// is dropped.
	/// </summary>
	void InitKillBuff()
	{
		OnKillBuff = new KillBuffParam();
		OnKillBuff.Init();
	}

	void InitOnDamageBuff()
	{
		OnDamageBuff = new OnDamageBuffParam();
		OnDamageBuff.Init(this);
	}

	void InitOnActionSkillBuff()
	{
		OnActionSkillBuff = new OnActionSkillBuffParam();
		OnActionSkillBuff.Init(this);
	}

	void InitMentalUpsage()
	{
		mentalUpsageParam = new MentalUpsageParam();
		mentalUpsageParam.Init(this);
	}

	/// <summary>
	/// Each helper adds a skill's per-element array onto the matching field;
	/// SetActionSkillCategoryBuff also adds rather than overwriting.
	/// </summary>
	void AddElementUpRate(float[] array) { AddArray(elementUpRateArray, array); }
	void AddElementUpFixed(float[] array) { AddArray(elementUpFixedArray, array); }
	void AddElementActionSkillUpRate(float[] array) { AddArray(elementActionSkillUpRateArray, array); }
	void AddElementActionSkillUpFixed(float[] array) { AddArray(elementActionSkillUpFixedArray, array); }
	void AddElementNormalUpRate(float[] array) { AddArray(elementNormalUpRateArray, array); }
	void AddElementNormalUpFixed(float[] array) { AddArray(elementNormalUpFixedArray, array); }
	void SetActionSkillCategoryBuff(float[] array) { AddArray(actionSkillCategoryBuffArray, array); }

	/// <summary>
	/// Adds slot by slot up to the shorter of the two lengths; a null source adds nothing. For
	/// example, adding {0.1, 0.2} to {0.5, 0, 0} gives {0.6, 0.2, 0}.
	/// </summary>
	private static void AddArray(float[] to, float[] add)
	{
		if (add == null)
		{
			return;
		}
		for (int i = 0; i < to.Length && i < add.Length; i++)
		{
			to[i] += add[i];
		}
	}

	/// <summary>
	/// Every call appends, so the same regeneration added twice is counted twice.
	/// </summary>
	void AddHpSpRegenEx(RegenerationClass regen, bool isHp)
	{
		hpspRegenerationEx.Add(new HpSpRegenEx(isHp, regen));
	}

	/// <summary>A skill that raises the parameters while no other party member stands beside.</summary>
	void AddLoneWolfUp(PassiveSkill skill)
	{
		// Applies only while the CharacterManager exists and reports one active friend or fewer.
		// The check is made when the skill is added, not while playing.
		if (Singleton<CharacterManager>.IsValid() && Singleton<CharacterManager>.I.GetActiveFriends().Count <= 1)
		{
			atkUpRate += skill.AtkUpRate;
			defUpRate += skill.DefUpRate;
		}
	}

	/// <summary>
	/// Rates add up across skills: two skills with atkRate 0.1 leave atkUpRate at 0.2. A null param
	/// changes nothing.
	/// </summary>
	void AddPassiveSkillParameterUp(PassiveSkill.ParameterUp param)
	{
		if (param == null)
		{
			return;
		}
		atkUpRate += param.atkRate;
		defUpRate += param.defRate;
		hitUpRate += param.hitRate;
		AttackSpeedRate += param.atkSpdRate;
		AddSpeedRate += param.spdRate;
	}

	void UpdatePassiveSkillPenetrate(PassiveSkill skill)
	{
		// Each call overwrites the penetrate type, so the last skill applied wins.
		m_penetrateType = skill.penetrateType;
	}

	private PassiveSkill.CharacterType m_penetrateType;

	/// <summary>How many party members are of the given tribe.</summary>
	int CountOfCharacterType(int type)
	{
		int count = 0;
		// Counts every non-null entry of InGameManager.players whose card has the tribe, this
		// player included. Returns 0 when the manager is not valid or has no player list.
		if (Singleton<InGameManager>.IsValid() && Singleton<InGameManager>.I.players != null)
		{
			foreach (Player p in Singleton<InGameManager>.I.players)
			{
				if (p != null && p.unit != null && p.unit.Card != null && p.unit.Card.IsTribe(type))
				{
					count++;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// True only when the skill's first number equals the card id; a skill with no numbers never
	/// matches.
	/// </summary>
	bool isEnableParameterUpWithCharaCardId(PassiveSkill skill, int cardId)
	{
		return skill.Nums.Count > 0 && skill.Nums[0] == cardId;
	}

	/// <summary>
	/// True when any party member's weapon type, as an int, is in targetJobs; false when the
	/// manager or its player list is missing.
	/// </summary>
	bool checkTargetJobExist(List<int> targetJobs)
	{
		if (Singleton<InGameManager>.IsValid() && Singleton<InGameManager>.I.players != null)
		{
			foreach (Player p in Singleton<InGameManager>.I.players)
			{
				if (p != null && p.EquipWeapon != null && targetJobs.Contains((int)p.EquipWeapon.type))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// buff is passed by ref, so a null field such as OnStartUpBuff is created and initialised with
	/// this player on first use. Each later call adds one more param to that same object.
	/// </summary>
	void SetupPassiveSkillBuffParam(BuffParamData.Param buffParam, ref PassiveSkillBuffParam buff, int effectId)
	{
		if (buff == null)
		{
			buff = new PassiveSkillBuffParam();
			buff.Init(this);
		}
		buff.AddParam(buffParam, effectId);
	}

	void SetupGuardField(PassiveSkill.GuardField field, ShieldLevel level)
	{
		guardField = field;
	}

	private PassiveSkill.GuardField guardField;

	/// <summary>
	/// Stores the max only for a level inside the array. ShieldValueMax changes at once only when
	/// the level is the current one.
	/// </summary>
	public void SetShieldValueMax(int level, int value)
	{
		if (level >= 0 && level < shieldValueMaxes.Length)
		{
			shieldValueMaxes[level] = value;
		}
		if (level == shieldLevel)
		{
			ShieldValueMax = value;
		}
	}

	/// <summary>
	/// Multiplier form of the shield bonus: shieldUpRate 0.25 gives 1.25.
	/// </summary>
	public float GetShieldUpRate()
	{
		return 1f + shieldUpRate;
	}

	public int GetShieldLevel()
	{
		return shieldLevel;
	}

	/// <summary>
	/// The sword check comes first: a sword master in a style job guards with the sword, a spear
	/// carries a shield, and every other weapon has no shield.
	/// </summary>
	public ShieldType GetShieldType()
	{
		if (IsSwordMaster() && IsStyleJob())
		{
			return ShieldType.SWORD_GUARD;
		}
		return EquipWeapon != null && EquipWeapon.type == Refer.WeaponType.Spear ? ShieldType.SHIELD : ShieldType.NONE;
	}

	/// <summary>
	/// Moves up one level only when the next level exists and has a max above 0, and ShieldValueMax
	/// jumps to that max. At LV2, or with no max set for LV2, nothing changes.
	/// </summary>
	public void SetShieldLevelBuff()
	{
		if (shieldLevel + 1 < shieldValueMaxes.Length && shieldValueMaxes[shieldLevel + 1] > 0)
		{
			shieldLevel++;
			ShieldValueMax = shieldValueMaxes[shieldLevel];
		}
	}

	/// <summary>
	/// HP and SP recover as fractions of their max: justGuardHpRecoverRate 0.1 with MaxHp 2000
	/// heals 200. A rate of 0 or below skips that recovery.
	/// </summary>
	public void SuccessJustGurd(DamageData damage)
	{
		if (justGuardHpRecoverRate > 0f)
		{
			Heal(new HealData(Util.Ftoi(MaxHp * justGuardHpRecoverRate), true, this));
		}
		if (justGuardSpRecoverRate > 0f)
		{
			AddSp(Util.Ftoi(MaxSp * justGuardSpRecoverRate), true, false);
		}
	}

	/// <summary>
	/// A just guard adds 2 to the burst gauge and a plain guard adds 1; nothing happens without a
	/// gauge controller.
	/// </summary>
	public void BurstGaugeHealByGuard(bool isJustGuard)
	{
		if (burstSkillGaugeController != null)
		{
			burstSkillGaugeController.AddGaugeVal(isJustGuard ? 2 : 1);
		}
	}

	/// <summary>
	/// Only one effect exists at a time. A second call while it is alive does nothing, and
	/// DestroyShieldDisableEffect clears the field so the next call plays it again.
	/// </summary>
	public void CreateShieldDisableEffect()
	{
		if (shieldDisableEffect == null)
		{
			shieldDisableEffect = PlayEffect(SwordGuardDisableEndEffectId - 1, string.Empty, Vector3.zero);
		}
	}

	public void DestroyShieldDisableEffect()
	{
		if (shieldDisableEffect != null)
		{
			StopEffect(shieldDisableEffect);
			shieldDisableEffect = null;
		}
	}

	public RejectBurstParam GetRejectBurstParam()
	{
		return m_rejectBurstParam;
	}

	public void ResetRejectBurst()
	{
		if (m_rejectBurstParam != null)
		{
			m_rejectBurstParam.Reset();
		}
	}

	/// <summary>The player that guards a hit: this one (a weapon guard is its own).</summary>
	Player GetGuardPlayer(DamageData damage)
	{
		// A positive GuardStgObjId names the guarding stage object. If that object is missing or
		// is not a Player, the guard falls back to this player.
		if (damage != null && damage.GuardStgObjId > 0 && Singleton<StageManager>.IsValid())
		{
			Player guard = Singleton<StageManager>.I.GetStageObject(damage.GuardStgObjId) as Player;
			if (guard != null)
			{
				return guard;
			}
		}
		return this;
	}

	/// <summary>
	/// Share of damage that gets through a guard: 0.2 minus guardRate, clamped to 0..1. A guardRate
	/// of 0.05 lets 15% through; 0.2 or more blocks it all.
	/// </summary>
	protected override float GetGuardDamageRate()
	{
		return Mathf.Clamp01(0.2f - guardRate);
	}

	//-------------------------------------------------------------------------------------
	// Update

	/// <summary>Starts as every character does, then runs what the one who placed it left in OnStart.</summary>
	protected override void Start()
	{
		base.Start();
		Util.SafeInvoke(OnStart);
	}

	protected override void Update()
	{
		base.Update();
		// DeltaTime3D drives every timer below, while the baton touch and change methods further
		// down use Time.deltaTime.
		float dt = DeltaTime3D;
		UpdateRegeneration();
		// Each timer moves only while it is above 0, so it may stop slightly below 0. The checks
		// such as IsBatonTouchSkillRecastTime test for above 0.
		if (batonTouchRecastTimer > 0f) batonTouchRecastTimer -= dt;
		if (invalidChangeRecastTimer > 0f) invalidChangeRecastTimer -= dt;
		for (int i = 0; i < skillRecastTimer.Length; i++)
		{
			if (skillRecastTimer[i] > 0f)
			{
				skillRecastTimer[i] -= dt;
			}
		}
		if (shieldHitEffectTimer > 0f) shieldHitEffectTimer -= dt;
		// When the break time runs out, the shield is no longer broken and the recovery callback
		// runs once.
		if (ShieldBreakTime > 0f)
		{
			ShieldBreakTime -= dt;
			if (ShieldBreakTime <= 0f)
			{
				IsShieldBreak = false;
				if (onRecoveryShieldBreak != null)
				{
					// The callback is moved into a local and the field cleared before the call, so
					// a callback that registers a new one keeps it.
					System.Action recover = onRecoveryShieldBreak;
					onRecoveryShieldBreak = null;
					recover();
				}
			}
		}
		if (DisplaySp != Sp)
		{
			DisplaySp = Sp;
		}
	}

	//-------------------------------------------------------------------------------------
	// SP

	/// <summary>Adds (or with a negative value takes) SP, within 0 and the max; returns the SP gained.</summary>
	public int AddSp(int value, bool isDrawFont, bool isForce = false)
	{
		// Returns the change actually made: with Sp 90 of 100, AddSp(30) sets 100 and returns 10,
		// and AddSp(-120) sets 0 and returns -90.
		int before = Sp;
		Sp = Mathf.Clamp(Sp + value, 0, MaxSp);
		return Sp - before;
	}

	/// <summary>SP from an attack: cut by SP gain downs and handicaps unless the hit cut it.</summary>
	void AddSpProcess(int value, bool isForcedCutSpAdd, bool isDrawFont, bool isLancerImprove)
	{
		// A forced cut, or a value of 0 or below, adds nothing.
		if (isForcedCutSpAdd || value <= 0)
		{
			return;
		}
		// SP gain downs subtract their rates from 1, and the result is floored at 0. Two downs of
		// 0.3 leave 0.4, so 50 SP becomes 20; downs summing to 1 or more give 0.
		float rate = 1f;
		foreach (PassiveSkill.SpGainDownParam down in spGainDowns)
		{
			rate -= down.rate;
		}
		AddSp(Mathf.Max(0, Util.Ftoi(value * Mathf.Max(0f, rate))), isDrawFont, false);
	}

	/// <summary>
	/// Fills SP directly, without going through AddSp.
	/// </summary>
	public void AddMaxSp()
	{
		Sp = MaxSp;
	}

	public override void SpHeal(SpHealData spHealData)
	{
		SpHeal(spHealData, false, true);
	}

	protected override void SpHealSelf(SpHealData spHealData, bool isDrawFont, bool isForce)
	{
		// Ignored for null data or a dead player. The number font shows only when both the caller
		// and the heal data ask for it.
		if (spHealData == null || IsDead())
		{
			return;
		}
		AddSp(spHealData.HealValue, isDrawFont && spHealData.IsDrawFont, isForce);
	}

	/// <summary>The quest boost of the in-game boost kind; the same as the out-game kind of that number.</summary>
	public float GetQuestBoostStatusKr(Refer.QuestBoostStatusTypeKr type, int val1 = 0)
	{
		return GetQuestBoostStatusKr((QuestBoostStatusTypeKr)(int)type, val1);
	}

	public override float GetHealUpRate()
	{
		return HealUpRate;
	}

	/// <summary>
	/// What the passive skills enhance the time of this bad status by; the status is told by its class
	/// (CharacterStatus + its name), as its id is set after it asks.
	/// </summary>
	public override float GetBadStatusTimeUpRate(CharacterStatus status)
	{
		Refer.Status id;
		// The class name without its CharacterStatus prefix is parsed as a Refer.Status name, so a
		// class named CharacterStatusX gives the status X. If the parse fails, id stays at the
		// enum's default value.
		Enum.TryParse(status.GetType().Name.Substring("CharacterStatus".Length), out id);
		// Without an enhancer the rate is 0.
		return statusEffectEnhancer != null ? statusEffectEnhancer.GetTimeRate(id) : 0f;
	}

	public override int GetHealUpValue()
	{
		return HealUpValue;
	}

	/// <summary>
	/// Ignored for null data or a dead player. Otherwise the damage is taken through AddSp, so SP
	/// stops at 0.
	/// </summary>
	public override void SpDamage(SpDamageData spDamageData)
	{
		if (spDamageData == null || IsDead())
		{
			return;
		}
		AddSp(-spDamageData.DamageValue, spDamageData.IsDrawFont, true);
	}

	/// <summary>
	/// Checks only slots 0 and 1, the action skills. Returns true as soon as one holds a skill
	/// whose SP cost the player can pay.
	/// </summary>
	public bool CanUseSkill()
	{
		for (int i = 0; i < 2; i++)
		{
			int id = GetSlotActionSkillId(i);
			if (id > 0 && HasSkillSp(id))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A skill id missing from ActionSkillTable costs 0, and HasSkillSp then always allows it, as
	/// Sp never drops below 0.
	/// </summary>
	public int GetNeedSPforActionSkill(int skillId)
	{
		ActionSkillTable.Data data;
		if (!ActionSkillTable.Datas.TryGetValue(skillId, out data))
		{
			return 0;
		}
		return CalcSPforActionSkill(data.sp);
	}

	/// <summary>
	/// Lowest cost among the filled action-skill slots. With both slots empty, the int.MaxValue
	/// starting value is mapped back to 0.
	/// </summary>
	public int GetMinNeedSPForActionSkill()
	{
		int min = int.MaxValue;
		for (int i = 0; i < 2; i++)
		{
			int id = GetSlotActionSkillId(i);
			if (id > 0)
			{
				min = Mathf.Min(min, GetNeedSPforActionSkill(id));
			}
		}
		return min == int.MaxValue ? 0 : min;
	}

	public bool IsNeedSpSkill(int skillId)
	{
		return GetNeedSPforActionSkill(skillId) > 0;
	}

	public bool HasSkillSp(int skillId)
	{
		return Sp >= GetNeedSPforActionSkill(skillId);
	}

	public void UseActionSkillSp(int skillId, bool isDrawFont, bool isForce)
	{
		AddSp(-GetNeedSPforActionSkill(skillId), isDrawFont, isForce);
	}

	/// <summary>
	/// Rate compares a percentage (SP 30 of 120 counts as 25); otherwise the raw SP is compared. An
	/// unknown comparer returns false.
	/// </summary>
	public bool CheckSpCondition(int value, AISystem.ValueType type, AISystem.FloatComparer comparer)
	{
		float current = type == AISystem.ValueType.Rate ? SpRate * 100f : (float)Sp;
		switch (comparer)
		{
		case AISystem.FloatComparer.Greater: return current > value;
		case AISystem.FloatComparer.Less: return current < value;
		case AISystem.FloatComparer.GreaterEqual: return current >= value;
		case AISystem.FloatComparer.LessEqual: return current <= value;
		}
		return false;
	}

	//-------------------------------------------------------------------------------------
	// Skills

	/// <summary>The action skill of a skill slot (0, 1: action skills, 2: baton touch, 3: auto support); 0 when none.</summary>
	public int GetSlotActionSkillId(int slotNo)
	{
		if (unit == null || unit.Card == null)
		{
			return 0;
		}
		switch (slotNo)
		{
		case 0: return unit.Card.asId1;
		case 1: return unit.Card.asId2;
		case 2: return unit.Card.asExtId1;
		case 3: return unit.Card.asExtId2;
		}
		return 0;
	}

	public CharacterStateAction.SKILL_TYPE GetSkillType(int slotNo)
	{
		return CharacterStateAction.SKILL_TYPE.ACTION_SKILL;
	}

	/// <summary>
	/// Null when the slot is empty or its id is not in the table, as TryGetValue leaves data at its
	/// default.
	/// </summary>
	public ActionSkillTable.Data GetNormalActionSkill(int slotNo)
	{
		ActionSkillTable.Data data;
		ActionSkillTable.Datas.TryGetValue(GetSlotActionSkillId(slotNo), out data);
		return data;
	}

	/// <summary>
	/// The id is a base plus the weapon type times 100 plus the index: weapon type 3 with index 2
	/// gives NORMAL_ATTACK_BASE + 302. Without a weapon the id is 0.
	/// </summary>
	public override int GetNormalAttackSkillId(int index)
	{
		if (EquipWeapon == null)
		{
			return 0;
		}
		return InGameUtility.NORMAL_ATTACK_BASE + (int)EquipWeapon.type * 100 + index;
	}

	/// <summary>
	/// A rollingActionId above 0 wins; otherwise the rolling is index 90 of the weapon's normal
	/// attacks.
	/// </summary>
	public override int GetRollingSkillId()
	{
		return rollingActionId > 0 ? rollingActionId : GetNormalAttackSkillId(90);
	}

	/// <summary>The place of a normal attack in its combo (1 the first); 0 for any other skill.</summary>
	int GetNormalAttackSkillIndex(int skillId)
	{
		// Uses the last two digits of the id, so an id ending in 02 is the third attack of the
		// combo.
		return InGameUtility.IsNormalAttack(skillId) ? skillId % 100 + 1 : 0;
	}

	/// <summary>The number of a special attack (1 the first); 0 for any other skill.</summary>
	int GetSpecialAttackSkillIndex(int skillId)
	{
		// Same digit rule as normal attacks: an id ending in 00 is the first special attack.
		return InGameUtility.IsSpecialAttack(skillId) ? skillId % 100 + 1 : 0;
	}

	int GetSpecialActionSPRUpValue(int idx)
	{
		int value;
		return SpecialActionSPRUpValue.TryGetValue(idx, out value) ? value : 0;
	}

	/// <summary>
	/// Compares the skill's special action type with the int value of JustGuard.
	/// </summary>
	bool IsJustDodgeAttack(int skillId)
	{
		return InGameUtility.GetCharacterSpecialActionType(skillId) == (int)SpecialActionType.JustGuard;
	}

	public bool IsChangeSkill(int skillId)
	{
		ActionSkillTable.Data data;
		return ActionSkillTable.Datas.TryGetValue(skillId, out data) && data.IsChangeSkill();
	}

	/// <summary>
	/// Banned when the character-wide ban holds or when the handicap bans skills for this slot.
	/// </summary>
	public bool IsSkillBan(int slotNo)
	{
		return IsSkillBanned() || IsBanSkillBySlotNo(slotNo);
	}

	public bool IsBanSkillBySlotNo(int slotNo)
	{
		return handicapParam != null && handicapParam.IsHandicapSkillBanned && slotNo >= 0;
	}

	/// <summary>
	/// The new state records the id of the action it interrupts, when the current state is an
	/// action, and takes the current chargeMode.
	/// </summary>
	protected override CharacterStateAction CreateActionState(ActionSkillTable.Data skill, CharacterStateAction.SKILL_TYPE skillType)
	{
		PlayerStateAction state = new PlayerStateAction(this, skill, skillType);
		CharacterStateAction prev = StateContext != null ? StateContext.CurrentState as CharacterStateAction : null;
		if (prev != null)
		{
			state.PrevActionSkillId = prev.SkillId;
		}
		state.ActionChargeMode = chargeMode;
		return state;
	}

	/// <summary>Plays the action table of the given path.</summary>
	public CharacterStateAction PlayActionPath(string actionName, ActingActionMode mode, bool isLookTarget, System.Action onStart = null, bool isForce = false)
	{
		ActionObjectTable aot = Singleton<CharacterManager>.I.LoadAction(actionName) as ActionObjectTable;
		PlayerStateAction state = new PlayerStateAction(this, aot, mode);
		state.isLookTarget = isLookTarget;
		// onStart runs before SetState, so it sees the player still in its previous state.
		if (onStart != null)
		{
			onStart();
		}
		StateContext.SetState(state, isForce);
		return state;
	}

	/// <summary>
	/// Action event: starts the line attack drawn with the finger (args as DrawLineAttack.Setup takes
	/// them), with a skill camera that turns touches into points of the stage; it ends with the action.
	/// </summary>
	public void StartDrawLineAttack(object[] args)
	{
		DrawLineAttack line = gameObject.AddComponent<DrawLineAttack>();
		SkillCameraAnimePlayer skillCamera = Singleton<CameraManager>.I.CameraAnimationAddComponentWithRoot3D<SkillCameraAnimePlayer>();
		skillCamera.Owner = this;
		// The callback given to Setup undoes both additions: it removes the skill camera from the
		// camera list and destroys the DrawLineAttack component.
		line.Setup(args, this, skillCamera, null, () =>
		{
			Singleton<CameraManager>.I.CameraAnimationListRemove(skillCamera);
			Destroy(line);
		});
	}

	/// <summary>
	/// When any action ends, a DrawLineAttack still on the object is told to finish.
	/// </summary>
	public override void OnActionEnd(ActionSkillTable.Data skill)
	{
		base.OnActionEnd(skill);
		DrawLineAttack line = GetComponent<DrawLineAttack>();
		if (line != null)
		{
			line.Finish();
		}
	}

	/// <summary>A line drawn by the player on its owner's client bursts here too, and its emotion plays here too.</summary>
	public override bool HandleCoopEvent(Coop_Model_Base model)
	{
		// Integer packets carry an emotion type. They are played with isSend false, so the
		// receiving client does not broadcast them again.
		if (model.packet_type == PACKET_TYPE.INTEGER)
		{
			PlayEmotion((Refer.EmotionType)((Coop_Model_Integer)model).itv, false);
			return true;
		}
		// Other packet types go to the base handler. A draw-line packet counts as handled even
		// when no DrawLineAttack is present.
		if (model.packet_type != PACKET_TYPE.DRAW_LINE_ATTACK)
		{
			return base.HandleCoopEvent(model);
		}
		DrawLineAttack line = GetComponent<DrawLineAttack>();
		if (line != null)
		{
			line.CreateLineAttackCoop((Coop_Model_DrawLineAttack)model);
		}
		return true;
	}

	/// <summary>
	/// Sums HealData.CalculateHealValue over every hit of every attack of the skill, using this
	/// player's attack and heal boosts. A null skill gives 0, and attack ids missing from the table
	/// add nothing.
	/// </summary>
	public int GetCachedSkillAttackValueForAI(ActionSkillTable.Data skill)
	{
		if (skill == null)
		{
			return 0;
		}
		int total = 0;
		foreach (int attackId in skill.attackIds)
		{
			AttackTable.Data attack;
			if (AttackTable.Datas.TryGetValue(attackId, out attack))
			{
				foreach (AttackTable.HitData hit in attack.hitDatas)
				{
					total += HealData.CalculateHealValue(AttackValue, hit, ActionSkillBuffRate, HealUpRate, HealUpValue);
				}
			}
		}
		return total;
	}

	public CardModel.Param.ExtendData GetExtendData()
	{
		return unit != null && unit.Card != null ? unit.Card.extendData : null;
	}

	public int GetActionRevivalSlotNo()
	{
		return PlayerSlotNo;
	}

	public int GetRevivalLimit()
	{
		return resurrectionParam != null ? resurrectionParam.count : 0;
	}

	/// <summary>
	/// True while the revivals used are below the resurrection count; without a resurrection param
	/// there is no revival.
	/// </summary>
	public bool IsReborn()
	{
		return resurrectionParam != null && revivalCount < resurrectionParam.count;
	}

	/// <summary>
	/// rate is a percentage of MaxHp: 25 with MaxHp 4000 gives 1000, which is also kept in
	/// consumedHp.
	/// </summary>
	public int ConsumedHP(float rate)
	{
		consumedHp = Util.Ftoi(MaxHp * rate * 0.01f);
		return consumedHp;
	}

	//-------------------------------------------------------------------------------------
	// Jobs

	public override bool IsAdvancedJob()
	{
		return unit != null && unit.Card != null && unit.Card.advancedJobInfo != null && unit.Card.advancedJobInfo.level > 0;
	}

	/// <summary>
	/// A style job here is the same test as an advanced job.
	/// </summary>
	public bool IsStyleJob()
	{
		return IsAdvancedJob();
	}

	public bool IsSwordMaster()
	{
		return EquipWeapon != null && EquipWeapon.type == Refer.WeaponType.Sword && IsAdvancedJob();
	}

	public bool IsAdvancedLancer()
	{
		return EquipWeapon != null && EquipWeapon.type == Refer.WeaponType.Spear && IsAdvancedJob();
	}

	/// <summary>
	/// Rune drive needs both a rune saber and an active TransAmSystem status.
	/// </summary>
	public bool IsValidRuneDrive()
	{
		return EquipWeapon != null && EquipWeapon.type == Refer.WeaponType.RuneSaber && GetStatus(Refer.Status.TransAmSystem) != null;
	}

	public bool IsInvinciblePassiveSkill()
	{
		// Invincible only while dashing, and only with the passive.
		return HasInvincibleDash && MoveState == MoveStateType.Dash;
	}

	public bool IsBadStatusEnableChange()
	{
		return !IsDisableThinkingByBadStatus();
	}

	public bool IsSnipeMode()
	{
		return isSnipeMode;
	}

	public bool isCarrying()
	{
		return isCarryingObject;
	}

	public bool IsActingAction()
	{
		return ActingAction != ActingActionMode.None;
	}

	/// <summary>
	/// Uses horizontal distance only: y is dropped and the target's radius extends the reach.
	/// degree is the full cone width, so 90 accepts up to 45 degrees either side of forward, and
	/// 360 or more skips the angle test.
	/// </summary>
	public bool IsInsideRadius(Character target, float radius, float degree)
	{
		Vector3 diff = target.myTransform.position - myTransform.position;
		diff.y = 0f;
		if (diff.magnitude > radius + target.GetRadius())
		{
			return false;
		}
		return degree >= 360f || Vector3.Angle(myTransform.forward, diff) <= degree * 0.5f;
	}

	/// <summary>
	/// Keeps the current rotation when there is no target, or when the target is straight above or
	/// below, because the horizontal direction is then a zero vector.
	/// </summary>
	public Quaternion GetTargetObjectLookQuaternion()
	{
		if (targetObject == null)
		{
			return myTransform.rotation;
		}
		Vector3 dir = targetObject.myTransform.position - myTransform.position;
		dir.y = 0f;
		return dir.sqrMagnitude > 0f ? Quaternion.LookRotation(dir) : myTransform.rotation;
	}

	public void LostTarget()
	{
		SetTargetObject(null);
	}

	public void ResetNonTargetingTimer()
	{
		NonTargetingTimer = 0f;
	}

	public void ResetRecastTimer(bool isAll)
	{
		for (int i = 0; i < skillRecastTimer.Length; i++)
		{
			skillRecastTimer[i] = 0f;
		}
	}

	/// <summary>
	/// Null entries of statusList are skipped.
	/// </summary>
	public void ForEachStatus(Action<CharacterStatus> action)
	{
		foreach (CharacterStatus status in statusList)
		{
			if (status != null)
			{
				action(status);
			}
		}
	}

	public void ForceEndOverFlowHP()
	{
		OverFlowHp.val = 0f;
	}

	/// <summary>The attack effect (an effect the player's attacks carry, such as ignoring attacks) of a status.</summary>
	public AttackEffect GetAttackEffect(Refer.Status statusId)
	{
		// Each status's effect is created on first request and cached, so later calls return the
		// same object.
		AttackEffect effect;
		if (!attackEffects.TryGetValue(statusId, out effect))
		{
			effect = new AttackEffect(this, statusId);
			attackEffects[statusId] = effect;
		}
		return effect;
	}

	private readonly Dictionary<Refer.Status, AttackEffect> attackEffects = new Dictionary<Refer.Status, AttackEffect>();

	/// <summary>The enemy data of the monster this player summons, when its unit has one.</summary>
	public InGameManager.Enemy CreateSummonsMonsterEnemyData()
	{
		return null;
	}

	//-------------------------------------------------------------------------------------
	// Baton touch and change

	public bool IsEnableAppearSkill()
	{
		// Needs a baton touch skill in slot 2 and its recast to be over.
		return HaveBatonTouchSkill && !IsBatonTouchSkillRecastTime;
	}

	public bool IsBatonTouchWaitEnable()
	{
		return batonTouchEnableWaitTimer > 0f;
	}

	/// <summary>
	/// Counts down by real frame time scaled by BatonTouchRecastTimeRate.
	/// </summary>
	public void UpdateBatonTouchRecastTime()
	{
		if (batonTouchRecastTimer > 0f)
		{
			batonTouchRecastTimer -= Time.deltaTime * BatonTouchRecastTimeRate;
		}
	}

	public void UpdateBatonTouchEnableWaitTime()
	{
		if (batonTouchEnableWaitTimer > 0f)
		{
			batonTouchEnableWaitTimer -= Time.deltaTime;
		}
	}

	public void ResetBatonTouchEnableWaitTime()
	{
		batonTouchEnableWaitTimer = 0f;
	}

	public void UpdateInvalidChangeRecastTime()
	{
		if (invalidChangeRecastTimer > 0f)
		{
			invalidChangeRecastTimer -= Time.deltaTime;
			IsInvalidChange = invalidChangeRecastTimer > 0f;
		}
	}

	public void StartAutoSupport()
	{
		AutoSupport.StartSkill();
	}

	public void OnAppear()
	{
		IsAppearing = false;
		Idle(true);
	}

	/// <summary>
	/// A party member called in for a skill has finished its appearance: it takes the controller
	/// now on its object (the AI set up for it, or the user's when userControl), lets its statuses
	/// know and, when asked, stands idle.
	/// </summary>
	public void OnCompleteSummonPlayerAppear(bool userControl, bool isIdle)
	{
		IsAppearing = false;
		// The preferred controller is the UserController, or an AIControllerBase when userControl
		// is false. If that one is missing, any ControllerBase is taken; if there is none, the
		// current controller stays.
		ControllerBase found = userControl ? (ControllerBase)GetComponent<UserController>() : GetComponent<AIControllerBase>();
		if (found == null)
		{
			found = GetComponent<ControllerBase>();
		}
		if (found != null)
		{
			controller = found;
		}
		ForEachStatus(s => s.OnCompleteCharaChangeApper());
		if (isIdle)
		{
			Idle(true);
		}
	}

	public void OnOptionalAppear()
	{
		IsAppearing = false;
	}

	/// <summary>
	/// The member called in has appeared: the user's touch drives it (the change took its controller away while it
	/// showed itself), and its panel and the one of the member it took over from may change again.
	/// </summary>
	public void OnCompleteCharaChangeApper(Character oldPlayer, bool isActive, bool isSpecialBehavior)
	{
		IsAppearing = false;
		// A new UserController is added on every call, wired to the in-game virtual stick.
		gameObject.AddComponent<UserController>().virtualStick = Singleton<InGameManager>.I.virtualStick;
		UI_InGame ui = Singleton<InGameManager>.I.InGameUI;
		// GetUISlotNo maps a player slot to its panel. The new member's panel becomes changeable,
		// and so does the old member's panel when the old member was a Player.
		ui.playerInfos[ui.GetUISlotNo(PlayerSlotNo)].IsPlayerChangeable = true;
		if (oldPlayer is Player)
		{
			ui.playerInfos[ui.GetUISlotNo(((Player)oldPlayer).PlayerSlotNo)].IsPlayerChangeable = true;
		}
		ForEachStatus(s => s.OnCompleteCharaChangeApper());
		Idle(true);
	}

	public void OnBeforeCharaChangeReturn()
	{
		IsReturning = true;
	}

	/// <summary>The member has gone back: it leaves the field, unless every member plays on as the AI.</summary>
	public void OnCompleteCharaChangeReturn(bool isIdle)
	{
		IsReturning = false;
		ForEachStatus(s => s.OnCompleteCharaChangeDisapper());
		if (isIdle)
		{
			Idle(true);
		}
		// The object is switched off only after the statuses and Idle have run, so they still act
		// on an active object.
		if (!Singleton<InGameManager>.I.IsAllPlayableModeAI())
		{
			gameObject.SetActive(false);
		}
	}

	//-------------------------------------------------------------------------------------
	// Damage

	protected override void DeathOnDamage()
	{
		// Patience turns a fatal hit into 1 HP once, when PatienceHp is above 0; otherwise death
		// proceeds as in the base.
		if (HasPatience && PatienceHp > 0 && Hp <= 0)
		{
			Hp = 1;
			HasPatience = false;
			return;
		}
		base.DeathOnDamage();
	}

	/// <summary>
	/// Marks the player completely dead only after the base death has run.
	/// </summary>
	public override void Death()
	{
		base.Death();
		IsCompleteDead = true;
	}

	/// <summary>
	/// revivalCount rises before the base revive, so IsReborn already counts this revival.
	/// </summary>
	public override void Revive(int hp)
	{
		revivalCount++;
		IsCompleteDead = false;
		base.Revive(hp);
	}

	void OnDamageGain()
	{
		if (OnDamageBuff != null)
		{
			OnDamageBuff.StackBuff();
		}
	}

	public void KnockBack(StatusAilments.KnockBackType type, Vector3 direction, bool isForce)
	{
		KnockBack(type, direction);
	}

	//-------------------------------------------------------------------------------------
	// Motions and looks

	public void AddAnimationClip(AnimationClip clip)
	{
		if (clip == null)
		{
			return;
		}
		// Reuses the Animation component or adds one. A clip name added again still goes through
		// AddClip but is listed only once.
		Animation anim = animation != null ? animation : gameObject.AddComponent<Animation>();
		anim.AddClip(clip, clip.name);
		if (!animationNames.Contains(clip.name))
		{
			animationNames.Add(clip.name);
		}
	}

	public void SetupName(string name)
	{
		gameObject.name = "Player_" + name;
	}

	/// <summary>
	/// Keeps an existing EquipWeapon and only resets its type and attribute from the weapon id, so
	/// the element and element attack set in Setup stay.
	/// </summary>
	public void SetupWeapon(WeaponModel.Param weapon, int weaponId, int appearanceId)
	{
		if (EquipWeapon == null)
		{
			EquipWeapon = new EquipWeapon();
		}
		EquipWeapon.type = (Refer.WeaponType)InGameUtility.GetWeaponType(weaponId);
		EquipWeapon.attribute = EquipWeapon.GetAttribute(EquipWeapon.type);
	}

	public void CleanupWeapon()
	{
		if (EquipWeapon != null)
		{
			if (EquipWeapon.model != null) Destroy(EquipWeapon.model);
			if (EquipWeapon.model2 != null) Destroy(EquipWeapon.model2);
		}
	}

	public void HideWeapon()
	{
		if (EquipWeapon != null)
		{
			if (EquipWeapon.model != null) EquipWeapon.model.SetActive(false);
			if (EquipWeapon.model2 != null) EquipWeapon.model2.SetActive(false);
		}
	}

	public void SetVisibleMetamorphose(bool isVisible)
	{
		if (HumanTransform != null)
		{
			HumanTransform.gameObject.SetActive(isVisible);
		}
	}

	/// <summary>Plays the emotion; with isSend, in co-op the player's copies on the other clients play it too.</summary>
	public void PlayEmotion(Refer.EmotionType emotionType, bool isSend)
	{
		// The motion name is emotion_ followed by the lower-case enum name.
		PlayMotion("emotion_" + emotionType.ToString().ToLower());
		// Sent only in synchronized co-op, to this player's stage object id; on the other clients,
		// HandleCoopEvent plays it as an integer packet.
		if (isSend && CoopManager.IsSynchronize)
		{
			Coop_Model_Integer model = new Coop_Model_Integer();
			model.itv = (int)emotionType;
			model.dest_object_id = Singleton<StageManager>.I.GetStageObjectId(this);
			Singleton<CoopManager>.I.SendInGameEventPacketBroadcast(model);
		}
	}

	public void PlayMotionWeaponIdle(WeaponModel.Param weapon) { PlayMotion("weapon_idle"); }
	public void PlayMotionIdleCharge() { PlayMotion("idle_charge"); }
	public void PlayMotionIdleInn(int index) { PlayMotion("idle_inn" + index); }
	public void PlayMotionIdleNonCrossFade() { PlayMotion("idle"); }
	public void PlayMotionJumpLoop() { PlayMotion("jump_loop"); }
	public void PlayMotionJumpEnd() { PlayMotion("jump_end"); }
	public void PlayMotionCanonnLoop() { PlayMotion("cannon_loop"); }
	public void PlayMotionCanonnEnd() { PlayMotion("cannon_end"); }
	public void PlayMotionFookShotMove() { PlayMotion("hook_move"); }
	public void PlayMotionSpaIn() { PlayMotion("spa_in"); }
	public void PlayMotionSpaLoop() { PlayMotion("spa_loop"); }

	/// <summary>
	/// Returns the first special action that is a T, or null when none is.
	/// </summary>
	public T GetSpecialAction<T>(SpecialActionType type) where T : SpecialAction
	{
		foreach (SpecialAction action in specialActions)
		{
			T found = action as T;
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Ends the long tap and resets the tap count on the skill to 0.
	/// </summary>
	public void EndTapOnSkill()
	{
		IsLongTap = false;
		tapNumOnSkill = 0;
	}
}
