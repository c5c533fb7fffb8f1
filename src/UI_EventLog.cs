using UnityEngine;

/// <summary>
/// One line of the event log in the top corner. It slides in after a delay, waits, and is told by
/// the in-game UI when to move up and when to leave; once gone it waits to be released to the
/// pool.
/// </summary>
public class UI_EventLog : CachedObject
{
	public enum State
	{
		Wait,
		Appear,
		Idle,
		Move,
		Disappear,
		DestroyWait
	}

	public const float AppearTime = 0.2f;
	public const float ShowTime = 2.0f;
	public const float DisappearTime = 0.3f;
	public const float FastDisappearTime = 0.1f;
	public const float SlideWidth = 200f;

	public UILabel label;

	public State state { get; private set; }

	private float m_Timer;
	private float m_ShownTime;
	private float m_Delay;
	private float m_StateTime;
	private float m_MoveFromY;
	private float m_MoveToY;
	private float m_SlideDirection;
	private Vector3 m_LabelBase;

	public override void Init()
	{
		state = State.Wait;
		m_Timer = 0f;
		m_ShownTime = 0f;
		label.alpha = 0f;
	}

	/// <summary>
	/// Shows text after delay seconds, sliding in from the screen edge the log sits on.
	/// </summary>
	public void Appear(string text, float delay, bool isFromRight)
	{
		label.text = text;
		label.alpha = 0f;
		m_Delay = delay;
		m_SlideDirection = isFromRight ? 1f : -1f;
		m_LabelBase = label.transform.localPosition;
		label.transform.localPosition = m_LabelBase + Vector3.right * SlideWidth * m_SlideDirection;
		m_ShownTime = 0f;
		ChangeState(State.Wait);
	}

	/// <summary>
	/// Moves the line to y in time seconds; it is idle again afterwards.
	/// </summary>
	public void MoveToY(float y, float time)
	{
		m_MoveFromY = transform.localPosition.y;
		m_MoveToY = y;
		m_StateTime = Mathf.Max(time, 0.01f);
		ChangeState(State.Move);
	}

	/// <summary>
	/// Starts leaving once the line has been shown long enough; isFast leaves at once because more
	/// lines are waiting.
	/// </summary>
	public void RemoveStart(bool isFast)
	{
		if (isFast)
		{
			m_StateTime = FastDisappearTime;
			ChangeState(State.Disappear);
		}
		else if (m_ShownTime >= ShowTime)
		{
			m_StateTime = DisappearTime;
			ChangeState(State.Disappear);
		}
	}

	private void ChangeState(State next)
	{
		state = next;
		m_Timer = 0f;
	}

	private void Update()
	{
		m_Timer += Time.deltaTime;
		if (state == State.Idle || state == State.Move)
		{
			m_ShownTime += Time.deltaTime;
		}
		switch (state)
		{
			case State.Wait:
				if (m_Timer >= m_Delay)
				{
					ChangeState(State.Appear);
				}
				break;

			case State.Appear:
			{
				float rate = Mathf.Clamp01(m_Timer / AppearTime);
				label.alpha = rate;
				label.transform.localPosition = m_LabelBase + Vector3.right * SlideWidth * m_SlideDirection * (1f - rate);
				if (rate >= 1f)
				{
					ChangeState(State.Idle);
				}
				break;
			}

			case State.Move:
			{
				float rate = Mathf.Clamp01(m_Timer / m_StateTime);
				Vector3 pos = transform.localPosition;
				pos.y = Mathf.Lerp(m_MoveFromY, m_MoveToY, rate);
				transform.localPosition = pos;
				if (rate >= 1f)
				{
					ChangeState(State.Idle);
				}
				break;
			}

			case State.Disappear:
			{
				float rate = Mathf.Clamp01(m_Timer / m_StateTime);
				label.alpha = 1f - rate;
				if (rate >= 1f)
				{
					ChangeState(State.DestroyWait);
				}
				break;
			}
		}
	}

	public override void Release()
	{
		label.transform.localPosition = m_LabelBase;
		base.Release();
	}
}
