using UnityEngine;

/// <summary>
/// Shows the friendship (heart) of the share house character living at a location; OnUpdate
/// reads it again from the share house status.
/// </summary>
public class UI_ShareHouseLocationFriendPoint2 : MonoBehaviour
{
	[SerializeField]
	private UILabel m_HeartLabel;
	[SerializeField]
	private UILabel m_LevelLabel;
	[SerializeField]
	private UISprite m_Gauge;

	private int m_LocationId;

	public void Setup(int locationId)
	{
		m_LocationId = locationId;
	}

	public void OnUpdate()
	{
		ShareHouseStatusModel.Param status = Singleton<GlobalDataManager>.I.ShareHouseStatus;
		ShareHouseStatusModel.EventCharactorModel chara = status != null ? status.GetCharacterData(m_LocationId) : null;
		gameObject.SetActive(chara != null);
		if (chara == null)
		{
			return;
		}
		m_HeartLabel.text = string.Format("{0}/{1}", chara.heart, chara.heartMax);
		m_LevelLabel.text = string.Format("{0}/{1}", chara.heartLevel, chara.heartLevelMax);
		m_Gauge.fillAmount = chara.heartMax > 0 ? (float)chara.heart / chara.heartMax : 0f;
	}
}
