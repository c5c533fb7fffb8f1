/*
 * Base gallery screen. Open stores the close callback and runs a coroutine that calls OnPreOpen,
 * LoadData, Setup and OnPostOpen in order, and subclasses override these hooks. Setup fills the
 * illustration list from m_IllustData and wires its change and click callbacks. Changing the
 * focused illustration refreshes the description. Clicking one opens the viewer and hides the
 * header, description and list until the viewer closes.
 */
using UnityEngine;
using System.Collections;

namespace IllustrationGallery {
public class UI_Gallery : MonoBehaviour {
    [SerializeField] protected UI_IllustList m_IllustList;
    [SerializeField] protected UI_IllustViewer m_Viewer;
    [SerializeField] private UILabel m_Title;
    [SerializeField] private UILabel m_DescCharaName;
    [SerializeField] private UILabel m_Illustrator;

    [SerializeField] private GameObject m_HeaderRoot;
    [SerializeField] private GameObject m_DescriptionRoot;

    protected System.Action m_OnClose;

    /// <summary>
    /// Starts as an empty base instance, and subclasses replace it in LoadData before Setup reads
    /// illustList.
    /// </summary>
    protected IllustrationGalleryModel.ParamBase m_IllustData = new IllustrationGalleryModel.ParamBase();

    protected virtual void Awake() {
        // ひとまず中身を空にしておく
        SetDescription( string.Empty, string.Empty, string.Empty );
    }

    // ギャラリーを開く
    public void Open( System.Action onClose ) {
        m_OnClose = onClose;
        StartCoroutine( _Open() );
    }

    // オープン処理本体
    private IEnumerator _Open() {
        yield return StartCoroutine( OnPreOpen() );

        // ギャラリーデータの取得
        bool isFinished = false;
        // The flag is set for both success and failure, so Setup and OnPostOpen run in either
        // case.
        LoadData( ( bool success ) => {
            isFinished = true;
        } );

        while( !isFinished ) {
            yield return null;
        }

        Setup();

        yield return StartCoroutine( OnPostOpen() );
    }

    // ギャラリーデータ読み込み
    protected virtual void LoadData(System.Action<bool> onComplete) {
        // The base has no data to fetch, so it reports success at once.
        Util.SafeInvoke( onComplete, true );
    }

    // ギャラリー開く前
    protected virtual IEnumerator OnPreOpen() {
        yield break;
    }

    // ギャラリー開いた後
    protected virtual IEnumerator OnPostOpen() {
        yield break;
    }

    // UI初期化
    protected virtual void Setup() {
        // リストのセットアップ
        m_IllustList.Setup( m_IllustData.illustList );
        m_IllustList.AddListener( OnChangeIllust, OnClickIllust );
    }

    // ギャラリーを閉じる
    protected virtual void Close() {
        Util.SafeInvoke( m_OnClose );
    }

    // イラストが更新されて注目位置にしたときのコールバック
    private void OnChangeIllust( IllustrationGalleryModel.Illust illust ) {
        // 説明欄の更新
        SetDescription( illust.title, illust.illustrator, illust.charaName );
    }

    // 説明欄の更新
    private void SetDescription( string title, string illustrator, string characterName ) {
        // A <BR> in the title becomes a newline, while the illustrator and character name are
        // shown as given.
        m_Title.text = title.Replace( "<BR>", System.Environment.NewLine );
        m_Illustrator.text = illustrator;
        m_DescCharaName.text = characterName;
    }

    // クリックしたときのコールバック
    private void OnClickIllust( Texture texture ) {
        // ビューワー用意

        m_Viewer.gameObject.SetActive( true );
        m_Viewer.Open( texture, OnCompleteViewerOpen, OnCloseViewer );
    }

    private void OnCompleteViewerOpen() {
        // リストとタイトルと解説を消す
        m_HeaderRoot.SetActive( false );
        m_DescriptionRoot.SetActive( false );
        // The list is faded to alpha 0 rather than deactivated, and OnCloseViewer restores it to
        // 1.
        m_IllustList.SetAlpha( 0 );
    }

    private void OnCloseViewer() {
        // ふたたび表示する
        m_Viewer.gameObject.SetActive( false );

        m_HeaderRoot.SetActive( true );
        m_DescriptionRoot.SetActive( true );
        m_IllustList.SetAlpha( 1 );
    }

    /// <summary>
    /// Close is virtual, so a subclass's own cleanup runs on back, such as UI_DivaGallery restoring
    /// the menus and BGM.
    /// </summary>
    private void OnClickBack( GameObject obj ) {
        Close();
    }
}
}
