/*
 * Shows a weapon's name and marks each custom skill slot that is locked. The number of slots
 * handled is the smaller of the lock objects and the weapon's slot count. Labels get 1-based
 * numbers. Any button closes the panel, and the callback is cleared first so it fires once.
 */
using System;
using UnityEngine;

/// <summary>
/// The custom skill slots of a weapon and whether each is locked against the next customisation.
/// </summary>
public class UI_WeaponCustomSkillDetail : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private UILabel[] m_LabelSlots = new UILabel[0];
	[SerializeField]
	private GameObject[] m_ObjLocks = new GameObject[0];

	private Action m_OnClose;

	public void Open(WeaponModel.Param weapon, UnitModel.Param unit, bool forceNoDetail, Action onClose)
	{
		m_OnClose = onClose;
		m_LabelName.text = weapon.name;
		// Extra lock objects past SLOT_COUNT are left as they were.
		for (int i = 0; i < m_ObjLocks.Length && i < WeaponModel.Combine.SLOT_COUNT; i++)
		{
			bool isLocked = weapon.Combine.GetLockStatus(i) == WeaponModel.CustomSkillLockStatus.Locked;
			m_ObjLocks[i].SetActive(isLocked);
			// Slot labels are optional per slot. Slot index 0 is labelled "1".
			if (i < m_LabelSlots.Length)
			{
				m_LabelSlots[i].text = (i + 1).ToString();
			}
		}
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
