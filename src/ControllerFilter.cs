/// <summary>
/// Which controllers a view event is for.
/// </summary>
public enum ControllerFilter
{
	None = 0,
	All = -1,
}
