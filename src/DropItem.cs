using UnityEngine;

/// <summary>
/// An item lying on the field. It pops out, waits a moment and then flies to the operated
/// character, who catches it: the item goes to the quest result through InGameManager.CatchItem.
/// </summary>
public class DropItem : MonoBehaviour
{
	public enum State
	{
		Appear,
		Idle,
		Catch,
		End
	}

	public const float AppearTime = 0.5f;
	public const float IdleTime = 0.5f;
	public const float FlySpeed = 12f;
	public const float CatchDistance = 0.5f;

	public Item m_Item;

	private State m_State = State.Appear;
	private float m_Timer;

	public State SetState
	{
		set
		{
			m_State = value;
			m_Timer = 0f;
		}
	}

	private void Update()
	{
		m_Timer += Time.deltaTime;
		switch (m_State)
		{
			case State.Appear:
				if (m_Timer >= AppearTime)
				{
					SetState = State.Idle;
				}
				break;

			case State.Idle:
				if (m_Timer >= IdleTime && GetCatcher() != null)
				{
					SetState = State.Catch;
				}
				break;

			case State.Catch:
				UpdateCatch();
				break;
		}
	}

	private Character GetCatcher()
	{
		if (!Singleton<CharacterManager>.IsValid())
		{
			return null;
		}
		Character chara = Singleton<CharacterManager>.I.myChara;
		if (chara == null || chara.IsDead())
		{
			return null;
		}
		return chara;
	}

	private void UpdateCatch()
	{
		Character catcher = GetCatcher();
		if (catcher == null)
		{
			// Nobody to fly to: wait again.
			SetState = State.Idle;
			return;
		}
		Vector3 target = catcher.transform.position;
		Vector3 diff = target - transform.position;
		float step = FlySpeed * Time.deltaTime;
		if (diff.magnitude <= Mathf.Max(step, CatchDistance))
		{
			Catch();
			return;
		}
		transform.position += diff.normalized * step;
	}

	private void Catch()
	{
		SetState = State.End;
		if (m_Item != null && Singleton<InGameManager>.IsValid())
		{
			Singleton<InGameManager>.I.CatchItem(m_Item);
		}
		if (Singleton<StageManager>.IsValid())
		{
			Singleton<StageManager>.I.dropItems.Remove(this);
		}
		Destroy(gameObject);
	}
}
