/*
 * Warp by jump pad. Start plays the player's jump loop motion and shoots the owner with target
 * index 0. PrepareGround plays the jump end motion. GroundStiffTime is 0, so landing adds no stiff
 * time.
 */
using UnityEngine;

public class CharacterStateJumpWarp : CharacterStateWarp
{
	public CharacterStateJumpWarp(Character p, MoveWarp w) : base(p, w)
	{
	}

	/// <summary>
	/// 地上に飛び出たときのスティッフ時間を取得する
	/// ジャンプ台からの飛び移動は終了時にそのまま移動させたいのでスティッフを発生させない。
	/// </summary>
	protected override float GroundStiffTime
	{
		get { return 0.0f; }
	}

	/// <summary>
	/// ステートを識別するidを取得する
	/// </summary>
	/// <returns></returns>
	public override int GetID()
	{
		return (int)Character.StateType.JUMP_WARP;
	}

	public override void Start()
	{
		base.Start();

		Player p = this.owner as Player;
		if (null != p)
		{
			p.PlayMotionJumpLoop();
		}

		// 弾を撃つ
		this.MoveWarp.ShootCharacter(this.owner, 0);
	}

	/// <summary>
	/// 地上に降りる準備
	/// </summary>
	public override void PrepareGround()
	{
		Player p = this.owner as Player;
		if (null != p)
		{
			p.PlayMotionJumpEnd();
		}
	}
}
