using System;
using UnityEngine;

/// <summary>
/// Plays one cut scene at a time: an instantiated object whose animations run to their end, seen
/// through the camera it carries. IsPlaying stays true until every animation of the scene has
/// finished; then onComplete runs once and, when asked at Play, the scene object is destroyed.
/// </summary>
public class CutSceneManager : Singleton<CutSceneManager>
{
	/// <summary>How long the white cover made by CreateSceneFadeWhite takes to clear.</summary>
	public const float FADE_WHITE_TIME = 0.5f;

	/// <summary>Runs once when the playing cut scene ends; cleared before it is called.</summary>
	public Action onComplete;

	private GameObject m_PlayingObject;
	private Animation[] m_Animations = new Animation[0];
	private Camera[] m_Cameras = new Camera[0];
	private bool m_IsPlaying;
	private bool m_DestroyOnComplete;

	public bool IsPlaying
	{
		get { return m_IsPlaying; }
	}

	public GameObject PlayingObject
	{
		get { return m_PlayingObject; }
	}

	/// <summary>
	/// Starts the cut scene object. A scene still playing is ended first without its callback.
	/// </summary>
	public void Play(GameObject cutScene, Action onCompleteCallback = null, bool destroyOnComplete = false)
	{
		if (m_PlayingObject != null && m_PlayingObject != cutScene)
		{
			DestroyPlayingObject();
		}
		m_PlayingObject = cutScene;
		onComplete = onCompleteCallback;
		m_DestroyOnComplete = destroyOnComplete;
		if (cutScene == null)
		{
			m_IsPlaying = false;
			return;
		}
		cutScene.SetActive(true);
		m_Animations = cutScene.GetComponentsInChildren<Animation>(true);
		m_Cameras = cutScene.GetComponentsInChildren<Camera>(true);
		for (int i = 0; i < m_Animations.Length; i++)
		{
			m_Animations[i].Play();
		}
		m_IsPlaying = true;
	}

	/// <summary>Draws the cut scene's cameras above others: a higher depth renders later.</summary>
	public void SetCameraPriority(float depth)
	{
		for (int i = 0; i < m_Cameras.Length; i++)
		{
			if (m_Cameras[i] != null)
			{
				m_Cameras[i].depth = depth;
			}
		}
	}

	/// <summary>Stops the playing scene where it is; onComplete does not run.</summary>
	public void Stop()
	{
		for (int i = 0; i < m_Animations.Length; i++)
		{
			if (m_Animations[i] != null)
			{
				m_Animations[i].Stop();
			}
		}
		m_IsPlaying = false;
	}

	/// <summary>
	/// Covers the screen in white at once and lets it clear, hiding the cut to the next view.
	/// </summary>
	public void CreateSceneFadeWhite()
	{
		TransitionManager transition = TransitionManager.I;
		transition.ColorOut(Color.white, 0f, 0f, null, delegate
		{
			transition.ColorIn(Color.white, 0f, FADE_WHITE_TIME, null, null);
		});
	}

	/// <summary>Destroys the scene object and forgets it.</summary>
	public void DestroyPlayingObject()
	{
		m_IsPlaying = false;
		if (m_PlayingObject != null)
		{
			Destroy(m_PlayingObject);
		}
		m_PlayingObject = null;
		m_Animations = new Animation[0];
		m_Cameras = new Camera[0];
	}

	private void Update()
	{
		if (!m_IsPlaying)
		{
			return;
		}
		if (m_PlayingObject != null)
		{
			for (int i = 0; i < m_Animations.Length; i++)
			{
				if (m_Animations[i] != null && m_Animations[i].isPlaying)
				{
					return;
				}
			}
		}
		m_IsPlaying = false;
		Action callback = onComplete;
		onComplete = null;
		if (callback != null)
		{
			callback();
		}
		if (m_DestroyOnComplete)
		{
			DestroyPlayingObject();
		}
	}
}
