/// <summary>
/// One state of a state machine: the context calls OnEnter and Start when it becomes current, Update every
/// tick (the state returns the next state, or itself to stay), and OnExit when it is replaced.
/// </summary>
public interface IState
{
	int GetID();
	void Start();
	IState Update();
	void OnEnter(IState prevState);
	void OnExit(IState nextState);
}
