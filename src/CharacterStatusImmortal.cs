/*
 * Buff that keeps the owner from dying for a limited time, separate from its own duration. Setup
 * reads the effect ids, whether to skip buff time scaling, and the death-suppression time from
 * num2. UpdateTimer counts that time down and, at zero, removes the looping effect and plays the
 * end effect. CanDeath reports whether suppression is over.
 */
using UnityEngine;

// ゲーム固有プロジェクトを作る際、このファイルを参照して継承してください。
// 共通プロジェクトの中のファイルを変更すると予期せぬ不具合が生じるかもしれません。

public class CharacterStatusImmortal : CharacterStatus
{
	private int noDeathEffectId;
	private EffectController noDeathEffect;

	// フィーバータイム滞在時、フィーバータイム時間に時間が足されてしまうのを防止する
	private bool isNotBuffTimeUp;

	private float noDeathTimer = -1.0f;

	// 死亡抑制処理終了時に出すエフェクトのID
	private int			endEffectId	= -1;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		// 無敵エフェクト(常時)
		int effectId = -1;
		if( hit.num0 > 0 )
		{
			effectId = hit.num0;
			// The looping effect uses the id right after the status effect id; with num0 at 0 or
			// less, neither effect is used.
			noDeathEffectId = hit.num0 + 1;
		}

		// 死亡抑制終了時に出すエフェクトのIDを取得
		if( hit.statVal1 > 0 )
		{
			this.endEffectId = hit.statVal1;
		}

		if( hit.statVal2 > 0 )
		{
			isNotBuffTimeUp = true;
		}
		else
		{
			isNotBuffTimeUp = false;
		}

		base.Setup( owner, hit, effectId );
		statusId = 211;

		CreateNoDeathEffect();

		if( hit.num2 > 0 )
		{
			// If num2 is 0 or less, the timer stays -1, so CanDeath is true from the start and
			// UpdateTimer never counts it down.
			noDeathTimer = ( isNotBuffTimeUp == false ) ? owner.GetBuffTime( hit.num2 ) : hit.Num2;
		}
	}

	protected override void UpdateTimer()
	{
		base.UpdateTimer();

		if( noDeathTimer > 0.0f )
		{
			noDeathTimer -= owner.DeltaTime3D;

			if( noDeathTimer <= 0.0f )
			{
				DestroyNoDeathEffect();
			}
		}
	}

	public bool CanDeath()
	{
		return noDeathTimer <= 0.0f;
	}

	// デバフの時間短縮効果の対象にならない
	public override bool IsBad()
	{
		return false;
	}

	protected override float GetEffectTime()
	{
		// When statVal2 was positive, the duration is used as is, without the owner's buff time
		// scaling.
		if( isNotBuffTimeUp == true )
		{
			return base.GetEffectTime();
		}

		return owner.GetBuffTime( base.GetEffectTime() );
	}

	// 地中から現れるエフェクトなので地面に配置する
	protected override void PlayEffect( int id )
	{
		PlayEffectGround( id );
	}

	private void CreateNoDeathEffect()
	{
		if( noDeathEffect == null &&
			noDeathEffectId > 0 )
		{
			Transform parent = owner.statusTransform;

			noDeathEffect = Singleton<EffectManager>.I.Create(noDeathEffectId, parent);

			if( noDeathEffect != null)
			{
				noDeathEffect.Parent = parent;
				noDeathEffect.LocalScale = Vector3.one;
				noDeathEffect.isDependRotation = false;
			}
		}
	}

	public void DestroyNoDeathEffect()
	{
		if( noDeathEffect == null )
		{
			return;
		}

		Singleton<EffectManager>.I.Destroy(noDeathEffect, true);
		noDeathEffect = null;

		// 死亡抑制処理が終了した際、別エフェクトを出力する
		if( this.endEffectId > 0 )
		{
			owner.PlayEffect(this.endEffectId, owner.statusTransform, Vector3.zero);
		}
	}

}
