using UnityEngine;

/// <summary>
/// The inn's party side: the party menu (deck edit, sale, soul board) opened from the top menu, and
/// the weapon lists that the weapon menu's buttons open.
/// </summary>
public partial class UI_Inn
{
	private UI_UnitMenu m_UnitMenu;
	private UI_WeaponEditList m_WeaponEditList;

	public UI_UnitMenu UnitMenu { get { return m_UnitMenu; } }
	public UI_WeaponEditList WeaponEditList { get { return m_WeaponEditList; } }

	private GameObject CreateScreen(string path)
	{
		var screenObject = Instantiate(Resources.Load(path)) as GameObject;
		screenObject.transform.parent = transform;
		screenObject.transform.localPosition = Vector3.zero;
		screenObject.transform.localScale = Vector3.one;
		return screenObject;
	}

	/// <summary>
	/// Opens the party menu in place of the top menu; closing it brings the top menu back.
	/// </summary>
	public UI_UnitMenu OpenUnitMenu()
	{
		if (m_UnitMenu == null)
		{
			m_UnitMenu = CreateScreen("UI/Prefabs/UI_UnitMenu").GetComponent<UI_UnitMenu>();
		}
		m_TopMenu.gameObject.SetActive(false);
		m_UnitMenu.Open(() =>
		{
			Destroy(m_UnitMenu.gameObject);
			m_UnitMenu = null;
			ChangePage(Page.Top);
		});
		return m_UnitMenu;
	}

	/// <summary>
	/// Opens the weapon list in mode over the weapon menu; the menu and its list come back after.
	/// </summary>
	public UI_WeaponEditList OpenWeaponEditList(UI_WeaponEditList.MODE mode)
	{
		if (m_WeaponEditList != null)
		{
			Destroy(m_WeaponEditList.gameObject);
		}
		m_WeaponEditList = CreateScreen("UI/Prefabs/UI_WeaponEditList").GetComponent<UI_WeaponEditList>();
		m_WeaponTop.gameObject.SetActive(false);
		m_WeaponEditList.Open(mode, null, changed =>
		{
			Destroy(m_WeaponEditList.gameObject);
			m_WeaponEditList = null;
			ChangePage(Page.Weapon);
		});
		return m_WeaponEditList;
	}

	private void OnWeaponTopButton(GameObject buttonObj)
	{
		if (buttonObj == m_WeaponTop.ButtonEnhance.gameObject)
		{
			OpenWeaponEditList(UI_WeaponEditList.MODE.ENHANCE);
		}
		else if (buttonObj == m_WeaponTop.ButtonEvolve.gameObject)
		{
			OpenWeaponEditList(UI_WeaponEditList.MODE.EVOL);
		}
		else if (buttonObj == m_WeaponTop.ButtonSell.gameObject)
		{
			OpenWeaponEditList(UI_WeaponEditList.MODE.SELL);
		}
		else if (buttonObj == m_WeaponTop.ButtonCustom.gameObject)
		{
			OpenWeaponEditList(UI_WeaponEditList.MODE.CUSTOM_SELECT);
		}
		else if (buttonObj == m_WeaponTop.ButtonCombine.gameObject)
		{
			OpenWeaponEditList(UI_WeaponEditList.MODE.COMBINE_BASE);
		}
		else if (buttonObj == m_WeaponTop.ButtonStorage.gameObject)
		{
			Singleton<OutGameManager>.I.Menu.OpenTownStorage(moved => ChangePage(Page.Weapon));
		}
	}
}
