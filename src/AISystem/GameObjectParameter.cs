using UnityEngine;

namespace AISystem
{
	/// <summary>
	/// A named value of an AI controller that its conditions read and the game writes.
	/// </summary>
	public abstract class Parameter
	{
		public string name;
	}

	/// <summary>
	/// An AI parameter holding an object, such as the parent monster of a partial monster.
	/// </summary>
	[System.Serializable]
	public class GameObjectParameter : Parameter
	{
		public GameObject Value;
	}
}
