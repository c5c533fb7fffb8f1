using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using ServerDataDefine;

/// <summary>
/// Lists the player's EX brave boards ten per page in a persisted sort order, and equips or removes
/// a board on one unit's four slots through a server request whose result goes back through the
/// close callback.
/// </summary>
public class UI_ExBoard : MonoBehaviour
{
	[SerializeField] UIPanel m_ExBoardList;
	[SerializeField] UILabel m_LabelSortTitle;
	[SerializeField] UILabel m_LabelNotFound;
	[SerializeField] UIButton m_ButtonRemove;
	[SerializeField] UILabel m_LabelPageNum;
	[SerializeField] UIButton m_ButtonLeft;
	[SerializeField] UIButton m_ButtonRight;

	/// <summary>
	/// Page size: CreateExBoardList shows at most this many items, and UpdateExBoardList divides
	/// the board count by it to get the page count.
	/// </summary>
	static int m_ExBoardMaxListNum = 10;

	/// <summary>
	/// Items for the visible page only; CreateExBoardList destroys and rebuilds them each time it
	/// runs.
	/// </summary>
	List<UI_ExBoardListItem> m_ExBoardListItems = new List<UI_ExBoardListItem>();
	/// <summary>
	/// Sorted copy of stockFragments that CreateExBoardList slices into pages.
	/// </summary>
	List<ExBoardModel.Param> m_ExBoardModelList = new List<ExBoardModel.Param>();

	/// <summary>
	/// Receives (removal flag, 1-based start slot, board, board tree from the server); closing
	/// without a request passes false, 0, null, null.
	/// </summary>
	Action<bool, int, ExBoardModel.Param, ExBoardTreeListModel.Board> m_OnClose;

	UnitModel.Param				m_Unit;
	/// <summary>
	/// True means the 0-based slot can take the new board; Open starts from the card data and then
	/// adjusts it for boards spanning several slots.
	/// </summary>
	bool[]						m_SlotEmpty;		// [0]=1枠, [1]=2枠, [2]=3枠, [3]=4枠
	/// <summary>
	/// Largest board size that fits from the set slot, 1 to 4; each board's Size is compared with
	/// it to get bSizeOK.
	/// </summary>
	int 						m_SlotMaxSize;
	CardModel.Param 			charaCard;
	/// <summary>
	/// Ring order of 0-based slots: 1→2→4→3→1. A board of Size n at ring position p covers
	/// positions p to p+n-1 modulo 4, and every wrap-around walk below uses this array.
	/// </summary>
	static readonly int[]		roundindex = new int[] {0, 1, 3, 2};

	/// <summary>
	/// Sort type and order live in the common save data, so the choice carries over between
	/// openings.
	/// </summary>
	ConfigModel.Param.SortTypeExBoard m_sortTypeExBoard{
		get{ return Singleton<GlobalDataManager>.I.m_CommonSaveData.sort_v2.exboardType; }
		set{ Singleton<GlobalDataManager>.I.m_CommonSaveData.sort_v2.exboardType = value; }
	}
	ConfigModel.Param.SortOrder m_sortOrderExBoard{
		get{ return Singleton<GlobalDataManager>.I.m_CommonSaveData.sort_v2.exboardOrder; }
		set{ Singleton<GlobalDataManager>.I.m_CommonSaveData.sort_v2.exboardOrder = value; }
	}

	/// <summary>
	/// Both slot numbers are 1-based; every use subtracts 1 before indexing slots.
	/// </summary>
	int	m_ExBoardSelectSlot;
	int	m_ExBoardSetSlot;
	/// <summary>
	/// Zero-based page index.
	/// </summary>
	int	m_ExBoardCurrentPage;
	int	m_ExBoardMaxPage;

	UI_ExBoardSortList m_ExBoardSortList;

	/// <summary>
	/// Board on the set slot, refreshed by Open_Impl; RequestEquipExBoard compares its Size with
	/// the incoming board.
	/// </summary>
	ExBoardModel.Param	m_Exboard;

	//--------------------------------------------------------------------------------
	// life cycle
	//--------------------------------------------------------------------------------
	void OnDestroy()
	{
		// リストを削除する
		DestroyList();

		// Cacheしている並び替えパネルを削除する
		if (m_ExBoardSortList != null) {
			Destroy(m_ExBoardSortList.gameObject);
			m_ExBoardSortList = null;
		}
	}

	//--------------------------------------------------------------------------------
	// public method
	//--------------------------------------------------------------------------------
	public void Open(UnitModel.Param unit, int slot, int setSlot, Action<bool, int, ExBoardModel.Param, ExBoardTreeListModel.Board> onClose)
	{
		m_Unit				= unit;
		m_ExBoardSelectSlot	= slot;	//タップした枠
		m_ExBoardSetSlot	= setSlot;	//最初にセットする枠
		m_OnClose			= onClose;

		// 空き枠を確認する
		CardModel.Param				stockcard = Singleton<GlobalDataManager>.I.m_Player.stockCards.Find(o => o.ucId == unit.ucId);
		// A slot counts as free when the card reports "0" for it.
		m_SlotEmpty = new bool[] {
			stockcard.fSlot1 == "0",
			stockcard.fSlot2 == "0",
			stockcard.fSlot3 == "0",
			stockcard.fSlot4 == "0",
		};

		for (int i=0; i<m_SlotEmpty.Length; i++) {
			// セットされているEXブレイブボードを取得する
			ExBoardModel.Param exboard = m_Unit.ExBoard.GetExBoard(roundindex[i]);
			if (exboard == null)
				continue;

			// The board on the set slot is about to be replaced, so all slots it covers are freed.
			// Example: a size-2 board at slot 4 (ring position 2) frees slots 4 and 3.
			if (setSlot - 1 == roundindex[i]) {
				// 一番最初に調べた枠
				for (int j=0; j<exboard.Size; j++) {
					int	register = roundindex[(i+j) % roundindex.Length];
					m_SlotEmpty[register] = true;
				}
			}
			else {
				// 上書きされた場合
				for (int j=1; j<exboard.Size; j++) {
					// Any other board keeps its start slot as reported and blocks the next Size-1
					// ring positions. Example: a size-2 board at slot 1 (position 0) marks slot 2
					// taken.
					int	register = roundindex[(i+j) % roundindex.Length];
					m_SlotEmpty[register] = false;
				}
			}
		}

		// 現在の空き枠数を数える
		m_SlotMaxSize = 1;
		// Each case adds the set slot's two ring neighbours, and counts the opposite slot only
		// once a neighbour was added, since it is reachable only through one. Example: set slot 1
		// with free = {T,F,T,T}: slot 2 taken, slot 3 free gives 2, slot 4 free with size above 1
		// gives 3.
		switch (m_ExBoardSetSlot - 1) {
		case 0:
			if (m_SlotEmpty[1])	m_SlotMaxSize += 1;
			if (m_SlotEmpty[2])	m_SlotMaxSize += 1;
			if (m_SlotEmpty[3]) {
				if (m_SlotMaxSize > 1)	m_SlotMaxSize += 1;
			}
			break;
		case 1:
			if (m_SlotEmpty[0])	m_SlotMaxSize += 1;
			if (m_SlotEmpty[3])	m_SlotMaxSize += 1;
			if (m_SlotEmpty[2]) {
				if (m_SlotMaxSize > 1)	m_SlotMaxSize += 1;
			}
			break;
		case 2:
			if (m_SlotEmpty[0])	m_SlotMaxSize += 1;
			if (m_SlotEmpty[3])	m_SlotMaxSize += 1;
			if (m_SlotEmpty[1]) {
				if (m_SlotMaxSize > 1)	m_SlotMaxSize += 1;
			}
			break;
		case 3:
			if (m_SlotEmpty[1])	m_SlotMaxSize += 1;
			if (m_SlotEmpty[2])	m_SlotMaxSize += 1;
			if (m_SlotEmpty[0]) {
				if (m_SlotMaxSize > 1)	m_SlotMaxSize += 1;
			}
			break;
		}
		Open_Impl();
	}

	void Open_Impl()
	{
		foreach (UI_ExBoardListItem item in m_ExBoardListItems){
			Destroy(item.gameObject);
		}
		m_ExBoardListItems.Clear();

		// セットされているEXブレイブボードを調べる
		m_Exboard = m_Unit.ExBoard.GetExBoard(m_ExBoardSetSlot - 1);

		// Remove is disabled when no board sits on the set slot or its UfId is 0, the same test
		// the "Button Remove" handler uses.
		if (m_Exboard == null || m_Exboard.UfId == 0) {
			// 外す のボタンを無効にする
			m_ButtonRemove.enabled = false;
			foreach (UISprite sprite in m_ButtonRemove.GetComponentsInChildren<UISprite>()) {
				sprite.color = m_ButtonRemove.disabledColor;
			}
		}

		Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
		Util.ClearPanelScroll(m_ExBoardList, Vector3.zero);

		UpdateExBoardList();
	}

	void UpdateExBoardList()
	{
		List<ExBoardModel.Param> exboardList = Singleton<GlobalDataManager>.I.m_Player.stockFragments;

		// Page count is the ceiling of count/10 with a minimum of one: 25 boards give 2 then 3, 20
		// give 2, 0 give 1.
		m_ExBoardMaxPage = exboardList.Count / m_ExBoardMaxListNum;
		if (m_ExBoardMaxPage == 0 || exboardList.Count % m_ExBoardMaxListNum != 0) {
			m_ExBoardMaxPage +=1;
		}
		m_LabelNotFound.gameObject.SetActive(exboardList.Count <= 0);

		SetExBoardPage();

		// Sorting must run before CreateExBoardList, which reads m_ExBoardModelList.
		sortExecute(exboardList);
		CreateExBoardList();

		// ソートのタイトルラベル表示
		m_LabelSortTitle.text = SortTypeToMessage(m_sortTypeExBoard);
	}


	// EXブレイブボードを装備する
	void RequestEquipExBoard(ExBoardModel.Param exboard)
	{
		DeckUpdateFragmentSendParam param = new DeckUpdateFragmentSendParam();
		param.ucId = m_Unit.ucId;
		// A null board means removal, sent as ufId "0" with size 1.
		param.ufId = exboard == null ? "0" : exboard.ufId;

		int nSize = exboard == null ? 1 : exboard.Size;
		// nSlot is the 1-based start slot sent to the server.
		int nSlot;
		if (exboard == null) {
			nSlot = m_ExBoardSetSlot;	// はずす
		}
		else if (m_Exboard != null  &&  m_Exboard.Size == nSize) {
			nSlot = m_ExBoardSetSlot;	// サイズが同じ
		}
		else if (nSize == 1  ||  m_SlotMaxSize == 4){
			// A size-1 board fits the tapped slot, and with all four slots free any start works.
			nSlot = m_ExBoardSelectSlot;// サイズは1か、上書きできる枠は1が等しい
		}
		else {
			// 1でない場合にはどこか一箇所はすべて空いていることは保証されているので、
			// 置ける場所を検索する
			nSlot = m_ExBoardSelectSlot;	// とりあえず選択した枠にする
			if (nSize > 1) {
				int	selIndex = 0;
				for (int i=0; i<roundindex.Length; i++) {
					if (roundindex[i] == m_ExBoardSelectSlot - 1) {
						selIndex = i;
						break;
					}
				}
				// Walks forward from the tapped slot; at the first taken slot the start moves back
				// so the board ends just before it. Example: tapped slot 1 (position 0), size 3,
				// slot 2 taken: at i=1 the start becomes position (0-2+4)%4=2, so nSlot = 3+1 = 4
				// and the board covers slots 4, 3 and 1.
				for (int i=1; i<nSize; i++) {
					int	register = roundindex[(selIndex + i) % roundindex.Length];
					if (m_SlotEmpty[register] == false) {
						nSlot = roundindex[(selIndex - (nSize-i) + roundindex.Length) % roundindex.Length] + 1;
						break;
					}
				}
			}
		}
		param.slot = nSlot.ToString();
		
		// Runs on the server reply; only Error NONE takes the update path, anything else asks
		// whether to retry.
		System.Action<DeckUpdateExBoardModel> onSuccessRequest = delegate(DeckUpdateExBoardModel ret) {
			System.Action onProcessError = delegate()
			{
				List<CardModel.Param> cards = ret.result.afterCards;
				
				// stockFragmentsは最新で上書き
				Singleton<GlobalDataManager>.I.m_Player.stockFragments = ret.result.fragments;

				// sotckCardsの再設定
				foreach(CardModel.Param card in cards){
					// Cards are matched by UcId; a returned card without extendData keeps the
					// local card's, and cards not held locally are appended.
					int findIndex = Singleton<GlobalDataManager>.I.m_Player.stockCards.FindIndex(o => o.UcId == card.UcId);
					if(findIndex != -1){
						var orgCard = Singleton<GlobalDataManager>.I.m_Player.stockCards[findIndex];
						// extendDataは引き継ぐ
						if (orgCard != null && orgCard.extendData != null && card.extendData == null) {
							card.extendData = orgCard.extendData;
						}
						Singleton<GlobalDataManager>.I.m_Player.stockCards[findIndex] = card;
					}else{
						Singleton<GlobalDataManager>.I.m_Player.stockCards.Add(card);
					}
				}
				
				// Decks are rebuilt only after stockCards holds the new cards.
				Singleton<GlobalDataManager>.I.m_Player.RefreshDecks();
				
				// フロントコリジョンを解除
				Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
				
				// The first callback argument is true only for a removal.
				if (exboard == null) {
					m_OnClose(true, nSlot, null, ret.result.board);
				}
				else {
					m_OnClose(false, nSlot, exboard, ret.result.board);
				}
			};

			System.Action onErrorRequest = delegate() {
				// Yes resends the same board and slot choice; No leaves for the fatal scene.
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, delegate(Dialog.Result sel){
					if (sel == Dialog.Result.Yes) {
						RequestEquipExBoard(exboard);
					}
					else{
						SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
					}
				});
			};
			
			switch (ret.Error)
			{
			case App.Network.Error.NONE:
				onProcessError();
				break;
			default:
				onErrorRequest();
				break;
			}
		};

		// フロントコリジョンを有効
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		
		// The frontal collider set just above blocks input while the request is out; the update
		// path clears it again.
		Singleton<NetworkManager>.I.Request
			<DeckUpdateFragmentSendParam, DeckUpdateExBoardModel>
				(ServerDataDefine.DeckUpdateExBoardModel.URL,
				 param, onSuccessRequest );
	}


	//--------------------------------------------------------------------------------
	// handler
	//--------------------------------------------------------------------------------
	void OnButton (GameObject buttonObj)
	{
		switch (buttonObj.name) {
		// "Button Close" and any unlisted button name both close without changes.
		case "Button Close":
		default:
			if (m_OnClose != null) {
				m_OnClose(false, 0, null, null);
			}
			break;

		case "Button Remove":
			if (m_OnClose != null) {
				// セットされているEXブレイブボードを外すかチェック
				ExBoardModel.Param exboard = m_Unit.ExBoard.GetExBoard(m_ExBoardSetSlot - 1);
				// The confirmation appears only when there is a board to remove.
				if (exboard != null  &&  exboard.UfId != 0) {
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo,
																string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.EX_BOARD_REMOVE_QUESTION), exboard.name),
																delegate(Dialog.Result sel) {
						if (sel == Dialog.Result.Yes) {
							RequestEquipExBoard(null);
						}
					});
				}
			}
			break;

		case "Button Right":
			NextPage();
			break;

		case "Button Left":
			PrevPage();
			break;

		case "Button Sort":
			OpenSortList();
			break;
		}
	}

	public void OnEquipExBoard(ExBoardModel.Param exboard, bool bSizeOK)
	{
		// Checks run in order and the first match wins: already on this unit, rejected by
		// isSetSameExBoard for the tapped slot, too large, equipped on another unit, otherwise a
		// plain equip confirmation.
		if(exboard.isEquip && exboard.EqUcId == m_Unit.UcId){
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.EX_BOARD_EQUIPING), null);
		}else if( m_Unit.ExBoard.isSetSameExBoard(exboard.fId,m_ExBoardSelectSlot - 1) ){
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.EX_BOARD_NOT_SAME_BOARD), null);
		}else if (bSizeOK == false) {
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.EXBOARD_SIZE_OVER), null);
		}else if(exboard.isEquip && exboard.EqUcId != m_Unit.UcId){
			// The other unit's card is found by eqUcId; if it is exploring, only a notice is
			// shown, otherwise a swap is confirmed.
			charaCard = Singleton<GlobalDataManager>.I.m_Player.stockCards.Find(o => o.ucId == exboard.eqUcId);
			if (charaCard.IsInExplore) {
				string inExploreMessage = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.EXPLORE_DISABLE_WEAPON_EXPLORE_CARD);
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, inExploreMessage, null);
			}
			else {
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo,
				                                           string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.EX_BOARD_EQUIP_CONFIRM_SWAP), charaCard.name),
				                                           delegate(Dialog.Result sel){
					if (sel == Dialog.Result.Yes) {
						RequestEquipExBoard(exboard);
					}
				});
			}
		}else{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo,
			                                           string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.EX_BOARD_EQUIPf_QUESTION), exboard.name),
			                                           delegate(Dialog.Result sel){
				if (sel == Dialog.Result.Yes) {
					RequestEquipExBoard(exboard);
				}
			});			
		}
	}

	//--------------------------------------------------------------------------------
	// public method
	//--------------------------------------------------------------------------------
	public static string SortTypeToMessage (ConfigModel.Param.SortTypeExBoard type)
	{
		// Types without a case show the BLANK message.
		Message.Common_msg msg = Message.Common_msg.BLANK;
		switch (type) {
		case ConfigModel.Param.SortTypeExBoard.Date:	msg = Message.Common_msg.CMN_GET_DATE;	break;
		case ConfigModel.Param.SortTypeExBoard.Rare:	msg = Message.Common_msg.CMN_RARE;		break;
		case ConfigModel.Param.SortTypeExBoard.Cost:	msg = Message.Common_msg.CMN_COST;		break;
		case ConfigModel.Param.SortTypeExBoard.Hp:		msg = Message.Common_msg.CMN_HP; 		break;
		case ConfigModel.Param.SortTypeExBoard.Sp:		msg = Message.Common_msg.CMN_SP; 		break;
		case ConfigModel.Param.SortTypeExBoard.Atk:		msg = Message.Common_msg.CMN_ATK;		break;
		case ConfigModel.Param.SortTypeExBoard.Def:		msg = Message.Common_msg.CMN_DEF;		break;
		case ConfigModel.Param.SortTypeExBoard.Hit:		msg = Message.Common_msg.CMN_CRITICAL;	break;
		}

		return Singleton<MessageManager>.I.GetMessage(msg);
	}

	/// <summary>
	/// Maps a sort type to an int key, truncating stat values; types without a case sort by UfId
	/// like Date.
	/// </summary>
	protected Func<ExBoardModel.Param, int> SortTypeToSortFunc (ConfigModel.Param.SortTypeExBoard s)
	{
		switch (s) {
		case ConfigModel.Param.SortTypeExBoard.Date:	return w => (int)w.UfId;
		case ConfigModel.Param.SortTypeExBoard.Rare:	return w => w.rarity;
		case ConfigModel.Param.SortTypeExBoard.Cost:	return w => w.cost;
		case ConfigModel.Param.SortTypeExBoard.Hp:		return w => (int)w.hp;
		case ConfigModel.Param.SortTypeExBoard.Sp:		return w => (int)w.sp;
		case ConfigModel.Param.SortTypeExBoard.Atk:		return w => (int)w.atk;
		case ConfigModel.Param.SortTypeExBoard.Def:		return w => (int)w.def;
		case ConfigModel.Param.SortTypeExBoard.Hit:		return w => (int)w.hit;
		}
		return w => (int)w.UfId;
	}

	protected void sortExecute (List<ExBoardModel.Param> exboardList)
	{
		// 共通でソートは行う
		Func<ExBoardModel.Param, int> sortFunc = SortTypeToSortFunc(m_sortTypeExBoard);
		// LINQ OrderBy is stable, so boards with equal keys keep their stockFragments order.
		var wk_order = m_sortOrderExBoard == ConfigModel.Param.SortOrder.ASC ?
		exboardList.OrderBy(w => sortFunc.Invoke(w)) :
		exboardList.OrderByDescending(w => sortFunc.Invoke(w));

		m_ExBoardModelList.Clear();
		// ソート結果をリストに格納する
		if ( wk_order != null)
		{

			foreach ( var w in wk_order )
			{
				m_ExBoardModelList.Add(w);
			}
		}
	}

	void SetExBoardPage()
	{
		// ラベル
		string strPage = string.Format (Singleton<MessageManager>.I.GetMessage(Message.Common_msg.MUTUALFOLLOW_FOLLOW_COUNT), m_ExBoardCurrentPage + 1, m_ExBoardMaxPage);
		m_LabelPageNum.text = strPage;
		
		// ボタン
		m_ButtonLeft.collider.enabled  = m_ButtonLeft.isEnabled  = (m_ExBoardMaxPage > 1) && (m_ExBoardCurrentPage > 0);
		m_ButtonRight.collider.enabled = m_ButtonRight.isEnabled = (m_ExBoardMaxPage > 1) && (m_ExBoardCurrentPage < (m_ExBoardMaxPage - 1));
	}

	void NextPage()
	{
		// Guards keep the page inside 0 to m_ExBoardMaxPage-1.
		if (m_ExBoardCurrentPage >= m_ExBoardMaxPage - 1) {
			return;
		}
		
		m_ExBoardCurrentPage++;
		SetExBoardPage();
		CreateExBoardList();
	}
	
	void PrevPage()
	{
		if (m_ExBoardCurrentPage <= 0) {
			return;
		}
		
		m_ExBoardCurrentPage--;
		SetExBoardPage();
		CreateExBoardList();
	}

	void DestroyList()
	{
		for(int i=0; i<m_ExBoardListItems.Count; i++){
			UI_ExBoardListItem	item = m_ExBoardListItems[i];
			// Unity's null check also skips items whose object is already destroyed.
			if( item != null ) {
				Destroy(item.gameObject);
			}
		}

		m_ExBoardListItems.Clear();
	}
	
	void CreateExBoardList ()
	{
		Util.ClearPanelScroll(m_ExBoardList, Vector3.zero);

		DestroyList();

		for (int i=0; i<m_ExBoardModelList.Count; i++) {
			// Index into the sorted list: page 1 (second page), i=3 gives 13. The loop ends at the
			// list's end or after ten items.
			int dataindex = (m_ExBoardCurrentPage * m_ExBoardMaxListNum) + i;
			if (dataindex >= m_ExBoardModelList.Count) {
				break;
			}
			
			if (i == m_ExBoardMaxListNum) {
				break;
			}

			// 生成する
			GameObject kExBoardObject = Instantiate(Resources.Load("UI/Prefabs/UI_ExBoardListItem")) as GameObject;
			kExBoardObject.transform.parent	= m_ExBoardList.cachedTransform;
			kExBoardObject.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
			// Items stack downward from y=445 in steps of 190: i=2 sits at 65.
			kExBoardObject.transform.localPosition	= Vector3.up * 445f + Vector3.down * 190f * i;
			
			UI_ExBoardListItem item = kExBoardObject.GetComponent<UI_ExBoardListItem>();
			m_ExBoardListItems.Add(item);

			ExBoardModel.Param exboard = m_ExBoardModelList[dataindex];

			// The item gets whether the board fits and passes it back to OnEquipExBoard.
			bool	bSizeOK = m_SlotMaxSize >= exboard.Size;
			item.Setup(exboard, this, bSizeOK);
		}
	}

	void OpenSortList ()
	{
		// The sort panel is created once and reused; OnDestroy destroys it.
		if (m_ExBoardSortList == null) {
			GameObject wkExBoardSortListObject = Instantiate(Resources.Load("UI/Prefabs/UI_ExBoardSortList")) as GameObject;
			wkExBoardSortListObject.transform.parent	= this.transform;
			wkExBoardSortListObject.transform.localScale	= Vector3.one;
			wkExBoardSortListObject.transform.localPosition = Vector3.zero;

			m_ExBoardSortList = wkExBoardSortListObject.GetComponent<UI_ExBoardSortList>();
		}

		m_ExBoardSortList.gameObject.SetActive(true);
		m_ExBoardSortList.Open(m_sortTypeExBoard, m_sortOrderExBoard, (type, order) => {
			// Only a real change persists the settings, returns to the first page and rebuilds;
			// the panel hides either way.
			if (m_sortTypeExBoard != type || m_sortOrderExBoard != order)
			{
				m_sortTypeExBoard = type;
				m_sortOrderExBoard = order;
				m_ExBoardCurrentPage = 0;
				UpdateExBoardList();
			}
			
			m_ExBoardSortList.gameObject.SetActive(false);
		});	
	}

	/// <summary>
	/// Finds the start slot of a board covering the 0-based slot by looking back 1 to 3 ring
	/// positions; a board i positions back covers it when its Size exceeds i. Example: index 3
	/// (position 2) with a size-2 board at index 1 (position 1) returns 1. Otherwise returns the
	/// slot itself.
	/// </summary>
	public static int GetSetSlotIndex(UnitExBoardModel exBoard, int nSlotIndex)
	{
		// 4--2--1--3 の順に確認し、設定可能な枠を探す
		int	nSlotIndex1 = -1;
		for (int i=0; nSlotIndex1 == -1  &&  i<roundindex.Length; i++) {
			if (roundindex[i] == nSlotIndex)
				nSlotIndex1 = i;
		}
		for (int i=1; i<4; i++) {
			int	nChk = ((nSlotIndex1 - i) + roundindex.Length) % roundindex.Length;
			ExBoardModel.Param exboard = exBoard.GetExBoard(roundindex[nChk]);
			if (exboard != null  &&  exboard.Size > i) {
				return roundindex[nChk];
			}
		}
		return nSlotIndex;
	}

	public static int GetPrevSlotIndex(int prevCount, int nSlotIndex)
	{
		// 4--2--1--3 の順に戻る
		int	nSlotIndex1 = -1;
		for (int i=0; nSlotIndex1 == -1  &&  i<roundindex.Length; i++) {
			if (roundindex[i] == nSlotIndex)
				nSlotIndex1 = i;
		}
		// Steps back prevCount ring positions; prevCount from 0 to 4 keeps the sum non-negative
		// before the modulo. Example: prevCount 1 from index 0 (position 0) gives position 3,
		// index 2.
		int	nChk = ((nSlotIndex1 - prevCount) + roundindex.Length) % roundindex.Length;
		return roundindex[nChk];
	}
}
