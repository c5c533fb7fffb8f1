/*
 * Shows a menu of selectable appearances, one ModelImageButton per choice, for a town building, a
 * weapon's appearance or a weapon's element variant. Each Open method sets the labels, stores the
 * target and a callback, calls ResetButton to remove earlier buttons, then instantiates the button
 * template under the grid and repositions it. The confirm click reads the checked button and, by
 * the inspector-set mMode, starts a coroutine that applies the change and sends it to the server.
 * On success it reports true through the stored callback and closes. On error a Yes/No dialog
 * either retries or leaves for the fatal scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using App.Network;

public class ChangeModelMenu : MonoBehaviour
{
	[SerializeField] private UILabel titleLabel;
	/// <summary>
	/// Template object cloned once per choice; the clones are parented to Grid, whose UIGrid lays
	/// them out.
	/// </summary>
	[SerializeField] private GameObject ModelButton;
	[SerializeField] private GameObject Grid;
	/// <summary>
	/// Background sprite that OpenElementChangeMenu lengthens by one grid row per line of buttons.
	/// </summary>
	[SerializeField] private GameObject itemsBG;

	[SerializeField] private UILabel detailLabel_1;
	[SerializeField] private UILabel detailLabel_2;

	/// <summary>
	/// Found lazily by path on the first building Open and reused afterwards.
	/// </summary>
	private UIScrollView scroll_view_building = null;
	// 背景の初期の高さ（未取得時は-1）
	private int itemsBGBaseHeight = -1;

	// 単一アイテム時のグリッドX座標
	private const float ONE_ITEM_GRID_POS_X = -88.0f;
	// マルチアイテム時のグリッドX座標
	private const float MULCH_ITEM_GRID_POS_X = -175.0f;

	/// <summary>
	/// Chooses which request OnClickChangeModel sends; it is read from the serialized mMode, which
	/// none of the Open methods sets.
	/// </summary>
	public enum MODE
	{
		TOWN_BUILDING,
		WEAPON,
	};

	private Building targetBuilding = null;
	private WeaponModel.Param m_targetWeapon = null; // 変更対象の武器            
	/// <summary>
	/// Close and the weapon request test completeCallback before
	/// completeCallbackWeaponElementChange, so only one of them is invoked per result.
	/// </summary>
	System.Action<bool> completeCallback = null;
	System.Action<bool, WeaponModel.Param> completeCallbackWeaponElementChange = null;


	[SerializeField]
	private MODE mMode;
	/// <summary>
	/// Buttons created by the current Open call; ResetButton destroys them and empties the list.
	/// </summary>
	private List<ModelImageButton> modelImageButtons = new List<ModelImageButton>();

    public void Open(Building target, System.Action<bool> onComplete)
    {
		this.titleLabel.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.BUILDING_CHANGE_TITLE);
		this.detailLabel_1.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.BUILDING_CHANGE_DETAIL);
		this.detailLabel_2.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.BUILDING_CHANGE_NOTICE);

        this.targetBuilding = target;
        this.completeCallback = onComplete;

        this.ResetButton();        

        this.gameObject.SetActive(true);

		if(scroll_view_building == null)
		{
			// Hierarchy path lookup; the result is cached in scroll_view_building.
			scroll_view_building = this.transform.FindChild("Dialog/DetailInfo/Scroll View").gameObject.GetComponent<UIScrollView>();
		}

		if(null != scroll_view_building)
		{
			float resetPosY = scroll_view_building.transform.localPosition.y;

			// Moving by the negated local y brings the scroll view back to y 0, its top.
			// DisableSpring stops a running spring from pulling it away again.
			scroll_view_building.MoveRelative (new Vector3 (0, -resetPosY, 0));
			scroll_view_building.DisableSpring();
		}

        int targetIndex = target.Info.currentModelNo;
        // A currentModelNo of 0 is treated as model 1, so the first model starts checked.
        if (targetIndex == 0) {
        	targetIndex = 1;
        }

        foreach (var changeModel in target.Info.models) {
            var button = Instantiate(this.ModelButton) as GameObject;
            button.SetActive(true);
			button.transform.parent = Grid.transform;
			button.transform.localScale = Vector3.one;			
			var modelImageButton = button.transform.GetComponent<ModelImageButton>();
			// The last argument checks only the model whose modelChangeNo equals targetIndex.
			modelImageButton.Open(changeModel, this, changeModel.modelChangeNo == targetIndex);
            this.modelImageButtons.Add(modelImageButton);
        }

		// Lays out the newly parented buttons.
		this.Grid.gameObject.GetComponent<UIGrid>().Reposition();
	}

	public void Open(WeaponModel.Param weapon, System.Action<bool> onComplete)
	{
		this.titleLabel.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.WEAPON_APPEARANCE_CHANGE_TITLE);
		this.detailLabel_1.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.WEAPON_APPEARANCE_CHANGE_DETAIL);

		this.m_targetWeapon = weapon;
		this.completeCallback = onComplete;
		
		this.ResetButton();        
		
		this.gameObject.SetActive(true);

		// Splits the last decimal digit off appearanceId, e.g. 1203 gives offset 3 and base 1200;
		// each button's id is base plus its loop index.
		int firstAppearanceId = weapon.appearanceId % 10;
		int baseAppearanceId = weapon.appearanceId - firstAppearanceId;
        // Takes the smaller of the weaponId's last digit and weapon.appearanceCnt, e.g. last digit
        // 5 with appearanceCnt 3 gives 3.
        int appearanceCnt = (weapon.weaponId % 10) <= weapon.appearanceCnt ? weapon.weaponId % 10 : weapon.appearanceCnt;

		// For weaponId 70231 to 70233 the loop starts at 1 and skips the base id; for all others
		// it starts at 0.
		int startIndex = weapon.weaponId >= 70231 && weapon.weaponId <= 70233 ? 1 : 0;

        // Clamps the checked offset to the highest index the loop reaches.
        firstAppearanceId = (firstAppearanceId >= appearanceCnt) ? appearanceCnt : firstAppearanceId;
        // The upper bound is inclusive: with start 0 and a count of 3, four buttons are made for
        // base+0 to base+3.
        for (int i = startIndex; i <= appearanceCnt; i++) {
			var buildObj = Instantiate(this.ModelButton) as GameObject;
			buildObj.SetActive(true);
			buildObj.transform.parent = Grid.transform;
			buildObj.transform.localScale = Vector3.one;
			var modelImageButton = buildObj.transform.GetComponent<ModelImageButton>();
			modelImageButton.Open(baseAppearanceId+i, this, (i == firstAppearanceId));
			this.modelImageButtons.Add(modelImageButton);
        }

		this.Grid.gameObject.GetComponent<UIGrid>().Reposition();

		if((weapon.weaponId >= 70231 && weapon.weaponId <= 70233))
        {
            // After this, appearanceCnt is the number of buttons minus one in both cases. Two
            // buttons give 1 and the ONE_ITEM position. One button gives 0 and leaves the grid
            // where it was.
            appearanceCnt--;
        }

		if(appearanceCnt == 1){
			// 中央に表示
			Grid.transform.localPosition = new Vector3(ONE_ITEM_GRID_POS_X, 0, 0);
		}
        else if(appearanceCnt > 1) {
			// 左寄せで表示
			Grid.transform.localPosition = new Vector3(MULCH_ITEM_GRID_POS_X, 0, 0);

			// At 3 or more (four or more buttons) the dialog is enlarged. Detail info is moved
			// down and made 400 high, the scroll view is clipped to 600 by 400, the frame and
			// button are moved, and a drag container is added.
			if(appearanceCnt >= 3){
				var dialog = this.transform.FindChild("Dialog");
				if(dialog != null)
				{
                    // 詳細情報
					var detailInfo = dialog.FindChild("DetailInfo");
					if(detailInfo != null)
					{						

						detailInfo.SetLocalPositionY(-386.0f);        

						var detailInfoSprite = detailInfo.GetComponent<UISprite>();
						if(detailInfoSprite != null)
						{
							detailInfoSprite.height = 400;
						}

						var detailInfoScrollview = detailInfo.FindChild("Scroll View");
						if(detailInfoScrollview != null)
						{
							detailInfoScrollview.SetLocalPositionY(100);

							var scrollPanel = detailInfoScrollview.GetComponent<UIPanel>();
							if(scrollPanel != null)
							{
								scrollPanel.clipRange = new Vector4(0, -100, 600, 400);
							}

							// At 6 or more the UIScrollView component is enabled so the buttons
							// can be scrolled.
							if(appearanceCnt >= 6){
								var detailInfoScrollview_ScrollView = detailInfoScrollview.GetComponent<UIScrollView>();
								if(detailInfoScrollview_ScrollView != null)
								{
									detailInfoScrollview_ScrollView.enabled = true;
								}
							}
						}
					}

                    // 枠
					var frame = dialog.FindChild("Frame");
					if(frame != null)
					{
						var frameSprite = frame.GetComponent<UISprite>();
						if(frameSprite != null)
						{
							frameSprite.height = 723;
						}
					}

					var tButton = dialog.FindChild("Button");
					if(tButton != null)
					{
						tButton.SetLocalPositionY(-647);
					}

					// Adds the drag surface over the clipped area. ResetButton destroys it on the
					// next Open or Close.
					this.CreateScrollContainer();
				}
			}
		}
    }

	/// <summary>
	/// ウエポンエレメントチェンジボタン開く
	/// </summary>
	/// <param name="weapon">Weapon.</param>
	/// <param name="onComplete">On complete.</param>
	public void OpenElementChangeMenu(WeaponModel.Param weapon, System.Action<bool, WeaponModel.Param> onComplete)
	{
		this.titleLabel.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.WEAPON_ELEMENT_CHANGE_TITLE);
		this.detailLabel_1.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.WEAPON_ELEMENT_CHANGE_DETAIL);
		float gridCellHeight = this.Grid.GetComponent<UIGrid>().cellHeight;
		var itemsBGSprite = itemsBG.GetComponent<UISprite>();
		// The base height is captured only on the first call, using the -1 sentinel. It is
		// restored on every call so that the growth below does not add up across openings.
		if (itemsBGBaseHeight < 0) itemsBGBaseHeight = itemsBGSprite.height;
		itemsBGSprite.height = itemsBGBaseHeight;

		this.m_targetWeapon = weapon;
		this.completeCallbackWeaponElementChange = onComplete;
		
		this.ResetButton();        

		int count = weapon.changeList.Count;

		for (int i = 0; i < count; i++) 
		{
			var buildObj = Instantiate(this.ModelButton) as GameObject;
			buildObj.SetActive(true);
			buildObj.transform.parent = Grid.transform;
			buildObj.transform.localScale = Vector3.one;
			var modelImageButton = buildObj.transform.GetComponent<ModelImageButton>();
            // Checks the entry whose wId equals the weapon's current awId and passes that entry's
            // element to the button.
            modelImageButton.Open(weapon.changeList[i].wId, this, weapon.awId == weapon.changeList[i].wId, weapon.changeList[i].elem);
			this.modelImageButtons.Add(modelImageButton);
		}

		// Every element layout uses y -288. With no entries the grid position is left unchanged.
		if(count == 1){
			// 中央に表示
			Grid.transform.localPosition = new Vector3(ONE_ITEM_GRID_POS_X, -288, 0);
		}
		else if(count > 1 && count <= 3) {
			// 左寄せで表示
			Grid.transform.localPosition = new Vector3(MULCH_ITEM_GRID_POS_X, -288, 0);
		}
		else if(count > 3)
		{
			// Rows of three, rounded up: 4 entries give (3/3)+1 = 2 rows, and 7 give 3. The
			// background grows by one cell height per row.
			int lineCount = (int)(((count - 1) / 3) + 1);
			//iTemCountが4以上の場合は背景を長くする
			itemsBG.GetComponent<UISprite>().height += (int)(gridCellHeight * lineCount);
			// 左寄せで表示
			Grid.transform.localPosition = new Vector3(MULCH_ITEM_GRID_POS_X, -288, 0);
		}

		this.Grid.gameObject.GetComponent<UIGrid>().Reposition();
	}

    /// <summary>
    /// Works like a radio group: only buttons whose m_buildingModelName matches are checked, and
    /// every other button is unchecked.
    /// </summary>
    public void ChangeButton(string currentModelId)
    {
        foreach (var b in this.modelImageButtons) {
            if (b.m_buildingModelName == currentModelId) {
                b.SetCheckOn();
            }
            else {
                b.SetCheckOff();
            }
        }
    }

    /// <summary>
    /// Same radio behaviour, matched on m_weaponId.
    /// </summary>
    public void ChangeButton(int currentWeaponId)
    {
        foreach (var b in this.modelImageButtons) {
            if (b.m_weaponId == currentWeaponId) {
                b.SetCheckOn();
            }
            else {
                b.SetCheckOff();
            }
        }
    }

    /// <summary>
    /// Destroys the button objects, empties the list and removes the scroll drag container, so each
    /// Open starts with an empty grid.
    /// </summary>
    private void ResetButton()
    {
        foreach (var b in this.modelImageButtons) {
            Destroy(b.gameObject);
        }
        this.modelImageButtons.Clear();
		this.DestroyScrollContainer();
    }

    /// <summary>
    /// Reports false only if a callback is still stored. The success paths null both callbacks
    /// before calling Close, so the caller sees a single true. The targets are then cleared.
    /// </summary>
    public void Close()
    {
        this.ResetButton();
        this.gameObject.SetActive(false);

        if (this.completeCallback != null) {
            this.completeCallback(false);
        }
		else if (this.completeCallbackWeaponElementChange != null)
		{
			this.completeCallbackWeaponElementChange(false, this.m_targetWeapon);
		}
		
        this.targetBuilding = null;
		this.m_targetWeapon = null;
        this.completeCallback = null;
        this.completeCallbackWeaponElementChange = null;
    }

    private void OnClickChangeModel()
    {
		// Takes the first button that reports itself checked.
		var selected = modelImageButtons.Find(a => a.GetCurrentCheck());
		switch (mMode) {
			case MODE.TOWN_BUILDING:
				StartCoroutine(this.RequestChangeModel(selected.m_changeModel, this.targetBuilding));
				break;
			case MODE.WEAPON:
				StartCoroutine(this.RequestChangeModel(selected.m_weaponId));
				break;			
		}
	}

    private IEnumerator RequestChangeModel(TownModel.ChangeModel changeModel, Building targetBuilding)
    {
        // Raises the common input-blocking collider while the request is in flight; the response
        // handler lowers it.
        Singleton<UIManager>.I.CommonUI.FrontalCollider = true;

        var cm = changeModel;
        // The building's model number and its visible model are updated locally, waiting for model
        // creation, before the server is asked.
        targetBuilding.Info.currentModelNo = cm.modelChangeNo;
        // The model id comes from the model's modelId and themeTimeIds together with the town's
        // shipThemeOrder.
        string model = BuildingModel.BuildingInfo.GetModelId(cm.modelId, cm.themeTimeIds, Singleton<TownManager>.I.Data.shipThemeOrder);
        yield return StartCoroutine(targetBuilding.CoroutineCreateModelObject(model, true));

        TownChangeSendParam sendParam = new TownChangeSendParam();
        sendParam.modelChangeNo   = changeModel.modelChangeNo;
        sendParam.ubId            = targetBuilding.Info.ubId;
        Singleton<NetworkManager>.I.Request<TownChangeSendParam, TradeCompleteModel>(TownChangeModel.URL, sendParam, ret => {
            Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
            Error error = ret.Error;
            if (Error.None == error) {
                Singleton<SoundManager>.I.Play(SoundManager.SE.build, false);
                // Shrinks the building to 0.9 and tweens it back to 1 over 0.5 s with easeOutBack.
                targetBuilding.transform.localScale = Vector3.one * 0.9f;
                iTween.ScaleTo(targetBuilding.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
                if (this.completeCallback != null) {
                    this.completeCallback(true);
                }
                // Cleared so that Close does not also report false.
                this.completeCallback = null;
                this.completeCallbackWeaponElementChange = null;
                this.Close();
            }
            else {
                Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, (s) => {
                    if (s == Dialog.Result.Yes) {
                        // Retrying restarts the whole coroutine, which reapplies the local model
                        // before resending.
                        StartCoroutine(this.RequestChangeModel(changeModel, targetBuilding));
                    }
					else{
						// 致命的なエラーが発生したので先頭からの再開を促す
						SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
						// Removes this menu after the fatal scene change.
						GameObject.Destroy(this.gameObject);
					}
                });
            }
        });
    }

	// 武器外見の変更を送る
	private IEnumerator RequestChangeModel(int selectedWeaponId)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;

		UpdateWeaponAppearanceSendParam sendParam = new UpdateWeaponAppearanceSendParam();
		sendParam.userId 	= Singleton<GlobalDataManager>.I.m_Player.info.id;
		// uwId is held as a string and parsed for the request; the stock lookup below parses it
		// the same way to match.
		sendParam.uwId 		= int.Parse(this.m_targetWeapon.uwId);
		sendParam.awId 		= selectedWeaponId;		

		// NOTE: 待たないと外見変更ができない事があるので、とりあえず１フレームwait :21375
		yield return new WaitForEndOfFrame();

		Singleton<NetworkManager>.I.Request<UpdateWeaponAppearanceSendParam, UpdateWeaponAppearanceModel>
		(UpdateWeaponAppearanceModel.URL, sendParam, ret => 
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;

			Error error = ret.Error;
			if (Error.None == error) 
			{
				var weapon = ret.result.weapon;
				this.m_targetWeapon = weapon;

				// Locates the player's stored copy of this weapon by user weapon id.
				var idx = Singleton<GlobalDataManager>.I.m_Player.stockWeapons.FindIndex(w => int.Parse(w.uwId) == sendParam.uwId);
				
				if (this.completeCallback != null) 
				{
					// The appearance path copies only appearanceId onto the stored weapon. The
					// element path below replaces the whole entry with the server's weapon and
					// hands that weapon to its callback. Decks are refreshed in both cases.
					Singleton<GlobalDataManager>.I.m_Player.stockWeapons[idx].appearanceId = weapon.appearanceId;
					Singleton<GlobalDataManager>.I.m_Player.RefreshDecks();
			        
					this.completeCallback(true);
				}
				else if (this.completeCallbackWeaponElementChange != null)
				{
					Singleton<GlobalDataManager>.I.m_Player.stockWeapons[idx] = weapon;
					Singleton<GlobalDataManager>.I.m_Player.RefreshDecks();
					this.completeCallbackWeaponElementChange(true, weapon);
				}

				this.completeCallback = null;
				this.completeCallbackWeaponElementChange = null;
				this.Close();
			}
			else 
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, (s) => 
				{
					if (s == Dialog.Result.Yes) 
					{
						// Retrying resends the same selected id.
						StartCoroutine(this.RequestChangeModel(selectedWeaponId));
					}
					else
					{
						// 致命的なエラーが発生したので先頭からの再開を促す
						SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
						GameObject.Destroy(this.gameObject);
					}
				});
			}
		});
	}

	/// <summary>
	/// Closes without a change, so the stored callback receives false.
	/// </summary>
	private void OnClickClose()
	{		
		this.Close();
	}

	/// <summary>
	/// Set by CreateScrollContainer and read by Update.
	/// </summary>
	private UIScrollView scrollView;
	private GameObject container;

	/// <summary>
	/// While the container exists, each frame reassigns its drag component's scroll view to the
	/// cached one.
	/// </summary>
	private void Update()
	{
		if(container != null)
		{			
			var dragScrollView = container.GetComponent<UIDragScrollView>();
			if(dragScrollView != null)
			{
				dragScrollView.scrollView = scrollView;
			}
		}
	}

	/// <summary>
	/// Adds a 600 by 400 widget at depth 32 under Dialog/DetailInfo, matching the clip range set in
	/// Open. It gets a same-sized BoxCollider and a UIDragScrollView bound to the detail scroll
	/// view, so drags over the area scroll it.
	/// </summary>
	private void CreateScrollContainer()
	{
		var dialog = this.transform.FindChild("Dialog/DetailInfo");
		if(dialog != null)
		{
			container = dialog.gameObject.AddWidget().gameObject;
			container.name = "container";
			container.transform.localPosition = Vector3.zero;
			container.transform.localScale = Vector3.one;
			var containerWidget = container.GetComponent<UIWidget>();
			containerWidget.depth = 32;
			containerWidget.width = 600;
			containerWidget.height = 400;
            var containerDrag = container.AddComponent<UIDragScrollView>();
            var detailInfoScrollview = dialog.FindChild("Scroll View");
            if(detailInfoScrollview != null)
            {
                scrollView = detailInfoScrollview.GetComponent<UIScrollView>();
                containerDrag.scrollView = scrollView;
            }
            var collider = container.AddComponent<BoxCollider>();
			collider.size = new Vector3(600, 400, 0);
		}				
	}

	private void DestroyScrollContainer()
	{
		if (container != null) 
		{
			// Nulling the reference stops Update from touching the destroyed container.
			GameObject.Destroy(container.gameObject);
			container = null;
		}
	}
}
