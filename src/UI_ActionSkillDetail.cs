using System;
using UnityEngine;

/// <summary>
/// Detail of an action skill: name, SP cost and description; a tap closes it.
/// </summary>
public class UI_ActionSkillDetail : MonoBehaviour
{
	/// <summary>
	/// The skill to show.
	/// </summary>
	public class Skill
	{
		public string name = string.Empty;
		public string description = string.Empty;
		public int sp;
		public string iconName = string.Empty;
	}

	[SerializeField]
	private UILabel m_LabelTitle;
	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private UILabel m_LabelSp;
	[SerializeField]
	private UILabel m_LabelDescription;
	[SerializeField]
	private UISprite m_SpriteIcon;

	private Action m_OnClose;

	/// <summary>
	/// title replaces the window's default title when given.
	/// </summary>
	public void Open(Skill skill, Action onClose, string title)
	{
		m_OnClose = onClose;
		if (!string.IsNullOrEmpty(title))
		{
			m_LabelTitle.text = title;
		}
		m_LabelName.text = skill.name;
		m_LabelSp.text = skill.sp.ToString();
		m_LabelDescription.text = skill.description;
		m_SpriteIcon.spriteName = skill.iconName;
	}

	void OnButton(GameObject buttonObj)
	{
		Close();
	}

	void OnClick()
	{
		Close();
	}

	public void Close()
	{
		Action onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose();
		}
	}
}
