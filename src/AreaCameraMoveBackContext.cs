using UnityEngine;

/// <summary>
/// Where the area camera returns after following a location's character: position, look point
/// and (near clip, far clip, field of view).
/// </summary>
public class AreaCameraMoveBackContext
{
	public Vector3 position;
	public Vector3 look;
	public Vector3 param;
}
