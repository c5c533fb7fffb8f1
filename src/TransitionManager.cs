using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Screen fades over the common UI's fade texture. "Out" covers the screen with a colour, "In" uncovers
/// it; each waits, runs onStart, fades over its time and then runs onComplete. A new fade ends the
/// running one first (its onComplete still runs). A fade out with the hint shows the loading indicator
/// until the next fade in.
/// </summary>
public class TransitionManager : Singleton<TransitionManager>
{
	public class TransitionInfo
	{
		public float time;
		public bool isShowHint;
		public Action onComplete;
	}

	private bool m_IsFading;
	private Coroutine m_Fade;
	private Action m_OnCompleteRunning;

	public bool IsCrossFading
	{
		get { return m_IsFading; }
	}

	public void FadeOut(float wait, float time, Action onStart = null, Action onComplete = null)
	{
		StartFade(Color.black, 1f, wait, time, onStart, onComplete, false);
	}

	public void FadeIn(float wait, float time, Action onStart = null, Action onComplete = null)
	{
		StartFade(Color.black, 0f, wait, time, onStart, onComplete, false);
	}

	public void ColorOut(TransitionInfo info)
	{
		StartFade(Color.black, 1f, 0f, info.time, null, info.onComplete, info.isShowHint);
	}

	public void ColorOut(Color color, float wait, float time, Action onStart, Action onComplete, bool isShowHint = false)
	{
		StartFade(color, 1f, wait, time, onStart, onComplete, isShowHint);
	}

	public void ColorIn(TransitionInfo info)
	{
		StartFade(Color.black, 0f, 0f, info.time, null, info.onComplete, false);
	}

	public void ColorIn(Color color, float wait, float time, Action onStart, Action onComplete)
	{
		StartFade(color, 0f, wait, time, onStart, onComplete, false);
	}

	private void StartFade(Color color, float alpha, float wait, float time, Action onStart, Action onComplete, bool isShowHint)
	{
		if (m_IsFading)
		{
			if (m_Fade != null)
			{
				StopCoroutine(m_Fade);
			}
			m_IsFading = false;
			m_Fade = null;
			Action running = m_OnCompleteRunning;
			m_OnCompleteRunning = null;
			if (running != null)
			{
				running();
			}
		}
		m_OnCompleteRunning = onComplete;
		m_IsFading = true;
		// A fade with no wait and no time ends inside StartCoroutine.
		Coroutine fade = StartCoroutine(Fade(color, alpha, wait, time, onStart, isShowHint));
		if (m_IsFading)
		{
			m_Fade = fade;
		}
	}

	private IEnumerator Fade(Color color, float alpha, float wait, float time, Action onStart, bool isShowHint)
	{
		CommonUI common = Singleton<UIManager>.I.CommonUI;
		UITexture texture = common.FadeTexture;

		float waited = 0f;
		while (waited < wait)
		{
			yield return null;
			waited += Time.unscaledDeltaTime;
		}
		if (onStart != null)
		{
			onStart();
		}

		float from = texture.color.a;
		float elapsed = 0f;
		while (elapsed < time)
		{
			texture.color = new Color(color.r, color.g, color.b, Mathf.Lerp(from, alpha, elapsed / time));
			yield return null;
			elapsed += Time.unscaledDeltaTime;
		}
		texture.color = new Color(color.r, color.g, color.b, alpha);
		if (alpha > 0f)
		{
			if (isShowHint) common.SetLoading(true);
		}
		else
		{
			common.SetLoading(false);
		}

		m_IsFading = false;
		m_Fade = null;
		Action onComplete = m_OnCompleteRunning;
		m_OnCompleteRunning = null;
		if (onComplete != null)
		{
			onComplete();
		}
	}
}
