using UnityEngine;

/// <summary>
/// A state of the owner T. By default it has the id -1, does nothing and stays current.
/// </summary>
public abstract class StateBase<T> : IState where T : MonoBehaviour
{
	public T owner { get; private set; }

	protected StateBase(T owner)
	{
		this.owner = owner;
	}

	public virtual int GetID()
	{
		return -1;
	}

	public virtual void Start()
	{
	}

	public virtual IState Update()
	{
		return this;
	}

	public virtual void OnEnter(IState prevState)
	{
	}

	public virtual void OnExit(IState nextState)
	{
	}
}
