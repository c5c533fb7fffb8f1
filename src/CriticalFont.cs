using UnityEngine;

/// <summary>
/// "CRITICAL" pop-up over a hit: it pops in, rises a little and fades, then goes back to the pool.
/// </summary>
public class CriticalFont : CachedObject
{
	public const float ShowTime = 0.6f;
	public const float RiseHeight = 20f;

	[SerializeField]
	private UILabel m_Label;

	private float m_Timer;
	private Vector3 m_StartLocalPosition;

	public override void Init()
	{
		m_Timer = 0f;
		m_Label.alpha = 1f;
	}

	/// <summary>
	/// position is in the 2D UI world.
	/// </summary>
	public void Play(Vector3 position)
	{
		transform.position = position;
		transform.localScale = Vector3.one;
		m_StartLocalPosition = transform.localPosition;
		m_Timer = 0f;
		m_Label.text = "CRITICAL";
		m_Label.alpha = 1f;
	}

	private void Update()
	{
		m_Timer += Time.deltaTime;
		float rate = Mathf.Clamp01(m_Timer / ShowTime);
		transform.localPosition = m_StartLocalPosition + Vector3.up * RiseHeight * rate;
		m_Label.alpha = 1f - rate;
		if (rate >= 1f)
		{
			Release();
		}
	}
}
