using UnityEngine;

/// <summary>
/// A field that revives fallen characters standing in it. Param counts how often the own
/// character may still be revived in a quest.
/// </summary>
public class CharacterRevivalField : MonoBehaviour
{
	public class Param
	{
		// Revivals allowed in total, the rays bonus included.
		public int limitCount;
		// Revivals allowed without the rays bonus, less one.
		public int defaultLimitCount;
		// Revivals used up through the rays bonus.
		public int raysCount;
	}
}
