using UnityEngine;

/// <summary>
/// Camera of the monster book's 3D view: it stays at its distance from the shown monster and keeps
/// looking at it. The photo mode turns the camera off while the device camera is shown.
/// </summary>
public class MonsterBookCamera : MonoBehaviour
{
	[SerializeField]
	private Transform m_Target;
	[SerializeField]
	private float m_Distance = 10f;
	[SerializeField]
	private float m_Height = 1f;

	public Transform Target
	{
		get { return m_Target; }
		set { m_Target = value; }
	}

	void LateUpdate()
	{
		if (m_Target == null)
		{
			return;
		}
		Vector3 lookAt = m_Target.position + Vector3.up * m_Height;
		transform.position = lookAt - m_Target.forward * -m_Distance;
		transform.LookAt(lookAt);
	}
}
