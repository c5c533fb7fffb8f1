using UnityEngine;

/// <summary>
/// A rune drive skill as shown on a card: the name and text its detail window shows.
/// </summary>
public class UI_RuneDriveSkillDetail : MonoBehaviour
{
	public string m_SkillName = string.Empty;
	public string m_Description = string.Empty;
}
