/*
 * A shop popup that asks the server for the direct-buy offer list and loads a button texture and a
 * popup texture for each of up to two offers. It then picks the two, three or four button layout
 * by offer count. Awake hides everything until the list arrives, and Start begins the request,
 * whose callbacks chain the texture loads and then the layout. Jewel and item buttons hide this
 * popup while another shop prefab is open. Close releases the textures, unloads this component's
 * assets and destroys the object.
 */
using UnityEngine;
using System;
using System.Collections;

public class UI_ShopKr : MonoBehaviour {

    /// <summary>
    /// Indexed by offer slot, 0 for the first offer and 1 for the second; filled by
    /// LoadAssetBundleButtonTexture and cleared by Close.
    /// </summary>
    private Texture2D[] textureButton = new Texture2D[2];
    private Texture2D[] texturePopup = new Texture2D[2];

    public GameObject Dialog2;
    public GameObject Dialog3;
    public GameObject Dialog4;

    public GameObject BG;
    public GameObject ButtonJewel;
    public GameObject ButtonItem;

    public UI_ShopKrButton ButtonPurchase1;
    public UI_ShopKrButton ButtonPurchase2;

    /// <summary>
    /// Kept from the last successful request so OnButton can read the offer URIs.
    /// </summary>
    private DirectBuyListModel m_Model;
    // 2 Button
    private static readonly float[] ButtonPosition2 = { 0.0f, 0.0f, 120.0f, -102.0f };
    // 3 Button
    private static readonly float[] ButtonPosition3 = { 260.0f, 0.0f, 51.0f, -154.0f };
    // 4 Button
    private static readonly float[] ButtonPosition4 = { 331.0f, 118.0f, -78.0f, -261.0f };

    private void Awake()
    {
        this.gameObject.SetActive(true);

        // All three dialog variants and the four buttons start hidden; one of the InitUI methods
        // shows the right set once the offer list is in.
        Dialog2.SetActive(false);
        Dialog3.SetActive(false);
        Dialog4.SetActive(false);

        ButtonPurchase1.gameObject.SetActive(false);
        ButtonPurchase2.gameObject.SetActive(false);
        ButtonJewel.gameObject.SetActive(false);
        ButtonItem.gameObject.SetActive(false);
    }

    private void Start()
    {
        // ShowImpl ends at once; the work continues in the request and load callbacks.
        StartCoroutine(this.ShowImpl());
    }


    IEnumerator ShowImpl()
    {
        RequestDirectBuyList((DirectBuyListModel model)=>
            {
                // A null model falls back to the two button layout. With two or more offers only
                // the first two are used, e.g. three offers still give the four button layout.
                if (model != null)
                {
                    LoadAssetBundle(model, () =>
                    {
                        if (model.result.directBuyInfos.Count >= 2)
                            this.InitUI4Button(model);
                        else if (model.result.directBuyInfos.Count == 1)
                            this.InitUI3Button(model);
                        else
                            this.InitUI2Button();    
                    });
                    
                }
                else
                    this.InitUI2Button();
            }
        );

        yield break;
    }

    private void LoadAssetBundle(DirectBuyListModel model, Action onComplete)
    {
        var directBuyList = model.result.directBuyInfos;
    
        // Loads run one after another: the second offer's textures start only after the first's
        // finish, and onComplete fires once after the last, or at once with no offers.
        if (directBuyList.Count > 0)
        {
            LoadAssetBundleButtonTexture(directBuyList[0], 0, ()=>
            {
                if (directBuyList.Count >= 2)
                {
                    LoadAssetBundleButtonTexture(directBuyList[1], 1, ()=>
                    {
                        onComplete();
                    });
                }
                else
                {
                    onComplete();
                }
                
            });
        }
        else
        {
            onComplete();
        }
        
    }

    /// <summary>
    /// Both loads pass this component as the owner argument, the same object Close later passes to
    /// ResourceManager.Unload.
    /// </summary>
    private void LoadAssetBundleButtonTexture(DirectBuyListModel.PurchaseInfo info, int textureId, Action onComplete)
    {
        // Add Asset Bundle.
        Singleton<ResourceManager>.I.LoadAsyncRequest(
            info.imageButton,
            this,
            (AssetModel asset) => {
                // The as cast leaves the slot null if the asset isn't a Texture2D;
                // UI_ShopKrButton.Init then keeps the button's current texture.
                textureButton[textureId] = asset.asset as Texture2D;

                // The popup image is optional; without it the slot stays null and the button hides
                // its popup.
                if (!string.IsNullOrEmpty(info.imagePopup))
                {
                    Singleton<ResourceManager>.I.LoadAsyncRequest(
                        info.imagePopup,
                        this,
                        (AssetModel assetPopup) =>
                        {
                            texturePopup[textureId] = assetPopup.asset as Texture2D;

                            onComplete();
                        },
                        true, false, true
                    );
                }
                else
                {
                    onComplete();    
                }
                
            },
            true, false, true
        );
    }


    /// <summary>
    /// 버튼 2개 버전
    /// </summary>
    private void InitUI2Button()
    {
        // Each position array holds the y for Purchase1, Purchase2, Jewel and Item in that order;
        // in this layout the purchase buttons are placed but stay hidden.
        Dialog2.SetActive(true);
        Dialog3.SetActive(false);
        Dialog4.SetActive(false);

        // 버튼 포지션
        SetY(ButtonPurchase1.gameObject, ButtonPosition2[0]);
        SetY(ButtonPurchase2.gameObject, ButtonPosition2[1]);
        SetY(ButtonJewel.gameObject, ButtonPosition2[2]);
        SetY(ButtonItem.gameObject, ButtonPosition2[3]);

        // 버튼 초기화
        ButtonPurchase1.gameObject.SetActive(false);
        ButtonPurchase2.gameObject.SetActive(false);
        ButtonJewel.gameObject.SetActive(true);
        ButtonItem.gameObject.SetActive(true);
    }

    /// <summary>
    /// 버튼 3개 버전.
    /// </summary>
    private void InitUI3Button(DirectBuyListModel model)
    {
        // One offer: only Purchase1 is shown, filled from offer slot 0.
        Dialog2.SetActive(false);
        Dialog3.SetActive(true);
        Dialog4.SetActive(false);

        // 버튼 포지션
        SetY(ButtonPurchase1.gameObject, ButtonPosition3[0]);
        SetY(ButtonPurchase2.gameObject, ButtonPosition3[1]);
        SetY(ButtonJewel.gameObject, ButtonPosition3[2]);
        SetY(ButtonItem.gameObject, ButtonPosition3[3]);

        // 버튼 초기화
        ButtonPurchase1.gameObject.SetActive(true);
        ButtonPurchase2.gameObject.SetActive(false);
        ButtonJewel.gameObject.SetActive(true);
        ButtonItem.gameObject.SetActive(true);

        ButtonPurchase1.Init(model.result.directBuyInfos[0], this.textureButton[0], this.texturePopup[0]);
    }

    /// <summary>
    /// 버튼 4개 버전.
    /// </summary>
    private void InitUI4Button(DirectBuyListModel model)
    {
        // Two or more offers: both purchase buttons are shown, filled from slots 0 and 1.
        Dialog2.SetActive(false);
        Dialog3.SetActive(false);
        Dialog4.SetActive(true);

        // 버튼 포지션
        SetY(ButtonPurchase1.gameObject, ButtonPosition4[0]);
        SetY(ButtonPurchase2.gameObject, ButtonPosition4[1]);
        SetY(ButtonJewel.gameObject, ButtonPosition4[2]);
        SetY(ButtonItem.gameObject, ButtonPosition4[3]);

        // 버튼 초기화
        ButtonPurchase1.gameObject.SetActive(true);
        ButtonPurchase2.gameObject.SetActive(true);
        ButtonJewel.gameObject.SetActive(true);
        ButtonItem.gameObject.SetActive(true);

        ButtonPurchase1.Init(model.result.directBuyInfos[0], this.textureButton[0], this.texturePopup[0]);
        ButtonPurchase2.Init(model.result.directBuyInfos[1], this.textureButton[1], this.texturePopup[1]);
    }
    

    /// <summary>
    /// 버튼의 y좌표를 지정.
    /// </summary>
    private void SetY(GameObject src, float y)
    {
        // Only y is replaced; x and z are read from the transform's world position and passed to
        // SetLocalPosition.
        src.transform.SetLocalPosition(src.transform.position.x, y, src.transform.position.z);
    }
    
    /// <summary>
    /// 다이렉트 판매 리스트 요청.
    /// </summary>
    void RequestDirectBuyList(Action<DirectBuyListModel> onComplete)
    {
        Singleton<NetworkManager>.I.Request(DirectBuyListModel.URL, (DirectBuyListModel ret) =>
        {
            // On success the model is stored and the layout callback runs before the unread badge
            // update below.
            if (ret.Error == App.Network.Error.NONE)
            {
                m_Model = ret;

                onComplete(ret);

                if(Singleton<GlobalDataManager>.I.m_Player.info.IsShowCommunityButton)
                {
                    // The stored unread count changes only when the community button is enabled
                    // and the server's count differs. The badge and top menu are refreshed only if
                    // the current group is a UI_Area with its community button active.
                    if( Singleton<GlobalDataManager>.I.m_Player.status.noReadNum != ret.result.noReadNum )
                    {
                        Singleton<GlobalDataManager>.I.m_Player.status.noReadNum = ret.result.noReadNum;

                        var uiArea = Singleton<OutGameManager>.I.CurrentGroup as UI_Area;

                        if(uiArea != null && uiArea.m_MapInfo.m_AreaMenu.communityButtonKr.gameObject.activeInHierarchy) { 
                            
                            var button = uiArea.m_MapInfo.m_AreaMenu.communityButtonKr;

                            button.UpdateBadge(Singleton<GlobalDataManager>.I.m_Player.status.noReadNum);

                            if(Singleton<OutGameManager>.IsValid()) {
                                Singleton<OutGameManager>.I.Menu.RefreshTopMenu();
                            }
                        }
                    }
                }
            }
            else
            {
                // On error a Yes/No dialog shows the error. Yes retries with the same callback,
                // and No switches to the fatal scene and closes this popup.
                Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, (Dialog.Result sel) =>
                {
                    if (sel == Dialog.Result.Yes)
                    {
                        this.RequestDirectBuyList(onComplete);
                    }
                    else
                    {
                        SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
                        this.Close();
                    }

                });
            }
        });
    }


    /// <summary>
    /// 버튼 클릭
    /// </summary>
    private void OnButton(GameObject buttonObj)
    {
        switch (buttonObj.name)
        {
            case "Button Close": this.Close(); break;
            case "Button Jewel": this.OpenPurchaseUI(); break;
            case "Button Item": this.OpenItemShop(); break;
            case "Button Purchase1": 
                // Opens the app host URL joined with the first offer's uri, then closes the shop.
                // Purchase2 is visible only in the four button layout, which needs two offers, so
                // index 1 exists there.
                Singleton<NotificationManager>.I.Open(NetworkManager.APP_HOST + m_Model.result.directBuyInfos[0].uri, (string ret) => { }, true);
                this.Close(); 
                break;
            case "Button Purchase2": 
                Singleton<NotificationManager>.I.Open(NetworkManager.APP_HOST + m_Model.result.directBuyInfos[1].uri, (string ret) => { }, true);
                this.Close();
                break;
        }
    }

       
    public void Close()
    {
        // Releasing the buttons and nulling the slots drops this popup's references to the loaded
        // textures before the assets owned by this component are unloaded.
        ButtonPurchase1.Release();
        ButtonPurchase2.Release();

        this.textureButton[0] = null;
        this.textureButton[1] = null;
        this.texturePopup[0] = null;
        this.texturePopup[1] = null;

        Singleton<ResourceManager>.I.Unload(this);

        Destroy(this.gameObject);

    }


    private void OpenItemShop()
    {
        // Loads the prefab from Resources and attaches it under the system GUI camera at zero
        // local position and unit scale.
        var itemShopObject = Instantiate(Resources.Load("UI/Prefabs/UI_ItemShop")) as GameObject;
        itemShopObject.transform.parent = Singleton<UIManager>.I.SystemGUICamera.transform;
        itemShopObject.transform.SetLocalPositionZero();
        itemShopObject.transform.SetLocalScaleOne();

        var items = itemShopObject.GetComponent<UI_ItemShop>();
        // The close handler destroys the item shop and shows this popup again; the popup is hidden
        // only after the handler is set.
        items.m_OnClose = (bool itemBought, bool jewelPurchased) =>
        {
            Destroy(items.gameObject);
            this.gameObject.SetActive(true);
        };

        this.gameObject.SetActive(false);
    }

    private void OpenPurchaseUI()
    {
        var purchaseObject = Instantiate(Resources.Load("UI/Prefabs/UI_Purchase")) as GameObject;
        purchaseObject.transform.parent = Singleton<UIManager>.I.SystemGUICamera.transform;
        purchaseObject.transform.SetLocalPositionZero();
        purchaseObject.transform.SetLocalScaleOne();

        var purchase = purchaseObject.GetComponent<UI_Purchase>();
        // Same pattern as OpenItemShop: closing the purchase screen destroys it and shows this
        // popup again.
        purchase.m_OnClose = (bool bPurchased) =>
        {
            Destroy(purchase.gameObject);
            this.gameObject.SetActive(true);
        };

        this.gameObject.SetActive(false);
    }
}
