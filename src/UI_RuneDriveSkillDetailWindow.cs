using System;
using UnityEngine;

/// <summary>
/// Window with the detail of a card's rune drive skill; a tap closes it.
/// </summary>
public class UI_RuneDriveSkillDetailWindow : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private UILabel m_LabelDescription;
	[SerializeField]
	private UITexture m_TextureChara;

	private Action m_OnClose;

	public void Open(UI_RuneDriveSkillDetail detail, CardModel.Param card, Action onClose)
	{
		m_OnClose = onClose;
		m_LabelName.text = detail.m_SkillName;
		m_LabelDescription.text = detail.m_Description;
		m_TextureChara.mainTexture = Singleton<ResourceManager>.I.Load(card.GetImagePath(CardModel.Param.ImageKind.Icon)) as Texture2D;
	}

	void OnButton(GameObject buttonObj)
	{
		Action onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose();
		}
	}
}
