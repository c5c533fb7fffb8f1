/*
 * Shared logic for barrier buffs; subclasses supply the effect id, the status id and how a copy is
 * given to another character. Setup uses hit.num2 as the effect when it is positive and Num0 as a
 * hit count. With partyFlag it reserves copies for other players. OnBarriered counts down per
 * blocked hit and ends the status at zero. A count of 0 leaves only the timer to end it.
 */
using UnityEngine;

public abstract class CharacterStatusStatusBarrierBase : CharacterStatus
{
    protected abstract int EffectId
    {
        get;
    }

    protected abstract Refer.Status StatusId
    {
        get;
    }

    protected abstract void SetupMethod(Character character);

    int hitCount;
    public void Setup(Character owner, AttackTable.HitData hit, bool partyFlag)
    {
		// A null owner returns before base setup, so the status is left unset.
		if (null == owner) {
			return;
		}

        //エフェクト
        int effectId = this.EffectId;
        if (0 < hit.num2)
        {
            effectId = hit.num2;
        }

        base.Setup(owner, hit, effectId);
        this.statusId = (int)this.StatusId;

        //回数を数える．
        int count = (int)this.hit.Num0;
        if (0 < count)
        {
            this.hitCount = count;
        }

        //仲間呼び出しの場合
        if (partyFlag)
        {
			SetReservePlayer();
        }
    }

    public void OnBarriered()
    {
        if (0 < this.hitCount)
        {
            --this.hitCount;
            // With Num0 = 3, the third call ends the status.
            if (0 >= this.hitCount)
            {
                End();
            }
        }
    }

    protected override float GetEffectTime()
    {
        float effectTime = base.GetEffectTime();
        // The base time goes through the owner's buff-time adjustment.
        return owner.GetBuffTime(effectTime);
    }

    public override bool IsBad()
    {
        return false;
    }

    //仲間呼び出しに関わるもの
    protected override CharacterStatus SetupReserveStatus(Character character)
    {
        // Used for reserved party copies; without partyFlag, a copy does not reserve again.
        return character.SetupStatusBarrier(hit, false);
    }

    /// <summary>
    /// All four checks must pass. It rejects the owner itself, dead characters, characters that
    /// CharacterManager's reserve check refuses, and characters already blocking this StatusId.
    /// </summary>
    protected bool CheckValid(Character character)
    {
        //被ってるなら処理受け付けない
        if (character == owner)
        {
            return false;
        }

        if (character.IsDead())
        {
            return false;
        }

        //予約と被ってるなら処理受け付けない
        if (CharacterManager.IsValid() && !CharacterManager.I.CheckReserve(owner, character))
        {
            return false;
        }

        //すでに所持しているなら受け付けない
        if (character.IsBlockStatus(StatusId))
        {
            return false;
        }

        return true;
    }
}
