using UnityEngine;

/// <summary>
/// The town's camera: glides over posLerpTime seconds to look at the selected building and back.
/// </summary>
public class TownCamera : MonoBehaviour
{
	public float posLerpTime = 0.5f;

	[SerializeField]
	private Vector3 m_Offset = new Vector3(0f, -400f, -600f);

	private Vector3 m_From;
	private Vector3 m_To;
	private float m_Time = -1f;
	private Vector3 m_Home;

	private void Awake()
	{
		m_Home = transform.position;
	}

	public void LookAt(Transform target)
	{
		Glide(target.position + m_Offset);
	}

	public void ReturnHome()
	{
		Glide(m_Home);
	}

	private void Glide(Vector3 to)
	{
		m_From = transform.position;
		m_To = to;
		m_Time = 0f;
	}

	private void Update()
	{
		if (m_Time < 0f)
		{
			return;
		}
		m_Time += Time.deltaTime;
		float t = posLerpTime > 0f ? Mathf.Clamp01(m_Time / posLerpTime) : 1f;
		transform.position = Vector3.Lerp(m_From, m_To, t);
		if (t >= 1f)
		{
			m_Time = -1f;
		}
	}
}
