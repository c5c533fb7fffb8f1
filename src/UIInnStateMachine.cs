/// <summary>
/// Abstract state with overridable enter, update and exit hooks. The generic context holds one
/// current state, and assigning it runs the old state's OnExit before the new state's OnEnter.
/// </summary>
public abstract class UIInnState
{
    protected UIInnState()
    {

    }

    public virtual void OnEnter()
    {
    }

    public virtual void Update()
    {

    }

    public virtual void OnExit()
    {

    }
}

public class UIInnStateContext<T> where T : UIInnState, new()
{
    private T state;

    public UIInnStateContext()
	
    {
        
    }

    public T State
    {
        get
        {
            return this.state;
        }
        set
        {
            if (this.state != null)
            {
                this.state.OnExit();
            }
            // Null leaves the context empty after exiting the old state, and reassigning the same
            // instance runs its OnExit and then OnEnter again.
            this.state = value;
            if (this.state != null)
            {
                this.state.OnEnter();
            }
        }
    }



}
