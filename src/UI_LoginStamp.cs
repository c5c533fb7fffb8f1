/*
 * Shows the login stamp board, a grid of day stamps built from a LoginStampModel.Param that is
 * either passed in at login or fetched from the server when opened from the menu. Open raises the
 * common frontal collider. LoadItems collects the texture paths the stamps need, LoadResouces
 * loads them asynchronously, and CreateStampList creates one UI_LoginStampItem per stamp before
 * the collider is lowered again. When the hourly login bonus flag is on, InitNewLoginBonusSlotUIKr
 * resizes the board and adds the hourly slot buttons. Close destroys the stamps, hides the board
 * and runs the close callback once.
 */
using UnityEngine;
using System.Collections.Generic;
using App.Network;

public class UI_LoginStamp : MonoBehaviour
{
	/// <summary>
	/// Login animates today's stamp and may show the bonus dialog on close. Menu fetches fresh data
	/// and shows today's stamp as already taken.
	/// </summary>
	public enum Type
	{
		Login,
		Menu,
	}

	[SerializeField]
	UISprite m_BGBlackSprite;
	[SerializeField]
	GameObject m_StampList;
	[SerializeField]
	UILabel m_DescriptionLbl;
	[SerializeField]
	Transform m_CloseButton;
	[SerializeField]
	UISprite m_BGOrangeSprite;
	[SerializeField]
	UISprite m_BGColliderSprite;
	/// <summary>
	/// Holds the last param given to CreateStampList. The Menu retry reopens with it, and OnButton
	/// reads the bonus name and counts from it.
	/// </summary>
	[SerializeField]
	LoginStampModel.Param m_LoginStamp;

	System.Action m_OnClose = null;

    /// <summary>
    /// The top-left stamp sits at LIST_BASE_POS, and each column is MARGIN_X to the right and each
    /// row MARGIN_Y down. There are LIST_CNT_X stamps per row, and more than LIST_CNT_Y rows
    /// switches to the taller hourly layout.
    /// </summary>
    static readonly Vector3 LIST_BASE_POS = new Vector3(-240f, 125f, 0.0f);
    static readonly int LIST_CNT_X = 7;
    static readonly int LIST_CNT_Y = 4;
    static readonly float MARGIN_X = 78.0f;
    static readonly float MARGIN_Y = -90.0f;
    static readonly int Y_INTERVAL = 90;

	/// <summary>
	/// Loaded textures keyed by asset path, handed to every stamp item so it can pick its reward
	/// icon.
	/// </summary>
	Dictionary<string, Texture2D> m_AssetDictionary = new Dictionary<string, Texture2D>();

	/// <summary>
	/// Every stamp item created by CreateStampList, kept so DestroyStampList can remove them.
	/// </summary>
	List<UI_LoginStampItem> listItems = new List<UI_LoginStampItem>();

	Type openType = Type.Menu;

	public void Open(LoginStampModel.Param loginStamp, Type oType, System.Action onClose)
	{
		// Stored before any async work, because the callbacks and CreateStampList read openType.
		openType = oType;
		m_OnClose = onClose;

		// Blocks input behind the board until the stamps are built. The success callbacks and the
		// error dialog lower it again.
		UIManager.I.CommonUI.FrontalCollider = true;
		UIManager.I.CommonUI.FrontalColliderSpriteVisible = true;

		if (openType == Type.Login)
		{
			LoadItems(loginStamp, (Dictionary<string, Texture2D> loadAssets) =>
				{
					m_AssetDictionary = loadAssets;
					CreateStampList(loginStamp, m_AssetDictionary);
					UIManager.I.CommonUI.FrontalCollider = false;
					UIManager.I.CommonUI.FrontalColliderSpriteVisible = false;
				});
		}
		else if (openType == Type.Menu)
		{
			// In Menu mode the loginStamp argument is not used, and the data comes from this
			// request instead.
			NetworkManager.I.Request<LoginStampModel>(LoginStampModel.URL,(LoginStampModel ret) =>
				{
					if (ret.Error != Error.None)
					{
						UIManager.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, (Dialog.Result sel) =>
							{
								UIManager.I.CommonUI.FrontalCollider = false;
								UIManager.I.CommonUI.FrontalColliderSpriteVisible = false;
								if(sel == Dialog.Result.Yes)
								{
									// Retrying keeps openType, so in Menu mode this sends the
									// request again.
									Open(m_LoginStamp, openType, onClose);
								}
								else
								{
									Close();
								}
							});
						return;
					}

                    LoadItems(ret.result, (Dictionary<string, Texture2D> loadAssets) =>
                        {
                            m_AssetDictionary = loadAssets;
                            CreateStampList(ret.result, m_AssetDictionary);
                            // In Menu mode the object is activated only after the textures are
                            // ready.
                            gameObject.SetActive(true);
                            UIManager.I.CommonUI.FrontalCollider = false;
                            UIManager.I.CommonUI.FrontalColliderSpriteVisible = false;
                        });

					// This block runs as soon as the texture load has been started, not after it
					// finishes.
					if(GlobalDataManager.I.m_Player.info.IsShowLoginBonusHourlyKr)
					{
						// Stores the slot status on the player, where InitNewLoginBonusSlotUIKr
						// reads it to set up the slot buttons.
						GlobalDataManager.I.m_Player.status.loginSlotStatusKr = ret.result.slotStatus;
						var serverTime = GlobalDataManager.I.m_Player.status.loginSlotStatusKr.stkr;
						// A server time of zero or less leaves the timer untouched.
						if(serverTime > 0)
						{
							GlobalDataManager.I.m_TimerKr.SetServerTime(serverTime);
						}
						if(OutGameManager.IsValid() && OutGameManager.I.Menu != null)
						{
							//update badge count.
							OutGameManager.I.Menu.UpdateCommonMenuBadgeKr();
						}
					}
				}, string.Empty);
		}
	}

	//読み込まなければならないアイテムを列挙した
	void LoadItems(LoginStampModel.Param param, System.Action<Dictionary<string, Texture2D>> callback)
	{
		var assetPath = new List<string>(32);
		int itemCount = param.loginStampList.Count;
		for (int i = 0; i < itemCount; ++i)
		{
			LoginStampModel.LoginStampInfo info = param.loginStampList[i];
			if (info == null)
			{
				continue;
			}

			//Item
			if(info.BonusType == LoginStampModel.LoginStampInfo.TypeIndex.Item)
			{
				var path = info.GetStampImagePath();
				// Paths are kept unique so each texture is requested once; for example, five Item
				// stamps sharing one image add a single path.
				if (assetPath.Contains(path) == false)
				{
					assetPath.Add(path);
				}
			}

			//NewLoginBonusForKr
			if (GlobalDataManager.I.m_Player.info.IsShowLoginBonusHourlyKr &&
				info.BonusType == LoginStampModel.LoginStampInfo.TypeIndex.Building)
			{
				var path = BuildingModel.BuildingInfo.GetDecoImagePathKr(info.buildingModelId.ToString());
				if(assetPath.Contains(path) == false)
				{
					assetPath.Add(path);
				}
			}
		}
		//残りの種類
		assetPath.Add(UI_LoginStampItem.IMAGE_PATH_GOLD);
		// These fixed icons, together with the gold one above, are requested on every call,
		// because UI_LoginStampItem.SetRewardTypeIcon reads them from the dictionary without a key
		// check and uses IMAGE_PATH_QUESTION as its fallback.
		assetPath.Add(UI_LoginStampItem.IMAGE_PATH_JEWEL);
		assetPath.Add(UI_LoginStampItem.IMAGE_PATH_SWORD);
		assetPath.Add(UI_LoginStampItem.IMAGE_PATH_NONE);
		assetPath.Add(UI_LoginStampItem.IMAGE_PATH_QUESTION);
		assetPath.Add(UI_LoginStampItem.IMAGE_PATH_SOUL);
		LoadResouces(assetPath, callback);
	}

	void CreateStampList(LoginStampModel.Param loginStamp, Dictionary<string, Texture2D> assetDictionary)
	{
		// A null param builds nothing and leaves m_LoginStamp and the description as they were.
		if(loginStamp == null)
		{
			return;
		}

		m_LoginStamp = loginStamp;

		//NewLoginBonusForKr★ ここレイアウト弄る処理
		InitNewLoginBonusSlotUIKr(loginStamp);

		//7個並びにする
		var isZeroHoseii = ((m_LoginStamp.loginStampList.Count % LIST_CNT_X) == 0); //if devided, need not +1.
		// The row count is the ceiling of count / LIST_CNT_X. For 10 stamps, 10 / 7 is 1 with
		// remainder 3, so one extra row is added, giving rows of 7 and 3.
		var num_y = (m_LoginStamp.loginStampList.Count / LIST_CNT_X);
		var num_zero = (isZeroHoseii ? 0 : 1);
        var _count_y = num_y + num_zero;

        for (int i = 0; i < _count_y; ++i)
        {
            // The number of stamps left from this row on. For 10 stamps, row 1 gets 10 - 7 = 3, so
            // the inner loop runs 3 times.
            var remainingStampCount = (m_LoginStamp.loginStampList.Count - (LIST_CNT_X * i));

            for (int j = 0; j < Mathf.Min(remainingStampCount, LIST_CNT_X); ++j)
            {
                // A fresh prefab instance is made for each stamp and parented under m_StampList,
                // so the positions below are local to the list.
                GameObject stampObject = (GameObject)Instantiate(Resources.Load("UI/Prefabs/UI_KR/UI_LoginStampItem"));
                stampObject.transform.parent = m_StampList.transform;

                //Special size for the right-most item of a row.
				var isRightMost = j == Mathf.Min(remainingStampCount, LIST_CNT_X) -1;
				// The last stamp of each row, including a short final row, is drawn 1.3 times
				// larger and 7 units further right. For example, j = 6 on row 1 lands at x = -240
				// + 78 * 6 + 7 = 235 and y = 125 - 90 = 35.
				if(isRightMost)
                {
                    stampObject.transform.SetLocalScale(1.3f, 1.3f, 1.3f);
                    stampObject.transform.SetLocalPosition((LIST_BASE_POS.x + MARGIN_X * j) + 7f, LIST_BASE_POS.y + MARGIN_Y * i, 0.0f);
                }
                else
                {
                    stampObject.transform.SetLocalScaleOne();
                    stampObject.transform.SetLocalPosition(LIST_BASE_POS.x + MARGIN_X * j, LIST_BASE_POS.y + MARGIN_Y * i, 0.0f);
                }

				// The flat index into loginStampList; row 1, column 2 gives 1 * 7 + 2 = 9.
				int index = (i * LIST_CNT_X) + j;
				
				LoginStampModel.LoginStampInfo bonusInfo = m_LoginStamp.loginStampList[index];
                
                //スタンプ状態
                UI_LoginStampItem.Type type = UI_LoginStampItem.Type.None;
                // The stamp number is compared with totalStampCount: lower is already stamped,
                // equal is today, and higher stays None with no stamp mark.
                if (bonusInfo.number < m_LoginStamp.totalStampCount)
                {
                    //通過済み
                    type = UI_LoginStampItem.Type.Already;
                }
                else if (bonusInfo.number == m_LoginStamp.totalStampCount)
                {
                    //今日のログイン
                    if (openType == Type.Login)
                    {
                        type = UI_LoginStampItem.Type.Now;
                    }
                    else
                    {
                        type = UI_LoginStampItem.Type.Already;
                    }
                }

				//獲得アイテムがBuildingな場合も右端のデザインにする
				if(bonusInfo.BonusType == LoginStampModel.LoginStampInfo.TypeIndex.Building)
				{
					// This is set after scale and position are applied, so a Building reward
					// changes only the item's background, not its size or place.
					isRightMost = true;
				}

                UI_LoginStampItem _item_scr = stampObject.GetComponent<UI_LoginStampItem>();

                // The completion callback is empty here, so nothing waits for the stamp animation.
                _item_scr.Open(bonusInfo, type, assetDictionary, isRightMost, () =>
                {
                    //Do nothing.
                });
				
				// Items accumulate here until DestroyStampList runs from Close.
				listItems.Add(_item_scr);
            }
        }

        //説明文
        m_DescriptionLbl.text = m_LoginStamp.description;
	}
    //DestroyStampItems.
    void DestroyStampList()
    {
        var cnt = listItems.Count;
        for (int i = 0; i < cnt; i++)
        {
            UI_LoginStampItem _item_scr = listItems[i];

            // Entries whose object is already gone are skipped.
            if(_item_scr != null)
            {
                Destroy(_item_scr.gameObject);

                _item_scr = null;
            }
        }

        listItems.Clear();
    }

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{
		DestroyStampList();
        gameObject.SetActive(false);

		// The callback is cleared after it runs, so a second Close does not call it again until
		// Open sets a new one.
		if (m_OnClose != null)
		{
			m_OnClose();
			m_OnClose = null;
		}
	}

	/// <summary>
	/// Dispatches by the clicked button's GameObject name. Only "Button Close" is handled; any
	/// other name does nothing.
	/// </summary>
	void OnButton(GameObject buttonObj)
    {
		switch (buttonObj.name)
		{
            case "Button Close":
				// The reward dialog appears only at login with a named bonus, and the board closes
				// when that dialog is dismissed.
				if(m_LoginStamp != null && openType == Type.Login && !string.IsNullOrEmpty(m_LoginStamp.getLoginBonus.name))
				{
					string message;
					// With isShowTotalLoginCount set, the DAILY_BONUS message is formatted with
					// totalLoginCount; otherwise a fixed message is used. Both are followed by the
					// bonus name.
					if (m_LoginStamp.isShowTotalLoginCount) {
						message = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.DAILY_BONUS), m_LoginStamp.totalLoginCount) + m_LoginStamp.getLoginBonus.name;
					} else {
						message = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.KOREA_SIMPLE_DAILY_BONUS) + m_LoginStamp.getLoginBonus.name;
					}
						
					UIManager.I.CommonUI.OpenDialog(Dialog.Type.OK, message, ((Dialog.Result result) =>
					{
						Close();
					}), false);
				}
				else
				{
					Close();
				}
			break;
		}
    }

	/// <summary>
	/// Loads every path in one async request and passes onComplete a path-to-texture dictionary. On
	/// error, Yes retries the same paths and any other answer sends the game to the Fatal out-game
	/// scene.
	/// </summary>
	void LoadResouces(List<string> paths, System.Action<Dictionary<string, Texture2D>> onComplete)
	{
		ResourceManager.I.LoadAsyncRequest(paths, this, (AssetsModel assets) =>
			{
				if (assets.Error != Error.None)
				{
					UIManager.I.CommonUI.OpenDialog(Dialog.Type.YesNo, assets.Error, (Dialog.Result sel) =>
						{
							if (sel == Dialog.Result.Yes)
							{
								LoadResouces(paths, onComplete);
							}
							else
							{
								SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
							}
						});
					return;
				}

				int pathCount = paths.Count;
				var loadAssets = new Dictionary<string, Texture2D>(pathCount);
				for (int i = 0; i < pathCount; ++i)
				{
					string path = paths[i];
					// Every requested path gets an entry, and an asset that is not a Texture2D is
					// stored as null by the as cast.
					loadAssets.Add(path, assets.results[path].asset as Texture2D);
				}
				onComplete(loadAssets);
			}
		, true, false, true);
	}

	#region NewLoginBonusForKR
	//NewLoginBonusForKr★ ここレイアウト弄る処理
	GameObject m_LoginSlotButtons;
	/// <summary>
	/// Runs only when the hourly login bonus flag is on; otherwise the board keeps its prefab
	/// layout.
	/// </summary>
	void InitNewLoginBonusSlotUIKr(LoginStampModel.Param loginStamp)
	{
		if(GlobalDataManager.I.m_Player.info.IsShowLoginBonusHourlyKr == false)
		{
			return;
		}
		//Add buttons.
		if(m_LoginSlotButtons == null)
		{
			//Move[m_DescriptionLbl]
			var orgPos = m_DescriptionLbl.transform.localPosition;
			m_DescriptionLbl.transform.SetLocalPosition(orgPos.x, orgPos.y +12, orgPos.z);

			// The hourly slot prefab is created only once and reused on later opens, because
			// m_LoginSlotButtons stays set.
			m_LoginSlotButtons = (GameObject)Instantiate(Resources.Load("UI/Prefabs/UI_KR/LoginHourly/UI_LoginHourly"));
			m_LoginSlotButtons.transform.parent = m_DescriptionLbl.transform.parent;
			m_LoginSlotButtons.transform.SetLocalScaleOne();
		}

		// More than LIST_CNT_X * LIST_CNT_Y = 28 stamps needs a fifth row. The backgrounds then
		// grow, the description, buttons and close button move down, and the whole board is raised
		// by 150 instead of 100.
		if(loginStamp.loginStampList.Count > (LIST_CNT_X * LIST_CNT_Y))
		{
			//全体の長さ
			m_BGBlackSprite.height = 456;
			m_BGBlackSprite.gameObject.transform.SetLocalPosition(0f, -54f, 0f);
			m_BGBlackSprite.Update();

			//説明文の位置
			m_DescriptionLbl.transform.SetLocalPosition(-280f, -315f, 0f);
			
			//ボタンの位置
			m_LoginSlotButtons.transform.SetLocalPosition(0f, -445, 0f);

			//オレンジの帯
			m_BGOrangeSprite.height = 875;
			m_BGOrangeSprite.Update();

			//[×]ボタン
			m_CloseButton.SetLocalPosition(0f, -600, 0f);

			//クローズのコライダー
			m_BGColliderSprite.transform.SetLocalPosition(0f, -150, 0f);
			m_BGColliderSprite.height = 2000;
			m_BGOrangeSprite.Update();

			//ダイアログ全体を150px上へ
			this.gameObject.transform.SetLocalPosition(0f, 150f, 0f);
		}
		else
		{
			//全体の長さ
			m_BGBlackSprite.height = 365;
			m_BGBlackSprite.gameObject.transform.SetLocalPosition(0f, -12f, 0f);
			m_BGBlackSprite.Update();
		
			//説明文の位置
			m_DescriptionLbl.transform.SetLocalPosition(-280f, -230f, 0f);

			//ボタンの位置
			m_LoginSlotButtons.transform.SetLocalPosition(0f, -355f, 0f);

			//オレンジの帯
			m_BGOrangeSprite.height = 800;
			m_BGOrangeSprite.Update();

			//[×]ボタン
			m_CloseButton.SetLocalPosition(0f, -550, 0f);

			//クローズのコライダー
			m_BGColliderSprite.transform.SetLocalPosition(0f, -100, 0f);
			m_BGColliderSprite.height = 2000;
			m_BGOrangeSprite.Update();

			//ダイアログ全体を100px上へ
			this.gameObject.transform.SetLocalPosition(0f, 100f, 0f);
		}

        // The slot component is looked up once on the instantiated buttons and then cached.
        if (m_loginSlotKr == null)
        {
            m_loginSlotKr = m_LoginSlotButtons.transform.GetComponent<UI_LoginSlotHourlyKr>();
        }
        if (m_loginSlotKr != null)
        {
            // Uses the status stored on the player; in Menu mode, Open fills it from the server
            // response.
            m_loginSlotKr.InitSlotButtonStatus(GlobalDataManager.I.m_Player.status.loginSlotStatusKr);
            m_loginSlotKr.gameObject.SetActive(true);
        }
	}

	UI_LoginSlotHourlyKr m_loginSlotKr;
	#endregion
}
