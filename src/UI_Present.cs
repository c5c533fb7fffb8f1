/*
 * Runs a paged present box screen that loads one page of presents at a time from the server and
 * lets the player receive one present, the whole page, or a picked set. Open must be called first:
 * it restores the saved filter and sort settings into the filter dialog, requests page 0 using
 * those settings, and resets to Receive mode, which also creates the selection list. A successful
 * receive copies the returned player data into GlobalDataManager, shows a result dialog, and then,
 * once that dialog closes, refetches the full deck list before reloading the page. Any network
 * error goes through ReRequest, which repeats the same call or leaves for the fatal scene. The
 * common UI's FrontalCollider is switched on before each list or receive request and off once a
 * result has been applied.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Text = Message.Common_msg;

/// <summary>
/// All serialized references below must be assigned on the prefab, since no method checks them for
/// null except m_FilterDialog in GetSortOrder.
/// </summary>
public class UI_Present : MonoBehaviour
{
	//=========================================================================
	[SerializeField]
	UIPanel m_PresentList;
	[SerializeField]
	UILabel m_LabelNotFound;
	[SerializeField]
	UILabel m_LabelPage;
	[SerializeField]
	UILabel m_LabelPageTotal;
	[SerializeField]
	UIButton m_ButtonPageP;
	[SerializeField]
	UIButton m_ButtonPageM;
	[SerializeField]
	UIButton m_ButtonReceiveAll;
	[SerializeField]
	UIButton m_ButtonSelect;
	[SerializeField]
	UISprite m_SpriteReceiveAll;
	[SerializeField]
	UILabel m_LabelCount;
	[SerializeField]
	UIButton m_modeChangeButton;
	[SerializeField]
	UILabel m_LabelChangeSelect;
	[SerializeField]
	UILabel m_LabelChangeReceive;
	[SerializeField]
	UI_PresentPageJump m_PageJumpDialog;
	[SerializeField]
	UI_PresentFilter m_FilterDialog;
	[SerializeField]
	UIButton m_FilterButton;
	[SerializeField]
	UISprite m_FIlterButtonSprite;
	[SerializeField]
	UILabel m_FilterButtonLabel;
	//=========================================================================
	// プリセットフィルタボタンの画像・通常時
	private static readonly string FILTER_BUTTON_SPR_DEFAULT = "btn_normal";
	// プリセットフィルタボタンの画像・フィルタ使用中
	private static readonly string FILTER_BUTTON_SPR_FILTERED = "btn_normal3";

	// プレゼント項目のパネルでの初期表示位置Y座標
	private static readonly float PRESENT_ITEM_BASE_POS_Y = 150f;
	// プレゼント項目のパネルでの表示位置Y座標オフセット
	private static readonly float PRESENT_ITEM_OFFSET_Y = 160f;

	// フィルターボタンのテキストラベル名と表示する文言
	private static readonly string[,] FILTER_BUTTONS = new string[,]
	{
		{ "Button Chara/Label", "캐릭터" },
		{ "Button Gold/Label", "골드" },
		{ "Button Juel/Label", "쥬얼" },
		{ "Button Weapon/Label", "무기" },
		{ "Button Building/Label", "건물" },
		{ "Button Soul/Label", "소울" },
		{ "Button Accessory/Label", "액세서리" },
		{ "Button ExBord/Label", "스톤 보드" },
		{ "Button Stamp/Label", "스탬프" },
		{ "Button AdvancedJobItem/Label", "스피어" },
	};

	/// <summary>
	/// Clip region built in SetupLocalizeKr from the panel's current x and z plus fixed y and
	/// height.
	/// </summary>
	private Vector4 m_ScrollClipRangeKr;
	//=========================================================================
	private System.Action m_OnClose;
	//=========================================================================
	private List<PresentModel.Param> m_Presents = new List<PresentModel.Param>();
	/// <summary>
	/// One item per entry of m_Presents, destroyed and rebuilt on each UpdateView.
	/// </summary>
	private List<UI_PresentListItem> m_PresentListItems = new List<UI_PresentListItem>();
	/// <summary>
	/// Ids picked in SelectReceive mode; it is null until ChangeMode first runs, and
	/// SetSelectPresentList caps it at selectReceiveLimit.
	/// </summary>
	public List<string> m_SelectPresents;

	private int m_PageMaxImpl = 1;

	/// <summary>
	/// The setter keeps the value at least 1, so the clamp in RequestPresentList and the checks
	/// against m_PageMax-1 never use a negative bound; a server value of 0 becomes 1.
	/// </summary>
	private int m_PageMax
	{
		get { return m_PageMaxImpl; }
		set { m_PageMaxImpl = Mathf.Max(value, 1); }
	}

	/// <summary>
	/// Zero-based; labels and the page jump dialog show it plus one.
	/// </summary>
	private int m_PageNow;
	private int selectReceiveLimit = 20;
	public int SelectReceiveLimit
	{
		get
		{
			return selectReceiveLimit;
		}
	}

	private int m_FilteredPresentNum;

	private Mode m_mode = Mode.Receive;
	public Mode CurrentMode
	{
		get { return m_mode; }
	}
	//---------------------------------------------------------------
	public enum Mode
	{
		Receive = 0,
		SelectReceive,
		Max
	}
	//=========================================================================
	void Awake()
	{
		// Both page buttons stay off until UpdateView sets them from the first loaded page.
		this.m_ButtonPageP.isEnabled = false;
		this.m_ButtonPageM.isEnabled = false;
	}

	public void Open(System.Action onClose)
	{
		m_OnClose = onClose;
		m_PageJumpDialog.gameObject.TrySetActive(false);
		// Must run before Open_Impl, because RequestPresentList reads the filter dialog's hidden
		// types and sort order.
		InitializeFilterDialog();
		Open_Impl();
		SetupLocalizeKr();
	}

	void Open_Impl()
	{
		// Clears items left from an earlier opening before the new request.
		for (int i = 0; i < this.m_PresentListItems.Count; i++)
		{
			var it = this.m_PresentListItems[i];
			Destroy(it.gameObject);
		}
		this.m_PresentListItems.Clear();

		this.m_LabelNotFound.gameObject.SetActive(false);

		Singleton<UIManager>.I.CommonUI.FrontalCollider = false;

		// リクエストして表示を更新
		this.RequestPresentList(0);

		//受け取りモードに切り替え
		this.ChangeMode(Mode.Receive);
	}

	/// <summary>
	/// プリセットフィルタ選択ダイアログを初期化
	/// </summary>
	private void InitializeFilterDialog()
	{
		m_FilterDialog.gameObject.SetActive(false);
		// Without GlobalDataManager there is no save data, so the filter button is hidden and the
		// dialog gets no hidden types and descending order.
		if (!Singleton<GlobalDataManager>.IsValid())
		{
			InitializeFilterDialogDefault();
			return;
		}
		// プリセットフィルタ選択を初期化
		PresentModel.Param.TypeIndex[] hideFilterTypes
			= PresentModel.StringToFilterTypes(
				Singleton<GlobalDataManager>.I.m_CommonSaveData.GetPresentBoxHideFiltersString());

		// 旧仕様保存データからフィルタ情報を取得
		var oldHideFilterString = Singleton<GlobalDataManager>.I.m_CommonSaveData.GetPresentBoxFiltersString();
		// The conversion runs at most once, since the legacy string is emptied below. Example:
		// with all filters {A,B,C,D}, saved shown {A} and newer type {D}, the hidden set becomes
		// {B,C}.
		if (!string.IsNullOrEmpty(oldHideFilterString))
		{
			// SortOrderがない場合、元データを引き継がせる
			var allFilters = PresentModel.GetAllFilters();
            var NewFilters = allFilters.Where(t => (int)t >= 15);
			var hideFilterd = PresentModel.StringToFilterTypes(oldHideFilterString).Union(NewFilters);
			// The legacy string lists shown filters, so removing them (plus the newer types) from
			// all filters keeps the old selection; types that were not saved as shown become
			// hidden.
			hideFilterTypes = allFilters.Except(hideFilterd).ToArray();
			Singleton<GlobalDataManager>.I.m_CommonSaveData.SetPresentBoxFiltersString(string.Empty);
		}
		// The stored int is cast straight to SortOrder with no range check.
		int filterOrder = Singleton<GlobalDataManager>.I.m_CommonSaveData.GetPresentBoxSortOrder();
		m_FilterDialog.SetHideFilterAndSortOrder(hideFilterTypes, (PresentModel.Param.SortOrder)filterOrder);
		UpdateFilterButton();
	}

	private void InitializeFilterDialogDefault()
	{
		m_FilterButton.gameObject.TrySetActive(false);
		m_FilterDialog.SetHideFilterAndSortOrder(null, PresentModel.Param.SortOrder.Desc);
		UpdateFilterButton();
	}

	/// <summary>
	/// プリセットフィルタボタンの表示を更新
	/// </summary>
	private void UpdateFilterButton()
	{
		// The button counts as filtered when at least one type is hidden; the sort order does not
		// affect it.
		var isFiltered = m_FilterDialog.CurrentHideFilters().Length > 0;
		m_FIlterButtonSprite.spriteName = isFiltered ? FILTER_BUTTON_SPR_FILTERED : FILTER_BUTTON_SPR_DEFAULT;
		m_FilterButtonLabel.text = Singleton<MessageManager>.I.GetMessage(
			isFiltered ? Message.Common_msg.SYS_PROF_BUTTON_SET : Message.Common_msg.SYS_PROF_BUTTON_UNSET);
	}

	/// <summary>
	/// With bReposition the scroll goes back to zero; otherwise any SpringPanel on the list is
	/// destroyed so an active spring cannot move the rebuilt list.
	/// </summary>
	void UpdateView(bool bReposition)
	{
		// ポジションをゼロに初期化
		if (bReposition)
		{
			Util.ClearPanelScroll(this.m_PresentList, Vector3.zero);
		}
		else
		{
			var springs = this.m_PresentList.GetComponents<SpringPanel>();
			for (int i = 0, im = springs.Length; i < im; i++)
			{
				Destroy(springs[i]);
			}
		}

		for (int i = 0; i < this.m_PresentListItems.Count; i++)
		{
			var it = this.m_PresentListItems[i];
			Destroy(it.gameObject);
		}
		this.m_PresentListItems.Clear();

		// Reflects only this page's entries, not the filtered total.
		this.m_LabelNotFound.gameObject.SetActive(this.m_Presents.Count <= 0);

		var o = Resources.Load("UI/Prefabs/UI_PresentListItem");

		for (int i = 0; i < this.m_Presents.Count; i++)
		{
			var d = this.m_Presents[i];
			var go = Instantiate(o) as GameObject;
			go.transform.parent = this.m_PresentList.cachedTransform;
			go.transform.localScale = Vector3.one;
			// Items stack downward 160 apart from 150: index 0 at y 150, index 1 at -10, index 2
			// at -170.
			go.transform.localPosition = Vector3.up * PRESENT_ITEM_BASE_POS_Y
										+ Vector3.down * PRESENT_ITEM_OFFSET_Y * i;
			var lii = go.GetComponent<UI_PresentListItem>();
			this.m_PresentListItems.Add(lii);
			// Each item gets the single-item receive callback and this component, which it can use
			// for SetSelectPresentList and the current mode.
			lii.Open(d, RequestReceivePresent, this);
			lii.SetMode(m_mode);
		}

		this.m_LabelCount.text = string.Format("{0:#,0}", m_FilteredPresentNum);
		// The format leaves a trailing space that Trim removes; page index 0 shows "1".
		this.m_LabelPage.text = string.Format("{0:#,0} ", this.m_PageNow+1).Trim();
		this.m_LabelPageTotal.text = string.Format("{0:#,0}", m_PageMax);
		// Example: with m_PageMax 3, the next button is enabled on pages 0 and 1 and disabled on
		// page 2.
		this.m_ButtonPageP.collider.enabled = this.m_ButtonPageP.isEnabled = this.m_PageNow < this.m_PageMax-1;
		this.m_ButtonPageM.collider.enabled = this.m_ButtonPageM.isEnabled = this.m_PageNow > 0;
	}

	//依頼をリストに格納・削除する処理
	//isAdd　依頼をリストに加えるならtrue 不要リストなんならfalse
	public bool SetSelectPresentList(PresentModel.Param present, bool isAdd)
	{
		// Returns false only when a new id is added while the list already holds
		// selectReceiveLimit ids; re-adding a held id or removing an absent one changes nothing
		// and returns true.
		bool _returnValue = true;
		if (isAdd)
		{
			//選択リストにまだないなら
			if (!m_SelectPresents.Contains(present.id))
			{
				//選択リストが上限に達しているならfalseで返す
				if (m_SelectPresents.Count >= selectReceiveLimit)
				{
					_returnValue = false;
				}
				else
				{
					m_SelectPresents.Add(present.id);
				}
			}
		}
		else
		{
			if(m_SelectPresents.Contains(present.id))
				m_SelectPresents.Remove(present.id);
		}

		return _returnValue;
	}

	//プレゼントのリストをサーバーから取得する
	private void RequestPresentList(int page)
	{
		// Clamped against m_PageMax from the previous response: with m_PageMax 3, page -1 becomes
		// 0 and page 5 becomes 2.
		m_PageNow = Mathf.Clamp(page, 0, m_PageMax - 1);
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;

		var sendData = new PresentListSendParam();
		sendData.page = m_PageNow;
		sendData.filters = GetShowFilterTypeString();
		sendData.sortOrder = GetSortOrder();

		// On error the retry uses the caller's original page argument, which goes through the
		// clamp again.
		Singleton<NetworkManager>.I.Request<PresentListSendParam,PresentListModel>(PresentListModel.URL, sendData, (PresentListModel ret) =>
		{
			App.Network.Error err = ret.Error;
			switch(err)
			{
			case App.Network.Error.None:
				{
					// m_PageMax is set only here, so the clamp on the next request uses this
					// response's page count.
					m_Presents = ret.result.presents;
					GlobalDataManager.I.m_Player.status.presentNum = ret.result.userPresentNum;
					m_FilteredPresentNum = ret.result.filteredPresentNum;
					m_PageMax = ret.result.pageNumMax;

					if (OutGameManager.IsValid())
						OutGameManager.I.Menu.RefreshTopMenu();

					Singleton<UIManager>.I.CommonUI.FrontalCollider = false;

					// 表示を更新
					UpdateView(true);
				}
				break;
			default:
				this.ReRequest(ret, ()=>
				{
					this.RequestPresentList(page);
				});
				break;
			}
		});
	}

	/// <summary>
	/// 表示用フィルタ値の文字列を取得
	/// </summary>
	/// <returns></returns>
	private string GetShowFilterTypeString()
	{
		// The server is sent the shown types, computed as all types minus the hidden ones.
		var showFilters = PresentModel.GetAllFilters()
			.Except(m_FilterDialog.CurrentHideFilters()).ToArray();
		return PresentModel.FilterTypesToString(showFilters);
	}

	private int GetSortOrder()
	{
		// Falls back to ascending when no filter dialog is assigned, while
		// InitializeFilterDialogDefault uses descending.
		if (m_FilterDialog == null)
			return (int)PresentModel.Param.SortOrder.Asc;

		return (int) m_FilterDialog.CurrentSortOrder();
	}

	/// <summary>
	/// 指定のプレゼントを受け取るリクエスト
	/// </summary>
	/// <param name="item"></param>
	void RequestReceivePresent(UI_PresentListItem item)
	{
		// In SelectReceive mode an item's receive callback does nothing here; selection goes
		// through SetSelectPresentList.
		switch (this.m_mode)
		{
		case Mode.Receive:
			this.RequestReceivePresent(item.m_PresentData);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// 指定のプレゼントを受け取るリクエスト
	/// </summary>
	/// <param name="item"></param>
	void RequestReceivePresent(PresentModel.Param present)
	{
		// Wraps one present so single and page-wide receives share the list request below.
		var ps = new List<PresentModel.Param>();
		ps.Add(present);
		RequestReceivePresent(ps);
	}

	//一つずつにしようかと思ったけどサーバーの負荷を減らして一気に受け取る事にした。----------
	void RequestReceivePresent(List<PresentModel.Param> presents)
	{
		var sendParam = new PresentReceiveSendParam();
        for (int i = 0; i < presents.Count; i++)
		{
			var p = presents[i];
			sendParam.ids.Add(p.id);
		}

		System.Action<PresentReceiveModel> cb = (PresentReceiveModel ret) =>
		{
			App.Network.Error err = ret.Error;
			switch(err)
			{
			case App.Network.Error.None:
				{
					//--------------------------------------------
					GlobalDataManager.I.m_Player.status = ret.result.userStatus;
					GlobalDataManager.I.m_Player.addParameter = ret.result.addParameter;
					GlobalDataManager.I.m_Player.stockCards.AddRange(ret.result.userCards);
					GlobalDataManager.I.m_Player.stockWeapons.AddRange(ret.result.userWeapons);
					GlobalDataManager.I.m_Player.stockAccessories.AddRange(ret.result.userAccessories);
					GlobalDataManager.I.m_Player.stockFragments.AddRange(ret.result.userFragments);
					for (int i = 0; i < GlobalDataManager.I.m_Player.decks.Count; i++)
					{
						var d = GlobalDataManager.I.m_Player.decks[i];
						d.units.AddRange(ret.result.units);
					}

					GlobalDataManager.I.m_Player.RefreshDecks();

					if( ret.result.footerData != null )
					{
						GlobalDataManager.I.m_FooterData = ret.result.footerData;
					}

					// 表示されているミッション名は更新がないので、左メニューを再読込しないと正常に表示されない件への対策
					if( OutGameManager.IsValid() )
					{
						OutGameManager.I.Menu.RefreshTopMenu();
						OutGameManager.I.Menu.RefreshBottomMenu();
					}

					// タウンメニューが有効であればミッション完了状態を手動で再読込
					if( TownManager.IsValid() && Singleton<TownManager>.I.gameObject.activeSelf )
					{
						Singleton<TownManager>.I.UpdateTownInfo();
					}

					string msg = string.Empty;
					var presentsCount = ret.result.receivePresentNum;

					// The text depends on how many presents were received and on any jewel or item
					// conversion.
					msg = PresentReceiveDialog(ret);

					Singleton<SoundManager>.I.Play(SoundManager.SE.get2, false, 0);
					UIManager.I.CommonUI.OpenDialog(Dialog.Type.OK, msg, (Dialog.Result inputId) =>
					{
						this.RequestDeckAllList(() =>
						{
							Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
							// Runs after the dialog closes. If the received count is at least the
							// number of items on this page, the page is taken as emptied and one
							// page back is loaded: 5 items, 5 received on page 2 loads page 1,
							// while page 0 stays 0.
							if (this.m_PresentListItems.Count <= presentsCount)
							{
								if (this.m_PageNow > 0)
								{
									this.m_PageNow--;
								}
							}
							this.RequestPresentList(this.m_PageNow);
						});

					}, false);
					// Runs as soon as the dialog opens, before the player closes it; it drops the
					// received ids from m_Presents and clears the selection.
					this.RemovePresents(sendParam.ids);
				}
				break;
			default:
				this.ReRequest(ret, ()=>
				{
					// The retry sends the same presents again.
					this.RequestReceivePresent(presents);
				});
				break;
			}
		};

		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<PresentReceiveSendParam, PresentReceiveModel>(PresentReceiveModel.URL, sendParam, cb);
	}

	//個別受け取り処理
	private void RequestReceivePresent(List<string> presents)
	{
		var sendParam = new PresentReceiveSendParam();
		for(int i=0;i<presents.Count;i++)
		{
			// The ids are copied one by one into the request's list, which RemovePresents later
			// walks while the selection list itself is cleared.
			sendParam.ids.Add(presents[i]);
		}
		System.Action<PresentReceiveModel> cb = (PresentReceiveModel ret) =>
		{
			App.Network.Error err = ret.Error;
			switch (err)
			{
				case App.Network.Error.None:
					{
						//--------------------------------------------

						GlobalDataManager.I.m_Player.status = ret.result.userStatus;
						GlobalDataManager.I.m_Player.stockCards.AddRange(ret.result.userCards);
						GlobalDataManager.I.m_Player.stockWeapons.AddRange(ret.result.userWeapons);
						GlobalDataManager.I.m_Player.stockAccessories.AddRange(ret.result.userAccessories);
						GlobalDataManager.I.m_Player.stockFragments.AddRange(ret.result.userFragments);
						for (int i = 0; i < GlobalDataManager.I.m_Player.decks.Count; i++)
						{
							var d = GlobalDataManager.I.m_Player.decks[i];
							d.units.AddRange(ret.result.units);
						}

						GlobalDataManager.I.m_Player.RefreshDecks();

						if (ret.result.footerData != null)
						{
							GlobalDataManager.I.m_FooterData = ret.result.footerData;
						}

						// 表示されているミッション名は更新がないので、左メニューを再読込しないと正常に表示されない件への対策
						if (OutGameManager.IsValid())
						{
							OutGameManager.I.Menu.RefreshTopMenu();
							OutGameManager.I.Menu.RefreshBottomMenu();
						}

						// タウンメニューが有効であればミッション完了状態を手動で再読込
						if (TownManager.IsValid() && TownManager.I.gameObject.activeSelf)
						{
							TownManager.I.UpdateTownInfo();
						}

						string msg = string.Empty;
						var presentsCount = ret.result.receivePresentNum;

						msg = PresentReceiveDialog(ret);

						Singleton<SoundManager>.I.Play(SoundManager.SE.get2, false, 0);
						UIManager.I.CommonUI.OpenDialog(Dialog.Type.OK, msg, (Dialog.Result inputId) =>
						{
							this.RequestDeckAllList(() =>
							{
								Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
								if (this.m_PresentListItems.Count <= presentsCount)
								{
									if (this.m_PageNow > 0)
									{
										this.m_PageNow--;
									}
								}
								this.RequestPresentList(this.m_PageNow);
							});

						}, false);
						this.RemovePresents(sendParam.ids);
					}
					break;
				default:
					this.ReRequest(ret, () =>
					{
						// On error the selection has not been cleared yet, so the retry sends the
						// same ids.
						this.RequestReceivePresent(presents);
					});
					break;
			}
		};

		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<PresentReceiveSendParam, PresentReceiveModel>(PresentReceiveModel.URL, sendParam, cb);
	}

	/// <summary>
	/// 受領可能だったプレゼント内容に応じてダイアログ文言を生成する
	/// </summary>
	/// <param name="ret"></param>
	private string PresentReceiveDialog(PresentReceiveModel ret)
	{
		// Returns one of five texts: a warning for zero received; a plain count when nothing was
		// converted; item conversion lines whenever any item converted, even with jewels; one
		// jewel's name and amount; or several jewel names with their summed amount.
		int presentNum = ret.result.receivePresentNum;
		if (presentNum <= 0)
		{
			return Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SYS_PRESENT_WARN_NORECEIVE);
		}
		int jewelNum = ret.result.convertJewel.Count;
		int itemNum = ret.result.convertItem.Count;
		if (jewelNum <= 0 && itemNum <= 0)
		{
			return string.Format(
				Singleton<MessageManager>.I.GetMessage(Text.PRESENT_RESULT_RECEIVE),
				presentNum);
		}
		// NOTE:
		// どちらも存在する場合はアイテム化
		if (itemNum > 0)
		{
			var sb = new System.Text.StringBuilder();
			sb.AppendLine(string.Format(
				Singleton<MessageManager>.I.GetMessage(Text.PRESENT_RESULT_RECEIVE),
				presentNum));
			sb.AppendLine();
			sb.AppendLine(Singleton<MessageManager>.I.GetMessage(Text.PRESENT_CHANGE_MULTIPLE_TITLE));
			var changeMultiBody = Singleton<MessageManager>.I.GetMessage(Text.PRESENT_CHANGE_MULTIPLE);
			for (int i = 0; i < itemNum; i++)
			{
				var item = ret.result.convertItem[i];
				sb.AppendLine(string.Format(changeMultiBody, item.fromItemName, item.toItemName));
			}
			return sb.ToString();
		}
		// １種類のジュエル → { 文言, 受け取り数の合算 }
		if (jewelNum == 1)
		{
			var jewel = ret.result.convertJewel[0];
			return string.Format(Singleton<MessageManager>.I.GetMessage(Text.PRESENT_CHANGE_ONLY_JEWEL_RESULT_RECEIVE), jewel.name, jewel.num);
		}
		// 複数：ジュエルのみ
		var selling = string.Empty;
		var sumJewel = 0;
		for (int i = 0; i < jewelNum; i++)
		{
			// Example: jewels (a, 3) and (b, 5) give the text "a\nb\n\n" and the sum 8.
			selling += ret.result.convertJewel[i].name +"\n";
			sumJewel += ret.result.convertJewel[i].num;
		}
		selling += "\n";
		return string.Format(
			Singleton<MessageManager>.I.GetMessage(Text.PRESENT_CHANGE_JEWEL_RESULT_RECEIVE),
			selling, sumJewel);
	}

	/// <summary>
	/// Removes only the first entry matching each id; ids not on the page are ignored.
	/// </summary>
	private void RemovePresents(List<string> ids)
	{
		for (int i = 0; i < ids.Count; ++i)
		{
			var id = ids[i];
			for (int j = 0; j < m_Presents.Count;++j )
			{
				if(m_Presents[j].id == id)
				{
					m_Presents.RemoveAt(j);
					break;
				}
			}
		}
		// The selection is cleared even for receives made in Receive mode.
		m_SelectPresents.Clear();//この時クリアしないといけない。
	}

	/// <summary>
	/// Replaces the local stock lists and decks with the server's full lists; onComplete runs only
	/// after a successful reply, which may take retries.
	/// </summary>
	private void RequestDeckAllList(System.Action onComplete)
	{
		Singleton<NetworkManager>.I.Request<DeckAllListModel>(DeckAllListModel.URL, (DeckAllListModel ret) =>
		{
			App.Network.Error err = ret.Error;
			switch(err)
			{
			case App.Network.Error.None:
				{
					GlobalDataManager.I.m_Player.SetStockCards( ret.result.cards );//持ちキャラ所持リスト
					GlobalDataManager.I.m_Player.stockWeapons = ret.result.weapons;//持ちウエポン所持リスト
					GlobalDataManager.I.m_Player.stockAccessories = ret.result.accessories;//持ちアクセサリ所持リスト
					GlobalDataManager.I.m_Player.stockItems = ret.result.items;
					GlobalDataManager.I.m_Player.SetAdvancedJobItem(ret.result.advancedJobItemInfo ); // アドバンストジョブアイテム所持数
					GlobalDataManager.I.m_Player.stockFragments = ret.result.fragments;// 所持ブロック

					GlobalDataManager.I.m_Player.SetDecks( ret.result.decks );//デッキのリスト

					GlobalDataManager.I.m_Player.RefreshDecks();

					onComplete();
				}
				break;
			default:
				this.ReRequest(ret, () =>
				{
					this.RequestDeckAllList(onComplete);
				});
				break;
			}
			return;
		});
	}

    /// <summary>
    /// Shows the error in a Yes/No dialog: Yes repeats the given request and any other answer
    /// switches to the fatal out-game scene.
    /// </summary>
    void ReRequest(BaseModel ret, System.Action onRequest)
    {
        UIManager.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, (Dialog.Result inputId) =>
        {
            if (inputId == Dialog.Result.Yes)
            {
                onRequest();
            }
            else
            {
                SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
            }
        });
    }
	//=========================================================================
	public void OnButton_Close()
	{
		// The close callback is optional.
		if (m_OnClose != null) {
			m_OnClose();
		}
	}

	public void OnButton_ReceiveAll()
	{
		switch (m_mode)
		{
		case Mode.Receive:
			// Confirms with the count of presents on the current page and passes m_Presents itself
			// to the receive request.
			if (this.m_Presents.Count > 0)
			{
				var msg = string.Format(Singleton<MessageManager>.I.GetMessage(Text.PRESENT_CONFIRM_RECEIVE_BATCH), m_Presents.Count);

				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, msg, (Dialog.Result sel) =>
				{
					if (sel == Dialog.Result.Yes)
					{
						this.RequestReceivePresent(m_Presents);
					}
				}, false);
			}
			break;
		case Mode.SelectReceive:
			// Sends the selected ids; nothing happens when none are picked.
			if (m_SelectPresents.Count > 0)
			{
				var msg = string.Format(Singleton<MessageManager>.I.GetMessage(Text.PRESENT_CONFIRM_RECEIVE_BATCH), m_SelectPresents.Count);

				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, msg, (Dialog.Result sel) =>
				{
					if (sel == Dialog.Result.Yes)
					{
						this.RequestReceivePresent(m_SelectPresents);
					}
				}, false);
			}
			break;
		default:
			break;
		}
	}

	//ページ送りボタン
	public void OnButton_PagePlus()
	{
		// Past the last page the clamp in RequestPresentList reloads the last page rather than
		// skipping the request.
		RequestPresentList(m_PageNow + 1);
	}

	//ページ戻りボタン
	public void OnButton_PageMinus()
	{
		RequestPresentList(m_PageNow - 1);
	}

	//ページジャンプボタン
	public void OnButton_PageJump()
	{
		m_PageJumpDialog.gameObject.TrySetActive(true);
		// The dialog works in one-based pages; cancelling or picking the current page sends no
		// request.
		m_PageJumpDialog.Open(m_PageNow + 1, m_PageMax, delegate (bool isOK, int jumpPage)
			{
				m_PageJumpDialog.gameObject.TrySetActive(false);
				if (jumpPage - 1 != m_PageNow)
				{
					if (isOK)
					{
						RequestPresentList(jumpPage - 1);
					}
				}
			});
	}

	//フィルターボタン
	public void OnButton_Filter()
	{
		m_FilterDialog.Open(delegate (bool isChange)
			{
				if (!isChange)
				{
					return;
				}
				// Changed settings are saved first, then the list restarts from page 0 so the page
				// index is valid for the new filter.
				var buff = PresentModel.FilterTypesToString(m_FilterDialog.CurrentHideFilters());
				Singleton<GlobalDataManager>.I.m_CommonSaveData.SetPresentBoxHideFiltersString(buff);
				var sortOrder = (int)m_FilterDialog.CurrentSortOrder();
				Singleton<GlobalDataManager>.I.m_CommonSaveData.SetPresentBoxSortOrder(sortOrder);

				// プリセットフィルタボタンの更新
				UpdateFilterButton();

				//1ページ目を取得しなおし
				RequestPresentList(0);
			});
	}

	//ご注意事項ボタン
	public void OnButton_Warning()
	{
		Singleton<NotificationManager>.I.Open(GlobalDataManager.NotificationUrl_Agreement_Present, null, true);
	}

	//切り替えボタン
	public void OnButton_ChangeMode()
	{
		// With two modes before Max, each press switches between Receive and SelectReceive.
		ChangeMode((Mode)(((int)m_mode + 1) % (int)Mode.Max));
	}

	void ChangeMode(Mode mode)
	{
		m_mode = mode;

		//ボタンやラベルを切り替える
		switch (mode)
		{
		case Mode.Receive:
			this.m_ButtonReceiveAll.gameObject.SetActive(true);
			this.m_LabelChangeSelect.gameObject.SetActive(true);

			this.m_ButtonSelect.gameObject.SetActive(false);
			this.m_LabelChangeReceive.gameObject.SetActive(false);
			break;
		case Mode.SelectReceive:
			this.m_ButtonReceiveAll.gameObject.SetActive(false);
			this.m_LabelChangeSelect.gameObject.SetActive(false);

			this.m_ButtonSelect.gameObject.SetActive(true);
			this.m_LabelChangeReceive.gameObject.SetActive(true);
			break;
		default:
			break;
		}


		//プレゼント受け取りの依頼リストがすでにあるならそのデータを消す、
		if (m_SelectPresents == null)
			m_SelectPresents = new List<string>();
		else
			m_SelectPresents.Clear();

		// Items built by UpdateView are updated in place rather than rebuilt.
		for (int i = 0;i < m_PresentListItems.Count;i++)
		{
			var it = m_PresentListItems[i];
			it.SetMode(m_mode);
		}
		
	}
	//=========================================================================
	void SetupLocalizeKr()
	{
		Transform t;
		t = this.transform.FindChild("Adjust");
		if (t != null)
		{
			t.SetLocalPositionY(80f);

			// タイトル名称
			var tn = t.FindChild("Sprite Title/Label Title");
			if (tn != null) {
				tn.GetComponent<UILabel>().text = "선물 리스트";
			}

			// ドラッグ領域
			var mc = t.FindChild("Scroll Collider");

			if (mc != null) {
				mc.SetLocalPositionY(-90f);
				mc.GetComponent<UIWidget>().height = 620;
			}

			// スクロールエリア
			var pw = this.m_PresentList.GetComponent<UIPanel>();
			// Keeps the panel's x and width and sets y to -91 and height to 622, close to the
			// scroll collider's -90 and 620 set above.
			m_ScrollClipRangeKr.Set(pw.baseClipRegion.x, -91, pw.baseClipRegion.z, 622);
			pw.baseClipRegion = m_ScrollClipRangeKr;
		}

		// 一括受取
		this.m_ButtonReceiveAll.transform.SetLocalPositionY(280);

		// 選択受取
		var trHold = this.m_ButtonSelect.transform;
		trHold.SetLocalPositionY(280);
		var lbWork = trHold.FindChild("Label");
		if (lbWork != null)
			lbWork.GetComponent<UILabel>().text = "선택\n수령하기";

		// 切り替え
		this.m_modeChangeButton.transform.SetLocalPositionY(280);

		// Filter
		this.m_FilterButton.transform.SetLocalPosition(223, 280);
		lbWork = this.m_FilterButton.transform.FindChild("Label Select");
		if (lbWork != null) {
			lbWork.GetComponent<UILabel>().text = "조건 설정";
		}

		//-----------------------------------------------------------
		this.m_LabelNotFound.text = "수령할 수 있는 선물이 없습니다.";
		this.m_LabelChangeReceive.text = "개별 수령";
		this.m_LabelChangeSelect.text = "선택 수령";

		// <!-------------Filer関連-------------->
		// 제목
		lbWork = this.m_FilterDialog.transform.FindChild("Label");
		if (lbWork != null) {
			lbWork.GetComponent<UILabel>().text = "표시 ON/OFF";
		}

		// 라벨 변경
		trHold = this.m_FilterDialog.transform.FindChild("FilterButtons");
		if (trHold != null) {
			// Each FILTER_BUTTONS row holds a child path under FilterButtons and the text to set
			// on that label.
			for (var i = 0; i < FILTER_BUTTONS.GetLength(0); i++)
			{
				var wk = trHold.FindChild(FILTER_BUTTONS[i, 0]);
				if (wk != null) {
					wk.GetComponent<UILabel>().text = FILTER_BUTTONS[i, 1];
				}
			}
		}

		// 정렬조건(내림, 오름)
		trHold = this.m_FilterDialog.transform.FindChild("SortOrderButtons");
		if (trHold != null)
		{
			// The arrow sprite and label in each sort button are moved to the same x offsets, -50
			// and 11.
			var tgWK = trHold.FindChild("DescButton/Button/Sprite (icn_arrow)");
			if (tgWK != null) {
				tgWK.SetLocalPositionX(-50);
			}
			tgWK = trHold.FindChild("DescButton/Button/Label Desc");
			if (tgWK != null) {
				tgWK.SetLocalPositionX(11);
			}

			tgWK = trHold.FindChild("AscButton/Button/Sprite (icn_arrow)");
			if (tgWK != null) {
				tgWK.SetLocalPositionX(-50);
			}
			tgWK = trHold.FindChild("AscButton/Button/Label Asc");
			if (tgWK != null) {
				tgWK.SetLocalPositionX(11);
			}
		}
	}
	//=========================================================================
}
