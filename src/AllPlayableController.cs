using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All-playable mode: every hand unit has its own place on the field. A character that is
/// changed out stays where it was left, and a character changed in appears at its own place
/// instead of beside the character it replaces.
/// </summary>
public class AllPlayableController : MonoBehaviour
{
	// Hand units stand side by side around the appear point.
	public static readonly Vector3[] AppearOffsets = new Vector3[]
	{
		new Vector3(0f, 0f, 0f),
		new Vector3(1.5f, 0f, 0f),
		new Vector3(-1.5f, 0f, 0f),
		new Vector3(0f, 0f, -1.5f)
	};

	private readonly Dictionary<Player, Vector3> m_Positions = new Dictionary<Player, Vector3>();
	private readonly Dictionary<Player, Quaternion> m_Rotations = new Dictionary<Player, Quaternion>();

	public void SetupPlayers(List<UnitModel.Param> handUnits, Player[] players, Transform appearTransform)
	{
		ClearPlayers();
		int count = Mathf.Min(Mathf.Min(handUnits.Count, players.Length), AppearOffsets.Length);
		for (int i = 0; i < count; i++)
		{
			Player player = players[i];
			if (player == null)
			{
				continue;
			}
			m_Positions[player] = appearTransform.position + appearTransform.rotation * AppearOffsets[i];
			m_Rotations[player] = appearTransform.rotation;
		}
	}

	/// <summary>
	/// Puts the character coming in at its own place.
	/// </summary>
	public void StartAppearPlayer(Player nextPlayer)
	{
		Vector3 position;
		if (m_Positions.TryGetValue(nextPlayer, out position))
		{
			nextPlayer.myTransform.position = position;
			nextPlayer.myTransform.rotation = m_Rotations[nextPlayer];
		}
	}

	/// <summary>
	/// The operated character is changed for nextPlayer; it is remembered where it was left.
	/// </summary>
	public void CharacterChange(Player nextPlayer, Player currentPlayer)
	{
		if (currentPlayer == null)
		{
			return;
		}
		m_Positions[currentPlayer] = currentPlayer.myTransform.position;
		m_Rotations[currentPlayer] = currentPlayer.myTransform.rotation;
	}

	public void ClearPlayers()
	{
		m_Positions.Clear();
		m_Rotations.Clear();
	}
}
