/*
 * Runs a break-then-revive sequence: the owner is stopped, plays a break motion, and then stays in
 * Wait until Resurrection is called from outside. After that call it heals to full HP, plays the
 * revive motion, and returns an Idle state once that motion stops.
 */
using UnityEngine;

public class CharacterStateBreakAndResurrection : CharacterState
{
	enum Step
	{
		Break,		// 破壊
		Wait,		// 待ち(発動者)
		Resurrection,	// 復活
		Idle,
	}

	int motionIdBreak = 4;
	int motionIdResurrection = 5;

	Step step;					// このステートの現在のステップ

	public CharacterStateBreakAndResurrection(Character p) : base(p)
	{
	}

	public override void Start()
	{
		base.Start();

		this.owner.MoveState = Character.MoveStateType.Stop;
		this.owner.MoveSpeed = 0.0f;

		// マフィアAI用
		Monster_0039 m = this.owner as Monster_0039;
		// For a Monster_0039 with IsMafiaAI set, the motion ids are swapped for another pair
		// before the first Update plays them.
		if (null != m && m.IsMafiaAI)
		{
			this.motionIdBreak = 6;
			this.motionIdResurrection = 7;
		}
	}
	public override IState Update()
	{
		switch (this.step)
		{
			case Step.Break:
				// 破壊を再生して
				this.owner.PlayMotionDirect(this.motionIdBreak);
				this.step = Step.Wait;
				break;
			// Wait never advances on its own; only Resurrection moves the step on.
			case Step.Wait:
				// 再生をまつ
				break;
			case Step.Resurrection:
				// Heals by MaxHp, so the owner ends at full health whatever HP it had.
				HealData data = new HealData(this.owner.MaxHp, true, null, Refer.AttackTarget.Myself);
				this.owner.Heal(data);

				// 復活を再生
				this.owner.PlayMotionDirect(this.motionIdResurrection);
				this.step = Step.Idle;
				break;
			case Step.Idle:
				// 終わったのでステートを切り替える
				if (false == this.owner.IsPlaying())
				{
					this.owner.PlayMotionIdle();
					return new CharacterStateIdle(this.owner);
				}
				break;
		}
		return this;
	}
	
	public void Resurrection()
	{
		this.step = Step.Resurrection;
	}
}
