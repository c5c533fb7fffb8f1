/*
 * Applies, queries and removes status effects on a character, each held as a component on the
 * character's GameObject and found by status id through GetStatus. Most Setup methods share one
 * path: look up the id, add a new component if nothing is found, then call the status's own Setup,
 * either only when it is created or on every call so that a repeat hit refreshes it. AddStatus
 * stores a status in statusList at its statusId and tells the quest event controller, and the
 * RemoveStatus overloads clear that slot and report the removal. Bulk helpers end or remove
 * statuses by id range, by the rule or place-effect lists, or by every status component on the
 * object.
 */
using UnityEngine;
using System;

//! キャラ(自分,モンスター,NPC等)
public partial class Character : StageObject
{
    /// <summary>
    /// Forcing targeting always breaks stealth first, so a stealthed character cannot keep hiding
    /// while it is marked. An existing ForceTarget component is reused, and Setup runs on every
    /// call, so a new hit re-applies the effect with the new hit data.
    /// </summary>
    public virtual CharacterStatusForceTarget SetupForceTarget(AttackTable.HitData hit)
    {
        CharacterStatusStealth statusStealth = GetStatus(Refer.Status.Stealth) as CharacterStatusStealth;
        if (statusStealth != null)
        {
            statusStealth.End();
        }

        CharacterStatusForceTarget status = GetStatus(Refer.Status.ForceTarget) as CharacterStatusForceTarget;

        if (status == null)
        {
            status = this.gameObject.AddComponent<CharacterStatusForceTarget>();
        }

        status.Setup(this, hit);

        return status;
    }

    /// <summary>
    /// Clears both stealth and force-targeting by calling End on whichever of the two is present.
    /// Nothing is added and nothing is returned.
    /// </summary>
    public virtual void SetupForceTargetComponent()
    {
        CharacterStatusStealth statusStealth = GetStatus(Refer.Status.Stealth) as CharacterStatusStealth;
        if (statusStealth != null)
        {
            statusStealth.End();
        }

        CharacterStatusForceTarget statusForceTarget = GetStatus(Refer.Status.ForceTarget) as CharacterStatusForceTarget;

        if (statusForceTarget != null)
        {
            statusForceTarget.End();
        }
    }

    //! ヘイト上位扱い
    public override bool IsHighHateTarget(Character chara)
    {
        // The chara argument is not read: the result depends only on this character's own
        // ForceTarget and ChocolateCovered statuses, and either one is enough.
        if (GetStatus(Refer.Status.ForceTarget) != null)
        {
            return true;
        }

        if (IsChocolateCovered())
        {
            return true;
        }

        return false;
    }

    //! 状態：チョコ装飾状態か
    public override bool IsChocolateCovered()
    {
        // True exactly when a ChocolateCovered status is held, whatever its concrete type.
        if (GetStatus(Refer.Status.ChocolateCovered) == null)
        {
            return false;
        }

        return true;
    }

    //! 状態を強制ブレイク
    public void EndStealth()
    {
        // Stealth is not broken on the first call. UpdateActionCount is asked each time, and the
        // status ends only once it returns true.
        CharacterStatus status = GetStatus(Refer.Status.Stealth);
        if (status != null)
        {
            // The as cast assumes the Stealth slot holds a CharacterStatusStealth, because
            // UpdateActionCount is called on the result without a null check.
            CharacterStatusStealth stealthStatus = status as CharacterStatusStealth;
            if (stealthStatus.UpdateActionCount())
            {
                status.End();
            }
        }
    }

    public void BreakSleep()
    {
        // Does nothing when the character is not asleep.
        CharacterStatus status = GetStatus(Refer.Status.Sleep);

        if (status != null)
        {
            status.End();
        }
    }

    public CharacterStatusBurning SetupBurning(AttackTable.HitData hit, StageObject attacker)
    {
        // SuperiorBurning blocks ordinary burning completely, so callers must handle a null return
        // in that case.
        if (GetStatus(Refer.Status.SuperiorBurning) != null)
        {
            return null;
        }

        // An existing burn is returned as it is, without calling Setup again, so a second hit does
        // not refresh or change the current burn.
        CharacterStatusBurning chara = GetStatus(Refer.Status.Burning) as CharacterStatusBurning;

        if (chara == null)
        {
            // 新規に状態を作成.
            chara = this.gameObject.AddComponent<CharacterStatusBurning>();
            chara.Setup(this, hit, attacker);
        }

        return chara;
    }

    /// <summary>
    /// Same rules as the public overload. isFromHit selects the Setup that reads the hit alone,
    /// while false passes the two weapon parameter values instead; those values are used only when
    /// a new burn is created.
    /// </summary>
    private CharacterStatusBurning SetupBurning(AttackTable.HitData hit, bool isFromHit, int weaponParamStatVal1, int weaponParamStatVal2, StageObject attacker)
    {
        if (GetStatus(Refer.Status.SuperiorBurning) != null)
        {
            return null;
        }

        CharacterStatusBurning chara = GetStatus(Refer.Status.Burning) as CharacterStatusBurning;

        if (chara == null)
        {
            // 新規に状態を作成.
            chara = this.gameObject.AddComponent<CharacterStatusBurning>();
            if (isFromHit)
            {
                chara.Setup(this, hit, attacker);
            }
            else
            {
                chara.Setup(this, hit, weaponParamStatVal1, weaponParamStatVal2, attacker);
            }

        }

        return chara;

    }

    public CharacterStatusSkillBan SetupSkillBan(AttackTable.HitData hit)
    {
        // The check happens before any component is added, so a character never carries two
        // SkillBan components; a repeat hit returns the current one unchanged.
        CharacterStatusSkillBan chara = GetStatus(Refer.Status.SkillBan) as CharacterStatusSkillBan;

        if (null != chara)
        { // もともと状態ならリターン.
            return chara;
        }

        // 新規に状態を作成.
        chara = this.gameObject.AddComponent<CharacterStatusSkillBan>();
        chara.Setup(this, hit);

        return chara;
    }
   
    public bool IsSkillBanned()
    {
        // True whenever a SkillBan status is registered, no matter how much of it remains.
        CharacterStatusSkillBan chara = GetStatus(Refer.Status.SkillBan) as CharacterStatusSkillBan;

        if (chara != null)
        {
            return true;
        }

        return false;
    }

    public CharacterStatusDarkness SetupDarkness(AttackTable.HitData hit, StageObject attacker)
    {
        // Like burning, darkness is set up only on creation; later hits return the running
        // instance untouched.
        CharacterStatusDarkness chara = GetStatus(Refer.Status.Darkness) as CharacterStatusDarkness;

        if (chara == null)
        {
            // 新規に状態を作成.
            chara = this.gameObject.AddComponent<CharacterStatusDarkness>();
            chara.Setup(this, hit, attacker);
        }

        return chara;
    }

    /// <summary>
    /// isFromHit chooses between the hit-only Setup and the one taking two weapon parameter values,
    /// and that choice matters only when no darkness status exists yet.
    /// </summary>
    public CharacterStatusDarkness SetupDarkness(AttackTable.HitData hit, bool isFromHit, int weaponParamStatVal1, int weaponParamStatVal2, StageObject attacker)
    {
        CharacterStatusDarkness chara = GetStatus(Refer.Status.Darkness) as CharacterStatusDarkness;

        if (chara == null)
        {
            // 新規に状態を作成.
            chara = this.gameObject.AddComponent<CharacterStatusDarkness>();
            if (isFromHit)
            {
                chara.Setup(this, hit, attacker);
            }
            else
            {
                chara.Setup(this, hit, weaponParamStatVal1, weaponParamStatVal2, attacker);
            }
                        
        }

        return chara;
    }

    public CharacterStatusStickiness SetupStickiness(AttackTable.HitData hit, StageObject attacker)
    {
        // A new stickiness status also calls Idle(false) on the character, so the current action
        // stops when the character is first stuck. A repeat hit skips both Setup and the Idle
        // call.
        CharacterStatusStickiness chara = GetStatus(Refer.Status.Stickiness) as CharacterStatusStickiness;

        if (chara == null)
        {
            // 新規に状態を作成.
            chara = this.gameObject.AddComponent<CharacterStatusStickiness>();
            chara.Setup(this, hit, attacker);
            this.Idle(false);
        }

        return chara;
    }

    // バリアステータスのうちstatusを排除して、残りのバリアを削除する
    private void RemoveBarrierStatus(Refer.Status exclusionStatus)
    {
        // Every barrier id other than the excluded one is ended and removed. For example, with
        // exclusionStatus equal to the second entry, only the first and third (when present) are
        // torn down, and the second survives so that SetupDamageBarrier can refresh it.
        for (int i = 0; i < RELATED_BARRIER_STATUSES.Length; ++i)
        {
            var barrier = RELATED_BARRIER_STATUSES[i];
            // status と等しかったら除去しない.
            if (barrier == exclusionStatus)
                continue;

            CharacterStatus status = this.GetStatus(barrier);
            if (null == status)
                continue;

            // End runs before RemoveStatus so the status can finish its own teardown while it is
            // still registered; RemoveStatus then destroys the component and clears its slot.
            status.End();
            this.RemoveStatus(barrier);
        }
    }

    // ダメージ耐性バッドステータスを付与する
    public TDamageBarrier SetupDamageBarrier<TDamageBarrier>(AttackTable.HitData hit, bool normalBarrierClear = true) where TDamageBarrier : CharacterStatusDamageBarrierBase
    {
        // The status id comes straight from hit.effect, so the hit data decides which barrier slot
        // is used, not TDamageBarrier.
        Refer.Status status = (Refer.Status)hit.effect;

        // 既存バリアのクリア
        if (normalBarrierClear)
        {
            // With normalBarrierClear false, other barriers stay in place and several can coexist;
            // by default only one barrier of this family is kept.
            RemoveBarrierStatus(status);
        }

        // If the slot holds a status of a different type, the as cast gives null and a new
        // TDamageBarrier component is added next to it.
        TDamageBarrier barrier = GetStatus(status) as TDamageBarrier;

        if (barrier == null)
        {
            // 新規に状態を作成.
            barrier = this.gameObject.AddComponent<TDamageBarrier>();
        }

        CharacterStatusDamageBarrierBase dmg = barrier as CharacterStatusDamageBarrierBase;

        if (dmg != null)
        {
            // Setup runs on both new and reused barriers, so re-applying a barrier re-initialises
            // it with the new hit.
            dmg.Setup(this, hit);
        }

        return barrier;
    }

    protected void KnockBackBreakBarrier()
    {
        // While any revenge barrier is active, knockback affects no barrier at all, so this early
        // return must stay ahead of both loops below.
        int revengeBarrierStatusCount = RevengeBarrierStatuses.Length;
        for (int i = 0; i < revengeBarrierStatusCount; i++)
        {
            // リベンジ作動中は何もしない
            CharacterStatus status = GetStatus(RevengeBarrierStatuses[i]);
            if (status != null)
                return;
        }

        int barrierStatusArrayLength = RELATED_BARRIER_STATUSES.Length;
        // Only the first active barrier in RELATED_BARRIER_STATUSES order gets OnKnockBack; the
        // break stops later ones from reacting to the same knockback.
        for (int i = 0; i < barrierStatusArrayLength; i++)
        {
            var statusBarrier = (GetStatus(RELATED_BARRIER_STATUSES[i]) as ICharacterStatusDamageBarrier);
            if (statusBarrier != null)
            {
                statusBarrier.OnKnockBack();
                break;
            }
        }

        int barrierskillStatusArrayLength = RELATED_BARRIER_SKILL_STATUSES.Length;
        // The skill barrier list is scanned separately, so one knockback can reach at most one
        // normal barrier and one skill barrier.
        for (int i = 0; i < barrierskillStatusArrayLength; i++)
        {
            var statusPassiveBarrier = (GetStatus(RELATED_BARRIER_SKILL_STATUSES[i]) as ICharacterStatusDamageBarrier);
            if (statusPassiveBarrier != null)
            {
                statusPassiveBarrier.OnKnockBack();
                break;
            }
        }
    }

    public CharacterStatusRegen SetupRegen(HealData healData, AttackTable.HitData hit)
    {
        // Regen is reused and set up again on every call, so a new heal replaces the current
        // regen's heal data and hit.
        CharacterStatusRegen chara = GetStatus(Refer.Status.Regen) as CharacterStatusRegen;

        if (chara == null)
        {
            // 新規に状態を作成.
            chara = this.gameObject.AddComponent<CharacterStatusRegen>();
        }

        chara.Setup(this, healData, hit);

        return chara;
    }

    /// <summary>
    /// partyFlag is passed to Setup unchanged; it shares the PartyRegen slot with SetupSimpleRegen,
    /// so the two overwrite each other's setup.
    /// </summary>
    public CharacterStatusPartyRegen SetupPartyRegen(HealData healData, AttackTable.HitData hit, bool partyFlag = false)
    {
        CharacterStatusPartyRegen chara = GetStatus(Refer.Status.PartyRegen) as CharacterStatusPartyRegen;

        if (chara == null)
        {
            // 新規に状態を作成.
            chara = this.gameObject.AddComponent<CharacterStatusPartyRegen>();
        }

        chara.Setup(this, healData, hit, partyFlag);

        return chara;
    }

    /// <summary>
    /// SP counterpart of SetupPartyRegen, kept in the PartySPRegen slot and re-set up on each call.
    /// </summary>
    public CharacterStatusSpPartyRegen SetupPartySpRegen(SpHealData healData, AttackTable.HitData hit, bool partyFlag = false)
    {
        CharacterStatusSpPartyRegen chara = GetStatus(Refer.Status.PartySPRegen) as CharacterStatusSpPartyRegen;

        if (chara == null)
        {
            chara = this.gameObject.AddComponent<CharacterStatusSpPartyRegen>();
        }

        chara.Setup(this, healData, hit, partyFlag);

        return chara;
    }

    /// <summary>
    /// Uses the same PartyRegen slot and type as SetupPartyRegen but initialises it through
    /// SimpleSetup, which takes no party flag.
    /// </summary>
    public CharacterStatusPartyRegen SetupSimpleRegen(HealData healData, AttackTable.HitData hit)
    {
        CharacterStatusPartyRegen chara = GetStatus(Refer.Status.PartyRegen) as CharacterStatusPartyRegen;

        if (chara == null)
        {
            // 新規に状態を作成.
            chara = this.gameObject.AddComponent<CharacterStatusPartyRegen>();
        }

        chara.SimpleSetup(this, healData, hit);

        return chara;
    }

    //SPリジェン
    public CharacterStatusSpPartyRegen SetupSimpleSpRegen(SpHealData healData, AttackTable.HitData hit)
    {
        // Shares the PartySPRegen slot with SetupPartySpRegen and is set up again through
        // SimpleSetup whenever it is called.
        CharacterStatusSpPartyRegen chara = GetStatus(Refer.Status.PartySPRegen) as CharacterStatusSpPartyRegen;

        if (chara == null)
        {
            chara = this.gameObject.AddComponent<CharacterStatusSpPartyRegen>();
        }

        chara.SimpleSetup(this, healData, hit);

        return chara;
    }

    // 指揮バフ
    public CharacterStatusOrchestraBuff SetupOrchestraBuff(AttackTable.HitData hit, bool partyFlag = true)
    {
        // An existing buff is reused and set up again, and partyFlag defaults to true here, unlike
        // the regen setups.
        CharacterStatusOrchestraBuff chara = GetStatus(Refer.Status.OrchestraBuff) as CharacterStatusOrchestraBuff;

        if (chara == null)
        {
            // 新規に状態を作成.
            chara = this.gameObject.AddComponent<CharacterStatusOrchestraBuff>();
        }

        chara.Setup(this, hit, partyFlag);

        return chara;
    }

    // 捨て身の防衛
    public CharacterStatusResurrection SetupResurrection(AttackTable.HitData hit)
    {
        // A Player that is an enemy puppet never gets this status, and null is returned; every
        // other character, including non-players, goes on normally.
        Player player = this as Player;

        if (player != null && player.IsEnemyPuppet)
        {
            return null;
        }

        CharacterStatusResurrection chara = GetStatus(Refer.Status.Resurrection) as CharacterStatusResurrection;

        if (chara == null)
        {
            // 新規に状態を作成.
            chara = this.gameObject.AddComponent<CharacterStatusResurrection>();
        }

        chara.Setup(this, hit);

        return chara;
    }

    // ステータスを登録する;
    public virtual CharacterStatus AddStatus(CharacterStatus status)
    {
        // A null status is handed back as null without touching statusList.
        if (status == null)
        {
            return status;
        }

        // Status ids must index into statusList. A status whose id is out of range is destroyed in
        // the else branch and never registered.
        if (status.statusId < statusList.Length)
        {
            // ステータスを開始する
            status.OnStartStatusOnce();

            // ステータス異常判定
            if (this.statusAilments != null)
            {
                // Ailment registration happens only for characters with both statusAilments and
                // stageEnemyData, and only when the slot was empty, so re-adding an existing
                // status does not count again.
                if (null != this.stageEnemyData)
                {
                    // This check must run before the slot is written below; after the write the
                    // slot is never null and no new ailment would ever be recorded.
                    if (statusList[status.statusId] == null)
                    {
                        this.statusAilments.UpdateAilmentRegist(status.statusId);
                    }
                }
            }

            // 共通変数にステータスを格納
            statusList[status.statusId] = status;

            // クエストステータスイベントコントローラの配信
            if (Singleton<InGameManager>.IsValid() && Singleton<InGameManager>.I.QuestTypeEventController != null)
            {
                // Listeners are told about every successful add, including one that replaces an
                // earlier status in the same slot.
                Singleton<InGameManager>.I.QuestTypeEventController.OnAddStatus(this, status);
            }
            return status;
        }
        else
        {
            // PreDestroy gives the rejected status a chance to clean up before Unity destroys the
            // component; the caller gets null and must not keep using it.
            status.PreDestroy();
            // ステータスの追加リミットを超えている場合は削除する;
            UnityEngine.Object.Destroy(status);
            return null;
        }
    }

    public CharacterStatusRuleNoSkill SetupRuleNoSkill(AttackTable.HitData hit, bool hostFlag = true)
    {
        // Rule statuses share one pattern: reuse or add the component, then call SetupRule with
        // hostFlag, which defaults to true.
        CharacterStatusRuleNoSkill status = GetStatus(Refer.Status.RuleNoSkill) as CharacterStatusRuleNoSkill;

        if (status == null)
        {
            status = this.gameObject.AddComponent<CharacterStatusRuleNoSkill>();
        }

        status.SetupRule(this, hit, hostFlag);

        return status;
    }
    public CharacterStatusRuleNoRolling SetupRuleNoRolling(AttackTable.HitData hit, bool hostFlag = true)
    {
        CharacterStatusRuleNoRolling status = GetStatus(Refer.Status.RuleNoRolling) as CharacterStatusRuleNoRolling;

        if (status == null)
        {
            status = this.gameObject.AddComponent<CharacterStatusRuleNoRolling>();
        }

        status.SetupRule(this, hit, hostFlag);

        return status;
    }
    public CharacterStatusRuleNoRun SetupRuleNoRun(AttackTable.HitData hit, bool hostFlag = true)
    {
        CharacterStatusRuleNoRun status = GetStatus(Refer.Status.RuleNoRun) as CharacterStatusRuleNoRun;

        if (status == null)
        {
            status = this.gameObject.AddComponent<CharacterStatusRuleNoRun>();
        }

        status.SetupRule(this, hit, hostFlag);

        return status;
    }
    public CharacterStatusRuleNoChange SetupRuleNoChange(AttackTable.HitData hit, bool hostFlag = true)
    {
        CharacterStatusRuleNoChange status = GetStatus(Refer.Status.RuleNoChange) as CharacterStatusRuleNoChange;

        if (status == null)
        {
            status = this.gameObject.AddComponent<CharacterStatusRuleNoChange>();
        }

        status.SetupRule(this, hit, hostFlag);

        return status;
    }

    public CharacterStatusRuleUseSkill SetupRuleUseSkill(AttackTable.HitData hit, bool hostFlag = true)
    {
        CharacterStatusRuleUseSkill status = GetStatus(Refer.Status.RuleUseSkill) as CharacterStatusRuleUseSkill;

        if (null == status)
        {
            status = gameObject.AddComponent<CharacterStatusRuleUseSkill>();
        }

        status.SetupRule(this, hit, hostFlag);

        return status;
    }
    public CharacterStatusRuleUseRolling SetupRuleUseRolling(AttackTable.HitData hit, bool hostFlag = true)
    {
        CharacterStatusRuleUseRolling status = GetStatus(Refer.Status.RuleUseRolling) as CharacterStatusRuleUseRolling;

        if (null == status)
        {
            status = gameObject.AddComponent<CharacterStatusRuleUseRolling>();
        }

        status.SetupRule(this, hit, hostFlag);

        return status;
    }
    public CharacterStatusRuleUseChange SetupRuleUseChange(AttackTable.HitData hit, bool hostFlag = true)
    {
        CharacterStatusRuleUseChange status = GetStatus(Refer.Status.RuleUseChange) as CharacterStatusRuleUseChange;

        if (null == status)
        {
            status = gameObject.AddComponent<CharacterStatusRuleUseChange>();
        }

        status.SetupRule(this, hit, hostFlag);

        return status;
    }
    public CharacterStatusRuleUseRun SetupRuleUseRun(AttackTable.HitData hit, bool hostFlag = true)
    {
        CharacterStatusRuleUseRun status = GetStatus(Refer.Status.RuleUseRun) as CharacterStatusRuleUseRun;

        if (null == status)
        {
            status = gameObject.AddComponent<CharacterStatusRuleUseRun>();
        }

        status.SetupRule(this, hit, hostFlag);

        return status;
    }

    //=== ギャンブルダンジョン用のステータス ===
    public CharacterStatusRuleAnswerTrue SetupRuleAnswerTrue(AttackTable.HitData hit, bool hostFlag = true)
    {
        CharacterStatusRuleAnswerTrue status = GetStatus(Refer.Status.RuleAnswerTrue) as CharacterStatusRuleAnswerTrue;

        if (status == null)
        {
            status = this.gameObject.AddComponent<CharacterStatusRuleAnswerTrue>();
        }

        status.SetupRule(this, hit, hostFlag);

        return status;
    }

    //=== ギャンブルダンジョン用のステータス ===
    public CharacterStatusRuleAnswerFalse SetupRuleAnswerFalse(AttackTable.HitData hit, bool hostFlag = true)
    {
        CharacterStatusRuleAnswerFalse status = GetStatus(Refer.Status.RuleAnswerFalse) as CharacterStatusRuleAnswerFalse;

        if (status == null)
        {
            status = this.gameObject.AddComponent<CharacterStatusRuleAnswerFalse>();
        }

        status.SetupRule(this, hit, hostFlag);

        return status;
    }

    //=== ギャンブルダンジョン用のステータス ===
    public CharacterStatusPlaceEffectGasBlind SetupPlaceEffectGasBlind(AttackTable.HitData hit, bool hostFlag = true)
    {
        // Place effects use SetupDerivation instead of SetupRule but follow the same reuse-or-add
        // path, re-initialised on every call.
        CharacterStatusPlaceEffectGasBlind status = GetStatus(Refer.Status.PlaceEffectGasBlind) as CharacterStatusPlaceEffectGasBlind;

        if (status == null)
        {
            status = this.gameObject.AddComponent<CharacterStatusPlaceEffectGasBlind>();
        }

        status.SetupDerivation(this, hit, hostFlag);
        return status;
    }
    public CharacterStatusPlaceEffectGasDamage SetupPlaceEffectGasDamage(AttackTable.HitData hit, bool hostFlag = true)
    {
        CharacterStatusPlaceEffectGasDamage status = GetStatus(Refer.Status.PlaceEffectGasDamage) as CharacterStatusPlaceEffectGasDamage;

        if (status == null)
        {
            status = this.gameObject.AddComponent<CharacterStatusPlaceEffectGasDamage>();
        }

        status.SetupDerivation(this, hit, hostFlag);
        
        return status;
    }

    /// <summary>
    /// When the slot holds a status whose own statusId is not ShadowCloneRound, it is left alone
    /// and null is returned, so a status registered under another id is never set up by mistake.
    /// </summary>
    private CharacterStatusShadowCloneRound SetupShadowCloneRound(AttackTable.HitData hit)
    {
        CharacterStatusShadowCloneRound status = GetStatus(Refer.Status.ShadowCloneRound) as CharacterStatusShadowCloneRound;

        if (null == status)
        {
            status = this.gameObject.AddComponent<CharacterStatusShadowCloneRound>();
            status.Setup(this, hit);
        }
        else if (Refer.Status.ShadowCloneRound == (Refer.Status)status.statusId)
        {
            status.Setup(this, hit);
        }
        else
        {
            status = null;
        }

        return status;
    }

    private CharacterStatusShadowCloneRound SetupRoundBullet(AttackTable.HitData hit)
    {
        // CharacterStatusRoundBullet is returned through the CharacterStatusShadowCloneRound type,
        // which it derives from. Setup runs both on creation and on reuse, but only when the found
        // status really carries the RoundBullet id.
        CharacterStatusRoundBullet status = GetStatus(Refer.Status.RoundBullet) as CharacterStatusRoundBullet;

        if (null == status)
        {
            status = this.gameObject.AddComponent<CharacterStatusRoundBullet>();
            status.Setup(this, hit);
        }
        else if (Refer.Status.RoundBullet == (Refer.Status)status.statusId)
        {
            status.Setup(this, hit);
        }
        else
        {
            status = null;
        }

        return status;
    }

    private CharacterStatusShadowCloneChase SetupShadowCloneChase(AttackTable.HitData hit)
    {
        // Same id guard as the round variants: reuse only when the stored statusId matches
        // ShadowCloneChase, otherwise return null.
        CharacterStatusShadowCloneChase status = GetStatus(Refer.Status.ShadowCloneChase) as CharacterStatusShadowCloneChase;

        if (null == status)
        {
            status = this.gameObject.AddComponent<CharacterStatusShadowCloneChase>();
            status.Setup(this, hit);
        }
        else if (Refer.Status.ShadowCloneChase == (Refer.Status)status.statusId)
        {
            status.Setup(this, hit);
        }
        else
        {
            status = null;
        }

        return status;
    }
    

    public CharacterStatusStatusBarrier SetupStatusBarrier(AttackTable.HitData hit, bool partyFlag = true)
    {
        // Re-applied on every call with the given partyFlag, which defaults to true.
        CharacterStatusStatusBarrier status = GetStatus(Refer.Status.StatusBarrier) as CharacterStatusStatusBarrier;

        if (status == null)
        {
            status = this.gameObject.AddComponent<CharacterStatusStatusBarrier>();
        }

        status.Setup(this, hit, partyFlag);

        return status;
    }

    public CharacterStatusStatusDownBarrier SetupStatusDownBarrier(AttackTable.HitData hit, bool partyFlag = true)
    {
        CharacterStatusStatusDownBarrier status = GetStatus(Refer.Status.StatusDownBarrier) as CharacterStatusStatusDownBarrier;

        if (status == null)
        {
            status = this.gameObject.AddComponent<CharacterStatusStatusDownBarrier>();
        }

        status.Setup(this, hit, partyFlag);

        return status;
    }

    public CharacterStatus SetupMentalUpsage(AttackTable.HitData hit)
    {
        // Typed as the base CharacterStatus, so any status already in the MentalUpsage slot is
        // reused whatever its concrete type.
        CharacterStatus status = GetStatus(Refer.Status.MentalUpsage);

        if (status == null)
        {
            status = this.gameObject.AddComponent<CharacterStatusMentalUpsage>();
        }

        status.Setup(this, hit);

        return status;
    }

    private CharacterStatusShieldGuard SetupShieldGuard(AttackTable.HitData hit, StageObject attacker)
    {
        // Private setup; the attacker is passed to Setup on both new and reused guards.
        CharacterStatusShieldGuard status = GetStatus(Refer.Status.ShieldGuard) as CharacterStatusShieldGuard;

        if (status == null)
        {
            status = this.gameObject.AddComponent<CharacterStatusShieldGuard>();
        }

        status.Setup(this, hit, attacker);

        return status;
    }

    private CharacterStatusAttackInsideField SetupAttackInsideField(AttackTable.HitData hit, int skillId)
    {
        // SetSkillId is called before Setup on both paths, presumably because Setup reads the
        // skill id; keep this order. A slot holding a status under a different id returns null.
        CharacterStatusAttackInsideField status = GetStatus(Refer.Status.AttackInsideField) as CharacterStatusAttackInsideField;

        if (null == status)
        {
            status = this.gameObject.AddComponent<CharacterStatusAttackInsideField>();
            status.SetSkillId(skillId);
            status.Setup(this, hit);
        }
        else if (Refer.Status.AttackInsideField == (Refer.Status)status.statusId)
        {
            status.SetSkillId(skillId);
            status.Setup(this, hit);
        }
        else
        {
            status = null;
        }

        return status;
    }

    /// <summary>
    /// Returned as the base CharacterStatus, unlike its sibling field setups, but the
    /// skill-id-then-Setup order and the id guard are the same.
    /// </summary>
    private CharacterStatus SetupAttackRect(AttackTable.HitData hit, int skillId)
    {
        CharacterStatusAttackRect status = GetStatus(Refer.Status.AttackRect) as CharacterStatusAttackRect;

        if (null == status)
        {
            status = this.gameObject.AddComponent<CharacterStatusAttackRect>();
            status.SetSkillId(skillId);
            status.Setup(this, hit);
        }
        else if (((Refer.Status)status.statusId) == Refer.Status.AttackRect)
        {
            status.SetSkillId(skillId);
            status.Setup(this, hit);
        }
        else
        {
            status = null;
        }

        return status;
    }


    private CharacterStatusAttackInsideRectField SetupAttackInsideRectField(AttackTable.HitData hit, int skillId)
    {
        // Same shape as SetupAttackInsideField: set the skill id, then Setup, and return null when
        // the stored statusId does not match AttackInsideRectField.
        CharacterStatusAttackInsideRectField status = GetStatus(Refer.Status.AttackInsideRectField) as CharacterStatusAttackInsideRectField;

        if (null == status)
        {
            status = this.gameObject.AddComponent<CharacterStatusAttackInsideRectField>();
            status.SetSkillId(skillId);
            status.Setup(this, hit);
        }
        else if (((Refer.Status)status.statusId) == Refer.Status.AttackInsideRectField)
        {
            status.SetSkillId(skillId);
            status.Setup(this, hit);
        }
        else
        {
            status = null;
        }

        return status;
    }

    private CharacterStatusShootBulletField SetupShootBulletField(AttackTable.HitData hit, int skillId)
    {
        // Same shape as the other field setups: set the skill id, then Setup, and return null when
        // the stored statusId does not match ShootBulletField.
        CharacterStatusShootBulletField status = GetStatus(Refer.Status.ShootBulletField) as CharacterStatusShootBulletField;

        if (null == status)
        {
            status = this.gameObject.AddComponent<CharacterStatusShootBulletField>();
            status.SetSkillId(skillId);
            status.Setup(this, hit);
        }
        else if (((Refer.Status)status.statusId) == Refer.Status.ShootBulletField)
        {
            status.SetSkillId(skillId);
            status.Setup(this, hit);
        }
        else
        {
            status = null;
        }

        return status;
    }

    public CharacterStatusMultiBuff SetupMultiBuff(AttackTable.HitData hit, int skillId, float upRate)
    {
        // skillId and upRate go to Setup on every call, so a reused buff takes on the latest rate.
        CharacterStatusMultiBuff status = GetStatus(Refer.Status.MultiBuff) as CharacterStatusMultiBuff;

        if (status == null)
        {
            status = this.gameObject.AddComponent<CharacterStatusMultiBuff>();
        }

        status.Setup(this, hit, skillId, upRate);

        return status;
    }

    public CharacterStatusMonsterRegen SetupMonsterRegen(HealData healData, AttackTable.HitData hit)
    {
        // Monster regen is reused and re-set up with the new heal data on each call.
        CharacterStatusMonsterRegen status = GetStatus(Refer.Status.MonsterRegen) as CharacterStatusMonsterRegen;

        if (status == null)
        {
            status = this.gameObject.AddComponent<CharacterStatusMonsterRegen>();
        }

        status.Setup(this, healData, hit);

        return status;
    }

    public CharacterStatusCountdownDeath SetupCountdownDeath(AttackTable.HitData hit)
    {
        // The countdown is set up only once; later hits return the running countdown without
        // resetting it.
        CharacterStatusCountdownDeath status = GetStatus(Refer.Status.CountdownDeath) as CharacterStatusCountdownDeath;

        if (status == null)
        {
            status = this.gameObject.AddComponent<CharacterStatusCountdownDeath>();
            status.Setup(this, hit);
        }

        return status;
    }

    public CharacterStatusExtremeKnockDown SetupExtremeKnockDown(AttackTable.HitData hit, StageObject attacker)
    {
        // Set up only when first added; a knockdown that is already running keeps its original hit
        // and attacker.
        CharacterStatusExtremeKnockDown status = GetStatus(Refer.Status.ExtremeKnockDown) as CharacterStatusExtremeKnockDown;

        if (status == null)
        {
            status = this.gameObject.AddComponent<CharacterStatusExtremeKnockDown>();
            status.Setup(this, hit, attacker);
        }

        return status;
    }

    // 集中状態？
    private void ResetMentalConcentration(Refer.Status statusId)
    {
        // Only a player that is standalone or original reacts, and only to the MentalConcentration
        // id: removing that status marks concentration as valid again.
        Player player = this as Player;

        if (player != null)
        {
            if (player.IsStandalone || player.IsOriginal)
            {
                if (statusId == Refer.Status.MentalConcentration)
                {
                    player.bValidMentalConcentaration = true;
                }
            }
        }
    }

    // ルールステータスの削除.
    public void RemoveRuleStatus()
    {
        // Each id in ruleStatuses is ended and then removed, even when the slot holds something
        // that is not a CharacterStatusRule; RemoveStatus returns early for empty slots.
        Refer.Status[] status = CharacterStatusRule.ruleStatuses;
        Refer.Status state = new Refer.Status();

        for (int i = 0, iMax = status.Length; i < iMax; ++i)
        {
            state = status[i];

            CharacterStatusRule ruleStatus = GetStatus(state) as CharacterStatusRule;

            if (null != ruleStatus)
            {
                ruleStatus.End();
            }

            RemoveStatus(state);
        }
    }

    // 演出光のステータスの削除.
    public void RemovePlaceEffectStatus()
    {
        // Works like RemoveRuleStatus but over the place-effect derivation ids: End on matching
        // place-effect statuses, then RemoveStatus on every id.
        Refer.Status[] status = CharacterStatusPlaceEffect.DerivationType.ToArray();
        for (int i = 0, iMax = status.Length; i < iMax; ++i)
        {
            Refer.Status state = status[i];
            CharacterStatusPlaceEffect ruleStatus = GetStatus(state) as CharacterStatusPlaceEffect;
            if (null != ruleStatus)
            {
                ruleStatus.End();
            }
            RemoveStatus(state);
        }
    }

    /// <summary>
    /// Clears the slot only when it holds this exact instance, so a stale reference cannot remove a
    /// newer status with the same id. It does not destroy the component; the id-based overload does
    /// that.
    /// </summary>
    public virtual void RemoveStatus(CharacterStatus status)
    {
        if (status == null)
        {
            return;
        }

        int index = status.statusId;

        if (index >= statusList.Length)
        {
            return;
        }

        if (statusList[index] == null)
        {
            return;
        }
        if (statusList[index] == status)
        {
            // Called before the slot is cleared, so the mental concentration flag is updated for
            // the id being removed.
            this.ResetMentalConcentration((Refer.Status)index);

            statusList[index] = null;

            // クエストステータスイベントコントローラの配信
            if (Singleton<InGameManager>.IsValid() && Singleton<InGameManager>.I.QuestTypeEventController != null)
            {
                Singleton<InGameManager>.I.QuestTypeEventController.OnRemoveStatus(this, (Refer.Status)index);
            }
        }
    }

    /// <summary>
    /// Id-based removal runs PreDestroy, destroys the component and clears the slot, then notifies
    /// listeners. Ids past statusList and empty slots return without any notification.
    /// </summary>
    public void RemoveStatus(Refer.Status statusId)
    {
        if ((int)statusId >= statusList.Length)
        {
            return;
        }

        if (statusList[(int)statusId] == null)
        {
            return;
        }

        this.ResetMentalConcentration(statusId);

        CharacterStatus status = statusList[(int)statusId];

        if (status != null)
        {
            status.PreDestroy();
            Destroy(status);
        }

        statusList[(int)statusId] = null;

        // クエストステータスイベントコントローラの配信
        if (Singleton<InGameManager>.IsValid() && Singleton<InGameManager>.I.QuestTypeEventController != null)
        {
            Singleton<InGameManager>.I.QuestTypeEventController.OnRemoveStatus(this, statusId);
        }

    }

    //全状態解除.
    public void RemoveStatusAll()
    {
        // Goes through ids 0 to 278; any of them at or beyond statusList.Length is ignored by
        // RemoveStatus's bounds check.
        for (int i = 0; i < 279; i++)
        {
            RemoveStatus((Refer.Status)i);
        }
    }

    /// <summary>
    /// A null status cannot be removed. Otherwise every registered checker must agree, and an empty
    /// checker list allows removal.
    /// </summary>
    public bool CanRemoveStatus(CharacterStatus status)
    {
        if (null == status)
        {
            return false;
        }

        for (int i = 0, iMax = Util.Size(CanRemoveStatusList); i < iMax; ++i)
        {
            if (!CanRemoveStatusList[i].CanRemoveStatus(status))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Every checker in CanRemovePassiveSkillList must allow the removal; one refusal returns
    /// false, and an empty list returns true.
    /// </summary>
    public bool CanRemovePassiveSkill(Character chara)
    {
        for (int i = 0, iMax = Util.Size(CanRemovePassiveSkillList); i < iMax; ++i)
        {
            if (!CanRemovePassiveSkillList[i].CanRemovePassiveSkill(chara))
            {
                return false;
            }
        }

        return true;
    }

    // ステータス終了処理.
    public void StatusEnd(Refer.Status statusId)
    {
        // The bounds check comes before GetStatus, so an out-of-range id returns quietly.
        if ((int)statusId >= statusList.Length)
        {
            return;
        }

        CharacterStatus status = GetStatus(statusId);

        if (status == null)
        {
            return;
        }

        // Only End is called here; any removal from statusList is left to the status's own ending
        // logic.
        status.End();
    }

    // 全ステータス終了処理.
    public void StatusAllEnd()
    {
        // Calls End for ids 0 to 278 instead of removing them, so each status goes through its
        // normal ending.
        for (int i = 0; i < 279; i++)
        {
            StatusEnd((Refer.Status)i);
        }

    }

    public virtual void RecoverAllAbnormalStatus()
    {
        // Works from the components on the GameObject, not from statusList, so status components
        // that were never registered are removed as well.
        CharacterStatus[] dispelStatus = this.gameObject.GetComponents<CharacterStatus>();

        foreach (CharacterStatus c in dispelStatus)
        {
            if (c != null)
            {
                c.PreDestroy();
                // Unity's Destroy is deferred to the end of the frame, so these components can
                // still be found until then.
                Destroy(c);
            }
        }

    }
}
