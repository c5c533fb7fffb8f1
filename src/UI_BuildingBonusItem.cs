using UnityEngine;

/// <summary>
/// One row of the town bonus list: the stat increases a building gives the whole party.
/// </summary>
public class UI_BuildingBonusItem : MonoBehaviour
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

	public void Open(TownMasterModel.BuildingBonus bonus)
	{
		SetValue(m_LabelHp, bonus.hpUp);
		SetValue(m_LabelSp, bonus.spUp);
		SetValue(m_LabelAtk, bonus.atkUp);
		SetValue(m_LabelDef, bonus.defUp);
		SetValue(m_LabelHit, bonus.hitUp);
		SetValue(m_LabelAgi, bonus.agiUp);
	}

	/// <summary>
	/// A stat the building does not raise is hidden.
	/// </summary>
	private static void SetValue(UILabel label, float value)
	{
		label.gameObject.SetActive(value > 0f);
		label.text = "+" + value.ToString("0.#");
	}
}
