/// <summary>
/// A character carrying an object; ends by putting it down or by dropping it when hit.
/// </summary>
public class CharacterStatusCarrying : CharacterStatus
{
	public enum EndMotionMode
	{
		Put = 0,	// 置く
		Drop,		// 被弾で落とす
	}
}
