/*
 * Drives the single-player auto-play mode and its doubled time scale. Quest settings decide at
 * setup which auto and high-speed flags are on. SetAutoMode and SetHighSpeedMode change them later
 * and push BaseSpeed into the TimeManager. Each update, UpdateAutoMode either only services
 * manually requested action skills or, when auto is valid, runs UpdateAutoModeMyChara. That method
 * tries, in order, a character change, waiting out a back-off move, retargeting, attacking or
 * using a skill, stuck detection, and finally walking to stage objects or a warp box. Timers such
 * as skillCounter, ignoreAttackCounter and stopCheckCounter carry state between frames, and
 * RequestSkill and RequestChangePlayer queue slot ids that the update consumes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public partial class InGameManager : Singleton<InGameManager>
{
    public void SetupAutoModeFromQuestModel(QuestModel.Param param)
    {
        // Every flag is cleared first, so any early return below leaves auto play and high speed
        // hidden and disabled.
        isAutoMode = false;
        isDispAutoModeButton = false;
        isDispHighSpeedButton = false;
        isEnableAutoMode = false;
        isEnableHighSpeed = false;

        // Any of the coop variants disables auto play entirely, whatever the quest parameter says.
        if (Singleton<CoopManager>.I.IsCoop || Singleton<CoopManager>.I.IsCoop2p || Singleton<CoopManager>.I.IsCoop4 || Singleton<CoopManager>.I.IsGTCoop2p || Singleton<CoopManager>.I.IsGTCoop4)
        {
            return;
        }

        // TimeAttack中はAutoを無視
        if (IsTimeAttack)
        {
            return;
        }

        switch (param.AutoMode)
        {
            case QuestModel.Param.Auto.None:
                // 非表示
                break;
            // Only this case restores the player's last saved choice; the high-speed cases below
            // force auto on regardless of what was saved.
            case QuestModel.Param.Auto.Valid:
                // 前回の値を復元
                isAutoMode = Singleton<GlobalDataManager>.I.m_CommonSaveData.m_lastIsAutoMode;

                // 表示・ON/OFF切替可能
                isDispAutoModeButton = true;
                isEnableAutoMode = true;
                break;
            // The button is shown but isEnableAutoMode stays false, so it appears without being
            // switchable.
            case QuestModel.Param.Auto.Ban:
                // オートモード不可
                isDispAutoModeButton = true;
                break;
            case QuestModel.Param.Auto.ValidHighSpeed:
                // オートモード有効化
                isAutoMode = true;

                // 表示・ON/OFF切替可能
                isDispAutoModeButton = true;
                isEnableAutoMode = true;

                // ハイスピード有効化
                isDispHighSpeedButton = true;
                isEnableHighSpeed = true;
                break;
            // Same as ValidHighSpeed except isEnableHighSpeed stays false, so the high-speed
            // button is shown but cannot be turned on.
            case QuestModel.Param.Auto.ValidBanHighSpeed:
                // オートモード有効化
                isAutoMode = true;

                // 表示・ON/OFF切替可能
                isDispAutoModeButton = true;
                isEnableAutoMode = true;

                // ハイスピード不可
                isDispHighSpeedButton = true;
                break;
        }
    }

    /// <summary>
    /// Time-scale multiplier derived from current state: 2 only while the stage manager exists, is
    /// in the playing state, and both auto and high-speed modes are on; otherwise 1.
    /// SetHighSpeedMode applies it, so it has to be re-applied whenever one of these conditions
    /// changes.
    /// </summary>
    public float BaseSpeed
    {
        get {
            if (Singleton<StageManager>.IsValid() && Singleton<StageManager>.I.StateContext.CurrentState is StageManagerStatePlaying && isAutoMode && isHighSpeedMode)
            {
                return 2f;
            }
            return 1f;
        }
    }

    // 使用可能なアクションスキルを取得する
    private struct ActionSkillInfo
    {
        /// <summary>
        /// Action-skill slot index; UpdateActionSkill fills indexes 0 to 3.
        /// </summary>
        public int slotId;
        /// <summary>
        /// Result of CalcScore, either 0 or 1, used to sort slots in descending order.
        /// </summary>
        public int score;

        /// <summary>
        /// Returns 1 when the skill in slotId is usable now, else 0. The checks run in this order:
        /// empty slot, the SkillBan status, per-slot bans, a known table entry, and, for attack
        /// categories, whether the controller allows the action.
        /// </summary>
        public int CalcScore(Player p)
        {
            int skillId = p.GetSlotActionSkillId(slotId);
            if (skillId == 0)
            {
                return 0;
            }

            if ((UnityEngine.Object)null != p.GetStatus(Refer.Status.SkillBan))
            {
                return 0;
            }

            // Slots 0 and 1 each have their own buff flag, and only slots from 2 upward are
            // checked against the handicap ban.
            if (slotId == 0)
            {
                if (p.BuffParams.addParam.invalidActionSkill1)
                {
                    return 0;
                }
            }
            else if (slotId == 1)
            {
                if (p.BuffParams.addParam.invalidActionSkill2)
                {
                    return 0;
                }
            }
            else
            {
                if (p.handicapParam != null && p.handicapParam.IsHandicapSkillBanned && p.IsBanSkillBySlotNo(slotId))
                {
                    return 0;
                }
            }

            if (ActionSkillTable.Datas.ContainsKey(skillId))
            {
                int val = 0;
                ActionSkillTable.Data data = ActionSkillTable.Datas[skillId];
                // Attack and far-attack skills count only when the controller currently allows the
                // action; every other category counts as usable.
                if (data.category == Refer.ActionSkillCategory.Attack ||
                    data.category == Refer.ActionSkillCategory.FarAttack)
                {
                    if (p.controller.IsEnableAction(true, p.GetSlotActionSkillId(slotId)))
                    {
                        val = 1;
                    }
                }
                else
                {
                    val = 1;
                }

                // When the own HP is below max, a usable skill still scores 0 unless some living
                // player has IsDamaged set. At full HP this check is skipped.
                if (val > 0 && p.Hp < p.MaxHp)
                {
                    bool isDamaged = false;
                    foreach (var player in InGameManager.I.players)
                    {
                        if (player == null) continue;
                        if (player.IsDead()) continue;
                        if (player.IsDamaged)
                        {
                            isDamaged = true;
                            break;
                        }
                    }

                    if (!isDamaged)
                    {
                        return 0;
                    }
                }

                return val;
            }

            return 0;
        }
    }

    /// <summary>
    /// True only while the stage manager exists, is in the playing state, and isAutoMode is on.
    /// UpdateAutoMode and BaseSpeed apply the same stage checks.
    /// </summary>
    bool IsValidAutoMode()
    {
        if (!Singleton<StageManager>.IsValid())
        {
            return false;
        }

        if (!(Singleton<StageManager>.I.StateContext.CurrentState is StageManagerStatePlaying))
        {
            return false;
        }

        if (!isAutoMode)
        {
            return false;
        }

        return true;
    }

    // Autoモードのアップデート
    void UpdateAutoMode()
    {
        // Without valid auto play, the only work is manual play support. skillCounter keeps
        // growing while ActingAction is Normal, and a skill queued by RequestSkill is fired
        // through InvokeActionSkill.
        if (!IsValidAutoMode())
        {
            Player player = Singleton<CharacterManager>.I.myChara as Player;
            if (player == null)
            {
                // Losing the own character resets the skill timer, so a later character starts
                // counting from zero.
                skillCounter = 0;
                return;
            }
            UserController controller = player.controller as UserController;
            if (controller == null)
            {
                return;
            }
            if (player.IsAppearing || player.IsReturning)
            {
                return;
            }

            if (player.Hp == 0)
            {
                return;
            }

            if (player.ActingAction == Character.ActingActionMode.Normal)
            {
                if (!player.IsAppearing && !player.IsReturning)
                {
                    skillCounter += Singleton<TimeManager>.I.DeltaTime3D;
                }
                return;
            }
            if (InvokeActionSkill())
            {
                return;
            }
            return;
        }

        UpdateAutoModeMyChara();
    }

    // オートモードを外部から有効にする設定関数
    public void SetAutoMode(bool isAuto)
    {
        isAutoMode = isAuto;
        Singleton<GlobalDataManager>.I.m_CommonSaveData.m_lastIsAutoMode = isAuto;

        if (isAutoMode)
        {
            // Turning auto on resets the stuck-check anchor to the current position. Without this,
            // a stale anchor could make the first stuck check misfire.
            Player p = Singleton<CharacterManager>.I.myChara as Player;
            if (p != null)
            {
                stopCheckPosition = p.transform.position;
            }
        }

        // Re-applies the current high-speed flag so the time scale follows the new auto state;
        // BaseSpeed falls back to 1 when auto is off.
        SetHighSpeedMode(isHighSpeedMode);
    }

    // ハイスピード有効化
    public void SetHighSpeedMode(bool isHighSpeed)
    {
        isHighSpeedMode = isHighSpeed;
        // The time scale comes from BaseSpeed, not from isHighSpeed directly, so enabling high
        // speed without auto or outside the playing state still yields 1.
        Singleton<TimeManager>.I.SetTimeScale(BaseSpeed);
    }

    /// <summary>
    /// One auto-play step for the own character. Each stage that acts returns early, so at most one
    /// movement or action command is issued per frame.
    /// </summary>
    private void UpdateAutoModeMyChara()
    {
        Player p = Singleton<CharacterManager>.I.myChara as Player;
        if (p == null)
        {
            return;
        }

        // While the stage refuses user control, the character is forced idle and the combo
        // restarts from its first hit.
        if (!Singleton<StageManager>.I.IsUserControlable())
        {
            p.Idle();
            autoAttackId = 0;
            return;
        }

        if ((p.StateContext.CurrentState is CharacterStateDead) || (p.StateContext.CurrentState is CharacterStatePredation))
        {
            autoAttackId = 0;
            return;
        }

        UserControllerBase controller = p.controller as UserControllerBase;
        if (controller == null)
        {
            return;
        }

        // Every branch after this point is skipped while touch input is invalid, matching the
        // check inside UpdateAttackOrSkill.
        if (controller.IsInvalidOnTouch())
        {
            return;
        }

        // キャラチェンジ処理
        if (UpdateCharaChange())
        {
            // キャラチェンジしているので、処理を中断
            return;
        }

        // 後退移動中はアイドルに戻るまで他の処理を行わない
        if (isMoveBack)
        {
            if (p.StateContext.CurrentState is CharacterStateIdle)
            {
                isMoveBack = false;
            }
            return;
        }

        // 距離に応じてターゲットを再ターゲッティング
        if (p.targetObject == null || !(p.targetObject is Character))
        {
            StageObject oldTarget = p.targetObject;
            List<Character> enemies = Singleton<CharacterManager>.I.GetEnemies(false);
            List<Character> rangeEnemies = new List<Character>();
            foreach (var oe in enemies)
            {
                if (oe.IsDead())
                {
                    continue;
                }

                // An enemy is a candidate if the sphere cast reaches it directly, or if it lies in
                // the same walkable grid area as the player.
                if (!IsHitRayCast(p, oe) && !IsEqualArea(p.myTransform.position, oe.myTransform.position))
                {
                    continue;
                }

                rangeEnemies.Add(oe);
            }

            if (rangeEnemies.Count > 0)
            {
                if (rangeEnemies.Count == 1)
                {
                    p.SetTargetObject(rangeEnemies[0]);

                    // The character is turned toward the new target only when it had no target
                    // before; switching from an object target keeps the current facing.
                    if (oldTarget == null)
                    {
                        p.TargetRotate = p.GetTargetObjectLookQuaternion();
                    }
                }
                else
                {
                    // isHitRayCast, isBoss, distanceの順かループさせる
                    rangeEnemies.Sort(
                        (Character a, Character b) => {
                            bool hitA = IsHitRayCast(p, a);
                            bool hitB = IsHitRayCast(p, b);
                            if (hitA != hitB)
                                return hitA ? -1 : 1;

                            float aBoss = CheckBoss(a, b);
                            if (aBoss != 0)
                                return (int)aBoss;

                            // CheckDistance scales the squared-distance difference by 1000 before
                            // the int cast. For example, squared distances 4 and 9 give -5000, so
                            // a sorts first, while differences below 0.001 truncate to 0 and count
                            // as a tie.
                            float distance = CheckDistance(p, a, b);
                            return (int)distance;
                        });

                    p.SetTargetObject(rangeEnemies[0]);
                    if (oldTarget == null)
                    {
                        p.TargetRotate = p.GetTargetObjectLookQuaternion();
                    }
                }
            }
        }

        // ターゲットが絡むもの（通常攻撃・パッシブスキル）
        if (UpdateAttackOrSkill())
        {
            return;
        }

        // 停止状態をチェックする
        if (!(p.StateContext.CurrentState is CharacterStateIdle))
        {
            bool isClear = false;


            // Stuck detection runs only while moving to a position; any other non-idle state
            // counts as progress and re-anchors the check.
            if (p.StateContext.CurrentState is CharacterStateMoveToPos)
            {
                // When the target changed since the move began, a new move toward it is issued
                // instead of measuring progress.
                if (moveTarget != p.targetObject)
                {
                    moveTarget = p.targetObject;
                    if (moveTarget != null)
                    {
                        p.MovePos(moveTarget.transform.position, true, true);    
                        return;
                    }
                }

                Vector3 movePos = stopCheckPosition - p.transform.position;
                // Progress is measured against stopCheckPosition. The timer grows only while the
                // character stays within stopCheckRadius of that anchor.
                if (movePos.sqrMagnitude < (stopCheckRadius * stopCheckRadius))
                {
                    stopCheckCounter += Singleton<TimeManager>.I.DeltaTime3D;
                    if (stopCheckCounter > stopCheckCount)
                    {
                        // The back-off point is 1 to 2 units behind the character, rotated by up
                        // to 90 degrees either way around the vertical axis. For example, facing
                        // (0,0,1) with a rotation of 0 and a length of 1.5 gives position plus
                        // (0,0,-1.5).
                        UnityEngine.Vector3 nextPos = p.myTransform.position + Quaternion.Euler(0, UnityEngine.Random.Range(-90f, 90f), 0) * (p.myTransform.forward * UnityEngine.Random.Range(1f, 2f) * -1f);
                        nextPos.y = p.myTransform.position.y;
                        p.MovePos(nextPos, true, true);

                        // The back-off also re-anchors the check, and isMoveBack holds further
                        // processing until idle.
                        isClear = true;
                        isMoveBack = true;
                    }
                }
                else
                {
                    isClear = true;
                }
            }
            else
            {
                isClear = true;
            }

            if (isClear)
            {
                stopCheckPosition = p.transform.position;
                stopCheckCounter = 0;
            }

            // 移動中ならアイドル後の処理は行わない
            if ((p.targetObject != null) || isMoveBack)
            {
                return;
            }
        }


        // After each normal attack this cooldown must drain to zero before the navigation below is
        // tried again. It is clamped so a large frame delta cannot leave it negative.
        if (ignoreAttackCounter > 0)
        {
            ignoreAttackCounter -= Singleton<TimeManager>.I.DeltaTime3D;
            if (ignoreAttackCounter < 0)
            {
                ignoreAttackCounter = 0;
            }
            return;
        }

        // Reaching the navigation stage ends any combo, so the next attack starts from its first
        // hit.
        autoAttackId = 0;

        // 宝箱があるかチェック
        if (p.targetObject != null && IsEqualArea(p.myTransform.position, p.targetObject.myTransform.position))
        {
            moveTarget = p.targetObject;
            p.MovePos(p.targetObject.myTransform.position, true, true);    
            return;
        }

        // Next is the first targetable non-Bomb stage object in the same area, and then a warp box
        // in the same area.
        foreach (StageObject stageObject in Singleton<StageManager>.I.stageObjects)
        {
            if (!stageObject.IsTargetable)
            {
                continue;
            }

            if (stageObject is Bomb)
            {
                continue;
            }

            if (IsEqualArea(p.myTransform.position, stageObject.transform.position))
            {
                p.SetTargetObject(stageObject);

                moveTarget = p.targetObject;
                p.MovePos(stageObject.transform.position, true, true);    
                return;
            }
        }

        TouchWarpBox twBox = GetNextTouchWarpBox();
        if (twBox != null)
        {
            if (IsEqualArea(p.myTransform.position, twBox.myTransform.position))
            {
                p.SetTargetObject(twBox);
                moveTarget = p.targetObject;
                p.MovePos(twBox.myTransform.position, true, true);    
                return;
            }
        }

        // When nothing is reachable within the area, the first targetable non-Bomb object is
        // approached regardless of area, and after that the warp box.
        foreach (StageObject stageObject in Singleton<StageManager>.I.stageObjects)
        {
            if (!stageObject.IsTargetable)
            {
                continue;
            }

            if (stageObject is Bomb)
            {
                continue;
            }

            p.SetTargetObject(stageObject);

            moveTarget = p.targetObject;
            p.MovePos(stageObject.transform.position, true, true);    
            return;
        }

        twBox = GetNextTouchWarpBox();
        if (twBox != null)
        {
            p.SetTargetObject(twBox);
            moveTarget = p.targetObject;
            p.MovePos(twBox.myTransform.position, true, true);    
            return;
        }
    }

    // キャラチェンジ
    bool UpdateCharaChange()
    {
        // A value of -1 means no change is pending.
        if (requestCharaChangeSlotId == -1)
        {
            // This timer is set by RequestChangePlayer, so a manual change holds off automatic
            // changes for controllCharaChangeIgnoreCount seconds of 3D time.
            if (ignoreAutoCangePlayerTimer > 0f)
            {
                ignoreAutoCangePlayerTimer -= Singleton<TimeManager>.I.DeltaTime3D;
                if (ignoreAutoCangePlayerTimer <= 0f)
                {
                    ignoreAutoCangePlayerTimer = 0f;
                }
            }

            if (ignoreAutoCangePlayerTimer <= 0f)
            {
                Player p = Singleton<CharacterManager>.I.myChara as Player;
                if (p == null)
                {
                    return false;
                }

                // The test uses less-or-equal on the HP ratio. For example, with a threshold of
                // 0.3, 300 of 1000 HP triggers a change, and only a friend above 0.3 can be
                // chosen.
                if (((float)p.Hp / (float)p.MaxHp) <= charaChangeHpRate)
                {
                    Player next = null;
                    // The first friend that qualifies is chosen, skipping the own character, the
                    // helper and anything that is not a Player.
                    foreach (Character player in Singleton<CharacterManager>.I.GetFriends(p))
                    {
                        if (player == p)
                        {
                            continue;
                        }

                        if (Singleton<CharacterManager>.I.helper == player)
                        {
                            continue;
                        }

                        Player player2 = player as Player;
                        if (player2 == null)
                        {
                            continue;
                        }

                        if (((float)player2.Hp / (float)player2.MaxHp) > charaChangeHpRate)
                        {
                            next = player2;
                            break;
                        }
                    }

                    if (next != null)
                    {
                        requestCharaChangeSlotId = next.PlayerSlotNo;
                    }
                }
            }
        }

        // A pending request is dropped if the slot is empty, dead, an enemy puppet, or blocked by
        // its UI panel. If ChangePlayer returns false, the request stays queued and is retried on
        // the next frame.
        if (requestCharaChangeSlotId != -1)
        {
            if (players[requestCharaChangeSlotId] == null)
            {
                requestCharaChangeSlotId = -1;
                return false;
            }
            if (players[requestCharaChangeSlotId].IsDead())
            {
                requestCharaChangeSlotId = -1;
                return false;
            }
            if (players[requestCharaChangeSlotId].IsEnemyPuppet)
            {
                requestCharaChangeSlotId = -1;
                return false;
            }
            if (!InGameUI.playerInfos[requestCharaChangeSlotId].IsEnableCharaChangeOrRevive())
            {
                requestCharaChangeSlotId = -1;
                return false;
            }
            if (InGameUI.playerInfos[requestCharaChangeSlotId].IsAlwaysChangeDisable)
            {
                requestCharaChangeSlotId = -1;
                return false;
            }

            if (InGameUI.playerInfos[requestCharaChangeSlotId].ChangePlayer())
            {
                // A successful change clears the request and restarts the combo, the stuck timer
                // and the skill timer for the new character.
                requestCharaChangeSlotId = -1;
                autoAttackId = 0;
                stopCheckCounter = 0;
                skillCounter = 0;
                return true;
            }
        }

        return false;
    }

    // ターゲットのある通常攻撃、アクション、スキルの発動処理
    bool UpdateAttackOrSkill()
    {
        Player p = Singleton<CharacterManager>.I.myChara as Player;
        if (p == null)
        {
            return false;
        }

        UserControllerBase controller = p.controller as UserControllerBase;
        if (controller == null)
        {
            return false;
        }

        if (controller.IsInvalidOnTouch())
        {
            return false;
        }

        // アクションスキル優先
        if (UpdateActionSkill())
        {
            // prevAttackTarget records what was targeted when the skill or attack was issued.
            prevAttackTarget = p.targetObject;
            autoAttackId = 0;

            return true;
        }

        if (p.targetObject == null)
        {
            return false;
        }
        // 宝箱系には攻撃しない
        if (p.targetObject is Bomb)
        {
            return false;
        }

        // コンディション
        if (p.ActingAction == Character.ActingActionMode.Normal)
        {
            return false;
        }

        bool isConditionOK = false;
        // The current combo step counts as ready when the controller allows it and the sphere
        // cast's first hit is the target itself, so a blocked line of sight fails this check.
        if (p.controller.IsEnableAction(true, p.GetNormalAttackSkillId(autoAttackId)) && IsHitRayCast(p, p.targetObject))
        {
            isConditionOK = true;
        }

        if (!isConditionOK)
        {
            // 近くにターゲット可能なステージオブジェクトがあるかをチェックする
            foreach (StageObject so in Singleton<StageManager>.I.stageObjects)
            {
                if (!so.IsTargetable)
                {
                    continue;
                }

                if (so is Bomb)
                {
                    continue;
                }

                // As a fallback, any targetable non-Bomb object within 1 unit (squared distance
                // below 1.0) becomes the target and is attacked instead.
                float distance = (so.transform.position - p.transform.position).sqrMagnitude;
                if (distance < 1.0f)
                {
                    p.SetTargetObject(so);
                    isConditionOK = true;
                    break;
                }
            }
        }

        if (isConditionOK)
        {
            // During the cooldown nothing is fired, and returning false lets the caller continue
            // with stuck detection.
            if (ignoreAttackCounter > 0)
            {
                return false;
            }

            p.Skill(p.GetNormalAttackSkillId(autoAttackId));
            prevAttackTarget = p.targetObject;

            ignoreAttackCounter = ignoreAttackCount;

            // autoAttackId walks the combo and wraps at ComboNum. For example, with ComboNum 3 it
            // goes 0, 1, 2, 0.
            ++autoAttackId;
            if (autoAttackId >= p.ComboNum)
            {
                autoAttackId = 0;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Fires at most one action skill per call. A skill queued with RequestSkill goes first;
    /// otherwise all four slots are scored, and the best one must stay best for longer than
    /// skillUseCount before it is used.
    /// </summary>
    private bool UpdateActionSkill()
    {
        Player p = Singleton<CharacterManager>.I.myChara as Player;
        if (p == null)
        {
            skillCounter = 0;
            return false;
        }

        UserController controller = p.controller as UserController;
        if (controller == null)
        {
            return false;
        }

        if (p.IsAppearing || p.IsReturning)
        {
            return false;
        }

        // skillCounter keeps growing while ActingAction is Normal, so time spent in this state
        // counts toward the delay.
        if (p.ActingAction == Character.ActingActionMode.Normal)
        {
            if (!p.IsAppearing && !p.IsReturning)
            {
                skillCounter += Singleton<TimeManager>.I.DeltaTime3D;
            }
            return false;
        }

        // アクションスキルの発動要求送信
        if (InvokeActionSkill())
        {
            return true;
        }

        // 発動可能なスキルを検索
        List<ActionSkillInfo> actionSkillInfos = new List<ActionSkillInfo>();
        for (int i = 0; i < 4; ++i)
        {
            ActionSkillInfo info = new ActionSkillInfo();
            info.slotId = i;
            actionSkillInfos.Add(info);
        }

        // ActionSkillInfo is a struct, so each entry is copied, scored and written back to the list.
        for (int i = 0; i < actionSkillInfos.Count; ++i) { ActionSkillInfo info = actionSkillInfos[i]; info.score = info.CalcScore(p); actionSkillInfos[i] = info; }
        actionSkillInfos.Sort((ActionSkillInfo a, ActionSkillInfo b) => { return b.score - a.score; });

        ActionSkillInfo first = actionSkillInfos[0];

        // 発動すべきスキルが無い場合は、カウントリセット
        if (first.score == 0)
        {
            prevUseSlotId = -1;
            skillCounter = 0;
            return false;
        }

        // Switching to a different best slot restarts the delay. For example, if skillUseCount
        // were 1.0 with frames of 0.016, the same slot must stay best for 63 frames.
        if (prevUseSlotId != first.slotId)
        {
            prevUseSlotId = first.slotId;
            skillCounter = 0;
        }
        skillCounter += Singleton<TimeManager>.I.DeltaTime3D;

        // The checks below repeat CalcScore's conditions at the moment of use. Failing them
        // returns false and keeps the accumulated time, so the next frame tries again immediately.
        bool isInvoke = skillCounter > skillUseCount;
        if (isInvoke)
        {
            int slotId = first.slotId;
            int skillId = p.GetSlotActionSkillId(slotId);
            if (ActionSkillTable.Datas.ContainsKey(skillId))
            {
                ActionSkillTable.Data data = ActionSkillTable.Datas[skillId];
                bool isOk = false;
                if (data.category == Refer.ActionSkillCategory.Attack ||
                    data.category == Refer.ActionSkillCategory.FarAttack)
                {
                    if (p.controller.IsEnableAction(true, p.GetSlotActionSkillId(slotId)))
                    {
                        isOk = true;
                    }
                }
                else
                {
                    isOk = true;
                }

                if (isOk)
                {
                    // バフBANなら使用しない
                    bool isBan = false;
                    if ((UnityEngine.Object)null != p.GetStatus(Refer.Status.SkillBan))
                    {
                        isBan = true;
                    }
                    else if (slotId == 0)
                    {
                        if (p.BuffParams.addParam.invalidActionSkill1)
                        {
                            isBan = true;
                        }
                    }
                    else if (slotId == 1)
                    {
                        if (p.BuffParams.addParam.invalidActionSkill2)
                        {
                            isBan = true;
                        }
                    }
                    else
                    {
                        if (p.handicapParam != null && p.handicapParam.IsHandicapSkillBanned && p.IsBanSkillBySlotNo(slotId))
                        {
                            isBan = true;
                        }
                    }

                    if (isBan)
                    {
                        return false;
                    }

                    controller.InvokeSkill(p.GetSlotActionSkillId(slotId), p.GetSkillType(slotId));
                    skillCounter = 0;
                    return true;
                }
            }
        }
        
        return false;
    }

    // 要求されたアクションスキルを発動
    private bool InvokeActionSkill()
    {
        if (requestActionSkillSlotId != -1)
        {
            Character character = Singleton<CharacterManager>.I.myChara;
            Player player = character as Player;
            UserController controller = player.controller as UserController;

            if (!controller.IsInvalidOnTouch())
            {
                int skillId = player.GetSlotActionSkillId(requestActionSkillSlotId);

                int slotId = requestActionSkillSlotId;
                
                // Skills for which IsChangeSkill is true skip every ban and SP check and are
                // invoked directly.
                if (!player.IsChangeSkill(skillId))
                {
                    // バフBANされていない場合は錬気が足りているかチェックしてOKなら発動する
                    if ( ((UnityEngine.Object)null == character.GetStatus(Refer.Status.SkillBan)) &&
                        ((slotId != 0 || !character.BuffParams.addParam.invalidActionSkill1) && ((slotId != 1 || !character.BuffParams.addParam.invalidActionSkill2) && (player.IsNeedSpSkill(skillId) && player.HasSkillSp(skillId)))) &&
                        !player.IsBanSkillBySlotNo(slotId)
                        )
                    {
                    }
                    else
                    {
                        requestActionSkillSlotId = -1;
                        return false;
                    }
                }

                CharacterStateAction.SKILL_TYPE skillType = player.GetSkillType(slotId);

                // After firing, the queued request, the auto skill timer and the controller's
                // charge are all reset.
                controller.InvokeSkill(skillId, skillType);
                requestActionSkillSlotId = -1;
                skillCounter = 0;
                controller.ResetCharge(false);
                return true;
            }

            // While touch input is invalid, the request is discarded rather than kept for later.
            requestActionSkillSlotId = -1;
        }

        return false;
    }

    // 自キャラから目的キャラが直線往復可能か
    private bool IsEqualArea(UnityEngine.Vector3 ownerPos, UnityEngine.Vector3 targetPos)
    {
        AstarPath path = Singleton<PathFindingManager>.I.path;
        NNConstraint c = new NNConstraint();
        // GetNearestForce returns the closest grid node, which can be some distance away from an
        // off-grid position; the distance check below rejects targets that are too far from the
        // grid.
        NNInfo ownerInfo = path.astarData.gridGraph.GetNearestForce(ownerPos, c);

        UnityEngine.Vector3 dir = ownerPos - targetPos;

        UnityEngine.Vector3 targetPosition = targetPos;
        NNInfo targetInfo = path.astarData.gridGraph.GetNearestForce(targetPosition, c);

        if (!(ownerInfo.node as GridNode).Walkable || !(targetInfo.node as GridNode).Walkable)
        {
            return false;
        }

        if (ownerInfo.node.Area == targetInfo.node.Area)
        {
            if (((UnityEngine.Vector3)targetInfo.node.position - targetPosition).sqrMagnitude <= 4)
            {
                return true;
            }
        }

        return false;
    }

    // オートプレイ用に次のTOUCHWARPを見つける
    private TouchWarpBox GetNextTouchWarpBox()
    {
        List<StageObject> list = Singleton<StageManager>.I.stageObjects;
        foreach (StageObject so in list)
        {
            TouchWarpBox touchWarp = so as TouchWarpBox;
            if (touchWarp == null)
            {
                continue;
            }
            else if (touchWarp.EventID == 100)
            {
                return touchWarp;
            }
        }
        return null;
    }

    // ターゲットソート用にbossかどうかを返す
    private float CheckBoss(Character a, Character b)
    {
        bool isBossA = false;
        bool isBossB = false;

        if (a.stageEnemyData != null && a.stageEnemyData.data != null)
        {
            isBossA = a.stageEnemyData.data.IsBoss();
        }

        if (b.stageEnemyData != null && b.stageEnemyData.data != null)
        {
            isBossB = b.stageEnemyData.data.IsBoss();
        }

        if (isBossA && !isBossB)
        {
            return 1.0f;
        }
        else if (!isBossA && isBossB)
        {
            return -1.0f;
        }

        return 0;
    }

    // ターゲットソート用にownerから離れているかを返す
    private float CheckDistance(Character owner, Character a, Character b)
    {
        UnityEngine.Vector3 position = a.transform.position - owner.transform.position;
        float al = position.sqrMagnitude;

        float distance1 = (b.transform.position - owner.transform.position).sqrMagnitude;

        return (al - distance1) * 1000f;
    }


    // 間に他のオブジェクトがあるかどうか調べる
    private bool IsHitRayCast(StageObject owner, StageObject target)
    {
        UnityEngine.Vector3 begin = owner.myTransform.position + UnityEngine.Vector3.up * 0.55f;
        UnityEngine.Vector3 target2 = target.myTransform.position - owner.myTransform.position;
        // The direction is flattened before normalizing, so height differences between owner and
        // target do not tilt the cast.
        target2.y = 0.0f;
        target2.Normalize();

        int layer = 1 << LayerMask.NameToLayer("BreakableStageObject") | 1 << LayerMask.NameToLayer("Monster") | 1 << LayerMask.NameToLayer("Stage") | 1 << LayerMask.NameToLayer("StageObject");
        UnityEngine.RaycastHit hit;
        if(!UnityEngine.Physics.SphereCast(new Ray(begin, target2), owner.GetRadius(), out hit, 1000f, layer))
        {
            return false;
        }

        return ((UnityEngine.Object)hit.collider.gameObject == (UnityEngine.Object)target.gameObject);
    }

    public void RequestSkill(int id)
    {
        Player p = Singleton<CharacterManager>.I.myChara as Player;
        if (p == null)
        {
            return;
        }

        // A new request is ignored while the current action state is already running an action
        // skill.
        if (p.ActingAction == Character.ActingActionMode.Normal)
        {
            CharacterStateAction csa = p.StateContext.CurrentState as CharacterStateAction;
            if (csa != null)
            {
                if (p.IsActionSkill(csa.SkillId))
                {
                    return;
                }
            }
        }

        // アクションスキルのリクエストはスキルボタン連打で内部で連続で呼ぶことができて
        // 何度もInvokeSkillしてしまって大変なことになることがあるので
        // 一度リクエストを挟んで制御する
        requestActionSkillSlotId = id;
    }

    /// <summary>
    /// Queues a manual character change for UpdateCharaChange and starts the timer that suppresses
    /// automatic low-HP changes.
    /// </summary>
    public void RequestChangePlayer(int requestId)
    {
        ignoreAutoCangePlayerTimer = controllCharaChangeIgnoreCount;
        requestCharaChangeSlotId = requestId;
    }
}
