/*
 * Setup collects the numbers of the board items that are not learned and have a negative
 * m_ExboardSlot, then shows how many there are and how many of the parent's all-skill items the
 * player holds. OK sends them through the parent tree's learn request with the item flag set. On
 * success the matching tree items are marked learned locally and the tree is redrawn.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Confirmation of the all-skills item: it learns every skill of the unit's soul board that is not
/// learned yet, using up one item. OK sends the learn; either button closes the dialog.
/// </summary>
public class UI_UnitEnhanceDetailAllSkill : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private UILabel m_LabelSkillNum;
	[SerializeField]
	private UILabel m_LabelItemNum;

	private UI_UnitEnhanceTree m_Parent;
	private UnitModel.Param m_Unit;
	private List<int> m_SkillNos = new List<int>();

	public List<int> SkillNos { get { return m_SkillNos; } }

	public void Setup(UI_UnitEnhanceTree parent, UnitModel.Param unit, List<UI_UnitEnhanceTreeItem> items)
	{
		m_Parent = parent;
		m_Unit = unit;
		m_SkillNos.Clear();
		foreach (var item in items)
		{
			// Items whose m_ExboardSlot is 0 or more are left out.
			if (item.m_ExboardSlot < 0 && !item.IsLearned)
			{
				m_SkillNos.Add(item.m_Skill.no);
			}
		}
		// Shows zero when the player holds none of the item given by the parent's
		// m_allSkillOpenItemId.
		var held = Singleton<GlobalDataManager>.I.m_Player.stockItems.Find(i => i.iId == parent.m_allSkillOpenItemId);
		m_LabelName.text = unit.Name;
		m_LabelSkillNum.text = m_SkillNos.Count.ToString();
		m_LabelItemNum.text = (held != null ? held.num : 0).ToString();
	}

	void OnButton(GameObject buttonObj)
	{
		// OK with nothing to learn sends no request and just closes the dialog.
		if (buttonObj.name == "Button OK" && m_SkillNos.Count > 0)
		{
			var param = new SkillTreeLearnSkillsSendParam();
			param.nos = m_SkillNos.ToArray();
			param.ucId = m_Unit.ucId;
			// Pays with the item, not with crystals; the player's current crystal count is still
			// sent.
			param.useCrystalFlag = 0;
			param.nowCrystal = Singleton<GlobalDataManager>.I.m_Player.status.crystal;
			param.useAllSkillOpenItem = 1;
			m_Parent.RequestLearnSkills(param, learned =>
			{
				if (learned)
				{
					// Uses the same filter as Setup, so only the skills that were sent are marked
					// learned.
					m_Parent.m_UnitEnhanceTreeItems.FindAll(i => i.m_ExboardSlot < 0 && m_SkillNos.Contains(i.m_Skill.no)).ForEach(i => i.m_Skill.LearnStatus = SkillTreeListModel.Skill.LearnStatusIndex.Learned);
					m_Parent.UpdateViewAll();
				}
			});
		}
		// Runs for every button, and runs right after the request is sent, before its reply
		// arrives.
		Destroy(gameObject);
	}
}
