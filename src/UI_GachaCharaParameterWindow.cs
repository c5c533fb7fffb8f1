/*
 * Fills six labels with a card's maximum stats and shows the window. Close only hides it, so Setup
 * can be called again.
 */
using UnityEngine;

/// <summary>
/// Maximum parameters of a featured gacha character.
/// </summary>
public class UI_GachaCharaParameterWindow : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelHp;
	[SerializeField]
	private UILabel m_LabelSp;
	[SerializeField]
	private UILabel m_LabelAtk;
	[SerializeField]
	private UILabel m_LabelDef;
	[SerializeField]
	private UILabel m_LabelHit;
	[SerializeField]
	private UILabel m_LabelAgi;

	public void Setup(GachaMaster.CardAd card)
	{
		gameObject.SetActive(true);
		// "#,0" groups thousands with the current culture's separator and drops decimals, so 12345
		// shows as 12,345 in an English culture.
		m_LabelHp.text = card.maxHp.ToString("#,0");
		m_LabelSp.text = card.maxSp.ToString("#,0");
		m_LabelAtk.text = card.maxAtk.ToString("#,0");
		m_LabelDef.text = card.maxDef.ToString("#,0");
		m_LabelHit.text = card.maxHit.ToString("#,0");
		m_LabelAgi.text = card.maxAgi.ToString("#,0");
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
