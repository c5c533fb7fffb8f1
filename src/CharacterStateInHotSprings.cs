/*
 * Hot spring sequence for a Player owner. It plays the enter motion, sounds the sit SE once after
 * 0.7 seconds, and switches to the loop motion after 1.0 second. After that, a bath voice plays
 * about every 30 seconds. The non-targeting timer is reset on both enter and exit.
 */
using UnityEngine;

/// <summary>
/// キャラクターステートの温泉（プレイヤーのみ）
/// </summary>
public class CharacterStateInHotSprings : CharacterState
{
	private float sitTime;
	private float voiceTime;
	private bool loopFlag;
	private bool seFlag;
	Player player;

	public CharacterStateInHotSprings(Character p) : base(p)
	{
	}
	
	/// <summary>
	/// ステートを識別するidを取得する
	/// </summary>
	/// <returns></returns>
	public override int GetID()
	{
		return (int)Character.StateType.InHotSprings;
	}

	/// <summary>
	/// ステートに入ったときに一回だけ呼ばれる
	/// </summary>
	/// <param name='prev_state'>
	/// 直前のState
	/// </param>
	public override void OnEnter(IState prev_state)
	{
		player = this.owner as Player;
		if (player == null) { return; }
		
		//温泉に入る前はのんびりしていたであろう事を配慮し0リセット.
		player.ResetNonTargetingTimer();
		
		player.PlayMotionSpaIn();
		this.sitTime = 0.0f;
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	/// <returns>
	/// キャラクターステート
	/// </returns>
	public override IState Update()
	{
		// sitTime stops growing at 1.0, so this SE check can only fire while sitTime is between
		// 0.7 and 1.0.
		if (0.7f < this.sitTime && !this.seFlag)
		{
			this.seFlag = true;
			Singleton<SoundManager>.I.Play(SoundManager.SE.sitInHotSprings);
		}
		if (sitTime < 1.0f)
		{
			sitTime += Singleton<TimeManager>.I.DeltaTime3D;
			return this;
		}

		if (!this.loopFlag)
		{
			player.PlayMotionSpaLoop();
			this.loopFlag = true;
			// Starting at 29 makes the first bath voice play about 1 second after the loop starts,
			// then every 30 seconds.
			this.voiceTime = 29.0f;
		}
		else
		{
			voiceTime += Singleton<TimeManager>.I.DeltaTime3D;
		
			if (voiceTime > 30.0f) {
				voiceTime = 0.0f;
				player.PlayVoice(SoundManager.VoiceType.Bath);
			}			
		}
		return base.Update ();
	}

	/// <summary>
	/// 終了時に呼ばれる
	/// </summary>
	public override void OnExit(IState next_state)
	{
		if (player == null) { return; }
		
		player.ResetNonTargetingTimer();
		Singleton<SoundManager>.I.Play(SoundManager.SE.standInHotSprings);
	}
}
