using UnityEngine;

// パーティクル向け
// <<使用方法 注意！>>
// 1. パーティクルのStart() SizeをScale[1.0]でセット。
//   何故か、Startサイズが2になっているやつがあります。この場合ビヘイビア効果が２倍になります。
// 2. パーティクルサイズをセットしている(masterに合わせる)オブジェクトにこのスクリプトを置く。
//   ParticleEmitterセットしているオブジェクトにおいても、"Changing the ParticleEmitter properties at runtime" が有効になります。
//   (particleEmitter_.minSize = 5f のような使い方が可能になります)
// <<使用方法 以上>>
[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemParentScaleInfluencer : MonoBehaviour
{
	private ParticleSystem		WepEffect;
    private ParticleSystem.Particle[]	WepEffect_P;

    void InitializeIfNeeded()
	{
		if(null == WepEffect)
		{
			WepEffect		= this.GetComponent<ParticleSystem>();
		}

        // Regrows the buffer when maxParticles is raised at runtime; a smaller value keeps the
        // larger array.
        if ((null == WepEffect_P)||(WepEffect_P.Length<WepEffect.maxParticles))
		{
            WepEffect_P = new ParticleSystem.Particle[WepEffect.maxParticles];
		}
	}

	void LateUpdate()
	{
		InitializeIfNeeded();

        int particleNum = WepEffect.GetParticles(WepEffect_P);

		// "Simulation Space - Local" のサイズにするため
		var baseSize = GetComponent<ParticleSystem>().startSize;
		// Only the y axis of the world scale is used, so an x or z scale has no effect on size; a
		// parent y of 0.5 with startSize 2 gives size 1.
		var size		= transform.lossyScale.y * baseSize;
		for(int i=0; i < particleNum; ++i)
		{
            WepEffect_P[i].size = size;
		}
        // Writes back only the live count, so unused buffer slots never spawn particles.
        WepEffect.SetParticles(WepEffect_P, particleNum);
	}
}
