using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 召喚モンスター: a monster called by a character (its SummonsOwner) to fight at its side. It
/// appears beside the owner, warps to its target to act, and returns behind the owner when it is
/// done; while it is out the owner's summon parts are hidden.
/// </summary>
public class SummonsMonster : Monster
{
	const float RETURN_DISTANCE = 1.5f;
	const float WARP_DISTANCE = 2f;

	/// <summary>
	/// Aura effect used instead of the kind's own when positive.
	/// </summary>
	public int changeAuraEffectId;

	/// <summary>
	/// While set, an animation given from outside plays and idle motions are held back.
	/// </summary>
	protected bool isPlayAnimationForce;

	/// <summary>
	/// Bones that carry a round shadow.
	/// </summary>
	protected List<Transform> shadows = new List<Transform>();

	/// <summary>
	/// Skill number of the summon's warp action; -1 when it has none.
	/// </summary>
	protected virtual int WarpActionSkillNo
	{
		get { return -1; }
	}

	/// <summary>
	/// How many skills the summon has to choose from.
	/// </summary>
	[SerializeField] protected int skillCount = 1;

	/// <summary>
	/// The skill the summon chose to use next (ThinkingSkillNo); -1 for none.
	/// </summary>
	protected int nextSkillNo = -1;

	protected bool isAppeared;

	/// <summary>
	/// The extra effect an extended summon (statVal1 of 1000 or more) shows as it appears: num2.
	/// </summary>
	public static int GetExtendSummonMonsterEffect(QuestGenerateModel.Attack.HitInfo hitInfo)
	{
		if (hitInfo.statVal1 >= 1000 && hitInfo.num2 > 0)
		{
			return hitInfo.num2;
		}
		return -1;
	}

	/// <summary>
	/// Collects the bones of the given names under root as shadow bones.
	/// </summary>
	protected static void SearchShadows(string[] names, Transform root, ref List<Transform> shadows)
	{
		if (shadows == null)
		{
			shadows = new List<Transform>();
		}
		foreach (string name in names)
		{
			Transform bone = StageObject.FindTransformInChildren(root, name);
			if (bone != null && !shadows.Contains(bone))
			{
				shadows.Add(bone);
			}
		}
	}

	protected virtual void SetupShadow()
	{
		SetupShadow(1f, false, false);
	}

	/// <summary>
	/// Whether the skill number is one the summon never chooses by itself.
	/// </summary>
	protected virtual bool IgnoreSkillNo(int skillNo)
	{
		return false;
	}

	/// <summary>
	/// Chooses the next skill at random among those it may choose.
	/// </summary>
	protected void ThinkingSkillNo()
	{
		List<int> candidates = new List<int>();
		for (int i = 0; i < skillCount; i++)
		{
			if (!IgnoreSkillNo(i))
			{
				candidates.Add(i);
			}
		}
		nextSkillNo = candidates.Count > 0 ? candidates[Random.Range(0, candidates.Count)] : -1;
	}

	/// <summary>
	/// Shows or hides the parts of the owner that stand for the summon while it is away.
	/// </summary>
	protected void SummonsOwnerPartsSetActive(bool active)
	{
		if (SummonsOwner == null)
		{
			return;
		}
		Transform parts = StageObject.FindTransformInChildren(SummonsOwner.myTransform, "SummonsParts");
		if (parts != null)
		{
			parts.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// Appears beside the owner.
	/// </summary>
	public virtual void AppearAction()
	{
		if (SummonsOwner != null)
		{
			Transform owner = SummonsOwner.myTransform;
			myTransform.position = owner.position + owner.right * RETURN_DISTANCE;
			myTransform.rotation = owner.rotation;
		}
		isAppeared = true;
	}

	/// <summary>
	/// Goes back behind the owner.
	/// </summary>
	public virtual void ReturningAction()
	{
		if (SummonsOwner != null)
		{
			Transform owner = SummonsOwner.myTransform;
			myTransform.position = owner.position - owner.forward * RETURN_DISTANCE;
			myTransform.rotation = owner.rotation;
		}
		OnReturningActionEnd();
	}

	/// <summary>
	/// Arrives next to its target after a warp.
	/// </summary>
	protected virtual void OnWarpEnd()
	{
		if (TargetObject == null)
		{
			return;
		}
		Vector3 target = TargetObject.myTransform.position;
		Vector3 away = myTransform.position - target;
		away.y = 0f;
		if (away.sqrMagnitude <= 0f)
		{
			away = -TargetObject.myTransform.forward;
		}
		myTransform.position = target + away.normalized * WARP_DISTANCE;
		myTransform.rotation = Util.LookRotation(target - myTransform.position);
	}

	protected virtual void OnReturningActionEnd()
	{
		isAppeared = false;
	}

	public virtual void StartWarp()
	{
	}

	public virtual void CompleteWarp()
	{
		OnWarpEnd();
	}

	/// <summary>
	/// Called when the owner's attack hits; a summon that shares its owner's hits takes them here.
	/// </summary>
	public virtual void OnOwnerHitDamage(DamageData damageData)
	{
	}
}
