/*
 * Lays out one item per illustration in a row, each a fixed spacing from the centred one, and
 * restyles them all whenever the centre changes. Setup rebuilds the items from a hidden template
 * and puts the centre on the first one. MoveTo moves the centre and notifies the change listeners.
 * Taps come back through OnClickItem, which either moves to the tapped neighbour or hands the
 * centred item's texture to the click listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IllustrationGallery {
/// <summary>
/// Carousel of the gallery's illustrations: the centred one is in front and full size, its
/// neighbours smaller and darker. Arrows or a tap on a neighbour move the centre (reported by the
/// change listener); a tap on the centred one reports its texture (the click listener).
/// </summary>
public class UI_IllustList : MonoBehaviour {
    private const float ItemSpace = 420f;
    private const float SideScale = 0.7f;
    private const float SideFade = 0.5f;

    [SerializeField] UI_IllustItem m_OriginItem = null;
    [SerializeField] Transform m_ItemRoot = null;
    [SerializeField] UIWidget m_AlphaRoot = null;

    private List<UI_IllustItem> m_Items = new List<UI_IllustItem>();
    private IllustrationGalleryModel.Illust[] m_Illusts = new IllustrationGalleryModel.Illust[0];
    private int m_CenterIndex;
    private Action<IllustrationGalleryModel.Illust> m_OnChange;
    private Action<Texture> m_OnClick;

    public int CenterIndex { get { return m_CenterIndex; } }
    public List<UI_IllustItem> Items { get { return m_Items; } }

    public void Setup( IllustrationGalleryModel.Illust[] illusts ) {
        // Items from an earlier Setup are destroyed first, so Setup can be called again with new
        // data.
        foreach( var item in m_Items ) {
            Destroy( item.gameObject );
        }
        m_Items.Clear();
        m_Illusts = illusts ?? new IllustrationGalleryModel.Illust[0];
        if( m_OriginItem != null ) {
            m_OriginItem.gameObject.SetActive( false );
        }

        for( int i = 0; i < m_Illusts.Length; ++i ) {
            // Without a template, a bare object with only the item component is made.
            GameObject itemObject = m_OriginItem != null ? Instantiate( m_OriginItem.gameObject ) as GameObject : new GameObject( "UI_IllustItem", typeof( UI_IllustItem ) );
            itemObject.name = "Illust" + i;
            // Passing false keeps the local transform, so the local positions UpdateLayout sets
            // apply as given.
            itemObject.transform.SetParent( m_ItemRoot != null ? m_ItemRoot : transform, false );
            // set up before it is shown: showing it loads the illustration of its path
            var item = itemObject.GetComponent<UI_IllustItem>();
            item.Setup( i, m_Illusts[i], OnClickItem );
            itemObject.SetActive( true );
            m_Items.Add( item );
        }
        // The centre goes back to the first item, but no change is reported here; only AddListener
        // and MoveTo report.
        m_CenterIndex = 0;
        UpdateLayout();
    }

    public void AddListener( Action<IllustrationGalleryModel.Illust> onChange, Action<Texture> onClick ) {
        m_OnChange += onChange;
        m_OnClick += onClick;
        // Reports the current centre at once to every listener added so far. Adding the same
        // listener twice makes it run twice.
        NotifyChange();
    }

    public void SetAlpha( float alpha ) {
        if( m_AlphaRoot != null ) {
            m_AlphaRoot.alpha = alpha;
        }
        // A hidden list takes no taps.
        foreach( var item in m_Items ) {
            var col = item.GetComponent<Collider>();
            if( col != null ) {
                col.enabled = alpha > 0f;
            }
        }
    }

    public void MoveTo( int index ) {
        if( m_Items.Count == 0 ) {
            return;
        }
        // Example: with 5 items and the centre at 4, MoveTo(5) clamps to 4 and does nothing.
        index = Mathf.Clamp( index, 0, m_Items.Count - 1 );
        if( index == m_CenterIndex ) {
            return;
        }
        m_CenterIndex = index;
        UpdateLayout();
        NotifyChange();
    }

    private void UpdateLayout() {
        for( int i = 0; i < m_Items.Count; ++i ) {
            int offset = i - m_CenterIndex;
            var item = m_Items[i];
            item.transform.localPosition = new Vector3( offset * ItemSpace, 0f, 0f );
            bool isCenter = offset == 0;
            bool isSide = Mathf.Abs( offset ) == 1;
            item.SetItemScale( Vector3.one * ( isCenter ? 1f : SideScale ) );
            // Example with the centre at 2: item 1 sits at -420 with scale 0.7 and fade 0.5, item
            // 0 sits at -840 with fade 1, and the centre sits at 0, full size, with fade 0.
            item.SetFadeAlpha( isCenter ? 0f : ( isSide ? SideFade : 1f ) );
            item.SetDepth( isCenter ? UI_IllustItem.CenterDepth : ( isSide ? UI_IllustItem.SideDepth : UI_IllustItem.OutViewDepth ) );
        }
    }

    private void NotifyChange() {
        // The bound check keeps an empty list from reporting.
        if( m_OnChange != null && m_CenterIndex < m_Illusts.Length ) {
            m_OnChange( m_Illusts[m_CenterIndex] );
        }
    }

    private void OnClickItem( UI_IllustItem item ) {
        if( item.Index != m_CenterIndex ) {
            MoveTo( item.Index );
            return;
        }
        if( m_OnClick != null ) {
            m_OnClick( item.Texture );
        }
    }

    private void OnClickLeft( GameObject obj ) {
        MoveTo( m_CenterIndex - 1 );
    }

    private void OnClickRight( GameObject obj ) {
        MoveTo( m_CenterIndex + 1 );
    }
}
}
