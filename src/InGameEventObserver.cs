using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-game event hub. Observers of a quest kind (tower relay, tournament ...) register here;
/// events sent with NotifyEvent reach every registered observer through its OnInGameEvent method,
/// the handlers added for the event's type, and the quest's listeners for the events they know.
/// </summary>
public class InGameEventObserver : Singleton<InGameEventObserver>
{
	public const string PrefabPath = "InGame/EventObserver/InGameEventObserver";

	/// <summary>The method an observer defines to hear every event, taking the event object.</summary>
	public const string EVENT_METHOD_NAME = "OnInGameEvent";

	private readonly List<MonoBehaviour> m_Observers = new List<MonoBehaviour>();
	private readonly Dictionary<Type, List<Delegate>> m_Handlers = new Dictionary<Type, List<Delegate>>();

	public int ObserverCount
	{
		get
		{
			m_Observers.RemoveAll(o => o == null);
			return m_Observers.Count;
		}
	}

	public void Register(MonoBehaviour observer)
	{
		if (observer == null || m_Observers.Contains(observer))
		{
			return;
		}
		m_Observers.Add(observer);
	}

	public void Unregister(MonoBehaviour observer)
	{
		m_Observers.Remove(observer);
	}

	public bool IsRegistered(MonoBehaviour observer)
	{
		return observer != null && m_Observers.Contains(observer);
	}

	/// <summary>Calls handler for every event of type T sent from now on.</summary>
	public void AddHandler<T>(Action<T> handler)
	{
		if (handler == null)
		{
			return;
		}
		List<Delegate> list;
		if (!m_Handlers.TryGetValue(typeof(T), out list))
		{
			list = new List<Delegate>();
			m_Handlers.Add(typeof(T), list);
		}
		list.Add(handler);
	}

	public void RemoveHandler<T>(Action<T> handler)
	{
		List<Delegate> list;
		if (m_Handlers.TryGetValue(typeof(T), out list))
		{
			list.Remove(handler);
		}
	}

	/// <summary>Sends an event to the handlers of its type, the observers and the quest's listeners.</summary>
	public void NotifyEvent(object ev)
	{
		if (ev == null)
		{
			return;
		}
		List<Delegate> list;
		if (m_Handlers.TryGetValue(ev.GetType(), out list))
		{
			foreach (Delegate handler in list.ToArray())
			{
				handler.DynamicInvoke(ev);
			}
		}

		m_Observers.RemoveAll(o => o == null);
		foreach (MonoBehaviour observer in m_Observers.ToArray())
		{
			observer.SendMessage(EVENT_METHOD_NAME, ev, SendMessageOptions.DontRequireReceiver);
		}

		InGameEventChangeHandednessType handedness = ev as InGameEventChangeHandednessType;
		if (handedness != null)
		{
			foreach (QuestTypeEventListener listener in FindObjectsOfType<QuestTypeEventListener>())
			{
				listener.OnHandnessTypeChanged(handedness);
			}
		}
	}
}
