/*
 * Fills the status block of an evolution menu cell from a card: star sprites for rarity, an
 * attribute icon and a weapon icon. The base grid is repositioned last, so its layout sees the
 * final visibility of every child.
 */
using UnityEngine;
using System.Collections.Generic;

// 進化メニュー内のステータス表示管理
public class TownEvolStatus : MonoBehaviour
{
	//--------------------------------------------------------
	// インスペクター調整用変数
	//--------------------------------------------------------
	[SerializeField] UIGridCustom		m_BaseGrid;							// 全体のグリッド
	[SerializeField] UIGridCustom		m_StarGrid;							// ☆のグリッド
	[SerializeField] UISprite			m_Attribute;						// 属性
	[SerializeField] UISprite			m_Element;							// 武器属性
	[SerializeField] Transform			m_Offset;							// オフセット用
	[SerializeField] List< UISprite >	m_StartList		= new List< UISprite >();	// ☆のスプライト配列
	[SerializeField] Vector3			m_AttributeOffset = Vector3.zero;	// スペシャルマーク表示時の属性オフセット
	[SerializeField] UI_WeaponIconAdjuster m_WeaponIconAdjuster = new();	// 武器アイコンアジャスタ

	// データ設定
	public void Setup( CardModel.Param param )
	{
		// レアリティ関連更新
		UpdateRarity( param );

		// 属性アイコン設定
		SetupAttributeIcon( param.elementType );

		// エレメント設定
		SetupElemIcon( param );

		// レイアウトを更新
		m_BaseGrid.Reposition();
	}

	// レアリティ関連を更新
	private void UpdateRarity( CardModel.Param param )
	{
		// 全部非表示
		for( int i = 0; i < m_StartList.Count; i++ ) {
			m_StartList[i].gameObject.SetActive( false );
		}

		// レアリティで設定する
		for( int i = 0; i < param.rarity; i++ ) {
			// The rarity must not exceed the number of star sprites. Rarity 3, for example, shows
			// stars 0 to 2, all with the card's rarity sprite.
			m_StartList[i].gameObject.SetActive( true );
			m_StartList[i].spriteName = param.GetRaritySpriteName();
		}

		// Five or more stars get the tighter spacing of -10, and fewer stars get -5.
		if( param.rarity >= 5 ) {
			// ☆5だった場合
			m_StarGrid.cellWidth = -10f;
		}
		else {
			// それ以外
			m_StarGrid.cellWidth = -5f;
		}

		// レイアウトを更新
		m_StarGrid.Reposition();
	}

	// 属性アイコン設定
	private void SetupAttributeIcon( int attribute )
	{
		if( attribute <= 0 ) {
			// 0属性なので描画しない
			m_Attribute.gameObject.SetActive( false );
		}
		else {
			// 属性は1～なので番号から出した画像にしておく
			m_Attribute.gameObject.SetActive( true );
			// The attribute number is padded to two digits, so attribute 3 gives the sprite
			// att_03.
			m_Attribute.spriteName = "att_" + attribute.ToString( "D2" );

			// SPマーク描画時は真ん中に寄せると両立しない可能性があるので、
			// 属性を右側にもってくる
			m_Offset.localPosition = m_Offset.localPosition + m_AttributeOffset;
		}
	}

	// エレメント設定
	private void SetupElemIcon( CardModel.Param param )
	{
		m_Element.spriteName = param.GetWeaponIconSpriteName();
		m_WeaponIconAdjuster.Apply( param, m_Element );
	}
}
