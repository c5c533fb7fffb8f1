/*
 * Shows the share-house visitor list. On open it requests the area's visitors, then filters, sorts
 * and pages them twenty rows at a time, and each row can start an invite. _OpenImpl stores the
 * server's people in m_orgItems, and Sort always rebuilds m_items from that untouched array, so
 * new filter choices never stack on earlier ones. UpdatePage then redraws the rows from m_items
 * and m_page. While the request is pending, m_opening makes every button handler return early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UI_ShareHouse2VisitorList : UI_ShareHouseSnsViewBase {
	/// <summary>
	/// Each set bit in filter removes matching visitors from the list. The default of zero removes
	/// none.
	/// </summary>
	public struct SortData {
		/// <summary>
		/// Single-bit flags. Wall, Furniture and Floor N test favorite name N-1 from Sort against
		/// favorites index 0, 1 and 2 respectively.
		/// </summary>
		public enum FilterType {
			Have = 1 << 0,
			NoHave = 1 << 1,
			Rarity1 = 1 << 2,
			Rarity2 = 1 << 3,
			Rarity3 = 1 << 4,
			Wall1 = 1 << 5,
			Wall2 = 1 << 6,
			Wall3 = 1 << 7,
			Wall4 = 1 << 8,
			Furniture1 = 1 << 9,
			Furniture2 = 1 << 10,
			Furniture3 = 1 << 11,
			Furniture4 = 1 << 12,
			Floor1 = 1 << 13,
			Floor2 = 1 << 14,
			Floor3 = 1 << 15,
			Floor4 = 1 << 16,
			Wall5 = 1 << 17,
			Furniture5 = 1 << 18,
			Floor5 = 1 << 19,
		}
		public enum SortType {
			FavoriteWall,
			FavoriteFloor,
			FavoriteFurniture,
			Rarity,
		}

		public int filter;
		public SortType sortType;
		public bool descOrder;

		public bool GetFilter(FilterType type) { return (filter & (int)type) > 0; }
		/// <summary>
		/// Clearing subtracts the bit only when it is set, so clearing an unset flag leaves filter
		/// unchanged. This works because each FilterType is one bit.
		/// </summary>
		public void SetFilter(FilterType type, bool b) {
			if (b) { filter |= (int)type; }
			else if((filter & (int)type) > 0) { filter -= (int)type; }
		}
	}

	[SerializeField] protected UIScrollView m_visitorList = null;
	[SerializeField] protected UI_ShareHouseVisitorItem m_visitorItem = null;
	[SerializeField] protected UILabel m_pageText = null;
	[SerializeField] protected GameObject m_pageNextButton = null;
	[SerializeField] protected GameObject m_pagePrevButton = null;
	[SerializeField] protected UI_ShareHouseVisitorSort m_sortPanel = null;

	/// <summary>
	/// Static, so every instance shares one filter and sort choice, and it survives closing the
	/// list. By default it sorts ascending by favorite wall and excludes nothing.
	/// </summary>
	private static SortData _sort;

	private Action m_onClose;

	private List<UI_ShareHouseVisitorItem> m_visitorItems = new List<UI_ShareHouseVisitorItem>();
	private int m_page;
	private PeopleItemModel[] m_orgItems;
	private PeopleItemModel[] m_items;
	private bool m_opening;

	private const int MaxItemPerPage = 20;

	/// <summary>
	/// Replaces known Japanese header labels and the footer button label with Korean text before
	/// starting the load.
	/// </summary>
	public void Open( Action onClose, Action onComplete ) {
		var headerCenter = transform.FindChild( "HeaderCenter" );
		if ( headerCenter!=null ) {
			var orgLabels = headerCenter.GetComponentsInChildren<UILabel>();
			for ( int i=0; i<orgLabels.Length; ++i ) {
				if ( orgLabels[i].name=="Label" ) {
					if ( orgLabels[i].text=="電話帳" ) { orgLabels[i].text = "연락처"; }
					else if ( orgLabels[i].text=="好みの家具を設置するとキャラが来る確率がアップします。" ) { orgLabels[i].text = "좋아하는 가구를 배치하면 캐릭터가 올 확률이 상승합니다."; }
				}
			}
		}
		var closeButton = transform.FindChild( "FooterCenter/BG/filter_button/Label" );
		if ( closeButton!=null ) {
			closeButton.GetComponent<UILabel>().text = "방문 완료";
		}
		m_onClose = onClose;
		// A coroutine runs up to its first yield inside StartCoroutine, so m_opening is already
		// true when Open returns.
		StartCoroutine( _OpenImpl( onComplete ) );
		m_sortPanel.gameObject.SetActive( false );
	}

	protected void OnClose( GameObject button ) {
		if( m_opening ) {
			return;
		}
		Util.SafeInvoke( m_onClose );
	}

	protected void OnButtonSort() {
		if( m_opening ) {
			return;
		}
		m_visitorList.gameObject.SetActive( false );
		m_sortPanel.gameObject.SetActive( true );
		// SortData is a struct, so the panel gets a copy of _sort. The callback stores the chosen
		// settings, rebuilds m_items and shows the list again.
		m_sortPanel.Open( _sort, dat => {
			_sort = dat;
			Sort( dat );
			UpdatePage();

			m_visitorList.gameObject.SetActive( true );
			m_sortPanel.gameObject.SetActive( false );
		} );
	}


	protected void OnButtonPrevPage() {
		if( m_opening ) {
			return;
		}
		// There is no bounds check here, because UpdatePage clamps m_page; pressing past the first
		// or last page redraws the same page.
		--m_page;
		UpdatePage();
	}
	protected void OnButtonNextPage() {
		if( m_opening ) {
			return;
		}
		++m_page;
		UpdatePage();
	}

	/// <summary>
	/// Rebuilds m_items from m_orgItems. The filter drops any visitor that matches a set exclusion
	/// bit, and each comparison of the remaining visitors is multiplied by desc. List.Sort is not
	/// stable, so visitors with equal keys can appear in any order.
	/// </summary>
	public void Sort( SortData dat ) {
		// Favorites are compared with these exact strings, so a favorite with any other text is
		// never removed by the Wall, Furniture or Floor flags.
		string[] favoriteNames = { "기본", "귀여움", "쿨", "정열", "차분함" };

		// Filter
		var items = m_orgItems
				.Where( i => {
					if ( dat.GetFilter( SortData.FilterType.Have ) && i.have ) { return false; }
					if ( dat.GetFilter( SortData.FilterType.NoHave ) && !i.have ) { return false; }
					if ( dat.GetFilter( SortData.FilterType.Rarity1 ) && i.rarity==1 ) { return false; }
					if ( dat.GetFilter( SortData.FilterType.Rarity2 ) && i.rarity==2 ) { return false; }
					if ( dat.GetFilter( SortData.FilterType.Rarity3 ) && i.rarity==3 ) { return false; }
					if ( dat.GetFilter( SortData.FilterType.Wall1 ) && i.favorites[0]==favoriteNames[0] ) { return false; }
					if ( dat.GetFilter( SortData.FilterType.Wall2 ) && i.favorites[0]==favoriteNames[1] ) { return false; }
					if ( dat.GetFilter( SortData.FilterType.Wall3 ) && i.favorites[0]==favoriteNames[2] ) { return false; }
					if ( dat.GetFilter( SortData.FilterType.Wall4 ) && i.favorites[0]==favoriteNames[3] ) { return false; }
					if ( dat.GetFilter( SortData.FilterType.Wall5 ) && i.favorites[0]==favoriteNames[4] ) { return false; }
					if ( dat.GetFilter( SortData.FilterType.Furniture1 ) && i.favorites[1]==favoriteNames[0] ) { return false; }
					if ( dat.GetFilter( SortData.FilterType.Furniture2 ) && i.favorites[1]==favoriteNames[1] ) { return false; }
					if ( dat.GetFilter( SortData.FilterType.Furniture3 ) && i.favorites[1]==favoriteNames[2] ) { return false; }
					if ( dat.GetFilter( SortData.FilterType.Furniture4 ) && i.favorites[1]==favoriteNames[3] ) { return false; }
					if ( dat.GetFilter( SortData.FilterType.Furniture5 ) && i.favorites[1]==favoriteNames[4] ) { return false; }
					if ( dat.GetFilter( SortData.FilterType.Floor1 ) && i.favorites[2]==favoriteNames[0] ) { return false; }
					if ( dat.GetFilter( SortData.FilterType.Floor2 ) && i.favorites[2]==favoriteNames[1] ) { return false; }
					if ( dat.GetFilter( SortData.FilterType.Floor3 ) && i.favorites[2]==favoriteNames[2] ) { return false; }
					if ( dat.GetFilter( SortData.FilterType.Floor4 ) && i.favorites[2]==favoriteNames[3] ) { return false; }
					if ( dat.GetFilter( SortData.FilterType.Floor5 ) && i.favorites[2]==favoriteNames[4] ) { return false; }
					return true;
				} )
				.ToList();
		// An empty result returns before the scroll reset. UpdatePage still handles it, showing no
		// rows and the page text 1/1.
		if ( items.Count==0 ) {
			m_items = new PeopleItemModel[0];
			return;
		}
		// A value of -1 reverses every comparison. In ascending Rarity order, rarity 1 precedes 3
		// because 1 - 3 is negative.
		int desc = dat.descOrder ? -1 : 1;

		// Sort
		switch ( dat.sortType ) {
		case SortData.SortType.FavoriteWall:
			items.Sort( ( PeopleItemModel a, PeopleItemModel b ) => {
				return desc * string.CompareOrdinal( a.favorites[0], b.favorites[0] );
			} );
			break;
		case SortData.SortType.FavoriteFloor:
			items.Sort( ( PeopleItemModel a, PeopleItemModel b ) => {
				return desc * string.CompareOrdinal( a.favorites[2], b.favorites[2] );
			} );
			break;
		case SortData.SortType.FavoriteFurniture:
			items.Sort( ( PeopleItemModel a, PeopleItemModel b ) => {
				return desc * string.CompareOrdinal( a.favorites[1], b.favorites[1] );
			} );
			break;
		case SortData.SortType.Rarity:
			items.Sort( ( PeopleItemModel a, PeopleItemModel b ) => {
				return desc * ( a.rarity - b.rarity );
			} );
			break;
		}

		m_items = items.ToArray();

		m_visitorList.ResetPosition();
	}

	/// <summary>
	/// Hides the list behind a free-invite confirmation. OK sends the invite. On reply, the area
	/// map's balloon and buttons are hidden while the result panel shows, then they are restored
	/// and the SNS view reopens on its visitor-list tab. Cancel only shows the list again.
	/// </summary>
	private void Invite( PeopleItemModel model ) {
		m_visitorList.gameObject.SetActive( false );
		var messageBox = UI_ShareHouseMessageBox.Open( UI_ShareHouseMessageBox.Type.FreeInvite,
			() => {
				// OK
				var post = new ShareHouseInviteModel.SendParam() {
					type = 2,
					peopleId = model.id,
					areaId = Singleton<GlobalDataManager>.I.m_CurrentArea.areaId,
				};
				UI_ShareHouse2.RequestInvite( post, ret => {
					var area = (UI_Area)Singleton<OutGameManager>.I.CurrentGroup;
					area.m_MapInfo.m_AreaBalloon.gameObject.SetActive( false );
					area.m_MapInfo.m_Buttons.SetActive( false );
					if ( area.m_MapInfo.m_LinkToWebList != null ) {
						area.m_MapInfo.m_LinkToWebList.Hide();
					}
					var inviteResultPanel = Singleton<OutGameManager>.I.Menu.OpenUI<UI_ShareHouse2InviteResult>( "UI/Prefabs/Area/ShareHouse2/UI_ShareHouseInviteResult" );
					inviteResultPanel.Open( ret, () => {
						area.m_MapInfo.m_AreaBalloon.gameObject.SetActive( true );
						area.m_MapInfo.m_Buttons.SetActive( true );
						if ( area.m_MapInfo.m_LinkToWebList != null ) {
							area.m_MapInfo.m_LinkToWebList.Show( 0f );
						}
						var sns = Singleton<OutGameManager>.I.Menu.OpenUI<UI_ShareHouseSns>( "UI/Prefabs/Area/ShareHouse2/UI_ShareHouseSns" );
						sns.Open( () => {
							Singleton<OutGameManager>.I.Menu.CloseUI();
						}, UI_ShareHouseSnsFooterButton.Type.VisitorList );
					} );
				} );
			},
			() => {
				// Cancel
				m_visitorList.gameObject.SetActive( true );
			} );
		messageBox.SetMessage( string.Format( "{0}을(를) 부릅니다.\n캐릭터를 부르시겠습니까?", model.card.name ) );
	}

	/// <summary>
	/// Destroys the previous rows and creates one row per item on the current page, placed 130
	/// units apart going down from y = 0. For example, with 45 items MaxPage is 2, so page 2 covers
	/// indices 40 to min(59, 44), which is five rows, and the text reads 3/3.
	/// </summary>
	private void UpdatePage() {
		m_page = Mathf.Clamp( m_page, 0, MaxPage );
		int idxMin = m_page*MaxItemPerPage;
		int idxMax = (m_page+1)*MaxItemPerPage-1;
		idxMax = Math.Min( idxMax, m_items.Length-1 );

		foreach ( var i in m_visitorItems ) {
			Destroy( i.gameObject );
		}
		m_visitorItems.Clear();

		int j = 0;
		for ( int i=idxMin; i<=idxMax; ++i ) {
			var model = m_items[i];
			var go = (GameObject)Instantiate( m_visitorItem.gameObject );

			go.transform.parent = m_visitorList.transform;
			go.transform.localPosition = new Vector3( 0f, j, 0f );
			go.transform.localScale = Vector3.one;

			var visitorItem = go.GetComponent<UI_ShareHouseVisitorItem>();
			// Each row passes its own model to Invite when its invite button is pressed.
			visitorItem.Setup( model, Invite );

			m_visitorItems.Add( visitorItem );
			j -= 130;
		}

		m_visitorList.ResetPosition();

		m_pagePrevButton.SetActive( HasPrevPage );
		m_pageNextButton.SetActive( HasNextPage );
		m_pageText.text = ( m_page+1 ).ToString() + "/" + ( MaxPage+1 ).ToString();
	}

	private bool HasNextPage { get { return (m_page + 1) * MaxItemPerPage < m_items.Length; } }
	private bool HasPrevPage { get { return m_page > 0; } }
	/// <summary>
	/// Integer division truncates toward zero, so an empty list gives (0 - 1) / 20 = 0, and the
	/// clamp in UpdatePage still has a valid range.
	/// </summary>
	private int MaxPage { get { return (m_items.Length - 1) / MaxItemPerPage; } }

	/// <summary>
	/// Polls once per frame until the visitor-list request calls back. It then sorts with the saved
	/// settings and draws the page, and only after that clears m_opening and runs onComplete.
	/// </summary>
	private IEnumerator _OpenImpl( Action onComplete ) {
		m_opening = true;
		bool complete = false;
		var post = new ShareHouseInviteInfoModel.SendParam() {
			areaId = Singleton<GlobalDataManager>.I.m_CurrentArea.areaId
		};
		ShareHouseInviteInfoModel.Param ret = null;
		UI_ShareHouse2.RequestVisitorList( post, r => {
			ret = r;
			complete = true;
		});

		while ( !complete ) {
			yield return null;
		}

		m_orgItems = ret.people.items;
		Sort( _sort );
		UpdatePage();

		m_opening = false;
		m_visitorList.ResetPosition();
		Util.SafeInvoke( onComplete );
	}
}
