using System.Collections;
using UnityEngine;

/// <summary>
/// Camera of a town-type area map. A look event glides it to look at a point of the map and,
/// when the event ends, back to where it was.
/// </summary>
public class AreaTownTypeCamera : MonoBehaviour
{
	/// <summary>
	/// Distance kept from the looked-at point along the camera's view.
	/// </summary>
	[SerializeField]
	private float m_LookDistance = 600f;

	private Vector3 m_savedPosition;
	private bool m_isLookEvent;
	private Coroutine m_move;

	public bool IsLookEvent
	{
		get { return m_isLookEvent; }
	}

	public void StartLookEvent(Vector3 lookPos, float time)
	{
		if (!m_isLookEvent)
		{
			m_savedPosition = transform.position;
			m_isLookEvent = true;
		}
		GlideTo(lookPos - transform.forward * m_LookDistance, time);
	}

	public void EndLookEvent()
	{
		if (!m_isLookEvent)
		{
			return;
		}
		m_isLookEvent = false;
		GlideTo(m_savedPosition, 0.5f);
	}

	private void GlideTo(Vector3 target, float time)
	{
		if (m_move != null)
		{
			StopCoroutine(m_move);
		}
		m_move = StartCoroutine(Glide(transform.position, target, time));
	}

	private IEnumerator Glide(Vector3 from, Vector3 to, float time)
	{
		float t = 0f;
		while (t < time)
		{
			t += Time.deltaTime;
			transform.position = Vector3.Lerp(from, to, Mathf.Clamp01(t / time));
			yield return null;
		}
		transform.position = to;
		m_move = null;
	}
}
