using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The soul board of one unit: its skill tree, the boards set on it and the menu bar over them
/// (UI_UnitEnhanceTreeMenu). It loads the unit's detail, skills and boards, builds one item per
/// skill, and performs the learns, board changes and limit break results the menu asks for,
/// keeping the player's cards, decks, soul, crystals and items up to date.
/// </summary>
public class UI_UnitEnhanceTree : MonoBehaviour
{
	/// <summary>Request body of the unit's detail, skill and board lists.</summary>
	public class UnitSendParam
	{
		public string ucId;
	}

	private const string ITEM_PREFAB_PATH = "UI/Prefabs/SoulBoard/UI_UnitEnhanceTreeItem";
	private const float ITEM_SPACE = 120f;

	[SerializeField]
	private Transform m_SoulBoardRoot;
	[SerializeField]
	private Transform m_ExBoardRoot;
	[SerializeField]
	private GameObject m_FadeObject;
	[SerializeField]
	private string m_DescriptionUrl = "help/exsoulboard";

	public UnitModel.Param m_Unit;
	public DeckUserCardDetailModel.CardDetail m_CardDetail;
	public ExBoardTreeListModel.Board m_ExBoard;
	public List<SkillTreeListModel.Skill> m_Skills = new List<SkillTreeListModel.Skill>();
	public List<UI_UnitEnhanceTreeItem> m_UnitEnhanceTreeItems = new List<UI_UnitEnhanceTreeItem>();
	public UI_UnitEnhanceTreeItem m_StartItem;
	public List<DeckExceedModel.ExceedAddParam> m_ExceedAddParams = new List<DeckExceedModel.ExceedAddParam>();
	public List<DeckExceedModel.ExceedCost> m_ExceedCosts = new List<DeckExceedModel.ExceedCost>();
	public int m_allSkillOpenItemId;
	public string m_allSkillOpenItemHelpUrl = string.Empty;
	public bool m_canUseAllSkillOpenItem;
	public bool m_isAllSkillsOpen;

	private UI_UnitEnhanceTreeMenu m_Menu;
	private Player m_Chara;
	private Action m_OnClose;
	private bool m_IsExBoardOpen;
	private int m_ExBoardSkillSlot = -1;

	public bool CanLvMaxWithoutAwake { get; private set; }
	public bool CanGetRainbowTicket { get; private set; }
	public UI_UnitEnhanceTreeMenu Menu { get { return m_Menu; } }

	/// <summary>
	/// Opens the board of unit; chara is the model shown beside the menu. onClose runs after back.
	/// </summary>
	public void Open(UnitModel.Param unit, Player chara, Action onClose)
	{
		m_Unit = unit;
		m_Chara = chara;
		m_OnClose = onClose;
		var param = new UnitSendParam();
		param.ucId = unit.ucId;
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<UnitSendParam, DeckUserCardDetailModel>(DeckUserCardDetailModel.URL, param, (DeckUserCardDetailModel detail) =>
		{
			if (!CheckError(detail.Error)) return;
			m_CardDetail = detail.result.cardDetail;
			m_ExceedAddParams = detail.result.exceedAddParams;
			m_ExceedCosts = detail.result.exceedCosts;
			m_allSkillOpenItemId = detail.result.allSkillOpenItemId;
			m_allSkillOpenItemHelpUrl = detail.result.allSkillOpenItemHelpUrl;
			m_canUseAllSkillOpenItem = detail.result.canUseAllSkillOpenItem;
			m_isAllSkillsOpen = detail.result.isAllSkillsOpen;
			CanLvMaxWithoutAwake = detail.result.canLvMaxWithoutAwake;
			CanGetRainbowTicket = detail.result.canGetRainbowTicket;
			Singleton<NetworkManager>.I.Request<UnitSendParam, SkillTreeListModel>(SkillTreeListModel.URL, param, (SkillTreeListModel tree) =>
			{
				if (!CheckError(tree.Error)) return;
				m_Skills = tree.result.skills;
				Singleton<NetworkManager>.I.Request<UnitSendParam, ExBoardTreeListModel>(ExBoardTreeListModel.URL, param, (ExBoardTreeListModel board) =>
				{
					if (!CheckError(board.Error)) return;
					m_ExBoard = board.result.board;
					Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
					BuildTree();
					OpenSoulBoard();
					m_Menu = UI_UnitEnhanceTreeMenu.Create(transform);
					m_Menu.EnableFullOpenExBoard(m_isAllSkillsOpen);
					foreach (var item in m_UnitEnhanceTreeItems)
					{
						item.SetMenu(m_Menu);
					}
					m_Menu.Open(this, m_Chara, m_Unit);
				});
			});
		});
	}

	private bool CheckError(App.Network.Error error)
	{
		if (error == App.Network.Error.None)
		{
			return true;
		}
		Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
		Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, error, (Dialog.Result r) => Close());
		return false;
	}

	/// <summary>
	/// One item per skill, each linked to the skill before it (prevNo): the soul board's, then the
	/// board slots'.
	/// </summary>
	private void BuildTree()
	{
		foreach (var item in m_UnitEnhanceTreeItems)
		{
			Destroy(item.gameObject);
		}
		m_UnitEnhanceTreeItems.Clear();
		AddItems(m_Skills, m_SoulBoardRoot, UI_UnitEnhanceTreeMenu.MenuType.Skill, -1);
		m_StartItem = m_UnitEnhanceTreeItems.Find(i => i.m_PrevItem == null);
		BuildExBoard();
	}

	/// <summary>
	/// The board slots' items, made again from m_ExBoard: a row a slot, up and right of the board's
	/// centre so that a tap edits the slot itself.
	/// </summary>
	private void BuildExBoard()
	{
		foreach (var item in m_UnitEnhanceTreeItems.FindAll(i => i.m_ExboardSlot >= 0))
		{
			Destroy(item.gameObject);
			m_UnitEnhanceTreeItems.Remove(item);
		}
		foreach (var slot in m_ExBoard.slots)
		{
			AddItems(slot.skills, m_ExBoardRoot, UI_UnitEnhanceTreeMenu.MenuType.ExBoard, slot.slotNo);
		}
	}

	/// <summary>
	/// Items of one board's skills under root, laid out by number (the soul board five a row) and
	/// linked to the skill before them.
	/// </summary>
	private void AddItems(List<SkillTreeListModel.Skill> skills, Transform root, UI_UnitEnhanceTreeMenu.MenuType menuType, int exboardSlot)
	{
		var byNo = new Dictionary<int, UI_UnitEnhanceTreeItem>();
		var items = new List<UI_UnitEnhanceTreeItem>();
		for (int i = 0; i < skills.Count; i++)
		{
			var skill = skills[i];
			var itemObject = Instantiate(Resources.Load(ITEM_PREFAB_PATH)) as GameObject;
			itemObject.transform.parent = root;
			itemObject.transform.localScale = Vector3.one;
			itemObject.transform.localPosition = exboardSlot < 0 ? new Vector3((i % 5) * ITEM_SPACE, -(i / 5) * ITEM_SPACE, 0f) : new Vector3(i * ITEM_SPACE, exboardSlot * ITEM_SPACE, 0f);
			var item = itemObject.GetComponent<UI_UnitEnhanceTreeItem>();
			item.Setup(skill, menuType, exboardSlot);
			item.SetMenu(m_Menu);
			items.Add(item);
			byNo[skill.no] = item;
		}
		foreach (var item in items)
		{
			UI_UnitEnhanceTreeItem prev;
			item.m_PrevItem = byNo.TryGetValue(item.m_Skill.prevNo, out prev) && prev != item ? prev : null;
		}
		m_UnitEnhanceTreeItems.AddRange(items);
	}

	/// <summary>
	/// Redraws every skill; a locked skill whose skill before it is learned becomes learnable.
	/// </summary>
	public void UpdateViewAll()
	{
		foreach (var item in m_UnitEnhanceTreeItems)
		{
			if (item.m_Skill.LearnStatus == SkillTreeListModel.Skill.LearnStatusIndex.Locked && (item.m_PrevItem == null || item.m_PrevItem.IsLearned))
			{
				item.m_Skill.LearnStatus = SkillTreeListModel.Skill.LearnStatusIndex.Learnable;
			}
			item.UpdateView();
		}
	}

	#region Learn

	private SkillTreeListModel.Skill FindSkill(int no)
	{
		return m_Skills.Find(s => s != null && s.no == no);
	}

	public void RequestLearnSkill(SkillTreeLearnSkillSendParam param, Action<bool> onComplete)
	{
		SendLearn(SkillTreeLearnSkillModel.URL, param, onComplete);
	}

	public void RequestLearnSkills(SkillTreeLearnSkillsSendParam param, Action<bool> onComplete)
	{
		SendLearn(SkillTreeLearnSkillModel.URL, param, onComplete);
	}

	private void SendLearn<T>(string url, T param, Action<bool> onComplete)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<T, SkillTreeLearnSkillModel>(url, param, (SkillTreeLearnSkillModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, (Dialog.Result r) => onComplete(false));
				return;
			}
			ApplyLearnResult(ret.result.card, ret.result.userStatus, ret.result.items);
			onComplete(true);
		});
	}

	public void RequestLearnExBoardSkill(ExBoardLearnSkillSendParam param, int slot, Action<bool> onComplete)
	{
		SendExBoardLearn(param, onComplete);
	}

	public void RequestLearnExBoardSkill(ExBoardLearnSkillsSendParam param, int slot, Action<bool> onComplete)
	{
		SendExBoardLearn(param, onComplete);
	}

	private void SendExBoardLearn<T>(T param, Action<bool> onComplete)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<T, ExBoardLearnSkillModel>(ExBoardLearnSkillModel.URL, param, (ExBoardLearnSkillModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, (Dialog.Result r) => onComplete(false));
				return;
			}
			if (ret.result.board != null)
			{
				m_ExBoard = ret.result.board;
			}
			ApplyLearnResult(ret.result.card, ret.result.userStatus, ret.result.items);
			onComplete(true);
		});
	}

	/// <summary>
	/// The learned card replaces the unit's card in the stock and in every deck; soul, crystals
	/// and items are the server's.
	/// </summary>
	private void ApplyLearnResult(CardModel.Param card, UserStatusModel.Param status, List<ItemModel.Param> items)
	{
		var player = Singleton<GlobalDataManager>.I.m_Player;
		if (card != null)
		{
			int index = player.stockCards.FindIndex(c => c.ucId == card.ucId);
			if (index >= 0)
			{
				player.stockCards[index] = card;
			}
			player.RefreshDecks();
			m_Unit.Card = card;
		}
		if (status != null)
		{
			int deckNo = player.status.deckNo;
			player.status = status;
			player.status.deckNo = deckNo;
		}
		if (items != null)
		{
			player.stockItems = items;
		}
	}

	/// <summary>
	/// During the tutorial the first learn unlocks the next step, which the menus show.
	/// </summary>
	public void TutorialEnhance()
	{
		if (Singleton<GlobalDataManager>.I.m_Tutorial.IsTutorial() && Singleton<OutGameManager>.IsValid())
		{
			Singleton<OutGameManager>.I.Menu.RefreshBottomMenu();
		}
	}

	#endregion

	#region Boards

	public bool IsOpenExBoard()
	{
		return m_ExBoard != null;
	}

	public void OpenExBoard()
	{
		m_IsExBoardOpen = true;
		m_SoulBoardRoot.gameObject.SetActive(false);
		m_ExBoardRoot.gameObject.SetActive(true);
	}

	public void OpenSoulBoard()
	{
		m_IsExBoardOpen = false;
		m_ExBoardSkillSlot = -1;
		m_SoulBoardRoot.gameObject.SetActive(true);
		m_ExBoardRoot.gameObject.SetActive(false);
	}

	public bool IsExBoardMode { get { return m_IsExBoardOpen; } }

	public void EditExBoardEnd()
	{
		m_ExBoardSkillSlot = -1;
	}

	public void OpenExBoardSkillStart(int slot)
	{
		m_ExBoardSkillSlot = slot;
	}

	public void OpenExBoardSkillEnd()
	{
		m_ExBoardSkillSlot = -1;
	}

	public List<UI_UnitEnhanceTreeItem> GetExboradAllItems(int slot)
	{
		return m_UnitEnhanceTreeItems.FindAll(i => i.m_ExboardSlot == slot);
	}

	/// <summary>A board is at its maximum once every skill on it is learned.</summary>
	public bool isExBoardMaxLv(int slot)
	{
		return GetExboradAllItems(slot).TrueForAll(i => i.IsLearned);
	}

	public void PlayExBoardMaxLv(int slot, Action onComplete)
	{
		Util.SafeInvoke(onComplete);
	}

	public void RemoveExBoard(int slotIndex, Action onComplete)
	{
		m_Unit.ExBoard.SetExBoard(slotIndex, null);
		Util.SafeInvoke(onComplete);
	}

	public void EquipExBoard(int slotIndex, ExBoardModel.Param exboard, Action onComplete)
	{
		m_Unit.ExBoard.SetExBoard(slotIndex, exboard);
		BuildExBoard();
		Util.SafeInvoke(onComplete);
	}

	/// <summary>A slot opened with an item starts empty.</summary>
	public void ReleseExBoard(int slotIndex, Action onComplete)
	{
		m_Unit.ExBoard.SetExBoard(slotIndex, null);
		Util.SafeInvoke(onComplete);
	}

	#endregion

	public void PlayLimitBreakScene(Action onComplete, int beforeExceedCount, int afterExceedCount)
	{
		Util.SafeInvoke(onComplete);
	}

	public void OpenDescription()
	{
		if (!string.IsNullOrEmpty(m_DescriptionUrl))
		{
			Singleton<NotificationManager>.I.Open(GlobalDataManager.GetNotificationUrl(m_DescriptionUrl), null, true);
		}
	}

	/// <summary>Ends the dimming shown while a detail is open.</summary>
	public void EndFade()
	{
		if (m_FadeObject != null)
		{
			m_FadeObject.SetActive(false);
		}
	}

	public void Close()
	{
		if (m_Menu != null)
		{
			m_Menu.Close();
			Destroy(m_Menu.gameObject);
			m_Menu = null;
		}
		Action onClose = m_OnClose;
		m_OnClose = null;
		Util.SafeInvoke(onClose);
	}
}
