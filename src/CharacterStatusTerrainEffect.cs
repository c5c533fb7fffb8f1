using UnityEngine;

/// <summary>
/// 地形効果: turns the stage into the terrain of the hit (an element raised, another cut, see
/// TerrainEffectData) for as long as it lasts. A terrain of higher priority replaces the current
/// one; the terrain ends with the status of the character that made it.
/// </summary>
public class CharacterStatusTerrainEffect : CharacterStatus
{
	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, -1);
		statusId = (int)Refer.Status.TerrainEffect;
		SetTerrainEffect(owner, hit, hit.statGain);
	}

	public void SetTerrainEffect(Character chara, AttackTable.HitData hit, int priorityId)
	{
		this.hit = hit;
		ResetTimer();
		TerrainEffectData data = Singleton<InGameManager>.I.terrainEffectData;
		if (data.IsActive && data.PriorityId > priorityId)
		{
			return;
		}
		data.PriorityId = priorityId;
		data.SetTerrainEffectData(chara, hit);
	}

	protected override void OnDestroy()
	{
		if (Singleton<InGameManager>.IsValid())
		{
			TerrainEffectData data = Singleton<InGameManager>.I.terrainEffectData;
			data.EndStatus(owner);
			if (!data.IsActive)
			{
				data.PriorityId = 0;
			}
		}
		base.OnDestroy();
	}

	public override bool IsBad()
	{
		return false;
	}
}
