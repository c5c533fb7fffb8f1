/*
 * Represents a monster that is a piece of a parent monster. It has no AI, takes no debuffs, cannot
 * be pushed, attracted, knocked back or back-attacked, plays no motions, builds no
 * CharacterController and uses its own transform as its weak point. The parent link is made in
 * both SetupBehaviour and SetParentMonster, so whichever runs once the other's state exists wires
 * up the partial behaviour. That same step looks up the parent's parts, hit-flash and catch
 * objects with a key taken from the difference between the two cluster ids.
 */
using UnityEngine;

/// <summary>
/// 部分的なパーツモンスター
/// </summary>
public class PartsMonster : Monster
{
    /// <summary>親モンスター</summary>
    protected Monster parentMonster;

    /// <summary>親パーツのGameObject</summary>
    protected GameObject parentPartsGameObject;
    /// <summary>
    /// Parent object found through the catch transform name. It is activated when found and toggled
    /// later by SetActiveCatchGameObject.
    /// </summary>
    protected GameObject parentCatchGameObject;

    /// <summary> 配下モンスターの部分的ビヘイビア</summary>
    protected MonsterBehaviourPartial behaviourPartial;

    /// <summary>AIを持つか否</summary>
    public override bool HasAI()
    {
        return false;
    }

    /// <summary>デバフを受けるかどうか</summary>
    public override bool IsDebuffEnabled
    {
        get { return false; }
    }

    /// <summary>プレイヤーを引っ張るかどうか</summary>
    public override bool IsAttractEnabled
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Returning false makes ForceMovePlayerParam's FilterCommon skip parts; the false
    /// IsAttractEnabled does the same in its FilterMonster.
    /// </summary>
    public override bool IsEnablePush()
    {
        return false;
    }

    /// <summary>
    /// ノックバック移動を行うか
    /// </summary>
    protected override bool IsKnockBackMove()
    {
        return false;
    }

    /// <summary>
    /// 待機モーション
    /// </summary>
    public override void PlayMotionIdle()
    {
        
    }

    /// <summary>
    /// 気絶モーション
    /// </summary>
    public override void PlayMotionIdleStun()
    {
        
    }

    /// <summary>
    /// 歩きモーション
    /// </summary>
    public override void PlayMotionWalk()
    {
        
    }

    /// <summary>
    /// 走りモーション
    /// </summary>
    public override void PlayMotionRun()
    {
        
    }

    /// <summary>
    /// ダメージモーション
    /// </summary>
    public override void PlayMotionDamage()
    {
        
    }

    /// <summary>
    /// ガードモーション
    /// </summary>
    public override void PlayMotionGuard()
    {
        
    }

    /// <summary>
    /// ビヘイビアーの構築
    /// </summary>
    public override void SetupBehaviour()
    {
        base.SetupBehaviour();
        // 部分的な処理を持つビヘイビアの作成
        behaviourPartial = CreateBehaviour(MonsterBehaviour.BehaviourType.Partial) as MonsterBehaviourPartial;

        if(parentMonster != null)
        {
            behaviourPartial.SetParentMonster(parentMonster);

            // The key is this part's offset from the parent's cluster id: parent 100 and part 103
            // give key 3. The parent turns that key into transform names for this part.
            int localKey = stageEnemyData.data.clusterId - parentMonster.stageEnemyData.data.clusterId;

            SetPartsGameObject(localKey);
            SetHitFlashPartsGameObject(localKey);
            SetCatchGameObject(localKey);
        }
    }

    /// <summary>
    /// 親モンスターの設定
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="parentTransform"></param>
    /// <returns></returns>
    public override bool SetParentMonster(Monster parent, Transform parentTransform)
    {
        base.SetParentMonster(parent, parentTransform);

        parentMonster = parent;

        if(behaviourPartial != null && parentMonster != null)
        {
            behaviourPartial.SetParentMonster(parentMonster);

            int localKey = stageEnemyData.data.clusterId - parentMonster.stageEnemyData.data.clusterId;

            SetPartsGameObject(localKey);
            SetHitFlashPartsGameObject(localKey);
            SetCatchGameObject(localKey);
        }
        // JointParent runs even when the parent or the behaviour is still missing, whereas the
        // lookups above need both.
        JointParent(parentTransform);

        return true;
    }

    /// <summary>
    /// 親パーツObjectのセット
    /// </summary>
    /// <param name="key"></param>
    protected void SetPartsGameObject(int key)
    {
        if(parentMonster == null)
            return;

        // An empty name or a transform that is not found leaves any previously found object in
        // place.
        string transformName = parentMonster.GetPartsTransformName(key);
        if (!string.IsNullOrEmpty(transformName))
        {
            Transform trans = parentMonster.SearchTransform(transformName, true);
            if(trans != null)
            {
                // Kept so that SetActivePartsGameObject and SetVisiblePartsRenderer can toggle it
                // later; it is shown immediately when found.
                parentPartsGameObject = trans.gameObject;
                parentPartsGameObject.SetActive(true);
            }
                
        }
    }

    protected void SetHitFlashPartsGameObject(int key)
    {
        if(parentMonster == null) 
            return;

        string transformName = parentMonster.GetHitFlashTransformName(key);
        if(!string.IsNullOrEmpty(transformName))
        {
            Transform trans = parentMonster.SearchTransform(transformName, true);
            if(trans != null)
            {
                // The found object is passed to SetToonRenderers once for MeshRenderer and once
                // for SkinnedMeshRenderer.
                this.SetToonRenderers<MeshRenderer>(trans.gameObject);
                this.SetToonRenderers<SkinnedMeshRenderer>(trans.gameObject);
            }
        }
    }

    protected void SetCatchGameObject(int key)
    {
        if(parentMonster == null)
            return;
        string transName = parentMonster.GetCatchTransformName(key);
        if(!string.IsNullOrEmpty(transName))
        {
            Transform trans = parentMonster.SearchTransform(transName, true);
            if(trans != null)
            {
                parentCatchGameObject = trans.gameObject;
                parentCatchGameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 被ダメージ情報の構築
    /// </summary>
    /// <param name="hitObj"></param>
    /// <param name="ac"></param>
    /// <param name="isBackAttack"></param>
    /// <returns></returns>
    protected override DamageData CreateDamageData(GameObject hitObj, AttackCollision ac, bool isBackAttack)
    {
        // 背面補正は行わない
        return base.CreateDamageData(hitObj, ac, false);
    }

    /// <summary>
    /// 背面攻撃
    /// </summary>
    /// <param name="p"></param>
    /// <param name="hit"></param>
    /// <returns></returns>
    protected override bool BackAttack(Player p, AttackTable.HitData hit)
    {
        // 背面攻撃は行わない
        return false;
    }

    /// <summary>
    /// キャラクターコントローラーの構築
    /// </summary>
    /// <returns></returns>
    protected override CharacterController SetupCharacterController()
    {
        // 生成しない
        return null;
    }

    /// <summary>
    /// 攻撃を当てるべき位置をゲットする
    /// </summary>
    /// <param name="attacker"></param>
    /// <returns></returns>
    public override Transform GetWeakPointTransform(StageObject attacker = null)
    {
        // 自身のトランスフォームを返す
        return myTransform;
    }

    /// <summary>
    /// Transform更新
    /// </summary>
    public override void UpdatePosition()
    {
        // なにもしない
    }

    /// <summary>
    /// 状態処理
    /// </summary>
    /// <param name="status">Status.</param>
    public override void Status(StatusData status)
    {
        // なにもしない
    }

    /// <summary>
    /// 親パーツGameObjectのアクティブ設定
    /// </summary>
    /// <param name="active"></param>
    public void SetActivePartsGameObject(bool active)
    {
        // Does nothing until SetPartsGameObject has found an object.
        if(parentPartsGameObject != null)
            parentPartsGameObject.SetActive(active);
    }

    public void SetActiveCatchGameObject(bool active) {
        if(parentCatchGameObject != null)
            parentCatchGameObject.SetActive(active);
    }

    public void SetVisiblePartsRenderer(bool enable) {
        if(parentPartsGameObject != null) {
            // Only the renderer is switched, so the object stays active while hidden.
            parentPartsGameObject.renderer.enabled = enable;
        }
    }
}
