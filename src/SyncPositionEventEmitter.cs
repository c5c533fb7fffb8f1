using UnityEngine;

/// <summary>
/// Sends the position of the character it sits on to the co-op room every EmissionInterval
/// seconds, so that the puppets on the other members' screens do not drift away.
/// </summary>
public class SyncPositionEventEmitter : MonoBehaviour
{
	public float EmissionInterval = 3.0f;

	private float m_Timer;
	private Character m_Owner;

	private void Awake()
	{
		m_Owner = GetComponent<Character>();
	}

	private void Update()
	{
		if (m_Owner == null || !CoopManager.IsSynchronize)
		{
			return;
		}
		m_Timer += Time.deltaTime;
		if (m_Timer < EmissionInterval)
		{
			return;
		}
		m_Timer = 0f;
		Coop_Model_Position model = new Coop_Model_Position();
		model.position = m_Owner.transform.position;
		model.direction = m_Owner.transform.rotation.eulerAngles.y;
		model.dest_object_id = Singleton<StageManager>.I.GetStageObjectId(m_Owner);
		Singleton<CoopManager>.I.SendInGameEventPacketBroadcast<Coop_Model_Position>(model, true, null);
	}
}
