/*
 * Builds a page picker with one number roll per digit of the total page count, shows the page the
 * rolls spell out, and passes the chosen page to a callback on OK or close. Open clears rolls left
 * from an earlier opening, stores the callback, then builds new rolls. Each roll change re-parses
 * all rolls into a page. Both buttons report the parsed page and then destroy the rolls.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_PresentPageJump : MonoBehaviour
{
    /// <summary>
    /// Receives true from OnClickOK and false from OnClickClose, with the parsed page in both
    /// cases.
    /// </summary>
    public delegate void OnClose(bool isOK, int selectPage);

    [SerializeField]
    GameObject  m_OriginalDrumRoll;     //!< 数字ロールオリジナル

    [SerializeField]
    Transform   m_RollRoot;             //!< 数値ロールルート

    [SerializeField]
    UIGrid  m_Grid;                     //!< グリッド

    [SerializeField]
    UILabel     m_CurrentPageLabel;     //!< 現在ページ表示ラベル

    [SerializeField]
    UILabel     m_TotalPageLabel;       //!< 全ページ表示ラベル

    [SerializeField]
    Transform   m_LeftArrowTrs;         //!< 左↑アイコン

    [SerializeField]
    Transform   m_RightArrowTrs;        //!< 右↑アイコン

    OnClose     m_OnClose;              //!< 閉じられたら呼び出し

    int         m_TotalPage;            //!< 全ページ数

    List<UI_NumberDrumRoll>     m_RollList  = new List<UI_NumberDrumRoll>();    //!< 数値ロールリスト

    /// <summary>
    /// The template roll is hidden so only its clones from Setup appear in the grid.
    /// </summary>
    void Awake()
    {
        ( m_OriginalDrumRoll.gameObject ).TrySetActive( false );
    }

    //== パブリック.

    /// <summary>
    /// 開く.
    /// </summary>
    public void Open( int currentPage, int totalPage, OnClose onClose )
    {
        // Reset runs first so rolls from an earlier Open are gone before new ones are added.
        Reset();

        m_OnClose   = onClose;

        Setup( currentPage, totalPage );
    }

    /// <summary>
    /// セットアップ.
    /// </summary>
    void Setup( int currentPage, int totalPage )
    {
        int totalPageDigit      = Util.Digit( totalPage );
        int currentPageDigit    = Util.Digit( currentPage );

        m_LeftArrowTrs.SetParent( m_RollRoot, false );

        // Rolls are made from the highest digit position down, so the first roll in m_RollList is
        // the highest position. ParseCurrentPage relies on this when it weights the last roll as
        // units.
        for ( int i = totalPageDigit; i > 0; --i )
        {
            GameObject drumRollObj  = (GameObject)GameObject.Instantiate( m_OriginalDrumRoll );
            drumRollObj.transform.SetParent( m_RollRoot, false );
            ( drumRollObj ).TrySetActive( true );

            UI_NumberDrumRoll   uiDrumRoll = drumRollObj.GetComponent<UI_NumberDrumRoll>();

            // Only the roll for the highest position is capped by totalPage's own value at that
            // position; the others range 0 to 9. Positions above the current page's digit count
            // start at 0, giving leading zeros.
            int max     = ( i != totalPageDigit ) ? 9 : Util.DigitValue( totalPage, i );
            int current = ( currentPageDigit < i ) ? 0 : Util.DigitValue( currentPage, i );

            uiDrumRoll.Setup( current, 0, max, 1, -1 );
            uiDrumRoll.AddListener( OnChangeValue );
            m_RollList.Add( uiDrumRoll );
        }

        m_RightArrowTrs.SetParent( m_RollRoot, false );
        // Re-lays the grid after the arrows and the new rolls are parented under m_RollRoot.
        m_Grid.Reposition();

        Transform title = transform.FindChild( "Title" );
        if ( title != null )
        {
            UILabel label = title.GetComponent<UILabel>();
			// The title label's Japanese text is replaced with Korean text when it contains the
			// Japanese phrase.
			if ( label.text.Contains("ページ移動")){
				label.text = "페이지 이동";
			}
        }

        SetTotalPage( totalPage );
        SetCurrentPage( currentPage );
    }

    /// <summary>
    /// リセット.
    /// </summary>
    void Reset()
    {
        for ( int i = 0; i < m_RollList.Count; ++i )
        {
            UI_NumberDrumRoll   uiDrumRoll = m_RollList[ i ];
            // DestroyImmediate removes the rolls at once, so they are gone before Setup adds and
            // lays out new ones in the same frame.
            DestroyImmediate( uiDrumRoll.gameObject );
        }
        m_RollList.Clear();
    }

    void SetTotalPage( int totalPage )
    {
        m_TotalPage             = totalPage;
        m_TotalPageLabel.text   = totalPage.ToString();
    }

    void SetCurrentPage( int currentPage )
    {
        m_CurrentPageLabel.text = currentPage.ToString();
    }

    /// <summary>
    /// ページ解析.
    /// </summary>
    int ParseCurrentPage()
    {
        int     currentPage = 0;
        int     valuePow    = 1;

        // Rolls are read from last to first with the weight growing tenfold; rolls showing 0, 4, 7
        // give 7 + 40 + 0 = 47.
        for ( int i = m_RollList.Count - 1; i >= 0; --i )
        {
            UI_NumberDrumRoll   uiDrumRoll  = m_RollList[ i ];
            currentPage += uiDrumRoll.GetCurrentValue() * valuePow;
            valuePow    *= 10;
        }

        // All rolls at zero would give page 0, so the result is held at no less than 1. Values
        // above the total page count are held at the total.
        return Mathf.Max( 1, Mathf.Min( m_TotalPage, currentPage ) );
    }

    /// <summary>
    /// 値が変更された.
    /// </summary>
    void OnChangeValue( int value )
    {
        // Each roll change re-reads every roll, so the label shows the clamped page, not the raw
        // digits.
        int     currentPage = ParseCurrentPage();
        SetCurrentPage( currentPage );
    }

    /// <summary>
    /// ボタン押した.
    /// </summary>
    public void OnClickClose( GameObject button )
    {
        if ( m_OnClose != null )
        {
            // Cancelling still passes the parsed page; the callback decides whether to use it.
            m_OnClose( false, ParseCurrentPage() );
        }

        Reset();
    }

    /// <summary>
    /// ボタン押した.
    /// </summary>
    public void OnClickOK( GameObject button )
    {
        if ( m_OnClose != null )
        {
            m_OnClose( true, ParseCurrentPage() );
        }

        Reset();
    }
}
