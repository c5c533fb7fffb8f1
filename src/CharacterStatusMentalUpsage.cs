using UnityEngine;

/// <summary>
/// メンタルアップ: a combo reward that raises attack by statVal1 percent per level. Gloves level it
/// up with further combos, up to MAX_LEVEL; each setup also refreshes the time.
/// </summary>
public class CharacterStatusMentalUpsage : CharacterStatusPlayerBuff
{
	public const int MAX_LEVEL = 5;
	const int MENTAL_UPSAGE_EFFECT_ID = 1510;

	public int buffLevel = -1;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		// The first setup gives level 0; later ones raise the level.
		if (buffLevel < MAX_LEVEL - 1)
		{
			buffLevel++;
		}
		base.Setup(owner, hit, MENTAL_UPSAGE_EFFECT_ID + buffLevel);
		statusId = (int)Refer.Status.MentalUpsage;

		BuffParamData.Param p = new BuffParamData.Param();
		p.atkUpRate = hit.statVal1 * 0.01f * (buffLevel + 1);
		SetPlayerBuffParam(p);
	}

	public bool CanLevelUp()
	{
		return buffLevel < MAX_LEVEL - 1;
	}
}
