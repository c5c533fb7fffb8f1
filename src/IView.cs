/// <summary>
/// A view that a ViewManager drives: it is handed the manager and receives the model's events.
/// </summary>
public interface IView
{
	void SetViewManager(ViewManager viewManager);
	void RecvModelEvent(ModelEventBase evBase);
}
