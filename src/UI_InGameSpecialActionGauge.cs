using UnityEngine;

/// <summary>
/// Gauge of a character's burst (special action) beside the own character's icon. When it is
/// full a max effect shows; while the burst runs the gauge is shown active as it drains.
/// </summary>
public class UI_InGameSpecialActionGauge : MonoBehaviour
{
	[SerializeField]
	private exSprite m_Gauge;
	[SerializeField]
	private exSprite m_GaugeActive;
	[SerializeField]
	private GameObject m_MaxEffectPrefab;

	private GameObject m_MaxEffect;
	private Vector3 m_DefaultGaugePosition;
	private bool m_HasDefaultPosition;

	/// <summary>
	/// isActive is true while the burst runs and the gauge drains. The active look waits until the
	/// max charge sound has ended.
	/// </summary>
	public void SetActiveGauge(bool isActive, bool isEndAccumulationMaxSE)
	{
		bool showActive = isActive && isEndAccumulationMaxSE;
		m_GaugeActive.gameObject.SetActive(showActive);
		m_Gauge.gameObject.SetActive(!showActive);
	}

	/// <summary>
	/// rate is 0..1. The max effect is made when the gauge is full and removed below full; it is
	/// only made once the max charge sound has ended and when no new render layer is being built.
	/// </summary>
	public void SetGaugeRate(float rate, bool isEndAccumulationMaxSE, bool isBuildNewLayer)
	{
		rate = Mathf.Clamp01(rate);
		m_Gauge.scale = new Vector2(rate, 1f);
		m_GaugeActive.scale = new Vector2(rate, 1f);
		if (rate >= 1f)
		{
			if (m_MaxEffect == null && isEndAccumulationMaxSE && isBuildNewLayer && m_MaxEffectPrefab != null)
			{
				m_MaxEffect = Instantiate(m_MaxEffectPrefab) as GameObject;
				m_MaxEffect.transform.parent = transform;
				m_MaxEffect.transform.localPosition = Vector3.zero;
				m_MaxEffect.transform.localScale = Vector3.one;
				m_MaxEffect.SetActive(true);
			}
		}
		else
		{
			DestroyEffect();
		}
	}

	public void DestroyEffect()
	{
		if (m_MaxEffect != null)
		{
			Destroy(m_MaxEffect);
			m_MaxEffect = null;
		}
	}

	/// <summary>
	/// Puts the gauge back where it started inside this object, after the object was moved or
	/// mirrored for the minimap side.
	/// </summary>
	public void ResetPosition()
	{
		if (!m_HasDefaultPosition)
		{
			m_DefaultGaugePosition = m_Gauge.transform.localPosition;
			m_HasDefaultPosition = true;
		}
		m_Gauge.transform.localPosition = m_DefaultGaugePosition;
		m_GaugeActive.transform.localPosition = m_DefaultGaugePosition;
	}
}
