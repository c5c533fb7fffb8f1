/*
 * Builds a grid of weapon items from either the player's stock or a warehouse list, and every tap
 * focuses a weapon through OnClickItem and OnAttachWeapon. The mode decides what the OK button
 * does in OnDecide. Some modes just close and leave SelectedWeapon or SelectWeapons for the
 * caller. Others send a server request whose reply rewrites the global stock, refreshes the decks
 * and calls ChangeMode to rebuild the grid. ChangeMode clears the selection and focus each time
 * and keeps the base weapon only in the material modes. Close hands m_IsChanged to the callback
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The weapon list: the player's weapons (or a warehouse's) as icons, the focused weapon's
/// parameters, and what the mode does with the chosen ones. Equipment and sale report the choice;
/// evolve upgrades the weapon; enhance, customise and combine pick a base weapon and then the
/// materials fed into it, and the base's custom skill slots can be locked first; storage moves
/// weapons between the inventory and a warehouse.
/// </summary>
public partial class UI_WeaponEditList : MonoBehaviour
{
	public enum MODE
	{
		ENHANCE,
		EQUIPMENT,
		EVOL,
		SELL,
		TRADE_PRIZE,
		TRADE_MATERIAL,
		TRADE_TICKET,
		CUSTOM_SELECT,
		CUSTOM_MATERIAL,
		COMBINE_BASE,
		COMBINE_DETAIL,
		STORAGE,
	}

	private const int SEQ_SELL_MAX = 10;
	/// <summary>
	/// Most weapons a trade can pick. A tap beyond it is ignored.
	/// </summary>
	private const int TRADE_SELECT_MAX = 5;
	/// <summary>
	/// Most weapons moved to or from a warehouse in one request.
	/// </summary>
	private const int SEQ_STORAGE_MAX = 20;
	/// <summary>
	/// Most material weapons fed into a base weapon at once.
	/// </summary>
	private const int SEQ_MATERIAL_MAX = 10;
	private const int RARITY_SELL_WARN = 3;
	private const string ITEM_PREFAB_PATH = "UI/Prefabs/UI_WeaponListItem";
	/// <summary>
	/// Grid layout: item i sits at column i % 5 and row i / 5, spaced 130 apart. For example, i = 7
	/// is placed at (260, -130).
	/// </summary>
	private const float ITEM_SPACE = 130f;
	private const int ITEM_PER_LINE = 5;

	[SerializeField] private UILabel m_LabelName;
	[SerializeField] private UILabel m_LabelNameShort;
	[SerializeField] private UILabel m_LabelDescShort;
	[SerializeField] private UILabel m_LabelLevel;
	[SerializeField] private UILabel m_LabelAtk;
	[SerializeField] private UILabel m_LabelDef;
	[SerializeField] private UILabel m_LabelHit;
	[SerializeField] private UILabel m_LabelElm;
	[SerializeField] private UILabel m_LabelBad;
	[SerializeField] private UILabel m_LabelWeaponSkill1;
	[SerializeField] private UILabel m_LabelLimit;
	[SerializeField] private UILabel m_LabelCount;
	[SerializeField] private UILabel m_LabelHeader;
	[SerializeField] private UISprite m_SpriteCursor;
	[SerializeField] private UISprite m_SpriteElmName;
	[SerializeField] private UISprite m_SpriteElm;
	[SerializeField] private UISprite m_SpriteBadName;
	[SerializeField] private UISprite m_SpriteBad;
	[SerializeField] private List<UISprite> m_SpriteRare = new List<UISprite>();
	[SerializeField] private List<UISprite> m_SpriteEvolFrame = new List<UISprite>();
	[SerializeField] private List<UISprite> m_SpriteEvolIcon = new List<UISprite>();
	[SerializeField] private Transform m_WeaponObjectParent;
	[SerializeField] private Transform m_ListRoot;
	[SerializeField] private UIButton m_ButtonOK;
	[SerializeField] private UIButton m_ButtonDescription;
	[SerializeField] private UIButton m_ButtonCustomDescription;
	[SerializeField] private UIButton m_ButtonCombineDescription;
	[SerializeField] private UIButton m_ButtonFavorite;
	[SerializeField] private UIButton m_ButtonStatusChange;
	[SerializeField] private UIButton m_ButtonSkill;
	[SerializeField] private GameObject[] m_ObjCustomLocks = new GameObject[0];
	[SerializeField] private Player m_Player;

	private MODE mMode = MODE.EQUIPMENT;
	private UnitModel.Param m_Unit;
	private List<WeaponModel.Param> m_Weapons = new List<WeaponModel.Param>();
	/// <summary>
	/// Multi-selection used by trade, material and storage modes. Every ChangeMode empties it.
	/// </summary>
	private List<WeaponModel.Param> m_SelectWeapons = new List<WeaponModel.Param>();
	/// <summary>
	/// The weapon last tapped. Every ChangeMode resets it to null.
	/// </summary>
	private WeaponModel.Param m_TempWeapon;
	/// <summary>
	/// The base weapon for enhance, customise and combine. It survives ChangeMode only into
	/// CUSTOM_MATERIAL or COMBINE_DETAIL.
	/// </summary>
	private WeaponModel.Param m_TempCustomWeapon;
	private List<UI_WeaponListItem> m_WeaponListItems = new List<UI_WeaponListItem>();
	private string m_TempWeaponPathMain;
	private string m_TempWeaponPathSub;
	private GameObject m_WeaponObject;
	private GameObject m_Finger;
	private Vector3 m_DefaultLabelNamePos;
	private Action<bool> m_OnClose;
	/// <summary>
	/// Reported to the close callback. It is set by a decision in OnDecide or by any successful
	/// server change.
	/// </summary>
	private bool m_IsChanged;

	private int m_WarehouseId;
	private int m_InventoryId;
	/// <summary>
	/// False shows the inventory, true shows the warehouse. The storage tab flips it.
	/// </summary>
	private bool m_IsStorageSide;
	/// <summary>
	/// Replaced wholesale by server replies in OpenStorage and RequestMove.
	/// </summary>
	private List<WeaponModel.Param> m_StorageWeapons = new List<WeaponModel.Param>();

	public MODE Mode { get { return mMode; } }
	public WeaponModel.Param SelectedWeapon { get { return m_TempWeapon; } }
	public WeaponModel.Param BaseWeapon { get { return m_TempCustomWeapon; } }
	/// <summary>
	/// Returns the live list rather than a copy, and it is cleared on the next mode change.
	/// </summary>
	public List<WeaponModel.Param> SelectWeapons { get { return m_SelectWeapons; } }
	public List<UI_WeaponListItem> ListItems { get { return m_WeaponListItems; } }
	public List<WeaponModel.Param> StorageWeapons { get { return m_StorageWeapons; } }

	void Awake()
	{
		m_DefaultLabelNamePos = m_LabelName.transform.localPosition;
	}

	/// <summary>
	/// Releases every asset loaded with this object as owner, such as the weapon models, but only
	/// while the resource manager still exists.
	/// </summary>
	void OnDestroy()
	{
		if (Singleton<ResourceManager>.IsValid())
		{
			Singleton<ResourceManager>.I.Unload(this);
		}
	}

	#region Open

	/// <summary>
	/// Opens the list of the player's weapons in mode; unit is the unit they are for (equipment)
	/// or null. onClose gets whether anything was decided or changed.
	/// </summary>
	public void Open(MODE mode, UnitModel.Param unit, Action<bool> onClose)
	{
		// Open leaves the storage side and ids untouched. Only OpenStorage sets them.
		m_Unit = unit;
		m_OnClose = onClose;
		m_IsChanged = false;
		gameObject.SetActive(true);
		ChangeMode(mode);
	}

	/// <summary>
	/// Opens the weapons of a warehouse for moving them to or from the inventory (inventoryId).
	/// onClose gets whether anything moved.
	/// </summary>
	public void OpenStorage(int warehouseId, int inventoryId, Action<bool> onClose)
	{
		m_WarehouseId = warehouseId;
		m_InventoryId = inventoryId;
		m_OnClose = onClose;
		m_IsChanged = false;
		// Storage always starts on the inventory side.
		m_IsStorageSide = false;
		gameObject.SetActive(true);
		var param = new WarehouseListSendParam();
		param.dataType = WarehouseListSendParam.DetailDataType;
		param.warehouseId = warehouseId;
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		// The grid stays as it was until the warehouse list arrives. On an error, dismissing the
		// dialog closes the whole list.
		Singleton<NetworkManager>.I.Request<WarehouseListSendParam, WarehouseListModel>(WarehouseListModel.URL, param, (WarehouseListModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, (Dialog.Result r) => Close());
				return;
			}
			m_StorageWeapons = ret.result.weaponList;
			ChangeMode(MODE.STORAGE);
		});
	}

	/// <summary>
	/// Order matters: mode and selection are reset before BuildList. OnAttachWeapon(null, true)
	/// then refreshes the panels with nothing focused.
	/// </summary>
	private void ChangeMode(MODE mode)
	{
		mMode = mode;
		m_SelectWeapons.Clear();
		m_TempWeapon = null;
		// Keeps the base chosen in OnDecide when moving into its material step. Every other mode
		// forgets it.
		if (mode != MODE.CUSTOM_MATERIAL && mode != MODE.COMBINE_DETAIL)
		{
			m_TempCustomWeapon = null;
		}
		BuildList();
		OnAttachWeapon(null, true);
	}

	/// <summary>Whether the storage page shows the warehouse (taking out) or the inventory.</summary>
	private bool IsStorage()
	{
		return m_IsStorageSide;
	}

	/// <summary>
	/// Returns the list itself, so m_Weapons aliases the global stock or m_StorageWeapons.
	/// </summary>
	private List<WeaponModel.Param> CurrentWeapons()
	{
		if (mMode == MODE.STORAGE && IsStorage())
		{
			return m_StorageWeapons;
		}
		return Singleton<GlobalDataManager>.I.m_Player.stockWeapons;
	}

	private void BuildList()
	{
		// Destroy takes effect at the end of the frame, but the items are dropped from the list at
		// once so the rebuild starts empty.
		foreach (var item in m_WeaponListItems)
		{
			Destroy(item.gameObject);
		}
		m_WeaponListItems.Clear();
		m_Weapons = CurrentWeapons();
		for (int i = 0; i < m_Weapons.Count; i++)
		{
			var itemObject = Instantiate(Resources.Load(ITEM_PREFAB_PATH)) as GameObject;
			itemObject.name = "UI_WeaponListItem" + i;
			itemObject.transform.parent = m_ListRoot;
			itemObject.transform.localScale = Vector3.one;
			itemObject.transform.localPosition = new Vector3((i % ITEM_PER_LINE) * ITEM_SPACE, -(i / ITEM_PER_LINE) * ITEM_SPACE, 0f);
			// Uses the prefab's component when present, otherwise adds one.
			var item = itemObject.GetComponent<UI_WeaponListItem>() ?? itemObject.AddComponent<UI_WeaponListItem>();
			item.Setup(m_Weapons[i], FindEquipedUnit(m_Weapons[i]), OnClickItem);
			m_WeaponListItems.Add(item);
		}
	}

	/// <summary>The unit of the current deck that holds weapon, or null.</summary>
	private static UnitModel.Param FindEquipedUnit(WeaponModel.Param weapon)
	{
		// Matches by uwId against the current deck's hand units only. BuildList calls this once
		// per weapon.
		foreach (var unit in Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits)
		{
			if (unit.Weapon != null && unit.Weapon.uwId == weapon.uwId)
			{
				return unit;
			}
		}
		return null;
	}

	private void OnClickItem(UI_WeaponListItem item)
	{
		// Focus is set before OnAttachWeapon so the mode handlers can read it.
		m_TempWeapon = item.m_Weapon;
		OnAttachWeapon(item.m_Weapon);
	}

	/// <summary>Focuses the weapon shown at index, as a tap would.</summary>
	public void SelectItem(int index)
	{
		// index must lie within ListItems, or List indexing throws.
		OnClickItem(m_WeaponListItems[index]);
	}

	#endregion

	#region Selection by mode

	/// <summary>
	/// A tap on a chosen weapon removes it. An unchosen one is added only below max; for example,
	/// with max 5 and five chosen, a sixth tap changes nothing. Icons, the OK button and the
	/// message are refreshed either way.
	/// </summary>
	private void ToggleSelect(WeaponModel.Param weapon, int max)
	{
		if (m_SelectWeapons.Contains(weapon))
		{
			m_SelectWeapons.Remove(weapon);
		}
		else if (m_SelectWeapons.Count < max)
		{
			m_SelectWeapons.Add(weapon);
		}
		UpdateSelectIcons();
		SetButtonOKEnable(m_SelectWeapons.Count > 0);
		PutDefaultMessage();
	}

	private void OnAttachWeaponTradeList(WeaponModel.Param weapon)
	{
		if (weapon == null) return;
		ToggleSelect(weapon, TRADE_SELECT_MAX);
	}

	/// <summary>
	/// Materials for the base weapon: anything but the base itself, an equipped or a locked
	/// (favourite) weapon.
	/// </summary>
	private void OnAttachWeaponCustomList(WeaponModel.Param weapon)
	{
		// A rejected tap changes no selection and only re-syncs the OK button.
		if (weapon == null || weapon == m_TempCustomWeapon || weapon.favorite || FindEquipedUnit(weapon) != null)
		{
			SetButtonOKEnable(m_SelectWeapons.Count > 0);
			return;
		}
		ToggleSelect(weapon, SEQ_MATERIAL_MAX);
	}

	/// <summary>An equipped weapon cannot be put in a warehouse.</summary>
	private void OnAttachWeaponStorageList(WeaponModel.Param weapon)
	{
		if (weapon == null)
		{
			SetButtonOKEnable(m_SelectWeapons.Count > 0);
			return;
		}
		// The equipped check applies only when putting weapons in from the inventory side. Such a
		// tap returns without touching the OK button.
		if (!IsStorage() && FindEquipedUnit(weapon) != null)
		{
			return;
		}
		ToggleSelect(weapon, SEQ_STORAGE_MAX);
	}

	/// <summary>Weight of the chosen materials.</summary>
	private int GetCombinePoint()
	{
		// Each material counts its rarity, floored at 1. Rarities 0, 3 and 5 give 1 + 3 + 5 = 9,
		// and no materials give 0.
		return m_SelectWeapons.Sum(w => Mathf.Max(1, w.rarity));
	}

	/// <summary>
	/// Takes weapon off unit; the unit falls back to the default weapon of its type.
	/// </summary>
	private void UnEquipWeapon(UnitModel.Param unit, WeaponModel.Param weapon, UI_WeaponListItem item)
	{
		unit.Weapon = WeaponModel.GetDefaultWeapon(weapon.WeaponType);
		// uwId becomes empty when no default weapon exists for that type.
		unit.uwId = unit.Weapon != null ? unit.Weapon.uwId : string.Empty;
		// Clears the item's equip mark without rebuilding the grid.
		item.m_EquipedUnit = null;
		item.UpdateView();
	}

	#endregion

	#region Buttons and views

	private void SetButtonOKEnable(bool isEnable)
	{
		if (m_ButtonOK != null)
		{
			m_ButtonOK.isEnabled = isEnable;
		}
	}

	private void UpdateButtonFavorite()
	{
		if (m_ButtonFavorite == null)
		{
			return;
		}
		// Hidden while nothing is focused.
		m_ButtonFavorite.gameObject.SetActive(m_TempWeapon != null);
		var sprite = m_ButtonFavorite.GetComponent<UISprite>();
		if (m_TempWeapon != null && sprite != null)
		{
			sprite.spriteName = m_TempWeapon.favorite ? "btn_favorite_on" : "btn_favorite_off";
		}
	}

	/// <summary>The appearance change button, for weapons that have other looks.</summary>
	private void SetWeaponStatusChangeButton()
	{
		if (m_ButtonStatusChange != null)
		{
			m_ButtonStatusChange.gameObject.SetActive(m_TempWeapon != null && m_TempWeapon.appearanceCnt > 0);
		}
	}

	private void SetWeaponSkillButton()
	{
		if (m_ButtonSkill != null)
		{
			m_ButtonSkill.gameObject.SetActive(m_TempWeapon != null);
		}
	}

	/// <summary>The lock marks of the base weapon's custom skill slots.</summary>
	private void UpdateWeaponCustomSkill()
	{
		// The base weapon wins over the focused one, so during material picking the base's locks
		// stay shown.
		WeaponModel.Param weapon = m_TempCustomWeapon ?? m_TempWeapon;
		for (int i = 0; i < m_ObjCustomLocks.Length; i++)
		{
			// Lock objects beyond SLOT_COUNT, or shown for a weapon without Combine data, are
			// always hidden.
			bool show = weapon != null && weapon.Combine != null && i < WeaponModel.Combine.SLOT_COUNT;
			m_ObjCustomLocks[i].SetActive(show && weapon.Combine.GetLockStatus(i) == WeaponModel.CustomSkillLockStatus.Locked);
		}
	}

	/// <summary>Shows the focused weapon's model beside the list.</summary>
	private void LoadWeaponObject(WeaponModel.Param weapon)
	{
		// The old model is destroyed only when the new asset arrives, so the previous one stays
		// visible while loading.
		string path = WeaponModel.GetModelPath(weapon.appearanceId, false);
		Singleton<ResourceManager>.I.LoadAsyncRequest(path, this, (AssetModel asset) =>
		{
			// Discards the result if this list was destroyed or the focus moved to another weapon
			// during the load, so a slow load cannot replace a newer model.
			if (this == null || m_TempWeapon != weapon || asset == null || asset.asset == null)
			{
				return;
			}
			if (m_WeaponObject != null)
			{
				Destroy(m_WeaponObject);
			}
			m_WeaponObject = Instantiate(asset.asset) as GameObject;
			if (m_WeaponObject != null)
			{
				m_WeaponObject.transform.parent = m_WeaponObjectParent;
				m_WeaponObject.transform.localPosition = Vector3.zero;
				m_WeaponObject.transform.localScale = Vector3.one;
				m_WeaponObjectParent.gameObject.SetActive(true);
			}
		}, true, false, true);
	}

	/// <summary>During the tutorial a finger points at OK once a weapon is chosen.</summary>
	private void UpdateTutorialFinger()
	{
		bool show = Singleton<GlobalDataManager>.I.m_Tutorial.IsTutorial() && m_TempWeapon != null && m_ButtonOK != null;
		// The finger is created once and removed as soon as the condition fails. For example, it
		// goes away when the focus is cleared by a mode change.
		if (show && m_Finger == null)
		{
			m_Finger = Instantiate(Resources.Load("UI/Prefabs/UI_Finger")) as GameObject;
			m_Finger.transform.parent = m_ButtonOK.transform;
			m_Finger.transform.localPosition = Vector3.zero;
			m_Finger.transform.localScale = Vector3.one;
		}
		else if (!show && m_Finger != null)
		{
			Destroy(m_Finger);
			m_Finger = null;
		}
	}

	void OnButton(GameObject buttonObj)
	{
		// Buttons are told apart by GameObject name. Anything not matched below closes the list.
		switch (buttonObj.name)
		{
		case "Button OK":
			OnDecide();
			break;
		case "Button Skill":
			if (m_TempWeapon != null)
			{
				Singleton<OutGameManager>.I.Menu.OpenWeaponSkillDetail(m_TempWeapon, m_Unit);
			}
			break;
		case "Button StatusChange":
			if (m_TempWeapon != null)
			{
				// The appearance menu hands back a weapon, which is re-focused so the panels show
				// its new look.
				Singleton<OutGameManager>.I.Menu.OpenWeaponAppearanceChangeMenu(m_TempWeapon, w => OnAttachWeapon(w));
			}
			break;
		case "Button StorageTab":
			// Flipping the side and calling ChangeMode rebuilds the grid from the other list and
			// drops the current selection.
			m_IsStorageSide = !m_IsStorageSide;
			ChangeMode(MODE.STORAGE);
			break;
		default:
			if (buttonObj.name.StartsWith("Button Lock"))
			{
				int slot;
				// "Button Lock3" locks slot index 2. A suffix that is not a number does nothing,
				// and the return keeps these buttons from closing the list.
				if (int.TryParse(buttonObj.name.Substring("Button Lock".Length), out slot))
				{
					RequestLockSlot(slot - 1);
				}
				return;
			}
			Close();
			break;
		}
	}

	#endregion

	#region Decide

	private void OnDecide()
	{
		switch (mMode)
		{
		case MODE.ENHANCE:
		case MODE.CUSTOM_SELECT:
		case MODE.COMBINE_BASE:
			// The focused weapon becomes the base; next come its materials.
			if (m_TempWeapon == null) return;
			m_TempCustomWeapon = m_TempWeapon;
			// COMBINE_BASE leads to COMBINE_DETAIL. ENHANCE and CUSTOM_SELECT both lead to
			// CUSTOM_MATERIAL, and ChangeMode keeps the base for either.
			ChangeMode(mMode == MODE.COMBINE_BASE ? MODE.COMBINE_DETAIL : MODE.CUSTOM_MATERIAL);
			break;
		case MODE.CUSTOM_MATERIAL:
		case MODE.COMBINE_DETAIL:
			if (m_TempCustomWeapon == null || m_SelectWeapons.Count == 0) return;
			// A copy is passed because ChangeMode clears m_SelectWeapons, while the reply still
			// needs the material ids.
			RequestCombine(m_TempCustomWeapon, new List<WeaponModel.Param>(m_SelectWeapons));
			break;
		case MODE.EVOL:
			if (m_TempWeapon == null) return;
			RequestCompo(m_TempWeapon);
			break;
		case MODE.STORAGE:
			if (m_SelectWeapons.Count == 0) return;
			RequestMove(new List<WeaponModel.Param>(m_SelectWeapons));
			break;
		case MODE.EQUIPMENT:
			if (m_TempWeapon == null) return;
			// The choice stays readable through SelectedWeapon after closing.
			m_IsChanged = true;
			Close();
			break;
		default:
			// Sale and trade modes close with true when anything is chosen or focused, leaving the
			// caller to read the selection.
			if (m_SelectWeapons.Count == 0 && m_TempWeapon == null) return;
			m_IsChanged = true;
			Close();
			break;
		}
	}

	/// <summary>Feeds the materials into the base weapon.</summary>
	private void RequestCombine(WeaponModel.Param baseWeapon, List<WeaponModel.Param> materials)
	{
		var param = new DeckCombineWeaponSendParam();
		param.uwId = baseWeapon.uwId;
		param.SetMaterialUwIds(materials);
		Singleton<UIManager>.I.CommonUI.Request<DeckCombineWeaponSendParam, DeckCombineWeaponModel>(DeckCombineWeaponModel.URL, param, ret =>
		{
			var player = Singleton<GlobalDataManager>.I.m_Player;
			var materialIds = materials.Select(m => m.uwId).ToList();
			// A non-empty weapon list from the server replaces the stock. Otherwise the materials
			// are removed locally by uwId.
			if (ret.result.weapons != null && ret.result.weapons.Count > 0)
			{
				player.stockWeapons = ret.result.weapons;
			}
			else
			{
				player.stockWeapons.RemoveAll(w => materialIds.Contains(w.uwId));
			}
			player.status.money = ret.result.money;
			player.RefreshDecks();
			// Re-finds the base by uwId so the updated object stays the base, keeping the old
			// object if it is missing. Both combine paths return to CUSTOM_MATERIAL.
			m_TempCustomWeapon = player.stockWeapons.Find(w => w.uwId == baseWeapon.uwId) ?? baseWeapon;
			m_IsChanged = true;
			ChangeMode(MODE.CUSTOM_MATERIAL);
		});
	}

	/// <summary>Evolves (modifies) a weapon one step.</summary>
	private void RequestCompo(WeaponModel.Param weapon)
	{
		var param = new DeckCompoWeaponSendParam();
		param.uwId = weapon.uwId;
		param.up = 1;
		Singleton<UIManager>.I.CommonUI.Request<DeckCompoWeaponSendParam, DeckCompoWeaponModel>(DeckCompoWeaponModel.URL, param, ret =>
		{
			// The evolved weapon replaces its stock entry by uwId. Rebuilding in EVOL clears the
			// focus.
			ReplaceWeapon(ret.result.weapon);
			Singleton<GlobalDataManager>.I.m_Player.status.money = ret.result.money;
			m_IsChanged = true;
			ChangeMode(MODE.EVOL);
		});
	}

	/// <summary>Locks or unlocks one custom skill slot of the base weapon.</summary>
	private void RequestLockSlot(int slotIndex)
	{
		// slotIndex is zero-based and must be below SLOT_COUNT. The base weapon is used when one
		// is set.
		WeaponModel.Param weapon = m_TempCustomWeapon ?? m_TempWeapon;
		if (weapon == null || slotIndex < 0 || slotIndex >= WeaponModel.Combine.SLOT_COUNT)
		{
			return;
		}
		var param = WeaponCustomLockModel.PostData.Create(weapon, slotIndex);
		Singleton<UIManager>.I.CommonUI.Request<WeaponCustomLockModel.PostData, WeaponCustomLockModel>(WeaponCustomLockModel.URL, param, ret =>
		{
			// The returned weapon replaces the stock entry and whichever of the base or focus
			// pointed at the old object, so later requests use the new lock state.
			WeaponModel.Param locked = ret.result != null && ret.result.weapon != null ? ret.result.weapon : null;
			if (locked != null)
			{
				ReplaceWeapon(locked);
				if (m_TempCustomWeapon == weapon) m_TempCustomWeapon = locked;
				if (m_TempWeapon == weapon) m_TempWeapon = locked;
			}
			// The change flag and lock marks are refreshed even when the reply carries no weapon.
			m_IsChanged = true;
			UpdateWeaponCustomSkill();
		});
	}

	/// <summary>Moves the chosen weapons between the inventory and the warehouse.</summary>
	private void RequestMove(List<WeaponModel.Param> weapons)
	{
		// On the warehouse side weapons move into the inventory, otherwise out of it into the
		// warehouse.
		int from = IsStorage() ? m_WarehouseId : m_InventoryId;
		int to = IsStorage() ? m_InventoryId : m_WarehouseId;
		var param = new WarehouseMoveWeaponSendParam();
		param.SetupParam(from, to, weapons);
		Singleton<UIManager>.I.CommonUI.Request<WarehouseMoveWeaponSendParam, WarehouseMoveWeaponModel>(WarehouseMoveWeaponModel.URL, param, ret =>
		{
			var player = Singleton<GlobalDataManager>.I.m_Player;
			List<WeaponModel.Param> fromList = IsStorage() ? m_StorageWeapons : player.stockWeapons;
			List<WeaponModel.Param> toList = IsStorage() ? player.stockWeapons : m_StorageWeapons;
			// Lists sent back by the server win. Without both, the chosen weapons are moved
			// between the local lists.
			if (ret.result.fromWarehouse != null && ret.result.toWarehouse != null)
			{
				fromList = ret.result.fromWarehouse.weaponList;
				toList = ret.result.toWarehouse.weaponList;
			}
			else
			{
				foreach (var w in weapons)
				{
					fromList.Remove(w);
					toList.Add(w);
				}
			}
			// The from and to lists are written back to the side they belong to, so the stock and
			// warehouse stay consistent.
			if (IsStorage())
			{
				m_StorageWeapons = fromList;
				player.stockWeapons = toList;
			}
			else
			{
				player.stockWeapons = fromList;
				m_StorageWeapons = toList;
			}
			player.RefreshDecks();
			m_IsChanged = true;
			ChangeMode(MODE.STORAGE);
		});
	}

	private void ReplaceWeapon(WeaponModel.Param weapon)
	{
		// A null weapon is ignored. An unknown uwId leaves the stock as is, but the decks are
		// still refreshed.
		if (weapon == null)
		{
			return;
		}
		var stock = Singleton<GlobalDataManager>.I.m_Player.stockWeapons;
		int index = stock.FindIndex(w => w.uwId == weapon.uwId);
		if (index >= 0)
		{
			stock[index] = weapon;
		}
		Singleton<GlobalDataManager>.I.m_Player.RefreshDecks();
	}

	public void Close()
	{
		// The callback is cleared before it runs, so a second Close does nothing. The object is
		// not hidden here.
		Action<bool> onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose(m_IsChanged);
		}
	}

	#endregion
}

/// <summary>
/// One weapon of the weapon list: its icon, level, the mark of the unit holding it and the
/// selection mark. A tap focuses it.
/// </summary>
public class UI_WeaponListItem : MonoBehaviour
{
	[SerializeField]
	private UI_PresentIcon m_Icon;
	[SerializeField]
	private UILabel m_LabelLevel;
	[SerializeField]
	private GameObject m_ObjEquip;
	[SerializeField]
	private GameObject m_ObjSelected;

	/// <summary>
	/// Set by Setup. m_EquipedUnit is cleared again when the weapon is taken off its unit.
	/// </summary>
	public WeaponModel.Param m_Weapon;
	public UnitModel.Param m_EquipedUnit;

	private Action<UI_WeaponListItem> m_OnClick;
	private bool m_IsSelected;

	public bool IsSelected { get { return m_IsSelected; } }

	/// <summary>
	/// Every Setup starts the item unselected.
	/// </summary>
	public void Setup(WeaponModel.Param weapon, UnitModel.Param equipedUnit, Action<UI_WeaponListItem> onClick)
	{
		m_Weapon = weapon;
		m_EquipedUnit = equipedUnit;
		m_OnClick = onClick;
		if (m_Icon != null)
		{
			m_Icon.SetPresent(UI_PresentIcon.ToIconInfo(weapon));
		}
		UpdateView();
		OnSelect(false);
	}

	public void UpdateView()
	{
		// For example, level 12 shows "Lv12".
		if (m_LabelLevel != null) m_LabelLevel.text = "Lv" + m_Weapon.level;
		if (m_ObjEquip != null) m_ObjEquip.SetActive(m_EquipedUnit != null);
	}

	/// <summary>
	/// Changes only the flag and the mark, without touching any selection list.
	/// </summary>
	public void OnSelect(bool isSelected)
	{
		m_IsSelected = isSelected;
		if (m_ObjSelected != null)
		{
			m_ObjSelected.SetActive(isSelected);
		}
	}

	void OnClick()
	{
		if (m_OnClick != null)
		{
			m_OnClick(this);
		}
	}
}
