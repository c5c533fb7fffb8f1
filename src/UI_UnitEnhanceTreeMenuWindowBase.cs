using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A page of the soul board menu (parameters, status resistances, skills, boards). It shows the
/// unit and marks the skills being previewed, the ones a learn would open.
/// </summary>
public class UI_UnitEnhanceTreeMenuWindowBase : MonoBehaviour
{
	[SerializeField]
	protected UILabel m_LabelName;
	[SerializeField]
	protected UILabel m_LabelLevel;
	[SerializeField]
	protected UILabel m_LabelPreview;

	public DeckUserCardDetailModel.CardDetail cardDetail;
	/// <summary>The boards shown on this page, one per slot.</summary>
	public UnitExBoardModel exboards = new UnitExBoardModel();

	protected UnitModel.Param m_Unit;
	protected List<UI_UnitEnhanceTreeItem> m_PreviewItems = new List<UI_UnitEnhanceTreeItem>();

	public List<UI_UnitEnhanceTreeItem> PreviewItems { get { return m_PreviewItems; } }

	public virtual void SetUnit(UnitModel.Param unit)
	{
		m_Unit = unit;
		if (m_LabelName != null) m_LabelName.text = unit.Name;
		if (m_LabelLevel != null) m_LabelLevel.text = unit.Level.ToString();
	}

	public virtual void PreviewOn(UI_UnitEnhanceTreeItem item)
	{
		if (!m_PreviewItems.Contains(item))
		{
			m_PreviewItems.Add(item);
			item.SetPreview(true);
		}
		UpdatePreviewLabel();
	}

	public virtual void PreviewOff()
	{
		foreach (var item in m_PreviewItems)
		{
			if (item != null)
			{
				item.SetPreview(false);
			}
		}
		m_PreviewItems.Clear();
		UpdatePreviewLabel();
	}

	private void UpdatePreviewLabel()
	{
		if (m_LabelPreview == null)
		{
			return;
		}
		var names = new List<string>();
		foreach (var item in m_PreviewItems)
		{
			names.Add(item.m_Skill.name);
		}
		m_LabelPreview.text = string.Join(", ", names.ToArray());
	}
}
