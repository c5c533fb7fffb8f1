/*
 * Stretches a texture into a line from a begin point to an end point. It moves the texture to the
 * begin point, sets its height to the distance and rotates it toward the end point. This runs once
 * at Start or every frame, depending on m_RunOnlyOnce.
 */
using UnityEngine;

public class UISimpleLine : MonoBehaviour
{
	public bool m_RunOnlyOnce;
	
	public UITexture m_UITexture;

	public Transform m_PointBegin;
	public Transform m_PointEnd;

	void Start()
	{
		if (m_RunOnlyOnce)
		{
			Constrain();
		}
	}

	void Update()
	{
		if (!m_RunOnlyOnce)
		{
			Constrain();
		}
	}

	void Constrain()
	{
		if (null == m_UITexture)
		{
			m_UITexture = GetComponent<UITexture>();
		}

		if (null == m_UITexture)
			return;

		if (null == m_PointBegin)
		{
			m_PointBegin = this.transform;
		}

		// The begin point falls back to this transform, so only a missing end point hides the
		// texture.
		bool valid = null != m_PointBegin && null != m_PointEnd;
		m_UITexture.enabled = valid;
		if (!valid)
			return;

		m_UITexture.pivot = UIWidget.Pivot.Top;

		// 위치 세팅
		this.transform.position = m_PointBegin.position;		

		// 회전 설정
		Vector3 direction = m_PointEnd.position - this.transform.position;

		// Divides by lossyScale.z to turn the world-space distance into widget height units.
		m_UITexture.height = (int)(direction.magnitude / this.transform.lossyScale.z);

		// The factor converts radians to degrees. With the Top pivot, the widget's body lies along
		// local -y, and adding 90 degrees turns that toward the end point.
		float angle = (Mathf.Atan2(direction.y, direction.x) * 57.29578f);
		float angle2 = angle + 90f;

		transform.rotation = Quaternion.AngleAxis(angle2, Vector3.forward);
	}
}
