using UnityEngine;

/// <summary>
/// How many of a gacha's tickets the player holds.
/// </summary>
public class UI_GachaItemPossession : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private UILabel m_LabelNum;

	public int HeldNum { get; private set; }

	/// <summary>
	/// Counts every item id the ticket accepts.
	/// </summary>
	public void Setup(GachaCostItem costItem)
	{
		int heldCount = 0;
		foreach (int iId in costItem.iIds)
		{
			var item = Singleton<GlobalDataManager>.I.m_Player.stockItems.Find(i => i.iId == iId);
			if (item != null)
			{
				heldCount += item.num;
			}
		}
		HeldNum = heldCount;
		m_LabelName.text = costItem.name;
		m_LabelNum.text = heldCount.ToString("#,0");
	}
}
