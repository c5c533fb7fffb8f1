using UnityEngine;

/// <summary>
/// State machine of an owner T. SetState swaps at once: the old state exits, the new one enters and starts.
/// Update runs the current state and moves to the state it returns.
/// </summary>
public class StateContext<T> : IStateContext where T : MonoBehaviour
{
	private IState m_CurrentState;

	public IState CurrentState
	{
		get { return m_CurrentState; }
	}

	/// <summary>
	/// Without force, a state of the same class as the current one is not entered again. Null clears the
	/// current state.
	/// </summary>
	public void SetState(IState state, bool force)
	{
		if (!force && state != null && m_CurrentState != null && state.GetType() == m_CurrentState.GetType())
		{
			return;
		}

		IState prevState = m_CurrentState;
		if (prevState != null)
		{
			prevState.OnExit(state);
		}

		m_CurrentState = state;
		if (state != null)
		{
			state.OnEnter(prevState);
			// A state may swap again from OnEnter; only the one still current starts.
			if (m_CurrentState == state)
			{
				state.Start();
			}
		}
	}

	public void Update()
	{
		IState state = m_CurrentState;
		if (state == null) return;

		IState nextState = state.Update();
		// A state that called SetState itself during Update has already been replaced; its return
		// value is then ignored.
		if (m_CurrentState == state && nextState != null && nextState != state)
		{
			SetState(nextState, true);
		}
	}

	public void OnDestroy()
	{
		if (m_CurrentState != null)
		{
			IState state = m_CurrentState;
			m_CurrentState = null;
			state.OnExit(null);
		}
	}
}
