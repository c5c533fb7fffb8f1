using UnityEngine;

/// <summary>
/// The notice over the title for an account that may not play: it covers the screen, and its only
/// button ends the app, so a banned player cannot go on into the game.
/// </summary>
public class UI_BAN : MonoBehaviour
{
	void OnButton(GameObject buttonObj)
	{
		Native.applicationQuit();
	}
}
