/*
 * Builds a reward screen with tabs: Open stores the reward data, the close callback and the
 * optional party data, then shows the reach-reward tab and fills the floor header. Clicks arrive
 * in OnButton by object name and switch between three prefab tabs and a deck list. Every opener
 * first calls ClearTabs, so at most one tab or the deck list exists at a time. The selected tab's
 * button and text get m_TabButtonDeactiveColor and the others white. Close runs the callback, then
 * destroys whatever tab is open.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_InfiniteReward : MonoBehaviour
{
	/// <summary>
	/// Parent for every tab prefab instantiated by the tab openers.
	/// </summary>
	[SerializeField] private GameObject m_RootUI = null;
	[SerializeField] private UILabel m_FloorLabel = null;
	[SerializeField] private UILabel m_FloorLabel2 = null;
	// ボタン＋スプライト
	[SerializeField] private UIButton m_ButtonFloor = null;
	[SerializeField] private UISprite m_SpriteButtonFloor = null;
	[SerializeField] private UISprite m_SpriteButtonFloorTxt = null;
	[SerializeField] private UIButton m_ButtonReach = null;
	[SerializeField] private UISprite m_SpriteButtonReach = null;
	[SerializeField] private UISprite m_SpriteButtonReachTxt = null;
	[SerializeField] private UIButton m_ButtonBlock = null;
	[SerializeField] private UISprite m_SpriteButtonBlock = null;
	[SerializeField] private UISprite m_SpriteButtonBlockTxt = null;
	/// <summary>
	/// Colour given to the selected tab's button sprite and text; unselected tabs get white.
	/// </summary>
	[SerializeField] private Color m_TabButtonDeactiveColor = Color.white;
	// 参照系
	[SerializeField] private GameObject m_ObjFloor = null;
	[SerializeField] private GameObject m_ObjNoBtnFloor = null;
	[SerializeField] private UIPanel m_panelDeckList = null;
	[SerializeField] private GameObject m_rootDeckList = null;
	/// <summary>
	/// Filled by CreateDeckList and emptied by ClearTabs; a non-empty list means the party view is
	/// showing, which makes OpenPartyInfo return early.
	/// </summary>
	private List<UI_PartyFixDungeonDeckListItem> m_deckList = new List<UI_PartyFixDungeonDeckListItem>();
	/// <summary>
	/// Invoked by Close before the tabs are destroyed; may be null.
	/// </summary>
	public System.Action m_OnClose;
	// Local
	private InfiniteTopModel.Param m_CurrentData;
	/// <summary>
	/// Optional party data; when null the party button does nothing.
	/// </summary>
	private DungeonDeckListModel.Param m_dungeonDecksInfo = null;

	// Tab
	UI_InfiniteFloorInfoTab m_FloorInfoTab = null; // 流派情報
	/// <summary>
	/// The opener for each of these tabs checks only its own field and calls ClearTabs before
	/// creating its prefab, so at most one of the three is non-null.
	/// </summary>
	UI_InfiniteReachRewardTab m_ReachRewardTab = null; // 階層報酬
	UI_InfiniteBlockInfoTab m_BlockInfoTab = null; // 区間情報

	public void Open(InfiniteTopModel.Param param, System.Action onComplete, DungeonDeckListModel.Param _partyInfo = null)
	{
		m_CurrentData = param;
		m_OnClose = onComplete;
		m_dungeonDecksInfo = _partyInfo;

		// The reach-reward tab is the default view and is filled from the data stored just above.
		OpenReachTab();

		// 階層表示
		if ( m_CurrentData.rewardStatus != null && m_FloorLabel != null && m_FloorLabel2 != null )
		{
			// Both labels show the same current-floor text, one in each header variant.
			m_FloorLabel.text = m_FloorLabel2.text = m_CurrentData.rewardStatus.currentFloor;
		}

		// 限定報酬があるか
		bool existLimited = m_CurrentData.IsExistLimitedReward();

		if( m_ObjFloor != null )
		{
			// Exactly one header is visible: the variant with the floor button when a limited
			// reward exists, the plain variant otherwise.
			m_ObjFloor.gameObject.SetActive( existLimited );
		}
		if( m_ObjNoBtnFloor != null )
		{
			m_ObjNoBtnFloor.gameObject.SetActive( !existLimited );
		}

		// 手動で位置調整
		Transform titleObj = m_ObjFloor.transform.FindChild("Current Floor BG/Floor Info Title");
		if (titleObj != null)
		{
			titleObj.transform.SetLocalPositionX(-105);
			titleObj.transform.SetLocalScale(1.2f);
		}
		Transform iconObj = m_ObjFloor.transform.FindChild("Current Floor BG/Floor Info Icon");
		if (iconObj != null)
		{
			var iconSprite = iconObj.gameObject.GetComponent<UISprite>();
			iconSprite.transform.SetLocalPositionX(-220);
		}

		// 手動で位置調整
		Transform limitedLabelObj = m_ObjNoBtnFloor.transform.FindChild("Current Floor BG/Floor Info Label");
		if (limitedLabelObj != null)
		{
			limitedLabelObj.transform.SetLocalPositionX(230);
		}
		Transform limitedTitleObj = m_ObjNoBtnFloor.transform.FindChild("Current Floor BG/Floor Info Title");
		if (limitedTitleObj != null)
		{
			limitedTitleObj.transform.SetLocalPositionX(-30);
			limitedTitleObj.transform.SetLocalScale(1.5f);
		}
		Transform limitedIconObj = m_ObjNoBtnFloor.transform.FindChild("Current Floor BG/Floor Info Icon");
		if (limitedIconObj != null)
		{
			limitedIconObj.transform.SetLocalPositionX(-220);

		}
	}

	private InfiniteTopModel.InfiniteFloorRewardInfo GetCurrentFloorInfo()
	{
		for(int i=0;i< m_CurrentData.rewardStatus.floorRewards.Count;++i)
		{
			if( m_CurrentData.rewardStatus.floorRewards[i].current != 0 )
			{
				return m_CurrentData.rewardStatus.floorRewards[i];
			}
		}
		return m_CurrentData.rewardStatus.floorRewards[m_CurrentData.rewardStatus.floorRewards.Count-1];
	}
	/// <summary>
	/// The callback runs before ClearTabs, so it is called while the current tab still exists.
	/// </summary>
	public void Close()
	{
		if( m_OnClose != null )
		{
			m_OnClose();
		}
		ClearTabs();
	}
	
	/// <summary>
	/// Routing depends on exact GameObject names in the prefab. A name that matches no case is
	/// ignored, and renaming a button silently disconnects it.
	/// </summary>
	void OnButton( GameObject buttonObj )
	{
        switch( buttonObj.name )
        {
        case "Button Back" : Close(); break;
			case "Button Tab (Floor Info)" : OpenFloorTab(); break;
			case "Button Tab (Reach Reward)" : OpenReachTab(); break;
			case "Button Tab (Block Info)" : OpenBlockTab(); break;
		case "Button Treasure" : Singleton<NotificationManager>.I.Open(m_CurrentData.treasureLink, null, true); break;
			case "Button Tab (Party Info)" : OpenPartyInfo(); break;
        }
	}
	
	//
	// Tab関連
	//
	private void ClearTabs()
	{
		// Destroys each open tab and clears its field, so the matching opener's early-return check
		// lets it be created again.
		if( m_FloorInfoTab != null )
		{
			Destroy( m_FloorInfoTab.gameObject );
			m_FloorInfoTab = null;
		}

		if( m_ReachRewardTab != null )
		{
			Destroy(	m_ReachRewardTab.gameObject );
			m_ReachRewardTab = null;
		}

		if( m_BlockInfoTab != null )
		{
			Destroy( m_BlockInfoTab.gameObject );
			m_BlockInfoTab = null;
		}

		// Null entries are skipped. Clearing the list afterwards resets the size check in
		// OpenPartyInfo so the party view can be rebuilt.
		for(var i = 0; i < Util.Size(m_deckList); i++)
		{
			UI_PartyFixDungeonDeckListItem deck = m_deckList[i];
			if( deck != null )
			{
				Destroy( deck.gameObject );
			}
		}
		m_deckList.Clear();
		if( m_rootDeckList != null )
		{
			m_rootDeckList.gameObject.SetActive(false);
		}

		// Frees assets no longer referenced after the tab prefabs loaded through Resources are
		// removed.
		Resources.UnloadUnusedAssets();
	}

	// 流派情報
	void OpenFloorTab()
	{
		// Clicking the tab that is already showing leaves it untouched instead of rebuilding it.
		if( m_FloorInfoTab != null )
			return;
		
		ClearTabs();

		// The prefab is parented under m_RootUI with unit scale and zero position, so its own
		// layout sits at the root's origin.
		GameObject dialog = GameObject.Instantiate(Resources.Load("UI/Prefabs/InfiniteDungeon/UI_InfiniteFloorInfoTab")) as GameObject;
		dialog.transform.parent = m_RootUI.transform;
		dialog.transform.localScale = Vector3.one;
		dialog.transform.localPosition = Vector3.zero;
		m_FloorInfoTab = dialog.GetComponent<UI_InfiniteFloorInfoTab>();

		m_FloorInfoTab.Open(m_CurrentData);

		// 文字の色
		m_SpriteButtonReachTxt.color = Color.white;
		// The selected tab's text is tinted and the other two are reset to white.
		m_SpriteButtonFloorTxt.color = m_TabButtonDeactiveColor;
		m_SpriteButtonBlockTxt.color = Color.white;

		// 全ボタンの透明度を初期化
		m_SpriteButtonReach.color = m_ButtonReach.defaultColor = m_ButtonReach.hover = Color.white;
		// defaultColor and hover are set as well as the sprite colour, so hovering or leaving a
		// button keeps the selected and unselected look.
		m_SpriteButtonFloor.color = m_ButtonFloor.defaultColor = m_ButtonFloor.hover = m_TabButtonDeactiveColor;
		m_SpriteButtonBlock.color = m_ButtonBlock.defaultColor = m_ButtonBlock.hover = Color.white;
		
		// 強制更新
		ButtonUpdateColor();
	}

	// 階層報酬の開放状況
	void OpenReachTab()
	{
		if( m_ReachRewardTab != null )
			return;
		
		ClearTabs();

		GameObject dialog = GameObject.Instantiate(Resources.Load("UI/Prefabs/InfiniteDungeon/UI_InfiniteReachRewardTab")) as GameObject;
		dialog.transform.parent = m_RootUI.transform;
		dialog.transform.localScale = Vector3.one;
		dialog.transform.localPosition = Vector3.zero;
		m_ReachRewardTab = dialog.GetComponent<UI_InfiniteReachRewardTab>();

		m_ReachRewardTab.Open(m_CurrentData);

		// 文字の色
		m_SpriteButtonReachTxt.color = m_TabButtonDeactiveColor;
		m_SpriteButtonFloorTxt.color = Color.white;
		m_SpriteButtonBlockTxt.color = Color.white;
		
		// 全ボタンの透明度を初期化
		m_SpriteButtonReach.color = m_ButtonReach.defaultColor = m_ButtonReach.hover = m_TabButtonDeactiveColor;
		m_SpriteButtonFloor.color = m_ButtonFloor.defaultColor = m_ButtonFloor.hover = Color.white;
		m_SpriteButtonBlock.color = m_ButtonBlock.defaultColor = m_ButtonBlock.hover = Color.white;
		
		// 強制更新
		ButtonUpdateColor();
	}

	// 区間情報
	void OpenBlockTab()
	{
		if( m_BlockInfoTab != null )
			return;
		
		ClearTabs();

		GameObject dialog = GameObject.Instantiate(Resources.Load("UI/Prefabs/InfiniteDungeon/UI_InfiniteBlockInfoTab")) as GameObject;
		dialog.transform.parent = m_RootUI.transform;
		dialog.transform.localScale = Vector3.one;
		dialog.transform.localPosition = Vector3.zero;
		m_BlockInfoTab = dialog.GetComponent<UI_InfiniteBlockInfoTab>();

		m_BlockInfoTab.Open(m_CurrentData);

		// 文字の色
		m_SpriteButtonReachTxt.color = Color.white;
		m_SpriteButtonFloorTxt.color = Color.white;
		m_SpriteButtonBlockTxt.color = m_TabButtonDeactiveColor;
		
		// 全ボタンの透明度を初期化
		m_SpriteButtonReach.color = m_ButtonReach.defaultColor = m_ButtonReach.hover = Color.white;
		m_SpriteButtonFloor.color = m_ButtonFloor.defaultColor = m_ButtonFloor.hover = Color.white;
		m_SpriteButtonBlock.color = m_ButtonBlock.defaultColor = m_ButtonBlock.hover = m_TabButtonDeactiveColor;
		
		// 強制更新
		ButtonUpdateColor();
	}

	// ボタンを更新
	private void ButtonUpdateColor()
	{
		// Makes each button apply its new defaultColor immediately instead of on its next state
		// change.
		m_ButtonReach.UpdateColor( true, true );
		m_ButtonFloor.UpdateColor( true, true );
		m_ButtonBlock.UpdateColor( true, true );
	}

	// パーティ一覧表示
	void OpenPartyInfo()
	{
		// Returns without changes when there is no party data, no panel, or the deck list is
		// already built.
		if( m_dungeonDecksInfo == null || m_panelDeckList == null || Util.Size(m_deckList) > 0 )
			return;
		
		// ClearTabs also removes any earlier deck items before new ones are created.
		ClearTabs();
		CreateDeckList();

		// 文字の色
		m_SpriteButtonReachTxt.color = Color.white;
		m_SpriteButtonFloorTxt.color = Color.white;
		m_SpriteButtonBlockTxt.color = m_TabButtonDeactiveColor;
		
		// 全ボタンの透明度を初期化
		m_SpriteButtonReach.color = m_ButtonReach.defaultColor = m_ButtonReach.hover = Color.white;
		m_SpriteButtonFloor.color = m_ButtonFloor.defaultColor = m_ButtonFloor.hover = Color.white;
		m_SpriteButtonBlock.color = m_ButtonBlock.defaultColor = m_ButtonBlock.hover = m_TabButtonDeactiveColor;
		
		// 強制更新
		ButtonUpdateColor();
	}

	// 共通処理DeckList
	private void CreateDeckList()
	{
		// The deck root is shown here; ClearTabs hides it again.
		m_rootDeckList.gameObject.SetActive(true);
		for(var i = 0; i < m_dungeonDecksInfo.dungeonInfo.Count; i++)
		{
			DungeonDeckListModel.DungeonPartyInfo party = m_dungeonDecksInfo.dungeonInfo[i];
			DeckModel.Param deck = party.Deck;
			var dialog = GameObject.Instantiate(Resources.Load("UI/Prefabs/PartyFixDungeon/UI_PartyFixDungeonDeckListItemS")) as GameObject;
			dialog.transform.parent = m_panelDeckList.cachedTransform;
			dialog.transform.localScale = Vector3.one;
			// Items stack downward 230 units apart from y = 80: the first is at 80, the second at
			// -150, the third at -380.
			dialog.transform.localPosition = new Vector3(0, 80 - 230*i, 0);
			UI_PartyFixDungeonDeckListItem prefabScript = dialog.GetComponent<UI_PartyFixDungeonDeckListItem>();
			prefabScript.Open(deck, m_CurrentData, null, base.gameObject, true, false, false);
			prefabScript.SetTeamTitleAsset(m_dungeonDecksInfo.GetTeamAssetPath());
			prefabScript.SetDungeonPartyInfo(party, null, null);
			// アイコンタップ禁止
			prefabScript.SetEnableIconTap(false);
			m_deckList.Add(prefabScript);
		}
		// Resets the panel's scroll to the origin after all items are added, so the list starts at
		// its top.
		Util.ClearPanelScroll(m_panelDeckList, Vector3.zero);
	}
}
