/// <summary>
/// Setup uses hit.value as the effect id and sets statusId to 166. For players, atkUpRate is
/// ConsumedHP(Num0) times Num2 percent times 0.01, so 500 consumed HP with Num2 10 gives 0.5.
/// GetRate adds BuffBoostRate and caps the result at statVal1 percent when statVal1 is positive.
/// UpdateParameter registers the rate in BuffParams under statusId, replacing any earlier entry,
/// and OnDestroy removes it before the base cleanup.
/// </summary>
public class CharacterStatusAtkUpDependOnConsumeHp : CharacterStatus
{
	private float atkUpRate;

	private BuffParamData.Param param = new BuffParamData.Param();

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		Setup(owner, hit, hit.value);
		statusId = 166;
		Player player = owner as Player;
		if (player != null)
		{
			int consumedHp = player.ConsumedHP(hit.Num0);
			atkUpRate = (float)consumedHp * ((float)hit.Num2 * 0.01f) * 0.01f;
		}
		UpdateParameter();
	}

	public override bool IsBad()
	{
		return false;
	}

	public override float GetRate()
	{
		float rate = atkUpRate;
		if (owner != null)
		{
			rate += (float)owner.BuffBoostRate;
		}
		if (hit.statVal1 > 0)
		{
			float rateCap = (float)hit.statVal1 * 0.01f;
			if (rate > rateCap)
			{
				rate = rateCap;
			}
		}
		return rate;
	}

	protected override float GetEffectTime()
	{
		return owner.GetBuffTime(base.GetEffectTime());
	}

	private void UpdateParameter()
	{
		if (!(owner == null))
		{
			Player player = owner as Player;
			if (!(player == null))
			{
				if (param.atkUpRate > 0f)
				{
					player.BuffParams.RemoveParam(statusId);
				}
				param.atkUpRate = GetRate();
				player.BuffParams.RegisterParam(statusId, param);
			}
		}
	}

	protected override void OnDestroy()
	{
		if (!(owner == null))
		{
			Player player = owner as Player;
			if (!(player == null))
			{
				player.BuffParams.RemoveParam(statusId);
			}
		}
		base.OnDestroy();
	}
}
