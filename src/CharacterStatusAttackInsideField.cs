/*
 * Puts a damaging field around the owner as a status and ties the field to the status's lifetime.
 * Setup removes any earlier field, runs the base setup, then builds a field object from effect
 * num0, or an empty object when there is no effect. It hands that object to the field component
 * along with burst effect num0+1. Subclasses can swap the component through AddField and the
 * status id through FieldStatus; warp notifications are passed to the field, and OnDestroy bursts
 * it away.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Field attack: sets a field effect (num0) on the owner that hurts the opponents inside it every
/// interval (ShadowCloneAttackInsideField); num0+1 is the burst on each opponent hit.
/// </summary>
public class CharacterStatusAttackInsideField : CharacterStatus
{
	protected ShadowCloneAttackInsideField field;

	public static void GetSeNameList(QuestGenerateModel.Attack.HitInfo hitInfo, List<string> o_seNameList)
	{
		// Adds the status's sound to the caller's list; nothing is added when there is none.
		string seName = GetSeName(hitInfo.statGain);
		if (!string.IsNullOrEmpty(seName))
		{
			o_seNameList.Add(seName);
		}
	}

	public void SetSkillId(int skillId)
	{
		this.skillId = skillId;
	}

	protected virtual Refer.Status FieldStatus { get { return Refer.Status.AttackInsideField; } }

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		// The skill id set through SetSkillId is captured first and handed to the base Setup.
		int id = skillId;
		// An earlier field from a repeated Setup is burst away first, so each status holds at most
		// one field.
		DestroyField();
		base.Setup(owner, hit, -1, id);
		statusId = (int)FieldStatus;

		EffectController effect = null;
		if (hit.num0 > 0 && Singleton<EffectManager>.IsValid())
		{
			effect = Singleton<EffectManager>.I.Create(hit.num0, owner.transform);
		}
		GameObject fieldObject = effect != null ? effect.gameObject : new GameObject("AttackField");
		// Without an effect, the empty object is parented to the owner at its origin; an effect
		// object is left where EffectManager put it.
		if (effect == null)
		{
			fieldObject.transform.parent = owner.transform;
			fieldObject.transform.localPosition = Vector3.zero;
		}
		field = AddField(fieldObject);
		// Any num1 above 0 is passed as true.
		field.Setup(0, owner, effect, hit.num0 + 1, hit, hit.num1 > 0, skillId);

		string seName = GetSeName(hit.statGain);
		if (!string.IsNullOrEmpty(seName))
		{
			Singleton<SoundManager>.I.PlaySplitSE(seName);
		}
	}

	protected virtual ShadowCloneAttackInsideField AddField(GameObject fieldObject)
	{
		return fieldObject.AddComponent<ShadowCloneAttackInsideField>();
	}

	void DestroyField()
	{
		if (field != null)
		{
			field.OnBurstDestory();
			// Nulling the field means a later OnDestroy after a reset will not burst it twice.
			field = null;
		}
	}

	public override void OnCompleteWarpEffect()
	{
		if (field != null)
		{
			field.OnCompleteWarpEffect();
		}
	}

	public override void OnStartCannonWarp()
	{
		if (field != null)
		{
			field.OnStartCannonWarp();
		}
	}

	public override void OnCompleteCannonWarp()
	{
		if (field != null)
		{
			field.OnCompleteCannonWarp();
		}
	}

	protected override void OnDestroy()
	{
		DestroyField();
		base.OnDestroy();
	}

	public override bool IsBad()
	{
		return false;
	}
}
