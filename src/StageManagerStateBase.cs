/// <summary>A state of the stage manager; a plain one only reports its id and stays.</summary>
public class StageManagerStateBase : StateBase<StageManager>
{
	private readonly int id = -1;

	public StageManagerStateBase(StageManager sm) : base(sm)
	{
	}

	public StageManagerStateBase(StageManager sm, StageManager.State state) : base(sm)
	{
		id = (int)state;
	}

	public override int GetID()
	{
		return id;
	}
}
