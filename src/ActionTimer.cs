/// <summary>
/// A countdown an action starts on its character; it ends (and does its work) when the time is up.
/// Derived timers act at the start (OnStart), each frame (OnTick) and at the end (OnEnd); a timer
/// whose IsCanceled turns true ends at once, still through OnEnd.
/// </summary>
public class ActionTimer
{
	public float Time { get; private set; }

	public System.Action OnTimeUp;

	private bool m_Started;
	private bool m_Ended;

	public bool IsEnded
	{
		get { return m_Ended; }
	}

	public void Setup(float time)
	{
		Time = time;
		m_Ended = false;
		if (!m_Started)
		{
			m_Started = true;
			OnStart();
		}
	}

	/// <summary>Counts down by dt; true once the time is up.</summary>
	public bool UpdateTimer(float dt)
	{
		if (m_Ended)
		{
			return true;
		}
		if (!IsCanceled)
		{
			Time -= dt;
			OnTick(dt);
			if (Time > 0f)
			{
				return false;
			}
		}
		m_Ended = true;
		OnEnd();
		if (OnTimeUp != null)
		{
			OnTimeUp();
		}
		return true;
	}

	/// <summary>Ends the timer now, as if its time were up.</summary>
	public void Finish()
	{
		if (!m_Ended)
		{
			Time = 0f;
			UpdateTimer(0f);
		}
	}

	protected virtual bool IsCanceled
	{
		get { return false; }
	}

	protected virtual void OnStart()
	{
	}

	protected virtual void OnTick(float dt)
	{
	}

	protected virtual void OnEnd()
	{
	}
}
