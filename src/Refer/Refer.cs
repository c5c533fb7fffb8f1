// Shared reference enums of the battle rules and the game data.
namespace Refer
{
	/// <summary>
	/// Status effects. A hit's effect number is a Status value; numbers without a name here are hit
	/// effects handled elsewhere (24 and 25, 267 and 268 are the drains of Character.CreateDrainHealData).
	/// The numbers that the game's code writes out (the status classes' ids, the effect cases of
	/// QuestGenerateModel: 104, 179, 256, 265, 266, 270 ...) are the ones given here. End bounds the
	/// effect numbers.
	/// </summary>
	public enum Status
	{
		None = 0,
		Poison = 1,
		Burning = 2,
		SpeedDown = 3,
		Shock = 4,
		DontMove = 5,
		Darkness = 6,
		Freeze = 7,
		Stun = 8,
		KnockBack = 9,
		Heal = 10,
		Sleep = 11,
		HealOverFlow = 12,
		Invincible = 13,
		SpHeal = 14,
		SpDamage = 15,
		SpDamageCurrent = 16,
		DefUp = 17,
		DefDown = 18,
		SpeedUp = 19,
		HitUp = 20,
		AtkUp = 21,
		DamageDown = 22,
		AttackDrain = 23,
		Absorption = 26,
		AccumulationDamageBarrier = 27,
		AtkUpTimes = 28,
		AttackInAtkChargeStand = 29,
		AttackInChargeStand = 30,
		AttackInsideField = 31,
		AttackInsideRectField = 32,
		AttackRect = 33,
		AttackSpeedUp = 34,
		AutoMode = 35,
		AvoidableAttack = 36,
		BeeInfest = 37,
		BerserkGaugeUpBuff = 38,
		BlockParam = 39,
		BulletCloneFunnel = 40,
		AtkDown = 41,
		BurstComboCharge = 42,
		BurstGaugeHeal = 43,
		CarryingStyleChange = 44,
		ChainChaseStand = 45,
		ChainDamage = 46,
		ChangeNormalAttack = 47,
		ChangeSubWeaponType = 48,
		ChargeAndAutoAttackAlma = 49,
		ChargeAndAutoShootStand = 50,
		ChargeAndGuardStand = 51,
		ChargeShootBullet = 52,
		ChocolateCovered = 53,
		Confusion = 54,
		Conversion = 55,
		CountdownDeath = 56,
		CounterAttack = 57,
		CounterAttackBuff = 58,
		CounterDiffuser = 266,
		CounterHeal = 60,
		KRSwordBeam = 61,
		CounterVeil = 265,
		CriticalUpBuff = 63,
		DamageBarrier = 64,
		DamageBarrierHeal = 65,
		DamageBarrierLongRange = 66,
		DamageBarrierOfDefence = 67,
		DamageBarrierSkill = 68,
		DamageCut = 69,
		DamageReflection = 70,
		DebuffAllElementDown = 71,
		DebuffAllStatusDown = 72,
		DebuffAtkDown = 73,
		DebuffDefDown = 74,
		DebuffGrant = 75,
		DebuffHealEnhanceBlock = 76,
		DebuffParamDown = 77,
		DebuffSpeedDown = 78,
		DebuffSprDown = 79,
		DebuffWeakBlockDown = 80,
		DefenceChangeDamageBarrier = 81,
		DevilFreeze = 82,
		Dominant = 83,
		DoubleSwordPursuitSuccessBuff = 84,
		KRSwordBeamOneShot = 85,
		KRShadowClonePersona = 86,
		KRCookingBuff = 87,
		ElementDamageCut = 88,
		ElementDamageUp = 89,
		ElementUp = 90,
		EnemyDropBullet = 91,
		ExtremeKnockDown = 92,
		FlameDiffuser = 93,
		FlameVeil = 94,
		FlyBuff = 95,
		ForceChangeCharacter = 96,
		ForceTarget = 97,
		GenericAbsorption = 98,
		HPOverflowBarrier = 99,
		HealUp = 100,
		IgnoreAttack = 101,
		AbnormalAcumulationGrant = 102,
		KRAutoDamageHealBuff = 103,
		LevelupAttackRect = 274,
		LockOn = 105,
		MentalConcentration = 106,
		MentalConcentrationLv2 = 107,
		HpSpControl = 108,
		MentalUpsage = 109,
		ModeChange = 110,
		MonsterRegen = 111,
		MoveSpeedScale = 112,
		MultiBuff = 113,
		MultiHookShot = 114,
		MultiStatusAffect = 115,
		NogateAttackBarrier = 116,
		NormalAttackDamageUp = 117,
		OperateLimitAttack = 118,
		OrchestraAtkBuff = 119,
		OrchestraAtkSpeedBuff = 120,
		OrchestraBuff = 121,
		KRSuperParamUp = 122,
		OrchestraDamageCutBuff = 123,
		OrchestraDefBuff = 124,
		OrchestraSpeedBuff = 125,
		ParamUpBuffChargeAttack = 126,
		PartyRegen = 127,
		PartySPRegen = 128,
		PlaceEffectGasBlind = 129,
		PlaceEffectGasDamage = 130,
		RaceKillerAdd = 131,
		RaceRevengeBarrier = 132,
		ReduceChargeTimeBuff = 133,
		Regen = 134,
		Infect = 135,
		ReinforcedInvalid = 136,
		Resurrection = 137,
		RevengeBarrier = 138,
		RevengeDamageUp = 139,
		RoundBullet = 104,
		RuleAnswerFalse = 141,
		RuleAnswerTrue = 142,
		RuleNoChange = 143,
		RuleNoRolling = 144,
		RuleNoRun = 145,
		RuleNoSkill = 146,
		RuleUseChange = 147,
		RuleUseRolling = 148,
		RuleUseRun = 149,
		RuleUseSkill = 150,
		ShadowClone = 151,
		ShadowCloneAutoStand = 152,
		ShadowCloneChargeChainChase = 153,
		ShadowCloneChase = 154,
		ShadowCloneFunnel = 155,
		ShadowCloneFunnelAuto = 156,
		ShadowCloneFunnelAutoDownClear = 157,
		ShadowCloneFunnelCharge = 179,
		ShadowCloneFunnelDownClear = 159,
		ShadowCloneFunnelRevise = 160,
		ShadowCloneLongAtkStand = 161,
		ShadowCloneOrbStand = 162,
		ShadowCloneRound = 163,
		ShadowCloneStand = 164,
		ShieldGuard = 165,
		AtkUpDependOnHp = 166,
		ShieldLevelBuff = 167,
		ShootBulletField = 168,
		ShootBulletLevelup = 169,
		ShootBulletUnionLevelup = 256,
		ShootInAtkChargeStand = 171,
		ShootInChargeStand = 172,
		ShootVarietyBulletLevelup = 173,
		ShowEnemyRegist = 174,
		SimpleRegen = 175,
		SimpleSPRegen = 176,
		SkillAtkUpTimes = 177,
		SkillBall = 178,
		SkillBan = 275,
		SkillSpDownTimes = 180,
		Smart = 181,
		SongDiffuser = 182,
		SoulBoost = 183,
		KRShieldLevelBuff = 184,
		SpDamageBarrier = 185,
		SpMax = 186,
		SpPoison = 187,
		SpRegen = 188,
		SpUnreduce = 189,
		SpUnreduced = 190,
		SpecialStatusUp = 191,
		SprUp = 192,
		SprUpBuff = 193,
		StandbyHeal = 194,
		StatusBarrier = 195,
		StatusDownBarrier = 196,
		StatusKillerAdd = 197,
		StatusRecovery = 198,
		StealStatus = 199,
		Stealth = 200,
		Stickiness = 201,
		SummonsMonster = 202,
		SuperParamUp = 203,
		SuperiorBurning = 204,
		SuperiorFaint = 205,
		SuperiorSleep = 206,
		SwordChargeAttackBuff = 207,
		TerrainEffect = 208,
		TimeScale = 209,
		TimeStop = 210,
		Immortal = 211,
		TransAmSystem = 212,
		TransBurst = 213,
		Transform = 214,
		TreasureHunting = 215,
		WeakDebuff = 216,
		WeaponModelChangeParamUp = 217,
		StatusBlock = 245,
		HpDamageBarrier = 270,
		End = 279,
	}

	/// <summary>
	/// Abnormal states a hit's stat names. 0 to 5 are the states a weak point can add and
	/// WeakAbnormalState (6) also stands for "no weak state"; the debuffs follow, up to
	/// WeakDebuffState.
	/// </summary>
	public enum AbnormalState
	{
		Flame = 0,
		Slow,
		Shock,
		DontMove,
		Poison,
		Dark,
		WeakAbnormalState,
		DebuffAtkDown,
		DebuffDefDown,
		DebuffAllElementDown,
		DebuffSprDown,
		DebuffAllStatusDown,
		DebuffParamDown,
		DebuffHealEnhanceBlock,
		DebuffWeakBlockDown,
		WeakDebuffState,
		Freeze,
		SpPoison,
		Sleep,
		Confusion,
		DevilFreeze,
		ChocolateCovered,
		HpSpControl,
		Infect,
		Stickiness,
		SkillBan,
		TimeScale,
		TimeStop,
		SuperiorSleep,
		SuperiorFlame,
		LockOn,
		Dominant,
		SuperiorFaint,
		Conversion,
	}

	/// <summary>A hit's stat when it is not an abnormal state.</summary>
	public enum StatusType
	{
		SwitchingAbnormals = 1000,
	}

	/// <summary>Hit effects that work on statuses rather than add one (same numbers as Status).</summary>
	public enum AttackStatus
	{
		Recovery = Status.StatusRecovery,
		InvalidPowerUp = Status.ReinforcedInvalid,
	}

	/// <summary>Who a hit or a heal reaches.</summary>
	public enum AttackTarget
	{
		Enemy = 0,
		Friend,
		Myself,
		All,
		AllWithoutMyself,
		FriendWithoutMyself,
		FriendAndReservesWithoutMyself,
	}

	/// <summary>The weapon class (a weapon id divided by 10000).</summary>
	public enum WeaponType
	{
		None = 0,
		Sword,
		Spear,
		Axe,
		Bow,
		Rod,
		Glove,
		DoubleSword,
		RiderLance,
		Orb,
		Berserker,
		RuneSaber,
		FIST,
	}

	/// <summary>Physical attribute of an attack; the first five values are the guard slots.</summary>
	public enum WeaponAttribute
	{
		None = 0,
		Slash,
		Stab,
		Beat,
		Magic,
	}

	public enum ElementType
	{
		None = 0,
		Fire,
		Water,
		Thunder,
		Light,
		Dark,
	}

	/// <summary>How a hit's value is read (heal, HP/SP control).</summary>
	public enum ValueType
	{
		Value = 0,
		Rate,
		Rate10,
		Absolute,
		AbsoluteHpRate,
		AbsoluteHpRateOnce,
	}

	public enum BlockType
	{
		None = 0,
		Perfect,
		Fat,
		SquareRoot,
		Extreme,
	}

	public enum ActionSkillCategory
	{
		Attack = 0,
		FarAttack,
		NearAttack,
		ThrowAttack,
		AlwaysHitAttack,
		OperationAttack,
		Heal,
		Reinforcement,
		ChangeForm,
	}

	public enum ActionSkillType
	{
		None = 0,
		SpecialCutIn1,
	}

	public enum SpecialActionType
	{
		None = 0,
		AccumulationSkillLoop,
	}

	public enum LeaderSkillCategory
	{
		None = 0,
		AttackSpeedUp,
		MoveSpeedUp,
	}

	public enum HandicapType
	{
		None = 0,
		HpGainDown,
		SpGainDown,
		ParameterDown,
	}

	public enum ItemType
	{
		Gold = 1,
		Item,
		Card,
		Weapon,
		Soul,
		TownDecoration,
		EventPoint,
		SpecialTreasure,
		RandomDropAccessory,
		Hp,
		Sp,
	}

	public enum EmotionType
	{
		Handwaving = 0,
		Bowing,
		Banzai,
		HighFive,
		Dogeza,
		Distress,
	}

	public enum CardType
	{
		Male = 0,
		Female,
	}

	public enum QuestGameType
	{
		Normal = 0,
		Racing,
		TowerTimeAttack,
		DangerousTimeAttack,
	}

	public enum QuestAISystemStageEvent
	{
		DefenceCarryingForTimeLate,
		DefenceCarryingTargetToGoal,
	}

	public enum AdventureSkill
	{
		CannonShoot = 1,
		SummonMonster,
	}

	public enum TownDirectionType
	{
		Type0 = 0,
		Type1,
		Type2,
		Type3,
	}

	/// <summary>Ids of the stage states the HUD checks: the stage manager's own ids.</summary>
	public enum StageState
	{
		Playing = (int)StageManager.State.Playing,
		RescueWait = (int)StageManager.State.RescueWait,
	}

	public enum MonsterHpGaugeType
	{
		Normal = 0,
	}

	/// <summary>The quest boosts by the in-game name; each has the number of the out-game QuestBoostStatusTypeKr.</summary>
	public enum QuestBoostStatusTypeKr
	{
		ATTACK = (int)global::QuestBoostStatusTypeKr.ATTACK,
		DAMAGE = (int)global::QuestBoostStatusTypeKr.DAMAGE,
		ACTION = (int)global::QuestBoostStatusTypeKr.ACTION,
		SPCUT = (int)global::QuestBoostStatusTypeKr.SPCUT,
		ATTACKSPEED = (int)global::QuestBoostStatusTypeKr.ATTACKSPEED,
		SPEED = (int)global::QuestBoostStatusTypeKr.SPEED,
		HP = (int)global::QuestBoostStatusTypeKr.HP,
		SP = (int)global::QuestBoostStatusTypeKr.SP,
		SPR = (int)global::QuestBoostStatusTypeKr.SPR,
		CRITICAL = (int)global::QuestBoostStatusTypeKr.CRITICAL,
		ELEMENT = (int)global::QuestBoostStatusTypeKr.ELEMENT,
		BUFFTIME = (int)global::QuestBoostStatusTypeKr.BUFFTIME,
	}
}
