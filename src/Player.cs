/*
 * Folds a Player's passive skills into its combat state in a single pass.
 * SetupParameterFromPassiveSkill first resets the buff containers through their Init calls, then
 * walks PassiveSkills once. Along the way it sums flat and rate bonuses, appends conditional and
 * triggered effects to lists, fills kill, damage and action-skill buff containers, blocks status
 * ailments and, in game only, attaches components. After the loop it builds the element-critical
 * array, adds quest boosts for non-enemies, converts the float accumulators and caps SP cost
 * reduction at 1. Other Player members read the fields and lists filled here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Refer;
using UnityEngine;

public partial class Player : Character {
    /// <summary>
    /// Sums every passive skill into this Player's fields. Sums only grow across skills, several
    /// flags only ever turn on, and some single-value fields are overwritten, so the last skill
    /// that carries them wins. Containers that are reset here start empty on each call;
    /// accumulating fields not reset here keep whatever value they had before the call.
    /// </summary>
    private void SetupParameterFromPassiveSkill() {
        // With no skill list the method returns before any Init call, so the buff containers and
        // element-critical data keep their previous state.
        if (PassiveSkills == null) {
            return;
        }

        // These initialisers run before the loop because it appends to the containers they set up,
        // for example SetCounterBuff on OnSpecialActionBuff and AddBuffParam on OnKillBuff.
        InitParameterFromPassiveSkill();
        InitBadStatusKiller();
        InitKillBuff();
        InitOnDamageBuff();
        InitOnActionSkillBuff();
        OnSpecialActionBuff.Init(this);
        OnSpecialActionAreaEffect.Init(this);
        InitMentalUpsage();
        BuffParams.Init(this);
        // Cleared so that a skill set with no positive element-critical entry leaves null, not an
        // array from an earlier call.
        elementCriticalBaseDamageUp = null;
        InitKRHitDamageBuff();
        InitKRActionSkillBuff();

        // Local accumulators. They are converted into HealUpValue, sprUpValue and sprMaxUpValue
        // only after the loop and the quest boosts.
        float healUp = 0f;
        float sprUp = 0f;
        float sprMaxUp = 0f;
        // Created lazily on the first positive element-critical entry, so it stays null when no
        // skill has one.
        List<ElementCriticalData> elementCriticalList = null;
        
        for (var i = 0; i < PassiveSkills.Count; ++i) {
            var passiveSkill = PassiveSkills[i];

            // ValueType decides whether a skill's stat fields count as flat values or as rates.
            // Each skill feeds only one of the two sets, and a ValueType that is neither Value nor
            // Rate adds nothing in this switch.
            switch ((Refer.ValueType)passiveSkill.ValueType) {
                case Refer.ValueType.Value:
                    hpUpValue += passiveSkill.HpUpValue;
                    spUpValue += passiveSkill.SpUpValue;
                    atkUpValue += passiveSkill.AtkUpValue;
                    defUpValue += passiveSkill.DefUpValue;
                    hitUpValue += passiveSkill.HitUpValue;
                    healUp += passiveSkill.HealUpValue;
                    sprUp += passiveSkill.AttackSprUpValue;
                    sprMaxUp += passiveSkill.AttackSprMaxUpValue;
                    BuffTimeUpValue += passiveSkill.BuffTimeUpValue;
                    SkillCoolTimeValue += passiveSkill.SkillCoolTimeValue;
                    sensorUpValue += passiveSkill.SensorUpValue;
                    shieldUpValue += passiveSkill.ShieldUpValue;
                    shieldSPRUpValue += passiveSkill.ShieldSPRUpValue;
                    changeSprUpValue += passiveSkill.ChangeSPRUpValue;
                    break;
                case Refer.ValueType.Rate:
                    // Rate fields are added as stored. The tribe, job and character group-ups
                    // further down divide their numbers by 100 before adding them to the same rate
                    // fields.
                    ActionSkillDamageRateKr += passiveSkill.KrActionSkillDamageRate;
                    hpUpRate += passiveSkill.HpUpRate;
                    spUpRate += passiveSkill.SpUpRate;
                    atkUpRate += passiveSkill.AtkUpRate;
                    defUpRate += passiveSkill.DefUpRate;
                    hitUpRate += passiveSkill.HitUpRate;
                    BuffTimeUpRate += passiveSkill.BuffTimeUpRate;
                    BuffForceTimeUpRate += passiveSkill.BuffForceTimeUpRate;
                    SkillCoolTimeRate += passiveSkill.SkillCoolTimeRate;
                    BuffBoostRate += passiveSkill.BuffBoostRate;
                    OrchestraBuffBoostRate += passiveSkill.OrchestraBuffBoostRate;
                    HealUpRate += passiveSkill.HealUpRate;
                    sensorUpRate += passiveSkill.SensorUpRate;
                    shieldUpRate += passiveSkill.ShieldUpRate;
                    BackAttackDamageUpRate += passiveSkill.BackAttackDamageUpRate;
                    CounterAttackDamageUpRate += passiveSkill.CounterAttackDamageUpRate;
                    CounterAttackElementUpRate += passiveSkill.CounterAttackElementUpRate;
                    // The counter timing rates come from the nested counterTimeUp data, not from
                    // top-level skill fields.
                    JustTouchTimeUpRate += passiveSkill.counterTimeUp.justTouchTimeUpRate;
                    JustDodgeColliderSizeUpRate += passiveSkill.counterTimeUp.justDodgeColliderSizeUpRate;
                    spDistributeRate += passiveSkill.SpDistributeRate;
                    criticalActionDamageUpRate += passiveSkill.CriticalActionDamageUpRate;
                    criticalNormalDamageUpRate += passiveSkill.CriticalNormalDamageUpRate;
                    CriticalOccurrenceUpRate += passiveSkill.CriticalOccurrenceUpRate;
                    AtkNormDamageUpRate += passiveSkill.AtkNormDamageUpRate;
                    FaintUpRate += passiveSkill.FaintUpRate;
                    break;
            }

            // Zero means no override. Any non-zero actionId replaces the current one, so the last
            // skill in the list that has one decides rollingActionId.
            if (passiveSkill.counterTimeUp.actionId != 0) {
                rollingActionId = passiveSkill.counterTimeUp.actionId;
            }

            // A category 135 skill whose first number is 0 is set up at once as an always-valid
            // HP-condition skill. Nums.Count is checked first so that an empty list never reaches
            // Nums[0].
            if (passiveSkill.Category == 135 && passiveSkill.Nums.Count > 0 && passiveSkill.Nums[0] == 0) {
                if (passiveSkill.HPConditionParamUp != null) {
                    passiveSkill.HPConditionParamUp.SetupAlwaysValidHpConditionSkill(this);
                }
            }

            // These sums ignore ValueType and apply to every skill. SpLeakRate works against
            // SpOffRate: a skill with 0.2 off and 0.05 leak raises SpCostReductionRate by 0.15.
            SpCostReductionRate += passiveSkill.SpOffRate;
            SpCostReductionRate -= passiveSkill.SpLeakRate;
            changeCostReductionRate += passiveSkill.ChangeSpOffRate;
            damageTakenOffRate += passiveSkill.DamageOffRate;
            damageTakenOffFlyingRate += passiveSkill.DamageOffWhileFlyingRate;
            damageHpAbsorptionRate += passiveSkill.HpAbsorptionRate;
            damageHpAbsorptionRateWithChange += passiveSkill.hpAbsorptionRateWithChange;
            CounterRate += passiveSkill.CounterRate;
            CounterSpRecoverValue += passiveSkill.CounterSpRecoverValue;
            DtBarrierAttackVal += passiveSkill.DtBarrierAttackVal;

            // Hate is split like the stats above: Value skills add a flat amount to AddHatePlus
            // and Rate skills add to AddHateRatio.
            switch ((Refer.ValueType)passiveSkill.ValueType) {
                case Refer.ValueType.Value:
                    AddHatePlus += passiveSkill.HateAddValue;
                    break;
                case Refer.ValueType.Rate:
                    AddHateRatio += passiveSkill.HateAddRate;
                    break;
            }

            // HP regeneration follows the same split, into a base value or a base rate on
            // hpRegeneration.
            switch ((Refer.ValueType)passiveSkill.ValueType) {
                case Refer.ValueType.Value:
                    hpRegeneration.baseValue += passiveSkill.HpRegenerationValue;
                    break;
                case Refer.ValueType.Rate:
                    hpRegeneration.baseRate += passiveSkill.HpRegenerationRate;
                    break;
            }

            // Action skill, attack speed and move speed rates are summed for every skill whatever
            // its ValueType.
            ActionSkillBuffRate += passiveSkill.ActionSkillBuffRate;
            AttackSpeedRate += passiveSkill.AttackSpeedUp;
            AddSpeedRate += passiveSkill.MoveSpeedUp;
            if (passiveSkill.HasReduceChargeTime) {
                reduceChargeTimeRate += passiveSkill.reduceChargeTimeRate;
            }
            if (passiveSkill.HasReduceComboCharge) {
                ReduceComboChargeNum += passiveSkill.reduceComboChargeNum;
            }
            // A chargeMode of -1 marks charge-up data that must be skipped. Otherwise Set fills a
            // new ChargeUpInfo from the skill's data and that object goes into chargeUpInfos.
            if (passiveSkill.ChargeUp != null && passiveSkill.ChargeUp.chargeMode != -1) {
                var info = new PassiveSkill.ChargeUpInfo();
                info.Set(passiveSkill.ChargeUp);
                chargeUpInfos.Add(info);
            }
            // The skill's own chargeLevelDamageUp object is stored, not a new one, so the list and
            // the skill point to the same instance.
            if (passiveSkill.chargeLevelDamageUp != null) {
                m_chargeLevelDamageUpInfoList.Add(passiveSkill.chargeLevelDamageUp);
            }
            if (passiveSkill.ChargeParamUp != null && passiveSkill.ChargeParamUp.chargeMode != -1) {
                var info = new PassiveSkill.ChargeParamUpInfo();
                info.Set(passiveSkill.ChargeParamUp);
                chargeParamUpInfos.Add(info);
            }
            // Only positive recovery rates are added, so a zero or negative entry cannot lower the
            // guard and parry totals.
            if (passiveSkill.JustGuardHpRecoverRate > 0) {
                justGuardHpRecoverRate += passiveSkill.JustGuardHpRecoverRate;
            }
            if (passiveSkill.JustGuardSpRecoverRate > 0) {
                justGuardSpRecoverRate += passiveSkill.JustGuardSpRecoverRate;
            }
            if (passiveSkill.ParryHpRecoverRate > 0) {
                parryHpRecoverRate += passiveSkill.ParryHpRecoverRate;
            }
            if (passiveSkill.ParrySpRecoverRate > 0) {
                parrySpRecoverRate += passiveSkill.ParrySpRecoverRate;
            }

            // The flag turns on with the first such skill and never goes off in this method, while
            // the five ratios keep summing across skills.
            if (passiveSkill.HasShieldLevelBuffBoost) {
                hasShieldLevelBuffBoost = true;
                shieldLevelBuffBoostParam.actionSkillUpRatio += passiveSkill.shieldLevelBuffBoostParam.actionSkillUpRatio;
                shieldLevelBuffBoostParam.atkSpeedUpRaio += passiveSkill.shieldLevelBuffBoostParam.atkSpeedUpRaio;
                shieldLevelBuffBoostParam.damageCutUpRatio += passiveSkill.shieldLevelBuffBoostParam.damageCutUpRatio;
                shieldLevelBuffBoostParam.moveUpRatio += passiveSkill.shieldLevelBuffBoostParam.moveUpRatio;
                shieldLevelBuffBoostParam.sprUp += passiveSkill.shieldLevelBuffBoostParam.sprUp;
            }
            // Guard works the same way: hasGuard latches true and guardRate sums.
            if (passiveSkill.HasGuard) {
                hasGuard = true;
                guardRate += passiveSkill.GuardRate;
            }

            // The instant-death flag latches true and the rate sums over every skill that has it.
            if (passiveSkill.HasInstantDeath) {
                HasInstantDeath = true;
                InstantDeathRate += passiveSkill.InstantDeathRate;
            }

            // Only reached when EnableSpreadBuff is true, so the result is simply true from the
            // first such skill onward.
            if (passiveSkill.EnableSpreadBuff) {
                m_EnableSpreadReinforcement = m_EnableSpreadReinforcement || passiveSkill.EnableSpreadBuff;
            }

            // Penetration handling is left to UpdatePassiveSkillPenetrate for any skill whose
            // penetrateType is not None.
            if (passiveSkill.penetrateType != PassiveSkill.CharacterType.None) {
                UpdatePassiveSkillPenetrate(passiveSkill);
            }

            // Pinch and enough conditions share one class, told apart by the last argument: true
            // for the low-HP pinch case, false for the high-HP enough case.
            if (passiveSkill.HasHpPinch) {
                var condition = new PassiveSkillHpCondition(passiveSkill.PinchHpRate, passiveSkill.PinchHpParamUp, true);
                passiveSkillStatusRateConditions.Add(condition);
            }
            if (passiveSkill.HasHpEnough) {
                var condition = new PassiveSkillHpCondition(passiveSkill.EnoughHpRate, passiveSkill.EnoughHpParamUp, false);
                passiveSkillStatusRateConditions.Add(condition);
            }
            // Multi-SP pinch and enough conditions each get their own object holding the trigger
            // SP rate and the normal and action-skill boosts, kept in separate lists.
            if (passiveSkill.HasMultiSpPinch) {
                var condition = new PassiveSkillMultiSpCondition();
                condition.invokeSpRate = passiveSkill.MultiPinchSpRate;
                condition.normDamageBoostRate = passiveSkill.MultiSpPinchAttackBoostRate;
                condition.actionSkillBoostRate = passiveSkill.MultiSpPinchActionBoostRate;
                multiSpPinchConditions.Add(condition);
            }
            if (passiveSkill.HasMultiSpEnough) {
                var condition = new PassiveSkillMultiSpCondition();
                condition.invokeSpRate = passiveSkill.MultiEnoughSpRate;
                condition.normDamageBoostRate = passiveSkill.MultiSpEnoughAttackBoostRate;
                condition.actionSkillBoostRate = passiveSkill.MultiSpEnoughActionBoostRate;
                multiSpEnoughConditions.Add(condition);
            }
            // One StatusAilmentCondition holds both the up and the down entries; it is made by
            // whichever of the two branches runs first.
            if (passiveSkill.HasStatusAilmentUp) {
                if (statusAilmentCondtions == null) {
                    statusAilmentCondtions = new StatusAilmentCondition();
                }
                var condition = new StatusAilmentCondition.StatusUp(passiveSkill);
                statusAilmentCondtions.AddConditionStatusUp(condition);
            }
            if (passiveSkill.HasStatusAilmentDown) {
                if (statusAilmentCondtions == null) {
                    statusAilmentCondtions = new StatusAilmentCondition();
                }
                var condition = new StatusAilmentCondition.StatusDown(passiveSkill);
                statusAilmentCondtions.AddConditionStatusDown(condition);
            }
            // Each race-killer skill adds its own entry, so two skills with the same group id give
            // two entries.
            if (passiveSkill.HasRaceKiller) {
                var data = new RaceKillerSkillData();
                data.groupId = passiveSkill.RaceKillerGroupId;
                psRaceKillerSkillData.Add(data);
            }

            // Only target statuses below 279 are written. Reaching this point sets
            // HasBadStatusKiller, and the ratio is added onto the slot, so two skills aimed at the
            // same status stack.
            if (passiveSkill.BadStatusKiller != null && passiveSkill.BadStatusKiller.IsActive) {
                var status = passiveSkill.BadStatusKiller.TargetStatus;
                if (status < 279) {
                    HasBadStatusKiller = true;
                    BadStatusKiller[status] += passiveSkill.BadStatusKiller.Ratio;
                }
            }

            // The multi version applies the same bound (at most 278, the same range as above) to
            // each target in turn, adding one shared ratio to every accepted slot.
            if (passiveSkill.MultiBadStatusKiller != null && passiveSkill.MultiBadStatusKiller.IsActive) {
                foreach (var targetStatus in passiveSkill.MultiBadStatusKiller.TargetStatuses) {
                    if (targetStatus <= 278) {
                        HasBadStatusKiller = true;
                        BadStatusKiller[targetStatus] += passiveSkill.MultiBadStatusKiller.Ratio;
                    }
                }
            }

            // A target of 0 expands to every entry of badStatuses. With targets [0, 5] and three
            // entries in badStatuses, the info gets four targets, and 5 appears twice if
            // badStatuses already holds it.
            if (passiveSkill.BadStatusKillerElement != null) {
                HasBadStatusKillerElement = true;
                List<int> targetStatuses = passiveSkill.BadStatusKillerElement.TargetStatuses;
                BadStatusKillerElementInfo badStatusKillerElementInfo = new BadStatusKillerElementInfo();
                badStatusKillerElementInfo.Ratio = passiveSkill.BadStatusKillerElement.Ratio;
                for (int j = 0; j < targetStatuses.Count; j++) {
                    if (targetStatuses[j] == 0) {
                        for (int k = 0; k < badStatuses.Length; k++) {
                            badStatusKillerElementInfo.TargetStatuses.Add((int)badStatuses[k]);
                        }
                    } else {
                        badStatusKillerElementInfo.TargetStatuses.Add(targetStatuses[j]);
                    }
                }
                BadStatusKillerElementInfoList.Add(badStatusKillerElementInfo);
            }
            // Each kill-gain skill becomes its own entry with the interval count, effect id, and
            // HP and SP gains as rate and value.
            if (passiveSkill.HasKillGain) {
                var multiKillGain = new PassiveSkillKillGain();
                multiKillGain.intervalKillGainCount = passiveSkill.IntervalKillGainCount;
                multiKillGain.gainEffectId = passiveSkill.GainEffectId;
                multiKillGain.hpKillGainRate = passiveSkill.HPKillGainRate;
                multiKillGain.hpKillGainValue = passiveSkill.HPKillGainValue;
                multiKillGain.spKillGainRate = passiveSkill.SPKillGainRate;
                multiKillGain.spKillGainValue = passiveSkill.SPKillGainValue;
                multiKillGainConditions.Add(multiKillGain);
            }
            // Kill buffs are added only when OnKillBuff exists. The stat, special and element
            // kinds each become a separate unit in the same container, and each unit carries its
            // own BuffCountMax.
            if (OnKillBuff != null) {
                if (passiveSkill.HasKillBuff && passiveSkill.OnKillBuff != null) {
                    hasKillBuff = true;
                    KillBuffParam killBuff = OnKillBuff;
                    var param = new KillBuffParamUnit();
                    param.BuffCountMax = passiveSkill.OnKillBuff.buffLimitCount;
                    param.addAtkRateUnit = passiveSkill.OnKillBuff.atkUpRate;
                    param.addDefRateUnit = passiveSkill.OnKillBuff.defUpRate;
                    param.addHitRateUnit = passiveSkill.OnKillBuff.hitUpRate;
                    param.addAtkValueUnit = passiveSkill.OnKillBuff.atkUpValue;
                    param.addDefValueUnit = passiveSkill.OnKillBuff.defUpValue;
                    param.addHitValueUnit = passiveSkill.OnKillBuff.hitUpValue;
                    param.addAtkSpeedRateUnit = passiveSkill.OnKillBuff.atkSpeedUpRate;
                    param.addMoveSpeedRateUnit = passiveSkill.OnKillBuff.moveSpeedUpRate;
                    killBuff.AddBuffParam(param);
                }
                if (passiveSkill.HasKillSpecialBuff && passiveSkill.OnKillSpecialBuff != null) {
                    hasKillBuff = true;
                    KillBuffParam killBuff2 = OnKillBuff;
                    var param2 = new KillBuffParamUnit();
                    param2.BuffCountMax = passiveSkill.OnKillSpecialBuff.buffLimitCount;
                    param2.addDamageCutRateUnit = passiveSkill.OnKillSpecialBuff.damageCutRate;
                    param2.addHealUpRateUnit = passiveSkill.OnKillSpecialBuff.healUpRate;
                    param2.addActionSkillDamageRateUnit = passiveSkill.OnKillSpecialBuff.actionSkillDamageRate;
                    param2.addActionSkillRateUnit = passiveSkill.OnKillSpecialBuff.actionSkillRate;
                    param2.addSpOffRateUnit = passiveSkill.OnKillSpecialBuff.spOffRate;
                    killBuff2.AddBuffParam(param2);
                }
                // The element kill buff copies six slots from the skill's normal and action-skill
                // element arrays into the unit's arrays.
                if (passiveSkill.HasKillElementParam && passiveSkill.OnKillElementParam != null) {
                    hasKillBuff = true;
                    var param3 = new KillBuffParamUnit();
                    param3.BuffCountMax = passiveSkill.OnKillElementParam.buffLimitCount;
                    for (int j = 0; j < 6; ++j) {
                        param3.addElementNormalUpRateUnitArray[j] = passiveSkill.OnKillElementParam.ElementNormalUpRateArray[j];
                        param3.addElementActionSkillUpRateUnitArray[j] = passiveSkill.OnKillElementParam.ElementActionSkillUpRateArray[j];
                    }
                    OnKillBuff.AddBuffParam(param3);
                }
            }
            // On-damage buffs need both the OnDamageBuff container and the skill's flag and data.
            // Each skill adds one unit with its own count limit.
            if (OnDamageBuff != null && passiveSkill.HasOnDamageBuff && passiveSkill.OnDamageParam != null) {
                hasOnDamageBuff = true;
                OnDamageBuffParam onDamageBuff = OnDamageBuff;
                var param4 = new OnDamageBuffUnit();
                param4.BuffCountMax = passiveSkill.OnDamageParam.buffLimitCount;
                param4.addAtkRateUnit = passiveSkill.OnDamageParam.atkUpRate;
                param4.addDefRateUnit = passiveSkill.OnDamageParam.defUpRate;
                param4.addHitRateUnit = passiveSkill.OnDamageParam.hitUpRate;
                param4.addAtkValueUnit = passiveSkill.OnDamageParam.atkUpValue;
                param4.addDefValueUnit = passiveSkill.OnDamageParam.defUpValue;
                param4.addHitValueUnit = passiveSkill.OnDamageParam.hitUpValue;
                param4.addAtkSpeedRateUnit = passiveSkill.OnDamageParam.atkSpeedUpRate;
                param4.addMoveSpeedRateUnit = passiveSkill.OnDamageParam.moveSpeedUpRate;
                onDamageBuff.AddBuffParam(param4);
            }
            // Both action-skill buff kinds go into the same OnActionSkillBuff container. The first
            // carries stat and speed rates, the second damage cut, healing, action skill and SP
            // cost rates.
            if (OnActionSkillBuff != null) {
                if (passiveSkill.HasOnActionSkillBuff && passiveSkill.OnActionSkillBuff != null) {
                    hasOnActionSkillBuff = true;
                    OnActionSkillBuffParam onActionSkillBuff = OnActionSkillBuff;
                    var param5 = new ActionSkillBuffParamUnit();
                    param5.BuffCountMax = passiveSkill.OnActionSkillBuff.buffLimitCount;
                    param5.addAtkRateUnit = passiveSkill.OnActionSkillBuff.atkUpRate;
                    param5.addDefRateUnit = passiveSkill.OnActionSkillBuff.defUpRate;
                    param5.addHitRateUnit = passiveSkill.OnActionSkillBuff.hitUpRate;
                    param5.addAtkValueUnit = passiveSkill.OnActionSkillBuff.atkUpValue;
                    param5.addDefValueUnit = passiveSkill.OnActionSkillBuff.defUpValue;
                    param5.addHitValueUnit = passiveSkill.OnActionSkillBuff.hitUpValue;
                    param5.addAtkSpeedRateUnit = passiveSkill.OnActionSkillBuff.atkSpeedUpRate;
                    param5.addMoveSpeedRateUnit = passiveSkill.OnActionSkillBuff.moveSpeedUpRate;
                    onActionSkillBuff.AddBuffParam(param5);
                }
                if (passiveSkill.HasOnActionSkillBuff2 && passiveSkill.OnActionSkillBuff2 != null) {
                    hasOnActionSkillBuff = true;
                    OnActionSkillBuffParam onActionSkillBuff2 = OnActionSkillBuff;
                    var param6 = new ActionSkillBuffParamUnit();
                    param6.BuffCountMax = passiveSkill.OnActionSkillBuff2.buffLimitCount;
                    param6.addDamageCutRateUnit = passiveSkill.OnActionSkillBuff2.damageCutRate;
                    param6.addHealUpRateUnit = passiveSkill.OnActionSkillBuff2.healUpRate;
                    param6.addActionSkillDamageRateUnit = passiveSkill.OnActionSkillBuff2.actionSkillDamageRate;
                    param6.addActionSkillRateUnit = passiveSkill.OnActionSkillBuff2.actionSkillRate;
                    param6.addSpOffRateUnit = passiveSkill.OnActionSkillBuff2.spOffRate;
                    onActionSkillBuff2.AddBuffParam(param6);
                }
            }
            // The two KR buff kinds follow the same pattern: each needs its container, the skill
            // flag and non-null data, and adds one unit with buffCountMax as its limit.
            if (OnKRHitDamageBuff != null && passiveSkill.HasKRHitDamageBuffUp && passiveSkill.OnKRHitDamageBuffUp != null) {
                hasKRHitDamageBuff = true;
                KRHitDamageBuffParam krHitDamageBuff = OnKRHitDamageBuff;
                var param = new KRHitDamageBuffParamUnit();
                param.BuffCountMax = passiveSkill.OnKRHitDamageBuffUp.buffCountMax;
                param.addDefRateUnit = passiveSkill.OnKRHitDamageBuffUp.defUpRate;
                param.addDamageCutRateUnit = passiveSkill.OnKRHitDamageBuffUp.damageCutRate;
                param.addAtkRateUnit = passiveSkill.OnKRHitDamageBuffUp.atkUpRate;
                param.addSprValueUnit = passiveSkill.OnKRHitDamageBuffUp.sprUpValue;
                param.addAttackBuffRateUnit = passiveSkill.OnKRHitDamageBuffUp.attackBuffUpRate;
                param.addActionBuffRateUnit = passiveSkill.OnKRHitDamageBuffUp.actionBuffUpRate;
                param.addHitRateUnit = passiveSkill.OnKRHitDamageBuffUp.hitUpRate;
                param.addAtkSpeedRateUnit = passiveSkill.OnKRHitDamageBuffUp.atkSpeedUpRate;
                param.addMoveSpeedRateUnit = passiveSkill.OnKRHitDamageBuffUp.moveSpeedUpRate;
                param.addSpOffRateUnit = passiveSkill.OnKRHitDamageBuffUp.spOffRate;
                krHitDamageBuff.AddBuffParam(param);
            }
            if (OnKRActionSkillBuff != null && passiveSkill.HasKRActionSkillBuffUp && passiveSkill.OnKRActionSkillBuffUp != null) {
                hasKRActionSkillBuff = true;
                KRActionSkillBuffParam krActionSkillBuff = OnKRActionSkillBuff;
                var param = new KRActionSkillBuffParamUnit();
                param.BuffCountMax = passiveSkill.OnKRActionSkillBuffUp.buffCountMax;
                param.addAtkRateUnit = passiveSkill.OnKRActionSkillBuffUp.atkUpRate;
                param.addSprValueUnit = passiveSkill.OnKRActionSkillBuffUp.sprUpValue;
                param.addDefRateUnit = passiveSkill.OnKRActionSkillBuffUp.defUpRate;
                param.addDamageCutRateUnit = passiveSkill.OnKRActionSkillBuffUp.damageCutRate;
                param.addAttackBuffRateUnit = passiveSkill.OnKRActionSkillBuffUp.attackBuffUpRate;
                param.addActionBuffRateUnit = passiveSkill.OnKRActionSkillBuffUp.actionBuffUpRate;
                param.addHitRateUnit = passiveSkill.OnKRActionSkillBuffUp.hitUpRate;
                param.addAtkSpeedRateUnit = passiveSkill.OnKRActionSkillBuffUp.atkSpeedUpRate;
                param.addMoveSpeedRateUnit = passiveSkill.OnKRActionSkillBuffUp.moveSpeedUpRate;
                param.addSpOffRateUnit = passiveSkill.OnKRActionSkillBuffUp.spOffRate;
                krActionSkillBuff.AddBuffParam(param);
            }
            // The special action buff and area effect objects were initialised at the top of the
            // method, and each matching skill hands its parameters to them.
            if (passiveSkill.HasSpecialActionBuff) {
                hasSpecialActionBuff = true;
                OnSpecialActionBuff.SetCounterBuff(passiveSkill.specialActionBuffParam);
            }
            if (passiveSkill.HasSpecialActionAreaEffect) {
                hasSpecialActionAreaEffect = true;
                OnSpecialActionAreaEffect.SetAreaEffect(passiveSkill.specialActionAreaEffectParam);
            }
            // Passing the field by ref lets the setup helper assign OnStartUpBuff itself. The
            // getter is called once for the test and once for the value.
            if (passiveSkill.GetStartUpBuffParam() != null) {
                var startUpBuffParam = passiveSkill.GetStartUpBuffParam(); 
                SetupPassiveSkillBuffParam(startUpBuffParam.buffParam, ref OnStartUpBuff, startUpBuffParam.effectId);
            }
            if (passiveSkill.GetResidentBuffParam() != null) {
                var resiId = passiveSkill.GetResidentBuffParam();
                SetupPassiveSkillBuffParam(resiId.buffParam, ref OnResidentBuff, resiId.effectId);
            }
            // Attack-hit buffs go through a local that starts as null and is filled by the helper.
            // It is then stored together with its parameters in psAttackHitParam, which is created
            // on first use and also takes the categories 99, 101, 121, 152 and 157 below.
            if (passiveSkill.GetAttackHitBuffParam() != null) {
                var attackHitBuffParam = passiveSkill.GetAttackHitBuffParam();
                PassiveSkillBuffParam buff = null;
                SetupPassiveSkillBuffParam(attackHitBuffParam.buffParam, ref buff, attackHitBuffParam.effectId);
                if (psAttackHitParam == null) {
                    psAttackHitParam = new AttackHitParam();
                }
                psAttackHitParam.AddAttakHitBuff(attackHitBuffParam, buff);
            }
            if (passiveSkill.GetPatienceBuffParam() != null) {
                var resiId = passiveSkill.GetPatienceBuffParam();
                SetupPassiveSkillBuffParam(resiId.buffParam, ref OnPatienceBuff, resiId.effectId);
            }
            if (passiveSkill.HasParameterUpBuffNumBoost) {
                hasParameterUpBuffNumBoost = true;
                OnParameterUpBuffNumBoost.AddParamter(passiveSkill.parameterUpBuffNumBoostParam);
            }
            // Guard fields from passive skills are always set up at shield level LV1.
            if (passiveSkill.GetGuardField() != null) {
                SetupGuardField(passiveSkill.GetGuardField(), ShieldLevel.LV1);
            }
            // The SP overflow parameter object is created on first use and then gathers data from
            // every skill that has it.
            if (passiveSkill.SpOverflowData != null) {
                if (m_spOverflowParam == null) {
                    m_spOverflowParam = new SpOverflowParam();
                }
                m_spOverflowParam.AddParam(passiveSkill.SpOverflowData);
            }
            if (passiveSkill.GetActUpByNeedSpParam() != null) {
                actUpByNeedSpParams.Add(passiveSkill.GetActUpByNeedSpParam());
            }
            if (passiveSkill.SkillDamageUpByUsedSpParam != null) {
                m_skillDamageUpByUsedSpParams.Add(passiveSkill.SkillDamageUpByUsedSpParam);
            }
            // ApplyPatience is called for every skill, with or without patience data; any check
            // belongs to that method.
            ApplyPatience(passiveSkill);
            if (passiveSkill.OnHpSpRatioUp != null) {
                // Each HP/SP ratio condition is wrapped in a new HpSpRatioUpParam built from the
                // skill's data.
                hpSpRatioUpConditions.Add(new PassiveSkill.HpSpRatioUpParam(passiveSkill.OnHpSpRatioUp));
            }
            // The conditional charge-time reduction is copied field by field: whether SP or HP is
            // watched, whether the condition is above or below, the threshold and the reduction
            // rate.
            if (passiveSkill.HasCondReduceChargeTimeParam) {
                var param = new PassiveSkill.CondReduceChargeTimeParam();
                param.IsSp = passiveSkill.OnCondReduceChargeTimeParam.IsSp;
                param.IsOver = passiveSkill.OnCondReduceChargeTimeParam.IsOver;
                param.thresholdRate = passiveSkill.OnCondReduceChargeTimeParam.thresholdRate;
                param.reduceChargeTimeRate = passiveSkill.OnCondReduceChargeTimeParam.reduceChargeTimeRate;
                reduceChargeTimeConditions.Add(param);
            }
            // Speed-based parameter ups are copied into a new object holding the speed conditions,
            // the maximum count and the atk, def, hit and action-skill rates.
            if (passiveSkill.HasSpeedParamterUpParam) {
                var param = new PassiveSkill.ParameterUpBySpeedParam();
                param.condMoveSpeedRate = passiveSkill.OnSpeedParamterUpParam.condMoveSpeedRate;
                param.condAtkSpeedRate = passiveSkill.OnSpeedParamterUpParam.condAtkSpeedRate;
                param.maxCount = passiveSkill.OnSpeedParamterUpParam.maxCount;
                param.atkRate = passiveSkill.OnSpeedParamterUpParam.atkRate;
                param.defRate = passiveSkill.OnSpeedParamterUpParam.defRate;
                param.hitRate = passiveSkill.OnSpeedParamterUpParam.hitRate;
                param.actionSkillDamageRate = passiveSkill.OnSpeedParamterUpParam.actionSkillDamageRate;
                parameterUpBySpeeds.Add(param);
            }
            // A negative mode marks distance amplification data that must be skipped; Set fills a
            // new info from the skill's data.
            if (passiveSkill.distanceAmplificationInfo != null && passiveSkill.distanceAmplificationInfo.mode >= 0) {
                var info = new PassiveSkill.DistanceAmplificationInfo();
                info.Set(passiveSkill.distanceAmplificationInfo);
                distanceAmplificationInfos.Add(info);
            }
            // The bonus applies only when the target id equals this unit's own weapon type, and it
            // goes straight into the rate totals.
            if (passiveSkill.HasParameterUpWithTargetJob) {
                if (passiveSkill.parameterUpWithTargetJob.targetId == InGameUtility.GetWeaponType(unit.Weapon.weaponId)) {
                    atkUpRate += passiveSkill.parameterUpWithTargetJob.atkRate;
                    defUpRate += passiveSkill.parameterUpWithTargetJob.defRate;
                    hitUpRate += passiveSkill.parameterUpWithTargetJob.hitRate;
                    AttackSpeedRate += passiveSkill.parameterUpWithTargetJob.atkSpdRate;
                    AddSpeedRate += passiveSkill.parameterUpWithTargetJob.spdRate;
                }
            }
            // The character, event type, tribe type and element type variants each test this
            // unit's card through IsParameterUp and share AddPassiveSkillParameterUp when the test
            // passes.
            if (passiveSkill.HasParameterUpWithTargetCharacter) {
                if (passiveSkill.parameterUpWithTargetCharacter.IsParameterUp(unit.Card.cardId)) {
                    AddPassiveSkillParameterUp(passiveSkill.parameterUpWithTargetCharacter);
                }
            }
            if (passiveSkill.HasParameterUpWithTargetEventType) {
                if (passiveSkill.parameterUpWithTargetEventType.IsParameterUp(unit.Card)) {
                    AddPassiveSkillParameterUp(passiveSkill.parameterUpWithTargetEventType);
                }
            }
            if (passiveSkill.HasParameterUpWithTargetTribeType) {
                if (passiveSkill.parameterUpWithTargetTribeType.IsParameterUp(unit.Card)) {
                    AddPassiveSkillParameterUp(passiveSkill.parameterUpWithTargetTribeType);
                }
            }
            if (passiveSkill.HasParameterUpWithTargetElementType) {
                if (passiveSkill.parameterUpWithTargetElementType.IsParameterUp(unit.Card)){
                    AddPassiveSkillParameterUp(passiveSkill.parameterUpWithTargetElementType);
                }
            }
            // The bonus scales with the count from CountOfCharacterType. Case 0 adds flat values;
            // case 1 adds rates divided by 100. With TribeGroupUpAtk 5 and 3 matching members,
            // case 1 raises atkUpRate by 0.15 and case 0 raises atkUpValue by 15.
            if (passiveSkill.HasTribeGroupUp) {
                int tribeMemberCount = CountOfCharacterType(passiveSkill.TribeGroupUpTribe);
                switch (passiveSkill.ValueType) {
                    case 0:
                        hpUpValue += passiveSkill.TribeGroupUpHp * tribeMemberCount;
                        spUpValue += passiveSkill.TribeGroupUpSp * tribeMemberCount;
                        atkUpValue += passiveSkill.TribeGroupUpAtk * tribeMemberCount;
                        defUpValue += passiveSkill.TribeGroupUpDef * tribeMemberCount;
                        hitUpValue += passiveSkill.TribeGroupUpHit * tribeMemberCount;
                        break;
                    case 1:
                        hpUpRate += passiveSkill.TribeGroupUpHp / 100f * tribeMemberCount;
                        spUpRate += passiveSkill.TribeGroupUpSp / 100f * tribeMemberCount;
                        atkUpRate += passiveSkill.TribeGroupUpAtk / 100f * tribeMemberCount;
                        defUpRate += passiveSkill.TribeGroupUpDef / 100f * tribeMemberCount;
                        hitUpRate += passiveSkill.TribeGroupUpHit / 100f * tribeMemberCount;
                        break;
                }
            }
            // Only ValueType 1 is handled, and these numbers are multiplied by the count without
            // dividing by 100. With EPCTSpCut 0.05 and 2 matching members, SpCostReductionRate
            // rises by 0.1.
            if (passiveSkill.HasEffectPerCharacterType) {
                int characterTypeCount = CountOfCharacterType(passiveSkill.EPCTType);
                if (passiveSkill.ValueType == 1) {
                    SpCostReductionRate += passiveSkill.EPCTSpCut * characterTypeCount;
                    ActionSkillBuffRate += passiveSkill.EPCTActionSkillUp * characterTypeCount;
                    AttackSpeedRate += passiveSkill.EPCTAttackSpeedUp * characterTypeCount;
                    AddSpeedRate += passiveSkill.EPCTMoveSpeedUp * characterTypeCount;
                    damageTakenOffRate += passiveSkill.EPCTDamageCut * characterTypeCount;
                }
            }
            // A set counts distinct weapon types, so duplicates collapse. Which units are counted
            // depends on the play mode: two-player coop, four-player coop, or solo with the
            // helper.
            if (passiveSkill.HasJobGroupUp) {
                var set = new HashSet<WeaponType>();
                if (Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop2p) {
                    // In two-player coop the unit counts as owned when the local stock holds a
                    // card with the same ucId. The owner counts its own hand, otherwise the
                    // buddy's units are used, never both.
                    bool isOwner = Singleton<GlobalDataManager>.I.m_Player.stockCards.Where(c => c.ucId == unit.Card.ucId).Count() > 0;

                    if (isOwner) {
                        foreach(var param in Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits) {
                            set.Add(param.Card.WeaponType);
                        }                        
                    }
                    else {
                        foreach(var param in Singleton<CoopManager>.I.buddyInfo.UnitParams) {
                            set.Add(param.Card.WeaponType);
                        }
                    }

                }
                else if (Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop4) {                    
                    // In four-player coop only slots with status APPLIED that have client info and
                    // a unit parameter count, one unit per slot.
                    for (var slot = 0; slot < 4; ++slot) {
                        if (Singleton<CoopManager>.I.SlotList[slot].status != RoomModel.SlotInfo.Status.APPLIED) { continue; }

                        var clientInfo = Singleton<CoopManager>.I.SlotList[slot].clientInfo;

                        if (clientInfo == null) { continue; }

                        var unitParam = clientInfo.UnitParam;

                        if (unitParam == null) { continue; }

                        set.Add(unitParam.Card.WeaponType);
                    }
                }
                else {
                    // Solo play counts the current hand plus the helper when there is one. Hand
                    // units sword, sword, bow and a bow helper give a set count of 2.
                    foreach (var unitParam in Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits) {
                        set.Add(unitParam.Card.WeaponType);
                    }
                    var ap = Singleton<GlobalDataManager>.I.m_Helper;
                    if (ap != null) {
                        set.Add(ap.Card.WeaponType);
                    }
                }

                // Case 0 multiplies flat values by the number of distinct weapon types; case 1
                // divides by 100 first. JobGroupUpAtk 4 with a set count of 2 adds 0.08 to
                // atkUpRate in case 1.
                switch (passiveSkill.ValueType) {
                    case 0:
                        hpUpValue += passiveSkill.JobGroupUpHp * set.Count;
                        spUpValue += passiveSkill.JobGroupUpSp * set.Count;
                        atkUpValue += passiveSkill.JobGroupUpAtk * set.Count;
                        defUpValue += passiveSkill.JobGroupUpDef * set.Count;
                        hitUpValue += passiveSkill.JobGroupUpHit * set.Count;
                        break;
                    case 1:
                        hpUpRate += passiveSkill.JobGroupUpHp / 100f * set.Count;
                        spUpRate += passiveSkill.JobGroupUpSp / 100f * set.Count;
                        atkUpRate += passiveSkill.JobGroupUpAtk / 100f * set.Count;
                        defUpRate += passiveSkill.JobGroupUpDef / 100f * set.Count;
                        hitUpRate += passiveSkill.JobGroupUpHit / 100f * set.Count;
                        break;
                }
            }
            // This only looks for whether any matching character is present; the search stops at
            // the first match, so one match or several give the same bonus.
            if (passiveSkill.HasParameterUpWithChara) {
                bool hasTargetChara = false;

                // Unlike the job group count, two-player coop checks the local hand first and then
                // the buddy's units, when buddy info exists.
                if (Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop2p) {
                    foreach (var item in Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits) {
                        if (isEnableParameterUpWithCharaCardId(passiveSkill, item.Card.cardId)) {
                            hasTargetChara = true;
                            break;
                        }
                    }

                    if (!hasTargetChara && Singleton<CoopManager>.I.buddyInfo != null) {
                        foreach(var unitParam in Singleton<CoopManager>.I.buddyInfo.UnitParams) {
                            if (isEnableParameterUpWithCharaCardId(passiveSkill, unitParam.Card.cardId)) {
                                hasTargetChara = true;
                                break;
                            }

                        }
                    }
                }
                else if (Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop4) {
                    // Four-player coop uses the same slot filter as the job group count: APPLIED
                    // status, client info and unit parameter present.
                    for (var slot = 0; slot < 4; ++slot) {
                        if (Singleton<CoopManager>.I.SlotList[slot].status != RoomModel.SlotInfo.Status.APPLIED) { continue; }

                        var clientInfo = Singleton<CoopManager>.I.SlotList[slot].clientInfo;

                        if (clientInfo == null) { continue; }

                        var unitParam = clientInfo.UnitParam;

                        if (unitParam == null) { continue; }

                        if (isEnableParameterUpWithCharaCardId(passiveSkill, unitParam.Card.cardId)) {
                            hasTargetChara = true;
                            break;
                        }
                    }
                }
                else {
                    // Solo play checks the hand, then the helper only when nothing matched there.
                    foreach (var item in Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits) {
                        if (isEnableParameterUpWithCharaCardId(passiveSkill, item.Card.cardId)) {
                            hasTargetChara = true;
                            break;
                        }
                    }

                    if (!hasTargetChara) {
                        var helper = Singleton<GlobalDataManager>.I.m_Helper;
                        if (helper != null && isEnableParameterUpWithCharaCardId(passiveSkill, helper.Card.cardId)) {
                            hasTargetChara = true;
                        }
                    }
                }

                // Case 0 adds flat atk, def and hit. Case 1 adds them as rates divided by 100 and
                // also adds attack speed, which case 0 leaves out.
                if (hasTargetChara) {
                    switch (passiveSkill.ValueType) {
                        case 0:
                            atkUpValue += passiveSkill.ParameterUpWithCharaAtk;
                            defUpValue += passiveSkill.ParameterUpWithCharaDef;
                            hitUpValue += passiveSkill.ParameterUpWithCharaHit;
                            break;
                        case 1:
                            atkUpRate += passiveSkill.ParameterUpWithCharaAtk / 100f;
                            defUpRate += passiveSkill.ParameterUpWithCharaDef / 100f;
                            hitUpRate += passiveSkill.ParameterUpWithCharaHit / 100f;
                            AttackSpeedRate += passiveSkill.ParameterUpWithCharaAtkSpd / 100f;
                            break;
                    }
                }
            }
            // Change parameter ups are copied into a new ParameterUp through Set and collected for
            // later use.
            if (passiveSkill.HasParameterUpWithChange) {
                var param = new PassiveSkill.ParameterUp();
                param.Set(passiveSkill.parameterUpWithChange);
                parameterUpWithChange.Add(param);
            }
            // Level-gap and enemy-remaining-HP parameter ups are added only when their lists
            // already exist; when a list is null the skill's data is skipped.
            if (passiveSkill.GetParamUpLvGap != null && psParamUpLvGaps != null) {
                var param = new PassiveSkill.ParamUpLvGap(passiveSkill.GetParamUpLvGap);
                psParamUpLvGaps.Add(param);
            }
            if (passiveSkill.GetKrParamUpEnemRemainHp != null && psParamUpOnEnemRemainHpKr != null) {
                var param = new PassiveSkill.KrParamUpEnemRemainHp(passiveSkill.GetKrParamUpEnemRemainHp);
                psParamUpOnEnemRemainHpKr.Add(param);
            }
            if (passiveSkill.HasLoneWolfUp) {
                AddLoneWolfUp(passiveSkill);
            }
            // The same helper takes HP and SP regen data; the bool says which one, true for HP and
            // false for SP.
            if (passiveSkill.HpRegenEx != null) {
                AddHpSpRegenEx(passiveSkill.HpRegenEx, true);
            }
            if (passiveSkill.SpRegenEx != null) {
                AddHpSpRegenEx(passiveSkill.SpRegenEx, false);
            }
            // Each invalid flag sets the block value of one abnormal state to 0. Stun is the
            // exception and writes the faint field directly.
            if (passiveSkill.IsBurningInvalid) {
                defence.StatusAilmentsBlock.SetBlockValue(Refer.AbnormalState.Flame, 0);
            }
            if (passiveSkill.IsSlowInvalid) {
                defence.StatusAilmentsBlock.SetBlockValue(Refer.AbnormalState.Slow, 0);
            }
            if (passiveSkill.IsShockInvalid) {
                defence.StatusAilmentsBlock.SetBlockValue(Refer.AbnormalState.Shock, 0);
            }
            if (passiveSkill.IsPoisonInvalid) {
                defence.StatusAilmentsBlock.SetBlockValue(Refer.AbnormalState.Poison, 0);
            }
            if (passiveSkill.IsDarkInvalid) {
                defence.StatusAilmentsBlock.SetBlockValue(Refer.AbnormalState.Dark, 0);
            }
            if (passiveSkill.IsFreezeInvalid) {
                defence.StatusAilmentsBlock.SetBlockValue(Refer.AbnormalState.Freeze, 0);
            }
            if (passiveSkill.IsStunInvalid) {
                defence.StatusAilmentsBlock.faint = 0;
            }
            if (passiveSkill.IsSpPoisonInvalid) {
                defence.StatusAilmentsBlock.SetBlockValue(Refer.AbnormalState.SpPoison, 0);
            }
            if (passiveSkill.IsSkillBanInvalid) {
                defence.StatusAilmentsBlock.SetBlockValue(Refer.AbnormalState.SkillBan, 0);
            }
            if (passiveSkill.IsConversionInvalid) {
                defence.StatusAilmentsBlock.SetBlockValue(Refer.AbnormalState.Conversion, 0);
            }
            if (passiveSkill.IsConfusionInvalid) {
                defence.StatusAilmentsBlock.SetBlockValue(Refer.AbnormalState.Confusion, 0);
            }
            if (passiveSkill.IsChocolateCoveredInvalid) {
                defence.StatusAilmentsBlock.SetBlockValue(Refer.AbnormalState.ChocolateCovered, 0);
            }
            if (passiveSkill.IsHpSpControlInvalid) {
                defence.StatusAilmentsBlock.SetBlockValue(Refer.AbnormalState.HpSpControl, 0);
            }
            if (passiveSkill.IsInfectInvalid) {
                defence.StatusAilmentsBlock.SetBlockValue(Refer.AbnormalState.Infect, 0);
            }
            if (passiveSkill.IsSleepInvalid) {
                defence.StatusAilmentsBlock.SetBlockValue(Refer.AbnormalState.Sleep, 0);
            }
            if (passiveSkill.IsStickinessInvalid) {
                defence.StatusAilmentsBlock.SetBlockValue(Refer.AbnormalState.Stickiness, 0);
            }
            // Preventing all ailments both marks every abnormal state invalid on the block and
            // sets a separate flag on defence.
            if (passiveSkill.IsPreventStatusAilments) {
                defence.StatusAilmentsBlock.SetAllAbnormalStateInvalid();
                defence.IsPreventStatusAilments = true;
            }
            // Element invalidation only turns flags on; no skill clears one here.
            if (passiveSkill.IsFireInvalid) {
                defence.ElementInvalid.IsFireInvalid = true;
            }
            if (passiveSkill.IsWaterInvalid) {
                defence.ElementInvalid.IsWaterInvalid = true;
            }
            if (passiveSkill.IsThunderInvalid) {
                defence.ElementInvalid.IsThunderInvalid = true;
            }
            // The hpSpControl counter is assigned, not added, so the last skill in the list with
            // block count data sets it.
            if (passiveSkill.StatusBlockCountData != null) {
                defence.InvalidCounter.hpSpControl = passiveSkill.StatusBlockCountData.hpSpControl;
            }
            // Element up arrays and the action skill category buffs are handed over for every
            // skill; any summing is done by these helpers.
            AddElementUpRate(passiveSkill.ElementUpRateArray);
            AddElementUpFixed(passiveSkill.ElementUpFixedArray);
            AddElementActionSkillUpRate(passiveSkill.ElementActionSkillUpRateArray);
            AddElementActionSkillUpFixed(passiveSkill.ElementActionSkillUpFixedArray);
            AddElementNormalUpRate(passiveSkill.ElementNormalUpRateArray);
            AddElementNormalUpFixed(passiveSkill.ElementNormalUpFixedArray);
            SetActionSkillCategoryBuff(passiveSkill.GetActionSkillCategoryBuffArray());
            // Condition regen components and the category cases run only while an InGameManager is
            // valid; outside the game these parts of each skill are skipped.
            if (Singleton<InGameManager>.IsValid()) {
                if (passiveSkill.ConditionRegenDescription != null) {
                    // Each matching skill adds its own component to the GameObject, so two such
                    // skills give two components.
                    var regen2 = gameObject.AddComponent<PassiveSkillConditionRegen>();
                    regen2.Setup(this, passiveSkill.ConditionRegenDescription);
                }
                int category = passiveSkill.Category;
                switch (category) {
                // The four attack-hit-up categories share one parameter object with the attack-hit
                // buff and heal paths, created on first use.
                case 101:
                case 121:
                case 152:
                case 157:
                    if (psAttackHitParam == null)
                    {
                        psAttackHitParam = new AttackHitParam();
                    }
                    psAttackHitParam.AddAttackHitUpParam(passiveSkill.GetAttackHitUpParam());
         
                    break;
                // One slot per gimmick type. A count of 0 or less stores -1 and later positive
                // counts leave that slot alone, so -1 wins whatever the order. Counts 2 then 3
                // give 5; adding a 0 skill before or after gives -1.
                case 110:
                    if (m_avoidGimmickCounts == null)
                    {
                        m_avoidGimmickCounts = new int[5];
                    }
                    if (passiveSkill.AvoidGimmickCount <= 0)
                    {
                        m_avoidGimmickCounts[(int)passiveSkill.AvoidGimmckType] = -1;
                    }
                    else if (m_avoidGimmickCounts[(int)passiveSkill.AvoidGimmckType] != -1)
                    {
                        m_avoidGimmickCounts[(int)passiveSkill.AvoidGimmckType] += passiveSkill.AvoidGimmickCount;
                    }
                    break;
                case 99:
                    if (psAttackHitParam == null)
                    {
                        psAttackHitParam = new AttackHitParam();
                    }
                    psAttackHitParam.AddAttackHitHeal(passiveSkill.GetAttackHitHeal());
         
                    break;
                // Special damage cuts are summed per sub-category, starting from 0 the first time
                // a sub-category is seen.
                case 98:
                    var subCategory = (PassiveSkill.SpecialDamageOff)passiveSkill.SubCategory;
                    if (!specialDamageOffValues.ContainsKey(subCategory)) {
                        specialDamageOffValues.Add(subCategory, 0);
                    }
                    specialDamageOffValues[subCategory] += passiveSkill.SpecialDamageOffRate;
                    break;
                // Categories 133 and 137 add only positive rates, to the bad status time and
                // add-up totals.
                case 133:
                    if (passiveSkill.BadStatusTimeUpRate > 0)
                    {
                        badStatusTimeUpRate += passiveSkill.BadStatusTimeUpRate;
                    }
                    break;
                case 137:
                    if (passiveSkill.BadStatusAddUpRate > 0)
                    {
                        BadStatusAddUpRate += passiveSkill.BadStatusAddUpRate;
                    }
                    break;
                // Each category 158 skill adds its own BlockParam, set up from the skill's numbers
                // and extra info.
                case 158:
                    {
                        var param = new BlockParam();
                        param.Setup(this, passiveSkill.Nums, passiveSkill.AddInfo1);
                        m_blockParams.Add(param);
                        break;
                    }
                // Timer-up data goes to m_timerUpParam together with this player and the skill.
                case 159:
                    m_timerUpParam.AddTimerUpParam(this, passiveSkill, passiveSkill.GetTimerUpParam());
                    break;
                default:
                    break;
                }
            }
            // Only set when true, so once a skill turns it on a later skill without it cannot turn
            // it off.
            if (passiveSkill.HasReleaseChargeLevelForBow) {
                HasReleaseChargeLevelForBow = passiveSkill.HasReleaseChargeLevelForBow;
            }
            KillerBoostRate += passiveSkill.KillerBoostRate;

            {
                // Special action bonuses apply when targetJob is 0 or less, meaning any weapon, or
                // when it equals this unit's weapon type. Each listed type gets the value added,
                // or inserted on first sight.
                var specialActionUp = passiveSkill.GetSpecialActionUp();
                var weaponType = InGameUtility.GetWeaponType(unit.Weapon.weaponId);
                if (specialActionUp != null) {
                    if (specialActionUp.targetJob <= 0 || specialActionUp.targetJob == weaponType) {
                        foreach (var type in specialActionUp.specialActionSPRUpTypes) {
                            if (SpecialActionSPRUpValue.ContainsKey(type)) {
                                SpecialActionSPRUpValue[type] += specialActionUp.specialActionSPRUpValue;
                            } else {
                                SpecialActionSPRUpValue.Add(type, specialActionUp.specialActionSPRUpValue);
                            }
                        }
                        // Damage and element damage rates go into separate dictionaries keyed by
                        // type, and each uses the same add-or-insert step.
                        foreach (int type2 in specialActionUp.specialActionDamageUpTypes) {
                            if (SpecialActionDamageUpRate.ContainsKey(type2)) {
                                SpecialActionDamageUpRate[type2] += specialActionUp.specialActionDamageUpRate;
                            } else {
                                SpecialActionDamageUpRate.Add(type2, specialActionUp.specialActionDamageUpRate);
                            }
                        }
                        foreach (int type3 in specialActionUp.specialActionElementDamageUpTypes) {
                            float value = specialActionUp.specialActionElementDamageUpRate;
                            if (SpecialActionElementDamageUpRate.ContainsKey(type3)) {
                                SpecialActionElementDamageUpRate[type3] += value;
                            } else {
                                SpecialActionElementDamageUpRate.Add(type3, value);
                            }
                        }
                    }
                }
            }
            // Rays power-up values are merged into one object made on first use.
            if (passiveSkill.GetRaysPowerUp() != null)
            {
                var powerUp = passiveSkill.GetRaysPowerUp();
                if(raysPowerUpParam == null)
                {
                    raysPowerUpParam = new PassiveSkill.RaysPowerUp();
                }
                // Non-style jobs keep the largest field radius, and the field effect follows that
                // radius. Because the test is strictly greater, a tie keeps the earlier skill's
                // effect.
                if (!IsStyleJob() && powerUp.IsFieldAdd() && powerUp.fieldAddRad > raysPowerUpParam.fieldAddRad) {
                    raysPowerUpParam.fieldAddRad = powerUp.fieldAddRad;
                    raysPowerUpParam.fieldEffect = powerUp.fieldEffect;
                }
                // Charge-up and add count sum only positive values; knockback invalidation latches
                // true once any skill sets it.
                if (powerUp.raysChargeUp > 0)
                {
                    raysPowerUpParam.raysChargeUp += powerUp.raysChargeUp;
                }
                if (powerUp.raysAddCount > 0)
                {
                    raysPowerUpParam.raysAddCount += powerUp.raysAddCount;
                }
                if (!raysPowerUpParam.isInvalidKnockBack && powerUp.isInvalidKnockBack)
                {
                    raysPowerUpParam.isInvalidKnockBack = powerUp.isInvalidKnockBack;
                }
            }

            // Only the first skill with force-target data is used; the component is added once and
            // later data is ignored.
            if (passiveSkill.GetForceTargetComponentParam() != null) {
                if (forceTargetComponentParam == null) {
                    forceTargetComponentParam = passiveSkill.GetForceTargetComponentParam();
                    forceTargetComponent = gameObject.AddComponent<ForceTargetComponent>();
                    forceTargetComponent.Init(this, forceTargetComponentParam);
                }
            }

            // The parameter up applies only when checkTargetJobExist finds one of the listed jobs.
            if (passiveSkill.TargetJobExistParamUp != null) {
                if (checkTargetJobExist(passiveSkill.TargetJobExistParamUp.targetJobs)) {
                    AddPassiveSkillParameterUp(passiveSkill.TargetJobExistParamUp);
                }
            }

            // HP-condition data marked as a charisma skill is not added as a status rate
            // condition.
            if (passiveSkill.HPConditionParamUp != null && !passiveSkill.HPConditionParamUp.IsCharismaSkill) {
                var param = new PassiveSkillHpCondition(passiveSkill.HPConditionParamUp);
                passiveSkillStatusRateConditions.Add(param);
            }

            if (passiveSkill.SPConditionParamUp != null) {
                var param = new PassiveSkillSpCondition(passiveSkill.SPConditionParamUp);
                passiveSkillStatusRateConditions.Add(param);
            }
            // Normal and skill attack chain bonuses each use one ChainUpParam, created on first
            // use, and every skill's data is passed to SetParam on that same object.
            if (passiveSkill.GetChainUpParam != null) {
                if (normalAtkChainDamageUp == null) {
                    normalAtkChainDamageUp = new ChainUpParam();
                }
                normalAtkChainDamageUp.SetParam(passiveSkill.GetChainUpParam, this);
            }
            if (passiveSkill.GetSkillChainUpParam != null) {
                if (skillAtkChainDamageUp == null) {
                    skillAtkChainDamageUp = new ChainUpParam();
                }
                skillAtkChainDamageUp.SetParam(passiveSkill.GetSkillChainUpParam, this);
            }
            // Fixed parameter ups share one object. Fixed move speed is switched on only in game,
            // taking the speed from that object after each Setup.
            if (passiveSkill.GetParamUpFixed != null) {
                if (paramUpFixed == null) {
                    paramUpFixed = new ParamUpFixed();
                }
                paramUpFixed.Setup(passiveSkill.GetParamUpFixed);
                if(paramUpFixed.IsMoveSpeedParamFixed() && Singleton<InGameManager>.IsValid())
                {
                    IsMoveSpeedFixed = true;
                    FixedMoveSpeed = paramUpFixed.GetMoveSpeedUpRate();
                }
            }
            // One StatusEffectEnhancer collects every skill's enhance data.
            if (passiveSkill.StatusEffectEnhanceParam != null) {
                if (statusEffectEnhancer == null) {
                    statusEffectEnhancer = new StatusEffectEnhancer();
                }
                statusEffectEnhancer.ApplyParam(passiveSkill.StatusEffectEnhanceParam);
            }
            // Only SP gain downs marked Enable are stored.
            if (passiveSkill.SpGainDown.Enable) {
                spGainDowns.Add(passiveSkill.SpGainDown);
            }
            // Each positive element slot k becomes its own entry. Two skills each giving slot 1 a
            // positive rate make two entries of type 1; they are not merged.
            for (int k = 0; k < passiveSkill.ElementCriticalBaseDamageUp.Length; k++) {
                if (passiveSkill.ElementCriticalBaseDamageUp[k] > 0f) {
                    if (elementCriticalList == null) {
                        elementCriticalList = new List<ElementCriticalData>();
                    }
                    elementCriticalList.Add(new ElementCriticalData(k, passiveSkill.ElementCriticalBaseDamageUp[k]));
                }
            }
            // Weapon type, burst, rune drive and fever data each join the shared status rate
            // condition list as their own condition type.
            if (passiveSkill.WeaponTypeConditionParamUp != null)
            {
                var weaponTypeCondition = new PassiveSkillWeaponTypeCondition(passiveSkill.WeaponTypeConditionParamUp);
                passiveSkillStatusRateConditions.Add(weaponTypeCondition);
            }
            if (passiveSkill.BurstConditionParamUp != null)
            {
                var burstCondition = new PassiveSkillBurstCondition(passiveSkill.BurstConditionParamUp);
                passiveSkillStatusRateConditions.Add(burstCondition);
            }
            if (passiveSkill.RuneDriveParamUp != null)
            {
                var param = new PassiveSkillRuneDrive(passiveSkill.RuneDriveParamUp);
                passiveSkillStatusRateConditions.Add(param);
            }
            if (passiveSkill.FeverConditionParamUp != null)
            {
                var feverCondition = new PassiveSkillFeverCondition(passiveSkill.FeverConditionParamUp);
                passiveSkillStatusRateConditions.Add(feverCondition);
            }
            if (passiveSkill.AutoAddBurstGauge != null)
            {
                var autoAddBurstGaugeParam = new AutoAddBurstGaugeParam();
                autoAddBurstGaugeParam.SetUp(passiveSkill);
                m_AutoAddBurstGaugeDatas.Add(autoAddBurstGaugeParam);
            }
            // The same spell-burst-end object goes into both the status rate list and
            // m_SpellBurstEndPassiveList.
            if(passiveSkill.EndSpellBurstParamUp != null)
            {
                var param = new PassiveSkillSpellBurstEnd(passiveSkill.EndSpellBurstParamUp);
                passiveSkillStatusRateConditions.Add(param);
                m_SpellBurstEndPassiveList.Add(param);
            }
            // Invincible dash latches true. Dash-time damage up, start-up SP and resurrection are
            // overwritten, so the last skill in the list that has them wins.
            if (passiveSkill.HasInvincibleDash) {
                HasInvincibleDash = passiveSkill.HasInvincibleDash;
            }
            if (passiveSkill.GetSkillDamageUpDashTime() != null) {
                SkillDamageUpDashTime = passiveSkill.GetSkillDamageUpDashTime();
            }
            if (passiveSkill.StartUpSp != null) {
                m_startUpSpParam = passiveSkill.StartUpSp;
            }
            if (passiveSkill.Resurrection != null) {
                resurrectionParam = passiveSkill.Resurrection;
            }
            // The HP and SP recovery limits come from one parameter but go into separate lists,
            // each only when present.
            if (passiveSkill.GetHpSpRecoveryLimitParam() != null) {
                var param = passiveSkill.GetHpSpRecoveryLimitParam();
                if (param.hpRecoveryLimitParam != null) {
                    hpRecoveryLimitParams.Add(param.hpRecoveryLimitParam);
                }
                if (param.spRecoveryLimitParam != null) {
                    spRecoveryLimitParams.Add(param.spRecoveryLimitParam);
                }
            }
        }

        // The list is copied into a fixed array, one new ElementCriticalData per entry, so the
        // list from this call is not kept.
        if (elementCriticalList != null) {
            elementCriticalBaseDamageUp = new ElementCriticalData[elementCriticalList.Count];
            for (int i = 0; i < elementCriticalList.Count; i++) {
                elementCriticalBaseDamageUp[i] = new ElementCriticalData(elementCriticalList[i].type, elementCriticalList[i].rate);
            }
        }
        // Quest boosts apply only when IsEnemy is false. SPR boosts are cast to int before being
        // added, so 2.7 adds 2.
        if (!IsEnemy()) {
            sprUp += (int)GetQuestBoostStatusKr(Refer.QuestBoostStatusTypeKr.SPR, 0);
            sprMaxUp += (int)GetQuestBoostStatusKr(Refer.QuestBoostStatusTypeKr.SPR, 0);
            hpUpRate += GetQuestBoostStatusKr(QuestBoostStatusTypeKr.HP, 0);
            spUpRate += GetQuestBoostStatusKr(QuestBoostStatusTypeKr.SP, 0);
            atkUpRate += GetQuestBoostStatusKr(QuestBoostStatusTypeKr.ATTACK, 0);
            defUpRate += GetQuestBoostStatusKr(QuestBoostStatusTypeKr.DAMAGE, 0);
            hitUpRate += GetQuestBoostStatusKr(QuestBoostStatusTypeKr.CRITICAL, 0);
            AddSpeedRate += GetQuestBoostStatusKr(QuestBoostStatusTypeKr.SPEED, 0);
            AttackSpeedRate += GetQuestBoostStatusKr(QuestBoostStatusTypeKr.ATTACKSPEED, 0);
            DefaultAttackSpeedRate = AttackSpeedRate;
            SpCostReductionRate += GetQuestBoostStatusKr(QuestBoostStatusTypeKr.SPCUT, 0);
            ActionSkillBuffRate += GetQuestBoostStatusKr(QuestBoostStatusTypeKr.ACTION, 0);
            // Element boosts cover indices 1 to 5; index 0 of elementUpRateArray gets no quest
            // boost.
            for (int j = 1; j < 6; j++) {
                elementUpRateArray[j] += GetQuestBoostStatusKr(QuestBoostStatusTypeKr.ELEMENT, j);
            }
            BuffTimeUpRate += GetQuestBoostStatusKr(QuestBoostStatusTypeKr.BUFFTIME, 0);
        }
        // The float accumulators become the stored values only here, after every skill and quest
        // boost has been added.
        HealUpValue = Util.Ftoi(healUp);
        sprUpValue = Util.Ftoi(sprUp);
        sprMaxUpValue = Util.Ftoi(sprMaxUp);
        // Set after the quest boosts, so it holds the final attack speed rate whether or not the
        // non-enemy branch ran.
        DefaultAttackSpeedRate = AttackSpeedRate;
        // The collider size rate as summed from the skills is kept as the default value.
        JustDodgeColliderSizeUpRateDefault = JustDodgeColliderSizeUpRate;
        // Only totals above 1 are changed: 0.7 plus 0.5 becomes 1. A total pushed below zero by
        // SpLeakRate stays as it is.
        if (SpCostReductionRate > 1f) {
            SpCostReductionRate = 1f;
        }
    }
}
