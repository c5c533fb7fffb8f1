/*
 * Shows one row of the monster book's card list: a type icon, a title base and a label for one
 * weapon attribute or element, followed by up to three card icons. SetWeaponAttribute or SetElemet
 * rebuilds the icons from the given units, destroying earlier ones first, then sets the row's
 * sprites and text. Clicking an icon is allowed only outside a coop lobby. It fires the open
 * callback, hides the monster info list and opens the unit detail; closing the detail fires the
 * close callback and shows the list again.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;


/// <summary>
/// モンスター図鑑属性ごとのカード一覧アイテムクラス
/// </summary>
public class UI_MonsterInfoCardListItem : MonoBehaviour
{
	/// <summary>
	/// Only the first three units of the passed list become icons, so callers pass them already
	/// sorted.
	/// </summary>
	private const int						CARD_ICON_MAX						= 3;

	# region SerializeField
	[SerializeField]
	private UISprite						m_SpriteTypeIcon					= null;
	[SerializeField]
	private UISprite						m_SpriteTitleBase					= null;
	[SerializeField]
	private UILabel							m_LabelType							= null;
	[SerializeField]
	private GameObject						m_ObjUnitParent						= null;
	# endregion

	# region Field

	// カード詳細ウインドウを開くイベント
	private Action m_OpenDetailCallback = null;
	// カード詳細ウインドウを閉じるイベント
	private Action m_CloseDetailCallback = null;
	// カードアイコンリスト
	private List<UI_UnitListItem> m_UnitList = new List<UI_UnitListItem>();

	# endregion

	# region public method

	/// <summary>カード詳細表示、非表示イベント</summary>
	/// <param name="onDetailOpen">カード詳細ウインドウが開いた時の動作</param>
	/// <param name="onDetailClose">カード詳細ウインドウが閉じた時の動作</param>
	public void AddListener( Action onDetailOpen, Action onDetailClose )
	{
		// The click lambdas read these fields at click time, not when they are built, so calling
		// AddListener after the icons exist still takes effect.
		m_OpenDetailCallback = onDetailOpen;
		m_CloseDetailCallback = onDetailClose;
	}

	# endregion

	#region Unity Event
	/// <summary>
	/// Icon objects made in CreateUnitItem are destroyed together with the row.
	/// </summary>
	private void OnDestroy()
	{
		// カードアイコンを破棄
		DestroyCardIcons();
	}
	# endregion

	#region private method
	/// <summary>
	/// カードアイコンを破棄
	/// </summary>
	private void DestroyCardIcons()
	{
		for ( int i = 0 ; i < m_UnitList.Count ; i++ )
		{
			UI_UnitListItem icon = m_UnitList[i];

			// Icons already destroyed elsewhere compare equal to null in Unity and are skipped.
			if ( icon != null )
			{
				Destroy( icon.gameObject );
			}
		}

		m_UnitList.Clear();
	}
	#endregion

	#region Set
	/// <summary>
	/// 武器属性リストアイテムをセット
	/// </summary>
	/// <param name="attribute">武器属性</param>
	/// <param name="units">カードユニットリスト</param>
	public void SetWeaponAttribute( Refer.WeaponAttribute attribute, List<UnitModel.Param> units )
	{
		CreateUnitList( units );

		int tmpAttribute = (int)attribute;
		// Two-digit padding: attribute value 3 gives att_ene_03.
		m_SpriteTypeIcon.spriteName = "att_ene_" + tmpAttribute.ToString( "D2" );
		m_LabelType.text = CardModel.GetWeaponAttributeText( attribute );
	}

	/// <summary>
	/// 属性リストアイテムをセット
	/// </summary>
	/// <param name="element">属性</param>
	/// <param name="units">カードユニットリスト</param>
	public void SetElemet( Refer.ElementType element, List<UnitModel.Param> units )
	{
		CreateUnitList( units );

		int tmpElement = (int)element;
		// Element value 2 gives att_02 and m_info_title_base_02.
		m_SpriteTypeIcon.spriteName = "att_" + tmpElement.ToString( "D2" );
		m_SpriteTitleBase.spriteName = "m_info_title_base_" + tmpElement.ToString( "D2" );
		m_LabelType.text = CardModel.GetElementTypeText( element );

		// Only Light changes the label color, to RGB 101, 69, 49 out of 255. Other elements keep
		// the label's existing color, including a Light color from an earlier call on the same
		// row.
		if( element == Refer.ElementType.Light )
		{
			m_LabelType.color = new Color( 101f / 255f, 69f / 255f, 49f / 255f );
		}
	}
	#endregion

	# region UnitList
	/// <summary>
	/// カードアイコンリスト作成
	/// </summary>
	/// <param name="units">カードユニットリスト</param>
	private void CreateUnitList( List<UnitModel.Param> units )
	{
		// カードアイコンを削除
		DestroyCardIcons();

		// Capped at CARD_ICON_MAX: 5 units give 3 icons, 2 units give 2.
		int count = units.Count <= CARD_ICON_MAX ? units.Count : CARD_ICON_MAX;

		for ( int i = 0 ; i < count ; i++ )
		{
			// カードアイコン生成
			UI_UnitListItem unit = CreateUnitItem( units[i] );

			// A null unit makes no icon and adds nothing to the list, so the next icon takes its
			// slot instead of leaving a gap.
			if ( unit != null )
			{
				m_UnitList.Add( unit );
			}
		}
	}

	/// <summary>
	/// カードアイテム作成
	/// </summary>
	/// <param name="unit">ユニットデータ</param>
	/// <returns>カードアイテム</returns>
	private UI_UnitListItem CreateUnitItem( UnitModel.Param unit )
	{
		if ( unit == null )
		{
			return null;
		}

		// 読み込み
		GameObject unitObj = Instantiate( Resources.Load( "UI/Prefabs/UI_UnitListItem" ) ) as GameObject;
		unitObj.transform.parent = m_ObjUnitParent.transform;
		unitObj.transform.localScale = new Vector3( 0.9f, 0.9f, 1f );
		// The x offset counts icons already added, giving 0, 180 and 360 for the three slots.
		float posX = m_UnitList.Count * 180f;
		unitObj.transform.localPosition = new Vector3( posX, 0f, 0f );

		UI_UnitListItem unit_listItem_script = unitObj.GetComponent<UI_UnitListItem>();
		unit_listItem_script.gameObject.SetActive( true );
		unit_listItem_script.Open( unit, UI_UnitListItem.ParamShowType.None, false, false, false, false, false, false, null, QuestModel.Param.TrialNpcIconType.NORMAL, false );

		// Touch is enabled when CoopManager is not valid or is not in the lobby. Inside a coop
		// lobby the icons get no click handler and touch is off.
		if ( !Singleton<CoopManager>.IsValid() || !Singleton<CoopManager>.I.IsInLobby() )
		{
			// クリックでカード情報が開く
			unit_listItem_script.m_OnClick = ( UI_UnitListItem data ) =>
			{
				Util.SafeInvoke( m_OpenDetailCallback );
				// The list is hidden before the detail opens and is shown again only by the
				// detail's close callback below.
				Singleton<OutGameManager>.I.Menu.SetMonsterInfoListVisible( false );
				Singleton<OutGameManager>.I.Menu.OpenUnitDetail(
					data.m_Unit,
					() =>
					{
						Util.SafeInvoke( m_CloseDetailCallback );
						// Runs when the unit detail closes, undoing the hide done on click.
						Singleton<OutGameManager>.I.Menu.SetMonsterInfoListVisible( true );
					}
				);
			};

			// タッチを有効
			unit_listItem_script.SetTouchEnable( true );
		}
		else
		{
			// タッチを無効
			unit_listItem_script.SetTouchEnable( false );
		}

		// The layer is applied to the whole instantiated hierarchy after Open has run.
		Util.SetLayerInChildren( unit_listItem_script.transform, "SystemGUI" );

		return unit_listItem_script;
	}
	# endregion
}
