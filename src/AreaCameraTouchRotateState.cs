/*
 * Two sub-states of the two-finger gesture. Each frame, one calls the controller's Rotate and the
 * other calls its Zoom, and then ConsiderTransitionToIdle may end the gesture.
 */
using UnityEngine;

public class AreaCameraTouchRotateState : AreaCameraDoubleTouchSubState
{
    public AreaCameraTouchRotateState(IAreaCameraDoubleTouchController owner) : base(owner)
    {
    }

    public override void DoubleTouchControl()
    {
        m_owner.Rotate();

        ConsiderTransitionToIdle();
    }
}

public class AreaCameraTouchZoomState : AreaCameraDoubleTouchSubState
{
    public AreaCameraTouchZoomState(IAreaCameraDoubleTouchController owner) : base(owner)
    {
    }

    public override void DoubleTouchControl()
    {
        m_owner.Zoom();

        ConsiderTransitionToIdle();
    }
}
