/// <summary>
/// Holds the current state of an object and runs it.
/// </summary>
public interface IStateContext
{
	IState CurrentState { get; }
	void SetState(IState state, bool force);
	void Update();
	void OnDestroy();
}
