using UnityEngine;

/// <summary>
/// One hit's damage as the defender receives it: the physical and element values after the damage
/// rules (rate, critical, back attack, defence, weapon attribute and element blocks), and the flags
/// the defender, the fonts and the co-op packet read.
/// </summary>
public class DamageData
{
	/// <summary>How well the element went through: drawn as the damage number's colour.</summary>
	public enum Efficacy
	{
		Normal = 0,
		Great,
		Excellent,
		Bad,
	}

	public enum WeakResistType
	{
		None = 0,
		Weak,
		Resist,
	}

	public class VictimInfo
	{
		public int victimID;

		public VictimInfo(int victimID)
		{
			this.victimID = victimID;
		}
	}

	/// <summary>Damage multiplier of a critical hit.</summary>
	public const float CRITICAL_RATE = 1.5f;
	/// <summary>Damage multiplier of a hit from behind.</summary>
	public const float BACK_ATTACK_RATE = 1.25f;
	/// <summary>Share of the defence value taken off a hit.</summary>
	public const float DEFENCE_RATE = 0.5f;
	/// <summary>Element block at or below this is a weak point, at or above RESIST_BLOCK a resist.</summary>
	public const int WEAK_BLOCK = -1;
	public const int EXCELLENT_BLOCK = -50;
	public const int RESIST_BLOCK = 50;

	public int DamageValue;
	public Refer.ElementType Element;
	public int ElementDamageValue;
	public int ElementAbsorptValue;
	public Vector3 AttackerPosition;
	public StageObject Attacker;
	public StageObject BadStatusDamageAttacker;
	public StageObject ReceivedDefencer;
	public int SkillId = -1;
	public int DrainSkillId = -1;
	public string HitObjName = string.Empty;
	public Efficacy HitEfficacy;
	public WeakResistType WeakResist;
	public int HitEffect;
	public int HitId;
	public SoundManager.SE HitSE = SoundManager.SE.damage;
	public int GuardStgObjId = -1;
	public int HitNum;
	public DamageFontBase.ColorType FontColorType = DamageFontBase.ColorType.ToEnemy;
	public float Distance;
	public bool IsDrawFont = true;

	public bool IsCritical;
	public bool IsGuard;
	public bool IsProjectileWeapon;
	public bool IsBow;
	public bool IsBackAttack;
	public bool IsSlipDamage;
	public bool IsDestruct;
	public bool IsForcedCutSpAdd;
	public bool IsInstantDeath;
	public bool IsShield;
	public bool IsJustGurd;
	public bool IsShieldBreak;
	public int ShieldValue;
	public int ShieldTotalDamage;
	public int ShieldLevel;
	public bool IsBarrier;
	public bool IsIgnoreDamage;
	public bool IsLongRange;
	public bool IsDistanceAttenator;
	public int RaceKillerGroupId;
	public int RaceKillerSecondGroupId;
	public bool IsChanging;
	public bool IsAbsoluteDamage;
	public bool IsFixDamage;
	public bool IsFixDamageBarrier;
	public float KillerBoostRate;
	public int ChainCount;
	public BlockType BlockType = BlockType.BlockTypeNone;
	public bool IsParry;
	public Refer.WeaponAttribute AttackerWeaponAttribute;
	public bool IsInvalidNormalDamage;
	public bool IsRollOver;
	public int LimitDamageValue;
	public int LimitDamageUpRate;
	public int HpRateDamageValue;
	public bool IsHpRateDamage;

	private AttackTable.HitData hitData;

	/// <summary>
	/// Works out the damage of an attack against a defence.
	/// The physical value is the attack value (as the attacker's attack statuses leave it) times the hit's rate
	/// (hit.value in percent; no hit is 100%), raised by the attack's skill rates, by CRITICAL_RATE on a critical (rolled from
	/// the attack's critical rate) and by BACK_ATTACK_RATE from behind, less DEFENCE_RATE of the
	/// defence value, then cut by the defence's block for the attack's weapon attribute (percent).
	/// A hit that does damage does at least 1. Slip damage (poison, burning ...) is the attack
	/// value as it is: no rate, critical or defence. The element value is the attack's element
	/// value times the same rate, cut by the defence's block for that element (a negative block is
	/// a weak point and adds); an invalidated element block counts as 0.
	/// </summary>
	public void Setup(AttackCollision.Attack attack, AttackTable.HitData hit, int hitNum, Defence defence, GameObject hitObj, bool isBackAttack, bool isSlipDamage, bool isForcedCutSpAdd, DamageFontBase.ColorType fontColorType, bool isDrawFont, StageObject attacker)
	{
		hitData = hit;
		Attacker = attacker;
		if (attacker != null)
		{
			AttackerPosition = attacker.myTransform.position;
		}
		HitNum = hitNum;
		HitObjName = hitObj != null ? hitObj.name : string.Empty;
		IsBackAttack = isBackAttack;
		IsSlipDamage = isSlipDamage;
		IsForcedCutSpAdd = isForcedCutSpAdd;
		FontColorType = fontColorType;
		IsDrawFont = isDrawFont;
		IsIgnoreDamage = attack.IsIgnoreDamage;
		IsProjectileWeapon = attack.IsProjectileWeapon;
		IsLongRange = attack.IsLongRange || (hit != null && hit.isLongRange);
		AttackerWeaponAttribute = attack.WeaponAttribute;
		SkillId = attack.SkillId;
		if (hit != null)
		{
			HitId = hit.orderId;
			HitEffect = hit.hitEffect;
		}

		if (IsIgnoreDamage)
		{
			DamageValue = 0;
			ElementDamageValue = 0;
			return;
		}

		if (isSlipDamage)
		{
			DamageValue = Mathf.Max(0, attack.AttackValue);
			ElementDamageValue = 0;
			return;
		}

		float rate = hit != null ? hit.value * 0.01f : 1f;
		float upRate = 1f + attack.SkillDamageUpRate + attack.SoulBoostDamageUpRate + attack.RejectBurstDamageUpRate + attack.ActionUpRateToTheEnd;
		Character attackerChara = attacker as Character;
		float damage = attack.AttackValue * (attackerChara != null ? attackerChara.GetStatusAttackRate() : 1f) * rate * upRate;

		IsCritical = attack.CriticalRate > 0f && Random.value < attack.CriticalRate;
		if (IsCritical)
		{
			damage *= CRITICAL_RATE;
		}
		if (isBackAttack)
		{
			damage *= BACK_ATTACK_RATE;
		}
		if (defence != null)
		{
			damage -= defence.DefenseValue * DEFENCE_RATE;
			damage *= (100 - defence.GetAttributeBlock(attack.WeaponAttribute)) * 0.01f;
		}
		DamageValue = rate > 0f ? Mathf.Max(1, Util.Ftoi(damage)) : 0;

		Element = hit != null && hit.elem > 0 ? (Refer.ElementType)hit.elem : attack.Element;
		int elementAttack = hit != null && hit.elemAtk > 0 ? hit.elemAtk : attack.ElementAttackValue;
		ElementDamageValue = 0;
		HitEfficacy = Efficacy.Normal;
		if (Element != Refer.ElementType.None && elementAttack > 0)
		{
			int block = defence != null ? defence.GetElementBlock(Element) : 0;
			float elementDamage = elementAttack * rate * upRate * (100 - block) * 0.01f;
			if (IsCritical)
			{
				elementDamage *= CRITICAL_RATE;
			}
			ElementDamageValue = Mathf.Max(0, Util.Ftoi(elementDamage));
			if (block <= EXCELLENT_BLOCK)
			{
				HitEfficacy = Efficacy.Excellent;
			}
			else if (block <= WEAK_BLOCK)
			{
				HitEfficacy = Efficacy.Great;
			}
			else if (block >= RESIST_BLOCK)
			{
				HitEfficacy = Efficacy.Bad;
			}
			if (defence != null && defence.IsElementAbsorpt(Element))
			{
				ElementAbsorptValue = ElementDamageValue;
				ElementDamageValue = 0;
			}
		}
	}

	/// <summary>
	/// Damage from an advanced job's slip status: worked out as Setup does without an attacker,
	/// and fixed, so that damage barriers do not cut it.
	/// </summary>
	public void SetupAdvancedJobDamage(AttackCollision.Attack attack, AttackTable.HitData hit, int hitNum, Defence defence, GameObject hitObj, bool isBackAttack, bool isSlipDamage, bool isForcedCutSpAdd, DamageFontBase.ColorType fontColorType, bool isDrawFont)
	{
		Setup(attack, hit, hitNum, defence, hitObj, isBackAttack, isSlipDamage, isForcedCutSpAdd, fontColorType, isDrawFont, null);
		IsFixDamage = true;
	}

	/// <summary>Rebuilds a damage already worked out elsewhere (a received co-op packet).</summary>
	public void Setup(int damageValue, Refer.ElementType element, int elementDamageValue, Vector3 attackerPosition, StageObject attacker, int skillId, int drainSkillId, string hitObjName, Efficacy hitEfficacy, int hitEffect, int hitId, SoundManager.SE hitSE, int guardStgObjId,
		bool isCritical, bool isGuard, bool isProjectileWeapon, bool isBow, bool isBackAttack, bool isSlipDamage, bool isDestruct, bool isForcedCutSpAdd, int hitNum, bool isInstantDeath, DamageFontBase.ColorType fontColorType, float distance,
		bool isShield, bool isJustGurd, bool isShieldBreak, int shieldValue, int shieldTotalDamage, int shieldLevel, bool isBarrier, bool isIgnoreDamage, bool isLongRange, bool isDistanceAttenator, int raceKillerGroupId, int raceKillerSecondGroupId,
		bool isChanging, bool isAbsoluteDamage, bool isFixDamage, bool isFixDamageBarrier, float killerBoostRate, int chainCount, Refer.BlockType blockType, bool isParry, Refer.WeaponAttribute attackerWeaponAttribute, bool isInvalidNormalDamage, bool isRollOver,
		int limitDamageValue, int limitDamageUpRate, int hpRateDamage, bool isHpRateDamage, int elementAbsorptValue, int weakResistType)
	{
		DamageValue = damageValue;
		Element = element;
		ElementDamageValue = elementDamageValue;
		AttackerPosition = attackerPosition;
		Attacker = attacker;
		SkillId = skillId;
		DrainSkillId = drainSkillId;
		HitObjName = hitObjName;
		HitEfficacy = hitEfficacy;
		HitEffect = hitEffect;
		HitId = hitId;
		HitSE = hitSE;
		GuardStgObjId = guardStgObjId;
		IsCritical = isCritical;
		IsGuard = isGuard;
		IsProjectileWeapon = isProjectileWeapon;
		IsBow = isBow;
		IsBackAttack = isBackAttack;
		IsSlipDamage = isSlipDamage;
		IsDestruct = isDestruct;
		IsForcedCutSpAdd = isForcedCutSpAdd;
		HitNum = hitNum;
		IsInstantDeath = isInstantDeath;
		FontColorType = fontColorType;
		Distance = distance;
		IsShield = isShield;
		IsJustGurd = isJustGurd;
		IsShieldBreak = isShieldBreak;
		ShieldValue = shieldValue;
		ShieldTotalDamage = shieldTotalDamage;
		ShieldLevel = shieldLevel;
		IsBarrier = isBarrier;
		IsIgnoreDamage = isIgnoreDamage;
		IsLongRange = isLongRange;
		IsDistanceAttenator = isDistanceAttenator;
		RaceKillerGroupId = raceKillerGroupId;
		RaceKillerSecondGroupId = raceKillerSecondGroupId;
		IsChanging = isChanging;
		IsAbsoluteDamage = isAbsoluteDamage;
		IsFixDamage = isFixDamage;
		IsFixDamageBarrier = isFixDamageBarrier;
		KillerBoostRate = killerBoostRate;
		ChainCount = chainCount;
		BlockType = BlockType.Create(blockType, null);
		IsParry = isParry;
		AttackerWeaponAttribute = attackerWeaponAttribute;
		IsInvalidNormalDamage = isInvalidNormalDamage;
		IsRollOver = isRollOver;
		LimitDamageValue = limitDamageValue;
		LimitDamageUpRate = limitDamageUpRate;
		HpRateDamageValue = hpRateDamage;
		IsHpRateDamage = isHpRateDamage;
		ElementAbsorptValue = elementAbsorptValue;
		WeakResist = (WeakResistType)weakResistType;
	}

	/// <summary>The hit this damage came from (index 0); null for a damage rebuilt from a packet.</summary>
	public AttackTable.HitData GetHitData(int index)
	{
		return index == 0 ? hitData : null;
	}

	/// <summary>Takes the hit effect and sound from the hit and the block type when none is set.</summary>
	public void SetupHitEffect()
	{
		AttackTable.HitData hit = GetHitData(0);
		if (HitEffect <= 0 && hit != null)
		{
			HitEffect = hit.hitEffect;
		}
		if (BlockType != null)
		{
			HitSE = BlockType.GetHitSE(this);
		}
	}

	/// <summary>A perfect block: the hit does 1 damage and no element damage.</summary>
	public void SetPerfect(Character defender)
	{
		DamageValue = DamageValue > 0 ? 1 : 0;
		ElementDamageValue = 0;
		IsBarrier = true;
		if (defender != null && defender.blockType != null)
		{
			BlockType = defender.blockType;
		}
	}
}
