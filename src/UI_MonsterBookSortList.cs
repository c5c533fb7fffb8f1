/*
 * Menu for choosing the monster book list's sort type, sort order and filters. The owner passes in
 * current values through the setters, then calls Setup to show it. Each button press updates the
 * stored values and redraws the marks and cursors in UpdateMenu. OK closes the menu and passes the
 * values to the close handler, unless three filters are selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ConfigParam = ConfigModel.Param;


/** マイ図鑑一覧の項目の表示変更用メニューUI */
public class UI_MonsterBookSortList : MonoBehaviour {
	/// <summary>
	/// Grid 0 holds the filter buttons, 1 the sort buttons and 2 the order buttons. Each button is
	/// named with a two-digit number that UpdateMenu and the button handlers rely on.
	/// </summary>
	[SerializeField]	private UIGrid[]		m_Grids;
	[SerializeField]	private Transform		m_CursorSort;
	[SerializeField]	private Transform		m_CursorOrder;

	private ConfigModel.Param.SortTypeMonsterBook		m_SortType;
	private ConfigModel.Param.SortOrder					m_SortOrder;
	private List<ConfigModel.Param.FilterTypeMonsterBook>	m_FilterTypes	 = new List<ConfigModel.Param.FilterTypeMonsterBook>();

	/// <summary>
	/// Starts hidden until Setup is called.
	/// </summary>
	private void Awake() {
		this.Close();
	}

	/*****************************************************/
	public void Setup() {
		this.gameObject.SetActive(true);

		this.UpdateMenu();
	}

	public void Close() {
		this.gameObject.SetActive(false);
	}

	public void SetSortType(ConfigModel.Param.SortTypeMonsterBook sortType) {
		m_SortType = sortType;
	}

	public void SetSortOrder(ConfigModel.Param.SortOrder sortOrder) {
		m_SortOrder = sortOrder;
	}

	/// <summary>
	/// Copies the list, so toggling filters here does not change the caller's list.
	/// </summary>
	public void SetFilterTypes(List<ConfigModel.Param.FilterTypeMonsterBook> filterTypes) {
		m_FilterTypes = new List<ConfigModel.Param.FilterTypeMonsterBook>(filterTypes);
	}

	/*****************************************************/
	private System.Action<ConfigModel.Param.SortTypeMonsterBook, ConfigModel.Param.SortOrder, List<ConfigModel.Param.FilterTypeMonsterBook>>	m_CloseHandler = null;
	public void SetCloseHandler(System.Action<ConfigModel.Param.SortTypeMonsterBook, ConfigModel.Param.SortOrder, List<ConfigModel.Param.FilterTypeMonsterBook>> changeClose) {
		m_CloseHandler = changeClose;
	}

	/// <summary>
	/// The first block hides sort button 04 and re-lays out its grid. It also moves the sprite and
	/// label of order buttons 01 and 02 to fixed x positions.
	/// </summary>
	private void UpdateMenu() {
		{
			Transform offMenu1 = m_Grids[1].gameObject.transform.FindChild("04");
			if (offMenu1 != null) {
				offMenu1.gameObject.SetActive(false);
				m_Grids[1].Reposition();
			}
			Transform offMenu2s = m_Grids[2].gameObject.transform.FindChild("01/Sprite");
			if (offMenu2s != null) {
				offMenu2s.transform.SetLocalPositionX(-50.0f);
			}
			Transform offMenu2l = m_Grids[2].gameObject.transform.FindChild("01/Label");
			if (offMenu2l != null) {
				offMenu2l.transform.SetLocalPositionX(11.0f);
			}
			Transform offMenu3s = m_Grids[2].gameObject.transform.FindChild("02/Sprite");
			if (offMenu3s != null) {
				offMenu3s.transform.SetLocalPositionX(-50.0f);
			}
			Transform offMenu3l = m_Grids[2].gameObject.transform.FindChild("02/Label");
			if (offMenu3l != null) {
				offMenu3l.transform.SetLocalPositionX(11.0f);
			}
		}

		// フィルター
		for (int i = 1, max = 4; i < max; i++) {
			// Filter values 1 to 3 map to buttons 01 to 03. A filter that is in the list turns its
			// button gray and shows its Label OFF child.
			bool isOn = false;
			Color color = Color.white;

			if (m_FilterTypes.Contains((ConfigParam.FilterTypeMonsterBook)i)) {
				isOn = true;
				color = Color.gray;
			}

			GameObject buttonObj = m_Grids[0].transform.Find(i.ToString("D2")).gameObject;
			if (buttonObj) {
				buttonObj.transform.Find("Label OFF").gameObject.TrySetActive(isOn);
				buttonObj.GetComponent<UISprite>().color = color;
			}
		}

		// ソート
		Transform sortMenu = m_Grids[1].transform.Find(((int)m_SortType).ToString("D2"));
		// Sort type 2 selects the button named 02; if no such child exists, the cursor stays where
		// it is.
		if (sortMenu) {
			m_CursorSort.transform.position = sortMenu.position;
		}

		// ソート順
		Transform orderMenu = m_Grids[2].transform.Find(((int)(m_SortOrder + 1)).ToString("D2"));
		// Order buttons count from 01, so order value 0 moves the cursor to button 01;
		// OnButtonOrder subtracts the same 1.
		if (orderMenu) {
			m_CursorOrder.transform.position = orderMenu.position;
		}
	}

	/*****************************************************/
	private void OnButtonFilter(GameObject gameObject) { // フィルター
		// The button's two-digit name gives the filter value; a defined value is added to the list
		// if absent and removed if present.
		ConfigParam.FilterTypeMonsterBook type = (ConfigParam.FilterTypeMonsterBook)MonsterBookExtension.Methods.Atoi(gameObject.name, 0);
		if (MonsterBookExtension.Methods.IsDefined(type)) {
			if (m_FilterTypes.Contains(type)) {
				m_FilterTypes.Remove(type);
			} else {
				m_FilterTypes.Add(type);
			}

			this.UpdateMenu();
		}
	}

	private void OnButtonSort(GameObject gameObject) { // ソート
		ConfigParam.SortTypeMonsterBook type = (ConfigParam.SortTypeMonsterBook)MonsterBookExtension.Methods.Atoi(gameObject.name, 0);
		if (MonsterBookExtension.Methods.IsDefined(type)) {
			m_SortType = type;

			this.UpdateMenu();
		}
	}

	private void OnButtonOrder(GameObject gameObject) { // ソート順
		ConfigParam.SortOrder type = (ConfigParam.SortOrder)(MonsterBookExtension.Methods.Atoi(gameObject.name, 0) - 1);
		if (MonsterBookExtension.Methods.IsDefined(type)) {
			m_SortOrder = type;

			this.UpdateMenu();
		}
	}

	private void OnButtonOk(GameObject gameObject) { // OK
		// [#37235] モニャ図鑑：フィルターの選択履歴がセーブデータに反映されない （対応処理）
		if (m_FilterTypes.Count == 3) {
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, MonsterBookExtension.Methods.GetMessage(Message.Common_msg.MONSTER_BOOK_FILTER_WARNING));
			return;
		}

		this.Close();

		// Hands over the stored list itself, not a copy.
		Util.SafeInvoke(m_CloseHandler, m_SortType, m_SortOrder, m_FilterTypes);
	}
}
