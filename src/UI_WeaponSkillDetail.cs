using System;
using UnityEngine;

/// <summary>
/// Detail of a weapon: name, level, parameters and weapon skill, with the element it adds to the
/// unit holding it. With forceNoDetail the buttons to other windows are hidden.
/// </summary>
public class UI_WeaponSkillDetail : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private UILabel m_LabelLevel;
	[SerializeField]
	private UILabel m_LabelAtk;
	[SerializeField]
	private UILabel m_LabelDef;
	[SerializeField]
	private UILabel m_LabelHit;
	[SerializeField]
	private UILabel m_LabelElm;
	[SerializeField]
	private UILabel m_LabelSkill;
	[SerializeField]
	private UISprite m_SpriteElm;
	[SerializeField]
	private GameObject m_ButtonCustom;
	[SerializeField]
	private GameObject m_AccessoryRoot;

	private WeaponModel.Param m_Weapon;
	private UnitModel.Param m_Unit;
	private Action m_OnClose;

	public WeaponModel.Param Weapon { get { return m_Weapon; } }

	public void Open(WeaponModel.Param weapon, UnitModel.Param unit, bool forceNoDetail, Action onClose, bool isShowAccessory)
	{
		m_Weapon = weapon;
		m_Unit = unit;
		m_OnClose = onClose;
		m_LabelName.text = weapon.name;
		m_LabelLevel.text = string.Format("{0}/{1}", weapon.level, weapon.levelMax);
		m_LabelAtk.text = weapon.atk.ToString("#,0");
		m_LabelDef.text = weapon.def.ToString("#,0");
		m_LabelHit.text = weapon.hit.ToString("#,0");
		m_LabelSkill.text = weapon.wsName1;

		int elemAtk = weapon.HasElementDamage() ? weapon.elemAtk : 0;
		// The unit's own element adds to the weapon's when both are the same.
		if (unit != null && unit.Card.HasElement && (elemAtk == 0 || weapon.elem == unit.Card.elementType))
		{
			elemAtk += unit.Card.elementAtk;
		}
		m_LabelElm.text = elemAtk.ToString("#,0");
		m_SpriteElm.gameObject.SetActive(elemAtk > 0);
		m_SpriteElm.spriteName = weapon.HasElementDamage() ? weapon.GetSpriteElementName() : (unit != null ? WeaponModel.Param.GetSpriteElementName(unit.Card.elementType) : string.Empty);

		m_ButtonCustom.SetActive(!forceNoDetail);
		m_AccessoryRoot.SetActive(isShowAccessory);
	}

	void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
		case "Button Custom":
			Singleton<OutGameManager>.I.Menu.OpenWeaponCustomSkillDetail(m_Weapon, m_Unit, true);
			break;
		default:
			Close();
			break;
		}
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
