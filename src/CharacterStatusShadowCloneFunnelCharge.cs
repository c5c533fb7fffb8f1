using UnityEngine;

/// <summary>
/// Shadow clone funnels made by a charge: the last digit of num1 is how many (0 means 5), and the
/// rows after this hit give each clone its bullet (num0). The tens of num1 pick the sound played
/// as they appear.
/// </summary>
public class CharacterStatusShadowCloneFunnelCharge : CharacterStatusShadowCloneFunnel
{
	protected override Refer.Status FunnelStatus { get { return Refer.Status.ShadowCloneFunnelCharge; } }

	/// <summary>
	/// The sound of the funnels appearing, from the tens of num1; null when there is none.
	/// </summary>
	public static string GetCreateFunnelSeIdFromHitData(int num1)
	{
		return GetSeName(num1 / 10);
	}

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit);
		string seName = GetCreateFunnelSeIdFromHitData(hit.num1);
		if (!string.IsNullOrEmpty(seName))
		{
			Singleton<SoundManager>.I.PlaySplitSE(seName);
		}
	}

	protected override int GetFunnelCount(AttackTable.HitData hit)
	{
		int count = hit.num1 % 10;
		return count > 0 ? count : 5;
	}

	protected override int GetFunnelBulletId(AttackTable.HitData hit, int index)
	{
		if (AttackTable.Datas.ContainsKey(hit.attackId))
		{
			var hits = AttackTable.Datas[hit.attackId].hitDatas;
			int order = hit.orderId + index + 1;
			if (order < hits.Count)
			{
				return hits[order].num0;
			}
		}
		return 0;
	}
}
