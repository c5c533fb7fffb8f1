/*
 * Status that, once started, lowers the owner's HP (and, for a player, SP) to target values and
 * lasts a set time. Setup computes each target one of two ways. With a rate type, it takes a
 * percentage of current HP, including overflow HP when a player is at max, and a percentage of the
 * player's SP, each at least 1. Otherwise it takes the targets directly from Num0 and Num1.
 * OnStartStatusOnce then applies them.
 */
using System;
using UnityEngine;

// ゲーム固有プロジェクトを作る際、このファイルを参照して継承してください。
// 共通プロジェクトの中のファイルを変更すると予期せぬ不具合が生じるかもしれません。

public class CharacterStatusHpSpControl : CharacterStatusSpaceTimeEffectBase
{
	// 効果終了時の時間
	private const int effectTimeDefault = 15;
	private float effectTime;

	// HP0でそうせざる得ないのでデフォルト設定
	private int m_ControlHp = 1;
	private XorInt m_ControlSp = 1;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		this.owner = owner;
		this.hit = hit;

		Refer.ValueType valueType = (Refer.ValueType)hit.type;

		// 割合指定
		if( ( valueType == Refer.ValueType.Rate ) ||
			( valueType == Refer.ValueType.Rate10 )   )
		{
			float hpBase = owner.Hp;
			Player player = owner as Player;

			// 過剰回復を含めて
			if( player != null )
			{
				if( player.OverFlowHp.IsHpOverflow() &&
					player.Hp >= player.MaxHp           )
				{
					hpBase = player.Hp + (int)player.OverFlowHp.val;
				}

				m_ControlSp = Mathf.Max( Util.Ftoi( player.Sp.value * ( hit.Num1 / 100.0f ) ), 1 );
			}

			// Example: HP 800 and Num0 25 give 200; Rate10 uses the same divisor of 100.
			m_ControlHp = Mathf.Max( Util.Ftoi( hpBase * ( hit.Num0 / 100.0f ) ), 1 );
		}
		else
		{
			// Direct targets are not clamped; -1 makes SetUpOwnerHpSp skip that stat.
			m_ControlHp = ( int )hit.Num0;
			m_ControlSp = ( int )hit.Num1;
		}

		this.effectTime = ( int )hit.Num2;

		this.Setup( owner );
	}

	private void Setup(Character owner)
	{
		base.Setup(owner, hit, 4564);

		this.statusId = 108;

		this.timer = this.GetEffectTime();
	}

	public override void OnStartStatusOnce()
	{
		// 開始時に指定したHP/SPに変更
		this.SetUpOwnerHpSp();
	}

	private void SetUpOwnerHpSp()
	{
		// The change only ever lowers HP: if current HP is already below the target, HP is left
		// alone and overflow HP is not ended.
		if( m_ControlHp != -1 &&
			owner.Hp >= m_ControlHp )
		{
			owner.Hp = m_ControlHp;
			Player player = owner as Player;

			// HP値の変更があったので強制終了
			if( player != null )
			{
				player.ForceEndOverFlowHP();
			}
		}

		if( m_ControlSp != -1 )
		{
			Player player = owner as Player;

			if( player != null )
			{
				if( player.Sp >= m_ControlSp )
				{
					player.Sp = m_ControlSp;
				}
			}
			else
			{
				// 現状、ユーザー以外にSP設定をしていないのでユーザー以外の変更処理を振り分けない
			}
		}

		UserController userController = owner.controller as UserController;

		if( userController != null )
		{
			userController.UpdatePunicon( true );
		}
	}

	/// <summary>
	/// Both times fall back to 15 seconds when Num2 was below 1.
	/// </summary>
	protected override float GetDefaultTime()
	{
		// 指定なしは15秒
		return ( this.effectTime >= 1.0f ) ? this.effectTime : effectTimeDefault;
	}

	protected override float GetEffectTime()
	{
		// 指定なしは15秒
		return ( this.effectTime >= 1.0f ) ? this.effectTime : effectTimeDefault;
	}

	// 継続処理
	protected override void OnSlipAction()
	{
	}

	// 終了時呼び出し
	protected override void OnDestroy()
	{
		base.OnDestroy();

		owner.RemoveStatusColor( this );

		// owner作成時に開始して終わる前にオブジェクトが消える事があるのでnullチェック
		if( owner.StateContext.CurrentState != null )
		{
			if( owner.StateContext.CurrentState.GetID() == 0 )
			{
				owner.Idle( false );
			}
		}
	}
}
