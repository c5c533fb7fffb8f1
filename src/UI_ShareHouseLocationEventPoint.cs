using UnityEngine;

/// <summary>
/// Shows a share house location's rank and the event money the player holds, over its quest list.
/// </summary>
public class UI_ShareHouseLocationEventPoint : MonoBehaviour
{
	[SerializeField]
	private UILabel m_RankLabel;
	[SerializeField]
	private UILabel m_MoneyLabel;

	public void Setup(LocationModel.Param.SharehouseRankInfo rank, int eventMoney)
	{
		m_RankLabel.text = rank.rank.ToString();
		m_MoneyLabel.text = string.Format("{0:#,0}", eventMoney);
	}
}
