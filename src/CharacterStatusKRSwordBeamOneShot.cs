/*
 * A one-shot sword-beam status with a fixed hit data id and statusId 85. It rebuilds the same beam
 * and special-skill split itself, and exposes an isShooted flag for callers to read and set.
 */
using System.Collections.Generic;

public class CharacterStatusKRSwordBeamOneShot : CharacterStatusKRSwordBeam
{
	private bool m_isShooted;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		// default value;
		int use_hit_data_id = 900209;

		// This calls the inherited three-argument Setup, not the sword-beam override, so num2 is
		// ignored and the split below is repeated here.
		base.Setup(owner, hit, use_hit_data_id);

		statusId = 85;

		m_hitForBeam	= AttackTable.Datas[hit.num0].hitDatas[0];
		List<AttackTable.HitData> HitDatas = AttackTable.Datas[hit.num0].hitDatas;
		m_hitForSpecialActionSkill = new AttackTable.HitData[HitDatas.Count - 1];

		// 특수 필살기에서 사용하는 AttackTable
		for(int i = 1; i < HitDatas.Count; i++)
		{
			m_hitForSpecialActionSkill[i - 1] = HitDatas[i];
		}
	}
	
	public bool isShooted
	{
		get { return m_isShooted; }
		set { m_isShooted = value; }
	}
}
