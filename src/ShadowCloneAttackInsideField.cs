/*
 * A field attack that damages characters within a horizontal radius of its own position at regular
 * intervals. Setup takes the radius from the given hit row. It reads the interval, collision count
 * and stun flag from the next row of the same attack's table, and the damage hit from the row
 * after that. Update accumulates 3D delta time and calls OnBurst once more than the interval has
 * passed since the last burst. OnBurst checks the stage state, predation and the effect, builds
 * collisions and applies them to every valid character in range. In coop, puppet and original
 * owners split which targets they hurt.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShadowCloneAttackInsideField : MonoBehaviour
{
    protected int id;
    protected int skillId;
    protected EffectController effectController = null;		//再生しているエフェクトへの参照
    protected int burstEffectId;
    /// <summary>
    /// Field radius in world units, taken from the given hit's value times 0.01, so 350 gives 3.5.
    /// </summary>
    protected float range;
    protected Character owner = null;

    protected bool autoDistributeTarget = false;  //ターゲットを自動配分するか

    /// <summary>
    /// Total 3D time since creation. beforeAttackTime holds the timer value at the last burst.
    /// </summary>
    protected float timer = 0f;
    protected float beforeAttackTime = 0f;

    /// <summary>
    /// After Setup this is the damage row that CreateAttackColision reads.
    /// </summary>
    protected AttackTable.HitData hit = new AttackTable.HitData();

    protected float intervalTime = 1.0f;       //発射間隔（時間で管理）
    /// <summary>
    /// Number of collisions built per burst, each using the next consecutive order id.
    /// </summary>
    protected int orderIdNum = 1;

    /// <summary>
    /// When above zero, stunned characters take no damage from bursts.
    /// </summary>
    protected int ignoreAttack;

    public bool IsSendPacket { get; set; }
    public int HitNum { get; set; }     //ヒットした敵の数

    //--------------------------------------------------------------
    /*!
     * @brief	作成時に呼ばれる
    */
    //--------------------------------------------------------------
    public virtual void Setup(int id, Character owner, EffectController effect, int burstEffectId, AttackTable.HitData hit, bool isAutoDistributeTarget, int setSkillId)
    {
        this.id = id;
        this.owner = owner;
        this.burstEffectId = burstEffectId;
        effectController = effect;

        // Read from the hit passed in, before this.hit is replaced by the damage row further down.
        range = hit.value * 0.01f;  //攻撃距離

        IsSendPacket = true;
        autoDistributeTarget = isAutoDistributeTarget;
		// Parents the effect to the owner so the field follows it.
		InitTransform();        
        skillId = setSkillId;

        //攻撃発射間隔の取得
        int attackId = hit.attackId;
        AttackTable.Data attackData = AttackTable.Datas[attackId];
        // With orderId 4, row 5 holds the settings and row 6 the damage. The table must reach
        // orderId + 2, or the indexing throws.
        int orderNum = hit.orderId + 1;

        //Ordinal1の値が攻撃発射間隔．Num0が攻撃球の数．Num1が敵が死んでいても攻撃判定を有効にするかどうか
        AttackTable.HitData interval = attackData.hitDatas[orderNum];
        // Milliseconds to seconds, so 1500 gives 1.5.
        intervalTime = interval.value / 1000f;
        orderIdNum = interval.num0;
        ignoreAttack = interval.num1;

        this.hit = attackData.hitDatas[orderNum + 1];

        // Starts at zero and accumulates across every burst of this field.
        HitNum = 0;
    }

    //--------------------------------------------------------------
    /*!
     * @brief	攻撃の発射処理
    */
    //--------------------------------------------------------------
    virtual protected void Update()
    {
        //攻撃の発射処理
        float delta = Singleton<TimeManager>.I.DeltaTime3D;
        timer += delta;
        // The comparison is strict. With a 1.0 interval and 0.25 s frames, bursts land at 1.25 and
        // 2.5. Setting beforeAttackTime to the current timer drops any leftover time.
        if (timer - beforeAttackTime > intervalTime)
        {
            beforeAttackTime = timer;
            OnBurst();
        }
    }

    virtual protected void OnBurst()
    {
        if (IsHitCheck() == false)
        {
            return;
        }

        // Collisions are created only after IsHitCheck passes.
        AttackCollision[] acList = CreateAttackColision(orderIdNum);

        OnBurst(acList);
    }

    /// <summary>
    /// 攻撃判定の当たり処理
    /// </summary>
    virtual protected void OnBurst( AttackCollision[] acList )
    {
        //出てきている敵を取得
        List<Character> enemies = null;
        // With auto-distribution, every character in range is a candidate, and the relationship
        // check per collision filters them. Otherwise the opposing side is used: enemies for the
        // user team, user players for anyone else.
        if (autoDistributeTarget)
        {
            //全員（攻撃優先度）
            enemies = GetCharactersInside(range);
        }
        else
        {
            //範囲内の敵
            enemies = GetEnemiesInside(owner.TeamID, range);
        }

        //範囲内にいる敵にだけダメージを与える（当たり判定の半径を読んでその中に入っている敵を取得）
        if (enemies != null)
        {
            foreach( Character c in enemies )
            {
                // When ignoreAttack is 0, a stunned character is still hit.
                if (c.GetStatus(Refer.Status.Stun) != null && ignoreAttack > 0)
                {//スタンしてたら
                    //ダメージを受けない
                    continue;
                }

                if (!c.IsHitMode())
                {
                    continue;
                }

                GameObject hitTarget = c.gameObject;
                // Damage goes to the weak-point object when the character gives one for this
                // owner, otherwise to its body.
                Transform weakPointTransform = c.GetWeakPointTransform(owner);
                if (null != weakPointTransform)
                {
                    hitTarget = weakPointTransform.gameObject;
                }

                // Snapshot used to play the burst effect at most once per character per burst, and
                // only if a collision landed.
                int oldHitNum = HitNum;
                foreach (AttackCollision ac in acList)
                {
                    if (autoDistributeTarget)
                    {
                        if (!c.IsValidAttackRelationship(ac))
                        {
                            continue;
                        }
                    }

                    // In coop, a puppet owner applies collisions only to friendly original
                    // players. An original owner skips those players, except the owner itself.
                    // Outside coop neither branch filters.
                    bool isOrginalMyPlayerBuf = IsOriginalMyPlayerBuf(c);

                    if (IsPuppet())
                    {//Puppetの場合
                        if (!isOrginalMyPlayerBuf)
                        {//オリジナルのマイプレイヤーののバフ以外は判定しない
                            continue;
                        }
                    }
                    else if (IsOriginal() && owner != c && isOrginalMyPlayerBuf == true)
                    {//Originalの場合
                        //オリジナルのマイプレイヤーののバフは判定しない
                        continue;
                    }
                    
                    c.BeHurt(hitTarget, ac);
                    // Counts collision applications, so one character struck by three collisions
                    // adds 3.
                    HitNum++;
                }

                if (oldHitNum != HitNum)
                {
                    Singleton<EffectManager>.I.Create(burstEffectId, c.transform);
                }
            }
        }
    }

    virtual public void OnBurstDestory()
    {
        UnityEngine.Object.Destroy(this.gameObject);
    }

    virtual protected AttackCollision[] CreateAttackColision(int num)
    {
        AttackCollision[] collisions = new AttackCollision[num];

        int attackId = hit.attackId;
        int orderId = hit.orderId;
        AttackTable.Data attackData = AttackTable.Datas[attackId];

        // 攻撃判定生成
        for (int i = 0; i < num; i++)
        {
            // Boxes at the owner with zero center and size. With num 3 and orderId 6 they use
            // order ids 6, 7 and 8.
            AttackCollision attackCollision = AttackCollision.CreateAttackBoxCollision(owner, owner.gameObject, attackData, orderId + i, Vector3.zero, Vector3.zero, string.Empty, 0.1f);       
            attackCollision.isForcedCutSpAdd = true;
            attackCollision.skillId = skillId;
            collisions[i] = attackCollision;
        }
        return collisions;
    }

    /// <summary>
    /// ワープ移動完了時
    /// </summary>
    public virtual void OnCompleteWarpEffect()
    {
        InitTransform();
    }

    /// <summary>
    /// 大砲ワープ対応
    /// </summary>
    public virtual void OnStartCannonWarp()
    {
        // Hides the effect while the cannon warp runs.
        effectController.enabled = false;
        effectController.gameObject.SetActive(false);
    }

    /// <summary>
    /// 大砲ワープ対応
    /// </summary>
    public virtual void OnCompleteCannonWarp()
    {
        // Restarts the effect and re-parents it to the owner after the warp.
        effectController.PlayDefault();
        InitTransform();
    }

    protected List<PlacementObject> GetPlacementObjectsInside()
    {
        // Returns null without a stage manager, and an empty list when no placement object lies
        // within the field's range.
        if (StageManager.IsValid())
        {
            var placementObjects = new List<PlacementObject>();

            foreach (var o in StageManager.I.stageObjects)
            {
                var placementObject = o as PlacementObject;
                if (placementObject == null)
                {
                    continue;
                }

                if (IsInside(placementObject, range))
                {
                    placementObjects.Add(placementObject);
                }
            }

            return placementObjects;
        }

        return null;
    }

    protected List<Character> GetCharactersInside(float searchRange)
    {
        List<Character> charas = CharacterManager.I.GetCharas();

        // Returns null when the list is null or the field's range is not positive. Otherwise it
        // filters by searchRange.
        if (null != charas)
        {
            if (0f < range)
            {
                charas = charas.FindAll((Character o) => { 
                    return IsInside(o, searchRange); 
                } );
                return charas;
            }
        }

        return null;
    }

    protected List<Character> GetEnemiesInside(int teamId, float searchRange)
    {
        //出てきている敵を取得
        List<Character> enemies = (teamId == InGameManager.GetUserTeamId()) ?
            CharacterManager.I.GetEnemies(false) :
            CharacterManager.I.GetUserPlayers();

        if (null != enemies)
        {
            if (0f < range)
            {
                enemies = enemies.FindAll((Character o) => { 
                    return IsInside(o, searchRange); 
                } );
                return enemies;
            }
        }

        return null;
    }

    virtual protected bool IsInside(StageObject chara, float radius)
    {
        //キャラがnull、倒されている場合は攻撃しない
        if (chara == null || chara.IsDead() || chara.gameObject == null || chara.gameObject.activeInHierarchy == false)
        {
            return false;
        }
        
		// Distance is measured on the XZ plane. With radius 3, weak-point radius 0.5 and an offset
		// of (3, 10, 1), y is dropped, 10 < 12.25, so the target is inside.
		Vector3 posDistance = chara.GetWeakPointTransform(null).position - transform.position;
        posDistance.y = 0;
        float hitRadius = radius + chara.GetWeakPointRadius();
		if( posDistance.sqrMagnitude < hitRadius * hitRadius )
        {
            return true;
        }

        return false;
    }

	protected bool IsDamageableState( Character hitCharacter )
	{
		// Returns false for no-damage characters, a missing state context or state, the Damaged
		// state, or a no-damage action. Otherwise it returns true.
		if( hitCharacter.IsNoDamage ) { return false; }

		IStateContext stateContext = hitCharacter.StateContext;
		if( stateContext == null ) { return false; }

		IState currentState = stateContext.CurrentState;
		if( currentState == null ) { return false; }

		int currentStateId = currentState.GetID();
	    if( (int)Character.State.Damaged == currentStateId )
        {
            return false;
        }

		CharacterStateAction action = currentState as CharacterStateAction;
		if( action != null && action.IsNoDamage ) { return false; }
        
        
		return true;
	}

    

    /// <summary>
    /// 当たり判定処理
    /// </summary>
    /// <returns></returns>
    virtual protected bool IsHitCheck()
    {
        if (StageManager.IsValid())
        {
            // Without a stage manager the playing-state check is skipped.
            var currentState = StageManager.I.StateContext.CurrentState;
            if (!(currentState is StageManagerStatePlaying))
            {
                return false;
            }
        }

        //捕食中
        if (owner.IsPredation())
        {
            return false;
        }

        //たまにnullになるためチェック
        if (effectController == null)
        {
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// 連鎖用のパケット通信は行わない
    /// </summary>
    /// <returns></returns>
    protected bool IsPuppet()
    {
        if( CoopManager.IsValid() && 
            CoopManager.I.IsCoop && 
            owner.IsPuppet )
        {
            return true;
        }    
        
        return false;
    }

    /// <summary>
    /// 本体の場合trueを返す
    /// </summary>
    /// <returns></returns>
    protected bool IsOriginal()
    {
        if (CoopManager.IsValid() &&
            CoopManager.I.IsCoop &&
            owner.IsOriginal)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// オリジナルのマイプレイヤのバフ(fixture)かどうか
    /// </summary>
    /// <returns></returns>
    protected bool IsOriginalMyPlayerBuf(Character chara)
    {
        // True only for an original Player that is friendly to the owner. An enemy original player
        // gives false.
        if (chara.IsOriginal == false)
        {
            //オリジナルキャラ以外
            return false;
        }
        
        if (chara as Player == null)
        {
            //プレイヤーキャラ以外
            return false;
        }

        //fixtureフラグはチェックしない
        if (owner.IsMatchedRerationShip(chara, Relationship.Type.Friend))
        {//味方のオリジナル
            return true;
        }

        return false;
    }

    virtual protected void InitTransform()
    {
        if( effectController != null ) {
            effectController.myTransform.parent = owner.transform;
            // Resetting local rotation makes the effect face the owner's forward.
            effectController.myTransform.localRotation = Quaternion.identity;
        }
    }

    virtual protected bool IsBreakebleObject( PlacementObject hitObj, AttackCollision ac )
    {
        // True only for a live BreakableObjectBase whose relationship accepts the collision.
        if( hitObj == null ) { return false; }
        if( hitObj.IsDead() ) { return false; }

        BreakableObjectBase breakObj = hitObj as BreakableObjectBase;
        if( breakObj == null ) { return false; }

        return hitObj.IsValidAttackRelationship( ac );
    }

    void OnDestroy ()
    {
        DestroyEffect();
    }

    virtual protected void DestroyEffect()
    {
        // Same release path as the shadow clone: through the effect manager if valid, otherwise a
        // direct destroy.
        if( effectController != null ) {
            if( Singleton<EffectManager>.IsValid() ) {
                Singleton<EffectManager>.I.Destroy( effectController );
            }
            else {
                UnityEngine.Object.Destroy(effectController.gameObject);
            }
            effectController = null;
        }
    }
}
