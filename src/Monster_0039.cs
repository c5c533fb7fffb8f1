using UnityEngine;

/// <summary>
/// Small monster 0039. Its mafia variant (set on its prefab) breaks and revives with its own
/// motions (CharacterStateBreakAndResurrection).
/// </summary>
public class Monster_0039 : LowMonster
{
	[SerializeField] bool isMafiaAI;

	public bool IsMafiaAI
	{
		get { return isMafiaAI; }
	}
}
