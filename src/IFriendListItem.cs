using UnityEngine;

/// <summary>
/// A row of a helper or friend list, as the lists that hold mixed rows see it.
/// </summary>
public interface IFriendListItem
{
	GameObject GetGameObject();

	/// <summary>Switches the row between its info pages (unit and player).</summary>
	void ChangePage();
}
