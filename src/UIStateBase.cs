using UnityEngine;

/// <summary>
/// 참조타입 상태기계를 이용해, UIBehaviour를 구현하고자 할 때 아래 추상클래스를 상속받아서 상태를 구현.
/// </summary>
public abstract class UIStateBase<T> : IState where T : MonoBehaviour
{
	public T owner
	{ 
		get; 
		set; 
	}

    protected UIStateBase()
    { 
    }

    /// <summary>
    /// Minus one is the default ID for states that do not override it.
    /// </summary>
    public virtual int GetID() 
	{ 
		return -1;
	}

    public virtual void Start()
	{
	}

	public virtual IState Update()
	{
		// By default a state returns itself, which the context treats as no transition.
		return this;
	}

	public virtual void FixedUpdate()
	{ 
	}

	public virtual void OnEnter( IState prevState )
	{ 
	}

	public virtual void OnExit( IState nextState )
	{
	}

    public virtual void OnDrawGizmos()
    { 
    }
}
