/*
 * Relays this object's trigger enter and exit events, with the same message names and collider, to
 * m_Target, and does nothing when no target is set.
 */
using UnityEngine;

public class UICollisionDetector : MonoBehaviour 
{
	[SerializeField]
	GameObject m_Target;

	void OnTriggerEnter(Collider col)
	{
		if (null != m_Target) {
			m_Target.SendMessage("OnTriggerEnter", col, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnTriggerExit(Collider col)
	{
		if (null != m_Target) {
			m_Target.SendMessage("OnTriggerExit", col, SendMessageOptions.DontRequireReceiver);
		}
	}
	
}
