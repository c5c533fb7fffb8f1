/*
 * Drives the row of action buttons that pops up over a selected town building and routes each
 * button press to the town systems. Show records the building and its facing, turns every button
 * off, and then turns on a set chosen by the building's category, id, type checks and whether it
 * is still being built (isStartup). It then lays the active children of baseObject out left to
 * right in name order and slides them in with iTween. Most click handlers call Close first and
 * then hand the building to TownManager or a dialog whose callback clears the selection with
 * CancelSelectBuilding. SetBuidingSkipMenu must run before Close or OnClickComplete, because both
 * use skipMenu.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Show and the setter methods decide which buttons are visible, while Close sends any rotation
/// made while the menu was open to the server.
/// </summary>
public class BuildingMenu : MonoBehaviour {
  /// <summary>
  /// Each value is a slot in allButtonArray, so the order here must match the order of the array
  /// filled in the inspector.
  /// </summary>
  public enum BUTTON_INDEX
  {
    /// <summary>
    /// Starting at -1 makes ACTION index 0, so each real button's value is its array position.
    /// </summary>
    UNDEFINED = -1,
    ACTION,
    DESTROY,
    ROTATE,
    MOVE,
    CANCEL,
    INFO,
    COMPLETE,
    LEVEL_UP,
    COMPOSE,
    CHANGE_DAYTIME,
    EXPLORE,
    TRADE_SHOP,
    CHANGE_BASEMENT,
    MUSEUM,
	  CHANGE_MODEL,
    GALLERY,
    GALLERY_NEXT,
    GALLERY_PRE,
    JUKE_BOX,
    EVOLVE,
    ALBUM,
    PROJECTOR,
	  CHARA_ALBUM,
    JEWEL_GENERATOR, 
    BUILD_TIME_TICKET,
    WEBVIEW,
    /// <summary>
    /// Show loops from 0 to MAX, so allButtonArray needs at least MAX entries, and a new button has
    /// to be added before MAX.
    /// </summary>
    MAX
  }
  /// <summary>
  /// Set by Show and read by Close and every click handler; it is not cleared when the menu closes.
  /// </summary>
  public Building targetBuilding;

  [SerializeField]
  private UILabel buildingNameLabel;
  /// <summary>
  /// Indexed by BUTTON_INDEX; every visibility change in this class goes through this array.
  /// </summary>
  [SerializeField]
  private GameObject[] allButtonArray;
  /// <summary>
  /// Parent used for layout: Show only positions and animates its active children.
  /// </summary>
  [SerializeField]
  private GameObject baseObject;

  /// <summary>
  /// Assigned through SetBuidingSkipMenu; Close and OnClickComplete call it without a null check.
  /// </summary>
  private BuildingSkipMenu skipMenu;

  /// <summary>
  /// Facing captured in Show; Close compares it with the building's current facing to decide
  /// whether a rotate request is sent.
  /// </summary>
  private Refer.TownDirectionType directionType;

  /// <summary>
  /// Mid grey (0x80/255 ≈ 0.502 per channel) that SetEnableBuildTimeTicketButton applies when the
  /// ticket cannot be used.
  /// </summary>
  private readonly Color DISABLED_COLOR = new Color(0x80 / 255.0f, 0x80 / 255.0f, 0x80 / 255.0f, 1f);

  /// <summary>
  /// Refilled by each Show with the active buttons sorted by name; ShowMenuTween animates them in
  /// this order.
  /// </summary>
  List<Transform> buttonList = new List<Transform>();

  /// <summary>
  /// Filled lazily from the BUILD_TIME_TICKET slot the first time the ticket button is configured.
  /// </summary>
  private BuildingMenuButtonController m_ticketBtnCtrl = null; 

  public void SetBuidingSkipMenu(BuildingSkipMenu _menu) {
    skipMenu = _menu;
  }

  /// <summary>
  /// Show関数
  /// </summary>
  /// <param name="target">Building</param>
  public void Show( Building target ) {
    // Both values are captured before any branch runs, so directionType is the baseline that later
    // rotations are measured against.
    targetBuilding = target;
    directionType  = target.DirectionType;

    gameObject.SetActive( true );

    // Everything starts hidden, so each branch below only has to turn on the buttons it wants.
    ResetAllButtons();
    // The branches are tested in order and the first match wins; for example, a CITY building
    // under construction takes this chain's CITY branch and never reaches the generic construction
    // branch further down.
    if (target.Data.category == BuildingModel.Category.DECORATION)
    {
      buildingNameLabel.text = target.Data.name;
      if (target.isStartup)
      {
        ActivateBuildingOptionButton(target);
      }
      else
      {
        allButtonArray[(int)BUTTON_INDEX.DESTROY].SetActive(true);
        // オプションボタンを表示するかを確認する
        allButtonArray[(int)BUTTON_INDEX.COMPOSE].SetActive(target.IsComposeEnable());
        // The day-time button needs two things: isCityBase true for the id (0 or 47) and
        // IsVariation set on the town data.
        allButtonArray[(int)BUTTON_INDEX.CHANGE_DAYTIME].SetActive(isCityBase(target.Data.bId) && Singleton<TownManager>.I.Data.IsVariation);
        allButtonArray[(int)BUTTON_INDEX.TRADE_SHOP].SetActive(target.IsTradeShop());
      }
    }
    else if (target.Data.category == BuildingModel.Category.CITY)
    {
      buildingNameLabel.text = target.GetLevelLabelName();

      if (target.isStartup)
      {
        ActivateBuildingOptionButton(target);
		    allButtonArray[(int)BUTTON_INDEX.INFO].SetActive(true);
      }
      else
      {
        // A building that offers COMPOSE never shows LEVEL_UP here, because the last condition
        // excludes composable buildings.
        allButtonArray[(int)BUTTON_INDEX.LEVEL_UP].SetActive(target.EnableLevelUp() && target.HasMultiLevel() && !target.IsComposeEnable());
        allButtonArray[(int)BUTTON_INDEX.INFO].SetActive(true);
        allButtonArray[(int)BUTTON_INDEX.MOVE].SetActive(true);
        allButtonArray[(int)BUTTON_INDEX.ROTATE].SetActive(true);
        // オプションボタンを表示するかを確認する
        allButtonArray[(int)BUTTON_INDEX.COMPOSE].SetActive(target.IsComposeEnable());
        allButtonArray[(int)BUTTON_INDEX.CHANGE_DAYTIME].SetActive(isCityBase(target.Data.bId) && Singleton<TownManager>.I.Data.IsVariation);
        allButtonArray[(int)BUTTON_INDEX.TRADE_SHOP].SetActive(target.IsTradeShop());
        // The change-model button is shown only for finished CITY buildings.
        SetChangeModelButton(target.IsEnableChangeButton());
      }
    }
    else if (target.Data.bId == 48)
    { // 洋館
		  // This id gets just a name and the explore button, whichever construction state it is
		  // in.
		  buildingNameLabel.text = target.Data.name;
      // 探索開始
      allButtonArray[(int)BUTTON_INDEX.EXPLORE].SetActive(true);
    }
    else if (target.Data.bId == 43)
    { // 城
      buildingNameLabel.text = target.GetLevelLabelName();

      // 情報・レベルアップ
      allButtonArray[(int)BUTTON_INDEX.INFO].SetActive(target.HasMultiLevel());
      allButtonArray[(int)BUTTON_INDEX.LEVEL_UP].SetActive(target.EnableLevelUp() && target.HasMultiLevel() && !target.IsComposeEnable());
      // 探索開始
      allButtonArray[(int)BUTTON_INDEX.EXPLORE].SetActive(true);
    }
    else if (target.IsBasementEntrance())
    { // 地下
      buildingNameLabel.text = target.Data.name;
      allButtonArray[(int)BUTTON_INDEX.CHANGE_BASEMENT].SetActive(true);
    }
    else if (target.IsMuseum())
    { // ミュージアム
      buildingNameLabel.text = target.GetLevelLabelName();
      allButtonArray[(int)BUTTON_INDEX.MUSEUM].SetActive(true);
    }
    else if (target.IsGallery())
    { // ギャラリー
        buildingNameLabel.text = target.GetLevelLabelName();
        if (target.isStartup)
        {
            ActivateBuildingOptionButton(target);
            allButtonArray[(int)BUTTON_INDEX.INFO].SetActive(true);
        }
        else
        {
            allButtonArray[(int)BUTTON_INDEX.INFO].SetActive(true);
            allButtonArray[(int)BUTTON_INDEX.MOVE].SetActive(true);
            allButtonArray[(int)BUTTON_INDEX.GALLERY].SetActive(true);
            // レベルアップが可能な場合レベルアップボタンを表示する
            allButtonArray[(int)BUTTON_INDEX.LEVEL_UP].SetActive(target.EnableLevelUp() && !target.IsComposeEnable() && Singleton<TownManager>.I.Data.isGalleryLevelOpen);
        }
    }
    else if (target.IsGallerBasementNext())
    { // ギャラリー地下の進む
      // roomNo is shown one-based: roomNo 0 is formatted as room 1.
      buildingNameLabel.text = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_GALLERY_ROOM_NAME), (Singleton<TownManager>.I.Data.roomNo + 1));
      allButtonArray[(int)BUTTON_INDEX.GALLERY_NEXT].SetActive(true);
    }
    else if (target.IsGalleryBasementPre())
    { // ギャラリー地下の戻る
      buildingNameLabel.text = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_GALLERY_ROOM_NAME), (Singleton<TownManager>.I.Data.roomNo + 1));
      allButtonArray[(int)BUTTON_INDEX.GALLERY_PRE].SetActive(true);
    }
    else if(target.IsJukeBox())
    { // ジュークボックス
      // 建設中の場合は別名
      // 完成した場合はレベルでの名前になる
      buildingNameLabel.text = target.GetLevelLabelName();

		  // Under construction the COMPLETE, CANCEL and ticket buttons replace MOVE; the buttons
		  // after this block appear in both states.
		  if (target.isStartup) {
			  ActivateBuildingOptionButton(target);
		  } else {
			  allButtonArray[(int)BUTTON_INDEX.MOVE].SetActive(true);
		  }

      // とりあえず情報ボタンとジュークボックスボタンだけ
      allButtonArray[(int)BUTTON_INDEX.JUKE_BOX].SetActive(true);
      allButtonArray[(int)BUTTON_INDEX.INFO].SetActive(true);

      allButtonArray[(int)BUTTON_INDEX.TRADE_SHOP].SetActive(target.IsTradeShop());
    }
    else if (target.IsEvolveTree())
    { // 進化ノード
      buildingNameLabel.text = target.Data.name;

      if (target.isStartup)
      {
        ActivateBuildingOptionButton(target);
	    } else {
	      allButtonArray[(int)BUTTON_INDEX.MOVE].SetActive(true);
	    }
	  
      // 決め打ち
      allButtonArray[(int)BUTTON_INDEX.EVOLVE].SetActive(true);
      allButtonArray[(int)BUTTON_INDEX.INFO].SetActive(true);

      allButtonArray[(int)BUTTON_INDEX.TRADE_SHOP].SetActive(target.IsTradeShop());
    }
    else if (target.IsAlbumBuilding())
    { // アルバム系
        // 建設中の場合は別名
        // 完成した場合はレベルでの名前になる
        buildingNameLabel.text = target.GetLevelLabelName();

        if (target.isStartup)
        {
            ActivateBuildingOptionButton(target);
        } else {
          // Same rule as the CITY branch: no level-up when compose is available or there is only
          // one level.
          allButtonArray[(int)BUTTON_INDEX.LEVEL_UP].SetActive(target.EnableLevelUp() && target.HasMultiLevel() && !target.IsComposeEnable());
          allButtonArray[(int)BUTTON_INDEX.MOVE].SetActive(0 != target.Data.move); // ブルゲートのみ非表示にする
	    }
	  
		  // 決め打ち
		  allButtonArray[(int)BUTTON_INDEX.INFO].SetActive(true);
		  allButtonArray[(int)BUTTON_INDEX.ALBUM].SetActive(true);
		  //ボタンのアイコンを変える 
		  bool bIsType3 = target.IsBuildingType(Building.Type.AlbumBuilding3); //ハウス３のアルバムかどうか
		  // The ALBUM button must have a child named "Sprite (icn_door)" with a UISprite, because
		  // its icon is swapped here on every Show.
		  UISprite btnSprite = allButtonArray[(int)BUTTON_INDEX.ALBUM].transform.Find("Sprite (icn_door)").GetComponent<UISprite>();
		  // House 3 albums use "icn_house3_album"; every other album building uses "icn_album".
		  btnSprite.spriteName = bIsType3 == false ? "icn_album" : "icn_house3_album";
      }
    else if (target.IsProjector())
    { 
        buildingNameLabel.text = target.GetLevelLabelName();

        if (target.isStartup)
        {
            ActivateBuildingOptionButton(target);
        }
        else
        {
			      allButtonArray[(int)BUTTON_INDEX.MOVE].SetActive(0 != target.Data.move); // ブルゲートのみ非表示にする
		    }
		  
		    allButtonArray[(int)BUTTON_INDEX.PROJECTOR].SetActive(true);
		    allButtonArray[(int)BUTTON_INDEX.INFO].SetActive(true);
    }
    else if (target.IsJewelGenerator())
    {
      // The helper sets the name label and resets the buttons itself, then adds its own set of
      // buttons.
      ShowJewelGeneratorMenuButtons(target);
    }
		else if (target.IsCharaAlbumBuilding()) {
			buildingNameLabel.text = target.GetLevelLabelName();
			ResetAllButtons();
			
			if(target.isStartup) {
				// This branch turns on COMPLETE and CANCEL directly and does not configure the
				// build-time ticket button.
				allButtonArray[(int)BUTTON_INDEX.COMPLETE].SetActive(true);
				allButtonArray[(int)BUTTON_INDEX.CANCEL].SetActive(true);
			} else {
				allButtonArray[(int)BUTTON_INDEX.MOVE].SetActive( 0 != target.Data.move ); // ブルゲートのみ非表示にする
			}
			allButtonArray[(int)BUTTON_INDEX.INFO].SetActive(true);
			allButtonArray[(int)BUTTON_INDEX.CHARA_ALBUM].SetActive(true);
		}
    else if (target.isStartup)
    { // 建築中
      buildingNameLabel.text = target.GetLevelLabelName();
      SetEnableBuildTimeTicketButton(target);
      // COMPLETE and INFO depend on the building having Info; CANCEL is shown even without it.
      allButtonArray[(int)BUTTON_INDEX.COMPLETE].SetActive(null != target.Info);
      allButtonArray[(int)BUTTON_INDEX.CANCEL].SetActive(true);
      allButtonArray[(int)BUTTON_INDEX.INFO].SetActive(null != target.Info);
      allButtonArray[(int)BUTTON_INDEX.CHANGE_DAYTIME].SetActive(isCityBase(target.Data.bId) && Singleton<TownManager>.I.Data.IsVariation);
		  allButtonArray[(int)BUTTON_INDEX.TRADE_SHOP].SetActive(target.IsTradeShop());
      // The web view button needs both Info and a non-null webviewButton entry in it.
      allButtonArray[(int)BUTTON_INDEX.WEBVIEW].SetActive(target.Info != null && !(target.Info.webviewButton == null));
    }
    else {
      // 何にも当てはまらないので、念のためデフォルト設定を与えておく
      target.SetDefaultBuildingMenu();
    }

    // The visual tweaks run for every slot up to MAX, hidden buttons included, so a button looks
    // right whenever it is later shown.
    for (int i = 0; i < (int)BUTTON_INDEX.MAX; i++)
    {
      GameObject buttonObj = allButtonArray[i];
      foreach (UISprite s in buttonObj.transform.GetComponentsInChildren<UISprite>())
      {
        // Sprites from the atlas named "Town Language jpn Atlas" are resized to their native pixel
        // size.
        if (s.atlas.name == "Town Language jpn Atlas")
        {
          s.MakePixelPerfect();
        }
 
        // 110 is the default category-label width; some of the buttons named below set a smaller
        // value later in the same pass.
        if (s.name == "Sprite (pl_town_category)")
        {
          s.width = 110;
        }
      }

      // These tweaks match exact GameObject names, so renaming a button object silently drops its
      // adjustment.
      if(buttonObj.name == "19.JukeBoxButton")
      {
        Transform t = buttonObj.transform.FindChild("Sprite (icn_door)");
          
        if(t != null)
        {
          t.transform.SetLocalPositionY(20);
          t.transform.SetLocalScale(0.9f);
        }
      }
      else if(buttonObj.name == "20.EvolveBoxButton")
      {
        Transform t = buttonObj.transform.FindChild("Sprite (icn_door)");
          
        if(t != null)
        {
          t.transform.SetLocalScale(0.9f);
        }

        // Runs after the 110 set above in the same iteration, so this button's category label ends
        // up 74 wide and is moved to y -20.
        t = buttonObj.transform.FindChild("Sprite (pl_town_category)");

        if(t != null)
        {
          t.transform.SetLocalPositionY(-20);
          t.GetComponent<UISprite>().width = 74;
        }
      }
      else if(buttonObj.name == "22.ProjectorButton")
      {
        // Overrides the default 110 width with 66 for this button.
        Transform t = buttonObj.transform.Find("Sprite (pl_town_category)");

        if(t != null)
        {
          t.GetComponent<UISprite>().width = 66;
        }
      }
	    else if (buttonObj.name == "25.OpenWebViewButton")
	    {
		    // Overrides the default 110 width with 60 for this button.
		    Transform t = buttonObj.transform.Find("Sprite (pl_town_category)");

		    if (t != null)
		    {
			    t.GetComponent<UISprite>().width = 60;
		    }
	    }
    }
    {
      // The CHANGE_MODEL text and icon are placed at y -19.5 and y 20 whether or not the button is
      // visible.
      Transform t14 = allButtonArray[(int)BUTTON_INDEX.CHANGE_MODEL].transform.FindChild("Sprite (txt_town_change)");
      if (t14 != null)
      {
        t14.transform.SetLocalPositionY(-19.5f);
      }
      t14 = allButtonArray[(int)BUTTON_INDEX.CHANGE_MODEL].transform.FindChild("Sprite (btn_town_refurbishing)");
      if (t14 != null)
      {
        t14.transform.SetLocalPositionY(20);
      }
      // Cleared first because Show can run again while the menu is already open.
      buttonList.Clear();
      float width = 0;
      for (int i = 0; i < baseObject.transform.childCount; i++)
      {
        Transform t = baseObject.transform.GetChild(i);
        // Only children that are active count, so the buttons turned on by the branches above set
        // the width of the row.
        if (NGUITools.GetActive(t.gameObject))
        {
          buttonList.Add(t);

          // Each active child must carry a BoxCollider; its size.x is taken as the button's width.
          var c = t.GetComponent<BoxCollider>();
          width += c.size.x;
          width -= 5;
        }
      }
      // Centers the row, with 5 subtracted per button: three 100-wide buttons give width 3 × 95 =
      // 285, so the base sits at x -142.5 and y 200.
      baseObject.transform.localPosition = new Vector3(-width * 0.5f, 200f);

      // Buttons are ordered by object name, not by enum index, so the numeric prefixes on the
      // names control left-to-right order.
      buttonList.Sort(SortByName);
      float posX = 0;
      foreach (Transform t in buttonList)
      {
        // Buttons are placed at their full collider width: three 100-wide buttons land at x 0, 100
        // and 200.
        t.localPosition = new Vector3(posX, 0);
        posX += t.GetComponent<BoxCollider>().size.x;
      }

      if (target.Data.category == BuildingModel.Category.DECORATION)
      {
        UILabel label = allButtonArray[(int)BUTTON_INDEX.DESTROY].GetComponentInChildren<UILabel>();
        // Needs a level entry whose bLevel equals the building's current Level; its money value
        // becomes the DESTROY label text.
        var labelData = target.Data.cityBuildlingLevelMasterArr.Find(o => o.bLevel == target.Level);
        label.text = labelData.money.ToString();
      }

      // 再表示されたときの対策
      foreach (Transform t in buttonList)
      {
        // Stops tweens left from an earlier Show, so old tweens do not keep moving buttons that
        // are being shown again.
        iTween.StopByName(t.transform.gameObject, "ShowMenu");
      }

      StartCoroutine(ShowMenuTween());
    }

  }

  /// <summary>
  /// Buttons shown while a building is under construction: finish now, cancel, and the build-time
  /// ticket.
  /// </summary>
  private void ActivateBuildingOptionButton(Building _target)
  {
    allButtonArray[(int)BUTTON_INDEX.COMPLETE].SetActive(true);
    allButtonArray[(int)BUTTON_INDEX.CANCEL].SetActive(true);
    SetEnableBuildTimeTicketButton(_target);
  }

  /// <summary>
  /// Has three outcomes: if the building prohibits the ticket, the button is hidden; if the ticket
  /// is usable, it is shown in white with no label; otherwise it is shown in grey with the "used"
  /// message. Its visibility goes through the controller rather than through SetActive.
  /// </summary>
  private void SetEnableBuildTimeTicketButton(Building _targetBuilding)
  {
    // An empty ticket slot leaves the ticket button unconfigured.
    if (allButtonArray[(int)BUTTON_INDEX.BUILD_TIME_TICKET] == null)
    {
      return;
    }

    if (m_ticketBtnCtrl == null)
    {
      // The controller is looked up only once and reused on every later Show.
      m_ticketBtnCtrl = allButtonArray[(int)BUTTON_INDEX.BUILD_TIME_TICKET].GetComponent<BuildingMenuButtonController>();
    }

    if (_targetBuilding.IsProhibitUseBuildTimeShortenTicket())
    {
      m_ticketBtnCtrl.DeactivateObject();
      return;
    }

    if (_targetBuilding.IsEnableUseBuildTimeShortenTicket())
    {
      m_ticketBtnCtrl.ActivateObject();
      m_ticketBtnCtrl.SetColorAll(Color.white);
      m_ticketBtnCtrl.SetLabelText(string.Empty);
    }
    else
    {
      m_ticketBtnCtrl.ActivateObject();
      m_ticketBtnCtrl.SetColorAll(DISABLED_COLOR);
      m_ticketBtnCtrl.SetLabelText(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_SHORTEN_TICKET_USED_TEXT));
    }
  }

  /// <summary>
  /// Goes over the whole array, not just up to MAX, so any extra slots are hidden too.
  /// </summary>
  private void ResetAllButtons()
  {
    for(int i = 0; i < allButtonArray.Length; ++i)
    {
      allButtonArray[i].SetActive(false);
    }
  }

  /// <summary>
  /// ジュエルジェネレーター用の建物表示
  /// </summary>
  /// <param name="target"></param>
  private void ShowJewelGeneratorMenuButtons(Building target)
  {
    buildingNameLabel.text = target.GetLevelLabelName();
    // Reset again so this helper gives the same result whichever caller reaches it.
    ResetAllButtons();

    if (target.isStartup)
    {
      ActivateBuildingOptionButton(target);
    }
    // The generator, INFO and trade buttons appear in both states; a finished generator gets no
    // MOVE button.
    allButtonArray[(int)BUTTON_INDEX.JEWEL_GENERATOR].SetActive(true);
    allButtonArray[(int)BUTTON_INDEX.INFO].SetActive(true);
    allButtonArray[(int)BUTTON_INDEX.TRADE_SHOP].SetActive(target.IsTradeShop());
  }

  IEnumerator ShowMenuTween()
  {
    // Every button is first dropped to y -300 so that it slides up into place.
    buttonList.ForEach(t => { t.transform.localPosition = new Vector3(t.transform.localPosition.x, -300); });

    // Waiting until the end of the frame lets the lowered positions take effect before the tweens
    // start.
    yield return new WaitForEndOfFrame();

    float delay = 0.01f;
    foreach (Transform t in buttonList)
    {
      // Each tween is named "ShowMenu" so that Show can stop it; it moves the button to local y 0
      // over 0.05 seconds.
      iTween.MoveTo(t.transform.gameObject, iTween.Hash("name", "ShowMenu", "y", 0f, "islocal", true, "time", 0.05f, "delay", delay, "easetype", iTween.EaseType.linear));
      // The delays go 0.01, 0.06, 0.11 and so on, so the buttons rise one after another in name
      // order.
      delay += 0.05f;
    }
  }

  public bool isCityBase(int in_bId)
  {
    // Returns true only for building ids 0 and 47; it gates the day-time button.
    switch (in_bId)
    {
      case 0:
      case 47:
        return true;
      default:
        return false;
    }
  }

  static int SortByName(Transform a, Transform b)
  {
    // The comparison is by text, not by number, so a name beginning "19." sorts before one
    // beginning "2.".
    return string.Compare(a.gameObject.name, b.gameObject.name);
  }

  /// <summary>
  /// Closeイベント
  /// </summary>
  public void Close() {
    // 各ボタン処理後に閉じるので、Targetの一も初期化しておく
    if ( null != targetBuilding && !Singleton<TownManager>.I.IsSuspend ) {

      // 向きを設定する
      if (directionType != targetBuilding.DirectionType) {
        // A single request carries the final facing, and only if it differs from the facing
        // captured in Show; the baseline is then updated so a second Close does not send it again.
        // Nothing here runs when no building is set or when TownManager is suspended.
        Singleton<TownManager>.I.RequestServerRotateBuilding(targetBuilding, (int)targetBuilding.DirectionType);
        directionType = targetBuilding.DirectionType;
      }
      // Clears the flag that OnClickRotate sets.
      targetBuilding.IsUpdateDirectionType = false;
    }

    // skipMenu has to be assigned before this point.
    skipMenu.Close ();

    gameObject.SetActive( false );
  }

  private void OnClickMove() {
    // Closing first sends any pending rotation before move mode starts.
    Close();
    targetBuilding.OnMoving(Building.MoveMode.BuildingMove);
  }

  private void OnClickRotate() {
    // Steps through Type0 → Type1 → Type2 → Type3 → Type0; any other value is left as it is. For
    // example, three clicks from Type0 give Type3, and Close sends one request for Type3, while
    // four clicks return to Type0 and Close sends nothing.
    switch (targetBuilding.DirectionType) {
    case Refer.TownDirectionType.Type0:
      targetBuilding.DirectionType = Refer.TownDirectionType.Type1;
      break;
    case Refer.TownDirectionType.Type1:
      targetBuilding.DirectionType = Refer.TownDirectionType.Type2;
      break;
    case Refer.TownDirectionType.Type2:
      targetBuilding.DirectionType = Refer.TownDirectionType.Type3;
      break;
    case Refer.TownDirectionType.Type3:
      targetBuilding.DirectionType = Refer.TownDirectionType.Type0;
      break;
    }

    // Only the model and the flag change here; the menu stays open and the server is told in
    // Close.
    targetBuilding.RotateModelObject();
    targetBuilding.IsUpdateDirectionType = true;
  }

  private void OnClickAction() {
    Close();
    Singleton<TownManager>.I.OnAction(targetBuilding);
  }

  private void OnClickInfo() {
    Close();

    // The dialog result is not used; the selection is cleared either way.
    Singleton<TownManager>.I.BuildingInfoMenu.Open(targetBuilding, (bool result) => {
      if (result) { }
      Singleton<TownManager>.I.CancelSelectBuilding(null, true);
    });
  }

  private void OnClickChangeModel()
  {
    Close();

    // The same pattern as Info: the result is not used and the selection is cleared when the menu
    // returns.
    Singleton<TownManager>.I.ChangeModelMenu.Open(targetBuilding, (bool result) =>
    {
      if (result) { }
      Singleton<TownManager>.I.CancelSelectBuilding(null, true);
    });
  }

  private void OnClickCancel() {
    // Does nothing, and leaves the menu open, when the building is not under construction.
    if (!targetBuilding.isStartup) {
      return;
    }

    Close();

    string str = Singleton<MessageManager>.I.GetMessage( Message.Common_msg.TOWN_CANCEL_RETURN_MATERIAL_MSG );
    Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.YesNo,
           str, (Dialog.Result sel) => {
             if (sel == Dialog.Result.Yes)
             {

               // Checked again inside the dialog callback because the building or its state can
               // change while the dialog is open.
               if (null == targetBuilding)
               {
                 return;
               }

               if (!targetBuilding.isStartup)
               {
                 return;
               }

               // The as-cast gives null when the current state is not the construction state,
               // which ends the callback.
               var stateCons = (targetBuilding.StateContext.CurrentState as BuildingStateConstruction);
               if (stateCons == null)
               {
                 return;
               }

               stateCons.CancelConstruct();

             }
             // Runs for No and for a completed Yes; the early returns above skip it.
             Singleton<TownManager>.I.CancelSelectBuilding(null, true);
           }, false);
  }

  private void OnClickComplete() {
    if (!targetBuilding.isStartup) {
      return;
    }

    Close();

    // On a true result the construction finishes now; on false the selection is cleared.
    skipMenu.Open(targetBuilding, ( bool result, int count ) => {
      if ( result ) {
        if ( null == targetBuilding ) {
          return;
        }

        if ( !targetBuilding.isStartup ) {
          return;
        }

        // A direct cast is used here, so whenever isStartup holds, the current state is expected
        // to be a BuildingStateConstruction.
        BuildingStateConstruction state = (BuildingStateConstruction)targetBuilding.StateContext.CurrentState;
        if ( state == null ) {
          return;
        }

        state.ComplateNow();
      }
      else {
        Singleton<TownManager>.I.CancelSelectBuilding( null, true );
      }
    });
  }

  private void OnClickDestroy() {
    Close();

    // Each failed check clears the selection and sends no destroy request.
    if (!Singleton<TownManager>.I.CheckCarpentersFree()) {
      Singleton<TownManager>.I.CancelSelectBuilding(null, true);
      return;
    }

    // Materials are checked against the building's current level.
    if (!Singleton<TownManager>.I.CheckBuildingMaterial(targetBuilding.Data, targetBuilding.Level))
    {
      Singleton<TownManager>.I.CancelSelectBuilding(null, true);
      return;
    }

    Singleton<TownManager>.I.RequestServerDestroyBuilding(targetBuilding);
    Singleton<TownManager>.I.CancelSelectBuilding(null, true);
  }

  private void OnClickLevelUp() {
    Close();
    // The index is -1 when there is no master entry for the next level; for example, Level 3 with
    // entries only for levels 1 to 3 gives -1 and the max-level dialog.
    var data = targetBuilding.Data.cityBuildlingLevelMasterArr.FindIndex(o => o.bLevel == targetBuilding.Level + 1);
    if (data == -1) {
      // 最大レベル
      Singleton<TownManager>.I.CancelSelectBuilding(null, true);
      Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_MAXLEVEL_MSG), (Dialog.Result ret) => {}, false);
      return;
    }

    // The confirm menu is opened for the next level; everything after it runs only when the user
    // confirms.
    Singleton<TownManager>.I.BuildingConfirmMenu.Open( targetBuilding.Data.bId, targetBuilding.Level + 1, true , (bool result) => {
      if ( result ) {
        // Menuからの規定値で建造力の消費が足りてるかを調べる
        // 1/13現在、この流れで表示させると送信する値と表示しようとしている
        // 値が一緒にならないためとんでもない操作を行うとクラッシュする
        // このことから急場の策として別で計算をしてあてていく
        // 修正は行ってない。本当は行うべきだがCBLevelMasterTableに入っている値が怪しい＆安定してないので　NetModelの値をNetPacketのBuilding引数の値などと書き換える柔軟性もなく不安定かもしれない為、本来あるべき展開とは異なってしまう。

        BuildingModel.BuildingInfo target = targetBuilding.Data.cityBuildlingLevelMasterArr.Find( o => o.bLevel == targetBuilding.Level + 1 );

        // The next-level entry is looked up again inside the callback; if it is missing, the
        // level-up is dropped.
        if ( null == target ) {
          Singleton<TownManager>.I.CancelSelectBuilding( null, true );
          return;
        }

        // Free carpenters are required only when the next level uses at least one by default.
        if ( 1 <= Singleton<TownManager>.I.GetDefaultUseCarpenterNum( target ) && !Singleton<TownManager>.I.CheckCarpentersFree() ) {
          Singleton<TownManager>.I.CancelSelectBuilding( null, true );
          return;
        }

        // If the player has fewer crystals than the next level costs, a purchase offer is shown
        // instead and the level-up is not attempted on this click.
        if ( Singleton<GlobalDataManager>.I.m_Player.status.crystal < target.crystal ) {
          // 購入チェック
          Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.YesNo,
            Singleton<MessageManager>.I.GetMessage( Message.Common_msg.CMN_CRYSTAL_SHORTAGE_AND_BUY ), (Dialog.Result ret) => {
              if ( ret == Dialog.Result.Yes ) {
                // The purchase UI is built from the prefab under the system GUI camera; when it
                // closes it destroys itself and clears the selection without retrying the
                // level-up.
                GameObject prefab   = Resources.Load( "UI/Prefabs/UI_Purchase" ) as GameObject;
                GameObject obj      = Instantiate( prefab ) as GameObject;

                obj.transform.parent        = Singleton<UIManager>.I.SystemGUICamera.transform;
                obj.transform.localScale    = Vector3.one;
                obj.transform.localPosition = Vector3.zero;

                UI_Purchase purchase  = obj.GetComponent<UI_Purchase>();
                purchase.m_OnClose    = ( bool bPurchased ) => {
                  Destroy( purchase.gameObject );
                  Singleton<TownManager>.I.CancelSelectBuilding( null, true );
                  return;
                };
              }
              else {
                Singleton<TownManager>.I.CancelSelectBuilding( null, true );
                return;
              }
            }, false );
        }
        else {
          // レベルアップチェック
          if (!Singleton<TownManager>.I.CheckBuildingMaterial(targetBuilding.Data, targetBuilding.Level + 1)) {
            Singleton<TownManager>.I.CancelSelectBuilding( null, true );
            return;
          }
          // The carpenter count chosen in the confirm menu is copied to both the building and its
          // Info before the request is sent.
          targetBuilding.useCarpenterNum = Singleton<TownManager>.I.BuildingConfirmMenu.GetUseCarpenterNum();
          targetBuilding.Info.useCarpenterNum = targetBuilding.useCarpenterNum;

          // Shared final step: send the level-up request and clear the selection.
          var normalLevelUpFunc = new System.Action<TownModel.BuiltBuildingInfo>(builtBuildingInfo =>
          {
            Singleton<TownManager>.I.RequestServerLevelupBuilding(builtBuildingInfo);
            Singleton<TownManager>.I.CancelSelectBuilding(null, true);
          });
          
          // The shorten-ticket dialog is offered only when the player holds a ticket and the
          // building accepts one; otherwise the level-up is sent at once.
          if(Singleton<GlobalDataManager>.I.m_Player.HasBuildTimeShortenTicket() && targetBuilding.IsEnableUseBuildTimeShortenTicket())
          {
            var dialog = Singleton<TownManager>.I.GetShortenTicketDialog();
            if(dialog != null)
            {
              ShopTownBuildingList.BuildingData buildingInfoData = new ShopTownBuildingList.BuildingData()
              {
                param = targetBuilding.Data,
                info = targetBuilding.Info
              };

              // The dialog is given the building data, the stock items, the level-up action and
              // the next-level entry.
              dialog.Open(buildingInfoData, Singleton<GlobalDataManager>.I.m_Player.stockItems, null, normalLevelUpFunc, target);
            }
            else
            {
              normalLevelUpFunc(targetBuilding.Info);
            }
          }
          else
          {
            normalLevelUpFunc(targetBuilding.Info);
          }
        }
        return;
      }
      else {
        Singleton<TownManager>.I.CancelSelectBuilding( null, true );
        return;
      }
    } );
    // チュートリアル解除
    Singleton<TownManager>.I.BuildingConfirmMenu.SetTutorial( false );
  }

  private void OnClickCompose() {
    // アソシエーション未開放時にはアラートを表示し操作をさせないようにする
    if (Singleton<TownManager>.I.Data.isOpenUnion == 0) {
      // unionOpenLv is put into the warning text; the menu is not closed in this case.
      string msg = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.WARNING_COMPOSE_RANK), Singleton<TownManager>.I.Data.unionOpenLv);
      Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, msg, null, false);
    }
    else {
      Close();

      // 所属Building情報を引き渡す
      Singleton<TownManager>.I.BuildingComposeMenu.Open(targetBuilding, (Building target) => {
        Singleton<TownManager>.I.CancelSelectBuilding(null, true);
        // 所属操作をここから行う
        // Serverに所属操作をリクエストする
        if (target != null) {
          Singleton<TownManager>.I.ComposeBuilding(target);
        }
      });
    }


  }

  private void OnClickChangeDaytime() {
    Close();

    // The flag is set before the Town scene is reloaded.
    Singleton<GlobalDataManager>.I.IsChangeTheme = true;
    Singleton<OutGameManager>.I.ChangeScene(OutGameManager.Scene.Town, true);
  }

  private void OnClickExploreEntrance()
  {
    Close();
    // Matches the two explore branches in Show; for any other id the menu closes and nothing else
    // happens.
    if (targetBuilding.Data.bId == 43)
    {
      Singleton<TownManager>.I.ExploreEntrance(targetBuilding);
    }
		else if (targetBuilding.Data.bId == 48)
		{
      SceneManager.ChangeOutGame(OutGameManager.Scene.Explore); 
		}
  }

  // 屋敷じゃない時に使うのは決め打ち
  private void OnClickTradeShop()
  {
    // The menu is not closed here, and the shop is keyed by Info.bId rather than Data.bId.
    if (targetBuilding != null)
    {
      if (Singleton<TownManager>.I.Data.isOpenShopTradeListAll)
      {
        // 全員分のトレードリスト
        Singleton<OutGameManager>.I.Menu.OpenTradeShopAll(()=> { Singleton<TownManager>.I.CancelSelectBuilding(null, true); });
      }
      else
      {
        // トレードリスト,建物を引数にする
        Singleton<OutGameManager>.I.Menu.OpenTradeShop(targetBuilding.Info.bId, ()=> { Singleton<TownManager>.I.CancelSelectBuilding(null, true); });
      }
    }
  }

  private void OnClickChangeBasementButton()
  {
    Close();
    // Uses the same TownManager action as OnClickAction.
    Singleton<TownManager>.I.OnAction(targetBuilding);
  }

  public void OnClickJukeBoxButton()
  { // ジュークボックスを開く
    // This handler and those below open their UI without calling Close, so the menu state is left
    // as it is.
    Singleton<TownManager>.I.OpenJukeBoxUI();
  }

  public void OnClickEvolve()
  { // ハウス進化画面を開く
    Singleton<TownManager>.I.OpenTownEvolMenu();
  }

  public void OnClickAlbum()
  {
    // The album, gallery and character album screens are keyed by the building's Data.bId.
    Singleton<TownManager>.I.OpenAlbumMenu(targetBuilding.Data.bId);
  }

  public void OnClickProjector()
  {
    Singleton<TownManager>.I.OpenMuseumUI();
  }

  public void OnClickJewelGeneratorNotificationSettingsButton()
  {
    Singleton<TownManager>.I.OpenJewelGeneratorNotificationSettingsUI();
  }

  public void OnClickGallery()
  {
    Singleton<TownManager>.I.OpenIllustrationGallery(targetBuilding.Data.bId);
  }

  public void OnClickCharaAlbum()
  {
    Singleton<TownManager>.I.OpenCharaAlbumUI(targetBuilding.Data.bId);
  }

  /// <summary>
  /// 建設時間ショートカット
  /// </summary>
  public void OnClickBuildTimeShorterTicketButton()
  {
    // Ignored when the building is not under construction.
    if (!targetBuilding.isStartup)
    { // 建設中じゃない
      return;
    }

    if (!targetBuilding.IsEnableUseBuildTimeShortenTicket())
    {
      Singleton<UIManager>.I.CommonUI.OpenDialog(
        Dialog.Type.OK,
        Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_SHORTEN_TICKET_WARNING_ALREADY_USED_TICKET_TEXT),
        (Dialog.Result r) =>
        {
          // The menu closes and the selection clears only after the warning dialog is dismissed.
          Close();
          Singleton<TownManager>.I.CancelSelectBuilding(null, true);
        },
        false);
    }
    else
    {
      Close();
      var dialog = Singleton<TownManager>.I.GetShortenTicketDialog();

      // If no ticket dialog is available, the menu stays closed and the selection is not cleared
      // here.
      if (dialog != null)
      {
        dialog.Open(targetBuilding, targetBuilding.Data, Singleton<GlobalDataManager>.I.m_Player.stockItems, targetBuilding.GetBuildingInfo());
      }
    }
  }

  public void OnClickOpenWebViewButton()
  {
	  Singleton<TownManager>.I.OpenWebView(targetBuilding);
  }

  /// <summary>
  /// 建物名を変更する
  /// </summary>
  /// <param name="str"></param>
  public void SetBuildingNameLabel(string str)
  {
    // Replaces the name that Show set.
    buildingNameLabel.text = str;
  }

  /// <summary>
  /// レベルアップボタンの表示フラグの変更
  /// </summary>
  /// <param name="val"></param>
  public void SetLevelUpButton(bool val)
  {
    // The setters from here on change visibility only; they do not rerun the layout, so the row
    // keeps the positions computed in the last Show.
    allButtonArray[(int)BUTTON_INDEX.LEVEL_UP].SetActive(val);
  }

  /// <summary>
  /// 行動ボタンの表示フラグの変更
  /// </summary>
  /// <param name="val"></param>
  public void SetActionButton(bool val)
  {
    allButtonArray[(int)BUTTON_INDEX.ACTION].SetActive(val);
  }

  /// <summary>
  /// 完了ボタンの表示フラグの変更
  /// </summary>
  /// <param name="val"></param>
  public void SetCompleteButton(bool val)
  {
    allButtonArray[(int)BUTTON_INDEX.COMPLETE].SetActive(val);
  }

  /// <summary>
  /// キャンセルボタンの表示フラグの変更
  /// </summary>
  /// <param name="val"></param>
  public void SetCancelButton(bool val)
  {
    allButtonArray[(int)BUTTON_INDEX.CANCEL].SetActive(val);
  }

  /// <summary>
  /// 情報ボタンの表示フラグの変更
  /// </summary>
  /// <param name="val"></param>
  public void SetInfoButton(bool val)
  {
    allButtonArray[(int)BUTTON_INDEX.INFO].SetActive(val);
  }

  /// <summary>
  /// 移動ボタンの表示フラグの変更
  /// </summary>
  /// <param name="val"></param>
  public void SetMoveButton(bool val)
  {
    allButtonArray[(int)BUTTON_INDEX.MOVE].SetActive(val);
  }

  /// <summary>
  /// 回転ボタンの表示フラグの変更
  /// </summary>
  /// <param name="val"></param>
  public void SetRotateButton(bool val)
  {
    allButtonArray[(int)BUTTON_INDEX.ROTATE].SetActive(val);
  }

 /// <summary>
 /// 合成ボタンの表示フラグの変更
 /// </summary>
 /// <param name="val">表示する場合はtrue</param>
  public void SetComposeButton( bool val )
  {
    allButtonArray[(int)BUTTON_INDEX.COMPOSE].SetActive( val );
  }

  /// <summary>
  /// 時代変更ボタンの表示フラグの変更
  /// </summary>
  /// <param name="val">表示する場合はtrue</param>
  public void SetChangetimeButton(bool val)
  {
    allButtonArray[(int)BUTTON_INDEX.CHANGE_DAYTIME].SetActive(val);
  }

  /// <summary>
  /// 探索ボタンの表示フラグの変更
  /// </summary>
  /// <param name="val"></param>
  public void SetExploreButton( bool val )
  {
    allButtonArray[(int)BUTTON_INDEX.EXPLORE].SetActive( val );
  }

  /// <summary>
  /// TradeShopボタンの表示フラグの変更
  /// </summary>
  /// <param name="val"></param>
  public void SetTradeShopButton( bool val )
  {
    allButtonArray[(int)BUTTON_INDEX.TRADE_SHOP].SetActive( val );
  }

  /// <summary>
  /// 地下ボタン表示フラグの変更
  /// </summary>
  /// <param name="val"></param>
  public void SetChangeBasementButton(bool val)
  {
    allButtonArray[(int)BUTTON_INDEX.CHANGE_BASEMENT].SetActive(val);
  }

  public void SetChangeMuseumButton(bool val)
  {
    allButtonArray[(int)BUTTON_INDEX.MUSEUM].SetActive(val);
  }

  public void SetChangeModelButton(bool val)
  {
    // Show also calls this for finished CITY buildings.
    allButtonArray[(int)BUTTON_INDEX.CHANGE_MODEL].SetActive(val);
  }

  public void SetChangeGalleryButton(bool val)
  {
    allButtonArray[(int)BUTTON_INDEX.GALLERY].SetActive(val);
  }

  public void SetChangeGalleryNextButton(bool val)
  {
    allButtonArray[(int)BUTTON_INDEX.GALLERY_NEXT].SetActive(val);
  }

  public void SetChangeGalleryPreButton(bool val)
  {
    allButtonArray[(int)BUTTON_INDEX.GALLERY_PRE].SetActive(val);
  }

  /// <summary>
  /// ジュークボックスボタンの表示フラグの変更
  /// </summary>
  /// <param name="val"></param>
  public void SetJukeBoxButton(bool val)
  {
    allButtonArray[(int)BUTTON_INDEX.JUKE_BOX].SetActive(val);
  }

  /// <summary>
  /// ハウス進化ボタンの表示フラグの変更
  /// </summary>
  /// <param name="val"></param>
  public void SetEvolveButton(bool val)
  {
    allButtonArray[(int)BUTTON_INDEX.EVOLVE].SetActive(val);
  }

  /// <summary>
  /// アルバムボタンの表示フラグの変更
  /// </summary>
  /// <param name="val"></param>
  public void SetAlbumButton(bool val)
  {
    allButtonArray[(int)BUTTON_INDEX.ALBUM].SetActive(val);
  }

	/// <summary>
	/// プロジェクターボタンの表示フラグの変更
	/// </summary>
	/// <param name="val"></param>
	public void SetProjectorButton(bool val)
	{
		allButtonArray[(int)BUTTON_INDEX.PROJECTOR].SetActive(val);
	}

  public void SetJewelGeneratorNotificationSettingsButton(bool val)
  {
    // The JEWEL_GENERATOR slot is the button that OnClickJewelGeneratorNotificationSettingsButton
    // handles.
    allButtonArray[(int)BUTTON_INDEX.JEWEL_GENERATOR].SetActive(val);
  }

	public void SetCharaAlbumButton(bool val) {
		allButtonArray[(int)BUTTON_INDEX.CHARA_ALBUM].SetActive(val);
	}

  public void SetWebviewButton(bool val)
  {
	  allButtonArray[(int)BUTTON_INDEX.WEBVIEW].SetActive(val);
  }
}
