/*
 * Deck row for relay and tower quests that also marks each hand slot with a floor number. For
 * ranked tower quests (IsTowerRankingKr), a numbered icon prefab is instantiated beside each newly
 * created unit icon and stored in m_TowerNumberList. For other tower time-attack quests, the
 * serialized floor textures in m_FloorNumberList are shown instead. Both lists are indexed by hand
 * position, and the overridden SetupHandUnitsUI runs the base hand setup before toggling the same
 * numbers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UI_DeckListRelayItem :  UI_DeckListItem 
{
	// RelayQuest Only
	[SerializeField] private UITexture[] m_FloorNumberList = new UITexture[0];	

	/// <summary>
	/// Filled only when Open creates a new unit icon during a ranked tower quest, so entry i
	/// matches hand slot i only if every icon was created that way; m_FloorNumberList likewise
	/// needs one texture per hand slot.
	/// </summary>
	private List<UITexture> m_TowerNumberList = new List<UITexture>();			//KRだけアイテムに階数を表示

	/// <summary>
	/// Builds the unit icons itself, without restrict marks or helper setup. Every floor number is
	/// hidden first; a TowerTimeAttack quest that is not the ranked variant then shows each unit's.
	/// </summary>
	public override void Open( IDeckListItemInfo _info )
	{
		DeckListItemInfo item = _info as DeckListItemInfo;

		// Only the out-game menu opens unit detail here.
		Action<UI_UnitListItem> onOpenUnitDetail = delegate( UI_UnitListItem listItem ) {
			Singleton<OutGameManager>.I.Menu.OpenUnitDetail( listItem.m_Unit );
		};

		//フロア数非表示
		if(m_FloorNumberList != null ) {
			for( int i= 0 ; i < m_FloorNumberList.Length ; i++ ) {
				m_FloorNumberList[i].gameObject.SetActive( false );
			}
		}

		//キャラ
		for( int index = 0; index < item.deck.HandUnits.Count; index++ )
		{
			UnitModel.Param unit = item.deck.HandUnits[index];

			UI_UnitListItem target = null;
			if( index >= m_HandUnitListItems.Count )
			{
				if( index < m_HandUnitListItemParents.Count )
				{
					// genarate & add list
					GameObject currentObject = GameObject.Instantiate( Resources.Load("UI/Prefabs/UI_UnitListItem") ) as GameObject;
					currentObject.transform.parent = m_HandUnitListItemParents[index].transform;
					currentObject.transform.localScale = Vector3.one;
					currentObject.transform.localPosition = Vector3.zero;

					target = currentObject.GetComponent<UI_UnitListItem>();

					//KRの時だけ階数を表示
					if(Singleton<GlobalDataManager>.I.m_CurrentQuest.IsTowerRankingKr){
						//階数表示生成
						GameObject towerNumberObject = GameObject.Instantiate( Resources.Load("UI/Prefabs/UI_KR/UI_TowerNumberIconKr" + (index + 1 )) ) as GameObject;//1オリジン
						// The prefab just loaded has a 1-based suffix (slot 0 loads ...Kr1, slot 2
						// loads ...Kr3), and it is parented to the slot that holds the unit icon,
						// beside the icon rather than inside it.
						towerNumberObject.transform.parent = target.transform.parent.transform;
						Vector3 pos = m_FloorNumberList[index].gameObject.transform.localPosition;//元のアイコンの座標を取得して基準にする
						//BP10番台だけずらす
						if(index == 0) {
							towerNumberObject.transform.localPosition = new Vector3(pos.x + 10f,pos.y,pos.z);//微調整でx座標+10
						}else{
							towerNumberObject.transform.localPosition = pos;	
						}
						towerNumberObject.transform.localScale = Vector3.one;
						// The list stores the child UITexture; SetupHandUnitsUI later activates
						// that texture's parent to show the number.
						m_TowerNumberList.Add( towerNumberObject.GetComponentInChildren<UITexture>() );//子供含めて検索
					}
					
					m_HandUnitListItems.Add( target );
				}

			}
			else
			{
				target = m_HandUnitListItems[index];
			}

			// setting at list all search range
			if( target != null )
			{
				target.Open( unit
				            , UI_UnitListItem.ParamShowType.None
				            , false
				            , false
				            , false
				            , item.isHideWeaponIcon
				            , item.isHideRarityStars
				            , item.isHideCharaDetail
				            , item.deck.HandUnits );

				target.m_OnClick = onOpenUnitDetail;
			}

			// A tower quest that is not the ranked variant shows each unit's floor number.
			if( Singleton<GlobalDataManager>.I.m_CurrentQuest.GetQuestGameType == Refer.QuestGameType.TowerTimeAttack && !Singleton<GlobalDataManager>.I.m_CurrentQuest.IsTowerRankingKr )
			{
				m_FloorNumberList[index].gameObject.SetActive( true );
			}
		}

		UnitModel.Param leaderUnit = item.deck.HandLeaderUnit;
		if (leaderUnit != null) {
			SetupHandUnitLeaderSkillUI (leaderUnit);
		}
	}

	protected override void SetupHandUnitsUI(DeckModel.Param deck, bool isHideWeaponIcon, bool isHideRarityStars, bool isHideCharaDetail,  Action<UI_UnitListItem> onOpenUnitDetail ) {
		// The base setup first builds, marks and trims the hand icons; the floor numbers below are
		// then set for each hand unit.
		base.SetupHandUnitsUI(deck, isHideWeaponIcon, isHideRarityStars, isHideCharaDetail, onOpenUnitDetail);

		for( int index = 0; index < deck.HandUnits.Count; index++ )
		{
           	//リレー限定設定
            if( Singleton<GlobalDataManager>.I.m_CurrentQuest.GetQuestGameType == Refer.QuestGameType.TowerTimeAttack)
            {
				// Ranked quests replace the floor texture with the instantiated number icon by
				// activating the icon's parent.
				if(Singleton<GlobalDataManager>.I.m_CurrentQuest.IsTowerRankingKr){						
					//KRの場合
					m_FloorNumberList[index].gameObject.SetActive( false );
					
					if(m_TowerNumberList[index].gameObject.transform.parent != null) {
						m_TowerNumberList[index].gameObject.transform.parent.gameObject.SetActive( true );
					}
				}else{
					//BPの場合
					m_FloorNumberList[index].gameObject.SetActive( true );
				}
			}
		}

		//リストアイテムが多かったら destroy
		if( m_HandUnitListItems.Count > deck.HandUnits.Count )
		{
			int start = deck.HandUnits.Count;
			int end = m_HandUnitListItems.Count;
			for( int i = start ; i < end ; i++ )
			{
				GameObject.Destroy( m_HandUnitListItems[i].gameObject );
                m_HandUnitSpriteRestrictIcons[i].color = m_RestrictIconColor;
                m_HandUnitSpriteRestrictIcons[i].gameObject.SetActive( false );
			}
			// remove at list
			m_HandUnitListItems.RemoveRange(start, end - start);
		}
	}
}
