/*
 * Runs the monster book window for a quest, with a monster tab and a card tab. Open stores the
 * quest and close callback, records monsters whose model cannot be created, and builds the monster
 * tab. Building that tab also gathers the weapon and element weaknesses that the card tab uses to
 * filter the player's current deck. Each tab is built once; later switches only toggle panels,
 * buttons and labels. Button presses arrive through OnButton by GameObject name, and AddListener's
 * detail callbacks are handed to each card row as it is made.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// モンスター図鑑一覧クラス
/// </summary>
public class UI_MonsterInfoList : MonoBehaviour
{
	# region SerializeField
	[SerializeField]
	private UIButton						m_BtnMonsterTab						= null;
	[SerializeField]
	private UIButton						m_BtnCardTab						= null;
	[SerializeField]
	private UIButton						m_BtnChange							= null;
	[SerializeField]
	private UIPanel							m_PanelParent						= null;
	[SerializeField]
	private UIPanel							m_PanelCardParent					= null;
	[SerializeField]
	private UILabel							m_LabelNotInfo						= null;
	[SerializeField]
	private UILabel							m_LabelMonsterInfo					= null;
	[SerializeField]
	private GameObject						m_PlaceSpriteText					= null;
	# endregion

	# region Field

	// モンスター詳細ウインドウを開いた時のイベント
	private Action m_OnDetailOpen = null;
	// モンスター詳細ウインドウを閉じた時のイベント
	private Action m_OnDetailClose = null;
	// 閉じる時のイベント
	private Action m_onClose = null;
	// クエスト情報
	private QuestModel.Param m_questInfo = null;
	// モンスター生成済みか
	private bool m_IsCreateMonster = false;
	// カード生成済みか
	private bool m_IsCreateCharacter = false;
	// モンスターアイテムリスト
	private List<UI_MonsterInfoListItem> m_monsterItems = new List<UI_MonsterInfoListItem>();
	// カードアイテムリスト
	private List<UI_MonsterInfoCardListItem> m_cardItems = new List<UI_MonsterInfoCardListItem>();
	// 不明モンスターリスト
	private List<int> m_blockDataList = new List<int>();
	// 弱点属性リスト
	private List<int> m_weakWeaponTypeList = new List<int>();
	// 弱点属性リスト
	private List<int> m_weakElementTypeList = new List<int>();
	# endregion

	# region public method
	/// <summary>
	/// モンスター詳細表示、非表示イベント
	/// </summary>
	/// <param name="onDetailOpen">モンスター詳細ウインドウが開いた時の動作</param>
	/// <param name="onDetailClose">モンスター詳細ウインドウが閉じた時の動作</param>
	public void AddListener( Action onDetailOpen, Action onDetailClose )
	{
		// These values are copied into card rows in CreateCardListItem, so rows already built keep
		// the callbacks held at that time.
		m_OnDetailOpen = onDetailOpen;
		m_OnDetailClose = onDetailClose;
	}
	# endregion

	#region private method
	/// <summary>
	/// 破棄
	/// </summary>
	private void Destroy()
	{
		// モンスターリストを破棄
		DestroyMonsterList();
		// カードリストを破棄
		DestroyCardList();
	}

	/// <summary>
	/// モンスターアイテムリスト削除
	/// </summary>
	private void DestroyMonsterList()
	{
		for ( int i = 0 ; i < m_monsterItems.Count ; i++ )
		{
			UI_MonsterInfoListItem item = m_monsterItems[i];

			if ( item != null )
			{
				// With an argument this resolves to Unity's Object.Destroy, not this class's
				// parameterless Destroy.
				Destroy( item.gameObject );
			}
		}

		m_monsterItems.Clear();
	}

	/// <summary>
	/// カードアイテムリスト削除
	/// </summary>
	private void DestroyCardList()
	{
		for ( int i = 0 ; i < m_cardItems.Count ; i++ )
		{
			UI_MonsterInfoCardListItem item = m_cardItems[i];

			if ( item != null )
			{
				Destroy( item.gameObject );
			}
		}

		m_cardItems.Clear();
	}
	#endregion

	/// <summary>
	/// リスト開く
	/// </summary>
	/// <param name="onClose">閉じる時のイベント</param>
	public void Open( Action onClose )
	{
		// 現在挑んでいるクエストを取得
		Open( Singleton<GlobalDataManager>.I.m_CurrentQuest, onClose );
	}

	/// <summary>
	/// リスト開く
	/// </summary>
	/// <param name="questData">クエストデータ</param>
	/// <param name="onClose">閉じる時のイベント</param>
	public void Open( QuestModel.Param questData, Action onClose )
	{
		// Both are stored before the null check, so Button Close can still reach this callback
		// later.
		m_onClose = onClose;
		m_questInfo = questData;

		// クエストデータが取得できない場合は戻る
		if ( m_questInfo == null )
		{
			// Without a quest the close callback runs at once and nothing is built.
			if ( m_onClose != null ) m_onClose();
			return;
		}

		// 不明モンスターリスト初期化
		m_blockDataList.Clear();
		// モンスターデータを取得
		List<QuestModel.Param.MonsterInfo> mosterData = m_questInfo.monsterData;

		// Collects a block key for each monster whose model cannot be created, skipping nulls.
		// This runs on every Open, after the list is cleared.
		for ( int i = 0 ; i < mosterData.Count ; i++ )
		{
			QuestModel.Param.MonsterInfo monster = mosterData[i];
			if ( monster == null ) continue;

			// 不明判定
			if ( !Monster.IsCreateModel( monster.id ) )
			{
				SetBlockData( monster.id );
			}
		}

		// The monster tab is always built here, which fills the weakness lists before the card tab
		// can be opened.
		CreateMonsterList();
	}

	/// <summary>
	/// モンスターリスト作成
	/// </summary>
	private void CreateMonsterList()
	{
		// Shows the monster panel and hides the card panel; the active tab's button is disabled so
		// only the other tab can be pressed.
		m_PanelParent.gameObject.SetActive( true );
		m_PanelCardParent.gameObject.SetActive( false );

		m_BtnMonsterTab.isEnabled = false;
		m_BtnCardTab.isEnabled = true;

		m_BtnChange.gameObject.SetActive( true );
		m_LabelMonsterInfo.gameObject.SetActive( true );

		// The scroll position is reset on every visit, not only on the first build.
		Util.ClearPanelScroll( m_PanelParent, Vector3.zero );

		// すでに生成されていたら何もしない
		if ( m_IsCreateMonster )
		{
			// On later visits only visibility is refreshed. The place sprite follows the first
			// item's icon view, and the empty label shows when there are no items.
			bool viewFlag = m_monsterItems.Count() > 0 && m_monsterItems[0].IsIconView();
			m_PlaceSpriteText.gameObject.SetActive( viewFlag );
			m_LabelNotInfo.gameObject.SetActive( m_monsterItems.Count() <= 0 );
			m_LabelNotInfo.text = Singleton<MessageManager>.I.GetMessage( Message.Common_msg.MONSTER_INFO_NOT_MONSTER );
			return;
		}

		// モンスターデータを取得
		List<QuestModel.Param.MonsterInfo> mosterData = m_questInfo.monsterData;
		// Items stack downward from y 120, each moved by its window size plus 8. Windows of 200
		// put items at 120, -88 and -296.
		float offset_y = 120f;
		for ( int i = 0 ; i < mosterData.Count ; i++ )
		{
			QuestModel.Param.MonsterInfo data = mosterData[i];
			if ( data == null ) continue;

			// 不明判定
			if ( !Monster.IsCreateModel( data.id ) ) continue;

			// モンスター名がかぶっているかを確認
			if (m_monsterItems.Count > 0) {
				// Only the first item per monster id is shown, so a quest listing an id twice
				// gives one row and adds its weaknesses once.
				int duplicationMonsterIndex = m_monsterItems.FindIndex( o => o.MonsterId == data.id);
				if(duplicationMonsterIndex != -1) continue;
			}

			// 読み込み
			GameObject item = Instantiate( Resources.Load( "UI/Prefabs/UI_MonsterInfoListItem" ) ) as GameObject;
			item.transform.parent = m_PanelParent.cachedTransform;
			item.transform.localScale = Vector3.one;
			item.transform.localPosition = new Vector3( -2f, offset_y, 0 );

			UI_MonsterInfoListItem script = item.GetComponent<UI_MonsterInfoListItem>();
			script.gameObject.SetActive(true);
			script.Setup( data, 5, 42 );
			Util.SetLayerInChildren( script.transform, "SystemGUI" );

			m_monsterItems.Add( script );
			offset_y -= ( script.GetWindowSize() + 8f );

			// Weakness values are appended for each shown monster and may repeat; CreateCardList
			// only checks membership.
			m_weakWeaponTypeList.AddRange(script.GetWeakWeapon());
			m_weakElementTypeList.AddRange(script.GetWeakElement());
		}

		m_LabelNotInfo.gameObject.SetActive( m_monsterItems.Count() <= 0 );
		m_LabelNotInfo.text = Singleton<MessageManager>.I.GetMessage( Message.Common_msg.MONSTER_INFO_NOT_MONSTER );
		// Set even when no item was made, so an empty tab is not rebuilt.
		m_IsCreateMonster = true;
	}

	/// <summary>
	/// カードリスト作成
	/// </summary>
	private void CreateCardList()
	{
		m_PanelParent.gameObject.SetActive( false );
		m_PanelCardParent.gameObject.SetActive( true );
		Util.ClearPanelScroll( m_PanelCardParent, Vector3.zero );

		m_BtnMonsterTab.isEnabled = true;
		m_BtnCardTab.isEnabled = false;

		m_BtnChange.gameObject.SetActive( false );
		m_LabelMonsterInfo.gameObject.SetActive( false );
		m_PlaceSpriteText.gameObject.SetActive( false );

		// すでに生成されていたら何もしない
		if ( m_IsCreateCharacter || Singleton<GlobalDataManager>.I.IsSpecialDeckBattle() )
		{
			// In a special deck battle no rows are built, so the empty label shows whenever no
			// rows exist.
			m_LabelNotInfo.gameObject.SetActive( m_cardItems.Count() <= 0 );
			m_LabelNotInfo.text = Singleton<MessageManager>.I.GetMessage( Message.Common_msg.MONSTER_INFO_NOT_CHARACTER );
			return;
		}

		// カードデータを新規に作成します。
		DeckModel.Param dummyDeck = new DeckModel.Param();

		// プレイヤーデータからカードを取得
		List<UnitModel.Param> cards = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.units;

		// レア順、パラメータ順で並び替え
		for ( int i = 1 ; i < 5 ; i++ )
		{
			// Values 1 to 4 are cast to WeaponAttribute; 0 is not used.
			Refer.WeaponAttribute attribute = (Refer.WeaponAttribute)i;

			//　カードデータに合った武器属性を探す
			List<UnitModel.Param> unitData = cards.FindAll( o =>
			{
				// A card qualifies when its weapon attribute matches the row, the row's value is
				// among the collected weak weapon types, and the quest restriction allows it.
				// FindAll runs at once, so the lambda sees the current i.
				return o.Weapon.WeaponAttribute == attribute && m_weakWeaponTypeList.Contains( i ) && IsEnableChara( o, dummyDeck );
			} );

			if ( unitData.Count > 0 )
			{
				// Highest rarity comes first, and ties are broken by higher UcId.
				var tmp = unitData.OrderByDescending( o => o.Card.rar ).ThenByDescending( o => (int)o.UcId );
				List<UnitModel.Param> result = tmp.ToList<UnitModel.Param>();
				// The row is positioned before SetWeaponAttribute fills it. Weapon rows are made
				// first, then element rows, so element rows sit below them.
				UI_MonsterInfoCardListItem script = CreateCardListItem( result );

				if ( script != null )
				{
					script.SetWeaponAttribute( attribute, result );
					m_cardItems.Add( script );
				}
			}
		}

		// レア順、パラメータ順で並び替え
		for ( int i = 1 ; i < 6 ; i++ )
		{
			// Values 1 to 5 become ElementType rows; the filter compares Card.elementType to i as
			// plain ints.
			Refer.ElementType element = (Refer.ElementType)i;

			//　カードデータに合った属性を探す
			List<UnitModel.Param> unitData = cards.FindAll( u =>
			{
				return u.Card.elementType == i && m_weakElementTypeList.Contains( i ) && IsEnableChara( u, dummyDeck );
			} );

			if ( unitData.Count > 0 )
			{
				var tmp = unitData.OrderByDescending( o => o.Card.rar ).ThenByDescending( o => (int)o.UcId );
				List<UnitModel.Param> result = tmp.ToList<UnitModel.Param>();
				UI_MonsterInfoCardListItem script = CreateCardListItem( result );

				if ( script != null )
				{
					script.SetElemet( element, result );
					m_cardItems.Add( script );
				}
			}
		}

		m_LabelNotInfo.gameObject.SetActive( m_cardItems.Count() <= 0 );
		m_LabelNotInfo.text = Singleton<MessageManager>.I.GetMessage( Message.Common_msg.MONSTER_INFO_NOT_CHARACTER );
		// Set even with no rows, so later visits only refresh the label.
		m_IsCreateCharacter = true;
	}

	/// <summary>
	/// カードリスト作成
	/// </summary>
	private UI_MonsterInfoCardListItem CreateCardListItem( List<UnitModel.Param> units )
	{
		// A null or empty list makes no row, and the caller then adds nothing.
		if ( units == null || units.Count <= 0 )
		{
			return null;
		}

		// 読み込み
		GameObject item = Instantiate( Resources.Load( "UI/Prefabs/UI_MonsterInfoCardListItem" ) ) as GameObject;
		item.transform.parent = m_PanelCardParent.cachedTransform;
		item.transform.localScale = Vector3.one;
		// Rows go down from y 200 by 194 for each row already added: 200, 6, -188.
		float offset_y = 200 - m_cardItems.Count * 194;
		item.transform.localPosition = new Vector3( -2f, offset_y, 0 );

		UI_MonsterInfoCardListItem script = item.GetComponent<UI_MonsterInfoCardListItem>();
		script.gameObject.SetActive( true );
		// Passes the current detail callbacks; the row keeps these even if AddListener is called
		// again later.
		script.AddListener( m_OnDetailOpen, m_OnDetailClose );
		Util.SetLayerInChildren( script.transform, "SystemGUI" );

		return script;
	}

	# region [AIR] プレハブイベント関連
	/// <summary>
	/// ボタン押したときのイベント
	/// </summary>
	/// <param name="buttonObj">タップされたオブジェクト</param>
	private void OnButton( GameObject buttonObj )
	{
		// Dispatches on the tapped object's name, and any other name is ignored. Close only runs
		// the callback and leaves the built lists in place.
		switch ( buttonObj.name )
		{
			case "Button Monster":
				CreateMonsterList();
				break;
			case "Button Card":
				CreateCardList();
				break;
			case "Button Close":
		        if ( m_onClose != null ) m_onClose();
				break;
			case "Button Change":
				ChangeMonsterInfo();
				break;
		}
	}
	# endregion

	/// <summary>
	/// 不明モンスターのデータをセットします。
	/// </summary>
	/// <param name="id">モンスターID</param>
	private void SetBlockData( int id )
	{
		// The key packs size type and series. Id 123456789 gives size type 12, series 12345678 mod
		// 100 = 78, and key 12 * 1000 + 78 = 12078. A key already in the list is not added again.
		Monster.SizeType sizeType = (Monster.SizeType)( id / 10000000 );
		int series_id = (id / 10) % 100;
		int data = (int)sizeType * 1000 + series_id;

		if ( !m_blockDataList.Contains( data ) )
		{
			m_blockDataList.Add( data );
		}
	}

	/// <summary>
	/// モンスター情報の表示を切り替える
	/// </summary>
	private void ChangeMonsterInfo()
	{
		bool viewFlag = false;
		for ( int i = 0 ; i < m_monsterItems.Count() ; i++ )
		{
			UI_MonsterInfoListItem item = m_monsterItems[i];

			if ( item != null )
			{
				item.ChangeView();

				// The place sprite follows item 0 after its toggle; if item 0 is null, it stays
				// hidden.
				if(i == 0) {
					viewFlag = item.IsIconView();
				}
			}
		}

		m_PlaceSpriteText.gameObject.SetActive( viewFlag );
	}
	
	/// <summary>
	/// 自身のキャラが挑戦可能か
	/// </summary>
	/// <param name="unit">ユニットデータ</param>
	/// <param name="deck">デッキデータ</param>
	/// <returns>boolKey</returns>
	private bool IsEnableChara( UnitModel.Param unit, DeckModel.Param deck )
	{
		// With no restriction every unit is allowed. Otherwise a unit is enabled only when
		// IsUnitRestricted returns false for it with the deck's HandUnits.
		if ( m_questInfo.restrict == null )
		{
			return true;
		}

		if ( m_questInfo.restrict.IsUnitRestricted( unit, deck.HandUnits.ToArray(), true ) )
		{
			return false;
		}

		return true;
	}
}
