using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The inn: its top menu (weapons, party edit, agency), the weapon menu and the lists of the
/// player's weapons and accessories. The OutGameManager keeps it between visits, loads it with
/// LoadAsync and refreshes the lists after other screens changed them.
/// </summary>
public class UI_Inn : UIController
{
	public enum Page
	{
		Top,
		Weapon,
		Accessory,
	}

	[SerializeField]
	private UI_InnTopMenu m_TopMenu;
	[SerializeField]
	private UI_InnWeaponTop m_WeaponTop;
	[SerializeField]
	private UIGrid m_WeaponList;
	[SerializeField]
	private UIGrid m_AccessoryList;
	[SerializeField]
	private UILabel m_WeaponCountLabel;
	[SerializeField]
	private UILabel m_AccessoryCountLabel;

	private readonly List<GameObject> m_WeaponItems = new List<GameObject>();
	private readonly List<GameObject> m_AccessoryItems = new List<GameObject>();
	private AssetsModel m_Assets;
	private Coroutine m_Loading;
	private bool m_LoadPending;

	public DeckInfoModel.Param DeckInfo { get; private set; }
	public Page CurrentPage { get; private set; }
	public bool IsLoaded { get; private set; }

	public List<GameObject> WeaponItems
	{
		get { return m_WeaponItems; }
	}

	public List<GameObject> AccessoryItems
	{
		get { return m_AccessoryItems; }
	}

	/// <summary>
	/// Reads the inn's banners from the server and sets the menus up; the inn kept hidden between
	/// visits starts reading once it is shown.
	/// </summary>
	public void LoadAsync()
	{
		if (m_Loading != null)
		{
			StopCoroutine(m_Loading);
			m_Loading = null;
		}
		IsLoaded = false;
		m_LoadPending = true;
		if (gameObject.activeInHierarchy)
		{
			StartLoad();
		}
	}

	private void OnEnable()
	{
		if (m_LoadPending)
		{
			StartLoad();
		}
	}

	private void StartLoad()
	{
		m_LoadPending = false;
		m_Loading = StartCoroutine(Load());
	}

	private IEnumerator Load()
	{
		DeckInfoModel ret = null;
		yield return StartCoroutine(Singleton<NetworkManager>.I.Request<DeckInfoModel>(DeckInfoModel.URL, r => ret = r));
		if (ret.Error != App.Network.Error.NONE)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
			m_Loading = null;
			yield break;
		}
		DeckInfo = ret.result;

		List<string> paths = new List<string>();
		if (!string.IsNullOrEmpty(DeckInfo.topWeaponBanner))
		{
			paths.Add(DeckInfoModel.GetButtonBannerPath(DeckInfo.topWeaponBanner));
		}
		if (!string.IsNullOrEmpty(DeckInfo.weaponCombineBanner))
		{
			paths.Add(DeckInfoModel.GetButtonBannerPath(DeckInfo.weaponCombineBanner));
		}
		m_Assets = new AssetsModel();
		if (paths.Count > 0)
		{
			yield return StartCoroutine(Singleton<ResourceManager>.I.LoadAsync(paths, this, a => m_Assets = a));
		}

		m_TopMenu.Setup(DeckInfo, m_Assets);
		m_TopMenu.m_OnButton = OnTopMenuButton;
		m_WeaponTop.Setup(DeckInfo, m_Assets);
		ChangePage(Page.Top);
		IsLoaded = true;
		m_Loading = null;
	}

	public override void Open(Action<bool> onComplete)
	{
		gameObject.SetActive(true);
		ChangePage(Page.Top);
		Singleton<OutGameManager>.I.Menu.OpenTopMenu();
		Singleton<OutGameManager>.I.Menu.OpenBottomMenu();
		Util.SafeInvoke(onComplete, true);
	}

	public override void Close()
	{
		Cleanup();
		base.Close();
	}

	/// <summary>
	/// Stops the loading and releases the banners before the inn is left for a quest.
	/// </summary>
	public void Cleanup()
	{
		if (m_Loading != null)
		{
			StopCoroutine(m_Loading);
			m_Loading = null;
		}
		if (Singleton<ResourceManager>.IsValid())
		{
			Singleton<ResourceManager>.I.Unload(this);
		}
	}

	public void ChangePage(Page page)
	{
		CurrentPage = page;
		m_TopMenu.gameObject.SetActive(page == Page.Top);
		m_WeaponTop.gameObject.SetActive(page == Page.Weapon);
		m_WeaponList.gameObject.SetActive(page == Page.Weapon);
		m_AccessoryList.gameObject.SetActive(page == Page.Accessory);
		if (page == Page.Weapon)
		{
			InitWeaponUI();
		}
		else if (page == Page.Accessory)
		{
			InitAccessoryUI();
		}
	}

	/// <summary>
	/// Lists the player's weapons, one row per weapon with its name.
	/// </summary>
	public void InitWeaponUI()
	{
		List<WeaponModel.Param> weapons = Singleton<GlobalDataManager>.I.m_Player.stockWeapons;
		List<string> names = new List<string>();
		foreach (WeaponModel.Param weapon in weapons)
		{
			names.Add(weapon.name);
		}
		FillList(m_WeaponList, m_WeaponItems, "Weapon", names);
		m_WeaponCountLabel.text = weapons.Count.ToString();
	}

	/// <summary>
	/// Lists the player's accessories, one row per accessory with its name.
	/// </summary>
	public void InitAccessoryUI()
	{
		List<AccessoryModel.Param> accessories = Singleton<GlobalDataManager>.I.m_Player.stockAccessories;
		List<string> names = new List<string>();
		foreach (AccessoryModel.Param accessory in accessories)
		{
			names.Add(accessory.name);
		}
		FillList(m_AccessoryList, m_AccessoryItems, "Accessory", names);
		m_AccessoryCountLabel.text = accessories.Count.ToString();
	}

	private static void FillList(UIGrid grid, List<GameObject> items, string prefix, List<string> names)
	{
		foreach (GameObject item in items)
		{
			Destroy(item);
		}
		items.Clear();
		for (int i = 0; i < names.Count; i++)
		{
			GameObject row = new GameObject(prefix + i);
			row.transform.SetParent(grid.transform, false);
			UILabel label = row.AddComponent<UILabel>();
			label.text = names[i];
			items.Add(row);
		}
		grid.Reposition();
	}

	private void OnTopMenuButton(GameObject buttonObj)
	{
		if (buttonObj == m_TopMenu.ButtonWeapon.gameObject)
		{
			ChangePage(Page.Weapon);
		}
		else if (buttonObj == m_TopMenu.ButtonDeckEdit.gameObject)
		{
			Singleton<GlobalDataManager>.I.isInnOpenEdit = true;
			Singleton<OutGameManager>.I.ChangeScene(OutGameManager.Scene.Area, true);
		}
	}

	private void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
		case "BtnAccessory":
			ChangePage(Page.Accessory);
			break;
		case "Back":
			ChangePage(Page.Top);
			break;
		}
	}
}
