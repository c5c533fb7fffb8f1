/*
 * Handles a hit on a player after the base class has worked out the damage value, and drives the
 * regular player upkeep around it. EvaluateDamageData returns that value unchanged, and for every
 * hit that is not absolute it runs counter handling, the hurt voice and guard handling before
 * notifying special actions. Guard handling changes the shield state, SP, burst gauge and
 * knockback of the guarding player, who can be another player. SP gained from guarding comes from
 * GetAddSpValue, which stacks weapon, card, buff and special-action bonuses within bounds. The
 * other methods send HP loss through overflow HP first, tick regeneration timers and their
 * effects, rebuild special-action bonus tables from passive conditions, and kill enemy puppets
 * whose ringleader is gone.
 */
using System;
using System.Linq;
using UnityEngine;

public partial class Player : Character
{
    /// <summary>
    /// ダメージ値設定
    /// </summary>
    protected override int EvaluateDamageData(DamageData damage)
    {
        // Everything after this line only adds side effects; the value from the base class is what
        // the method returns on both exit paths.
        int damageValue = base.EvaluateDamageData(damage);

        // Absolute damage skips counters, the voice, every guard and shield change and the
        // special-action notifications.
        if (damage.IsAbsoluteDamage)
        {
            return damageValue;
        }

        // カウンター処理
        EvaluateCounter(damageValue, damage);

        // The voice plays only when the hit gets through: not slip damage, not blocked by a shield
        // unless that shield broke, and not stopped by a barrier, a fixed-damage barrier or a
        // parry.
        if (!damage.IsSlipDamage && (!damage.IsShield || damage.IsShieldBreak) 
            && !damage.IsBarrier && !damage.IsFixDamageBarrier && !damage.IsParry)
        {
            PlayDamageVoice();
        }

        // The shield, SP, burst and knockback changes below go to this guarding player. It is
        // compared with this player further down, so it can be someone else.
        Player guardPlayer = GetGuardPlayer(damage);

        // シールドエフェクト表示タイマー
        if(damage.IsShield)
        {
            guardPlayer.shieldHitEffectTimer = guardPlayer.shieldHitEffectTimerMax;
        }

        // SP回復
        if(damage.IsShield && !damage.IsJustGurd)
        {
            // A just guard skips this whole block. When the guard came from another player, both
            // players get the SP gain, but only the guarding player gets the burst gauge increase.
            HealSpByGuard(damage);
            // 武器でのガード時はもう片方にも回復を行う。
            if(this != guardPlayer)
            {
                guardPlayer.HealSpByGuard(damage);
            }
            // バーストゲージ増加
            guardPlayer.BurstGaugeHealByGuard(damage.IsJustGurd);
        }

        // ランサー改修
        if (guardPlayer.LancerImproveEnable)
        {
            // With the lancer rework enabled on the guarding player, a just guard both lowers the
            // stamina cost and refreshes the shield level buff.
            if (damage.IsJustGurd)
            {
                // ジャストガード成功時のスタミナ消費減少
                guardPlayer.SuccessJustGurd(damage);
            }
            // シールドLvとシールドを更新
            if (damage.IsJustGurd)
            {
                guardPlayer.SetShieldLevelBuff();
            }
        }

        //盾使用効果
        if (damage.IsShield && guardPlayer.m_rejectBurstParam != null)
        {
            // Blocked damage is added up in the reject burst parameters, which are reset when the
            // shield breaks.
            guardPlayer.m_rejectBurstParam.AddDamage(damage.ShieldTotalDamage);
        }

        // The shield value is taken from the damage data only when its shield level matches the
        // guarding player's current level. Otherwise the player keeps its own value.
        if (guardPlayer.GetShieldLevel() == (int)damage.ShieldLevel)
        {
            guardPlayer.ShieldValue = (XorInt)damage.ShieldValue;
        }
        // The break flag only latches on here. A later hit that does not break the shield leaves a
        // set flag as it is.
        if (!guardPlayer.IsShieldBreak)
        {
            guardPlayer.IsShieldBreak = damage.IsShieldBreak;
        }

        if (damage.IsShieldBreak)
        {
            // A break restarts the break timer at its maximum. For sword guards it also shows the
            // disable effect and subscribes a recovery handler, which refills ShieldValueFloat to
            // ShieldValueMax, removes that effect and plays the end effect.
            guardPlayer.ShieldBreakTime = guardPlayer.ShieldBreakTimeMax;
            if (guardPlayer.GetShieldType() == ShieldType.SWORD_GUARD)
            {
                guardPlayer.CreateShieldDisableEffect();
                guardPlayer.onRecoveryShieldBreak += () =>
                {
                    // シールドを回復
                    guardPlayer.ShieldValueFloat = (XorFloat)(float)guardPlayer.ShieldValueMax.value;
                    // シールド回復エフェクトを削除
                    guardPlayer.DestroyShieldDisableEffect();
                    guardPlayer.PlayEffect(SwordGuardDisableEndEffectId, string.Empty, Vector3.zero);
                };
            }

            guardPlayer.ResetRejectBurst();
        }

        // These are this player's special actions, not the guarding player's, and each one is
        // notified once per hit.
        for (int i = 0; i < specialActions.Count; i++)
        {
            specialActions[i].OnEvaluateDamage(damage);
        }

        // Knockback from a break is applied only on the original or standalone instance of the
        // guarding player.
        if (guardPlayer.IsOriginal || guardPlayer.IsStandalone)
        {
            if (damage.IsShieldBreak)
            {
                // The push direction runs from the attacker to the guarding player, flattened to
                // the ground. For example, guard at (3,2,4) and attacker at origin give (3,0,4),
                // which normalizes to (0.6,0,0.8).
                Vector3 difference = guardPlayer.myTransform.position - damage.AttackerPosition;
                difference.y = 0.0f;
                difference.Normalize();

                guardPlayer.KnockBack(StatusAilments.KnockBackType.KnockBack, difference);
            }
        }

        return damageValue;
    }

    /// <summary>
    /// ガードでのSP回復
    /// </summary>
    public void HealSpByGuard(DamageData damage)
    {
        // Skill availability is recorded before the SP gain so the ready effect plays only when it
        // changes from unusable to usable.
        bool canUseSkill = CanUseSkill();

        // The base gain is 1. With the lancer rework open and a shield maximum above zero, it
        // becomes the SP a first normal attack would give when the attacker is a Character, and 0
        // for any other attacker.
        int normalAddSpValue = 1;
        bool lancerImprove = false;
        if (Singleton<GlobalDataManager>.IsValid()
            && GlobalDataManager.I.m_Player.info.lancerImproveOpen
            && ShieldValueMax > 0)
        {
            if (damage.Attacker is Character)
            {
                normalAddSpValue = GetAddSpValue(GetNormalAttackSkillId(0));
                lancerImprove = true;
            }
            else
            {
                normalAddSpValue = 0;
            }
        }
        // Guard SP is the base plus both shield SPR bonuses, with the float sum passed through
        // Util.Ftoi.
        int shieldSpRecover = normalAddSpValue + Util.Ftoi(ShieldSPRUpValue + AddShieldSPRUpValue);
        AddSpProcess(shieldSpRecover, false, true, lancerImprove);
        UpdatePunicon();

        if (!canUseSkill && CanUseSkill())
        {
            PlayCanUseSkillEffect();
        }
    }

    /// <summary>
    /// While overflow HP is active, OnDamage replaces the damage with its returned value. A result
    /// of 0 removes the overflow status if present and returns before the base call, so HP is
    /// untouched. Any other result goes on to normal HP loss.
    /// </summary>
    protected override void DecreaseHpAndShowHpBar(int damageValue, float displayTime, DamageData damage = null)
    {
        // オーバーフローHPが有効ならそちらからHPを減らす
        if (OverFlowHp.IsHpOverflow())
        {
            damageValue = OverFlowHp.OnDamage(damageValue);
            if (damageValue == 0)
            {
                // オーバーフローHPを削り切った場合
                // ステータスを削除する
                CharacterStatusHPOverflow overflow = GetStatus(Refer.Status.HPOverflowBarrier) as CharacterStatusHPOverflow;
                if (overflow != null)
                {
                    // 内部でUpdatePunicon()が呼ばれるのでここでは呼ばない
                    RemoveStatus(overflow);
                }
                return;
            }
        }

        // 通常のHP減少の処理
        base.DecreaseHpAndShowHpBar(damageValue, displayTime, damage);
    }

    /// <summary>
    /// Does nothing unless the controller is an on-screen user controller.
    /// </summary>
    private void UpdatePunicon(bool isPlayAnimation = true)
    {
        IOnScreenController.UserController onScreen = controller as IOnScreenController.UserController;
        if (onScreen != null)
        {
            onScreen.UpdatePunicon(isPlayAnimation);
        }
    }

    /// <summary>
    /// SP増加量取得
    /// </summary>
    private int GetAddSpValue(int skillId, bool isChanging = false)
    {
        // addValue accumulates the gain. pos is the lower bound, 1 normally and 0 under shield
        // boost. max is the upper bound applied at the clamp, and it stays Int32.MaxValue without
        // a cap.
        int addValue = 0;
        int pos = 1;
        int max = Int32.MaxValue;

        // カード補正
        CardModel.Param.ExtendData extendData = GetExtendData();

        // 武器使用時の最大シールドポイント取得
        if (GlobalDataManager.I.m_Player.info.sprCap != null
            && EquipWeapon != null)
        {
            int weaponType = (int)EquipWeapon.type;
            // The cap applies only when the weapon type is a valid index into sprCap, plus
            // sprMaxUp. Without a weapon or cap list, the bound stays unlimited.
            if (weaponType < GlobalDataManager.I.m_Player.info.sprCap.Count)
            {
                max = GlobalDataManager.I.m_Player.info.sprCap[(int)EquipWeapon.type] + sprMaxUp;
            }
        }

        // シールドブースト時の判定処理
        bool sprBoost = false;
        // Boost needs sprType 1 and a special action type from 35 to 38 inclusive. It removes the
        // share of MaxSp and the weapon base bonus and lowers the floor to 0.
        int specialActionType = InGameUtility.GetCharacterSpecialActionType(skillId);
        if (GlobalDataManager.I.m_Player.info.shiftAttackInfo.sprType == 1
            && (specialActionType >= 35 && specialActionType <= 38)) // 問題ないメソッドだが.net35なのでベタ入力
        {
            sprBoost = true;
            pos = 0;
        }

        // 無条件獲得
        int idx = -1;
        if (!sprBoost)
        {
            // Without boost, the unconditional gain is 3% of MaxSp passed through Util.Ftoi.
            addValue = Util.Ftoi(MaxSp * 0.03f);
        }

        // 通常攻撃
        idx = GetNormalAttackSkillIndex(skillId);
        if (EquipWeapon != null)
        {
            // The normal attack index is treated as 1-based here, so index 1 reads list position
            // 0, and any result outside the list adds nothing from card data.
            idx--;
            if (!sprBoost)
            {
                //武器タイプ?通常攻撃回数に応じたボーナス
                addValue += unit.Card.GetDefaultDataAttackBaseSPR(this.CurrentWeaponSubType);
            }

            // A non-empty card list replaces the default table completely. With that list present,
            // an out-of-range index gives no bonus at all, not the default.
            if (extendData != null && 0 < extendData.attack.normalAttackAddSPR.Count)
            {
                if (0 <= idx && idx < extendData.attack.normalAttackAddSPR.Count)
                {
                    addValue += extendData.attack.normalAttackAddSPR[idx];
                }
            }
            else
            {
                addValue += unit.Card.GetDefaultDataNomalAttackAddSPR(idx, this.CurrentWeaponSubType);
            }
        }

        addValue += sprUp;

        // 最大・最小値設定
        addValue = Mathf.Clamp(addValue, pos, max);

        // ジャスト回避攻撃時のSPR増加バフ
        if (IsJustDodgeAttack(skillId))
        {
            CharacterStatusCounterAttackBuff status = GetStatus(Refer.Status.CounterAttackBuff) as CharacterStatusCounterAttackBuff;
            if(status != null)
            {
                addValue += status.GetSprUpValue();
            }
        }

        // シールドレベル攻撃時のSPR増加バフ
        CharacterStatusShieldLevelBuff statusShieldLevelBuff = GetStatus(Refer.Status.ShieldLevelBuff) as CharacterStatusShieldLevelBuff;
        // When the regular shield level buff is absent, the KR variant is used, stored in the same
        // base-typed variable.
        if (statusShieldLevelBuff == null)
        {
            statusShieldLevelBuff = GetStatus(Refer.Status.KRShieldLevelBuff) as CharacterStatusKRShieldLevelBuff;
        }

        if (statusShieldLevelBuff != null)
        {
            // SPR増加
            addValue += statusShieldLevelBuff.GetSprByShieldLevelBuff();
            // パッシブスキルブースト
            if (hasShieldLevelBuffBoost)
            {
                // The passive boost counts only while a shield level buff is present.
                addValue += shieldLevelBuffBoostParam.sprUp;
            }
        }

        // 特殊攻撃
        idx = GetSpecialAttackSkillIndex(skillId);

        // スペシャルアクションSPR増加
        addValue += GetSpecialActionSPRUpValue(idx);

        // Card data for special attacks is preferred when its list is not empty, and its index is
        // mapped by GetSpecialAttackIdx. Otherwise the default table is read at idx - 1, but only
        // with a weapon equipped.
        if (extendData != null && 0 < extendData.attack.specialAttackAddSPR.Count)
        {
            var extendIdx = extendData.GetSpecialAttackIdx(idx);
            if (0 <= extendIdx && extendIdx < extendData.attack.specialAttackAddSPR.Count)
            {
                addValue += extendData.attack.specialAttackAddSPR[extendIdx];
            }
        }
        else if (EquipWeapon != null)
        {
            addValue += unit.Card.GetDefaultDataSpecialAttackAddSPR(idx - 1, CurrentWeaponSubType);
        }

        // 武器切り替え時のSPR増加値(カード効果)
        if (isChanging)
        {
            // Weapon-change bonus, added only when the caller passes isChanging.
            addValue += this.changeSprUpValue;
        }

        // 条件値の見直し。
        if (addValue < pos)
        {
            // Only the floor is applied again here. The cap is not checked again, so late bonuses
            // can stay above max.
            addValue = pos;
        }

        // 攻撃SPR減少
        if (BuffParams.addParam.attackSprDown > 0)
        {
            // The SPR penalty is applied after the floor, so the result can drop below pos to 0.
            // For example, 3 minus a penalty of 5 gives 0.
            addValue -= BuffParams.addParam.attackSprDown;
            addValue = Mathf.Max(0, addValue);
        }

        return addValue;
    }

    /// <summary>
    /// カウンター処理
    /// </summary>
    private void EvaluateCounter(int damageValue, DamageData damage)
    {
        // Counter damage, counter SP and KR stacking need damage that is not destruct damage, a
        // known attacker and a positive value.
        if (!damage.IsDestruct && damage.Attacker != null && damageValue > 0)
        {
            // カウンター
            if (CounterRate > 0)
            {
                AttackCollision.Attack atk = new AttackCollision.Attack();
                // Reflected damage is the taken damage times CounterRate. For example, 200 at rate
                // 0.5 gives 100, which is then dealt to the attacker against its own defence.
                atk.AttackValue = Util.Ftoi(damageValue * CounterRate);
                DamageData d = new DamageData();
                d.Setup(
                    atk,
                    null,
                    -1,
                    damage.Attacker.defence,
                    null,
                    false,
                    false,
                    false,
                    DamageFontBase.ColorType.ToEnemy,
                    true,
                    null
                );

                damage.Attacker.Damage(d);
            }

            // SP回復
            if (CounterSpRecoverValue > 0 && !damage.IsForcedCutSpAdd)
            {
                // Recorded first so the ready effect plays only when this SP gain makes a skill
                // usable.
                bool isCanUseSkill = CanUseSkill();
                AddSpProcess(Util.Ftoi(CounterSpRecoverValue), false, true, false);

                if (!isCanUseSkill && CanUseSkill())
                {
                    PlayCanUseSkillEffect();
                }
            }
            
            //『リヴォルフ・デュオ』への被弾蓄積
            if(IsKRHitDamageBuffValid())
            {
                // StackBuff reports whether this hit triggered the buff. Only then is the start
                // effect spawned at this player's origin, which follows position but not rotation.
                bool isBuff = OnKRHitDamageBuff.StackBuff();
                if(isBuff)
                {
                    //スタートエフェクト
                    int startEffect = 910000;
                    EffectController ec = Singleton<EffectManager>.I.Create(startEffect, myTransform);
                    if (ec != null)
                    {
                        ec.Parent = myTransform;
                        ec.LocalPosition = Vector3.zero;
                        ec.LocalScale = Vector3.one;
                        ec.isDependRotation = false;
                    }
                }
            }
        }

        // Damage gain and revenge race tracking skip slip damage, just guards, destruct damage and
        // parries.
        if (!damage.IsSlipDamage && !damage.IsJustGurd && !damage.IsDestruct && !damage.IsParry)
        {
            OnDamageGain();

            Character character = damage.Attacker as Character;
            // Races are recorded only from an enemy-team Character whose first race is above 0.
            // The list is replaced, and zero entries are dropped, so [3,0,5] is stored as [3,5].
            if (character != null
                && damage.Attacker.TeamID != this.TeamID
                && character.Races != null
                && character.Races.Count > 0
                && character.Races[0] > 0)
            {
                LastRevengeRaces.Clear();

                for (int i = 0; i < character.Races.Count; i++)
                {
                    int race = character.Races[i];
                    if (race != 0)
                    {
                        LastRevengeRaces.Add(race);
                    }
                }
            }
        }

        // Every status is told about every hit that is not absolute, even when the blocks above
        // did nothing.
        ForEachStatus(delegate (CharacterStatus s) { s.OnCounter(damage); });
    }

    /// <summary>
    /// スキル使用可能時のエフェクトを出力
    /// </summary>
    private void PlayCanUseSkillEffect()
    {
        // Parented to the player so the ready effect follows it.
        EffectController ec = Singleton<EffectManager>.I.Create(EffectManager.Effect.CanSkill, myTransform);
        if (ec != null)
        {
            ec.Parent = myTransform;
        }
    }

    /// <summary>
    /// ダメージボイス再生
    /// </summary>
    private void PlayDamageVoice()
    {
        // Range(0, 100) gives 0 to 99, so Damage1 and Damage2 each cover 33 values and Damage3
        // covers 34.
        int index = UnityEngine.Random.Range(0, 100);
        if (index < 33)
        {
            PlayVoice(SoundManager.VoiceType.Damage1);
        }
        else if (index < 66)
        {
            PlayVoice(SoundManager.VoiceType.Damage2);
        }
        else
        {
            PlayVoice(SoundManager.VoiceType.Damage3);
        }
    }

    /// <summary>
    /// 固定回復
    /// </summary>
    private void UpdateRegeneration()
    {
        // Ticks the base HP and SP regeneration and the extra entries. Passive-condition
        // regeneration also ticks, and an inactive condition gets isDisenable, so its effect stops
        // and its timer pauses.
        UpdateHpRegeneration(hpRegeneration);

        UpdateSpRegeneration(spRegeneration);

        if (hpspRegenerationEx != null)
        {
            for (int i = 0; i < hpspRegenerationEx.Count; i++)
            {
                HpSpRegenEx ex = hpspRegenerationEx[i];
                if (ex.isHp)
                {
                    UpdateHpRegeneration(ex.regen);
                }
                else
                {
                    UpdateSpRegeneration(ex.regen);
                }
            }
        }

        if (0 < passiveSkillStatusRateConditions.Count())
        {
            for (int i = 0; i < passiveSkillStatusRateConditions.Count; i++)
            {
                PassiveSkillStatusRateCondition passiveSkillStatusRateCondition = passiveSkillStatusRateConditions[i];
                bool isEffective = passiveSkillStatusRateCondition.IsEffective(this);

                if (passiveSkillStatusRateCondition.hpRegen != null)
                {
                    UpdateHpRegeneration(passiveSkillStatusRateCondition.hpRegen.regen, !isEffective);
                }

                if (passiveSkillStatusRateCondition.spRegen != null)
                {
                    UpdateSpRegeneration(passiveSkillStatusRateCondition.spRegen.regen, !isEffective);
                }
            }
        }
    }

    /// <summary>
    /// Stops effects only; the timers keep their values.
    /// </summary>
    private void StopAllRegenerationEffect()
    {
        StopRegenEffect(hpRegeneration);

        StopRegenEffect(spRegeneration);

        if (hpspRegenerationEx != null)
        {
            for (int i = 0; i < hpspRegenerationEx.Count; ++i)
            {
                var ex = hpspRegenerationEx[i];

                StopRegenEffect(ex.regen);
            }
        }

        if (0 < passiveSkillStatusRateConditions.Count())
        {
            for (int i = 0; i < passiveSkillStatusRateConditions.Count; i++)
            {
                PassiveSkillStatusRateCondition passiveSkillStatusRateCondition = passiveSkillStatusRateConditions[i];

                if (passiveSkillStatusRateCondition.hpRegen != null)
                {
                    StopRegenEffect(passiveSkillStatusRateCondition.hpRegen.regen);
                }

                if (passiveSkillStatusRateCondition.spRegen != null)
                {
                    StopRegenEffect(passiveSkillStatusRateCondition.spRegen.regen);
                }
            }
        }
    }

    /// <summary>
    /// A disabled source, a player unable to act or a forced disable stops the effect and returns
    /// before the timer advances. The timer then holds its value until the source is active again.
    /// </summary>
    private void UpdateHpRegeneration(RegenerationClass regen, bool isDisenable = false)
    {
        if (regen == null)
        {
            return;
        }

        if (regen.isEnable && !IsPredactionUnableAct() && !isDisenable)
        {
            if (regen.ec == null)
            {
                PlayRegenEffect(regen);
            }
        }
        else
        {
            if (regen.ec != null)
            {
                StopRegenEffect(regen);
            }
            return;
        }

        // The timer is reset to 0, not reduced by the interval, so leftover time is lost. With an
        // interval of 1.0 and 0.4-second frames, it reads 0.4, 0.8, then 1.2, which heals and goes
        // back to 0.
        regen.timer += Singleton<TimeManager>.I.DeltaTime3D;
        if (regen.timer > regen.intervalTime)
        {
            regen.timer = 0;

            int value = regen.GetCurrentValue(MaxHp);
            if (value > 0)
            {
                HealData heal = new HealData(value, true, this);
                Heal(heal);
            }
        }
    }

    /// <summary>
    /// Works like the HP version but measures the value against MaxSp and heals SP on this player.
    /// </summary>
    private void UpdateSpRegeneration(RegenerationClass regen, bool isDisenable = false)
    {
        if (regen == null)
        {
            return;
        }

        if (regen.isEnable && !IsPredactionUnableAct() && !isDisenable)
        {
            if (regen.ec == null)
            {
                PlayRegenEffect(regen);
            }
        }
        else
        {
            if (regen.ec != null)
            {
                StopRegenEffect(regen);
            }
            return;
        }

        regen.timer += Singleton<TimeManager>.I.DeltaTime3D;
        if (regen.timer > regen.intervalTime)
        {
            regen.timer = 0;

            int value = regen.GetCurrentValue(MaxSp);
            if (value > 0)
            {
                SpHealData heal = new SpHealData(value, true, Refer.AttackTarget.Myself, this);
                SpHeal(heal, false, true);
            }
        }
    }

    /// <summary>
    /// Creates an effect only when an effect id is set and none is live. The effect is moved to the
    /// target cursor, scaled by the player's radius, kept free of parent scale and rotation, and
    /// then synced to the server.
    /// </summary>
    private void PlayRegenEffect(RegenerationClass regen)
    {
        if (regen.effectId > 0 && regen.ec == null)
        {
            regen.ec = Singleton<EffectManager>.I.Create(regen.effectId, myTransform);
            if (regen.ec != null)
            {
                regen.ec.Parent = GetTargetCursorTransform();
                regen.ec.LocalPosition = Vector3.zero;
                regen.ec.LocalScale = Vector3.one * GetRadius();
                regen.ec.isDependScale = false;
                regen.ec.isDependRotation = false;

                // サーバー側でも再生して同期を取るようにする
                CharacterEffect.SyncRegenEffect(this);
            }
        }
    }

    /// <summary>
    /// The reference is cleared even when the effect is unmanaged, so the next active update can
    /// create a new one.
    /// </summary>
    private void StopRegenEffect(RegenerationClass regen)
    {
        if (regen.effectId > 0 && regen.ec != null)
        {
            if (regen.ec.isManaged)
            {
                Singleton<EffectManager>.I.Destroy(regen.ec);
            }

            regen.ec = null;
        }
    }

    /// <summary>
    /// The three bonus tables are cleared and rebuilt on every call, so they hold only conditions
    /// that are active right now.
    /// </summary>
    private void UpdateSpecialActionUp()
    {
        ConditionSpecialActionElementDamageUpRate.Clear();
        ConditionSpecialActionDamageUpRate.Clear();
        ConditionSpecialActionSPRUpValue.Clear();

        if (0 < passiveSkillStatusRateConditions.Count())
        {
            for (int i = 0; i < passiveSkillStatusRateConditions.Count; i++)
            {
                PassiveSkillStatusRateCondition passiveSkillStatusRateCondition = passiveSkillStatusRateConditions[i];
                bool isEffective = passiveSkillStatusRateCondition.IsEffective(this);

                if (passiveSkillStatusRateCondition.specialActionUp != null)
                {
                    UpdateSpecialActionUp(passiveSkillStatusRateCondition.specialActionUp, !isEffective);
                }
            }
        }
    }

    /// <summary>
    /// A targetJob of 0 or less applies to any weapon type. Bonuses for the same action type add
    /// up, so two conditions of +5 for one type give 10.
    /// </summary>
    private void UpdateSpecialActionUp(PassiveSkill.SpecialActionUp special, bool isDisenable)
    {
        if (isDisenable)
        {
            return;
        }
        if (special == null)
        {
            return;
        }
        int weaponType = InGameUtility.GetWeaponType(unit.Weapon.weaponId);
        if (special.targetJob > 0 && special.targetJob != weaponType)
        {
            return;
        }
        foreach (int specialActionType in special.specialActionSPRUpTypes)
        {
            if (ConditionSpecialActionSPRUpValue.ContainsKey(specialActionType))
            {
                ConditionSpecialActionSPRUpValue[specialActionType] += special.specialActionSPRUpValue;
            }
            else
            {
                ConditionSpecialActionSPRUpValue.Add(specialActionType, special.specialActionSPRUpValue);
            }
        }

        foreach (int specialActionType in special.specialActionDamageUpTypes)
        {
            if (ConditionSpecialActionDamageUpRate.ContainsKey(specialActionType))
            {
                ConditionSpecialActionDamageUpRate[specialActionType] += special.specialActionDamageUpRate;
            }
            else
            {
                ConditionSpecialActionDamageUpRate.Add(specialActionType, special.specialActionDamageUpRate);
            }
        }

        foreach (int specialActionType in special.specialActionElementDamageUpTypes)
        {
            float rate = special.specialActionElementDamageUpRate;
            if (ConditionSpecialActionElementDamageUpRate.ContainsKey(specialActionType))
            {
                ConditionSpecialActionElementDamageUpRate[specialActionType] += rate;
            }
            else
            {
                ConditionSpecialActionElementDamageUpRate.Add(specialActionType, rate);
            }
        }
    }

    /// <summary>
    /// Runs only on the original or standalone instance, for a living enemy puppet. The puppet dies
    /// when its ringleader object is missing or dead.
    /// </summary>
    private void UpdatePuppet()
    {
        if(!IsStandalone && !IsOriginal)
        {
            return;
        }

        if(!IsEnemyPuppet)
        {
            return;
        }

        if(IsDead())
        {
            return;
        }

        StageObject ringleaderObject = Singleton<StageManager>.I.GetStageObject(puppetRingleaderObjectId); 
        if(null == ringleaderObject || ringleaderObject.IsDead())
        {
            Death();
        }
    }
};
