using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// カウンターの衣: whoever hits the owner is struck back at once with the attack row after this
/// hit; effect num0 on the owner, num0+1 on each counter.
/// </summary>
public class CharacterStatusCounterVeil : CharacterStatus
{
	public static void GetEffectIds(QuestGenerateModel.Attack.HitInfo hitInfo, List<int> set)
	{
		if (0 < hitInfo.num0)
		{
			set.Add(hitInfo.num0);
			set.Add(hitInfo.num0 + 1);
		}
	}

	public static void GetSeNameList(QuestGenerateModel.Attack.HitInfo hitInfo, List<string> o_seNameList)
	{
		string seName = GetSeName(hitInfo.statGain);
		if (!string.IsNullOrEmpty(seName))
		{
			o_seNameList.Add(seName);
		}
	}

	protected virtual Refer.Status VeilStatus { get { return Refer.Status.CounterVeil; } }

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, hit.num0 > 0 ? hit.num0 : -1);
		statusId = (int)VeilStatus;
	}

	public override int OnDamage(DamageData damageData)
	{
		if (damageData == null || damageData.IsSlipDamage)
		{
			return 0;
		}
		Character attacker = damageData.Attacker as Character;
		if (attacker != null)
		{
			Counter(new List<Character> { attacker });
		}
		return 0;
	}

	/// <summary>
	/// Strikes each live opponent given with the counter row.
	/// </summary>
	protected void Counter(List<Character> targets)
	{
		if (!owner.IsOriginal && !owner.IsStandalone)
		{
			return;
		}
		if (!AttackTable.Datas.ContainsKey(hit.attackId))
		{
			return;
		}
		AttackTable.Data data = AttackTable.Datas[hit.attackId];
		int order = hit.orderId + 1 < data.hitDatas.Count ? hit.orderId + 1 : hit.orderId;
		bool any = false;
		foreach (Character target in targets)
		{
			if (target == null || target.IsDead() || target.TeamID == owner.TeamID)
			{
				continue;
			}
			AttackCollision ac = AttackCollision.CreateAttackBoxCollision(owner, owner.gameObject, data, order, Vector3.zero, Vector3.zero, string.Empty, 0.1f);
			if (ac == null)
			{
				continue;
			}
			ac.isForcedCutSpAdd = true;
			target.BeHurt(target.GetWeakPointTransform(null).gameObject, ac);
			if (hit.num0 > 0 && Singleton<EffectManager>.IsValid())
			{
				Singleton<EffectManager>.I.Create(hit.num0 + 1, target.statusTransform);
			}
			any = true;
		}
		if (any)
		{
			string seName = GetSeName(hit.statGain);
			if (!string.IsNullOrEmpty(seName))
			{
				Singleton<SoundManager>.I.PlaySplitSE(seName);
			}
		}
	}

	public override bool IsBad()
	{
		return false;
	}
}
