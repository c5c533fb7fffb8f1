using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the events that views send up to their controllers.
/// </summary>
public abstract class ViewEventBase
{
}

/// <summary>
/// Links views and their controllers: model events go down to every registered view, view events go up
/// to the controllers' handler with the filter that says which controllers they are for.
/// </summary>
public class ViewManager : MonoBehaviour
{
	private readonly List<IView> m_Views = new List<IView>();

	/// <summary>Receives every view event with its filter.</summary>
	public System.Action<ViewEventBase, ControllerFilter> m_OnViewEvent;

	public void SetupView(IView view)
	{
		if (!m_Views.Contains(view))
		{
			m_Views.Add(view);
		}
		view.SetViewManager(this);
	}

	public void Unregister(IView view)
	{
		m_Views.Remove(view);
	}

	public void SendModelEvent(ModelEventBase ev)
	{
		// A view may unregister itself while handling the event.
		foreach (IView view in m_Views.ToArray())
		{
			view.RecvModelEvent(ev);
		}
	}

	public void SendViewEvent(ViewEventBase ev, ControllerFilter filter)
	{
		if (m_OnViewEvent != null)
		{
			m_OnViewEvent(ev, filter);
		}
	}
}
