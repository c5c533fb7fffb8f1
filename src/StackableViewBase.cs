using System.Collections;
using UnityEngine;

/// <summary>
/// A view of a stack of screens: shown with a parameter when it comes on top, suspended while
/// another view is above it, resumed when that one goes, hidden when it leaves the stack.
/// </summary>
public abstract class StackableViewBase : MonoBehaviour, IView
{
	protected ViewManager m_Manager;

	public void SetViewManager(ViewManager viewManager)
	{
		m_Manager = viewManager;
	}

	public virtual void RecvModelEvent(ModelEventBase evBase)
	{
	}

	public abstract IEnumerator Show(System.Object param);
	public abstract IEnumerator Hide();
	public abstract IEnumerator Suspend();
	public abstract IEnumerator Resume();
}
