using UnityEngine;

/// <summary>
/// Limit break button of the soul board: one rainbow mark per limit break done, locks on the marks
/// past the card's maximum. A tap opens or closes the limit break detail.
/// </summary>
public class UI_UnitEnhanceTreeMenuLimitBreakButton : MonoBehaviour
{
	[SerializeField]
	private UISprite[] m_SpriteMarks = new UISprite[0];
	[SerializeField]
	private UI_UnitEnhanceTreeMenu m_Menu;

	public void SetupRainbow(int index)
	{
		if (index >= 0 && index < m_SpriteMarks.Length)
		{
			m_SpriteMarks[index].spriteName = "icn_exceed_rainbow";
		}
	}

	/// <summary>
	/// Marks from exceedMaxCnt on are locked; the rest that are not rainbow are empty.
	/// </summary>
	public void SetupLock(int exceedMaxCnt)
	{
		for (int i = 0; i < m_SpriteMarks.Length; i++)
		{
			if (i >= exceedMaxCnt)
			{
				m_SpriteMarks[i].spriteName = "icn_exceed_lock";
			}
			else if (m_SpriteMarks[i].spriteName != "icn_exceed_rainbow")
			{
				m_SpriteMarks[i].spriteName = "icn_exceed_empty";
			}
		}
	}

	void OnClick()
	{
		UI_UnitEnhanceTreeMenu menu = m_Menu != null ? m_Menu : GetComponentInParent<UI_UnitEnhanceTreeMenu>();
		if (menu != null)
		{
			menu.ToggleDispLimitBreakDetail();
		}
	}
}
