using UnityEngine;

/// <summary>
/// A lightweight tween: after its delay it runs a value from 'from' to 'to' over its time, shaped by its
/// ease, hands each value to onUpdate every frame and calls onComplete at the end. LWTweenManager runs it.
/// </summary>
public class LWTween
{
	public delegate void OnUpdateDelegate(float value);
	public delegate void OnCompleteDelegate();

	/// <summary>An easing: the value between start and end at the time fraction t (0 to 1).</summary>
	public delegate float EaseFunction(float start, float end, float t);

	/// <summary>The easings.</summary>
	public static class EaseType
	{
		public static float linear(float start, float end, float t)
		{
			return start + (end - start) * t;
		}

		public static float easeInQuad(float start, float end, float t)
		{
			return start + (end - start) * t * t;
		}

		public static float easeOutQuad(float start, float end, float t)
		{
			return start - (end - start) * t * (t - 2f);
		}

		public static float easeInOutQuad(float start, float end, float t)
		{
			float f = t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			return start + (end - start) * f;
		}

		public static float easeInCirc(float start, float end, float t)
		{
			return start + (end - start) * (1f - Mathf.Sqrt(1f - t * t));
		}

		public static float easeInBack(float start, float end, float t)
		{
			const float s = 1.70158f;
			return start + (end - start) * t * t * ((s + 1f) * t - s);
		}

		public static float easeOutElastic(float start, float end, float t)
		{
			if (t <= 0f) return start;
			if (t >= 1f) return end;
			const float p = 0.3f;
			float f = Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - p / 4f) * (2f * Mathf.PI) / p) + 1f;
			return start + (end - start) * f;
		}
	}

	/// <summary>The easing a tween runs with.</summary>
	public class Ease
	{
		private readonly EaseFunction m_Function;

		public Ease(EaseFunction function)
		{
			m_Function = function;
		}

		/// <summary>The value fraction at the time fraction t.</summary>
		public float Evaluate(float t)
		{
			return m_Function(0f, 1f, t);
		}
	}

	private readonly float m_From;
	private readonly float m_To;
	private readonly float m_Time;
	private float m_Delay;
	private readonly Ease m_Ease;
	private readonly OnUpdateDelegate m_OnUpdate;
	private readonly OnCompleteDelegate m_OnComplete;
	private float m_Elapsed;

	public LWTween(float from, float to, float time, float delay, Ease ease, OnUpdateDelegate onUpdate, OnCompleteDelegate onComplete)
	{
		m_From = from;
		m_To = to;
		m_Time = time;
		m_Delay = delay;
		m_Ease = ease;
		m_OnUpdate = onUpdate;
		m_OnComplete = onComplete;
	}

	/// <summary>Advances by deltaTime; true once it has ended (onComplete has run).</summary>
	public bool Step(float deltaTime)
	{
		if (m_Delay > 0f)
		{
			m_Delay -= deltaTime;
			if (m_Delay > 0f) return false;
			deltaTime = -m_Delay;
		}
		m_Elapsed += deltaTime;
		float t = m_Time > 0f ? Mathf.Clamp01(m_Elapsed / m_Time) : 1f;
		float eased = m_Ease != null ? m_Ease.Evaluate(t) : t;
		if (m_OnUpdate != null)
		{
			m_OnUpdate(m_From + (m_To - m_From) * eased);
		}
		if (t < 1f) return false;
		if (m_OnComplete != null)
		{
			m_OnComplete();
		}
		return true;
	}

	/// <summary>An update that moves target from where it is now towards position as the value runs 0 to 1.</summary>
	public static OnUpdateDelegate MoveTo(Transform target, Vector3 position, bool isLocal)
	{
		Vector3 start = isLocal ? target.localPosition : target.position;
		return (float value) =>
		{
			if (target == null) return;
			Vector3 p = Vector3.LerpUnclamped(start, position, value);
			if (isLocal) target.localPosition = p;
			else target.position = p;
		};
	}

	/// <summary>An update that scales target from its scale now towards scale as the value runs 0 to 1.</summary>
	public static OnUpdateDelegate ScaleTo(Transform target, Vector3 scale)
	{
		Vector3 start = target.localScale;
		return (float value) =>
		{
			if (target == null) return;
			target.localScale = Vector3.LerpUnclamped(start, scale, value);
		};
	}
}
