/// <summary>
/// What the two-finger sub states drive: rotation and zoom of the area camera, and the way back to
/// the idle state once a finger is lifted.
/// </summary>
public interface IAreaCameraDoubleTouchController
{
	int TouchCount { get; }
	void Rotate();
	void Zoom();
	void TransitionToIdle();
}
