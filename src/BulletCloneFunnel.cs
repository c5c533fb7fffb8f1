/*
 * Implements a ShadowCloneFunnel variant that stores its setup values, runs the base funnel setup,
 * and finds a "ShootPos" child under the effect to use as its firing point. On each Update after
 * the base update, it checks the owner's current state. If the owner is in an upper or blast
 * damage state, it removes the owner's BulletCloneFunnel status and plays a destruction effect.
 * Its Attack override does nothing.
 */
using UnityEngine;

/// <summary>
/// クリムゾン専用分身ファンネル
/// </summary>
public class BulletCloneFunnel : ShadowCloneFunnel
{
    public Transform shootTransform;
    private int destroyEffectId;

    public void Setup(int id, Character owner,int effectId,Vector3 effectPosition)
    {
        this.id = id;
        this.owner = owner;
        this.effectId = effectId;
        this.effectPosition = effectPosition;
        // The destruction effect id is the next id after the spawn effect id; for example,
        // effectId 500 gives 501.
        this.destroyEffectId = effectId + 1;

        setupFlag = true;

        //効果の設定
        SetupFunnel();
    }

    /// <summary>
    /// 分身ファンネル効果を開始
    /// </summary>
    protected override void SetupFunnel()
    {
        //基底処理
        base.SetupFunnel();

        //弾発射地点
        shootTransform = this.effectController.transform.FindChild("ShootPos");
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    protected override void Update()
    {
        //基底処理
        base.Update();

        //クリムゾンがダメージを受けたら効果解除
        if (owner.StateContext.CurrentState != null)
        {
            // Only these two damage states end the funnel; other states leave it running.
            if (owner.StateContext.CurrentState is CharacterStateDamageUpper ||
                owner.StateContext.CurrentState is CharacterStateDamageBlast)
            {
                owner.RemoveStatus(Refer.Status.BulletCloneFunnel);
                // FinishEffect only spawns the destruction effect; it does not destroy this
                // object.
                this.FinishEffect();
            }
        }
    }

    /// <summary>
    /// 消滅エフェクト再生
    /// </summary>
    public void FinishEffect()
    {
        if (Singleton<EffectManager>.IsValid())
        {
            // Nothing is spawned when EffectManager is not available.
            Singleton<EffectManager>.I.Create(destroyEffectId, this.transform.position, this.transform.rotation);
        }
    }

    /// <summary>
    ///攻撃処理 
    /// </summary>
    public override void Attack(int skillId, CharacterStateAction.SKILL_TYPE skillType)
    {
    }
}
