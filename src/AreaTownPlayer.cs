using UnityEngine;
/// <summary>
/// Town player: the town-specific idle, walk and run motions, no dash, falling resets the player to
/// StartPos, and an optional shader override.
/// </summary>
public class AreaTownPlayer : Player
{
	private string m_changeShader = string.Empty;

    // 移動開始位置
    public Vector3 StartPos { get; set; }

	/// <summary>
	/// アイドルモーション.
	/// </summary>
	public override void PlayMotionIdle()
	{
		currentAnimationName = unit.Card.GetTownIdleMotion(0,jobStyleScene);
		Motion.CrossFade(base.animation, currentAnimationName, -1f);
	}

	/// <summary>
	/// 歩行モーション.
	/// </summary>
	public override void PlayMotionWalk()
	{
		currentAnimationName = unit.Card.GetTownWalkMotion(0,jobStyleScene);
		Motion.CrossFade(base.animation, currentAnimationName, -1f);
	}

	/// <summary>
	/// 走行モーション.
	/// </summary>
	public override void PlayMotionRun()
	{
		currentAnimationName = unit.Card.GetTownRunMotion(0, jobStyleScene);
		Motion.CrossFade(base.animation, currentAnimationName, -1f);
	}

	/// <summary>
	/// 歩くアニメーションが再生中かを取得.
	/// </summary>
	public override bool IsWalkPlaying()
	{
		// The check uses the town walk motion that PlayMotionWalk
		// plays.
		return Motion.IsPlaying(base.animation, unit.Card.GetTownWalkMotion(0, jobStyleScene));
	}

	/// <summary>
	/// 走るアニメーションが再生中かを取得.
	/// </summary>
	public override bool IsRunPlaying()
	{
		return Motion.IsPlaying(base.animation, unit.Card.GetTownRunMotion(0, jobStyleScene));
	}

	// 落下時間に到達したができるけ画面内に戻す
	protected override void OnFallDown()
	{
		myTransform.position = StartPos;
	}

	/// <summary>
	/// ダッシュ速度取得.
	/// </summary>
	public override float GetDashSpeed()
	{
		// Zero dash speed rules out dashing in town.
		return 0;
	}

	public void SetChangeShader(string _shader)
	{
		m_changeShader = _shader;
	}

	/// <summary>
	/// デフォルトシェーダーを取得.
	/// </summary>
	public override Shader GetDefaultShader()
	{
		// An empty override keeps the default shader.
		if (!string.IsNullOrEmpty(m_changeShader))
		{
			return Shader.Find(m_changeShader);
		}
		return base.GetDefaultShader();
	}
}
