using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Learn detail of the soul board: what learning the chosen skills (with the ones before them on
/// their branch) gives, and what it costs in soul, items and, in place of missing materials,
/// crystals. "Learn" needs every material; "learn with crystals" needs enough crystals. A missing
/// cost shows a dialog instead of reporting the choice.
/// </summary>
public class UI_UnitEnhanceDetail : MonoBehaviour
{
	public enum ResultType
	{
		Normal,
		Crystal,
	}

	[SerializeField]
	private UILabel m_LabelEffect;
	[SerializeField]
	private UILabel m_LabelSoul;
	[SerializeField]
	private UILabel m_LabelItems;
	[SerializeField]
	private UILabel m_LabelCrystal;
	[SerializeField]
	private GameObject m_ButtonNormal;
	[SerializeField]
	private GameObject m_ButtonCrystal;

	public UIPanel panel;
	public UI_UnitEnhanceTreeItem treeItem;
	public ExBoardTreeListModel.SlotOpenItem exboardOpenItem;
	public Action m_Close;
	public Action<ResultType, UI_UnitEnhanceDetail> m_OnClick;

	private int m_NeedSoul;
	private int m_NeedCrystal;
	private List<ItemModel.Param> m_NeedItems = new List<ItemModel.Param>();

	public int NeedSoul { get { return m_NeedSoul; } }
	public int NeedCrystal { get { return m_NeedCrystal; } }
	public List<ItemModel.Param> NeedItems { get { return m_NeedItems; } }

	/// <summary>
	/// Shows the learn of items (item and what it still needs before it).
	/// </summary>
	public void Setup(UI_UnitEnhanceTree parent, UnitModel.Param unit, DeckUserCardDetailModel.CardDetail detail, List<UI_UnitEnhanceTreeItem> items, UI_UnitEnhanceTreeItem item, out int totalCostCrystal, out string totalEffectNames)
	{
		treeItem = item;
		exboardOpenItem = null;
		var skills = new List<SkillTreeListModel.Skill>();
		foreach (var i in items)
		{
			skills.Add(i.m_Skill);
		}
		SumCosts(skills, out totalCostCrystal, out totalEffectNames);
	}

	/// <summary>
	/// Shows the learn of every skill that can be learned now; skillNos receives their numbers.
	/// </summary>
	public void SetupFullOpen(UI_UnitEnhanceTree parent, out int totalCostCrystal, out string totalEffectNames, ref List<int> skillNos)
	{
		treeItem = null;
		exboardOpenItem = null;
		var skills = new List<SkillTreeListModel.Skill>();
		foreach (var skill in parent.m_Skills)
		{
			if (skill != null && skill.learnStatus == 1)
			{
				skills.Add(skill);
				skillNos.Add(skill.no);
			}
		}
		SumCosts(skills, out totalCostCrystal, out totalEffectNames);
	}

	/// <summary>
	/// Shows the opening of a board slot with an item.
	/// </summary>
	public void SetupReleseExBoard(UnitModel.Param unit, DeckUserCardDetailModel.CardDetail detail, ExBoardTreeListModel.SlotOpenItem item, out int totalCostCrystal, out string totalEffectNames)
	{
		treeItem = null;
		exboardOpenItem = item;
		m_NeedSoul = 0;
		m_NeedItems.Clear();
		m_NeedCrystal = 0;
		totalCostCrystal = 0;
		totalEffectNames = (item.slotNo).ToString();
		UpdateLabels(totalEffectNames);
	}

	private void SumCosts(List<SkillTreeListModel.Skill> skills, out int totalCostCrystal, out string totalEffectNames)
	{
		m_NeedSoul = 0;
		m_NeedCrystal = 0;
		m_NeedItems.Clear();
		var names = new List<string>();
		foreach (var skill in skills)
		{
			var cost = skill.learnCost;
			m_NeedSoul += cost.soul;
			m_NeedCrystal += cost.crystalNum;
			foreach (var costItem in cost.items)
			{
				var need = m_NeedItems.Find(x => x.iId == costItem.iId);
				if (need == null)
				{
					need = new ItemModel.Param();
					need.clone(costItem);
					m_NeedItems.Add(need);
				}
				else
				{
					need.num += costItem.num;
				}
			}
			names.Add(skill.name);
		}
		totalCostCrystal = m_NeedCrystal;
		totalEffectNames = string.Join(", ", names.ToArray());
		UpdateLabels(totalEffectNames);
	}

	private void UpdateLabels(string effectNames)
	{
		m_LabelEffect.text = effectNames;
		m_LabelSoul.text = m_NeedSoul.ToString("#,0");
		var items = new List<string>();
		foreach (var item in m_NeedItems)
		{
			items.Add(string.Format("{0} x{1}/{2}", item.iId, item.num, HeldItemNum(item.iId)));
		}
		m_LabelItems.text = string.Join("\n", items.ToArray());
		m_LabelCrystal.text = m_NeedCrystal.ToString("#,0");
	}

	private static int HeldItemNum(int iId)
	{
		var held = Singleton<GlobalDataManager>.I.m_Player.stockItems.Find(x => x.iId == iId);
		return held != null ? held.num : 0;
	}

	/// <summary>Whether the player holds the soul and every item the learn takes.</summary>
	public bool HasEnoughMaterial()
	{
		if (Singleton<GlobalDataManager>.I.m_Player.status.soul < m_NeedSoul)
		{
			return false;
		}
		foreach (var item in m_NeedItems)
		{
			if (HeldItemNum(item.iId) < item.num)
			{
				return false;
			}
		}
		return true;
	}

	public bool HasEnoughCrystal()
	{
		return Singleton<GlobalDataManager>.I.m_Player.status.crystal >= m_NeedCrystal;
	}

	public void Open()
	{
		Open(null);
	}

	public void Open(Action onComplete)
	{
		gameObject.SetActive(true);
		Util.SafeInvoke(onComplete);
	}

	public void Close(Action onComplete, bool forceClose = false)
	{
		gameObject.SetActive(false);
		Util.SafeInvoke(onComplete);
	}

	void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
		case "Button Normal":
			if (!HasEnoughMaterial())
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SOULBOARD_OPEN_NOT_YET), null);
				return;
			}
			Report(ResultType.Normal);
			break;
		case "Button Crystal":
			if (!HasEnoughCrystal())
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.CMN_CRYSTAL_SHORTAGE_AND_BUY), null);
				return;
			}
			Report(ResultType.Crystal);
			break;
		default:
			Util.SafeInvoke(m_Close);
			break;
		}
	}

	private void Report(ResultType type)
	{
		if (m_OnClick != null)
		{
			m_OnClick(type, this);
		}
	}
}
