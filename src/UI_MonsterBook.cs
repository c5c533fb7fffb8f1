/*
 * Runs the monster book screen from server pages. RequestList sends the page number with the
 * current sort and filters, loads thumbnails for the encountered monsters in the reply, and then
 * UpdateList rebuilds the grid from m_List. Tapping an encountered monster requests its detail,
 * fills the detail panel and marks it read. The sort menu reports back through OnSortClose, which
 * stores the new settings and reloads page 0. The view and photo buttons use the motion controller
 * to move the panels out and back. Sort, filters, page and cached thumbnails persist on this
 * object between requests.
 */
using System.Collections.Generic;
using UnityEngine;
using ConfigParam = ConfigModel.Param;

/// <summary>
/// The monster book scene: a page of the book's monsters (the ones met by name and picture, the
/// others as "?"), the detail of a met monster (description, race, resisted states, defeats and its
/// info steps), the sort and filter menu, the view that moves the panels away to show the monster,
/// and the photo mode.
/// </summary>
public class UI_MonsterBook : UIController
{
	[SerializeField] private Transform m_ListRoot;
	[SerializeField] private GameObject m_ItemOrigin;
	[SerializeField] private UILabel m_LabelCollection;
	[SerializeField] private UILabel m_LabelPage;
	[SerializeField] private GameObject m_Detail;
	[SerializeField] private UITexture m_DetailTexture;
	[SerializeField] private UILabel m_LabelName;
	[SerializeField] private UILabel m_LabelDescription;
	[SerializeField] private UILabel m_LabelRace;
	[SerializeField] private UILabel m_LabelStatusBlock;
	[SerializeField] private UILabel m_LabelDestroyNum;
	[SerializeField] private UI_MonsterBookStepController m_StepController;
	[SerializeField] private UI_MonsterBookSortList m_SortList;
	[SerializeField] private UI_MonsterBookMotionController m_MotionController;
	[SerializeField] private UI_MonsterBookPhoto m_Photo;
	[SerializeField] private MonsterBookCamera m_Camera;

	private const float ITEM_OFFSET_X = 160f;
	private const float ITEM_OFFSET_Y = -180f;
	private const int ITEM_COLUMNS = 3;

	private MonsterBook.MonsterListModel.Param m_List;
	private MonsterBook.MonsterInfo m_Selected;
	private Dictionary<string, Texture2D> m_Thumbnails = new Dictionary<string, Texture2D>();
	private List<GameObject> m_Items = new List<GameObject>();
	private int m_Page;
	private ConfigParam.SortTypeMonsterBook m_SortType = ConfigParam.SortTypeMonsterBook.Id;
	private ConfigParam.SortOrder m_SortOrder = ConfigParam.SortOrder.ASC;
	private List<ConfigParam.FilterTypeMonsterBook> m_FilterTypes = new List<ConfigParam.FilterTypeMonsterBook>();

	public MonsterBook.MonsterInfo Selected { get { return m_Selected; } }

	public override void Open(System.Action<bool> onComplete)
	{
		gameObject.SetActive(true);
		Singleton<OutGameManager>.I.Menu.OpenTopMenu();
		Singleton<OutGameManager>.I.Menu.OpenBottomMenu();
		// The template stays inactive; UpdateList activates each copy.
		m_ItemOrigin.SetActive(false);
		m_Detail.SetActive(false);
		m_Photo.gameObject.SetActive(false);
		m_Photo.SetMonsterBookCamera(m_Camera);
		// the photo mode moves the panels away while the camera shows the monster
		m_Photo.SetOpenHandler(photo => m_MotionController.Motion(UI_MonsterBookMotionController.MotionType.MoveOut));
		m_Photo.SetCloseHandler(() =>
		{
			m_Photo.gameObject.SetActive(false);
			m_MotionController.Motion(UI_MonsterBookMotionController.MotionType.MoveIn);
		});
		m_SortList.SetCloseHandler(OnSortClose);
		// onComplete gets true only after the first page and its thumbnails are in place.
		RequestList(0, onComplete);
	}

	public override void Close()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Reads a page of the book with the current sort and filters, then loads the pictures of the
	/// met monsters and lays the page out. A failed read offers a retry or leaves for the fatal scene.
	/// </summary>
	private void RequestList(int page, System.Action<bool> onComplete)
	{
		var send = new MonsterBook.MonsterListModel.SendParam();
		send.page = page;
		send.sortType = (int)m_SortType;
		// Descending is sent as 1 and ascending as 0.
		send.sortDesc = m_SortOrder == ConfigParam.SortOrder.DESC ? 1 : 0;
		send.filterList = m_FilterTypes.ConvertAll(f => (int)f);
		// Blocks input until the thumbnail load callback lifts it.
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<MonsterBook.MonsterListModel.SendParam, MonsterBook.MonsterListModel>(MonsterBook.MonsterListModel.URL, send, ret =>
		{
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, sel =>
				{
					// Yes retries the same page with the same callback, and anything else leaves
					// for the fatal scene.
					if (sel == Dialog.Result.Yes) RequestList(page, onComplete);
					else SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
				});
				return;
			}
			m_List = ret.Resolve().result;
			m_Page = m_List.page;
			// Only encountered monsters have pictures to load; the others show as question marks.
			var met = m_List.monsterList.FindAll(m => m.IsEncountered());
			Singleton<ResourceManager>.I.LoadAsyncRequest(met.GetThumbnailAssetsPath(), this, assets =>
			{
				Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
				foreach (var m in met)
				{
					string path = AssetModel.Monster.GetThumbnailAssetPath(m.id);
					// A failed load or a missing path leaves that monster without a thumbnail, but
					// the list is still drawn.
					if (assets.Error == App.Network.Error.None && assets.results.ContainsKey(path))
					{
						// Thumbnails are cached by path across pages and requests.
						m_Thumbnails[path] = assets.results[path].asset as Texture2D;
					}
				}
				UpdateList();
				Util.SafeInvoke(onComplete, true);
			}, false, false, true);
		});
	}

	private void UpdateList()
	{
		foreach (var item in m_Items)
		{
			Destroy(item);
		}
		m_Items.Clear();
		for (int i = 0; i < m_List.monsterList.Count; i++)
		{
			var monster = m_List.monsterList[i];
			var item = Instantiate(m_ItemOrigin) as GameObject;
			item.name = "Monster" + i;
			item.transform.parent = m_ListRoot;
			item.transform.localScale = Vector3.one;
			// Three columns, 160 units right and 180 down. Index 4 is column 1 and row 1, at (160,
			// -180).
			item.transform.localPosition = new Vector3(ITEM_OFFSET_X * (i % ITEM_COLUMNS), ITEM_OFFSET_Y * (i / ITEM_COLUMNS), 0f);
			item.SetActive(true);
			bool met = monster.IsEncountered();
			item.transform.Find("Label Name").GetComponent<UILabel>().text = met ? monster.GetName() : "?";
			item.transform.Find("Question").gameObject.SetActive(!met);
			// The new badge can only show for encountered monsters.
			item.transform.Find("New").gameObject.SetActive(met && monster.IsNew());
			var texture = item.transform.Find("Texture").GetComponent<UITexture>();
			texture.mainTexture = met ? Thumbnail(monster) : null;
			texture.gameObject.SetActive(met);
			m_Items.Add(item);
		}
		m_LabelCollection.text = string.Format("{0}/{1}", m_List.collectionNum, m_List.total);
		// The zero-based page is shown from 1, and the maximum shows as at least 1.
		m_LabelPage.text = string.Format("{0}/{1}", m_Page + 1, Mathf.Max(1, m_List.maxPage));
	}

	private Texture2D Thumbnail(MonsterBook.MonsterInfo monster)
	{
		Texture2D texture;
		// Returns null when the thumbnail was never loaded.
		m_Thumbnails.TryGetValue(AssetModel.Monster.GetThumbnailAssetPath(monster.id), out texture);
		return texture;
	}

	/// <summary>
	/// A met monster's detail; opening it tells the server its new info has been read.
	/// </summary>
	private void OpenDetail(MonsterBook.MonsterInfo monster)
	{
		var send = new MonsterBook.DetailModel.SendParam();
		send.id = monster.id;
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<MonsterBook.DetailModel.SendParam, MonsterBook.DetailModel>(MonsterBook.DetailModel.URL, send, ret =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				// On failure the detail stays closed and the selection is unchanged.
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error);
				return;
			}
			m_Selected = monster;
			m_DetailTexture.mainTexture = Thumbnail(monster);
			m_LabelName.text = monster.GetName();
			m_LabelDescription.text = monster.GetDescription();
			m_LabelRace.text = monster.GetMonsterRace();
			m_LabelStatusBlock.text = monster.GetStatusBlock();
			m_LabelDestroyNum.text = monster.GetDestroyNum();
			m_StepController.Setup(monster);
			// SetAsRead comes before UpdateList, so the redrawn grid sees the read state.
			monster.SetAsRead();
			m_Detail.SetActive(true);
			UpdateList();
		});
	}

	private void OnSortClose(ConfigParam.SortTypeMonsterBook sortType, ConfigParam.SortOrder sortOrder, List<ConfigParam.FilterTypeMonsterBook> filterTypes)
	{
		m_SortType = sortType;
		m_SortOrder = sortOrder;
		// Copies the filters, so later changes to the sort menu's list do not alter this one.
		m_FilterTypes = new List<ConfigParam.FilterTypeMonsterBook>(filterTypes);
		// A changed sort or filter restarts from the first page, with no completion callback.
		RequestList(0, null);
	}

	private void OnButtonItem(GameObject item)
	{
		// Indexes in m_Items match m_List.monsterList because UpdateList builds both in the same
		// order.
		int index = m_Items.IndexOf(item);
		// Monsters not yet met have no detail to open.
		if (index >= 0 && m_List.monsterList[index].IsEncountered())
		{
			OpenDetail(m_List.monsterList[index]);
		}
	}

	private void OnButton(GameObject button)
	{
		switch (button.name)
		{
		case "Button Back":
			SceneManager.ChangeOutGame(OutGameManager.Scene.Area);
			break;
		case "Button Sort":
			// The menu starts from the current settings, and its result arrives through
			// OnSortClose.
			m_SortList.SetSortType(m_SortType);
			m_SortList.SetSortOrder(m_SortOrder);
			m_SortList.SetFilterTypes(m_FilterTypes);
			m_SortList.Setup();
			break;
		case "Button Next":
			// maxPage counts pages, so the last zero-based page is maxPage - 1.
			if (m_Page + 1 < m_List.maxPage) RequestList(m_Page + 1, null);
			break;
		case "Button Prev":
			if (m_Page > 0) RequestList(m_Page - 1, null);
			break;
		case "Button Detail Close":
			m_Detail.SetActive(false);
			m_Selected = null;
			break;
		case "Button View":
			// the panels move away so the monster is seen whole
			m_MotionController.Motion(UI_MonsterBookMotionController.MotionType.MoveOut);
			break;
		case "Button View Return":
			m_MotionController.Motion(UI_MonsterBookMotionController.MotionType.MoveIn);
			break;
		case "Button Photo":
			m_Photo.gameObject.SetActive(true);
			m_Photo.Setup();
			break;
		}
	}
}
