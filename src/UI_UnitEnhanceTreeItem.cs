using UnityEngine;

/// <summary>
/// One skill of a soul board (or of a board set on the unit): its frame shows whether it is
/// learned, learnable or still locked, and a line joins it to the skill before it on its branch.
/// A tap opens its detail on the board's menu.
/// </summary>
public class UI_UnitEnhanceTreeItem : MonoBehaviour
{
	[SerializeField]
	private UISprite m_SpriteFrame;
	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private GameObject m_ObjPreview;

	public SkillTreeListModel.Skill m_Skill;
	public UI_UnitEnhanceTreeItem m_PrevItem;
	/// <summary>Board slot of a board skill, -1 for a soul board skill.</summary>
	public int m_ExboardSlot = -1;

	private UI_UnitEnhanceTreeMenu.MenuType m_MenuType = UI_UnitEnhanceTreeMenu.MenuType.Unknown;
	private UI_UnitEnhanceTreeMenu m_Menu;

	public void Setup(SkillTreeListModel.Skill skill, UI_UnitEnhanceTreeMenu.MenuType menuType, int exboardSlot)
	{
		m_Skill = skill;
		m_MenuType = menuType;
		m_ExboardSlot = exboardSlot;
		gameObject.name = "SkillItem" + skill.no;
		UpdateView();
	}

	public void SetMenu(UI_UnitEnhanceTreeMenu menu)
	{
		m_Menu = menu;
	}

	/// <summary>The menu page that shows what this skill gives.</summary>
	public UI_UnitEnhanceTreeMenu.MenuType GetMenuType()
	{
		return m_MenuType;
	}

	public bool IsLearned { get { return m_Skill.learnStatus == 2; } }
	public bool IsLearnable { get { return m_Skill.learnStatus == 1; } }

	public void UpdateView()
	{
		if (m_LabelName != null)
		{
			m_LabelName.text = m_Skill.name;
		}
		if (m_SpriteFrame != null)
		{
			switch (m_Skill.learnStatus)
			{
			case 2: m_SpriteFrame.spriteName = "frm_soul_learned"; break;
			case 1: m_SpriteFrame.spriteName = "frm_soul_learnable"; break;
			default: m_SpriteFrame.spriteName = "frm_soul_lock"; break;
			}
		}
	}

	public void SetPreview(bool isPreview)
	{
		if (m_ObjPreview != null)
		{
			m_ObjPreview.SetActive(isPreview);
		}
	}

	void OnClick()
	{
		if (m_Menu == null)
		{
			return;
		}
		if (m_ExboardSlot >= 0)
		{
			m_Menu.OpenExBoardDetail(this);
		}
		else
		{
			m_Menu.OpenDetail(this);
		}
	}
}
