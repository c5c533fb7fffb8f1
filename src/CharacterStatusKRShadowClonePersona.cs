/*
 * A buff status that adds a KRShadowClonePersona component to the owner's game object and forwards
 * its own events to it. Setup reads the funnel effect id and the duration from the hit data and
 * creates the persona on the first call only. UpdateTimer counts down with 3D delta time. At zero
 * it plays the persona's finish effect and destroys this status, and OnDestroy then removes the
 * persona. Coop packets passed to ReservePacket either remove the clone or replay recorded attack
 * and effect history on it.
 */
using UnityEngine;

public class CharacterStatusKRShadowClonePersona : CharacterStatus
{
	private int funnelEffectId;

	private int finishEffectId;

	private float effectTime;

	private KRShadowClonePersona persona;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		funnelEffectId = hit.num0;
		// The finish effect id is the next id after the funnel id, so num0 = 100 gives 101.
		finishEffectId = funnelEffectId + 1;
		effectTime = hit.Num1;
		// The base is set up with id 0, and statusId is assigned only after it, so 86 is the value
		// that remains.
		base.Setup(owner, hit, 0);
		statusId = 86;
		// The null check means a repeated Setup reuses the existing clone instead of adding a
		// second component.
		if (persona == null)
		{
			persona = owner.gameObject.AddComponent<KRShadowClonePersona>();
			persona.Setup(0, owner, funnelEffectId, finishEffectId, hit);
		}
	}

	public override void OnCompleteWarpEffect()
	{
		base.OnCompleteWarpEffect();
		if (persona != null)
		{
			persona.OnCompleteWarpEffect();
		}
	}

	protected override float GetDefaultTime()
	{
		return effectTime;
	}

	protected override float GetEffectTime()
	{
		float defaultTime = GetDefaultTime();
		// The raw duration from num1 is scaled through the owner's buff time rule.
		return owner.GetBuffTime(defaultTime);
	}

	public override bool OnActionSkillFinish(ActionSkillTable.Data skill)
	{
		base.OnActionSkillFinish(skill);
		// A Crush packet sets persona to null while this status may still receive skill-finish calls.
		if (persona != null)
		{
			persona.PlayIdleAnimation();
		}
		return true;
	}

	protected override void Update()
	{
		base.Update();
	}

	protected override void UpdateTimer()
	{
		// This replaces the base countdown entirely, because base.UpdateTimer is not called.
		timer -= Singleton<TimeManager>.I.DeltaTime3D;
		if (timer <= 0f)
		{
			if (persona != null)
			{
				persona.PlayFinishEffect();
			}
			Object.Destroy(this);
		}
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Passing 0 gets past the negative-id guard, so destroying the status always removes the
		// clone as well.
		DestroyShadowClone(0);
	}

	public override bool IsBad()
	{
		return false;
	}

	public void ReservePacket(Coop_Model_KRShadowClonePersonaCrush model)
	{
		switch (model.type)
		{
			case Coop_Model_KRShadowClonePersonaCrush.Type.Crush:
				DestroyShadowClone(model.bodyId);
				break;
			case Coop_Model_KRShadowClonePersonaCrush.Type.Attack:
				if (persona != null)
				{
					persona.PlayAttackHistoryData(new KRShadowClonePersona.AttackHistoryData(model));
				}
				break;
			case Coop_Model_KRShadowClonePersonaCrush.Type.Effect:
				if (persona != null)
				{
					persona.PlayEffectHistoryData(new KRShadowClonePersona.EffectHistoryData(model));
				}
				break;
		}
	}

	private void DestroyShadowClone(int id)
	{
		// Negative body ids are ignored. Any id of 0 or above destroys the single persona, because
		// the id is not used beyond this check.
		if (id < 0)
		{
			return;
		}
		Object.Destroy(persona);
		persona = null;
	}

	public void AddAttackHistoryData(KRShadowClonePersona.AttackHistoryData data)
	{
		if (persona != null && data != null)
		{
			persona.AddAttackHistoryData(data);
		}
	}
	public void AddEffectHistoryData(KRShadowClonePersona.EffectHistoryData data)
	{
		if (persona != null && data != null)
		{
			persona.AddEffectHistoryData(data);
		}
	}
}
