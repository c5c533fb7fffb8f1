using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A short talk over the screen: pages of one speaker's lines, each tap turns a page, the last tap
/// closes it.
/// </summary>
public class UI_SimpleTalk : MonoBehaviour
{
	public class OpenInfo
	{
		public List<PageInfo> m_PageInfos = new List<PageInfo>();
		/// <summary>
		/// Colour of the screen behind the talk.
		/// </summary>
		public Color m_ColorBG = new Color(0f, 0f, 0f, 0.5f);
	}

	public class PageInfo
	{
		public string m_Body = string.Empty;
		/// <summary>
		/// Card id of the speaker, 0 for none.
		/// </summary>
		public int m_CharacterId;

		public void SetCharacter(int cardId)
		{
			m_CharacterId = cardId;
		}

		/// <summary>
		/// A guide character of the game: its card id is the speaker.
		/// </summary>
		public void SetCharacter(CardModel.Param.NPCIndex npc)
		{
			m_CharacterId = NpcCardId(npc);
		}
	}

	/// <summary>
	/// Card ids of the guide characters.
	/// </summary>
	public static int NpcCardId(CardModel.Param.NPCIndex npc)
	{
		switch (npc)
		{
		case CardModel.Param.NPCIndex.Airis:
			return 20600000;
		case CardModel.Param.NPCIndex.Baron:
			return 10400020;
		}
		return 0;
	}

	[SerializeField]
	private UILabel m_BodyLabel;
	[SerializeField]
	private UISprite m_FaceSprite;
	[SerializeField]
	private UISprite m_BG;

	private OpenInfo m_Info;
	private int m_Page;
	private Action m_OnClose;

	public int Page
	{
		get { return m_Page; }
	}

	public void Open(OpenInfo info, Action onClose)
	{
		m_Info = info;
		m_OnClose = onClose;
		m_Page = 0;
		m_BG.color = info.m_ColorBG;
		gameObject.SetActive(true);
		ShowPage();
	}

	private void ShowPage()
	{
		PageInfo page = m_Info.m_PageInfos[m_Page];
		m_BodyLabel.text = page.m_Body;
		m_FaceSprite.gameObject.SetActive(page.m_CharacterId != 0);
		m_FaceSprite.spriteName = "face_" + page.m_CharacterId;
	}

	private void OnClick()
	{
		if (m_Info == null)
		{
			return;
		}
		m_Page++;
		if (m_Page < m_Info.m_PageInfos.Count)
		{
			ShowPage();
			return;
		}
		m_Info = null;
		Action onClose = m_OnClose;
		m_OnClose = null;
		Util.SafeInvoke(onClose);
	}
}
