/// <summary>
/// Holds one current state and switches states by calling OnExit on the old state with the new one,
/// then OnEnter on the new state with the old one; assigning CurrentState does the same. Update
/// runs the current state's Update and switches only when it returns a different non-null state, so
/// returning itself or null keeps the state. OnDestroy exits the current state with null and clears
/// it.
/// </summary>
public class UIStateContext<T> where T : IState
{
	private T m_CurrentState;
	public T CurrentState
	{
		get { return m_CurrentState; }
		set { SetState(value); }
	}

	//----------------------------------------------------------------------------------------------------
	public virtual void SetState( T state )
	{ 
		if( m_CurrentState != null )
			m_CurrentState.OnExit( state as IState );

		T prevState = m_CurrentState;
		m_CurrentState = state;

		if( m_CurrentState != null )
			m_CurrentState.OnEnter( prevState as IState );
	}

	//----------------------------------------------------------------------------------------------------
	public virtual void Update()
	{
		if( CurrentState != null )
		{
			IState nextState = CurrentState.Update();
			if( nextState != null && !nextState.Equals( CurrentState ) )
				CurrentState = (T)nextState;
		}
	}

	//----------------------------------------------------------------------------------------------------
	public virtual void OnDestroy()
	{
		if( m_CurrentState != null )
		{
			m_CurrentState.OnExit( null );
			m_CurrentState = default(T);
		}
	}
}
