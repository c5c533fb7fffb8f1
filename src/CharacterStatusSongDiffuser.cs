using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 歌の拡散: the owner sings (effect num0); every num1 milliseconds (2 s by default) each friend
/// within num2 hundredths (5 by default) is healed by statVal1 percent of its max HP; num0+1 plays
/// on each friend healed.
/// </summary>
public class CharacterStatusSongDiffuser : CharacterStatusTriggerEffect
{
	float intervalTimer;

	/// <summary>
	/// The song's effects; defaultId (when positive) is used when the hit names none.
	/// </summary>
	public static void GetEffectIds(List<int> set, QuestGenerateModel.Attack.HitInfo hitInfo, int defaultId)
	{
		int id = hitInfo.num0 > 0 ? hitInfo.num0 : defaultId;
		if (0 < id)
		{
			set.Add(id);
			set.Add(id + 1);
		}
	}

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, hit.num0 > 0 ? hit.num0 : -1);
		statusId = (int)Refer.Status.SongDiffuser;
		intervalTimer = 0f;
	}

	protected override void OnAlwaysEffect()
	{
		if (!owner.IsOriginal && !owner.IsStandalone)
		{
			return;
		}
		float interval = hit.num1 > 0 ? hit.num1 * 0.001f : 2f;
		intervalTimer += owner.DeltaTime3D;
		if (intervalTimer < interval)
		{
			return;
		}
		intervalTimer = 0f;
		float range = hit.num2 > 0 ? hit.num2 * 0.01f : 5f;
		foreach (Character chara in Singleton<CharacterManager>.I.GetValidCharas())
		{
			if (chara == null || chara.IsDead() || chara.TeamID != owner.TeamID)
			{
				continue;
			}
			Vector3 diff = chara.myTransform.position - owner.myTransform.position;
			diff.y = 0f;
			if (diff.magnitude > range)
			{
				continue;
			}
			int value = Mathf.Max(1, Util.Ftoi(chara.MaxHp * hit.statVal1 * 0.01f));
			chara.Heal(new HealData(value, true, owner, Refer.AttackTarget.Myself));
			PlayTriggerEffect(chara.statusTransform);
		}
	}
}
