/*
 * Turns one row of the passive skill master into typed effect values and parameter objects. The
 * master file is read once, on first use, into a static dictionary of Param rows keyed by id. Get
 * wraps a row in a new PassiveSkill whose constructor copies its fields and packs num1 to num6
 * into Nums. Each effect member then checks Category against one CategoryType. If it matches, it
 * reads chosen Nums slots, dividing percentages by 100; otherwise it gives 0, false, null or an
 * empty default object. A few object members are built once per instance through a string-keyed
 * cache and shared by all callers.
 */
using System.Collections.Generic;

/// <summary>
/// A passive skill (of an accessory, an extra board ...): a category naming its effect, a value
/// type (0 value, 1 rate in percent), up to six numbers and an extra text. Each effect member
/// reads the numbers when the skill is of its category and is 0, false or null otherwise.
/// </summary>
public class PassiveSkill
{
	/// <summary>Which side of the party the skill counts for.</summary>
	public enum TargetType
	{
		Self = 0,
		Party = 1,
	}

	/// <summary>The kinds of character a penetrate skill goes through.</summary>
	public enum CharacterType
	{
		None = 0,
		Enemy,
		Object,
		All,
	}

	/// <summary>The kinds of special damage a skill cuts (the sub-category of category 98).</summary>
	public enum SpecialDamageOff
	{
		None = 0,
		Trap,
		Fall,
		Gimmick,
		Poison,
	}

	/// <summary>Raw data of a passive skill as the server sends it.</summary>
	public class Param
	{
		/// <summary>
		/// Filled by Newtonsoft.Json from the master file, matched to the JSON keys by field name.
		/// The string fields start empty so that a row without that key gives an empty text instead
		/// of null.
		/// </summary>
		public int id;
		public int category;
		public int subCategory;
		public string name = string.Empty;
		public string desc = string.Empty;
		/// <summary>
		/// Copied into ValueType by the constructor, which decides whether members such as
		/// ElementArray and Regen treat the numbers as percentages or as plain amounts.
		/// </summary>
		public int pType;
		public int num1;
		public int num2;
		public int num3;
		public int num4;
		public int num5;
		public int num6;
		public string addInfo1 = string.Empty;
		public int dType;
		public int target;
		public int advancedJobLevel;
	}

	/// <summary>
	/// Every property is set only by the constructor, so a skill's category and numbers stay fixed
	/// once it is made; this is what lets the Cached members keep their first result for the life
	/// of the object.
	/// </summary>
	public int Id { get; private set; }
	public int Category { get; private set; }
	public int SubCategory { get; private set; }
	public string Name { get; private set; }
	public string Desc { get; private set; }
	/// <summary>0: the numbers are values, 1: rates in percent (Refer.ValueType).</summary>
	public int ValueType { get; private set; }
	/// <summary>
	/// Always holds exactly six entries (num1 to num6 in order), so the fixed Nums.GetRange(2, 4)
	/// calls below stay within range.
	/// </summary>
	public List<int> Nums { get; private set; }
	public string AddInfo1 { get; private set; }
	public int DType { get; private set; }
	public int Target { get; private set; }
	public int AdvancedJobLevel { get; private set; }

	/// <summary>
	/// Stores the arguments as they come, except that a null addInfo1 becomes an empty string, so
	/// AddInfo1 is never null; name and desc are stored without a null check.
	/// </summary>
	public PassiveSkill(int id, int category, int subCategory, string name, string desc, int pType, int num1, int num2, int num3, int num4, int num5, int num6, string addInfo1, int dType, int target, int advancedJobLevel)
	{
		Id = id;
		Category = category;
		SubCategory = subCategory;
		Name = name;
		Desc = desc;
		ValueType = pType;
		// Slot i of Nums is num(i+1): Num(0) reads num1, Num(5) reads num6.
		Nums = new List<int> { num1, num2, num3, num4, num5, num6 };
		AddInfo1 = addInfo1 ?? string.Empty;
		DType = dType;
		Target = target;
		AdvancedJobLevel = advancedJobLevel;
	}

	/// <summary>
	/// Used by Get to build a skill from a master row; it passes every field of the row through the
	/// full constructor.
	/// </summary>
	public PassiveSkill(Param p)
		: this(p.id, p.category, p.subCategory, p.name, p.desc, p.pType, p.num1, p.num2, p.num3, p.num4, p.num5, p.num6, p.addInfo1, p.dType, p.target, p.advancedJobLevel)
	{
	}

	/// <summary>The passive skill master: every skill by id, read from the data file on first use.</summary>
	public const string DATA_PATH = "Data/passive_skill";
	/// <summary>
	/// Null until Master is first read and again after ClearMaster; otherwise it holds the whole
	/// loaded master.
	/// </summary>
	private static Dictionary<int, Param> s_Master;

	public static Dictionary<int, Param> Master
	{
		get
		{
			// The load runs only while the field is null. A missing or empty data file still
			// leaves an empty dictionary here, so it is not tried again until ClearMaster is
			// called.
			if (s_Master == null)
			{
				s_Master = new Dictionary<int, Param>();
				// Resources.Load takes the path without the file extension, relative to a
				// Resources folder, and returns null when no such asset exists.
				UnityEngine.TextAsset text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(DATA_PATH);
				if (text != null && !string.IsNullOrEmpty(text.text))
				{
					List<Param> list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Param>>(text.text);
					if (list != null)
					{
						foreach (Param p in list)
						{
							// Indexer assignment, not Add, so a duplicate id does not throw: the
							// row that comes later in the file replaces the earlier one.
							s_Master[p.id] = p;
						}
					}
				}
			}
			return s_Master;
		}
	}

	/// <summary>A new skill of the master of that id; null when the master does not know it.</summary>
	public static PassiveSkill Get(int id)
	{
		Param p;
		// Every call makes a fresh PassiveSkill over the shared Param row, so two calls with the
		// same id give objects that do not share their caches.
		return Master.TryGetValue(id, out p) ? new PassiveSkill(p) : null;
	}

	/// <summary>Forgets the loaded master, so the next use reads the data file again.</summary>
	public static void ClearMaster()
	{
		// The next Master or Get call reloads the file. PassiveSkill objects made earlier keep the
		// Param values they copied at construction.
		s_Master = null;
	}

	/// <summary>
	/// Per-instance store for Cached, keyed by member name. Keys must be unique per member, or two
	/// members would hand back each other's object.
	/// </summary>
	private readonly Dictionary<string, object> cache = new Dictionary<string, object>();

	/// <summary>The effect object of a member, made once so that every caller shares it.</summary>
	private T Cached<T>(string key, System.Func<T> make) where T : class
	{
		object value;
		// A null result is stored too, and TryGetValue then finds it, so make runs at most once
		// per key even when it returns null. Callers get the same object each time, so a change
		// one caller makes to it is seen by all.
		if (!cache.TryGetValue(key, out value))
		{
			value = make();
			cache[key] = value;
		}
		return (T)value;
	}

	private bool Is(CategoryType category)
	{
		// Compares against the raw category number, so a category with no CategoryType member
		// never matches any effect member.
		return Category == (int)category;
	}

	private int Num(int index)
	{
		// Reads 0 for an index past the end of Nums. With the six-entry list from the constructor
		// this only applies to indexes of 6 or more.
		return index < Nums.Count ? Nums[index] : 0;
	}

	private float Rate(int index)
	{
		// Turns a percentage into a fraction: a stored 25 gives 0.25 and a stored 150 gives 1.5.
		return Num(index) * 0.01f;
	}

	/// <summary>The effect of each category; Value and Rate forms of an effect share one.</summary>
	public enum CategoryType
	{
		/// <summary>
		/// The numbers are the category values held in the master rows, so a member must keep its
		/// number. They do not run in order: 99 and 101 come after 137, and some numbers are not
		/// listed at all.
		/// </summary>
		ActionSkillBuffRate = 1,
		AtkNormDamageUpRate = 2,
		AtkUpRate = 3,
		AttackSpeedUp = 4,
		BackAttackDamageUpRate = 5,
		BuffBoostRate = 6,
		BuffForceTimeUpRate = 7,
		BuffTimeUpRate = 8,
		ChangeSpOffRate = 9,
		CounterAttackDamageUpRate = 10,
		CounterAttackElementUpRate = 11,
		CounterRate = 12,
		CriticalActionDamageUpRate = 13,
		CriticalNormalDamageUpRate = 14,
		CriticalOccurrenceUpRate = 15,
		DamageOffRate = 16,
		DamageOffWhileFlyingRate = 17,
		DefUpRate = 18,
		HasEffectPerCharacterType = 19,
		HasHpEnough = 20,
		FaintUpRate = 21,
		HasGuard = 22,
		HasKillGain = 23,
		HateAddRate = 24,
		HealUpRate = 25,
		HitUpRate = 26,
		HpAbsorptionRate = 27,
		HpRegenerationRate = 28,
		HpUpRate = 29,
		HasInstantDeath = 30,
		JustGuardHpRecoverRate = 31,
		JustGuardSpRecoverRate = 32,
		KillerBoostRate = 33,
		KrActionSkillDamageRate = 34,
		MoveSpeedUp = 35,
		HasMultiSpEnough = 36,
		HasMultiSpPinch = 37,
		OrchestraBuffBoostRate = 38,
		ParryHpRecoverRate = 39,
		ParrySpRecoverRate = 40,
		HasHpPinch = 41,
		SensorUpRate = 42,
		ShieldUpRate = 43,
		SkillCoolTimeRate = 44,
		SpDistributeRate = 45,
		SpLeakRate = 46,
		SpOffRate = 47,
		SpUpRate = 48,
		/// <summary>
		/// Its lower-case first letter is used as written, since the effect member of the same name
		/// refers to it.
		/// </summary>
		hpAbsorptionRateWithChange = 49,
		HasReduceChargeTime = 50,
		AttackSprMaxUpValue = 51,
		AttackSprUpValue = 52,
		ChangeSPRUpValue = 53,
		CounterSpRecoverValue = 54,
		DtBarrierAttackVal = 55,
		ShieldSPRUpValue = 56,
		HasRaceKiller = 57,
		HasTribeGroupUp = 58,
		HasJobGroupUp = 59,
		HasParameterUpWithChara = 60,
		HasReduceComboCharge = 61,
		HasCondReduceChargeTimeParam = 62,
		HasInvincibleDash = 63,
		HasKRActionSkillBuffUp = 64,
		HasKRHitDamageBuffUp = 65,
		HasKillBuff = 66,
		HasKillElementParam = 67,
		HasKillSpecialBuff = 68,
		HasLoneWolfUp = 69,
		HasOnActionSkillBuff = 70,
		HasOnActionSkillBuff2 = 71,
		HasOnDamageBuff = 72,
		HasParameterUpBuffNumBoost = 73,
		HasParameterUpWithChange = 74,
		HasParameterUpWithTargetCharacter = 75,
		HasParameterUpWithTargetElementType = 76,
		HasParameterUpWithTargetEventType = 77,
		HasParameterUpWithTargetJob = 78,
		HasParameterUpWithTargetTribeType = 79,
		HasReleaseChargeLevelForBow = 80,
		HasShieldLevelBuffBoost = 81,
		HasSpecialActionAreaEffect = 82,
		HasSpecialActionBuff = 83,
		HasSpeedParamterUpParam = 84,
		HasStatusAilmentDown = 85,
		HasStatusAilmentUp = 86,
		EnableSpreadBuff = 87,
		IsBurningInvalid = 88,
		IsChocolateCoveredInvalid = 89,
		IsConfusionInvalid = 90,
		IsConversionInvalid = 91,
		IsDarkInvalid = 92,
		IsFireInvalid = 93,
		IsFreezeInvalid = 94,
		IsHpSpControlInvalid = 95,
		IsInfectInvalid = 96,
		IsPoisonInvalid = 97,
		/// <summary>
		/// Its SubCategory names the kind of special damage, as listed in SpecialDamageOff.
		/// </summary>
		SpecialDamageOffRate = 98,
		IsPreventStatusAilments = 100,
		IsShockInvalid = 102,
		IsSkillBanInvalid = 103,
		IsSleepInvalid = 104,
		IsSlowInvalid = 105,
		IsSpPoisonInvalid = 106,
		IsStickinessInvalid = 107,
		IsStunInvalid = 108,
		IsThunderInvalid = 109,
		AvoidGimmick = 110,
		IsWaterInvalid = 111,
		BadStatusTimeUpRate = 133,
		BadStatusAddUpRate = 137,
		/// <summary>
		/// This and the members below belong to the newer categories, which are read into parameter
		/// objects instead of single numbers.
		/// </summary>
		AttackHitHeal = 99,
		AttackHitBuff = 101,
		AttackHitBuffParty = 121,
		AttackHitBuffCount = 152,
		HpConditionAlways = 135,
		AttackHitUp = 157,
		BlockParam = 158,
		TimerUp = 159,
		ElementUp = 161,
		ElementActionSkillUp = 162,
		ElementNormalUp = 163,
		ElementCriticalUp = 164,
		BadStatusKiller = 165,
		MultiBadStatusKiller = 166,
		BadStatusKillerElement = 167,
		ChargeUp = 168,
		ChargeParamUp = 169,
		ChargeLevelDamageUp = 170,
		CounterTimeUp = 171,
		OnKillBuff = 173,
		OnKillSpecialBuff = 174,
		OnKillElementParam = 175,
		OnDamageParam = 176,
		OnActionSkillBuff = 177,
		OnActionSkillBuff2 = 178,
		OnKRHitDamageBuffUp = 179,
		OnKRActionSkillBuffUp = 180,
		CondReduceChargeTime = 181,
		SpeedParamterUp = 182,
		HpSpRatioUp = 183,
		DistanceAmplification = 184,
		ParameterUpWithChange = 185,
		ParameterUpWithTargetJob = 186,
		ParameterUpWithTargetCharacter = 187,
		ParameterUpWithTargetEventType = 188,
		ParameterUpWithTargetTribeType = 189,
		ParameterUpWithTargetElementType = 190,
		TargetJobExist = 191,
		SpCondition = 192,
		WeaponTypeCondition = 193,
		BurstCondition = 194,
		RuneDrive = 195,
		FeverCondition = 196,
		EndSpellBurst = 197,
		PinchHp = 198,
		EnoughHp = 199,
		SpecialActionBuff = 200,
		SpecialActionAreaEffect = 201,
		ParameterUpBuffNumBoost = 202,
		StartUpBuff = 203,
		ResidentBuff = 204,
		PatienceBuff = 205,
		GuardField = 206,
		SpOverflow = 207,
		ActUpByNeedSp = 208,
		SkillDamageUpByUsedSp = 209,
		ParamUpLvGap = 210,
		KrParamUpEnemRemainHp = 211,
		HpRegenEx = 212,
		SpRegenEx = 213,
		ConditionRegen = 214,
		SpecialActionUp = 215,
		RaysPowerUp = 216,
		ForceTargetComponent = 217,
		ChainUp = 218,
		SkillChainUp = 219,
		ParamUpFixed = 220,
		StatusEffectEnhance = 221,
		SpGainDown = 222,
		AutoAddBurstGauge = 223,
		SkillDamageUpDashTime = 224,
		StartUpSp = 225,
		Resurrection = 226,
		HpSpRecoveryLimit = 227,
		ActionSkillCategoryBuff = 228,
		StatusBlockCount = 229,
		Penetrate = 230,
		Patience = 231,
		KRMonsterBadStatusAddUp = 232,
	}

	/// <summary>
	/// All the ...Rate members below read a percentage slot and give a fraction; when the category
	/// differs they give 0f, which means no effect.
	/// </summary>
	public float ActionSkillBuffRate { get { return Is(CategoryType.ActionSkillBuffRate) ? Num(0) * 0.01f : 0f; } }
	public float AtkNormDamageUpRate { get { return Is(CategoryType.AtkNormDamageUpRate) ? Num(0) * 0.01f : 0f; } }
	public float AtkUpRate { get { return Is(CategoryType.AtkUpRate) ? Num(0) * 0.01f : 0f; } }
	public float AttackSpeedUp { get { return Is(CategoryType.AttackSpeedUp) ? Num(0) * 0.01f : 0f; } }
	public float BackAttackDamageUpRate { get { return Is(CategoryType.BackAttackDamageUpRate) ? Num(0) * 0.01f : 0f; } }
	public float BadStatusAddUpRate { get { return Is(CategoryType.BadStatusAddUpRate) ? Num(0) * 0.01f : 0f; } }
	public float BadStatusTimeUpRate { get { return Is(CategoryType.BadStatusTimeUpRate) ? Num(0) * 0.01f : 0f; } }
	public float BuffBoostRate { get { return Is(CategoryType.BuffBoostRate) ? Num(0) * 0.01f : 0f; } }
	public float BuffForceTimeUpRate { get { return Is(CategoryType.BuffForceTimeUpRate) ? Num(0) * 0.01f : 0f; } }
	public float BuffTimeUpRate { get { return Is(CategoryType.BuffTimeUpRate) ? Num(0) * 0.01f : 0f; } }
	public float ChangeSpOffRate { get { return Is(CategoryType.ChangeSpOffRate) ? Num(0) * 0.01f : 0f; } }
	public float CounterAttackDamageUpRate { get { return Is(CategoryType.CounterAttackDamageUpRate) ? Num(0) * 0.01f : 0f; } }
	public float CounterAttackElementUpRate { get { return Is(CategoryType.CounterAttackElementUpRate) ? Num(0) * 0.01f : 0f; } }
	public float CounterRate { get { return Is(CategoryType.CounterRate) ? Num(0) * 0.01f : 0f; } }
	public float CriticalActionDamageUpRate { get { return Is(CategoryType.CriticalActionDamageUpRate) ? Num(0) * 0.01f : 0f; } }
	public float CriticalNormalDamageUpRate { get { return Is(CategoryType.CriticalNormalDamageUpRate) ? Num(0) * 0.01f : 0f; } }
	public float CriticalOccurrenceUpRate { get { return Is(CategoryType.CriticalOccurrenceUpRate) ? Num(0) * 0.01f : 0f; } }
	public float DamageOffRate { get { return Is(CategoryType.DamageOffRate) ? Num(0) * 0.01f : 0f; } }
	public float DamageOffWhileFlyingRate { get { return Is(CategoryType.DamageOffWhileFlyingRate) ? Num(0) * 0.01f : 0f; } }
	public float DefUpRate { get { return Is(CategoryType.DefUpRate) ? Num(0) * 0.01f : 0f; } }
	/// <summary>
	/// A category-19 skill holds five effects in one row: Num(0) is the EPCTType, and Num(1) to
	/// Num(5) are the SP cut, action skill up, attack speed up, move speed up and damage cut
	/// percentages.
	/// </summary>
	public float EPCTActionSkillUp { get { return Is(CategoryType.HasEffectPerCharacterType) ? Num(2) * 0.01f : 0f; } }
	public float EPCTAttackSpeedUp { get { return Is(CategoryType.HasEffectPerCharacterType) ? Num(3) * 0.01f : 0f; } }
	public float EPCTDamageCut { get { return Is(CategoryType.HasEffectPerCharacterType) ? Num(5) * 0.01f : 0f; } }
	public float EPCTMoveSpeedUp { get { return Is(CategoryType.HasEffectPerCharacterType) ? Num(4) * 0.01f : 0f; } }
	public float EPCTSpCut { get { return Is(CategoryType.HasEffectPerCharacterType) ? Num(1) * 0.01f : 0f; } }
	/// <summary>
	/// For HasHpEnough, HasHpPinch, HasMultiSpEnough and HasMultiSpPinch, Num(0) is the threshold,
	/// read here as a fraction (50 gives 0.5).
	/// </summary>
	public float EnoughHpRate { get { return Is(CategoryType.HasHpEnough) ? Num(0) * 0.01f : 0f; } }
	public float FaintUpRate { get { return Is(CategoryType.FaintUpRate) ? Num(0) * 0.01f : 0f; } }
	public float GuardRate { get { return Is(CategoryType.HasGuard) ? Num(0) * 0.01f : 0f; } }
	/// <summary>
	/// A category-23 (HasKillGain) skill packs six numbers: Num(0) is the kill interval count,
	/// Num(1) and Num(2) the HP rate and amount, Num(3) and Num(4) the SP rate and amount, and
	/// Num(5) the effect id.
	/// </summary>
	public float HPKillGainRate { get { return Is(CategoryType.HasKillGain) ? Num(1) * 0.01f : 0f; } }
	public float HateAddRate { get { return Is(CategoryType.HateAddRate) ? Num(0) * 0.01f : 0f; } }
	public float HealUpRate { get { return Is(CategoryType.HealUpRate) ? Num(0) * 0.01f : 0f; } }
	public float HitUpRate { get { return Is(CategoryType.HitUpRate) ? Num(0) * 0.01f : 0f; } }
	public float HpAbsorptionRate { get { return Is(CategoryType.HpAbsorptionRate) ? Num(0) * 0.01f : 0f; } }
	public float HpRegenerationRate { get { return Is(CategoryType.HpRegenerationRate) ? Num(0) * 0.01f : 0f; } }
	public float HpUpRate { get { return Is(CategoryType.HpUpRate) ? Num(0) * 0.01f : 0f; } }
	public float InstantDeathRate { get { return Is(CategoryType.HasInstantDeath) ? Num(0) * 0.01f : 0f; } }
	public float JustGuardHpRecoverRate { get { return Is(CategoryType.JustGuardHpRecoverRate) ? Num(0) * 0.01f : 0f; } }
	public float JustGuardSpRecoverRate { get { return Is(CategoryType.JustGuardSpRecoverRate) ? Num(0) * 0.01f : 0f; } }
	public float KillerBoostRate { get { return Is(CategoryType.KillerBoostRate) ? Num(0) * 0.01f : 0f; } }
	public float KrActionSkillDamageRate { get { return Is(CategoryType.KrActionSkillDamageRate) ? Num(0) * 0.01f : 0f; } }
	public float MoveSpeedUp { get { return Is(CategoryType.MoveSpeedUp) ? Num(0) * 0.01f : 0f; } }
	public float MultiEnoughSpRate { get { return Is(CategoryType.HasMultiSpEnough) ? Num(0) * 0.01f : 0f; } }
	public float MultiPinchSpRate { get { return Is(CategoryType.HasMultiSpPinch) ? Num(0) * 0.01f : 0f; } }
	/// <summary>
	/// Under the multi-SP categories, Num(1) is the attack boost and Num(2) the action boost, both
	/// as percentages.
	/// </summary>
	public float MultiSpEnoughActionBoostRate { get { return Is(CategoryType.HasMultiSpEnough) ? Num(2) * 0.01f : 0f; } }
	public float MultiSpEnoughAttackBoostRate { get { return Is(CategoryType.HasMultiSpEnough) ? Num(1) * 0.01f : 0f; } }
	public float MultiSpPinchActionBoostRate { get { return Is(CategoryType.HasMultiSpPinch) ? Num(2) * 0.01f : 0f; } }
	public float MultiSpPinchAttackBoostRate { get { return Is(CategoryType.HasMultiSpPinch) ? Num(1) * 0.01f : 0f; } }
	public float OrchestraBuffBoostRate { get { return Is(CategoryType.OrchestraBuffBoostRate) ? Num(0) * 0.01f : 0f; } }
	public float ParryHpRecoverRate { get { return Is(CategoryType.ParryHpRecoverRate) ? Num(0) * 0.01f : 0f; } }
	public float ParrySpRecoverRate { get { return Is(CategoryType.ParrySpRecoverRate) ? Num(0) * 0.01f : 0f; } }
	public float PinchHpRate { get { return Is(CategoryType.HasHpPinch) ? Num(0) * 0.01f : 0f; } }
	public float SPKillGainRate { get { return Is(CategoryType.HasKillGain) ? Num(3) * 0.01f : 0f; } }
	public float SensorUpRate { get { return Is(CategoryType.SensorUpRate) ? Num(0) * 0.01f : 0f; } }
	public float ShieldUpRate { get { return Is(CategoryType.ShieldUpRate) ? Num(0) * 0.01f : 0f; } }
	public float SkillCoolTimeRate { get { return Is(CategoryType.SkillCoolTimeRate) ? Num(0) * 0.01f : 0f; } }
	public float SpDistributeRate { get { return Is(CategoryType.SpDistributeRate) ? Num(0) * 0.01f : 0f; } }
	public float SpLeakRate { get { return Is(CategoryType.SpLeakRate) ? Num(0) * 0.01f : 0f; } }
	public float SpOffRate { get { return Is(CategoryType.SpOffRate) ? Num(0) * 0.01f : 0f; } }
	public float SpUpRate { get { return Is(CategoryType.SpUpRate) ? Num(0) * 0.01f : 0f; } }
	public float SpecialDamageOffRate { get { return Is(CategoryType.SpecialDamageOffRate) ? Num(0) * 0.01f : 0f; } }
	public float hpAbsorptionRateWithChange { get { return Is(CategoryType.hpAbsorptionRateWithChange) ? Num(0) * 0.01f : 0f; } }
	public float reduceChargeTimeRate { get { return Is(CategoryType.HasReduceChargeTime) ? Num(0) * 0.01f : 0f; } }
	/// <summary>
	/// The ...Value members read the same slot as the matching ...Rate member but do not divide by
	/// 100. For a category-3 skill with Num(0) = 15, AtkUpRate is 0.15 and AtkUpValue is 15.
	/// Neither looks at ValueType, so the caller picks which one applies.
	/// </summary>
	public float AtkUpValue { get { return Is(CategoryType.AtkUpRate) ? Num(0) : 0f; } }
	public float AttackSprMaxUpValue { get { return Is(CategoryType.AttackSprMaxUpValue) ? Num(0) : 0f; } }
	public float AttackSprUpValue { get { return Is(CategoryType.AttackSprUpValue) ? Num(0) : 0f; } }
	public float BuffTimeUpValue { get { return Is(CategoryType.BuffTimeUpRate) ? Num(0) : 0f; } }
	public int ChangeSPRUpValue { get { return Is(CategoryType.ChangeSPRUpValue) ? Num(0) : 0; } }
	public float CounterSpRecoverValue { get { return Is(CategoryType.CounterSpRecoverValue) ? Num(0) : 0f; } }
	public float DefUpValue { get { return Is(CategoryType.DefUpRate) ? Num(0) : 0f; } }
	public float DtBarrierAttackVal { get { return Is(CategoryType.DtBarrierAttackVal) ? Num(0) : 0f; } }
	public float HPKillGainValue { get { return Is(CategoryType.HasKillGain) ? Num(2) : 0f; } }
	public float SPKillGainValue { get { return Is(CategoryType.HasKillGain) ? Num(4) : 0f; } }
	public float HateAddValue { get { return Is(CategoryType.HateAddRate) ? Num(0) : 0f; } }
	public float HealUpValue { get { return Is(CategoryType.HealUpRate) ? Num(0) : 0f; } }
	public float HitUpValue { get { return Is(CategoryType.HitUpRate) ? Num(0) : 0f; } }
	public float HpUpValue { get { return Is(CategoryType.HpUpRate) ? Num(0) : 0f; } }
	public float SpUpValue { get { return Is(CategoryType.SpUpRate) ? Num(0) : 0f; } }
	public float SensorUpValue { get { return Is(CategoryType.SensorUpRate) ? Num(0) : 0f; } }
	public float ShieldSPRUpValue { get { return Is(CategoryType.ShieldSPRUpValue) ? Num(0) : 0f; } }
	public float ShieldUpValue { get { return Is(CategoryType.ShieldUpRate) ? Num(0) : 0f; } }
	public float SkillCoolTimeValue { get { return Is(CategoryType.SkillCoolTimeRate) ? Num(0) : 0f; } }
	public int HpRegenerationValue { get { return Is(CategoryType.HpRegenerationRate) ? Num(0) : 0; } }
	/// <summary>
	/// AvoidGimmick (category 110) uses Num(0) for the gimmick type (AvoidGimmckType) and Num(1)
	/// for the count.
	/// </summary>
	public int AvoidGimmickCount { get { return Is(CategoryType.AvoidGimmick) ? Num(1) : 0; } }
	public int GainEffectId { get { return Is(CategoryType.HasKillGain) ? Num(5) : 0; } }
	public int IntervalKillGainCount { get { return Is(CategoryType.HasKillGain) ? Num(0) : 0; } }
	public int RaceKillerGroupId { get { return Is(CategoryType.HasRaceKiller) ? Num(0) : 0; } }
	public int EPCTType { get { return Is(CategoryType.HasEffectPerCharacterType) ? Num(0) : 0; } }
	/// <summary>
	/// The group-up members give raw amounts, not fractions. For tribe, Num(0) is the tribe and
	/// Num(1) to Num(5) are HP, SP, attack, defence and hit. The job form uses the same slots 1 to
	/// 5 and has no member for Num(0).
	/// </summary>
	public int TribeGroupUpTribe { get { return Is(CategoryType.HasTribeGroupUp) ? Num(0) : 0; } }
	public int TribeGroupUpHp { get { return Is(CategoryType.HasTribeGroupUp) ? Num(1) : 0; } }
	public int TribeGroupUpSp { get { return Is(CategoryType.HasTribeGroupUp) ? Num(2) : 0; } }
	public int TribeGroupUpAtk { get { return Is(CategoryType.HasTribeGroupUp) ? Num(3) : 0; } }
	public int TribeGroupUpDef { get { return Is(CategoryType.HasTribeGroupUp) ? Num(4) : 0; } }
	public int TribeGroupUpHit { get { return Is(CategoryType.HasTribeGroupUp) ? Num(5) : 0; } }
	public int JobGroupUpHp { get { return Is(CategoryType.HasJobGroupUp) ? Num(1) : 0; } }
	public int JobGroupUpSp { get { return Is(CategoryType.HasJobGroupUp) ? Num(2) : 0; } }
	public int JobGroupUpAtk { get { return Is(CategoryType.HasJobGroupUp) ? Num(3) : 0; } }
	public int JobGroupUpDef { get { return Is(CategoryType.HasJobGroupUp) ? Num(4) : 0; } }
	public int JobGroupUpHit { get { return Is(CategoryType.HasJobGroupUp) ? Num(5) : 0; } }
	/// <summary>
	/// HasParameterUpWithChara uses Num(1) to Num(4) for attack, defence, hit and attack speed,
	/// given as raw numbers.
	/// </summary>
	public int ParameterUpWithCharaAtk { get { return Is(CategoryType.HasParameterUpWithChara) ? Num(1) : 0; } }
	public int ParameterUpWithCharaAtkSpd { get { return Is(CategoryType.HasParameterUpWithChara) ? Num(4) : 0; } }
	public int ParameterUpWithCharaDef { get { return Is(CategoryType.HasParameterUpWithChara) ? Num(2) : 0; } }
	public int ParameterUpWithCharaHit { get { return Is(CategoryType.HasParameterUpWithChara) ? Num(3) : 0; } }
	public int reduceComboChargeNum { get { return Is(CategoryType.HasReduceComboCharge) ? Num(0) : 0; } }
	/// <summary>
	/// The Has... and Is... flags are true only when Category is that exact category; they read no
	/// numbers.
	/// </summary>
	public bool HasCondReduceChargeTimeParam { get { return Is(CategoryType.HasCondReduceChargeTimeParam); } }
	public bool HasEffectPerCharacterType { get { return Is(CategoryType.HasEffectPerCharacterType); } }
	public bool HasGuard { get { return Is(CategoryType.HasGuard); } }
	public bool HasHpEnough { get { return Is(CategoryType.HasHpEnough); } }
	public bool HasHpPinch { get { return Is(CategoryType.HasHpPinch); } }
	public bool HasInstantDeath { get { return Is(CategoryType.HasInstantDeath); } }
	public bool HasInvincibleDash { get { return Is(CategoryType.HasInvincibleDash); } }
	public bool HasJobGroupUp { get { return Is(CategoryType.HasJobGroupUp); } }
	public bool HasKRActionSkillBuffUp { get { return Is(CategoryType.HasKRActionSkillBuffUp); } }
	public bool HasKRHitDamageBuffUp { get { return Is(CategoryType.HasKRHitDamageBuffUp); } }
	public bool HasKillBuff { get { return Is(CategoryType.HasKillBuff); } }
	public bool HasKillElementParam { get { return Is(CategoryType.HasKillElementParam); } }
	public bool HasKillGain { get { return Is(CategoryType.HasKillGain); } }
	public bool HasKillSpecialBuff { get { return Is(CategoryType.HasKillSpecialBuff); } }
	public bool HasLoneWolfUp { get { return Is(CategoryType.HasLoneWolfUp); } }
	public bool HasMultiSpEnough { get { return Is(CategoryType.HasMultiSpEnough); } }
	public bool HasMultiSpPinch { get { return Is(CategoryType.HasMultiSpPinch); } }
	public bool HasOnActionSkillBuff { get { return Is(CategoryType.HasOnActionSkillBuff); } }
	public bool HasOnActionSkillBuff2 { get { return Is(CategoryType.HasOnActionSkillBuff2); } }
	public bool HasOnDamageBuff { get { return Is(CategoryType.HasOnDamageBuff); } }
	public bool HasParameterUpBuffNumBoost { get { return Is(CategoryType.HasParameterUpBuffNumBoost); } }
	public bool HasParameterUpWithChange { get { return Is(CategoryType.HasParameterUpWithChange); } }
	public bool HasParameterUpWithChara { get { return Is(CategoryType.HasParameterUpWithChara); } }
	public bool HasParameterUpWithTargetCharacter { get { return Is(CategoryType.HasParameterUpWithTargetCharacter); } }
	public bool HasParameterUpWithTargetElementType { get { return Is(CategoryType.HasParameterUpWithTargetElementType); } }
	public bool HasParameterUpWithTargetEventType { get { return Is(CategoryType.HasParameterUpWithTargetEventType); } }
	public bool HasParameterUpWithTargetJob { get { return Is(CategoryType.HasParameterUpWithTargetJob); } }
	public bool HasParameterUpWithTargetTribeType { get { return Is(CategoryType.HasParameterUpWithTargetTribeType); } }
	public bool HasRaceKiller { get { return Is(CategoryType.HasRaceKiller); } }
	public bool HasReduceChargeTime { get { return Is(CategoryType.HasReduceChargeTime); } }
	public bool HasReduceComboCharge { get { return Is(CategoryType.HasReduceComboCharge); } }
	public bool HasReleaseChargeLevelForBow { get { return Is(CategoryType.HasReleaseChargeLevelForBow); } }
	public bool HasShieldLevelBuffBoost { get { return Is(CategoryType.HasShieldLevelBuffBoost); } }
	public bool HasSpecialActionAreaEffect { get { return Is(CategoryType.HasSpecialActionAreaEffect); } }
	public bool HasSpecialActionBuff { get { return Is(CategoryType.HasSpecialActionBuff); } }
	public bool HasSpeedParamterUpParam { get { return Is(CategoryType.HasSpeedParamterUpParam); } }
	public bool HasStatusAilmentDown { get { return Is(CategoryType.HasStatusAilmentDown); } }
	public bool HasStatusAilmentUp { get { return Is(CategoryType.HasStatusAilmentUp); } }
	public bool HasTribeGroupUp { get { return Is(CategoryType.HasTribeGroupUp); } }
	public bool EnableSpreadBuff { get { return Is(CategoryType.EnableSpreadBuff); } }
	public bool IsBurningInvalid { get { return Is(CategoryType.IsBurningInvalid); } }
	public bool IsChocolateCoveredInvalid { get { return Is(CategoryType.IsChocolateCoveredInvalid); } }
	public bool IsConfusionInvalid { get { return Is(CategoryType.IsConfusionInvalid); } }
	public bool IsConversionInvalid { get { return Is(CategoryType.IsConversionInvalid); } }
	public bool IsDarkInvalid { get { return Is(CategoryType.IsDarkInvalid); } }
	public bool IsFireInvalid { get { return Is(CategoryType.IsFireInvalid); } }
	public bool IsFreezeInvalid { get { return Is(CategoryType.IsFreezeInvalid); } }
	public bool IsHpSpControlInvalid { get { return Is(CategoryType.IsHpSpControlInvalid); } }
	public bool IsInfectInvalid { get { return Is(CategoryType.IsInfectInvalid); } }
	public bool IsPoisonInvalid { get { return Is(CategoryType.IsPoisonInvalid); } }
	public bool IsPreventStatusAilments { get { return Is(CategoryType.IsPreventStatusAilments); } }
	public bool IsShockInvalid { get { return Is(CategoryType.IsShockInvalid); } }
	public bool IsSkillBanInvalid { get { return Is(CategoryType.IsSkillBanInvalid); } }
	public bool IsSleepInvalid { get { return Is(CategoryType.IsSleepInvalid); } }
	public bool IsSlowInvalid { get { return Is(CategoryType.IsSlowInvalid); } }
	public bool IsSpPoisonInvalid { get { return Is(CategoryType.IsSpPoisonInvalid); } }
	public bool IsStickinessInvalid { get { return Is(CategoryType.IsStickinessInvalid); } }
	public bool IsStunInvalid { get { return Is(CategoryType.IsStunInvalid); } }
	public bool IsThunderInvalid { get { return Is(CategoryType.IsThunderInvalid); } }
	public bool IsWaterInvalid { get { return Is(CategoryType.IsWaterInvalid); } }

	public bool HasPatience { get { return Is(CategoryType.Patience); } }
	/// <summary>
	/// Unlike the other effect members, this gives 100 rather than 0 when the skill is not a
	/// Patience skill. When it is, it gives Num(0) without dividing by 100.
	/// </summary>
	public float PatienceRate { get { return Is(CategoryType.Patience) ? Num(0) : 100f; } }
	public bool HasKRSpecialAttackSkillIdIndex { get { return Is(CategoryType.KRMonsterBadStatusAddUp); } }
	/// <summary>
	/// Built once per skill: Num(0) is the skill id index and Num(1) the add-up percentage as a
	/// fraction. isJustGuarding starts false and is not set here.
	/// </summary>
	public KRMonsterBadStatusAddUp OnKRMonsterBadStatusAddUp { get { return Cached("KRMonsterBadStatusAddUp", () => HasKRSpecialAttackSkillIdIndex ? new KRMonsterBadStatusAddUp { skillIdIndex = Num(0), addUpRate = Rate(1) } : null); } }

	public int AvoidGimmckType { get { return Is(CategoryType.AvoidGimmick) ? Num(0) : 0; } }

	/// <summary>
	/// Rate arrays are filled only when ValueType is 1 and Fixed arrays only when it is 0, so for
	/// one skill at most one of each pair is non-zero.
	/// </summary>
	public float[] ElementUpRateArray { get { return ElementArray(CategoryType.ElementUp, ValueType == 1); } }
	public float[] ElementUpFixedArray { get { return ElementArray(CategoryType.ElementUp, ValueType == 0); } }
	public float[] ElementActionSkillUpRateArray { get { return ElementArray(CategoryType.ElementActionSkillUp, ValueType == 1); } }
	public float[] ElementActionSkillUpFixedArray { get { return ElementArray(CategoryType.ElementActionSkillUp, ValueType == 0); } }
	public float[] ElementNormalUpRateArray { get { return ElementArray(CategoryType.ElementNormalUp, ValueType == 1); } }
	public float[] ElementNormalUpFixedArray { get { return ElementArray(CategoryType.ElementNormalUp, ValueType == 0); } }
	/// <summary>
	/// Passes true, so this array is filled whatever ValueType is; ElementArray still reads the
	/// amount as a fraction or a plain number according to ValueType.
	/// </summary>
	public float[] ElementCriticalBaseDamageUp { get { return ElementArray(CategoryType.ElementCriticalUp, true); } }

	/// <summary>Per element (Refer.ElementType): Num(0) is the element (0 all), Num(1) the amount.</summary>
	private float[] ElementArray(CategoryType category, bool isMatch)
	{
		// Six slots: index 0 is never written and stays 0, and indexes 1 to 5 are the elements.
		float[] array = new float[6];
		if (!Is(category) || !isMatch)
		{
			return array;
		}
		// With ValueType 1 the amount is a fraction (Num(1) = 20 gives 0.2); with any other
		// ValueType it is the raw 20.
		float value = ValueType == 1 ? Rate(1) : Num(1);
		for (int i = 1; i < array.Length; i++)
		{
			// Element 0 means every element. Num(0) = 0 fills slots 1 to 5, and Num(0) = 3 fills
			// only slot 3. A Num(0) above 5 matches no slot and leaves the array all zero.
			if (Num(0) == 0 || Num(0) == i)
			{
				array[i] = value;
			}
		}
		return array;
	}

	/// <summary>
	/// The single form takes its status from Num(0); both forms take the ratio from Num(1), and
	/// IsActive is true only for a positive ratio.
	/// </summary>
	public BadStatusKillerParam BadStatusKiller { get { return Is(CategoryType.BadStatusKiller) ? new BadStatusKillerParam(Num(0), Rate(1)) : null; } }
	/// <summary>
	/// GetRange(2, 4) passes Num(2) to Num(5) as the list of statuses; the list constructor drops
	/// negative entries.
	/// </summary>
	public BadStatusKillerParam MultiBadStatusKiller { get { return Is(CategoryType.MultiBadStatusKiller) ? new BadStatusKillerParam(Nums.GetRange(2, 4), Rate(1)) : null; } }
	public BadStatusKillerParam BadStatusKillerElement { get { return Is(CategoryType.BadStatusKillerElement) ? new BadStatusKillerParam(Nums.GetRange(2, 4), Rate(1)) : null; } }

	/// <summary>
	/// A new object on every read, unlike the Cached members, so changes to one result do not reach
	/// other callers.
	/// </summary>
	public ChargeUpInfo ChargeUp { get { return Is(CategoryType.ChargeUp) ? new ChargeUpInfo { chargeMode = Num(0), rate = Rate(1) } : null; } }
	public ChargeParamUpInfo ChargeParamUp { get { return Is(CategoryType.ChargeParamUp) ? new ChargeParamUpInfo { chargeMode = Num(0), atkRate = Rate(1), defRate = Rate(2), hitRate = Rate(3) } : null; } }
	public ChargeLevelDamageUpInfo chargeLevelDamageUp { get { return Is(CategoryType.ChargeLevelDamageUp) ? new ChargeLevelDamageUpInfo { chargeLevel = Num(0), damageUpRate = Rate(1) } : null; } }
	/// <summary>
	/// Returns an empty CounterTimeUp instead of null when the category differs, so callers always
	/// get an object whose rates are 0.
	/// </summary>
	public CounterTimeUp counterTimeUp { get { return Is(CategoryType.CounterTimeUp) ? new CounterTimeUp { actionId = Num(0), justTouchTimeUpRate = Rate(1), justDodgeColliderSizeUpRate = Rate(2) } : new CounterTimeUp(); } }
	/// <summary>
	/// Likewise returns a zeroed object instead of null. Num(0) to Num(3) are percentages read as
	/// fractions, while sprUp is the raw Num(4).
	/// </summary>
	public ShieldLevelBuffBoost shieldLevelBuffBoostParam { get { return HasShieldLevelBuffBoost ? new ShieldLevelBuffBoost { actionSkillUpRatio = Rate(0), atkSpeedUpRaio = Rate(1), damageCutUpRatio = Rate(2), moveUpRatio = Rate(3), sprUp = Num(4) } : new ShieldLevelBuffBoost(); } }

	/// <summary>
	/// Each stacking-buff category picks one of four layouts of the same six numbers, as laid out
	/// by the BuffUnit factories.
	/// </summary>
	public BuffUnit OnKillBuff { get { return Is(CategoryType.OnKillBuff) ? BuffUnit.Parameter(Nums) : null; } }
	public BuffUnit OnKillSpecialBuff { get { return Is(CategoryType.OnKillSpecialBuff) ? BuffUnit.Special(Nums) : null; } }
	public BuffUnit OnKillElementParam { get { return Is(CategoryType.OnKillElementParam) ? BuffUnit.Element(Nums) : null; } }
	public BuffUnit OnDamageParam { get { return Is(CategoryType.OnDamageParam) ? BuffUnit.Parameter(Nums) : null; } }
	public BuffUnit OnActionSkillBuff { get { return Is(CategoryType.OnActionSkillBuff) ? BuffUnit.Parameter(Nums) : null; } }
	public BuffUnit OnActionSkillBuff2 { get { return Is(CategoryType.OnActionSkillBuff2) ? BuffUnit.Special(Nums) : null; } }
	public BuffUnit OnKRHitDamageBuffUp { get { return Is(CategoryType.OnKRHitDamageBuffUp) ? BuffUnit.Kr(Nums) : null; } }
	public BuffUnit OnKRActionSkillBuffUp { get { return Is(CategoryType.OnKRActionSkillBuffUp) ? BuffUnit.Kr(Nums) : null; } }

	/// <summary>
	/// Only a stored 1 sets IsSp or IsOver; 0, 2 or negative values all give false.
	/// </summary>
	public CondReduceChargeTimeParam OnCondReduceChargeTimeParam { get { return Is(CategoryType.CondReduceChargeTime) ? new CondReduceChargeTimeParam { IsSp = Num(0) == 1, IsOver = Num(1) == 1, thresholdRate = Rate(2), reduceChargeTimeRate = Rate(3) } : null; } }
	/// <summary>
	/// Only Num(2) (maxCount) stays a plain count; the other five slots are percentages read as
	/// fractions. actionSkillDamageRate is not filled here.
	/// </summary>
	public ParameterUpBySpeedParam OnSpeedParamterUpParam { get { return Is(CategoryType.SpeedParamterUp) ? new ParameterUpBySpeedParam { condMoveSpeedRate = Rate(0), condAtkSpeedRate = Rate(1), maxCount = Num(2), atkRate = Rate(3), defRate = Rate(4), hitRate = Rate(5) } : null; } }
	public HpSpRatioUpParam OnHpSpRatioUp { get { return Is(CategoryType.HpSpRatioUp) ? new HpSpRatioUpParam { hpRate = Rate(0), spRate = Rate(1), atkRate = Rate(2) } : null; } }
	/// <summary>
	/// mode and distance are raw numbers and rate is a fraction; a DistanceAmplificationInfo made
	/// without this member keeps mode -1.
	/// </summary>
	public DistanceAmplificationInfo distanceAmplificationInfo { get { return Is(CategoryType.DistanceAmplification) ? new DistanceAmplificationInfo { mode = Num(0), distance = Num(1), rate = Rate(2) } : null; } }

	/// <summary>
	/// All the condition raises share ParameterUp.FromNums, so their slots mean the same: a target
	/// or threshold in Num(0), then five percentages.
	/// </summary>
	public ParameterUp parameterUpWithChange { get { return Cached("parameterUpWithChange", () => Is(CategoryType.ParameterUpWithChange) ? ParameterUp.FromNums(Nums) : null); } }
	/// <summary>
	/// This one gives a zeroed ParameterUp, not null, for other categories, and caches it. That
	/// object has targetId 0, so its IsParameterUp(int) returns true for any card, but every rate
	/// is 0.
	/// </summary>
	public ParameterUp parameterUpWithTargetJob { get { return Cached("parameterUpWithTargetJob", () => Is(CategoryType.ParameterUpWithTargetJob) ? ParameterUp.FromNums(Nums) : new ParameterUp()); } }
	public ParameterUp parameterUpWithTargetCharacter { get { return Cached("parameterUpWithTargetCharacter", () => Is(CategoryType.ParameterUpWithTargetCharacter) ? ParameterUp.FromNums(Nums) : null); } }
	public ParameterUp parameterUpWithTargetEventType { get { return Cached("parameterUpWithTargetEventType", () => Is(CategoryType.ParameterUpWithTargetEventType) ? ParameterUp.FromNums(Nums) : null); } }
	public ParameterUp parameterUpWithTargetTribeType { get { return Cached("parameterUpWithTargetTribeType", () => Is(CategoryType.ParameterUpWithTargetTribeType) ? ParameterUp.FromNums(Nums) : null); } }
	public ParameterUp parameterUpWithTargetElementType { get { return Cached("parameterUpWithTargetElementType", () => Is(CategoryType.ParameterUpWithTargetElementType) ? ParameterUp.FromNums(Nums) : null); } }
	public ParameterUp TargetJobExistParamUp { get { return Cached("TargetJobExistParamUp", () => Is(CategoryType.TargetJobExist) ? ParameterUp.FromNums(Nums) : null); } }
	public ParameterUp HPConditionParamUp { get { return Cached("HPConditionParamUp", () => Is(CategoryType.HpConditionAlways) ? ParameterUp.FromNums(Nums) : null); } }
	public ParameterUp SPConditionParamUp { get { return Cached("SPConditionParamUp", () => Is(CategoryType.SpCondition) ? ParameterUp.FromNums(Nums) : null); } }
	public ParameterUp WeaponTypeConditionParamUp { get { return Cached("WeaponTypeConditionParamUp", () => Is(CategoryType.WeaponTypeCondition) ? ParameterUp.FromNums(Nums) : null); } }
	public ParameterUp BurstConditionParamUp { get { return Cached("BurstConditionParamUp", () => Is(CategoryType.BurstCondition) ? ParameterUp.FromNums(Nums) : null); } }
	/// <summary>
	/// ParamUpRuneDrive.Create builds this from all six numbers; it is cached under the key
	/// "RuneDrive".
	/// </summary>
	public ParamUpRuneDrive RuneDriveParamUp { get { return Cached("RuneDrive", () => Is(CategoryType.RuneDrive) ? ParamUpRuneDrive.Create(Nums) : null); } }
	public ParameterUp FeverConditionParamUp { get { return Cached("FeverConditionParamUp", () => Is(CategoryType.FeverCondition) ? ParameterUp.FromNums(Nums) : null); } }
	public ParameterUp EndSpellBurstParamUp { get { return Cached("EndSpellBurstParamUp", () => Is(CategoryType.EndSpellBurst) ? ParameterUp.FromNums(Nums) : null); } }
	/// <summary>
	/// Keyed to categories 41 and 20 (HasHpPinch and HasHpEnough), not to PinchHp (198) and
	/// EnoughHp (199).
	/// </summary>
	public ParameterUp PinchHpParamUp { get { return Cached("PinchHpParamUp", () => HasHpPinch ? ParameterUp.FromNums(Nums) : null); } }
	public ParameterUp EnoughHpParamUp { get { return Cached("EnoughHpParamUp", () => HasHpEnough ? ParameterUp.FromNums(Nums) : null); } }

	/// <summary>
	/// subType is SubCategory cast to Refer.SpecialActionType, so the sub-category selects the kind
	/// of special action; orderNos copies Num(3) to Num(5).
	/// </summary>
	public SpecialActionBuffParam specialActionBuffParam { get { return HasSpecialActionBuff ? new SpecialActionBuffParam { skillId = Num(0), attackId = Num(1), priority = Num(2), orderNos = new int[] { Num(3), Num(4), Num(5) }, subType = (Refer.SpecialActionType)SubCategory } : null; } }
	/// <summary>
	/// The radius is stored in hundredths: Num(2) = 150 gives a radius of 1.5.
	/// </summary>
	public SpecialActionAreaEffectParam specialActionAreaEffectParam { get { return HasSpecialActionAreaEffect ? new SpecialActionAreaEffectParam { attackId = Num(0), effectId = Num(1), radius = Num(2) * 0.01f, subType = (Refer.SpecialActionType)SubCategory } : null; } }
	public ParameterUpBuffNumBoostParam parameterUpBuffNumBoostParam { get { return HasParameterUpBuffNumBoost ? new ParameterUpBuffNumBoostParam { boostNum = Num(0), boostRate = Rate(1) } : null; } }
	/// <summary>
	/// Casts Num(0) to CharacterType without a range check, so a number outside 0 to 3 passes
	/// through as an unnamed value.
	/// </summary>
	public CharacterType penetrateType { get { return Is(CategoryType.Penetrate) ? (CharacterType)Num(0) : CharacterType.None; } }

	public BuffParamInfo GetStartUpBuffParam() { return Is(CategoryType.StartUpBuff) ? BuffParamInfo.FromNums(Nums) : null; }
	public BuffParamInfo GetResidentBuffParam() { return Is(CategoryType.ResidentBuff) ? BuffParamInfo.FromNums(Nums) : null; }
	public BuffParamInfo GetPatienceBuffParam() { return Is(CategoryType.PatienceBuff) ? BuffParamInfo.FromNums(Nums) : null; }
	/// <summary>
	/// Three categories (101, 121 and 152) share one layout, so a caller needs Category to tell the
	/// self, party and count forms apart.
	/// </summary>
	public BuffParamInfo GetAttackHitBuffParam() { return (Is(CategoryType.AttackHitBuff) || Is(CategoryType.AttackHitBuffParty) || Is(CategoryType.AttackHitBuffCount)) ? BuffParamInfo.FromNums(Nums) : null; }
	public AttackHitHeal GetAttackHitHeal() { return Is(CategoryType.AttackHitHeal) ? new AttackHitHeal { rate = Rate(0), healRate = Rate(1) } : null; }
	public AttackHitUp GetAttackHitUpParam() { return Is(CategoryType.AttackHitUp) ? new AttackHitUp { hitCount = Num(0), damageUpRate = Rate(1), maxRate = Rate(2) } : null; }
	/// <summary>
	/// The radius is in hundredths as with the other area effects, and damageCutRate is a fraction.
	/// </summary>
	public GuardField GetGuardField() { return Is(CategoryType.GuardField) ? new GuardField { radius = Num(0) * 0.01f, damageCutRate = Rate(1), effectId = Num(2) } : null; }
	public SpOverflow SpOverflowData { get { return Is(CategoryType.SpOverflow) ? new SpOverflow { maxRate = Rate(0), damageUpRate = Rate(1) } : null; } }
	public ActUpByNeedSp GetActUpByNeedSpParam() { return Is(CategoryType.ActUpByNeedSp) ? new ActUpByNeedSp { needSp = Num(0), upRate = Rate(1) } : null; }
	public SkillDamageUpByUsedSp SkillDamageUpByUsedSpParam { get { return Is(CategoryType.SkillDamageUpByUsedSp) ? new SkillDamageUpByUsedSp { perSp = Num(0), upRate = Rate(1), maxRate = Rate(2) } : null; } }
	public ParamUpLvGap GetParamUpLvGap { get { return Is(CategoryType.ParamUpLvGap) ? new ParamUpLvGap { levelGap = Num(0), atkRate = Rate(1), defRate = Rate(2) } : null; } }
	public KrParamUpEnemRemainHp GetKrParamUpEnemRemainHp { get { return Is(CategoryType.KrParamUpEnemRemainHp) ? new KrParamUpEnemRemainHp { remainHpRate = Rate(0), atkRate = Rate(1), defRate = Rate(2) } : null; } }
	public RegenerationClass HpRegenEx { get { return Is(CategoryType.HpRegenEx) ? Regen() : null; } }
	public RegenerationClass SpRegenEx { get { return Is(CategoryType.SpRegenEx) ? Regen() : null; } }
	/// <summary>
	/// Returns the extra text AddInfo1 as it is; the numbers are not read for this category.
	/// </summary>
	public string ConditionRegenDescription { get { return Is(CategoryType.ConditionRegen) ? AddInfo1 : null; } }
	/// <summary>
	/// AddInfo1 holds the comma-separated special action types that SpecialActionUp.FromNums
	/// parses.
	/// </summary>
	public SpecialActionUp GetSpecialActionUp() { return Is(CategoryType.SpecialActionUp) ? SpecialActionUp.FromNums(Nums, AddInfo1) : null; }
	/// <summary>
	/// Num(0) is a radius in hundredths. Num(4) becomes a flag that is true for any non-zero value.
	/// </summary>
	public RaysPowerUp GetRaysPowerUp() { return Is(CategoryType.RaysPowerUp) ? new RaysPowerUp { fieldAddRad = Num(0) * 0.01f, fieldEffect = Num(1), raysChargeUp = Rate(2), raysAddCount = Num(3), isInvalidKnockBack = Num(4) != 0 } : null; }
	/// <summary>
	/// radius is in hundredths, but repeatSec takes Num(1) as a whole number of seconds; the two
	/// flags are true for any non-zero value.
	/// </summary>
	public ForceTargetComponentParam GetForceTargetComponentParam() { return Is(CategoryType.ForceTargetComponent) ? new ForceTargetComponentParam { radius = Num(0) * 0.01f, repeatSec = Num(1), effectId = Num(2), isValidForBoss = Num(3) != 0, playVoice = Num(4) != 0 } : null; }
	public ChainUp GetChainUpParam { get { return Is(CategoryType.ChainUp) ? new ChainUp { chainCount = Num(0), damageUpRate = Rate(1), maxRate = Rate(2) } : null; } }
	/// <summary>
	/// Chain and skill chain share the ChainUp type and layout; only the category differs.
	/// </summary>
	public ChainUp GetSkillChainUpParam { get { return Is(CategoryType.SkillChainUp) ? new ChainUp { chainCount = Num(0), damageUpRate = Rate(1), maxRate = Rate(2) } : null; } }
	public ParamUpFixedData GetParamUpFixed { get { return Is(CategoryType.ParamUpFixed) ? new ParamUpFixedData { atkRate = Rate(0), defRate = Rate(1), moveSpeedRate = Rate(2) } : null; } }
	public StatusEffectEnhance StatusEffectEnhanceParam { get { return Is(CategoryType.StatusEffectEnhance) ? new StatusEffectEnhance { statusId = Num(0), timeRate = Rate(1), valueRate = Rate(2) } : null; } }
	/// <summary>
	/// Returns a zeroed object with Enable false when the category differs, so callers can test
	/// Enable instead of null.
	/// </summary>
	public SpGainDownParam SpGainDown { get { return Is(CategoryType.SpGainDown) ? new SpGainDownParam { Enable = true, rate = Rate(0) } : new SpGainDownParam(); } }
	public AutoAddBurstGaugeData AutoAddBurstGauge { get { return Is(CategoryType.AutoAddBurstGauge) ? new AutoAddBurstGaugeData { interval = Num(0), value = Num(1) } : null; } }
	/// <summary>
	/// time is stored in hundredths of a second: Num(0) = 250 gives 2.5.
	/// </summary>
	public SkillDamageUpDashTimeParam GetSkillDamageUpDashTime() { return Is(CategoryType.SkillDamageUpDashTime) ? new SkillDamageUpDashTimeParam { time = Num(0) * 0.01f, damageUpRate = Rate(1) } : null; }
	public StartUpSpParam StartUpSp { get { return Is(CategoryType.StartUpSp) ? new StartUpSpParam { spRate = Rate(0) } : null; } }
	public ResurrectionParam Resurrection { get { return Is(CategoryType.Resurrection) ? new ResurrectionParam { count = Num(0), hpRate = Rate(1) } : null; } }
	/// <summary>
	/// Only the check and the object's creation are here; the numbers are read by
	/// HpSpRecoveryLimit.Setup, which is handed this skill.
	/// </summary>
	public HpSpRecoveryLimit GetHpSpRecoveryLimitParam()
	{
		if (!Is(CategoryType.HpSpRecoveryLimit))
		{
			return null;
		}
		HpSpRecoveryLimit limit = new HpSpRecoveryLimit();
		limit.Setup(this);
		return limit;
	}
	public TimerUpData GetTimerUpParam() { return Is(CategoryType.TimerUp) ? new TimerUpData { targetId = Num(0), upRate = Rate(1) } : null; }
	public StatusBlockCount StatusBlockCountData { get { return Is(CategoryType.StatusBlockCount) ? new StatusBlockCount { hpSpControl = Num(0) } : null; } }

	/// <summary>Per action skill category (Refer.ActionSkillCategory): the damage up rate.</summary>
	public float[] GetActionSkillCategoryBuffArray()
	{
		// Sized by the number of names in Refer.ActionSkillCategory, so there is one slot per
		// category at the index of its position.
		float[] array = new float[System.Enum.GetNames(typeof(Refer.ActionSkillCategory)).Length];
		// The bounds check keeps a bad Num(0) from throwing: any out-of-range index leaves the
		// array all zero.
		if (Is(CategoryType.ActionSkillCategoryBuff) && Num(0) >= 0 && Num(0) < array.Length)
		{
			// For example, Num(0) = 2 and Num(1) = 30 give an array with 0.3 at index 2 and 0
			// everywhere else.
			array[Num(0)] = Rate(1);
		}
		return array;
	}

	/// <summary>
	/// Shared by HpRegenEx and SpRegenEx; both read the same slots.
	/// </summary>
	private RegenerationClass Regen()
	{
		RegenerationClass regen = new RegenerationClass();
		// ValueType 1 fills only baseRate, as a fraction; any other value fills only baseValue, as
		// a raw number. The other field is left at its default.
		if (ValueType == 1)
		{
			regen.baseRate = Rate(0);
		}
		else
		{
			regen.baseValue = Num(0);
		}
		// A Num(1) of 0 or below becomes an interval of 1, and a Num(2) of 0 or below becomes
		// effect id -1. For example, nums {10, 0, 0} with ValueType 1 give a baseRate of 0.1, an
		// interval of 1 and effect id -1.
		regen.intervalTime = Num(1) > 0 ? Num(1) : 1f;
		regen.effectId = Num(2) > 0 ? Num(2) : -1;
		return regen;
	}

	//-------------------------------------------------------------------------------------
	// Parameters of the effects

	public class BadStatusKillerParam
	{
		public bool IsActive;
		public float Ratio;
		public int TargetStatus;
		public List<int> TargetStatuses = new List<int>();

		/// <summary>
		/// Keeps the status even when it is negative, and puts it in TargetStatuses as well so both
		/// forms can be read through the list.
		/// </summary>
		public BadStatusKillerParam(int targetStatus, float ratio)
		{
			TargetStatus = targetStatus;
			TargetStatuses.Add(targetStatus);
			Ratio = ratio;
			IsActive = ratio > 0f;
		}

		/// <summary>
		/// For example, statuses {3, -1, 7, -1} with ratio 1.5 give TargetStatuses {3, 7},
		/// TargetStatus 3 and IsActive true. If every entry is negative, the list is empty and
		/// TargetStatus is 0.
		/// </summary>
		public BadStatusKillerParam(List<int> targetStatuses, float ratio)
		{
			foreach (int s in targetStatuses)
			{
				if (s >= 0)
				{
					TargetStatuses.Add(s);
				}
			}
			TargetStatus = TargetStatuses.Count > 0 ? TargetStatuses[0] : 0;
			Ratio = ratio;
			IsActive = ratio > 0f;
		}
	}

	public class ChargeUpInfo
	{
		/// <summary>
		/// -1 until set from a skill, which tells an unset object apart from charge mode 0.
		/// </summary>
		public int chargeMode = -1;
		public float rate;

		/// <summary>
		/// Copies field by field into this object, so callers can keep one object and refill it
		/// from the result of ChargeUp.
		/// </summary>
		public void Set(ChargeUpInfo src)
		{
			chargeMode = src.chargeMode;
			rate = src.rate;
		}
	}

	public class ChargeParamUpInfo
	{
		public int chargeMode = -1;
		public float atkRate;
		public float defRate;
		public float hitRate;

		/// <summary>
		/// Same field-by-field copy as ChargeUpInfo.Set, for the three charge rates.
		/// </summary>
		public void Set(ChargeParamUpInfo src)
		{
			chargeMode = src.chargeMode;
			atkRate = src.atkRate;
			defRate = src.defRate;
			hitRate = src.hitRate;
		}
	}

	public class ChargeLevelDamageUpInfo
	{
		public int chargeLevel;
		public float damageUpRate;
	}

	public class CounterTimeUp
	{
		public int actionId;
		public float justTouchTimeUpRate;
		public float justDodgeColliderSizeUpRate;
	}

	public class ShieldLevelBuffBoost
	{
		public float actionSkillUpRatio;
		public float atkSpeedUpRaio;
		public float damageCutUpRatio;
		public float moveUpRatio;
		public int sprUp;
	}

	/// <summary>One stack of a stacking buff: the numbers are the buff limit and then the amounts.</summary>
	public class BuffUnit
	{
		/// <summary>
		/// Both limit fields are set from the same Num(0) by every factory below.
		/// </summary>
		public int buffLimitCount;
		public int buffCountMax;
		public float atkUpRate;
		public float defUpRate;
		public float hitUpRate;
		public float atkUpValue;
		public float defUpValue;
		public float hitUpValue;
		public float atkSpeedUpRate;
		public float moveSpeedUpRate;
		public float damageCutRate;
		public float healUpRate;
		public float actionSkillDamageRate;
		public float actionSkillRate;
		public float spOffRate;
		public float sprUpValue;
		public float attackBuffUpRate;
		public float actionBuffUpRate;
		public float[] ElementNormalUpRateArray = new float[6];
		public float[] ElementActionSkillUpRateArray = new float[6];

		/// <summary>
		/// Returns 0 past the end of the list, and returns a float, so the factories cast it back
		/// with (int) for the counts.
		/// </summary>
		private static float N(List<int> nums, int i)
		{
			return i < nums.Count ? nums[i] : 0;
		}

		/// <summary>
		/// Layout for categories 173, 176 and 177: Num(0) is the limit, then attack, defence, hit,
		/// attack speed and move speed percentages.
		/// </summary>
		public static BuffUnit Parameter(List<int> nums)
		{
			return new BuffUnit { buffLimitCount = (int)N(nums, 0), buffCountMax = (int)N(nums, 0), atkUpRate = N(nums, 1) * 0.01f, defUpRate = N(nums, 2) * 0.01f, hitUpRate = N(nums, 3) * 0.01f, atkSpeedUpRate = N(nums, 4) * 0.01f, moveSpeedUpRate = N(nums, 5) * 0.01f };
		}

		/// <summary>
		/// Layout for categories 174 and 178: after the limit come damage cut, heal up, action
		/// skill damage, action skill and SP off percentages.
		/// </summary>
		public static BuffUnit Special(List<int> nums)
		{
			return new BuffUnit { buffLimitCount = (int)N(nums, 0), buffCountMax = (int)N(nums, 0), damageCutRate = N(nums, 1) * 0.01f, healUpRate = N(nums, 2) * 0.01f, actionSkillDamageRate = N(nums, 3) * 0.01f, actionSkillRate = N(nums, 4) * 0.01f, spOffRate = N(nums, 5) * 0.01f };
		}

		/// <summary>
		/// Num(1) picks the element (0 for all) and Num(2) and Num(3) give the normal and action
		/// skill rates. For example, {5, 2, 10, 20} sets only index 2 of the two arrays, to 0.1 and
		/// 0.2.
		/// </summary>
		public static BuffUnit Element(List<int> nums)
		{
			BuffUnit unit = new BuffUnit { buffLimitCount = (int)N(nums, 0), buffCountMax = (int)N(nums, 0) };
			int element = (int)N(nums, 1);
			for (int i = 1; i < 6; i++)
			{
				if (element == 0 || element == i)
				{
					unit.ElementNormalUpRateArray[i] = N(nums, 2) * 0.01f;
					unit.ElementActionSkillUpRateArray[i] = N(nums, 3) * 0.01f;
				}
			}
			return unit;
		}

		public static BuffUnit Kr(List<int> nums)
		{
			// sprUpValue is the only amount here not divided by 100.
			return new BuffUnit { buffLimitCount = (int)N(nums, 0), buffCountMax = (int)N(nums, 0), atkUpRate = N(nums, 1) * 0.01f, defUpRate = N(nums, 2) * 0.01f, damageCutRate = N(nums, 3) * 0.01f, sprUpValue = N(nums, 4), attackBuffUpRate = N(nums, 5) * 0.01f };
		}
	}

	public class CondReduceChargeTimeParam
	{
		public bool IsSp;
		public bool IsOver;
		public float thresholdRate;
		public float reduceChargeTimeRate;
	}

	public class ParameterUpBySpeedParam
	{
		public float condMoveSpeedRate;
		public float condAtkSpeedRate;
		public int maxCount;
		public float atkRate;
		public float defRate;
		public float hitRate;
		public float actionSkillDamageRate;
	}

	public class HpSpRatioUpParam
	{
		public float hpRate;
		public float spRate;
		public float atkRate;

		/// <summary>
		/// The empty constructor is used by the object initializer in OnHpSpRatioUp; the copy
		/// constructor duplicates the three rates.
		/// </summary>
		public HpSpRatioUpParam()
		{
		}

		public HpSpRatioUpParam(HpSpRatioUpParam src)
		{
			hpRate = src.hpRate;
			spRate = src.spRate;
			atkRate = src.atkRate;
		}
	}

	public class DistanceAmplificationInfo
	{
		public int mode = -1;
		public int distance;
		public float rate;

		/// <summary>
		/// Field-by-field copy, so a held object can be refilled from the result of
		/// distanceAmplificationInfo.
		/// </summary>
		public void Set(DistanceAmplificationInfo src)
		{
			mode = src.mode;
			distance = src.distance;
			rate = src.rate;
		}
	}

	/// <summary>
	/// A raise of parameters and the condition it holds under: Num(0) is the target or threshold
	/// (a job, a card, a rate ...), then the rates of attack, defence, hit, attack speed and speed.
	/// </summary>
	public class ParameterUp
	{
		public int targetId;
		public float burstGaugeGainRate;
		public List<int> targetJobs = new List<int>();
		public float thresholdRate;
		public float atkRate;
		public float defRate;
		public float hitRate;
		public float atkSpdRate;
		public float spdRate;
		public bool IsCharismaSkill;
		public bool isAlwaysValid;

		/// <summary>
		/// For example, nums {50, 10, 0, 5, 0, 0} give targetId 50, targetJobs {50}, thresholdRate
		/// 0.5, an atkRate of 0.1 and a hitRate of 0.05. Num(0) feeds all three target fields, so
		/// each caller reads the one that fits its condition.
		/// </summary>
		public static ParameterUp FromNums(List<int> nums)
		{
			ParameterUp p = new ParameterUp();
			p.targetId = nums.Count > 0 ? nums[0] : 0;
			p.targetJobs.Add(p.targetId);
			p.thresholdRate = p.targetId * 0.01f;
			p.atkRate = nums.Count > 1 ? nums[1] * 0.01f : 0f;
			p.defRate = nums.Count > 2 ? nums[2] * 0.01f : 0f;
			p.hitRate = nums.Count > 3 ? nums[3] * 0.01f : 0f;
			p.atkSpdRate = nums.Count > 4 ? nums[4] * 0.01f : 0f;
			p.spdRate = nums.Count > 5 ? nums[5] * 0.01f : 0f;
			return p;
		}

		/// <summary>
		/// Makes a new targetJobs list, so the copy and the source never share one list that could
		/// be changed through either.
		/// </summary>
		public void Set(ParameterUp src)
		{
			targetId = src.targetId;
			targetJobs = new List<int>(src.targetJobs);
			thresholdRate = src.thresholdRate;
			atkRate = src.atkRate;
			defRate = src.defRate;
			hitRate = src.hitRate;
			atkSpdRate = src.atkSpdRate;
			spdRate = src.spdRate;
			IsCharismaSkill = src.IsCharismaSkill;
			isAlwaysValid = src.isAlwaysValid;
		}

		public bool IsParameterUp(int cardId)
		{
			// A targetId of 0 or below matches every card; otherwise only the card with that id
			// matches.
			return targetId <= 0 || targetId == cardId;
		}

		public bool IsParameterUp(CardModel.Param card)
		{
			// A null card never matches. Otherwise targetId is tried as a tribe, an event type and
			// an element type, and any one of them is enough.
			return card != null && (targetId <= 0 || card.IsTribe(targetId) || card.IsEventType(targetId) || card.IsElementType(targetId));
		}

		/// <summary>An HP condition whose threshold is 0 always holds: its raise is given for good.</summary>
		public void SetupAlwaysValidHpConditionSkill(Player player)
		{
			isAlwaysValid = true;
		}
	}

	public class SpecialActionBuffParam
	{
		public int skillId;
		public int attackId;
		public int priority;
		public int[] orderNos = new int[3];
		public Refer.SpecialActionType subType;
	}

	public class SpecialActionAreaEffectParam
	{
		public int attackId;
		public int effectId;
		public float radius;
		public Refer.SpecialActionType subType;
	}

	public class ParameterUpBuffNumBoostParam
	{
		public int boostNum;
		public float boostRate;
	}

	/// <summary>A buff a skill gives (at the start, always, while patient, on hits): the status hit and its effect.</summary>
	public class BuffParamInfo
	{
		/// <summary>
		/// Starts as a new BuffParamData.Param that FromNums leaves as it is.
		/// </summary>
		public BuffParamData.Param buffParam = new BuffParamData.Param();
		public int effectId = -1;
		public int attackId;
		public float rate;

		public static BuffParamInfo FromNums(List<int> nums)
		{
			BuffParamInfo info = new BuffParamInfo();
			info.attackId = nums.Count > 0 ? nums[0] : 0;
			// A Num(1) of 0 or below gives -1, the same value as an info made without FromNums.
			info.effectId = nums.Count > 1 && nums[1] > 0 ? nums[1] : -1;
			info.rate = nums.Count > 2 ? nums[2] * 0.01f : 0f;
			return info;
		}
	}

	public class AttackHitHeal
	{
		public float rate;
		public float healRate;
	}

	public class AttackHitUp
	{
		public int hitCount;
		public float damageUpRate;
		public float maxRate;
	}

	public class GuardField
	{
		public float radius;
		public float damageCutRate;
		public int effectId;
	}

	public class SpOverflow
	{
		public float maxRate;
		public float damageUpRate;
	}

	public class ActUpByNeedSp
	{
		public int needSp;
		public float upRate;
	}

	public class SkillDamageUpByUsedSp
	{
		public int perSp;
		public float upRate;
		public float maxRate;
	}

	public class ParamUpLvGap
	{
		public int levelGap;
		public float atkRate;
		public float defRate;

		public ParamUpLvGap()
		{
		}

		/// <summary>
		/// Copy constructor: the new object takes all three fields of src.
		/// </summary>
		public ParamUpLvGap(ParamUpLvGap src)
		{
			levelGap = src.levelGap;
			atkRate = src.atkRate;
			defRate = src.defRate;
		}
	}

	public class KrParamUpEnemRemainHp
	{
		public float remainHpRate;
		public float atkRate;
		public float defRate;

		public KrParamUpEnemRemainHp()
		{
		}

		/// <summary>
		/// Copy constructor, like the one of ParamUpLvGap.
		/// </summary>
		public KrParamUpEnemRemainHp(KrParamUpEnemRemainHp src)
		{
			remainHpRate = src.remainHpRate;
			atkRate = src.atkRate;
			defRate = src.defRate;
		}
	}

	/// <summary>Raises of the special actions: SP recovery and damage by special action type.</summary>
	public class SpecialActionUp
	{
		public int targetJob;
		public List<int> specialActionSPRUpTypes = new List<int>();
		public int specialActionSPRUpValue;
		public List<int> specialActionDamageUpTypes = new List<int>();
		public float specialActionDamageUpRate;
		public List<int> specialActionElementDamageUpTypes = new List<int>();
		public float specialActionElementDamageUpRate;

		public static SpecialActionUp FromNums(List<int> nums, string types)
		{
			SpecialActionUp up = new SpecialActionUp();
			up.targetJob = nums.Count > 0 ? nums[0] : 0;
			up.specialActionSPRUpValue = nums.Count > 1 ? nums[1] : 0;
			up.specialActionDamageUpRate = nums.Count > 2 ? nums[2] * 0.01f : 0f;
			up.specialActionElementDamageUpRate = nums.Count > 3 ? nums[3] * 0.01f : 0f;
			// A null text counts as empty. An empty piece, or one that is not a number, fails
			// TryParse and is skipped, so text with no numbers leaves all three type lists empty.
			foreach (string s in (types ?? string.Empty).Split(','))
			{
				int t;
				if (int.TryParse(s, out t))
				{
					// Each type goes into every list whose amount is non-zero. For example, "1,3"
					// with nums {0, 5, 20, 0} gives SPR up types {1, 3}, damage up types {1, 3}
					// and no element types.
					if (up.specialActionSPRUpValue != 0) up.specialActionSPRUpTypes.Add(t);
					if (up.specialActionDamageUpRate != 0f) up.specialActionDamageUpTypes.Add(t);
					if (up.specialActionElementDamageUpRate != 0f) up.specialActionElementDamageUpTypes.Add(t);
				}
			}
			return up;
		}
	}

	public class RaysPowerUp
	{
		public float fieldAddRad;
		public int fieldEffect;
		public float raysChargeUp;
		public int raysAddCount;
		public bool isInvalidKnockBack;

		public bool IsFieldAdd()
		{
			// Only a positive radius counts as a field extension; 0 and negative values do not.
			return fieldAddRad > 0f;
		}
	}

	public class ForceTargetComponentParam
	{
		public float radius;
		public float repeatSec;
		public int effectId;
		public bool isValidForBoss;
		public bool playVoice;
	}

	public class ChainUp
	{
		public int chainCount;
		public float damageUpRate;
		public float maxRate;
	}

	public class ParamUpFixedData
	{
		public float atkRate;
		public float defRate;
		public float moveSpeedRate;
	}

	public class StatusEffectEnhance
	{
		public int statusId;
		public float timeRate;
		public float valueRate;
	}

	public class SpGainDownParam
	{
		/// <summary>
		/// Set to true only by the SpGainDown member when the category matches; a default object
		/// has Enable false and rate 0.
		/// </summary>
		public bool Enable;
		public float rate;
	}

	public class AutoAddBurstGaugeData
	{
		public int interval;
		public int value;
	}

	public class SkillDamageUpDashTimeParam
	{
		public float time;
		public float damageUpRate;
	}

	public class StartUpSpParam
	{
		public float spRate;
	}

	public class ResurrectionParam
	{
		public int count;
		public float hpRate;
	}

	public class TimerUpData
	{
		public int targetId;
		public float upRate;
	}

	public class KRMonsterBadStatusAddUp
	{
		public int skillIdIndex;
		public float addUpRate;
		/// <summary>
		/// Not set by OnKRMonsterBadStatusAddUp. Since that object is cached and shared, a value
		/// written here by one caller is seen by the others.
		/// </summary>
		public bool isJustGuarding;
	}

	public class StatusBlockCount
	{
		public int hpSpControl;
	}
}
