/*
 * A player buff that registers an attackSprUp value in the player's BuffParams on setup and
 * removes it in PreDestroy. The value is hit.Num0 raised by the owner's BuffBoostRate. Duration
 * passes through owner.GetBuffTime, and hit.type > 0 makes the buff cancelable.
 */
using UnityEngine;

public class CharacterStatusSprUp : CharacterStatus
{
    bool cancelFlag;

	BuffParamData.Param param = new BuffParamData.Param ();

	public override void Setup(Character owner, AttackTable.HitData hit) {
		base.Setup(owner, hit, hit.num2);
		this.statusId = (int)Refer.Status.SprUp;

        cancelFlag = (hit.type > 0);

		UpdateParameter ();
	}

    public int GetValue()
    {
		// Num0 20 with BuffBoostRate 0.5 gives 30 after Util.Ftoi.
		return Util.Ftoi(hit.Num0 * (1.0f + owner.BuffBoostRate));
    }

	public override bool IsBad()
	{
		return false;
	}

	protected override float GetEffectTime()
	{
		float effectTime = base.GetEffectTime();
		return owner.GetBuffTime(effectTime);
	}

    public override bool IsCancel()
    {
        return cancelFlag;
    }

    public override void PreDestroy()
    {
        if (owner != null)
        {
			var p = owner as Player;
			if (p != null) {
				p.BuffParams.RemoveParam(this.statusId);
			}
        }

        base.PreDestroy();
    }

	void UpdateParameter()
	{
		if (owner != null)
		{
			var p = owner as Player;
			if (p != null) {
                //既に登録済みなら以前の分を削除する
                if (this.param.attackSprUp > 0)
                {
					p.BuffParams.RemoveParam(this.statusId);
				}
				// The removal check reads the previous value, so the first call (still 0)
				// registers without removing, and later calls leave a single entry per statusId.
				param.attackSprUp = GetValue();
				p.BuffParams.RegisterParam(this.statusId, param);
			}
		}
	}
}
