/// <summary>
/// The build-up one hit adds to the defender's ailments: faint and knockback from the hit, and the
/// gain of the abnormal state or debuff the hit's stat names.
/// </summary>
public class StatusData
{
	public StageObject Attacker;
	/// <summary>The hit that builds up: an ailment it sets in takes its numbers (strength, time).</summary>
	public AttackTable.HitData Hit;
	public int AttackId;
	public int HitId;
	/// <summary>
	/// -1 is the start value, which the hit constructor replaces with its skillId argument.
	/// </summary>
	public int SkillId = -1;
	/// <summary>
	/// This is true from the start, and neither constructor changes it.
	/// </summary>
	public bool IsFromHitData = true;
	public bool IsIgnoreDamage;
	public bool IsFromJustGuardKr;

	public int FaintGain;
	public int KnockBackGain;
	public int FlameGain;
	public int SlowGain;
	public int ShockGain;
	public int DontMoveGain;
	public int PoisonGain;
	public int DarkGain;
	public int FreezeGain;
	public int SpPoisonGain;
	public int SleepGain;
	public int DevilFreezeGain;
	public int ConfusionGain;
	public int ChocolateGain;
	public int InfectGain;
	public int StickinessGain;
	public int SuperiorSleepGain;
	public int SuperiorFlameGain;
	public int LockOnGain;
	public int DominantGain;
	public int DebuffAtkDownGain;
	public int DebuffDefDownGain;
	public int DebuffAllElementDownGain;
	public int DebuffSprDownGain;
	public int DebuffAllStatusDownGain;
	public int DebuffParamDownGain;
	public int DebuffHealEnhanceBlockGain;
	public int DebuffWeakBlockDownGain;

	/// <summary>
	/// Leaves every gain at 0, Attacker and Hit null and SkillId at -1, so a caller fills the
	/// fields it needs.
	/// </summary>
	public StatusData()
	{
	}

	public StatusData(StageObject attacker, AttackTable.HitData hit, int skillId, bool isIgnoreDamage)
	{
		Attacker = attacker;
		Hit = hit;
		// hit is read at once, so it must not be null.
		AttackId = hit.attackId;
		HitId = hit.orderId;
		SkillId = skillId;
		IsIgnoreDamage = isIgnoreDamage;
		// Faint and knockback are copied straight from the hit, because SetGain has no case for
		// them.
		FaintGain = hit.faint;
		KnockBackGain = hit.knockBack;
		// The hit's stat number is cast to an abnormal state, and statGain goes to that one field.
		// On a fresh object, adding works the same as setting.
		SetGain((Refer.AbnormalState)hit.stat, hit.statGain);
	}

	/// <summary>Adds gain to the build-up of the given abnormal state or debuff.</summary>
	public void SetGain(Refer.AbnormalState state, int gain)
	{
		// A state with no case, or an unknown number, changes nothing and raises no error.
		switch (state)
		{
		// Gains add up across calls. For example, SetGain(Poison, 30) then SetGain(Poison, 20)
		// leaves PoisonGain at 50.
		case Refer.AbnormalState.Flame: FlameGain += gain; break;
		case Refer.AbnormalState.Slow: SlowGain += gain; break;
		case Refer.AbnormalState.Shock: ShockGain += gain; break;
		case Refer.AbnormalState.DontMove: DontMoveGain += gain; break;
		case Refer.AbnormalState.Poison: PoisonGain += gain; break;
		case Refer.AbnormalState.Dark: DarkGain += gain; break;
		case Refer.AbnormalState.Freeze: FreezeGain += gain; break;
		case Refer.AbnormalState.SpPoison: SpPoisonGain += gain; break;
		case Refer.AbnormalState.Sleep: SleepGain += gain; break;
		case Refer.AbnormalState.DevilFreeze: DevilFreezeGain += gain; break;
		case Refer.AbnormalState.Confusion: ConfusionGain += gain; break;
		case Refer.AbnormalState.ChocolateCovered: ChocolateGain += gain; break;
		case Refer.AbnormalState.Infect: InfectGain += gain; break;
		case Refer.AbnormalState.Stickiness: StickinessGain += gain; break;
		case Refer.AbnormalState.SuperiorSleep: SuperiorSleepGain += gain; break;
		case Refer.AbnormalState.SuperiorFlame: SuperiorFlameGain += gain; break;
		case Refer.AbnormalState.LockOn: LockOnGain += gain; break;
		case Refer.AbnormalState.Dominant: DominantGain += gain; break;
		case Refer.AbnormalState.DebuffAtkDown: DebuffAtkDownGain += gain; break;
		case Refer.AbnormalState.DebuffDefDown: DebuffDefDownGain += gain; break;
		case Refer.AbnormalState.DebuffAllElementDown: DebuffAllElementDownGain += gain; break;
		case Refer.AbnormalState.DebuffSprDown: DebuffSprDownGain += gain; break;
		case Refer.AbnormalState.DebuffAllStatusDown: DebuffAllStatusDownGain += gain; break;
		case Refer.AbnormalState.DebuffParamDown: DebuffParamDownGain += gain; break;
		case Refer.AbnormalState.DebuffHealEnhanceBlock: DebuffHealEnhanceBlockGain += gain; break;
		case Refer.AbnormalState.DebuffWeakBlockDown: DebuffWeakBlockDownGain += gain; break;
		}
	}
}
