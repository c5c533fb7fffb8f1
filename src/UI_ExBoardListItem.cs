using UnityEngine;

/// <summary>
/// One board of the board list: name, size, cost and parameters, and whether it is equipped. A
/// tap asks the list to equip it; a board too large for the free slots is shown greyed.
/// </summary>
public class UI_ExBoardListItem : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private UILabel m_LabelSize;
	[SerializeField]
	private UILabel m_LabelCost;
	[SerializeField]
	private UILabel m_LabelParam;
	[SerializeField]
	private GameObject m_ObjEquip;
	[SerializeField]
	private UISprite m_SpriteBG;

	private ExBoardModel.Param m_ExBoard;
	private UI_ExBoard m_Owner;
	private bool m_IsSizeOK;

	public ExBoardModel.Param ExBoard { get { return m_ExBoard; } }

	public void Setup(ExBoardModel.Param exboard, UI_ExBoard owner, bool isSizeOK)
	{
		m_ExBoard = exboard;
		m_Owner = owner;
		m_IsSizeOK = isSizeOK;
		m_LabelName.text = exboard.name;
		m_LabelSize.text = exboard.Size.ToString();
		m_LabelCost.text = exboard.cost.ToString();
		m_LabelParam.text = string.Format("HP {0} SP {1} ATK {2} DEF {3} HIT {4}", exboard.hp, exboard.sp, exboard.atk, exboard.def, exboard.hit);
		m_ObjEquip.SetActive(exboard.isEquip);
		m_SpriteBG.color = isSizeOK ? Color.white : Color.gray;
	}

	void OnClick()
	{
		if (m_Owner != null)
		{
			m_Owner.OnEquipExBoard(m_ExBoard, m_IsSizeOK);
		}
	}
}
