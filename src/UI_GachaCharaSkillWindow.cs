using UnityEngine;

/// <summary>
/// Skills of a featured gacha character: its two action skills and its leader skill.
/// </summary>
public class UI_GachaCharaSkillWindow : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelActionSkill1;
	[SerializeField]
	private UILabel m_LabelActionSkill2;
	[SerializeField]
	private UILabel m_LabelLeaderSkill;

	public void Setup(GachaMaster.CardAd card)
	{
		gameObject.SetActive(true);
		m_LabelActionSkill1.text = card.as1Name;
		m_LabelActionSkill2.text = card.as2Name;
		m_LabelLeaderSkill.text = card.lsName;
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
