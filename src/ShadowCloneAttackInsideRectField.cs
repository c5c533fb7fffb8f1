/*
 * A rectangular field that shrinks over time. Setup records each particle's starting size and
 * speed and reads a decay duration. UpdateEffectSize, called before each burst, scales the box and
 * the particles by a logistic curve of the remaining time.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShadowCloneAttackInsideRectField : ShadowCloneAttackRect
{
    protected List<float> particleSizes = new List<float>();     //破壊演出のサイズ　ブレスの中心点に近い程小さくなる
    protected List<float> particleSpeed = new List<float>();
    protected float decreaseBreathPowerTime = 2.0f;

    //--------------------------------------------------------------
	/*!
	 * @brief	作成時に呼ばれる
    */
    //--------------------------------------------------------------
    public override void Setup(int id, Character owner, EffectController effect, int burstEffectId, AttackTable.HitData hit, bool isAutoDistributeTarget, int setSkillId)
    {
        base.Setup(id, owner, effect, burstEffectId, hit, isAutoDistributeTarget, setSkillId);

        // These lists stay index-aligned with effectController.particles, which must not change
        // length afterwards.
        foreach (ParticleSystem p in effectController.particles)
        {
            particleSizes.Add(p.startSize);
            particleSpeed.Add(p.startSpeed);
        }

        int attackId = hit.attackId;
        AttackTable.Data attackData = AttackTable.Datas[attackId];
        int orderNum = hit.orderId;
        AttackTable.HitData param = attackData.hitDatas[orderNum + 1];
        // Milliseconds to seconds, read from the row after the given hit, the same row the base
        // uses for settings.
        decreaseBreathPowerTime = param.num0 / 1000f;
    }
    protected override void UpdateEffectSize()
    {
        // p goes from 1 at timer 0 to 0 at the duration. The curve gives about 1 at the start, 0.5
        // at p 0.3, and about 0.0025 at p 0, which zeroes the box.
        float p = Mathf.Clamp01((decreaseBreathPowerTime - timer) / decreaseBreathPowerTime);
        float param = 1.0f / (1.0f + Mathf.Exp(-20.0f * (p - 0.3f)));
        if (param > 0.005f)
        {
            //広がり具合をsizeに変換
            size = new Vector3(length * param, 5f, width * param);
            // Setting z to half the width puts the box in front of the effect origin rather than
            // centered on it.
            center = new Vector3(0f, size.y / 2.0f, size.z / 2.0f);
        }
        else
        {
            size = Vector3.zero;
            center = Vector3.zero;
        }

        //パーティクルのサイズ（広がり）も同じ数値で
        for (int i = 0; i < effectController.particles.Length; i++)
        {
            // Particles scale by the same param even when the box has been zeroed.
            effectController.particles[i].startSize = particleSizes[i] * param;
            effectController.particles[i].startSpeed = particleSpeed[i] * param;
        }	
    }


}
