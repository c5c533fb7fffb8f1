using UnityEngine;

/// <summary>
/// A barrier that takes the owner's damage into itself: it keeps (100 - statVal1)% of every hit
/// and counts the damage it took; when that reaches num0 (or statVal2 percent of the owner's max
/// HP) it breaks. Its break and time-up effects come from num2 and faint
/// (QuestGenerateModel.Attack.GetDefenceChangeDamageBarrierEffectId). Other players' games add the
/// damage through AddDamage.
/// </summary>
public class CharacterStatusDefenceChangeDamageBarrier : CharacterStatusDamageBarrierBase
{
	int damageLimit;
	int damageTotal;
	int breakEffectId = -1;
	int timeupEffectId = -1;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit);
		statusId = (int)Refer.Status.DefenceChangeDamageBarrier;
		EffectID = Refer.Status.DefenceChangeDamageBarrier;
		QuestGenerateModel.Attack.GetDefenceChangeDamageBarrierEffectId(hit.num2, hit.faint, ref breakEffectId, ref timeupEffectId);
		damageLimit = hit.num0 > 0 ? hit.num0 : Util.Ftoi(owner.MaxHp * hit.statVal2 * 0.01f);
		damageTotal = 0;
		// The hit count of the base does not apply; the damage limit does.
		hitCountMax = 0;
	}

	public override int OnDamage(DamageData damage)
	{
		if (damage == null || damage.IsSlipDamage)
		{
			return (int)DamageState.None;
		}
		AddDamage(damage.DamageValue + damage.ElementDamageValue, true);
		return (int)DamageState.DamageCut;
	}

	/// <summary>
	/// Counts damage taken by the barrier; isSend passes it on to the other players.
	/// </summary>
	public void AddDamage(int damage, bool isSend)
	{
		damageTotal += damage;
		if (isSend && CoopManager.IsSynchronize && (owner.IsOriginal || owner.IsStandalone))
		{
			Coop_Model_DefenceChangeBarrierDamage model = new Coop_Model_DefenceChangeBarrierDamage();
			model.DAMAGE = damage;
			model.dest_object_id = Singleton<StageManager>.I.GetStageObjectId(owner);
			Singleton<CoopManager>.I.SendInGameEventPacketBroadcast(model);
		}
		if (damageLimit > 0 && damageTotal >= damageLimit)
		{
			PlayEndEffect(breakEffectId);
			End();
		}
	}

	public override bool OnTimeupStatus()
	{
		PlayEndEffect(timeupEffectId);
		return base.OnTimeupStatus();
	}

	void PlayEndEffect(int id)
	{
		if (id > 0 && Singleton<EffectManager>.IsValid())
		{
			Singleton<EffectManager>.I.Create(id, owner.statusTransform);
		}
	}
}
