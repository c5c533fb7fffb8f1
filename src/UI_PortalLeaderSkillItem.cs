using UnityEngine;

/// <summary>
/// The room owner's leader skill in the room's header: its name and description.
/// </summary>
public class UI_PortalLeaderSkillItem : MonoBehaviour
{
	// 韓国版の名前欄の幅(4人部屋 / 2人部屋)
	private const int NameWidthCoop4Kr = 300;
	private const int NameWidthCoop2Kr = 220;

	[SerializeField] private UILabel m_SkillName;
	[SerializeField] private UILabel m_SkillDescription;

	public void Setup(UnitModel.Param leaderUnit)
	{
		m_SkillName.text = leaderUnit.Card.LeaderSkillName;
		m_SkillDescription.text = leaderUnit.Card.LeaderSkillDescription;
	}

	/// <summary>
	/// The name panel is narrower in the two-player room's header.
	/// </summary>
	public void AdjustLeaderSkillNamePanelKr(bool isCoop4)
	{
		m_SkillName.width = isCoop4 ? NameWidthCoop4Kr : NameWidthCoop2Kr;
	}
}
