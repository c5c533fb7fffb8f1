using UnityEngine;

/// <summary>
/// One row of a reward list: the reward's message and a present icon built from its IconInfo.
/// </summary>
public class UI_ResultAreaScoreAchieveRewardListItem : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelMessage;
	[SerializeField]
	private Transform m_IconRoot;

	private UI_PresentIcon m_PresentIcon;

	public void SetItem(UI_ResultRewardDialog.ListItemData data)
	{
		m_LabelMessage.text = data.message;

		if (m_PresentIcon == null)
		{
			var iconObject = Instantiate(Resources.Load("UI/Prefabs/UI_PresentIcon")) as GameObject;
			iconObject.transform.parent = m_IconRoot;
			iconObject.transform.localPosition = Vector3.zero;
			iconObject.transform.localScale = Vector3.one;
			m_PresentIcon = iconObject.GetComponent<UI_PresentIcon>();
		}
		m_PresentIcon.SetPresent(data.iconInfo);
	}
}
