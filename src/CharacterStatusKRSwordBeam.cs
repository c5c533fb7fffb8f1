/*
 * A sword-beam buff that keeps hit rows from the attack named by num0. The first row is the beam
 * hit, and the rest are copied in order for the special action skill. The base is set up with num2
 * as its hit data id, or with a fixed default when num2 is not positive.
 */
using System.Collections.Generic;

public class CharacterStatusKRSwordBeam : CharacterStatus
{
	protected AttackTable.HitData m_hitForBeam;
	protected AttackTable.HitData[] m_hitForSpecialActionSkill;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		// default value;
		int use_hit_data_id = 900070;

		// 값이 있다면 입력.
		if (0 < hit.num2)
			use_hit_data_id = hit.num2;

		// The three-argument Setup from CharacterStatus is used, and statusId is overwritten to 61
		// afterwards.
		base.Setup(owner, hit, use_hit_data_id);

		statusId = 61;

		m_hitForBeam	= AttackTable.Datas[hit.num0].hitDatas[0];
		List<AttackTable.HitData> HitDatas = AttackTable.Datas[hit.num0].hitDatas;
		// The array is one shorter than the row list, so 4 rows give row 0 as the beam and an
		// array of 3 holding rows 1 to 3.
		m_hitForSpecialActionSkill = new AttackTable.HitData[HitDatas.Count - 1];

		// 특수 필살기에서 사용하는 AttackTable
		for(int i = 1; i < HitDatas.Count; i++)
		{
			m_hitForSpecialActionSkill[i - 1] = HitDatas[i];
		}
	}
	public AttackTable.HitData  hitForBeam { get { return m_hitForBeam;}}

	public AttackTable.HitData[] hitForSpecialActionSkill { get { return m_hitForSpecialActionSkill; } }

	public override bool IsBad()
	{
		return false;
	}

	protected override float GetEffectTime()
	{
		float timer = base.GetEffectTime();
		// The base duration is stretched or shortened by the owner's buff time rule.
		return owner.GetBuffTime(timer);
	}
}
