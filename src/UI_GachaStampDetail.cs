/*
 * Fills a stamp card's labels and stamp sprites from the model given to Setup, which Model then
 * returns; Model is null until Setup runs.
 */
using UnityEngine;

/// <summary>
/// Stamp card of a gacha: stamps collected on the current sheet, the sheet page and the period.
/// </summary>
public class UI_GachaStampDetail : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelDescription;
	[SerializeField]
	private UILabel m_LabelTerm;
	[SerializeField]
	private UILabel m_LabelPage;
	[SerializeField]
	private UISprite[] m_SpriteStamps = new UISprite[0];

	private GachaStampModel m_Model;

	public void Setup(GachaStampModel model)
	{
		m_Model = model;
		m_LabelDescription.text = model.description;
		m_LabelTerm.text = model.startAt + " - " + model.endAt;
		m_LabelPage.text = string.Format("{0}/{1}", model.CurrentPage, model.MaxPage);
		int got = model.CurrentGetStampPerSheet;
		for (int i = 0; i < m_SpriteStamps.Length; i++)
		{
			if (m_SpriteStamps[i] != null)
			{
				// With countPerPage 5, got 2 and eight sprites, slots 0–1 show on, 2–4 show off,
				// and 5–7 are hidden.
				m_SpriteStamps[i].gameObject.SetActive(i < model.countPerPage);
				m_SpriteStamps[i].spriteName = i < got ? "icn_stamp_on" : "icn_stamp_off";
			}
		}
	}

	public GachaStampModel Model { get { return m_Model; } }
}
