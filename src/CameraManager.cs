using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's two main cameras: root3D renders the world, root2D the UI. It maps world positions onto
/// the UI, and keeps the camera animation players that are put on the world camera.
/// </summary>
public class CameraManager : Singleton<CameraManager>
{
	public Camera root3D;
	public Camera root2D;

	private readonly List<Component> m_CameraAnimations = new List<Component>();

	/// <summary>The point of the UI layer over a world position.</summary>
	public Vector3 Get2DPosition(Vector3 worldPosition)
	{
		Vector3 screen = root3D.WorldToScreenPoint(worldPosition);
		return root2D.ScreenToWorldPoint(screen);
	}

	/// <summary>Puts a camera animation player of type T on the world camera and keeps it.</summary>
	public T CameraAnimationAddComponentWithRoot3D<T>() where T : Component
	{
		T player = root3D.gameObject.AddComponent<T>();
		m_CameraAnimations.Add(player);
		return player;
	}

	/// <summary>Takes a player off the world camera.</summary>
	public void CameraAnimationListRemove<T>(T player) where T : Component
	{
		m_CameraAnimations.Remove(player);
		if (player != null)
		{
			Destroy(player);
		}
	}

	/// <summary>Turns the out-game world camera on or off (the area map renders with its own cameras).</summary>
	public void ChangeOutGameCameraEnable(bool enable)
	{
		if (root3D != null)
		{
			root3D.enabled = enable;
		}
	}
}
