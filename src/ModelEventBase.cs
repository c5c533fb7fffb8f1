/// <summary>
/// An event from the model to the views; each kind names itself with a ModelEventId.
/// </summary>
public abstract class ModelEventBase
{
	public abstract ModelEventId GetEventId();
}
