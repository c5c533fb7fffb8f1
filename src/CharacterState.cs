using UnityEngine;

/// <summary>
/// キャラクターステートのベースクラス
/// </summary>
public class CharacterState : StateBase<Character>
{
	/// <summary>
	/// Every permission query defaults to true, so a derived state only overrides the checks it
	/// needs to forbid.
	/// </summary>
	public CharacterState(Character owner) : base(owner)
	{
	}

	/// <summary>
	/// このステートにいる間に、思考が可能な状態か取得する
	/// </summary>
	/// <returns></returns>
	public virtual bool IsThinkingValid() { return true; }

	/// <summary>
	/// この状態で操作可能かを取得する
	/// </summary>
	/// <returns></returns>
	public virtual bool IsEnableControl() { return true; }

	/// <summary>
	///　技を発動可能かを取得する
	/// </summary>
	/// <returns></returns>
	public virtual bool IsEnablePlaySkill() { return true; }

	/// <summary>
	/// 見せ場技を発動可能かを取得する
	/// </summary>
	/// <returns></returns>
	public virtual bool IsEnablePlayAdventureSkill() { return true; }

	/// <summary>
	/// 弾発射可能かを取得する
	/// </summary>
	/// <returns></returns>
	public virtual bool IsEnableShootBullet() { return true; }

	/// <summary>
	/// ダメージ受けることが可能かを取得する
	/// 敵の味方・ステータス・ステートが判定対象
	/// </summary>
	/// <returns></returns>
	public virtual bool IsEnableDamage() { return true; }

	/// <summary>
	/// 死ぬことが可能かを取得する
	/// ステートが判定対象
	/// </summary>
	/// <returns></returns>
	public virtual bool IsEnableDie() { return true; }

	/// <summary>
	/// 押し戻すことが可能かを取得する
	/// 生存状態・押し引きステート・ステータスが判定対象
	/// </summary>
	/// <returns></returns>
	public virtual bool IsEnablePush() { return true; }

	/// <summary>
	/// 回転可能かを取得する
	/// </summary>
	/// <returns></returns>
	public virtual bool IsEnableRotate() { return true; }
}
