using UnityEngine;

/// <summary>
/// キャラクターステートのKO状態
/// </summary>
public class CharacterStateDown : CharacterState
{
	/// <summary>
	/// A KO state with no behaviour of its own; it does nothing until something outside it changes
	/// the state.
	/// </summary>
	public CharacterStateDown(Character p) : base(p)
	{
	}
	
	/// <summary>
	/// ステートを識別するidを取得する
	/// </summary>
	/// <returns></returns>
	public override int GetID()
	{
		return (int)Character.StateType.Down;
	}

	/// <summary>
	/// 開始時処理
	/// </summary>
	public override void Start()
	{
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	/// <returns>
	/// キャラクターステート
	/// </returns>
	public override IState Update()
	{
		return this;
	}

	/// <summary>
	/// 終了時に呼ばれる
	/// </summary>
	public override void OnExit(IState next_state)
	{
	}
}
