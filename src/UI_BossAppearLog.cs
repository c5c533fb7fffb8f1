using UnityEngine;

/// <summary>
/// Line announcing a boss, shown over the boss appearance camera. It slides in after a delay,
/// stays, fades and destroys itself.
/// </summary>
public class UI_BossAppearLog : MonoBehaviour
{
	public const float AppearTime = 0.3f;
	public const float ShowTime = 2.5f;
	public const float DisappearTime = 0.5f;
	public const float SlideWidth = 300f;

	// The panel the line is drawn in (the UI camera's).
	public UIPanel parentPanel;

	[SerializeField]
	private UILabel m_Label;

	private float m_Timer;
	private float m_Delay;
	private float m_Direction;
	private Vector3 m_BasePosition;
	private bool m_IsStarted;

	/// <summary>
	/// Starts after delay seconds at height y; lines alternate the side they come from.
	/// </summary>
	public void Appear(string text, float delay, float y, bool isFromLeft)
	{
		m_Label.text = text;
		m_Label.alpha = 0f;
		m_Delay = delay;
		m_Direction = isFromLeft ? -1f : 1f;
		m_BasePosition = new Vector3(0f, y, 0f);
		m_Label.transform.localPosition = m_BasePosition + Vector3.right * SlideWidth * m_Direction;
		m_Timer = 0f;
		m_IsStarted = true;
	}

	private void Update()
	{
		if (!m_IsStarted)
		{
			return;
		}
		m_Timer += Time.deltaTime;
		float t = m_Timer - m_Delay;
		if (t < 0f)
		{
			return;
		}
		if (t < AppearTime)
		{
			float rate = t / AppearTime;
			m_Label.alpha = rate;
			m_Label.transform.localPosition = m_BasePosition + Vector3.right * SlideWidth * m_Direction * (1f - rate);
		}
		else if (t < AppearTime + ShowTime)
		{
			m_Label.alpha = 1f;
			m_Label.transform.localPosition = m_BasePosition;
		}
		else if (t < AppearTime + ShowTime + DisappearTime)
		{
			m_Label.alpha = 1f - (t - AppearTime - ShowTime) / DisappearTime;
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
