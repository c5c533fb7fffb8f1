/// <summary>
/// One mode of the two-finger control (rotate or zoom), run every frame by the double touch state.
/// </summary>
public abstract class AreaCameraDoubleTouchSubState
{
	protected IAreaCameraDoubleTouchController m_owner;

	protected AreaCameraDoubleTouchSubState(IAreaCameraDoubleTouchController owner)
	{
		m_owner = owner;
	}

	public abstract void DoubleTouchControl();

	/// <summary>
	/// With fewer than two fingers the gesture is over and the camera goes back to idle.
	/// </summary>
	protected void ConsiderTransitionToIdle()
	{
		if (m_owner.TouchCount < 2)
		{
			m_owner.TransitionToIdle();
		}
	}
}
