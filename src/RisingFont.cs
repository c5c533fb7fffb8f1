using UnityEngine;

/// <summary>
/// A pooled pop-up label over a hit (critical, weak or resist): it pops in with its text, rises
/// RiseDistance over ShowSeconds while it fades, then goes back to the pool.
/// </summary>
public abstract class RisingFont : CachedObject
{
	[SerializeField]
	private UILabel m_Label;

	private float m_Timer;
	private Vector3 m_StartLocalPosition;

	/// <summary>
	/// Seconds the pop-up takes to rise and fade out.
	/// </summary>
	protected abstract float ShowSeconds { get; }

	/// <summary>
	/// How far the pop-up rises while it shows.
	/// </summary>
	protected abstract float RiseDistance { get; }

	public override void Init()
	{
		m_Timer = 0f;
		m_Label.alpha = 1f;
	}

	/// <summary>
	/// position is in the 2D UI world.
	/// </summary>
	protected void Play(Vector3 position, string text)
	{
		transform.position = position;
		transform.localScale = Vector3.one;
		m_StartLocalPosition = transform.localPosition;
		m_Timer = 0f;
		m_Label.text = text;
		m_Label.alpha = 1f;
	}

	private void Update()
	{
		m_Timer += Time.deltaTime;
		float rate = Mathf.Clamp01(m_Timer / ShowSeconds);
		transform.localPosition = m_StartLocalPosition + Vector3.up * RiseDistance * rate;
		m_Label.alpha = 1f - rate;
		if (rate >= 1f)
		{
			Release();
		}
	}
}
