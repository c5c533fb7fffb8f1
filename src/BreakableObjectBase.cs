/// <summary>
/// A placed stage object that attacks can break (a crate, a rock wall); field attacks look for it
/// among the placed objects they cover.
/// </summary>
public class BreakableObjectBase : PlacementObject
{
}
