/// <summary>
/// A box on the stage that warps the party when touched. The event id tells where it leads; id
/// 100 leads on to the next area, which auto play heads for once no targets are left.
/// </summary>
public class TouchWarpBox : StageObject
{
	public int EventID;
}
