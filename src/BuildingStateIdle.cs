/// <summary>
/// A finished building standing in the town.
/// </summary>
public class BuildingStateIdle : StateBase<Building>
{
	public BuildingStateIdle(Building owner) : base(owner)
	{
	}
}
