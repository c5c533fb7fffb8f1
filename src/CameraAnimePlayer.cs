using System;
using UnityEngine;

/// <summary>
/// Drives the world camera from an animated camera object (for example a monster's appearance
/// camera). While playing, the camera copies the pose of the animated node every frame; when
/// stopped, ReturnBackCameraTransform puts the camera back where it was before Play. When several
/// players sit on the same camera, the playing one with the highest Priority drives it.
/// </summary>
public class CameraAnimePlayer : MonoBehaviour
{
	/// <summary>The name of the child of the animation object whose pose the camera takes.</summary>
	public const string CAMERA_NODE_NAME = "camera";

	public float Priority;

	/// <summary>Called once when the animation has played to its end.</summary>
	public Action onComplete;

	protected GameObject m_Anim;
	protected Animation m_Animation;
	protected Transform m_CameraNode;
	protected Camera m_AnimCamera;
	protected bool m_IsPlaying;

	private bool m_HasSavedTransform;
	private Vector3 m_SavedPosition;
	private Quaternion m_SavedRotation;
	private float m_SavedFieldOfView;

	public bool IsPlaying
	{
		get { return m_IsPlaying; }
	}

	public GameObject Anim
	{
		get { return m_Anim; }
	}

	/// <summary>The camera this player moves: the one it sits on, else the scene's world camera.</summary>
	public Camera TargetCamera
	{
		get
		{
			Camera cam = gameObject != null ? GetComponent<Camera>() : null;
			if (cam == null && CameraManager.I != null)
			{
				cam = CameraManager.I.root3D;
			}
			if (cam == null)
			{
				cam = Camera.main;
			}
			return cam;
		}
	}

	/// <summary>Sets the animated camera object to follow; playing stops.</summary>
	public void SetAnim(GameObject anim)
	{
		m_IsPlaying = false;
		m_Anim = anim;
		m_Animation = null;
		m_CameraNode = null;
		m_AnimCamera = null;
		if (anim == null)
		{
			return;
		}
		m_Animation = anim.GetComponentInChildren<Animation>();
		m_AnimCamera = anim.GetComponentInChildren<Camera>();
		Transform node = FindChild(anim.transform, CAMERA_NODE_NAME);
		if (node == null && m_AnimCamera != null)
		{
			node = m_AnimCamera.transform;
		}
		m_CameraNode = node != null ? node : anim.transform;
		if (m_AnimCamera != null)
		{
			// The animation object's own camera only carries the lens; the world camera renders.
			m_AnimCamera.enabled = false;
		}
	}

	/// <summary>Remembers where the camera is, starts the animation and takes over the camera.</summary>
	public virtual void Play()
	{
		if (m_Anim == null)
		{
			return;
		}
		SaveCameraTransform();
		m_Anim.SetActive(true);
		if (m_Animation != null)
		{
			m_Animation.Play();
		}
		m_IsPlaying = true;
		ApplyPose();
	}

	/// <summary>Stops following the animation; the camera stays where it is.</summary>
	public virtual void Stop()
	{
		if (m_Animation != null)
		{
			m_Animation.Stop();
		}
		m_IsPlaying = false;
	}

	/// <summary>Puts the camera back to where it was when Play was called.</summary>
	public void ReturnBackCameraTransform()
	{
		if (!m_HasSavedTransform)
		{
			return;
		}
		Camera cam = TargetCamera;
		if (cam == null)
		{
			return;
		}
		cam.transform.position = m_SavedPosition;
		cam.transform.rotation = m_SavedRotation;
		cam.fieldOfView = m_SavedFieldOfView;
		m_HasSavedTransform = false;
	}

	protected void SaveCameraTransform()
	{
		Camera cam = TargetCamera;
		if (cam == null || m_HasSavedTransform)
		{
			return;
		}
		m_SavedPosition = cam.transform.position;
		m_SavedRotation = cam.transform.rotation;
		m_SavedFieldOfView = cam.fieldOfView;
		m_HasSavedTransform = true;
	}

	protected virtual void LateUpdate()
	{
		if (!m_IsPlaying)
		{
			return;
		}
		if (m_Anim == null || (m_Animation != null && !m_Animation.isPlaying))
		{
			m_IsPlaying = false;
			if (onComplete != null)
			{
				Action callback = onComplete;
				onComplete = null;
				callback();
			}
			return;
		}
		if (HasPriorPlayer())
		{
			return;
		}
		ApplyPose();
	}

	/// <summary>Moves the camera onto the animated node.</summary>
	protected void ApplyPose()
	{
		Camera cam = TargetCamera;
		if (cam == null || m_CameraNode == null)
		{
			return;
		}
		cam.transform.position = m_CameraNode.position;
		cam.transform.rotation = m_CameraNode.rotation;
		if (m_AnimCamera != null)
		{
			cam.fieldOfView = m_AnimCamera.fieldOfView;
		}
	}

	/// <summary>True while another player on the same camera plays with a higher priority.</summary>
	private bool HasPriorPlayer()
	{
		if (gameObject == null)
		{
			return false;
		}
		CameraAnimePlayer[] players = GetComponents<CameraAnimePlayer>();
		for (int i = 0; i < players.Length; i++)
		{
			CameraAnimePlayer other = players[i];
			if (other != this && other.enabled && other.m_IsPlaying && other.Priority > Priority)
			{
				return true;
			}
		}
		return false;
	}

	private static Transform FindChild(Transform parent, string name)
	{
		if (parent == null)
		{
			return null;
		}
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
			{
				return child;
			}
			Transform found = FindChild(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
