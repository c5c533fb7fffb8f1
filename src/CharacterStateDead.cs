using UnityEngine;

/// <summary>
/// キャラクターステートの死亡
/// </summary>
public class CharacterStateDead : CharacterState
{
	public CharacterStateDead(Character p) : base(p)
	{
	}
	
	/// <summary>
	/// ステートを識別するidを取得する
	/// </summary>
	/// <returns></returns>
	public override int GetID()
	{
		return (int)Character.StateType.Dead;
	}

	/// <summary>
	/// 思考継続を有効にするか
	/// </summary>
	public override bool IsThinkingValid()
	{
		return false;
	}

	/// <summary>
	/// ステート開始時処理、モーションの再生
	/// </summary>
	/// <param name='prev_state'>
	/// 直前のState
	/// </param>
	public override void OnEnter(IState prev_state)
	{
		if (null == this.owner)
		{
			return;
		}
		this.owner.StateDeathEnter();
		this.owner.PlayMotionDie();

		// 復活ボタン出現中の場合
		Player player = this.owner as Player;
		if ( null != player )
		{
			// Resets the recast timer on death for a player.
			player.ResetRecastTimer( false );
		}
	}

	/// <summary>
	/// 開始時処理
	/// </summary>
	public override void Start()
	{
		if (null == this.owner)
		{
			return;
		}
		this.owner.animation.cullingType = AnimationCullingType.AlwaysAnimate;
		this.owner.MoveState = Character.MoveStateType.Stop;
		this.owner.MoveSpeed = 0.0f;
		if (null != this.owner.collider)
		{
			// The collider is turned off so the dead body stops blocking or being hit.
			this.owner.collider.enabled = false;
		}
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	/// <returns>
	/// 次の状態。(継続なら自分自身、遷移するなら遷移先のキャラクターステート)
	/// </returns>
	public override IState Update()
	{
		// 理由：リザルト画面でプレイヤーキャラクターを動かしたいため、
		// プレイヤーキャラクターが演出状態である間は自分自身の更新処理を行う
		Player player = this.owner as Player;
		// While a player is appearing, for example on the result screen, the state keeps updating
		// itself even when the death motion has ended.
		if ( null != player && player.IsAppearing )
		{
			// 自分自身を更新する
			return this;
		}
		
		// Returning null once the death motion ends stops the state update instead of moving to
		// another state.
		if (null == this.owner || false == this.owner.IsPlaying())
		{
			// この状態が終了しているので、遷移させない
			return null;
		}
		return this;
	}

	/// <summary>
	/// ステート終了時処理
	/// </summary>
	/// <param name='next_state'>
	/// 次の状態
	/// </param>
	public override void OnExit(IState next_state)
	{
		if (null == this.owner)
		{
			return;
		}
		this.owner.StateDeathExit();
	}
}
