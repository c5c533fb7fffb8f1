/*
 * Runs the in-game shop in one of two modes, chosen by whether DirectmodeProductIdKr is set. In
 * list mode, Start checks tutorial state and birthday registration, fetches the product list from
 * the server and builds one row per product. Picking a row runs an optional confirmation, an
 * optional parental password check and a server-side purchase check before the purchase goes to
 * the native layer. In direct mode the UI is hidden and the same checks run for the single given
 * product, without a list. Either way the native result arrives through ShopReceiver.m_OnBuyItem
 * in OnBuyItem, which updates crystals and closes the screen through Close.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class UI_Purchase : MonoBehaviour {

    /// <summary>
    /// Passed as the third argument of Native.RequestPurchase on every purchase.
    /// </summary>
    public const string currentUrl = "kr.brarovik.wcatkr/purchase";
    /// <summary>
    /// HEADER_SIZE places the news banner below the header in ShowNews; NEWS_WINDOW_SIZE is how
    /// much the list clip height shrinks to make room for the banner.
    /// </summary>
    private const float HEADER_SIZE = 103.0f;
    private const float NEWS_WINDOW_SIZE = 120.0f;

    [SerializeField] private UISprite m_SpriteNews;
    [SerializeField] private UILabel m_LabelNewsTitle;
    [SerializeField] private UIPanel m_PanelItemList;
    [SerializeField] private UILabel m_LabelNotFound;
    [SerializeField] private UILabel m_LabelScrollCollider;

    [SerializeField] private UISprite m_SpriteBG;

    /// <summary>
    /// When set, Close calls it once with m_Purchased and clears it instead of destroying this
    /// object, leaving removal to whoever set it.
    /// </summary>
    public System.Action<bool> m_OnClose = null;
    private UserPurchaseItemListModel.Param m_UserPurchaseItemList = null;
    /// <summary>
    /// Becomes true only when OnBuyItem gets a product id in list mode; direct mode never sets it,
    /// so Close reports false there.
    /// </summary>
    private bool m_Purchased = false;
    /// <summary>
    /// Cleared at every item selection and set only by the period and purchase-limit errors. After
    /// a failed check, OnSelectItem then reloads the list instead of closing.
    /// </summary>
    private bool m_requestRefreshItems = false;
    private List<UI_PurchaseListItemBase> itemList = new List<UI_PurchaseListItemBase>();

    /// <summary>
    /// 直接商品購入指定のプロダクト.
    /// </summary>
    public string DirectmodeProductIdKr = string.Empty;

    // 自分ID
    private string m_UserIdHash
    {
        get
        {
            // An empty hash is turned into null, so the native purchase call gets either a
            // non-empty hash or null.
            if (Singleton<GlobalDataManager>.I.m_Account.userIdHash != null &&
                Singleton<GlobalDataManager>.I.m_Account.userIdHash.Length > 0)
            {
                return Singleton<GlobalDataManager>.I.m_Account.userIdHash;
            }
            return null;
        }
    }

    /**
     * ネイティブ版の購入画面ならtrue(=常時true)、webview版ならfalse
     */
    private bool IsNativePurchace
    {
        get {
            return true;
        }
    }

    /// <summary>
    /// Subscribed here and removed in OnDestroy, so a destroyed screen is not called back when a
    /// native purchase ends.
    /// </summary>
    void Awake () {
        Singleton<ShopReceiver>.I.m_OnBuyItem += OnBuyItem;
    }
	
    void OnDestroy () {
        Singleton<ShopReceiver>.I.m_OnBuyItem -= OnBuyItem;
    }

    /// <summary>
    /// Checks run in a fixed order: direct mode returns at once, the tutorial ends the screen with
    /// a dialog, and the list loads only once a birthday is registered.
    /// </summary>
    IEnumerator Start () {
        if( IsDirectBuyMode ) {
            BuyDirect();
            yield break;
        }

        {
            var objRootBG = this.transform.FindChild( "BG" );
            if( objRootBG != null ) {
                // In list mode only the child named BG is hidden; direct mode hides every child in
                // BuyDirect instead.
                objRootBG.gameObject.SetActive( false );
            }
        }

        this.m_LabelNotFound.gameObject.SetActive( false );
        Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
        if (Singleton<GlobalDataManager>.I.m_Tutorial.IsTutorial()) {		// #1372
            string msg = Singleton<MessageManager>.I.GetMessage( Message.Common_msg.TUTORIAL_PURCHASE_TEXT );
            Singleton<UIManager>.I.CommonUI.OpenDialog (Dialog.Type.OK, msg, ( Dialog.Result s ) => {
                Close ();
            }, false);
            yield break;
        }
        if( !UI_InputBirthday.hasUserRegisterBirthDay() ) {
            // The birthday coroutine finishes when its dialog closes, whether or not a date was
            // saved. Registration is therefore checked again, and a missing one closes the screen
            // after a warning.
            yield return StartCoroutine( CheckBirthdayCoroutine() );
        }
        if( !UI_InputBirthday.hasUserRegisterBirthDay() ) {
            string msg = Singleton<MessageManager>.I.GetMessage( Message.Common_msg.SYS_WARN_BIRTHDAY_TO_BUY );
            Singleton<UIManager>.I.CommonUI.OpenDialog (Dialog.Type.OK, msg, ( Dialog.Result s ) => {
                Close ();
            }, false );
            yield break;
        }
        RefreshItems();
    }

    void RefreshItems () {
        StartCoroutine( _RefreshItems() );
    }

    /// <summary>
    /// The list request returns asynchronously, so rows are built in its callback. The loop below
    /// polls once per frame until no row in itemList reports IsLoading, and only then sets
    /// FrontalCollider true.
    /// </summary>
    IEnumerator _RefreshItems () {
        Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
        RequestUserPurchaseItemList( () => {
            ShowNews ();
            // a refresh (after a refused purchase) lists each product once: the rows before it go
            foreach ( var old in itemList ) Destroy( old.gameObject );
            itemList.Clear ();
            var index = 0;
            // Only PRODUCT entries are kept. Select pairs each one with its place in that filtered
            // list, which sets the row's vertical offset: the third product, index 2, sits at y =
            // -360.
            foreach ( var pair in m_UserPurchaseItemList.shopList.FindAll(i => i.type == (int)UserPurchaseItemListModel.ITEM_TYPE.PRODUCT).Select( ( v, i ) => new { value = v, index = i } ) ) {
                UI_PurchaseListItemBase uiItem;
                if (pair.value.type == (int)UserPurchaseItemListModel.ITEM_TYPE.BONUS) {
                    GameObject itemObj = (GameObject)Resources.Load("UI/Prefabs/UI_PurchaseBonusList");
                    itemObj = (GameObject)Instantiate (itemObj);
                    Transform tr = itemObj.transform;
                    tr.parent = m_PanelItemList.transform;
                    tr.localScale = Vector3.one;
                    tr.localPosition = new Vector3 (0.0f, -index * 300f, 0.0f);
                    uiItem = itemObj.GetComponent<UI_PurchaseBonusListItem>();
                }
                else
                {
                    GameObject itemObj = (GameObject)Resources.Load ("UI/Prefabs/UI_PurchaseList");
                    itemObj = (GameObject)Instantiate (itemObj);
                    UIButton button = itemObj.GetComponent<UIButton> ();
                    // The row's own UIButton routes its object to OnButton, which acts only on
                    // objects named Button Close or Button (News).
                    EventDelegate del = new EventDelegate( () => {
                        OnButton ( button.gameObject );
                    } );
                    button.onClick.Add (del);
                    Transform tr = itemObj.transform;
                    tr.parent = m_PanelItemList.transform;
                    tr.localScale = Vector3.one;
                    tr.localPosition = new Vector3 (0.0f, -pair.index * 180f, 0.0f);
                    uiItem = itemObj.GetComponent<UI_PurchaseListItem>();
                }
                UserPurchaseItemListModel.Param.Info info = pair.value;
                uiItem.Open(info);
                // The row base class calls this with its stored info when its Button BG is
                // clicked, which starts OnSelectItem for that product.
                uiItem.m_OnButton = delegate(UserPurchaseItemListModel.Param.Info item)
                {
                    this.OnSelectItem(item);
                };
                index++;
                itemList.Add (uiItem);
            }
        });
        while (itemList.Where (ctrl => ctrl.IsLoading ()).Count () > 0) {
            yield return null;
        }
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
    }

    /// <summary>
    /// The result is stored before onComplete runs, so the callback can read
    /// m_UserPurchaseItemList. On any error, Yes repeats the same request with the same callback
    /// and No leaves for the fatal scene.
    /// </summary>
    private void RequestUserPurchaseItemList(Action onComplete) {
        Singleton<NetworkManager>.I.Request<UserPurchaseItemListModel>( UserPurchaseItemListModel.URL, 
            (UserPurchaseItemListModel ret) => {
                App.Network.Error err = ret.Error;
                switch( err ) {
                case App.Network.Error.ERR_NONE: {
                        m_UserPurchaseItemList = ret.result;
                        onComplete();
                    }
                    break;
                default: {
                        Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.YesNo, ret.Error, (Dialog.Result sel) => {
                            if( sel == Dialog.Result.Yes ) {
                                RequestUserPurchaseItemList(onComplete);
                            }
                            else {
                                SceneManager.ChangeOutGame( OutGameManager.Scene.Fatal );
                            }
                        });
                    }
                    break;
                }
            });
    }

    /// <summary>
    /// Places the banner at half the background height, less the header and 60 more: a background
    /// 1136 high puts it at 568 - 103 - 60 = 405.
    /// </summary>
    private void ShowNews() {
        m_SpriteNews.gameObject.SetActive ( true );
        m_LabelNewsTitle.text = m_UserPurchaseItemList.newsBanner.title;
        var position = m_SpriteNews.gameObject.transform.localPosition;
        position.y = m_SpriteBG.height / 2 - HEADER_SIZE - 60;
        m_SpriteNews.gameObject.transform.localPosition = position;
        var region = m_PanelItemList.baseClipRegion;
        // Moving the clip center down 60 while cutting its height by 120 lowers the top edge by
        // 120 and leaves the bottom edge in place. The two top anchors below move down the same
        // 120.
        region.y -= 60;
        region.w -= NEWS_WINDOW_SIZE;
        m_LabelScrollCollider.height = (int) region.w;
        m_PanelItemList.baseClipRegion = region;
        m_PanelItemList.topAnchor.absolute -= 120;
        m_LabelScrollCollider.topAnchor.absolute -= 120;
    }

    /// <summary>
    /// Every selection starts with the refresh flag cleared, so only an error from this selection's
    /// check can set it.
    /// </summary>
    private void OnSelectItem(UserPurchaseItemListModel.Param.Info item) {
        m_requestRefreshItems = false;
        var PurchaceProc = new System.Action(() => {
            UserCanPurchaseSendParam sendParam = new UserCanPurchaseSendParam();
            sendParam.productId = item.productId;
            // A passed check goes on to the native purchase. A failed one reloads the list if the
            // server reported a period or limit error, and otherwise closes the screen.
            ValidateRequestPurchase(sendParam, (bool bEnable) => {
                if (bEnable) {
                    RequestPurchase(item);
                } else if (m_requestRefreshItems){
                    m_requestRefreshItems = false;
                    RefreshItems();
                } else {
                    Close ();
                }
            });
        });
        var DoPurchaseProc = new System.Action(() => {
            PurchaceProc();
        });
        if (!string.IsNullOrEmpty (item.confirmText)) {
            // Any answer to the confirmation dialog continues with the purchase.
            Singleton<UIManager>.I.CommonUI.OpenDialog (Dialog.Type.OK, item.confirmText, ( Dialog.Result s ) => {
                DoPurchaseProc();
            }, true);
        } else {
            DoPurchaseProc();
        }
    }

    // 購入可能かバリデート
    void ValidateRequestPurchase( UserCanPurchaseSendParam sendParam, Action<bool> onComplete ) {

        // 購入制限対象かどうか確認
        ValidateRequestPurchase_InputParentalPassword( sendParam, onComplete );
    }

    // 保護者パスワード設定時はパスワード要求
    void ValidateRequestPurchase_InputParentalPassword( UserCanPurchaseSendParam sendParam, Action<bool> onComplete ) {
        // With a parental password set, its entry screen opens and the entered password travels in
        // sendParam to the server check. A failed or cancelled entry ends with false and sends no
        // request.
        if( Singleton<GlobalDataManager>.I.m_Player.info.IsParentPassSet ) {
            GameObject parentalLockObject = GameObject.Instantiate( Resources.Load( "UI/Prefabs/UI_ParentalLock" ) ) as GameObject;
            parentalLockObject.transform.parent = Singleton<UIManager>.I.CommonUI.m_ObjectLayer[ 5 ].transform;
            parentalLockObject.transform.localScale = Vector3.one;
            parentalLockObject.transform.localPosition = Vector3.zero;
            UI_ParentalLock uiParentalLock = parentalLockObject.GetComponent<UI_ParentalLock>();
            uiParentalLock.Open( UI_ParentalLock.Type.Auth );
            uiParentalLock.m_OnClose = ( bool success, string password ) => {
                if( success ) {
                    sendParam.safetyLockPassword = password;
                    ValidateRequestPurchase_Request( sendParam, onComplete );
                }
                else {
                    onComplete( false );
                }
            };
        }
        else {
            ValidateRequestPurchase_Request( sendParam, onComplete );
        }
    }

    // リクエストして確認
    void ValidateRequestPurchase_Request( UserCanPurchaseSendParam sendParam, Action<bool> onComplete ) {
        // FrontalCollider is held true for the duration of the request and cleared as soon as the
        // answer arrives, before any dialog opens.
        Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
        Singleton<NetworkManager>.I.Request<UserCanPurchaseSendParam, UserCanPurchaseModel>( UserCanPurchaseModel.URL, sendParam,
            ( UserCanPurchaseModel ret ) => {
                Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
                App.Network.Error err = ret.Error;
                switch( err ) {
                case App.Network.Error.ERR_NONE: {
                        onComplete( true );
                    }
                    break;
                case App.Network.Error.ERR_GOLD_SAFETY_LOCK_PASSWORD_IS_NOT_VALID:
                case App.Network.Error.ERR_GOLD_CHARGE_IS_NOT_ENABLED:
                // These errors show the server message and end the selection with false, which
                // closes the screen.
                case App.Network.Error.ERR_GOLD_OVER_LIMIT_OF_CHARGE: {
                        Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.OK, ret.Error, ( Dialog.Result s ) => {
                            onComplete( false );
                        });
                    }
                    break;
                case App.Network.Error.ERR_GOLD_OUTSIDE_THE_SPECIFIED_PERIOD:
                case App.Network.Error.ERR_GOLD_OUT_OF_PURCHASE_LIMIT: {
                        Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.OK, ret.Error, ( Dialog.Result s ) => {
                            // The flag is set before onComplete, so OnSelectItem reloads the list
                            // rather than closing.
                            m_requestRefreshItems = true;
                            onComplete( false );
                        });
                    }
                    break;
                    //--- #1909 ---
                case App.Network.Error.ERR_GOLD_OVER_LIMITTER_OVERUSE: {
                        // For this error the player chooses: Yes continues the purchase as if the
                        // check had passed, and No ends with false.
                        Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo,
                            Singleton<MessageManager>.I.GetMessage(Message.Common_msg.OVERUSE_STOPPER_ACTION), ( Dialog.Result s ) => {
                                onComplete((s == Dialog.Result.Yes));
                        }, false);
                    }
                    break;
                    //-----------
                default: {
                        // Other errors offer a retry of the same check with the same callback; No
                        // leaves for the fatal scene.
                        Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.YesNo, ret.Error, (Dialog.Result s) => {
                            if( s == Dialog.Result.Yes ) {
                                ValidateRequestPurchase_Request( sendParam, onComplete );
                            }
                            else {
                                SceneManager.ChangeOutGame( OutGameManager.Scene.Fatal );
                            }
                        });
                    }
                    break;
                }
            });
    }
  
    /// <summary>
    /// Blocks input, passes the session token and host to the native layer, then starts the native
    /// purchase. Its outcome comes back later through OnBuyItem.
    /// </summary>
    private void RequestPurchase (UserPurchaseItemListModel.Param.Info info) {
        // 購入アクションを開始させる前に、ブロックしておく
        // 理由 -> ブロックしないと 裏に商品詳細画面が 開いてしまう
        // 非同期呼び出しの上 商品詳細画面は、あくまで立ち上げコールするだけ
        Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
        // ネイティブ版の場合
        string sid = Singleton<NetworkManager> .I.m_Token;
        // Only the part after the first '=' is sent: a token a=b=c becomes b=c, and a token
        // without '=' is sent whole.
        int index = sid.IndexOf('=');
        if (index >= 0) {
            sid = sid.Substring(index+1);
        }
        NetworkNative.setSidToken(sid);

        string host = NetworkManager.APP_HOST;
        // One trailing slash is dropped before the host is handed over.
        if ( host.EndsWith("/") ) {
            host = host.Substring( 0, host.Length - 1 );
        }
        NetworkNative.setHost(host);
        Native.RequestPurchase(info.name, info.productId, currentUrl, this.m_UserIdHash);
    }
 
    // 購入処理の終了要求が来たら実行されるコールバック. productIdが無ければ失敗. 
    public void OnBuyItem (string productId) {
        // In direct mode a product id means success and triggers a server status refresh, which
        // closes the screen afterwards; an empty id closes at once.
        if (IsDirectBuyMode) {
            // 指定された商品購入時...購入完了時は購入後、失敗時はキャンセル.
            if (!string.IsNullOrEmpty (productId)) {
                updateStatusAfterDirectBuy();
            } else {
                AfterBuyDirect ();
            }
            return;
        }
        if (!string.IsNullOrEmpty (productId)) {
            // Crystals are added locally from the list entry's crystalNum. An id not found in the
            // list adds nothing but still counts as purchased.
            var i = m_UserPurchaseItemList.shopList.Find(s => s.productId == productId);
            if (i != null) {
                Singleton<GlobalDataManager>.I.m_Player.status.crystal += i.crystalNum;
                if( Singleton<OutGameManager>.IsValid() == true ) {
                    // 初課金ボーナス誘導ボタンの削除/非表示化　 #2010
                    HomeIconBalloonModel.HomeIconParam iconInfo = Singleton<OutGameManager>.I.GetHomeIconParamKr(5);
                    // The icon image is cleared and the footer refreshed only when an image is
                    // still set; the top menu is refreshed either way.
                    if (iconInfo != null && !string.IsNullOrEmpty(iconInfo.img))
                    {
                        iconInfo.img = string.Empty;
                        Singleton<OutGameManager>.I.Menu.RefreshFooterBannerKr();
                    }
                    
                    Singleton<OutGameManager>.I.Menu.RefreshTopMenu();
                }
            }
            Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
            m_Purchased = true;
            this.Close();
        } else {
            Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
            m_Purchased = false;
            this.Close();
        }
    }

    public void Open () {
    }

    /// <summary>
    /// A first Close with a callback set calls and clears it, so any later Close destroys the
    /// object instead.
    /// </summary>
    public void Close () {
        if (null != m_OnClose) {
            m_OnClose (m_Purchased);
            m_OnClose = null;
        } else {
            Destroy (this.gameObject);
        }
    }

    void OnButton (GameObject buttonObj) {
        switch (buttonObj.name) {
        case "Button Close":
            this.Close ();
            break;
        case "Button (News)":
            // Opens the news banner's URL through the notification manager; the banner comes from
            // the last list response.
            Singleton<NotificationManager>.I.Open(GlobalDataManager.GetNotificationUrl(m_UserPurchaseItemList.newsBanner.url));
            break;
        }
    }
  
    /// <summary>
    /// Opens the birthday input under the system camera and yields each frame until its close
    /// callback destroys it. The result is not passed back, so callers re-check registration.
    /// </summary>
    IEnumerator CheckBirthdayCoroutine() {
        bool isOpening = true;
        Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
        GameObject	birthDayObj = GameObject.Instantiate( Resources.Load( "UI/Prefabs/UI_InputBirthday" ) ) as GameObject;
        birthDayObj.transform.parent = Singleton<UIManager>.I.SystemGUICamera.transform;
        birthDayObj.transform.localScale = Vector3.one;
        birthDayObj.transform.localPosition = Vector3.zero;
        UI_InputBirthday purchase = birthDayObj.GetComponent< UI_InputBirthday >();
        purchase.Setup();
        purchase.m_OnClose = ( bool bRegister ) => {
                Destroy( purchase.gameObject );
                isOpening = false;
            };
        while( isOpening ) {
            yield return new WaitForEndOfFrame();
        }
    }

    /******************************/
    /*
     * 直接商品購入
     */
    /*----------------------------*/
    private bool IsDirectBuyMode
    {
        get
        {
            // Any non-empty product id selects direct mode for both Start and OnBuyItem.
            return !string.IsNullOrEmpty( DirectmodeProductIdKr );
        }
    }
    
	// 子オブジェクトを非表示にして直接購入を開始する
    private void BuyDirect()
    {
        // Hides every child so no list UI shows during a direct purchase, and blocks input until
        // AfterBuyDirect clears it.
        for( int i = 0; i < this.gameObject.transform.childCount; i++ )
        {
            var tf = gameObject.transform.GetChild( i );
            
            if( tf != null )
                tf.gameObject.SetActive( false );
        }
        
        Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
        StartCoroutine( BuyDirectImpl( DirectmodeProductIdKr ) );
    }
    
    // 直接購入の終了処理.
    private void AfterBuyDirect()
    {
        Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
        Close();
    }
        
    private IEnumerator BuyDirectImpl( string productId )
    {
        // Waits one frame before any checks.
        yield return null;
        
        if( !UI_InputBirthday.hasUserRegisterBirthDay() )
        {
            yield return StartCoroutine( CheckBirthdayCoroutine() );
        }

        if( !UI_InputBirthday.hasUserRegisterBirthDay() )
        {
            // When m_OnClose was set, this Close calls and clears it, so the dialog's later Close
            // destroys the object.
            AfterBuyDirect();
            string msg = Singleton<MessageManager>.I.GetMessage( Message.Common_msg.SYS_WARN_BIRTHDAY_TO_BUY );
            Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.OK, msg, ( Dialog.Result s ) => 
            {
                Close();
            }, false );
            yield break;
        }
        
        {
            UserCanPurchaseSendParam sendParam  = new UserCanPurchaseSendParam();
            sendParam.productId = productId;

            // Runs the same parental and server checks as list mode. A pass then asks the server
            // for the product's details, which feed RequestPurchase.
            ValidateRequestPurchase( sendParam,
            ( bool bEnable ) =>
            {
                if ( bEnable )
                {
                    RequestValidDirectBuy( productId,
                    ( DirectBuyInfoModel info ) =>
                    {
                        if( info != null )
                        {
                            RequestPurchase(info.result.info);
                        }
                        else
                        {
                            AfterBuyDirect();
                        }
                    });
                }
                else
                {
                    AfterBuyDirect();
                }
            });
        }
    }
    
    // ブロードマスターから購入可能かどうかを確認する.
    private void RequestValidDirectBuy( string productId, System.Action<DirectBuyInfoModel> onComplete )
    {
        // On success the whole response reaches onComplete; errors offer a retry of the same
        // request or leave for the fatal scene.
        DirectBuyInfoModel.Request  request = new DirectBuyInfoModel.Request();
        request.productId = productId;

        Singleton<NetworkManager>.I.Request< DirectBuyInfoModel.Request, DirectBuyInfoModel >( DirectBuyInfoModel.URL,
            request, 
            ( DirectBuyInfoModel ret ) => {
                App.Network.Error err = ret.Error;
                switch( err ) {
                case App.Network.Error.ERR_NONE: {
                        onComplete.Invoke( ret );
                    }
                    break;
                default: {
                Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.YesNo, ret.Error, (Dialog.Result sel) => {
                        if( sel == Dialog.Result.Yes )
                        {
                            RequestValidDirectBuy( productId, onComplete );
                        }
                        else
                        {
                            SceneManager.ChangeOutGame( OutGameManager.Scene.Fatal );
                        }
                    });
                }
                    break;
                }
            });
    }
    
    // 購入後、オウガバトルの所持クリスタル情報のみを更新する
    private void updateStatusAfterDirectBuy()
    {
        Singleton<NetworkManager>.I.Request< DirectBuyAfterStatusModel >( DirectBuyAfterStatusModel.URL, 
            ( DirectBuyAfterStatusModel ret ) => {
                App.Network.Error err = ret.Error;
                switch( err ) {
                case App.Network.Error.ERR_NONE: 
                    {
                        Singleton<GlobalDataManager>.I.m_Player.status.crystal      = ret.result.userStatus.crystal;
                        Singleton<GlobalDataManager>.I.m_Player.status.presentNum   = ret.result.userStatus.presentNum;

                        if( Singleton<OutGameManager>.IsValid() == true )
                        {
                            // 初課金ボーナス誘導ボタンの削除/非表示化　 #2010
                            HomeIconBalloonModel.HomeIconParam iconInfo = Singleton<OutGameManager>.I.GetHomeIconParamKr(5);
                            if (iconInfo != null && !string.IsNullOrEmpty(iconInfo.img))
                            {
                                iconInfo.img = string.Empty;
                                Singleton<OutGameManager>.I.Menu.RefreshFooterBannerKr();
                            }
                        
                            Singleton<OutGameManager>.I.Menu.RefreshTopMenu();
                        }

                        // The screen closes only after the new counts are stored and the menus
                        // refreshed.
                        AfterBuyDirect();
                }
                    break;
                default: {
                Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.YesNo, ret.Error, (Dialog.Result s) => {
                        if( s == Dialog.Result.Yes ) {
                            updateStatusAfterDirectBuy();
                        }
                        else {
                            // No still runs the normal close before leaving for the fatal scene.
                            AfterBuyDirect();
                            SceneManager.ChangeOutGame( OutGameManager.Scene.Fatal );
                        }
                    });
                }
                    break;
                }
            });
    }
}
