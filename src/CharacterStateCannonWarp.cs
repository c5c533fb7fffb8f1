/*
 * Warp state that, on start, plays the player's cannon loop motion and fires the owner as a shot
 * toward the target index given at construction. PrepareGround plays the cannon end motion. Owners
 * that are not a Player skip both motions but are still shot.
 */
using UnityEngine;

public class CharacterStateCannonWarp : CharacterStateWarp
{
	public int	targetIndex;

	public CharacterStateCannonWarp(Character p, MoveWarp w, int index) : base(p, w)
	{
		this.targetIndex = index;
	}

	/// <summary>
	/// ステートを識別するidを取得する
	/// </summary>
	/// <returns></returns>
	public override int GetID()
	{
		return (int)Character.StateType.CANNON_WARP;
	}

	public override void Start()
	{
		base.Start();

		Player p = this.owner as Player;
		if (null != p)
		{
			p.PlayMotionCanonnLoop();
		}

		// 弾を撃つ
		this.MoveWarp.ShootCharacter(this.owner, this.targetIndex);
	}

	/// <summary>
	/// 地上に降りる準備
	/// </summary>
	public override void PrepareGround()
	{
		Player p = this.owner as Player;
		if (null != p)
		{
			p.PlayMotionCanonnEnd();
		}
	}
}
