/*
 * Provides the in-game manager's loading, setup and rule helpers. Coroutines load result,
 * stage-map and action-image assets through ResourceManager, and other steps build quest tables,
 * team colours and pre-cached pickups and effects. During play it applies and clears rule and
 * place-effect statuses on non-enemy characters, heals SP, and reports skill recast progress.
 * CheckGimmickMotion scans every stage's placement objects and sets the exist* flags that
 * IsValidRuneDrive reads, so it has to run before that check gives a full answer. Update drives
 * the per-frame sub-updates only while isUpdate is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class InGameManager : Singleton<InGameManager>
{
    private IEnumerator _LoadResultAssets(System.Action onComplete, bool preload)
    {
        // The two checks are independent, so a quest that sets both mode flags loads both result
        // screens' assets one after the other. IsValid is tested again before each load because
        // the manager may have been destroyed while a previous yield was waiting.
        if (InGameManager.IsValid() && IsTowerAttack)
        {
            var paths = UI_ResultTowerAttack.GetPreLoadPaths();
            // The preload flag is passed twice, once inverted, so a preload call and a non-preload
            // call send opposite values in those two argument slots.
            yield return StartCoroutine(ResourceManager.I.LoadAsync(paths, this, null, !preload, preload));
        }
        if (InGameManager.IsValid() && IsRacing)
        {
            var paths = UI_ResultRacing.GetPreLoadPaths();
            yield return StartCoroutine(ResourceManager.I.LoadAsync(paths, this, null, !preload, preload));
        }
        // This is reached on every path, including when neither mode applies, so callers waiting
        // on onComplete are always resumed.
        Util.SafeInvoke(onComplete);
    }

    /// <summary>
    /// Collects skill camera asset paths for one quest into a single flat list. Duplicates are
    /// kept. The list mixes forced camera motions, manual camera keys, every value set of the tap
    /// camera keys, and then the monsters' camera names. ActionSkillTable must already be set up
    /// for this quest, because each skill id is indexed without a ContainsKey guard.
    /// </summary>
    private List<string> GetActionSkillCameraAnimation(QuestGenerateModel.Param quest)
    {
        List<string> keyList = new List<string>(4);
        var questActionSkills = quest.actionSkills;

        for (int i = 0, max = questActionSkills.Count; i < max; i++)
        {
            var skill = questActionSkills[i];
            if (skill.IsForceCameraMotion)
            {
                keyList.Add(AssetModel.SkillCamera.GetAssetPath(skill.cameraMotionName));
            }
            if (ActionSkillTable.Datas[skill.skillId].HasManualSkillCameraKey)
            {
                keyList.AddRange(AssetModel.SkillCamera.GetAssetPaths(ActionSkillTable.Datas[skill.skillId].ManualSkillCameraKeys));
            }
            
            if(ActionSkillTable.Datas[skill.skillId].HasManualTapSkillCameraKey)  {
                // Each entry's Value is itself a collection of camera keys, so each one is
                // converted and appended as a group.
                foreach (var val in ActionSkillTable.Datas[skill.skillId].ManualTapSkillCameraKeys)    {
                    keyList.AddRange(AssetModel.SkillCamera.GetAssetPaths(val.Value));                    
                }
            }
        }

        List<string> monsterSkillCameraAnims = Monster.GetCameraNameList(quest);

        // The count check skips the path lookup when no monster in the quest uses a skill camera.
        if (monsterSkillCameraAnims.Count > 0)
        {
            keyList.AddRange(AssetModel.SkillCamera.GetAssetPaths(monsterSkillCameraAnims));
        }

        return keyList;
    }

    /// <summary>
    /// Builds the unit list by play mode. Coop4 adds one UnitParam per client, and Coop2p adds all
    /// UnitParams of each client. Null client slots are skipped in both cases. Otherwise the list
    /// holds the current deck's hand units followed by helpers.
    /// </summary>
    public List<UnitModel.Param> GetPlayerUnits()
    {
        var playerUnits = new List<UnitModel.Param>();
        
        if (CoopManager.I.IsCoop4)
        {
            foreach (var client in CoopManager.I.ClientList)
            {
                if (client == null)
                {
                    continue;
                }
                playerUnits.Add(client.UnitParam);
            }
        }
        else if (CoopManager.I.IsCoop2p)
        {
            foreach (var client in CoopManager.I.ClientList)
            {
                if (client == null)
                {
                    continue;
                }
                playerUnits.AddRange(client.UnitParams);
            }
        }
        else
        {
            playerUnits.AddRange(GlobalDataManager.I.m_Player.CurrentDeck.HandUnits);
            
            // In all-NPC mode every helper info contributes its unit. Otherwise only the single
            // m_Helper is added, and only when one is set.
            if(IsAllNpcMode()) {
                foreach(var helper in GlobalDataManager.I.m_HelperInfos) {
                    playerUnits.Add(helper.Unit);
                }
            }
            else if (GlobalDataManager.I.m_Helper != null) {
                playerUnits.Add(GlobalDataManager.I.m_Helper);
            }
        }
        
        return playerUnits;
    }

    /// <summary>
    /// Returns the player's index in players, counting entries until a match is found. When the
    /// player is absent, the loop runs to the end and the result equals the number of players, for
    /// example 4 for a four-entry list.
    /// </summary>
    public int GetPlayerSlotNo(Player player)
    {
        int n = 0;
        foreach (var p in players)
        {
            if (p == player)
            {
                break;
            }
            n++;
        }
        return n;
    }

    protected override void OnDestroy()
    {
        // Restores the normal time scale so a slowed or paused scale does not carry over after the
        // manager is gone.
        if (TimeManager.IsValid())
        {
            TimeManager.I.SetTimeScale( 1.0f );
        }

        // The controller's players are cleared before the component itself is destroyed.
        // base.OnDestroy runs last, after this class's own teardown.
        if (IsAllPlayableMode() && m_allPlayableController != null)
        {
            m_allPlayableController.ClearPlayers();
            Destroy( m_allPlayableController );
        }

        if (quickTimeEventManager != null)
        {
            Destroy(quickTimeEventManager);
            quickTimeEventManager = null;
        }

        base.OnDestroy();
    }

    private void PreCacheStageObject()
    {
        // Outside the tutorial each pickup-type prefab gets 30 pooled instances. In the tutorial
        // it gets SAVE_SKILL_SLOTID_COUNT instead.
        int pickupCacheCount = !Singleton<GlobalDataManager>.I.m_Tutorial.IsTutorial() ? 30 : SAVE_SKILL_SLOTID_COUNT;
        Singleton<CachedObjectManager>.I.PreCacheObject((Resources.Load("Item/Prefabs/coins") as GameObject), pickupCacheCount);
        Singleton<CachedObjectManager>.I.PreCacheObject((Resources.Load("Item/Prefabs/soul") as GameObject), pickupCacheCount);
        Singleton<CachedObjectManager>.I.PreCacheObject((Resources.Load("Item/Prefabs/cards") as GameObject), pickupCacheCount);
        Singleton<CachedObjectManager>.I.PreCacheObject((Resources.Load("Item/Prefabs/SphereSP") as GameObject), pickupCacheCount);
        Singleton<CachedObjectManager>.I.PreCacheObject((Resources.Load("Item/Prefabs/SphereHP") as GameObject), pickupCacheCount);
        Singleton<CachedObjectManager>.I.PreCacheObject((Resources.Load("UI/Prefabs/UI_Life") as GameObject), pickupCacheCount);
        // The event log, hit and damage-font prefabs use their own fixed pool sizes regardless of
        // the tutorial state.
        Singleton<CachedObjectManager>.I.PreCacheObject((Resources.Load("UI/Prefabs/UI_EventLog") as GameObject), SAVE_SKILL_SLOTID_COUNT);
        Singleton<CachedObjectManager>.I.PreCacheObject((Resources.Load("Character/Prefabs/CharacterHit") as GameObject), 15);
        Singleton<CachedObjectManager>.I.PreCacheObject((Resources.Load("Common/Prefabs/DamageFont") as GameObject), 5);
    }

    private void PreCacheCommonEffect()
    {
        // Each common effect is pre-cached with its own count, so that many instances can exist
        // without creating new ones during play.
        Singleton<EffectManager>.I.PreCacheEffect((int) Effect.Common.Chance, SAVE_SKILL_SLOTID_COUNT);
        Singleton<EffectManager>.I.PreCacheEffect((int) Effect.Common.Lockon, SAVE_SKILL_SLOTID_COUNT);
        Singleton<EffectManager>.I.PreCacheEffect((int) Effect.Common.Burst, 5);
        Singleton<EffectManager>.I.PreCacheEffect((int) Effect.Common.BossNotice, SAVE_SKILL_SLOTID_COUNT);
        Singleton<EffectManager>.I.PreCacheEffect((int) Effect.Common.CriticalLock, SAVE_SKILL_SLOTID_COUNT);
        Singleton<EffectManager>.I.PreCacheEffect((int) Effect.Common.StagePointLight, SAVE_SKILL_SLOTID_COUNT);
        Singleton<EffectManager>.I.PreCacheEffect((int) Effect.Common.Dash, 1);
    }

    /// <summary>
    /// Sets up the style, action skill, attack and monster tables from the current generated quest,
    /// in that order. It stops at the first null source list and returns false. Tables set up
    /// before that point stay set up, so a false result can leave the tables partly built.
    /// </summary>
    private bool SetupTables()
    {
        if ( GlobalDataManager.I.m_CurrentGeneratedQuest.styles == null )
        {
            return false;
        }

        StyleTable.Setup( GlobalDataManager.I.m_CurrentGeneratedQuest );

        if ( GlobalDataManager.I.m_CurrentGeneratedQuest.actionSkills == null )
        {
            return false;
        }

        ActionSkillTable.Setup( GlobalDataManager.I.m_CurrentGeneratedQuest );

        if ( GlobalDataManager.I.m_CurrentGeneratedQuest.attacks == null )
        {
            return false;
        }

        AttackTable.Setup( GlobalDataManager.I.m_CurrentGeneratedQuest );

        if ( GlobalDataManager.I.m_CurrentGeneratedQuest.monsters == null )
        {
            return false;
        }

        MonsterTable.Setup( GlobalDataManager.I.m_CurrentGeneratedQuest );
        
        return true;
    }

    private void SetupTeamInfo()
    {
        // The colour list is cleared first, so repeated calls always leave exactly four colours in
        // the order green, red, blue, yellow.
        userTeamId = 0;

        teamColors.Clear();
        teamColors.Add( Color.green );
        teamColors.Add( Color.red );
        teamColors.Add( Color.blue );
        teamColors.Add( Color.yellow );
    }
    
    /// <summary>
    /// Each yield waits for the previous load coroutine to finish, so the four data sets load
    /// strictly one after another.
    /// </summary>
    private IEnumerator SetupGlobalData()
    {
        yield return StartCoroutine( GlobalDataManager.I.LoadPlacementObjectData() );
        yield return StartCoroutine( GlobalDataManager.I.LoadProjectileWeaponData() );
        yield return StartCoroutine( GlobalDataManager.I.LoadStageEnvironmentData() );
        yield return StartCoroutine( GlobalDataManager.I.LoadRaceKillerMaster() );
    }

    /// <summary>
    /// The asset is first loaded asynchronously, and the synchronous Load afterwards fetches the
    /// asset that load produced. The map is then stored under its stage number.
    /// </summary>
    private IEnumerator LoadAsyncStageMapData(int stageNo)
    {
        var path = AssetModel.StageData.GetAssetPath(stageNo);
        yield return StartCoroutine(ResourceManager.I.LoadAsync(path, this));

        var map = ResourceManager.I.Load(path) as StageData;
        
        stageMaps.Add(stageNo, map);
    }

    /// <summary>
    /// Gathers the attack image paths and every action skill's touch image paths into one list,
    /// then loads them all with a single async request.
    /// </summary>
    private IEnumerator LoadAsyncActionImages(QuestGenerateModel.Param quest)
    {
        var imagePaths = new List<string>();

        AttackTable.GetImagePathList(quest, imagePaths);

        for (int i = 0, max = quest.actionSkills.Count; i < max; i++)
        {
            quest.actionSkills[i].GetTouchImagePathList(imagePaths);
        }

        yield return StartCoroutine(ResourceManager.I.LoadAsync(imagePaths, this));
    }

    /// <summary>
    /// Situation 0 hides the HP bars and all in-game UI except the map. Situation 1 freezes every
    /// enemy that is a Player into a fixed pose. Any other id does nothing.
    /// </summary>
    public void SetupEpsodeSituation(int situationId)
    {
        switch (situationId)
        {
            case 0:
                      Singleton<UIManager>.I.UIHpBars.SetActive(false);
                      InGameUI.HideWithoutMap();
                      break;
            case 1:
                      {
                          List<Character> enemies = Singleton<CharacterManager>.I.GetEnemies(false);
                          foreach (Character chara in enemies)
                          {
                              // Enemies that are not Player instances are left untouched.
                              Player player = chara as Player;
                              if (player == null)
                              {
                                  continue;
                              }

                              // The clip is added before Stop and Play so that the named state
                              // exists when Play looks it up.
                              player.AddAnimationClip(Singleton<CharacterManager>.I.LoadCharacterAnimation("anm_02000007"));
                              player.animation.Stop();
                              player.animation.Play("anm_02000007");
                              // Disabling the controller and the component stops the character
                              // from moving itself. The position and rotation set below then hold.
                              if (player.controller != null)
                              {
                                  player.controller.enabled = false;
                              }

                              player.enabled = false;
                              player.transform.localPosition = new Vector3(0, 0, 2.55f);
                              player.transform.rotation = Quaternion.identity;
                          }
                      }
                      break;
        }
    }
    
    /// <summary>
    /// Clears isPopComplete on every enemy and treasure box in every stage, so spawn checks treat
    /// all of them as not yet done.
    /// </summary>
    public void ResetSpawnCheck() {
        foreach (var kv in stages) {
            foreach (var e in kv.Value.enemies) {
                e.isPopComplete = false;
            }
            
            foreach (var t in kv.Value.treasureBoxs) {
                t.isPopComplete = false;
            }
        }
    }

    /// <summary>
    /// Sets an exist flag for each gimmick script found on any stage's placement objects. It only
    /// ever sets flags to true and never clears them, so the flags accumulate across calls.
    /// </summary>
    private void CheckGimmickMotion()
    {
        foreach (KeyValuePair<int, Stage> pair in stages)
        {
            Stage stage = pair.Value;

            foreach (global::PlacementObject.SaveData data in stage.map.Objects)
            {
                int typeId = data.GetTypeId();
                // The type id holds a class index and a subtype index. For example, 30012 gives
                // classId 3 and subtypeId 12.
                int classId = typeId / 10000;
                int subtypeId = typeId % 10000;
                // Ids outside the loaded placement data, or entries that are null, are skipped
                // rather than indexed.
                if (classId >= GlobalDataManager.I.placementObjectDatas.Length)
                {
                    continue;
                }

                GlobalDataManager.PlacementObjectData[] subTypePlacementObjectDatas = GlobalDataManager.I.placementObjectDatas[classId];
                if (subTypePlacementObjectDatas == null)
                {
                    continue;
                }

                if (subtypeId >= subTypePlacementObjectDatas.Length)
                {
                    continue;
                }

                GlobalDataManager.PlacementObjectData placementObjectData = subTypePlacementObjectDatas[subtypeId];
                if (placementObjectData == null)
                {
                    continue;
                }

                switch (placementObjectData.script)
                {
                    case "CannonWarp":
                        existCannonWarp = true;
                        break;
                    case "JumpWarp":
                        existJumpWarp = true;
                        break;
                    case "HotSprings":
                        existHotSprings = true;
                        break;
                    case "MountableBallista":
                        existMountableBallista = true;
                        break;
                    case "RuleFloorObject":
                        existRuleFloorObject = true;
                        break;
                    case "MountableCar":
                        existMountableCar = true;
                        break;
                    case "MountableFloatRing":
                        existMountableFloatRing = true;
                        break;
                    case "MountableBoat":
                        existMountableBoat = true;
                        break;
                }

                // Type.GetType with a bare name resolves only types in the calling assembly or
                // core library. Any script that is CarryableObjectBase or derives from it marks
                // the stage as having carrying.
                System.Type type = System.Type.GetType(placementObjectData.script);
                if (type != null && (type.IsSubclassOf(typeof (CarryableObjectBase)) || (type == typeof (CarryableObjectBase))))
                {
                    existCarrying = true;
                }
            }
        }
    }

    /// <summary>
    /// The target int is cast straight to the AttackTarget enum. The player's own character is
    /// always healed when present, while helpers are healed unless the target is Myself or Enemy.
    /// The recover sound plays even when no character was healed.
    /// </summary>
    public void CureSp(int addSp, int target)
    {
        Refer.AttackTarget templateAttackTarget = (Refer.AttackTarget)target;

        var param = new SpHealData(addSp, true, templateAttackTarget);

        if (Singleton<CharacterManager>.I.myChara != null)
        {
            Singleton<CharacterManager>.I.myChara.SpHeal(param, true, true, false);
        }

        switch ( templateAttackTarget )
        {
            case Refer.AttackTarget.Myself:
            case Refer.AttackTarget.Enemy:
            {
                break;
            }
            default:
            {
	            foreach ( var chara in Singleton<CharacterManager>.I.helpers )
	            {
	                if ( chara != null )
	                {
	                    chara.SpHeal( param, false, true, false );
	                }
	            }

	            break;
            }
        }

        Singleton<SoundManager>.I.Play( SoundManager.SE.recover, false );
    }

    /// <summary>
    /// ルール有効化（プレイヤー全体）
    /// </summary>
    /// <param name="statusId">ルールId</param>
    /// <param name="aId">攻撃Id（不正値時、クエストにおける指定値に切り替え）</param>
    public void GiveRuleAllPlayer(Refer.Status statusId, int aId)
    {
        // Rules set earlier are cleared first, using the same character filter that this method
        // applies below, minus the block check.
        RemoveRuleAllPlayer();

        // A zero or negative attack id falls back to the current stage's atkId. The attack must
        // have at least one hit entry, because the first one supplies the data passed to every
        // rule setup.
        if (aId <= 0)
        {
            aId = Singleton<StageManager>.I.CurrentStage.data.atkId;
        }

        var aData   = AttackTable.Datas[aId];
        var hitData = aData.hitDatas[ 0 ];
        
        foreach (var character in Singleton<CharacterManager>.I.characters)
        {
            if (null == character)                  { continue; }
            if (character.IsEnemy())         { continue; }
           
            // In 2-player coop, characters found in buddyMembers are skipped. A character that is
            // not a Player casts to null and is compared as null against each member.
            if (Singleton<CoopManager>.I.IsCoop2p)
            {
            	var player = character as Player;
            	var isBuddyMember = false;
            	foreach (var p in Singleton<InGameManager>.I.buddyMembers)
            	{
            		if (player == p)
            		{
            			isBuddyMember = true;
            		}
            	}
                if ( isBuddyMember )      { continue; }
            }
           
            // Helpers are excluded, along with characters that block this status. Because the
            // removal step above ran before these checks, a blocking character ends with no rule
            // at all.
            if (Singleton<CharacterManager>.I.CheckHelper(character)) { continue; }
            if (character.IsBlockStatus(statusId))            { continue; }
            
            switch (statusId)
            {
                case Refer.Status.RuleNoRolling:
                    // Each rule is set up only when that same status is not already active, so a
                    // second call with the same rule does not stack it.
                    if(!(bool)character.GetStatus(Refer.Status.RuleNoRolling)) {
                        var pNoRolling = character.SetupRuleNoRolling(hitData, true);
                        character.SetStatusList(pNoRolling);
                    }
                    break;

                case Refer.Status.RuleNoSkill:
                    if(!(bool)character.GetStatus(Refer.Status.RuleNoSkill)) {
                        var pNoSkill = character.SetupRuleNoSkill(hitData, true);
                        character.SetStatusList(pNoSkill);
                    }
                    break;

                case Refer.Status.RuleNoChange:
                    if(!(bool)character.GetStatus(Refer.Status.RuleNoChange)) {
                        var pNoChange = character.SetupRuleNoChange(hitData, true);
                        character.SetStatusList(pNoChange);
                    }
                    break;

                case Refer.Status.RuleNoRun:
                    if(!(bool)character.GetStatus(Refer.Status.RuleNoRun)) {
                        var pNoRun = character.SetupRuleNoRun(hitData, true);
                        character.SetStatusList(pNoRun);
                    }
                    break;

                case Refer.Status.RuleUseSkill:
                    if(!(bool)character.GetStatus(Refer.Status.RuleUseSkill)) {
                        var pUseSkill = character.SetupRuleUseSkill(hitData, true);
                        character.SetStatusList(pUseSkill);
                    }
                    break;

                case Refer.Status.RuleUseRolling:
                    if(!(bool)character.GetStatus(Refer.Status.RuleUseRolling)) {
                        var pUseRolling = character.SetupRuleUseRolling( hitData, true );
                        character.SetStatusList(pUseRolling);
                    }
                    break;

                case Refer.Status.RuleUseChange:
                    if(!(bool)character.GetStatus(Refer.Status.RuleUseChange)) {
                        var pUseChange = character.SetupRuleUseChange(hitData, true);
                        character.SetStatusList(pUseChange);
                    }
                    break;

                case Refer.Status.RuleUseRun:
                    if(!(bool)character.GetStatus(Refer.Status.RuleUseRun)) {
                        var pUseRun = character.SetupRuleUseRun(hitData, true);
                        character.SetStatusList(pUseRun);
                    }
                    break;
                    
                case Refer.Status.RuleAnswerTrue:
                	if(!(bool)character.GetStatus(Refer.Status.RuleAnswerTrue)) {
                        var pRuleAnswerTrue = character.SetupRuleAnswerTrue(hitData, true);
                        character.SetStatusList(pRuleAnswerTrue);
                    }
                	break;
                case Refer.Status.RuleAnswerFalse:
                	if(!(bool)character.GetStatus(Refer.Status.RuleAnswerFalse)) {
                        var pRuleAnswerFalse = character.SetupRuleAnswerFalse(hitData, true);
                        character.SetStatusList(pRuleAnswerFalse);
                    }
                	break;

                // Statuses not listed here apply nothing. After the removal step, the affected
                // characters are then left with no rule.
                default: break;
            }
        }
    }

    /// <summary>
    /// ルール有効化（個人）
    /// </summary>
    /// <param name="statusId">ルールId</param>
    public void GiveRuleOnePlayer(Refer.Status statusId, int aId, Character chara)
    {
        // Unlike GiveRuleAllPlayer, this does not skip helpers or buddy members. The null, enemy
        // and block checks return before any removal, so a rejected call keeps the character's
        // existing rules.
        if (null == chara)          { return; }
        if (chara.IsEnemy())   { return; }
        if (chara.IsBlockStatus(statusId))  { return; }
        
        if (aId <= 0)
        {
            aId = Singleton<StageManager>.I.CurrentStage.data.atkId;
        }

        var aData   = AttackTable.Datas[aId];
        var hitData = aData.hitDatas[ 0 ];
        // Existing rules are removed only after the attack data is resolved, and then the new rule
        // is applied to this one character.
        chara.RemoveRuleStatus();

        switch (statusId)
        {
            case Refer.Status.RuleNoRolling:
                if(!(bool)chara.GetStatus(Refer.Status.RuleNoRolling))
                {
                    var pNoRolling = chara.SetupRuleNoRolling(hitData, true);
                    chara.SetStatusList(pNoRolling);
                }
                break;

            case Refer.Status.RuleNoSkill:
                if(!(bool)chara.GetStatus(Refer.Status.RuleNoSkill))
                {
                    var pNoSkill = chara.SetupRuleNoSkill(hitData, true);
                    chara.SetStatusList(pNoSkill);
                }
                break;

            case Refer.Status.RuleNoChange:
                if(!(bool)chara.GetStatus(Refer.Status.RuleNoChange))
                {
                    var pNoChange = chara.SetupRuleNoChange(hitData, true);
                    chara.SetStatusList(pNoChange);
                }
                break;

            case Refer.Status.RuleNoRun:
                if(!(bool)chara.GetStatus(Refer.Status.RuleNoRun))
                {
                    var pNoRun = chara.SetupRuleNoRun(hitData, true);
                    chara.SetStatusList(pNoRun);
                }
                break;

            case Refer.Status.RuleAnswerTrue:
            	if(!(bool)chara.GetStatus(Refer.Status.RuleAnswerTrue))
                {
            		var ruleAnswerTrue = chara.SetupRuleAnswerTrue(hitData, true);
                    chara.SetStatusList(ruleAnswerTrue);
            	}
            	break;
            case Refer.Status.RuleAnswerFalse:
            	if(!(bool)chara.GetStatus(Refer.Status.RuleAnswerFalse))
                {
            		var ruleAnswerFalse = chara.SetupRuleAnswerFalse(hitData, true);
                    chara.SetStatusList(ruleAnswerFalse);
            	}
            	break;

            // Only the No* and Answer* statuses are handled here. Any other status reaches this
            // branch, so the character ends with its rules removed and nothing new set.
            default: break;
        }
    }

    /// <summary>
    /// ルール無効化（プレイヤー全体）
    /// </summary>
    public void RemoveRuleAllPlayer()
    {
        // Uses the same filter as GiveRuleAllPlayer: it skips nulls, enemies, buddy members in
        // 2-player coop, and helpers.
        foreach (var character in Singleton<CharacterManager>.I.characters)
        {
            if (null == character) { continue; }
            if (character.IsEnemy())   { continue; }

            if (Singleton<CoopManager>.I.IsCoop2p)
            {
            	var player = character as Player;
            	var isBuddyMember = false;
            	foreach (var p in Singleton<InGameManager>.I.buddyMembers)
            	{
            		if (player == p)
            		{
            			isBuddyMember = true;
            		}
            	}
            	if (isBuddyMember)      { continue; }
            }

            if (Singleton<CharacterManager>.I.CheckHelper(character)) { continue; }

            character.RemoveRuleStatus();
        }
    }
    
    /// <summary>
    /// Returns true when there is no own character or no active rule status. Otherwise it returns
    /// the AND of OnTimeupStatus over the active rule statuses.
    /// </summary>
    public bool OnTimeupRule()
    {
        if ( null == Singleton<CharacterManager>.I.myChara )
        {
            return true;
        }
        
        var timeup = true;
        foreach ( var status_id in CharacterStatusRule.ruleStatuses )
        {
            var status = Singleton<CharacterManager>.I.myChara.GetStatus( status_id ) as CharacterStatusRule;
            
            if ( null != status )
            {
                // The && short-circuits: once one status returns false, OnTimeupStatus is not
                // called on the statuses after it. For example, if the first active status returns
                // false, a later one is never notified.
                timeup = (timeup && status.OnTimeupStatus());
            }
        }
        
        return timeup;
    }
    
    /// <summary>
    /// The character must not be null, because it is dereferenced directly.
    /// </summary>
    public void RemoveRuleOnePlayer(Character chara)
    {
        chara.RemoveRuleStatus();
    }
    
    /// <summary>
    /// This forced variant reaches helpers and buddy members too. Only null and enemy characters
    /// are skipped.
    /// </summary>
    public void RemoveRuleForceAllPlayer()
    {
        foreach (var character in Singleton<CharacterManager>.I.characters)
        {
            if (null == character)      { continue; }
            if (character.IsEnemy()) { continue; }

            character.RemoveRuleStatus();
        }
    }

    /// <summary>
    /// プレイス無効化（プレイヤー全体）
    /// </summary>
    public void RemovePlaceEffectAllPlayer()
    {
        // Mirrors RemoveRuleAllPlayer's filter but clears place-effect statuses instead of rule
        // statuses.
        foreach (var character in Singleton<CharacterManager>.I.characters)
        {
            if (null == character) { continue; }
            if (character.IsEnemy()) { continue; }

            if (Singleton<CoopManager>.I.IsCoop2p)
            {
                var player = character as Player;
                var isBuddyMember = false;
                foreach (var p in Singleton<InGameManager>.I.buddyMembers)
                {
                    if (player == p)
                    {
                        isBuddyMember = true;
                    }
                }
                if (isBuddyMember) { continue; }
            }

            if (Singleton<CharacterManager>.I.CheckHelper(character)) { continue; }

            character.RemovePlaceEffectStatus();
        }
    }

    /// <summary>
    /// プレイス無効化（個人）
    /// </summary>
    public void RemovePlaceEffectOnePlayer(Character chara)
    {
        // The character must not be null, because it is dereferenced directly.
        chara.RemovePlaceEffectStatus();
    }

    /// <summary>
    /// プレイス無効化（プレイヤー全体・強制）
    /// </summary>
    public void RemovePlaceEffectForceAllPlayer()
    {
        // This forced variant skips only null and enemy characters, so it reaches helpers and
        // buddy members as well.
        foreach (var character in Singleton<CharacterManager>.I.characters)
        {
            if (null == character) { continue; }
            if (character.IsEnemy()) { continue; }

            character.RemovePlaceEffectStatus();
        }
    }

    /// <summary>
    /// Returns 0 for an id missing from ActionSkillTable, so callers cannot tell an unknown skill
    /// from one with no recast.
    /// </summary>
    public float GetSkillRecast(int actionSkillId)
    {
        float recast = 0.0f;

        if (ActionSkillTable.Datas.ContainsKey(actionSkillId))
        {
            recast = ActionSkillTable.Datas[actionSkillId].recast;
        }

        return recast;
    }

    public float GetAdventureSkillRecastPercent(int skillId)
    {
        float recastTime = GetSkillRecast(skillId);

        // Unknown skills and skills with no recast return -1 so callers can tell them apart from a
        // real 0 to 1 progress value.
        if (recastTime <= 0.0f)
        {
            return -1.0f;
        }

        // Elapsed time divided by recast, clamped to 0..1. For example, a recast of 10 that
        // started at 95, read at time 100, gives 0.5.
        float percent = (Time.time - GetAdventureSkillStartTime(skillId)) / recastTime;

        return Mathf.Clamp01(percent);
    }

    public int GetAdventureSkillRecastLeftTime(int skillId)
    {
        // The recast, the current time and the start time are each truncated to whole seconds
        // before subtracting. For example, a recast of 10.7 that started at 95.9, read at 100.2,
        // gives 10 - (100 - 95) = 5. The result is not clamped, so it goes below zero once the
        // elapsed time exceeds the recast.
        int recastTime = (int)GetSkillRecast(skillId);

        return recastTime - ((int)Time.time - (int)GetAdventureSkillStartTime(skillId));
    }

    public bool IsValidRuneDrive()
    {
        // Racing quests and stages with a float ring or boat return false. Those flags come from
        // CheckGimmickMotion. Otherwise the result is true when any hand unit allows it, and false
        // for an empty hand.
        if (JudgeQuestGameType(Refer.QuestGameType.Racing))
        {
            return false;
        }

        if (existMountableFloatRing)
        {
            return false;
        }

        if (existMountableBoat)
        {
            return false;
        }

        var units = GlobalDataManager.I.m_Player.CurrentDeck.HandUnits;
        var condition = units.Exists(u => u.IsValidRuneDrive());

        return condition;
    }

    private void Update()
    {
        // Nothing runs until isUpdate is set. UpdateChain runs before the other sub-updates, which
        // then run in the fixed order below every frame.
        if (!isUpdate)
        {
            return;
        }

        UpdateChain();

        UpdateItemIcon();
        UpdateShowDialog();
        UpdateShowDialogEvent();
        UpdateShowMonsterAdvice();
        UpdateCharacterStatus();
        UpdateRuleStatus();
        UpdateRegenStatus();
        UpdateSpRegenStatus();
        UpdateSubBullet();
        UpdateAutoSupportSkill();
        UpdateHelperMonster();
        UpdateAutoMode();
    }

    private void CreateManagers()
    {
        // Creates each sub-manager in this fixed sequence.
        CreateCharaIconManager();
        CreateUIManager();
        CreateCameraManager();
        CreateTransitionManager();
        CreatePathFindingManager();
        CreateCharacterManager();
        CreateStageManager();
        CreateQuickTimeEventManager();
    }
}
