using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the lightweight tweens every frame, in game time, and drops each one when it ends.
/// </summary>
public class LWTweenManager : Singleton<LWTweenManager>
{
	private readonly List<LWTween> m_Tweens = new List<LWTween>();

	public LWTween AddTween(float from, float to, float time, float delay, LWTween.Ease ease, LWTween.OnUpdateDelegate onUpdate, LWTween.OnCompleteDelegate onComplete = null)
	{
		var tween = new LWTween(from, to, time, delay, ease, onUpdate, onComplete);
		m_Tweens.Add(tween);
		return tween;
	}

	public void RemoveTween(LWTween tween)
	{
		m_Tweens.Remove(tween);
	}

	public void ClearTweens()
	{
		m_Tweens.Clear();
	}

	void Update()
	{
		float deltaTime = Time.deltaTime;
		// A tween's callbacks may add or remove tweens, so the frame runs over a copy.
		foreach (LWTween tween in m_Tweens.ToArray())
		{
			if (!m_Tweens.Contains(tween)) continue;
			if (tween.Step(deltaTime))
			{
				m_Tweens.Remove(tween);
			}
		}
	}
}
