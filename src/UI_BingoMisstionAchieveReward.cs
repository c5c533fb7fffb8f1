/*
 * Shows a dialog that lists the rewards from one reward result, one row per reward entry, and
 * reports back through a callback when it closes. Open clears the old rows and starts IE_OpenImpl.
 * IE_OpenImpl hides and disables the OK button, turns the reward info into row data in
 * AddListItemData, and then builds and animates the rows in GenerateMenuItem. The last row's
 * slide-in tween calls m_OnCompleteResultRewardEntry, which scales the OK button in and enables
 * it. OnClickOK slides the rows back out, and the last row's exit tween reaches Close, which fires
 * the callback at most once per Open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// ビンゴ ミッションアチーブ報酬ダイアログ
/// </summary>
public class UI_BingoMisstionAchieveReward : MonoBehaviour {

	#region SerializedField
	/// <summary>
	/// The OK button sits at scale zero with input disabled from the start of IE_OpenImpl until the
	/// last row finishes sliding in.
	/// </summary>
	[SerializeField] private UISprite m_okButton;
	[SerializeField] private UIPanel m_Panel;
	[SerializeField] private UIScrollView m_ScrollView;
	/// <summary>
	/// The scroll list has its own panel, which SetDepth keeps one depth above m_Panel.
	/// </summary>
	[SerializeField] private UIPanel m_ScrollViewPanel;
	#endregion

	#region メンバ変数
	/// <summary>
	/// Set by Open and cleared by Close right after it is invoked, so a second Close does not fire
	/// it again.
	/// </summary>
	private Action onCloseComplete = null;
	/// <summary>
	/// Holds the rewards from the most recent Open; IE_OpenImpl reads it after the coroutine
	/// starts.
	/// </summary>
	private QuestCompleteModel.RewardInfo m_resultRewards;
	//-- メニューアイテム間隔.
	private float menu_offset_y = 175.0f;
	/// <summary>
	/// Filled by AddListItemData; entry i becomes the row at itemList index i in GenerateMenuItem.
	/// </summary>
	private List<UI_ResultRewardDialog.ListItemData> m_ListItemDataList = new List<UI_ResultRewardDialog.ListItemData>();
	/// <summary>
	/// Holds the instantiated row objects; Open destroys and clears them, and OnClickOK animates
	/// them out.
	/// </summary>
	private List<GameObject> itemList = new List<GameObject>();
	#endregion
	
	#region メソッド
	/// <summary>
	/// Sets the depth.
	/// </summary>
	/// <param name="depth">Depth.</param>
	public void SetDepth(int depth)
	{
		m_Panel.depth = depth;
		// The list panel is one step above the dialog panel so the rows draw over the dialog; for
		// example, depth 10 puts the list at 11.
		m_ScrollViewPanel.depth = depth+1;
	}

	/// <summary>
	/// 表示
	/// </summary>
	public void Open(QuestCompleteModel.RewardInfo rewards, Action onComplete)
	{
		m_resultRewards = rewards;
		// The object is activated before StartCoroutine, because Unity cannot start a coroutine on
		// an inactive GameObject.
		gameObject.SetActive(true);
		onCloseComplete = onComplete;
		// Old row data and row objects from a previous Open are discarded so that a reopened
		// dialog starts empty.
		m_ListItemDataList.Clear();
		foreach (var item in itemList)
		{
			Destroy(item);
		}
		itemList.Clear();
		StartCoroutine(IE_OpenImpl());
	}

	/// <summary>
	/// 表示コルーチン
	/// </summary>
	private IEnumerator IE_OpenImpl()
	{
		// The button is disabled and shrunk to zero until m_OnCompleteResultRewardEntry restores
		// it.
		m_okButton.GetComponent<UIButtonMessage>().enabled = false;
		m_okButton.collider.enabled = false;
		m_okButton.transform.localScale = Vector3.zero;

		// メッセージ取得
		string message = m_resultRewards.message;
		// Falls back to the common bingo mission reward text when the reward info carries no
		// message.
		if (string.IsNullOrEmpty(message))
		{
			message = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.BINGO_MISSION_REWARD);
		}

		// 獲得リストデータ生成
		yield return StartCoroutine(AddListItemData(m_resultRewards, message));

		// メニュー項目生成
		GenerateMenuItem();

		// Moves the whole dialog hierarchy, including the rows just created, to the SystemGUI
		// layer.
		Util.SetLayerInChildren(this.transform, "SystemGUI");

		// 獲得SE
		Singleton<SoundManager>.I.Play(SoundManager.JINGLE.Result_itemget, false);

		// With no rewards, no row tween exists to bring back the OK button, so the dialog closes
		// right after the jingle and fires the close callback.
		if(itemList.Count <= 0)
		{
			Close();
		}

		yield return null;
	}

	/// <summary>
	/// メニュー項目生成
	/// </summary>
	private void GenerateMenuItem()
	{
		// Open cleared itemList, so itemList.Count equals i throughout this loop.
		for(int i = 0; i < m_ListItemDataList.Count; i++)
		{
			// 獲得リストアイテム生成
			var instant = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/UI_ResultAreaScoreAchieveRewardListItem")) as GameObject;
			// Rows are parented to the scroll view so they scroll with it.
			instant.transform.parent = m_ScrollView.transform;

			//グリッドを使うと、変にアニメーションしたり管理したりとExceptionが発生したりととりあえず使いにくいので完全マニュアルで座標決め打ち管理。
			var item = instant.GetComponent<UI_ResultAreaScoreAchieveRewardListItem>();
			item.transform.localScale = Vector3.one;
			// アニメーション
			Vector3 pos = Vector3.up * menu_offset_y * itemList.Count + Vector3.up * -450;
			// Slot y steps by 175 from -450, so rows 0, 1 and 2 land at y -450, -275 and -100;
			// each starts 800 units to the right and slides left into its slot over 0.5 s.
			item.transform.localPosition = pos + Vector3.right * 800f;

			// True only for the last row, and only that row's tween reports completion.
			if (itemList.Count == m_ListItemDataList.Count - 1)
			{
				// iTween finds the completion method by name on this GameObject, so renaming
				// m_OnCompleteResultRewardEntry would quietly stop the OK button from appearing.
				iTween.MoveTo(item.gameObject, iTween.Hash(
					"position", pos,
					"islocal", true,
					"time", 0.5f,
					"oncomplete", "m_OnCompleteResultRewardEntry",
					"oncompletetarget", this.gameObject
				));
			}
			else
			{
				iTween.MoveTo(item.gameObject, iTween.Hash(
					"position", pos,
					"islocal", true,
					"time", 0.5f
				));
			}

			item.SetItem(m_ListItemDataList[i]);
			Util.SetLayerInChildren(instant.transform, "SystemGUI");

			itemList.Add(instant);
		}

		// スクロール位置のリセット
		m_ScrollView.ResetPosition();
	}

	/// <summary>
	/// エントリーアニメ終了後のコールバック
	/// </summary>
	private void m_OnCompleteResultRewardEntry()
	{
		// The OK button grows from zero to full size in 0.25 s, and input comes back only when
		// that growth ends.
		iTween.ScaleTo(m_okButton.gameObject, iTween.Hash(
			"scale", Vector3.one, "time", 0.25f,
			"oncomplete", new Action(() => {
				// 操作を有効
				m_okButton.transform.localScale = Vector3.one;
				// Input is re-enabled in the reverse order of IE_OpenImpl and OnClickOK, and
				// UpdateColor refreshes the button to its enabled look.
				m_okButton.GetComponent<UIButtonMessage>().enabled = true;
				m_okButton.collider.enabled = true;
				m_okButton.GetComponent<UIButton>().UpdateColor(true, true);
            })
		));
	}

	/// <summary>
	/// 退場アニメ終了後のコールバック。
	/// </summary>
	private void OnCompleteTalkReadResultRemove()
	{
		// iTween calls this by name when the last row finishes its exit tween in OnClickOK.
		Close();
	}

	/// <summary>
	/// ビンゴ ミッションアチーブ報酬ダイアログが開いているか確認。
	/// </summary>
	public bool IsOpen()
	{
		// Returns false while any parent is inactive, even if this object itself is active.
		return gameObject.activeInHierarchy;
	}

	/// <summary>
	/// 非表示
	/// </summary>
	public void Close(bool isCallCompleteEvent = true)
	{
		// The dialog is hidden before the callback runs, so the callback sees it as closed.
		gameObject.SetActive(false);

		// Close(false) hides the dialog without firing and leaves the callback in place for a
		// later Close or for the next Open to replace.
		if(isCallCompleteEvent && onCloseComplete != null)
		{
			onCloseComplete();
			onCloseComplete = null;
		}
	}

	/// <summary>
	/// OKボタン.
	/// </summary>
	private void OnClickOK(GameObject obj)
	{
		// Input is turned off first so that a second tap cannot start the exit again.
		m_okButton.GetComponent<UIButtonMessage>().enabled = false;
		m_okButton.collider.enabled = false;
		
		// index counts from 1, so it equals itemList.Count on the last row, and only that row's
		// tween leads to Close.
		var index = 0;
		foreach(var item in itemList)
		{
			// Each row slides 800 units left from wherever it currently is.
			var ani_pos = item.gameObject.transform.localPosition;

			index++;
			if(index == itemList.Count)
			{
				// アニメーション
				iTween.MoveTo(item, iTween.Hash(
												"position", ani_pos - Vector3.right*800f,
												"islocal", true,
												"time", 0.5f,
												"oncomplete", "OnCompleteTalkReadResultRemove",
												"oncompletetarget", this.gameObject
												));
			}
			else
			{
				iTween.MoveTo(item, iTween.Hash(
												"position", ani_pos - Vector3.right*800f,
												"islocal", true,
												"time", 0.5f
												));
			}
		}

		// The OK button shrinks in step with the 0.5 s row exit.
		iTween.ScaleTo(m_okButton.gameObject, iTween.Hash(
			"scale", Vector3.zero, "time", 0.5f
		));
	}

	#region データ計算

    /// <summary>
    /// 獲得した報酬を表示用のアイテムに変換して保存
    /// </summary>
    /// <param name="rewardInfo">報酬の情報</param>
	private IEnumerator AddListItemData(QuestCompleteModel.RewardInfo rewardInfo, string message)
	{
        // The order of these loops sets the row order: cards, weapons, accessories, advanced job
        // items, items, fragments, stamps, emblems, ornaments, money, aether, soul, crystal and
        // then tickets.
        foreach (CardModel.Param getCard in rewardInfo.getCards)
		{
			UI_ResultRewardDialog.ListItemData data = new UI_ResultRewardDialog.ListItemData();
			data.iconInfo = UI_PresentIcon.ToIconInfo(getCard);
			data.message = message;
			m_ListItemDataList.Add( data );
		}
		foreach (WeaponModel.Param getWeapon in rewardInfo.getWeapons)
		{
			UI_ResultRewardDialog.ListItemData data = new UI_ResultRewardDialog.ListItemData();
			data.iconInfo = UI_PresentIcon.ToIconInfo(getWeapon);
			data.message = message;
			m_ListItemDataList.Add( data );
		}
		foreach (AccessoryModel.Param getAccessory in rewardInfo.getAccessories)
		{
			UI_ResultRewardDialog.ListItemData data = new UI_ResultRewardDialog.ListItemData();
			data.iconInfo = UI_PresentIcon.ToIconInfoByNameId(getAccessory);
			data.message = message;
			m_ListItemDataList.Add( data );
		}
		//進化素材
		foreach (AdvancedJobItemModel.Item getAdvJobItem in rewardInfo.getAdvancedJobItems)
		{
			UI_ResultRewardDialog.ListItemData data = new UI_ResultRewardDialog.ListItemData();
			data.iconInfo = UI_PresentIcon.ToIconInfo(getAdvJobItem);
			// Advanced job items get their own message in place of the shared one.
			data.message = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.BINGO_MISSION_REWARD_ADVANCED_JOB);
			m_ListItemDataList.Add(data);
		}
		foreach (ItemModel.Param getItem in rewardInfo.getItems)
		{
			UI_ResultRewardDialog.ListItemData data = new UI_ResultRewardDialog.ListItemData();
			data.iconInfo = UI_PresentIcon.ToIconInfo(getItem);
			data.message = message;
			m_ListItemDataList.Add( data );
		}

		foreach (ExBoardModel.Param getFragment in rewardInfo.getFragments)
		{
			UI_ResultRewardDialog.ListItemData data = new UI_ResultRewardDialog.ListItemData();
			data.iconInfo = UI_PresentIcon.ToIconInfoByModelId(getFragment);
			data.message = message;
			m_ListItemDataList.Add( data );
		}
		foreach (StampModel.StampReceiveParam getStamp in rewardInfo.getStamps)
		{
			UI_ResultRewardDialog.ListItemData data = new UI_ResultRewardDialog.ListItemData();
			data.iconInfo = UI_PresentIcon.ToIconInfo(getStamp);
			data.message = message;
			m_ListItemDataList.Add( data );
		}
		foreach (EmblemModel.Info getEmblem in rewardInfo.getEmblems)
		{
			UI_ResultRewardDialog.ListItemData data = new UI_ResultRewardDialog.ListItemData();
			data.iconInfo = UI_PresentIcon.ToIconInfo(getEmblem);
			data.message = message;
			m_ListItemDataList.Add( data );
		}
		foreach (BuildingModel.Param getOrnament in rewardInfo.getOrnaments)
		{
			// Each ornament waits for its building master to load before its row is added, which
			// keeps the rows in order and is why this method is a coroutine.
			yield return StartCoroutine(AddOrnamentListItemData(getOrnament.bId, message));
		}

		// Currencies add one row each, and only when the amount is above zero; zero or a negative
		// amount adds nothing.
		if( 0 < rewardInfo.getMoney ) {
			UI_ResultRewardDialog.ListItemData data = new UI_ResultRewardDialog.ListItemData();
			data.iconInfo = UI_PresentIcon.CreateGoldIconInfo();
			data.message = message;
			m_ListItemDataList.Add(data);
		}
		if( 0 < rewardInfo.getAether ) {
			UI_ResultRewardDialog.ListItemData data = new UI_ResultRewardDialog.ListItemData();
			data.iconInfo = UI_PresentIcon.CreateAetherIconInfo();
			data.message = message;
			m_ListItemDataList.Add(data);
		}

		if( 0 < rewardInfo.getSoul ) {
			UI_ResultRewardDialog.ListItemData data = new UI_ResultRewardDialog.ListItemData();
			data.iconInfo = UI_PresentIcon.CreateAetherIconInfo();
			data.message = message;
			m_ListItemDataList.Add(data);
		}

		if( 0 < rewardInfo.getCrystal ) {
			UI_ResultRewardDialog.ListItemData data = new UI_ResultRewardDialog.ListItemData();
			data.iconInfo = UI_PresentIcon.CreateCrystalIconInfo();
			data.message = message;
			m_ListItemDataList.Add(data);
		}

		// Adds one ticket row for each entry in getTicket.
		for( int i = 0; i < rewardInfo.getTicket.Count; i++ ) {
			UI_ResultRewardDialog.ListItemData data = new UI_ResultRewardDialog.ListItemData();
			data.iconInfo = UI_PresentIcon.CreateTicketIconInfo();
			data.message = message;
			m_ListItemDataList.Add(data);
		}

		yield break;
	}

	/// <summary>
	/// 装飾のマスターを読み込み、レベル1の情報からアイコンを作って追加する。
	/// </summary>
	private IEnumerator AddOrnamentListItemData(int bId, string message)
	{
		// The building master for bId must finish loading before the lookup below reads it.
		yield return StartCoroutine(TownManager.LoadBuildingMaster(bId, this));

		var buildingMaster = Singleton<GlobalDataManager>.I.buildingMaster[bId];
		
		// The icon comes from the level 1 entry of the building's level list.
		var buildingInfo =  buildingMaster.cityBuildlingLevelMasterArr.Find(o => o.bLevel == 1);

		var iconInfo = UI_PresentIcon.CreateBuildingIconInfo();
		iconInfo.idString = buildingInfo.GetModelId(0);

		UI_ResultRewardDialog.ListItemData data = new UI_ResultRewardDialog.ListItemData();
		data.iconInfo = iconInfo;
		data.message = message;
		m_ListItemDataList.Add(data);
	}

	#endregion

	#endregion
}
