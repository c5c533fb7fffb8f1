using UnityEngine;

/// <summary>
/// Party regen. The party form (IsAll) is ticked by the stage through UpdatePartyRegen and heals
/// through Character.RegenHeal; the simple form heals only its owner every interval.
/// </summary>
public class CharacterStatusPartyRegen : CharacterStatusSpaceTimeEffectBase
{
	const int PARTY_REGEN_EFFECT_ID = 510;

	HealData healData;
	float m_spaceTimer;
	[SerializeField] bool allFlag = false;
	[SerializeField] float intervalTime = 0f;
	[SerializeField] float restTime = 0f;

	public bool IsAll
	{
		get { return allFlag; }
	}

	public void Setup(Character owner, HealData healData, AttackTable.HitData hit, bool partyFlag = false)
	{
		DefaultSetup(owner, healData, hit);

		allFlag = true;
		if (partyFlag)
		{
			InGameManager.I.SetupPartyRegenHeal(healData, GetEffectTime(), GetSpaceTime());
			SetReservePlayer();
		}
	}

	public void SimpleSetup(Character owner, HealData healData, AttackTable.HitData hit)
	{
		healData.TargetType = Refer.AttackTarget.Myself;
		healData.Healer = owner;

		DefaultSetup(owner, healData, hit);

		allFlag = false;
		intervalTime = GetSpaceTime();
		restTime = intervalTime;
	}

	void DefaultSetup(Character owner, HealData healData, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, PARTY_REGEN_EFFECT_ID);
		statusId = (int)Refer.Status.PartyRegen;
		this.healData = healData;
	}

	protected override void Update()
	{
		// Ticked by the stage (UpdatePartyRegen) so it also runs for characters off screen.
	}

	public void UpdatePartyRegen()
	{
		if (StageManager.IsValid() && StageManager.I.StateContext.CurrentState as StageManagerStatePlaying == null)
		{
			return;
		}

		SimpleUpdate();

		if (allFlag)
		{
			m_spaceTimer += TimeManager.I.DeltaTime3D;
			if (m_spaceTimer >= GetSpaceTime())
			{
				m_spaceTimer = 0f;
				OnSlipAction();
			}
		}

		OnAlwaysEffect();
		UpdateTimer();
	}

	/// <summary>
	/// The simple form heals once for every interval the frame covered.
	/// </summary>
	void SimpleUpdate()
	{
		if (allFlag || intervalTime <= 0f)
		{
			return;
		}
		restTime -= TimeManager.I.DeltaTime3D;
		while (restTime <= 0f)
		{
			owner.Heal(healData);
			restTime += intervalTime;
		}
	}

	public override void MultiStatusUpdate()
	{
		UpdatePartyRegen();
	}

	protected override void OnSlipAction()
	{
		if (owner.IsDead())
		{
			return;
		}
		if (CoopManager.IsValid() && CoopManager.I.IsCoop && (owner.IsPuppet || owner.IsMirror))
		{
			return;
		}
		owner.RegenHeal(healData);
	}

	protected override float GetSpaceTime()
	{
		if (hit != null && hit.Num0 > 0f)
		{
			return hit.Num0;
		}
		return base.GetSpaceTime();
	}

	protected override void PlayEffect(int id)
	{
		PlayEffectGround(id);
	}

	protected override bool IsDamagedState()
	{
		return true;
	}

	public override bool IsBad()
	{
		return false;
	}

	protected override CharacterStatus SetupReserveStatus(Character character)
	{
		return character.SetupPartyRegen(healData, hit, false);
	}
}
