using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A buff status that shows effect num0 on its owner while it lasts and, each time it triggers,
/// plays effect num0+1 and the sound of its statGain. It is never a bad status.
/// </summary>
public abstract class CharacterStatusTriggerEffect : CharacterStatus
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

	/// <summary>
	/// Plays the trigger effect (num0+1) under the given transform, when the hit names one.
	/// </summary>
	protected void PlayTriggerEffect(Transform parent)
	{
		if (hit.num0 > 0 && Singleton<EffectManager>.IsValid())
		{
			Singleton<EffectManager>.I.Create(hit.num0 + 1, parent);
		}
	}

	/// <summary>
	/// Plays the sound of the hit's statGain, when it names one.
	/// </summary>
	protected void PlayTriggerSe()
	{
		string seName = GetSeName(hit.statGain);
		if (!string.IsNullOrEmpty(seName))
		{
			Singleton<SoundManager>.I.PlaySplitSE(seName);
		}
	}

	public override bool IsBad()
	{
		return false;
	}
}
