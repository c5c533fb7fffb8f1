using System;

/// <summary>
/// A status hit on a character: the attack and its hit order name the hit data, with the skill,
/// the attacker's object id and whether the hit did no damage.
/// </summary>
[Serializable]
public class Coop_Model_Status : Coop_Model_Base
{
	public int aid;
	public int hid;
	public int sid = -1;
	public int atk = -1;
	public bool iid;

	public Coop_Model_Status()
	{
		packet_type = PACKET_TYPE.STATUS;
	}

	/// <summary>
	/// Rebuilds the status data; the gains come from the hit data when the attack and order are
	/// known, otherwise only the ids are set.
	/// </summary>
	public StatusData ConvertToStatusData()
	{
		StageObject attacker = Singleton<StageManager>.I.GetStageObject(atk);
		if (AttackTable.Datas.ContainsKey(aid))
		{
			var hitDatas = AttackTable.Datas[aid].hitDatas;
			if (hitDatas != null && hid >= 0 && hid < hitDatas.Count)
			{
				return new StatusData(attacker, hitDatas[hid], sid, iid);
			}
		}

		var data = new StatusData();
		data.Attacker = attacker;
		data.AttackId = aid;
		data.HitId = hid;
		data.SkillId = sid;
		data.IsIgnoreDamage = iid;
		return data;
	}
}
