/*
 * Tracks how much of each status ailment and debuff a character has built up and decides when that
 * build-up reaches the character's resistance threshold. Hits feed gains through AddStatusGain,
 * AddDebuffStatusGain, AddFaintGain and AddKnockBackGain, each scaled by a per-type resistance
 * multiplier and skipped for blocked types or ailments already active on the character. Update is
 * expected once per frame: it drains every build-up over time and ends the short knock-back push.
 * The Is… checks compare a build-up with its threshold and zero it when it triggers, and
 * UpdateAilmentRegist shrinks the multiplier for that type so later gains count for less. All
 * per-type arrays are indexed by the StatusAilmentsType value, and tuning values come from the
 * global player info.
 */
using UnityEngine;
using System;

/// <summary>
/// One instance holds per-type arrays of build-up, resistance multiplier, gain-block flag and drain
/// timer, plus the thresholds passed to the constructor.
/// </summary>
public class StatusAilments
{
    /// <summary>
    /// The numeric values double as indexes into every per-type array, so inserting or reordering
    /// members shifts all of them.
    /// </summary>
    public enum StatusAilmentsType
    {
        Flame = 0,
        Slow,
        Shock,
        DontMove,
        Sleep,
        Poison,
        Dark,
        Freeze,
        Faint,
        KnockBack,
        SpPoison,		//スピードポイズン
        Confusion,	//混乱
        DevilFreeze,	//デビルフリーズ
        ChocolateCovered,	//チョコがかかる
        Infect,	// 呪毒
        Stickiness,	// 粘付
        SuperiorSleep,	// 上位眠り
        SuperiorFlame,	// 上位火炎
        LockOn,	// ロックオン
        Dominant,// ドミナント

        debuffAtkDown,	// 攻撃力低下
        debuffDefDown,	// 防御力低下
        debuffAllElementDown,	// 全属性防御力低下
        debuffSprDown,	// 精神防御低下
        debuffAllStatusDown,	// 全防御低下
        debuffParamDown,	// 全ステータス低下
        debuffHealEnhanceBlock,	// かいふく強化封じ
        debuffWeakBlockDown,	// 弱体無効低下

        /// <summary>
        /// Must stay the last member: the constructor sizes the arrays as the member count minus
        /// one, so Undefined has no slot and can serve as the "no mapping" result.
        /// </summary>
        Undefined,
    }

    /// <summary>
    /// Ordered from weakest to strongest reaction; GetKnockBackType maps tiers 0, 1 and 2 of the
    /// knock-back thresholds to Pushed, BendBackward and KnockBack.
    /// </summary>
    public enum KnockBackType
    {
        None = 0,
        Pushed,
        BendBackward,
        KnockBack,
    }

    public StatusAilments(StatusAilmentsBlock statusAilmentsBlock, StatusDebuffBlock statusDebuffBlock)
    {
        // With Undefined last, this count equals Undefined's own value, so every real type has a
        // valid index and Undefined does not.
        statusAilmentsTypeNum = Enum.GetNames(typeof(StatusAilmentsType)).Length - 1;
        currentHoardings = new int[statusAilmentsTypeNum];
        currentRegistFactors = new float[statusAilmentsTypeNum];
        m_AddHoardingBlocks = new bool[statusAilmentsTypeNum];
        // InitRegistFactor also allocates gainRegistFactors, and it reads the global player info,
        // so that data must be loaded before any instance is built.
        InitRegistFactor();
        InitAddHoardingBlock();
        // Allocated after the init calls but before any Update; the timers start at zero, so the
        // first drain of every type happens together.
        hoardingTimers = new float[statusAilmentsTypeNum];
        this.statusAilmentsBlock = statusAilmentsBlock;
        this.statusDebuffBlock = statusDebuffBlock;
    }

    /// <summary>
    /// Set by KnockBackPushed and cleared by Update once the push duration passes;
    /// KnockBackPushedVelocity is left at its last value after the flag clears.
    /// </summary>
    public bool IsDuringKnockBackPushed { get; private set; }
    public Vector3 KnockBackPushedVelocity { get; private set; }

    /// <summary>
    /// Every current multiplier starts at 1 (full gain), and each per-type decay factor comes from
    /// the player info; the two tables are read separately for ailments and debuffs.
    /// </summary>
    void InitRegistFactor()
    {
        if (currentRegistFactors == null)
        {
            currentRegistFactors = new float[statusAilmentsTypeNum];
        }
        if (gainRegistFactors == null)
        {
            gainRegistFactors = new float[statusAilmentsTypeNum];
        }
        for (int i = 0; i < statusAilmentsTypeNum; i ++)
        {
            currentRegistFactors[i] = 1f;
            gainRegistFactors[i] = 1f;
        }

        // Any type without an assignment below keeps the default decay factor of 1, which means
        // repeated triggers never lower its resistance multiplier.
        var inAilment = Singleton<GlobalDataManager>.I.m_Player.info.badstatusGainDownRatio;
        gainRegistFactors[(int)StatusAilmentsType.Dark] = inAilment.dark;
        gainRegistFactors[(int)StatusAilmentsType.Faint] = inAilment.faint;
        gainRegistFactors[(int)StatusAilmentsType.Flame] = inAilment.flame;
        gainRegistFactors[(int)StatusAilmentsType.Freeze] = inAilment.freeze;
        gainRegistFactors[(int)StatusAilmentsType.KnockBack] = inAilment.knockback;
        gainRegistFactors[(int)StatusAilmentsType.Poison] = inAilment.poison;
        gainRegistFactors[(int)StatusAilmentsType.Shock] = inAilment.shock;
        gainRegistFactors[(int)StatusAilmentsType.DontMove] = inAilment.dontMove;
        gainRegistFactors[(int)StatusAilmentsType.Slow] = inAilment.slow;
        gainRegistFactors[(int)StatusAilmentsType.Sleep] = inAilment.sleep;
        gainRegistFactors[(int)StatusAilmentsType.SpPoison] = inAilment.sppoison;
        gainRegistFactors[(int)StatusAilmentsType.Confusion] = inAilment.confusion;
        gainRegistFactors[(int)StatusAilmentsType.DevilFreeze] = inAilment.devilFreeze;
        gainRegistFactors[(int)StatusAilmentsType.ChocolateCovered] = inAilment.chocolateCovered;
        gainRegistFactors[(int)StatusAilmentsType.Infect] = inAilment.infect;
        gainRegistFactors[(int)StatusAilmentsType.Stickiness] = inAilment.stickiness;
        gainRegistFactors[(int)StatusAilmentsType.SuperiorSleep] = inAilment.superiorsleep;
        gainRegistFactors[(int)StatusAilmentsType.SuperiorFlame] = inAilment.superiorflame;
        gainRegistFactors[(int)StatusAilmentsType.LockOn] = inAilment.lockOn;
        gainRegistFactors[(int)StatusAilmentsType.Dominant] = inAilment.dominant;


        var debuffAilment = Singleton<GlobalDataManager>.I.m_Player.info.debuffStatusGainDownRatio;
        gainRegistFactors[(int)StatusAilmentsType.debuffAtkDown] = debuffAilment.atkDown;
        gainRegistFactors[(int)StatusAilmentsType.debuffDefDown] = debuffAilment.defDown;
        gainRegistFactors[(int)StatusAilmentsType.debuffAllElementDown] = debuffAilment.allElementDown;
        gainRegistFactors[(int)StatusAilmentsType.debuffSprDown] = debuffAilment.sprDown;
        gainRegistFactors[(int)StatusAilmentsType.debuffAllStatusDown] = debuffAilment.allStatusDown;
        gainRegistFactors[(int)StatusAilmentsType.debuffParamDown] = debuffAilment.paramDown;
        gainRegistFactors[(int)StatusAilmentsType.debuffHealEnhanceBlock] = debuffAilment.healEnhanceBlock;
        gainRegistFactors[(int)StatusAilmentsType.debuffWeakBlockDown] = debuffAilment.weakBlockDown;
    }

    void InitAddHoardingBlock()
    {
        for (int i = 0; i < m_AddHoardingBlocks.Length; i++)
        {
            m_AddHoardingBlocks[i] = false;
        }
    }

    /// <summary>
    /// Drains each build-up by a fixed step at a fixed interval, independently of when gains were
    /// added, then advances the knock-back push.
    /// </summary>
    public void Update()
    {
        for(int i = 0; i < statusAilmentsTypeNum; i ++)
        {
            hoardingTimers[i] += Singleton<TimeManager>.I.DeltaTime3D;
            // Example: with a 2-second interval and a step of 2, a build-up of 5 becomes 3 after a
            // little over 2 seconds, 1 after about 4, and 0 after about 6, where the clamp holds
            // it.
            if(hoardingTimers[i] > hoardingReductionIntervalTime)
            {
                // The timer is reset to zero instead of reduced by the interval, so any time
                // beyond the interval is dropped and at most one step is applied per frame.
                hoardingTimers[i] = 0f;
                currentHoardings[i] -= hoardingReductionValue;
                if(currentHoardings[i] < 0)
                {
                    currentHoardings[i] = 0;
                }
            }
        }
        // Run after the drain loop each frame so the push ends on time even when no build-up
        // changes.
        UpdateKnockBackPushed();
    }

    /// <summary>
    /// 押し戻しの更新
    /// </summary>
    void UpdateKnockBackPushed()
    {
        if(IsDuringKnockBackPushed)
        {
            knockBackPushedTimer += Singleton<TimeManager>.I.DeltaTime3D;
            // After 0.25 seconds the flag clears; the velocity is not cleared, so readers must
            // check the flag first.
            if(knockBackPushedTimer > knockBackPushedDurationTime)
            {
                IsDuringKnockBackPushed = false;
            }
        }
    }

    /// <summary>
    /// Checks the strongest tier first so the highest reached tier wins; a zero threshold disables
    /// that tier. Example: thresholds {10, 20, 30} and a build-up of 25 give BendBackward. The
    /// build-up is not cleared here; ClearKnockBackValue does that.
    /// </summary>
    public KnockBackType GetKnockBackType()
    {
        if (currentHoardings[(int)StatusAilmentsType.KnockBack] >= statusAilmentsBlock.knockBack[2] && statusAilmentsBlock.knockBack[2] != 0)
        {
			return KnockBackType.KnockBack;
        }
        else if (currentHoardings[(int)StatusAilmentsType.KnockBack] >= statusAilmentsBlock.knockBack[1] && statusAilmentsBlock.knockBack[1] != 0)
        {
			return KnockBackType.BendBackward;
        }
        else if (currentHoardings[(int)StatusAilmentsType.KnockBack] >= statusAilmentsBlock.knockBack[0] && statusAilmentsBlock.knockBack[0] != 0)
        {
			return KnockBackType.Pushed;
        }
		return KnockBackType.None;
    }

	/// <summary>
	/// Only BendBackward and KnockBack clear the knock-back build-up; Pushed and None leave it in
	/// place, so a pushed character keeps building toward the stronger reactions.
	/// </summary>
	public void ClearKnockBackValue(KnockBackType type)
	{
		switch (type)
		{
		case KnockBackType.BendBackward:
		case KnockBackType.KnockBack:
			// 仰け反りが発動していなくてもノックバックが発動していれば仰け反りはキャンセル
			currentHoardings[(int)StatusAilmentsType.KnockBack] = 0;
			break;
		}
	}

    /// <summary>
    /// Starts or restarts the push: the timer goes back to zero and the stored velocity is the
    /// given one doubled by the push factor.
    /// </summary>
    public void KnockBackPushed(Vector3 velocity)
    {
        IsDuringKnockBackPushed = true;
        KnockBackPushedVelocity = velocity * knockBackPushedFactor;
        knockBackPushedTimer = 0f;
    }

    /// <summary>
    /// Gain is skipped while stun is already active, so faint cannot build up during the stun it
    /// causes.
    /// </summary>
    public void AddFaintGain(Character character,StatusData status)
	{
        if (character.GetStatus(Refer.Status.Stun) == null)
        {
            AddGainRegisted(StatusAilmentsType.Faint, status.FaintGain);
        }
    }

    /// <summary>
    /// Same rule as AddFaintGain: no knock-back build-up while the knock-back status is active.
    /// </summary>
    public void AddKnockBackGain(Character character,StatusData status)
    {
        if (character.GetStatus(Refer.Status.KnockBack) == null)
        {
            AddGainRegisted(StatusAilmentsType.KnockBack, status.KnockBackGain);
        }
    }

    /// <summary>
    /// 異常蓄積値をプラスする
    /// </summary>
    public void AddStatusGain(Character character,StatusData status)
    {
        //通常攻撃は自分の攻撃は、特殊以外HITしない
        Character attacker = status.Attacker as Character;
        // The filters below apply only when the attacker is a Character holding a weapon and the
        // skill is not one of its action skills; any other source, including a null attacker, goes
        // straight to the gains.
        if (attacker != null && attacker.EquipWeapon != null && !attacker.IsActionSkill(status.SkillId))
        {
            // Normal and special attacks from oneself or from a friend add no ailment build-up.
            if ((attacker == character || 
            character.IsMatchedRerationShip(attacker, Relationship.Type.Friend)) && 
            (InGameUtility.IsNormalAttack(status.SkillId) || InGameUtility.IsSpecialAttack(status.SkillId)))
            {
                return;
            }

			// 冒険スキルは無効
			if (InGameUtility.IsAdventureSkill(status.SkillId))
			{
				return;
			}

			// ジャスト回避を出してるプレイヤー以外（＝敵全般）はアタッキュモーションで動作判定を発生させても状態異常を付加しないようにする
			Player player = attacker as Player;
			// A hit flagged to ignore damage normally adds nothing; the exception is a Player
			// attacker whose hit comes from a just-guard, which still applies ailments.
			bool isExceptionJustGuard = (player != null) && status.IsFromJustGuardKr;
			if (status.IsIgnoreDamage && !isExceptionJustGuard)
			{
				return;
			}
		}

        // Each ailment is gained independently and only while its matching status is not already
        // on the character; faint and knock-back are handled by their own methods and are not
        // added here.
        if (character.GetStatus(Refer.Status.Burning) == null)
        {
            AddGainRegisted(StatusAilmentsType.Flame, status.FlameGain);
        }

        if (character.GetStatus(Refer.Status.SpeedDown) == null)
        {
            AddGainRegisted(StatusAilmentsType.Slow, status.SlowGain);
        }

        if (character.GetStatus(Refer.Status.Shock) == null)
        {
            AddGainRegisted(StatusAilmentsType.Shock, status.ShockGain);
        }

        if (character.GetStatus(Refer.Status.DontMove) == null)
        {
            AddGainRegisted(StatusAilmentsType.DontMove, status.DontMoveGain);
        }

        if (character.GetStatus(Refer.Status.Poison) == null)
        {
            AddGainRegisted(StatusAilmentsType.Poison, status.PoisonGain);
        }

        if (character.GetStatus(Refer.Status.Darkness) == null)
        {
            AddGainRegisted(StatusAilmentsType.Dark, status.DarkGain);
        }

        if (character.GetStatus(Refer.Status.Freeze) == null)
        {
            AddGainRegisted(StatusAilmentsType.Freeze, status.FreezeGain);
        }

		if (character.GetStatus(Refer.Status.SpPoison) == null)
		{
			AddGainRegisted(StatusAilmentsType.SpPoison, status.SpPoisonGain);
		}

		if (character.GetStatus(Refer.Status.Sleep) == null)
		{
			AddGainRegisted(StatusAilmentsType.Sleep, status.SleepGain);
		}

		if (character.GetStatus(Refer.Status.DevilFreeze) == null)
		{
			AddGainRegisted(StatusAilmentsType.DevilFreeze, status.DevilFreezeGain);
		}

		if (character.GetStatus(Refer.Status.Confusion) == null)
		{
			AddGainRegisted(StatusAilmentsType.Confusion, status.ConfusionGain);
		}

		if (character.GetStatus(Refer.Status.ChocolateCovered) == null)
		{
			AddGainRegisted(StatusAilmentsType.ChocolateCovered, status.ChocolateGain);
		}

		if (character.GetStatus(Refer.Status.Infect) == null)
		{
			AddGainRegisted(StatusAilmentsType.Infect, status.InfectGain);
		}

		if (character.GetStatus(Refer.Status.Stickiness) == null)
		{
			AddGainRegisted(StatusAilmentsType.Stickiness, status.StickinessGain);
		}

		if (character.GetStatus(Refer.Status.SuperiorSleep) == null)
		{
			AddGainRegisted(StatusAilmentsType.SuperiorSleep, status.SuperiorSleepGain);
		}

		if (character.GetStatus(Refer.Status.SuperiorBurning) == null)
		{
			AddGainRegisted(StatusAilmentsType.SuperiorFlame, status.SuperiorFlameGain);
		}

		if (character.GetStatus(Refer.Status.LockOn) == null)
		{
			AddGainRegisted(StatusAilmentsType.LockOn, status.LockOnGain);
		}

		// Dominant build-up is allowed only while no enemy is dominated game-wide, and even then
		// not on a character that already has Dominant.
		if (Singleton<InGameManager>.I.DominatedEnemy == null)
		{
			if (character.GetStatus(Refer.Status.Dominant) == null)
			{
				AddGainRegisted(StatusAilmentsType.Dominant, status.DominantGain);
			}
		}
	}

    /// <summary>
    /// デバフ系異常蓄積値をプラスする
    /// </summary>
    public void AddDebuffStatusGain(Character character, StatusData status)
    {
		//通常攻撃は自分の攻撃はHITしない
		Character attacker = status.Attacker as Character;
		// Same source filter as AddStatusGain, without the just-guard exception, so any
		// ignore-damage hit from a weapon holder adds no debuff build-up.
		if (attacker != null && attacker.EquipWeapon != null && !attacker.IsActionSkill(status.SkillId))
		{
			if ((attacker == character || 
			    character.IsMatchedRerationShip(attacker, Relationship.Type.Friend)) && 
			    (InGameUtility.IsNormalAttack(status.SkillId) || InGameUtility.IsSpecialAttack(status.SkillId)))
			{
				return;
			}

			// 冒険スキルは無効
			if (InGameUtility.IsAdventureSkill(status.SkillId))
			{
				return;
			}

			if (status.IsIgnoreDamage)
			{
				return;
			}
		}

        // Every debuff is checked and gained separately; one already active does not stop the
        // others from building up.
        if (character.GetStatus(Refer.Status.DebuffAtkDown) == null)
        {
            AddGainRegisted(StatusAilmentsType.debuffAtkDown, status.DebuffAtkDownGain);
        }

        if (character.GetStatus(Refer.Status.DebuffDefDown) == null)
        {
            AddGainRegisted(StatusAilmentsType.debuffDefDown, status.DebuffDefDownGain);
        }

        if (character.GetStatus(Refer.Status.DebuffAllElementDown) == null)
        {
            AddGainRegisted(StatusAilmentsType.debuffAllElementDown, status.DebuffAllElementDownGain);
        }
        if (character.GetStatus(Refer.Status.DebuffSprDown) == null)
        {
            AddGainRegisted(StatusAilmentsType.debuffSprDown, status.DebuffSprDownGain);
        }

        if (character.GetStatus(Refer.Status.DebuffAllStatusDown) == null)
        {
            AddGainRegisted(StatusAilmentsType.debuffAllStatusDown, status.DebuffAllStatusDownGain);
        }

        if (character.GetStatus(Refer.Status.DebuffParamDown) == null)
        {
            AddGainRegisted(StatusAilmentsType.debuffParamDown, status.DebuffParamDownGain);
        }

        if (character.GetStatus(Refer.Status.DebuffHealEnhanceBlock) == null)
        {
            AddGainRegisted(StatusAilmentsType.debuffHealEnhanceBlock, status.DebuffHealEnhanceBlockGain);
        }

        if (character.GetStatus(Refer.Status.DebuffWeakBlockDown) == null)
        {
            AddGainRegisted(StatusAilmentsType.debuffWeakBlockDown, status.DebuffWeakBlockDownGain);
        }
    }

    /// <summary>
    /// 状態異常への抵抗力を徐々に高めていく
    /// </summary>
    public void UpdateAilmentRegist(int statusId)
    {
        // Ids outside 0 to 278 are ignored. Inside that range any exception from the conversion
        // path is caught and dropped, and ids with no mapping end as Undefined, so the call does
        // nothing for them.
        if (0 <= statusId && statusId < statusIdLimit)
        {
            try
            {
                Refer.Status status = (Refer.Status)statusId;
                UpdateAilmentRegist(status);
            }
            catch(Exception)
            {
                //対象外の状態異常の場合はスルー
            }
        }
    }

    /// <summary>
    /// 状態異常への抵抗力を徐々に高めていく
    /// </summary>
    public void UpdateAilmentRegist(Refer.Status status)
    {
        // Statuses that map to Undefined leave every multiplier unchanged.
        StatusAilmentsType type = ParseStatusAilmentsType(status);
        if (type != StatusAilmentsType.Undefined)
        {
            UpdateAilmentRegist(type);
        }
    }

    /// <summary>
    /// Converts a status id into an ailment or debuff index. The two switches cover separate
    /// statuses, so the second one only overwrites the result when it has a match; any status named
    /// in neither yields Undefined, which callers treat as "no build-up for this status".
    /// </summary>
    private StatusAilmentsType ParseStatusAilmentsType(Refer.Status status)
    {
        StatusAilmentsType ret = StatusAilmentsType.Undefined;

        switch (status)
        {
            case Refer.Status.Stun:
                ret = StatusAilmentsType.Faint;
                break;
            case Refer.Status.KnockBack:
                ret = StatusAilmentsType.KnockBack;
                break;
            case Refer.Status.Burning:
                ret = StatusAilmentsType.Flame;
                break;
            case Refer.Status.SpeedDown:
                ret = StatusAilmentsType.Slow;
                break;
            case Refer.Status.Shock:
                ret = StatusAilmentsType.Shock;
                break;
            case Refer.Status.DontMove:
                ret = StatusAilmentsType.DontMove;
                break;
            case Refer.Status.Poison:
                ret = StatusAilmentsType.Poison;
                break;
            case Refer.Status.Darkness:
                ret = StatusAilmentsType.Dark;
                break;
            case Refer.Status.Freeze:
                ret = StatusAilmentsType.Freeze;
                break;
            case Refer.Status.Sleep:
                ret = StatusAilmentsType.Sleep;
                break;
            case Refer.Status.ChocolateCovered:
                ret = StatusAilmentsType.ChocolateCovered;
                break;
            case Refer.Status.Stickiness:
                ret = StatusAilmentsType.Stickiness;
                break;
            case Refer.Status.SuperiorBurning:
                ret = StatusAilmentsType.SuperiorFlame;
                break;
            case Refer.Status.DebuffAtkDown:
                ret = StatusAilmentsType.debuffAtkDown;
                break;
            case Refer.Status.DebuffDefDown:
                ret = StatusAilmentsType.debuffDefDown;
                break;
            default:
                break;
        }

        switch(status)
        {
            case Refer.Status.DevilFreeze:
                ret = StatusAilmentsType.DevilFreeze;
                break;
            case Refer.Status.SpPoison:
                ret = StatusAilmentsType.SpPoison;
                break;
            case Refer.Status.Confusion:
                ret = StatusAilmentsType.Confusion;
                break;
            case Refer.Status.Infect:
                ret = StatusAilmentsType.Infect;
                break;
            case Refer.Status.SuperiorSleep:
                ret = StatusAilmentsType.SuperiorSleep;
                break;
            case Refer.Status.LockOn:
                ret = StatusAilmentsType.LockOn;
                break;
            case Refer.Status.Dominant:
                ret = StatusAilmentsType.Dominant;
                break;
            case Refer.Status.DebuffAllElementDown:
                ret = StatusAilmentsType.debuffAllElementDown;
                break;
            case Refer.Status.DebuffSprDown:
                ret = StatusAilmentsType.debuffSprDown;
                break;
            case Refer.Status.DebuffAllStatusDown:
                ret = StatusAilmentsType.debuffAllStatusDown;
                break;
            case Refer.Status.DebuffParamDown:
                ret = StatusAilmentsType.debuffParamDown;
                break;
            case Refer.Status.DebuffWeakBlockDown:
                ret = StatusAilmentsType.debuffWeakBlockDown;
                break;
            default:
                break;
        }

        return ret;
    }

    /// <summary>
    /// 状態異常への抵抗力の最小値
    /// </summary>
    public float GainRegistFacterMinimum
    {
        // Read from the global player info on each access, so a change there takes effect the next
        // time a multiplier decays.
        get
        {
            return Singleton<GlobalDataManager>.I.m_Player.info.badStatusGainMinimum;
        }
    }

    /// <summary>
    /// 状態異常への抵抗力を徐々に高めていく
    /// </summary>
    void UpdateAilmentRegist(StatusAilmentsType type)
    {
        // Each call multiplies the type's current multiplier by its decay factor, with a floor at
        // the global minimum. Example: factor 0.8 and minimum 0.3 give 1 → 0.8 → 0.64 → 0.512 →
        // 0.4096 → 0.32768 → 0.3, then it stays at 0.3. A factor of 1 or more never lowers it.
        int index = (int)type;
        float gainRegistFacter = currentRegistFactors[index];
        gainRegistFacter = Mathf.Max(gainRegistFacter * gainRegistFactors[index], GainRegistFacterMinimum);
        currentRegistFactors[index] = gainRegistFacter;
    }

    /// <summary>
    /// 現在の状態異常への抵抗力を考慮した蓄積値を取得する
    /// </summary>
    int GetGainRegisted(StatusAilmentsType type, int gain)
    {
        // A zero gain stays zero, so hits with no ailment value never build up anything despite
        // the minimum below.
        if(gain == 0)
        {
            return 0;
        }
        int index = (int)type;
        // The scaled value is truncated toward zero and then raised to at least 1, so any nonzero
        // hit always adds something. Example: multiplier 0.3 and gain 3 give 0.9, which truncates
        // to 0 and becomes 1.
        int retGain = (int)(currentRegistFactors[index] * gain);
        return Mathf.Max(1,retGain);
    }

    /// <summary>
    /// 蓄積値を更新する
    /// </summary>
    void AddGainRegisted(StatusAilmentsType type, int gain)
    {
        // A blocked type ignores new gains completely, but its existing build-up is kept and still
        // drains in Update.
        if (m_AddHoardingBlocks[(int)type] == true)
        {
            return;
        }
        currentHoardings[(int)type] += GetGainRegisted(type,gain);
    }

    /// <summary>
    /// 状態異常のステータス判定を行う際の蓄積値リセットを別途行う
    /// </summary>
    public void ResetHarding(Refer.Status stat)
    {
        // Clears the build-up for the mapped type without a threshold check; statuses that map to
        // Undefined are ignored.
        StatusAilmentsType type = ParseStatusAilmentsType(stat);
        if (type != StatusAilmentsType.Undefined) 
        {
            currentHoardings[(int)type] = 0; //該当状態異常値リセット
        }
    }

    /// <summary>
    /// A null array changes nothing. Passing an empty array with the inverted mode set blocks every
    /// type.
    /// </summary>
    public void SetAddHoardingBlocks(StatusAilmentsType[] targetType, bool IsNotAplicable = false)
    {
        if (targetType == null)
        {
            return;
        }

        // Inverted mode: first blocks every type, then unblocks only the listed ones, replacing
        // any earlier block state.
        if (IsNotAplicable == true)
        {
            for (int i = 0; i < m_AddHoardingBlocks.Length; i++)
            {
                m_AddHoardingBlocks[i] = true;
            }
            for (int i = 0; i < targetType.Length; i++)
            {
                m_AddHoardingBlocks[(int)targetType[i]] = false;
            }
        }
        else
        {
            // Normal mode only adds blocks for the listed types; blocks set by earlier calls stay
            // until ResetAddHoardingBlocks.
            for (int i = 0; i < targetType.Length; i++)
            {
                m_AddHoardingBlocks[(int)targetType[i]] = true;
            }
        }
    }

    /// <summary>
    /// Clears every gain block, the same state the constructor sets up.
    /// </summary>
    public void ResetAddHoardingBlocks()
    {
        for (int i = 0; i < m_AddHoardingBlocks.Length; i++)
        {
            m_AddHoardingBlocks[i] = false;
        }
    }

	/// <summary>
	/// Only a weapon-holding Character using a non-action skill depends on the hit-data flag of the
	/// status; every other case, including a null attacker or one without a weapon, counts as a
	/// hit.
	/// </summary>
	public bool IsFromHit(StatusData status)
	{
		Character attacker = status.Attacker as Character;
		if (attacker != null)
		{
			// アタッカーが通常攻撃（武器有）する可能性があり
			if (attacker.EquipWeapon != null)
			{
				if (attacker.IsActionSkill(status.SkillId))
				{
					// アクションスキルならHITするべきなので、フラグ演算なくHIT
					return true;
				}
				
				return status.IsFromHitData;
			}
			else
			{
				return true;
			}
		}
		
		return true;
	}

    /// <summary>
    /// 気絶の前提チェック
    /// </summary>
    public bool IsFaint()
    {
        // Faint passes no debuff adjustment, so a zero faint threshold always means immunity and
        // clears the build-up.
        return CheckStatusHoardings(StatusAilmentsType.Faint, statusAilmentsBlock.faint);
    }

	/// <summary>
	/// 火炎の前提チェック
	/// </summary>
	public bool IsFlame(int debuffStatusDownVal)
	{
		// Each ailment check below passes its threshold from the block table plus the caller's
		// debuff reduction; a triggering check also zeroes that ailment's build-up.
		return CheckStatusHoardings(StatusAilmentsType.Flame, statusAilmentsBlock.GetBlockValue(Refer.AbnormalState.Flame), debuffStatusDownVal);
	}

	/// <summary>
	/// スローの前提チェック
	/// </summary>
	public bool IsSlow(int debuffStatusDownVal)
    {
        return CheckStatusHoardings(StatusAilmentsType.Slow, statusAilmentsBlock.GetBlockValue(Refer.AbnormalState.Slow), debuffStatusDownVal);
    }

	/// <summary>
	/// 感電の前提チェック
	/// </summary>
	public bool IsShock(int debuffStatusDownVal)
	{
		return CheckStatusHoardings(StatusAilmentsType.Shock, statusAilmentsBlock.GetBlockValue(Refer.AbnormalState.Shock), debuffStatusDownVal);
	}

	/// <summary>
	/// 束縛の前提チェック
	/// </summary>
	public bool IsDontMove(int debuffStatusDownVal)
	{
		return CheckStatusHoardings(StatusAilmentsType.DontMove, statusAilmentsBlock.GetBlockValue(Refer.AbnormalState.DontMove), debuffStatusDownVal);
	}

	/// <summary>
	/// 毒の前提チェック
	/// </summary>
	public bool IsPoison(int debuffStatusDownVal)
	{
		return CheckStatusHoardings(StatusAilmentsType.Poison, statusAilmentsBlock.GetBlockValue(Refer.AbnormalState.Poison), debuffStatusDownVal);
	}

	/// <summary>
	/// 暗闇の前提チェック
	/// </summary>
	public bool IsDark(int debuffStatusDownVal)
	{
		return CheckStatusHoardings(StatusAilmentsType.Dark, statusAilmentsBlock.GetBlockValue(Refer.AbnormalState.Dark), debuffStatusDownVal);
	}

	/// <summary>
	/// 凍結の前提チェック
	/// </summary>
	public bool IsFreeze(int debuffStatusDownVal)
	{
		return CheckStatusHoardings(StatusAilmentsType.Freeze, statusAilmentsBlock.GetBlockValue(Refer.AbnormalState.Freeze), debuffStatusDownVal);
	}

	/// <summary>
	/// 悪魔吹雪の前提チェック
	/// </summary>
	public bool IsDevilFreeze(int debuffStatusDownVal)
	{
		// Devil freeze is checked against the freeze threshold, not one of its own, while keeping
		// its own separate build-up.
		return CheckStatusHoardings(StatusAilmentsType.DevilFreeze, statusAilmentsBlock.GetBlockValue(Refer.AbnormalState.Freeze), debuffStatusDownVal);
	}

	/// <summary>
	/// スピードポイズンの前提チェック
	/// </summary>
	public bool IsSpPoison(int debuffStatusDownVal)
	{
		return CheckStatusHoardings(StatusAilmentsType.SpPoison, statusAilmentsBlock.GetBlockValue(Refer.AbnormalState.SpPoison), debuffStatusDownVal);
	}

	/// <summary>
	/// 睡眠の前提チェック
	/// </summary>
	public bool IsSleep(int debuffStatusDownVal)
	{
		return CheckStatusHoardings(StatusAilmentsType.Sleep, statusAilmentsBlock.GetBlockValue(Refer.AbnormalState.Sleep), debuffStatusDownVal);
	}

	/// <summary>
	/// 混乱の前提チェック
	/// </summary>
	public bool IsConfusion(int debuffStatusDownVal)
	{
		return CheckStatusHoardings(StatusAilmentsType.Confusion, statusAilmentsBlock.GetBlockValue(Refer.AbnormalState.Confusion), debuffStatusDownVal);
	}

	/// <summary>
	/// チョコがかかるの前提チェック
	/// </summary>
	public bool IsChocoCovered(int debuffStatusDownVal)
	{
		return CheckStatusHoardings(StatusAilmentsType.ChocolateCovered, statusAilmentsBlock.GetBlockValue(Refer.AbnormalState.ChocolateCovered), debuffStatusDownVal);
	}

	/// <summary>
	/// 呪毒の前提チェック
	/// </summary>
	public bool IsInfect(int debuffStatusDownVal)
	{
		return CheckStatusHoardings(StatusAilmentsType.Infect, statusAilmentsBlock.GetBlockValue(Refer.AbnormalState.Infect), debuffStatusDownVal);
	}

	/// <summary>
	/// 粘着の前提チェック
	/// </summary>
	public bool IsStickiness(int debuffStatusDownVal)
	{
		return CheckStatusHoardings(StatusAilmentsType.Stickiness, statusAilmentsBlock.GetBlockValue(Refer.AbnormalState.Stickiness), debuffStatusDownVal);
	}

	/// <summary>
	/// 上位眠りの前提チェック
	/// </summary>
	public bool IsSuperiorSleep(int debuffStatusDownVal)
	{
		return CheckStatusHoardings(StatusAilmentsType.SuperiorSleep, statusAilmentsBlock.GetBlockValue(Refer.AbnormalState.SuperiorSleep), debuffStatusDownVal);
	}

	/// <summary>
	/// 上位火炎付与の前提チェック
	/// </summary>
	public bool IsSuperiorFlame(int debuffStatusDownVal)
	{
		return CheckStatusHoardings(StatusAilmentsType.SuperiorFlame, statusAilmentsBlock.GetBlockValue(Refer.AbnormalState.SuperiorFlame), debuffStatusDownVal);
	}

	/// <summary>
	/// ロックオンの前提チェック
	/// </summary>
	public bool IsLockOn(int debuffStatusDownVal)
	{
		return CheckStatusHoardings(StatusAilmentsType.LockOn, statusAilmentsBlock.GetBlockValue(Refer.AbnormalState.LockOn), debuffStatusDownVal);
	}

	/// <summary>
	/// ドミナントの前提チェック
	/// </summary>
	public bool IsDominant(int debuffStatusDownVal)
	{
		return CheckStatusHoardings(StatusAilmentsType.Dominant, statusAilmentsBlock.GetBlockValue(Refer.AbnormalState.Dominant), debuffStatusDownVal);
	}

	/// <summary>
	/// 攻撃低下の前提チェック
	/// </summary>
	public bool IsAtkDown()
	{
		// The debuff checks pass no adjustment, so for them a zero threshold always means
		// immunity.
		return CheckStatusHoardings(StatusAilmentsType.debuffAtkDown, statusDebuffBlock.atkDown);
	}

	/// <summary>
	/// 防御低下の前提チェック
	/// </summary>
	public bool IsDefDown()
	{
		return CheckStatusHoardings(StatusAilmentsType.debuffDefDown, statusDebuffBlock.defDown);
	}

	/// <summary>
	/// 全属性防御低下の前提チェック
	/// </summary>
	public bool IsAllElementDown()
	{
		return CheckStatusHoardings(StatusAilmentsType.debuffAllElementDown, statusDebuffBlock.allElementDown);
	}

	/// <summary>
	/// 精神防御低下の前提チェック
	/// </summary>
	public bool IsSprDown()
	{
		return CheckStatusHoardings(StatusAilmentsType.debuffSprDown, statusDebuffBlock.sprDown);
	}

	/// <summary>
	/// 全防御低下の前提チェック
	/// </summary>
	public bool IsAllStatusDown()
	{
		return CheckStatusHoardings(StatusAilmentsType.debuffAllStatusDown, statusDebuffBlock.allStatusDown);
	}

	/// <summary>
	/// 全ステータス低下の前提チェック
	/// </summary>
	public bool IsParamDown()
	{
		return CheckStatusHoardings(StatusAilmentsType.debuffParamDown, statusDebuffBlock.paramDown);
	}

	/// <summary>
	/// 回復＆発動禁止の前提チェック
	/// </summary>
	public bool IsHealEnhanceBlock()
	{
		return CheckStatusHoardings(StatusAilmentsType.debuffHealEnhanceBlock, statusDebuffBlock.healAndEnhanceBlock);
	}

	/// <summary>
	/// 弱体無効低下の前提チェック
	/// </summary>
	public bool IsWeakBlockDown()
	{
		return CheckStatusHoardings(StatusAilmentsType.debuffWeakBlockDown, statusDebuffBlock.weakBlockDown);
	}

	/// <summary>
	/// 状態異常蓄積値を確認する
	/// </summary>
	bool CheckStatusHoardings(StatusAilmentsType type, int statusAilmentsBlockVal, int debuffStatusDownVal = 0)
	{
		// The threshold starts as the configured value; only a negative adjustment changes it, and
		// zero or positive adjustments are ignored.
		int blockValue = statusAilmentsBlockVal;

		// デバフ値が計算されているならそれも含める
		if (0 > debuffStatusDownVal)
		{
			// With a negative adjustment, a zero threshold is replaced by the global
			// all-status-down value instead of meaning immunity.
			if (blockValue == 0)
			{
				blockValue = Singleton<GlobalDataManager>.I.m_Player.info.allStatusDownHoarding;
			}
			else
			{
				// Otherwise the adjustment lowers the threshold, with a floor of 1. Example:
				// threshold 50 and adjustment -20 give 30, so a build-up of 35 triggers; threshold
				// 10 and adjustment -20 give 1.
				blockValue = Mathf.Max(blockValue + debuffStatusDownVal, 1);
			}
		}
		else
		{
			// With no negative adjustment, a zero threshold means immunity: the build-up is wiped
			// so it cannot carry over and false is returned.
			if (blockValue == 0)
			{
				currentHoardings[(int)type] = 0;
				return false;
			}
		}

		// Reaching the threshold exactly is enough; triggering zeroes the build-up so the next
		// trigger must start over from zero.
		if (currentHoardings[(int)type] >= blockValue)
		{
			currentHoardings[(int)type] = 0;
			return true;
		}

		return false;
	}

    /// <summary>
    /// 弱体状態になる攻撃を返す
    /// </summary>
    public static AttackTable.HitData GetWeakAbnormalStateHitData(AttackTable.HitData hitData, StatusAilmentsBlock block, Character chara)
    {
        // Works on a new HitData built from the given one and returns it, leaving the input object
        // unassigned.
        AttackTable.HitData ret = new AttackTable.HitData(hitData);

        // 後方攻撃か
        var isBackStat = ret.statVal2 == 1;
        // 属性の弱点を取ってくる
        ret.stat = (int)block.GetWeakAbnormalState(chara, isBackStat);

        // For the "no weak state" value the first parameter is zeroed; every other state index
        // reads its value from the weakStat1 table.
        if (ret.stat == weakAbnormalStateNone)
        {
            ret.statVal1 = 0;
        }
        else
        {
            ret.statVal1 = Singleton<GlobalDataManager>.I.m_Player.info.weakStat1[ret.stat];

        }

        // The second parameter is always overwritten from weakStat2, including for the "no weak
        // state" index, so the back-attack marker read earlier does not survive in the result.
        ret.statVal2 = Singleton<GlobalDataManager>.I.m_Player.info.weakStat2[ret.stat];

        return ret;
    }

    /// <summary>
    /// 弱体状態になる攻撃を返す
    /// </summary>
    public static AttackTable.HitData GetWeakDebuffStateHitData(AttackTable.HitData hitData, StatusDebuffBlock block)
    {
        // Returns a new HitData based on the given one; when the block reports no weak debuff the
        // copy is returned as it is.
        AttackTable.HitData ret = new AttackTable.HitData(hitData);

        // 属性の弱点を取ってくる
        ret.stat = (int)block.GetWeakDebuffState();

        if(ret.stat == 0)
        {
            return ret;
        }
        // Debuff states are assumed to sit after the first count entries of the global state
        // array, so the search starts at that count.
        int count = Singleton<InGameManager>.I.GetBadStateCount();
        int index = 0;
        for(int i = count; i < Singleton<InGameManager>.I.AbnormalStateArray.Length; ++i)
        {
            if(ret.stat == (int)Singleton<InGameManager>.I.AbnormalStateArray[i])
            {
                index = i;
                break;
            }
        }
        // The offset is the debuff's position inside the debuff part of the array. Example: count
        // 8 and a match at index 10 give offset 2, which selects the third entry of the
        // weak-debuff tables.
        int offset = index - count;

        // An offset past the end of the table, or a table value of zero or less, cancels the weak
        // debuff by setting the state back to 0 and keeping the copied parameters.
        if (Singleton<GlobalDataManager>.I.m_Player.info.weakDebuffStat1.Count <= offset ||
            Singleton<GlobalDataManager>.I.m_Player.info.weakDebuffStat1 [offset] <= 0)
        {
            ret.stat = 0;
        }
        else
        {
            ret.statVal1 = Singleton<GlobalDataManager>.I.m_Player.info.weakDebuffStat1[offset];
            ret.statVal2 = Singleton<GlobalDataManager>.I.m_Player.info.weakDebuffStat2[offset];
        }

        return ret;
    }


    /// <summary>
    /// Threshold tables given to the constructor; the checks read from them on each call.
    /// </summary>
    StatusAilmentsBlock	statusAilmentsBlock;//状態異常耐性
	StatusDebuffBlock	statusDebuffBlock;	// 弱体耐性

    /// <summary>
    /// Subtracted from every type's build-up each time its drain timer passes the interval.
    /// </summary>
    const int hoardingReductionValue = 2;         //状態異常の蓄積値の減少値

    int[]   currentHoardings;               // 各状態異常の蓄積値
    float[] currentRegistFactors;           // 各状態異常の耐性の倍率
    bool[] m_AddHoardingBlocks;             // 真ならば各状態異常の蓄積値の増加を禁止

    /// <summary>
    /// Per-type factor that each UpdateAilmentRegist call multiplies into currentRegistFactors;
    /// loaded from player info by InitRegistFactor.
    /// </summary>
    float[] gainRegistFactors;

    float[] hoardingTimers;                 // 各状態異常のタイマー
    /// <summary>
    /// Seconds, measured with the 3D delta time, between two drain steps of each type.
    /// </summary>
    const float hoardingReductionIntervalTime = 2; //状態異常の蓄積値を減少させる時間
    int     statusAilmentsTypeNum;       //状態異常の種類数
    const float knockBackPushedDurationTime = 0.25f; // ノックバック押し戻し持続時間
    const float knockBackPushedFactor = 2f; // ノックバック押し戻し係数    
    /// <summary>
    /// UpdateAilmentRegist(int) ignores ids at or above this value without converting them.
    /// </summary>
    const int statusIdLimit = 279;          // 状態IDの上限
    /// <summary>
    /// The state index returned by the block when no weak state applies; it is still used as an
    /// index into weakStat2.
    /// </summary>
    const int weakAbnormalStateNone = 6;    // 弱点となる状態異常なし
    
    /// <summary>
    /// Seconds since the current push started; reset by KnockBackPushed and advanced by Update only
    /// while a push is active.
    /// </summary>
    float knockBackPushedTimer;     // ノックバック押し戻し状態タイマー
    
}
