/*
 * Drives the upper unit-enhancement menu: a five-page carousel of parameter, status-block, skill,
 * board and board-skill windows, plus the detail pop-ups for learning skills, editing board slots,
 * opening slots and limit break. Clicks, swipes and tree-item taps arrive here, become a detail
 * window, then a Yes/No dialog, then a request made through the parent UI_UnitEnhanceTree or the
 * NetworkManager. On success the unit is re-applied to every page, the parent view is refreshed
 * and a level-up logo or effect plays. Shared state is the current page (menuType), whether a page
 * slide is running (menuMove), whether board pages are active (isExBoardStart), the board mode
 * (exboardMode) and the 1-based slot pair chosen for editing. Open must run first, because it
 * stores m_ParentMenu, which almost every other method reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class UI_UnitEnhanceTreeMenu : MonoBehaviour
{ 
	/// <summary>
	/// Board sub-state. Edit is set while a slot's board detail is open and Skill while a board's
	/// skills are being learned; the Back button and the full-open button look at this value to
	/// decide what to end or open.
	/// </summary>
	public enum ExBoardMode
	{
		Idle,
		Edit,
		Skill,
		Attach,
		Max,
	}
	
	//※ItemMenu.csの生成順に依存
	public enum MenuType
	{
		/// <summary>
		/// These values are used directly as indexes into menus, so each page must sit at the same
		/// position in that list; SetUnit also assumes positions 3 and 4 are the two board pages.
		/// Unknown (-1) is what a tree item reports when it belongs to no page, and callers skip
		/// the page change for it.
		/// </summary>
		Parameter = 0,
		StatusBlock,
		Skill,
		ExBoard,
		ExBoardSkill,
		Max,
		Unknown = -1,
	}
	
	/// <summary>
	/// Moving is set when ChangeDispMenu starts a slide, and it goes back to Idle only when the
	/// incoming page's tween completes; arrow clicks, swipes and board-icon taps are ignored until
	/// then.
	/// </summary>
	private enum MenuMove
	{
		Idle = 0,
		Moving,
		Max,
	}
	
	/// <summary>
	/// Clone of the character passed to Open, shown in the top-left corner. This component owns the
	/// clone and destroys it in OnDestroy.
	/// </summary>
	public Player                                 m_Character;
	
	public UIPanel                                panel;
	public UISprite                               headerBG;
	public UISprite                               captionBG;
	public UIWidget                               swipeArea;
	/// <summary>
	/// Page windows indexed by MenuType, so a list shorter than MenuType.Max makes the indexing in
	/// ChangeDispMenu and SetUnit fail.
	/// </summary>
	public List<UI_UnitEnhanceTreeMenuWindowBase> menus = new List<UI_UnitEnhanceTreeMenuWindowBase>();
	public UIAnchor                               m_TopLeftAnchor;
	public UIAnchor                               m_BottomAnchor;
	public UILabel                                m_PlayerLevel;
	public UILabel                                m_PlayerName;
	public UILabel                                m_CrystalNum;
	public UILabel                                m_SoulNum;
	public UILabel                                m_Caption;
	public GameObject                             m_ButtonFullOpenDisable;
	public GameObject                             m_ButtonFullOpenEnable;
	public GameObject                             m_ButtonLv100ItemEnable;
	public GameObject                             m_ButtonLv100ItemGray;
	public GameObject                             m_ButtonLv100ItemDisable;
	public UILabel[]                              m_TextLv100ItemNums;
	public GameObject                             m_ButtonExBoardMenu;
	public GameObject                             m_ButtonSoulBoardMenu;
	public GameObject                             m_ButtonItem;
	public GameObject                             m_ButtonBack;
	public GameObject                             m_ButtonLeftArrow;
	public GameObject                             m_ButtonRightArrow;
	public GameObject                             m_ButtonDescription;
	[SerializeField]
	private UI_LockButton                         m_ExSoulBoardLock;
	public Camera                                 m_Camera2D;
	
	/// <summary>
	/// Unit being enhanced. Open and SetUnit replace it, and RequestReleseExBoard swaps it for the
	/// matching unit of the current deck after a slot opens.
	/// </summary>
	UnitModel.Param                               m_Unit = new UnitModel.Param();
	
	public UI_UnitEnhanceTreeMenuLimitBreakButton limitBreakButton;
	public UI_UnitEnhanceDetail                   m_UI_UnitEnhanceDetail;
	private SoulBoard.ILimitBreakController       m_LimitBreakController;
	public UI_UnitEnhanceExBoardDetail            m_UI_UnitEnhanceExBoardDetail;
	protected UI_UnitEnhanceDetailAllSkill        m_unitEnhanceDetailAllSkill;
	
	/// <summary>
	/// Page currently shown or sliding in. It starts at Parameter (0) because that is the enum's
	/// default value.
	/// </summary>
	private MenuType                              menuType;
	private MenuMove                              menuMove;
	public ExBoardMode                            exboardMode;
	/// <summary>
	/// Slot chosen on screen, stored 1-based (the slot index plus one) by OnClickEditExBoard and
	/// handed unchanged to the board list.
	/// </summary>
	private int                                   m_ExBoardSelectSlot = 1;
	/// <summary>
	/// Slot the board is put into, also 1-based; RemoveExBoard, OpenExBoardSkillStart and
	/// GetTreeItemAll subtract one to get the index, and RequestEquipExBoard sends it as it is.
	/// </summary>
	private int                                   m_ExBoardSetSlot = 1;
	
	private DeckUserCardDetailModel.CardDetail    m_Detail;
	
	private UI_UnitEnhanceTree                    m_ParentMenu;
	
	/// <summary>
	/// True only when the last touch began on swipeArea, so a swipe that starts elsewhere and ends
	/// on the area does not turn the page.
	/// </summary>
	private bool                                  isSwipeStart;
	/// <summary>
	/// True while the board pages are active, between OnClickExBoardIcon and OnClickSoulBoardIcon.
	/// While it is false, ChangeDispMenu redirects any request for the board pages.
	/// </summary>
	private bool                                  isExBoardStart;

	/// <summary>
	/// Slide distance and the width given to the header, caption and swipe area each frame. The 600
	/// is only used until Open copies panel.width into it.
	/// </summary>
	float                                        panelWidth = 600.0f;
	
	//レベルアップ表記
	public GameObject levelUpLogo;		//ロゴ
	/// <summary>
	/// Set from outside through EnableFullOpenExBoard; while it is false, OpenExBoardSkillStart
	/// keeps both full-open buttons hidden in board-skill mode.
	/// </summary>
	private bool m_bFullOpenExBoard =false;
	
	public GameObject levelUpEffectBox;	//エフェクトの箱
	
	//KR追加 -----
	[SerializeField]
	private float m_dialogWait = 0.5f;
	
	private GameObject levelUpLogo2;	//背景のぼかしが動くロゴの部分
	private GameObject levelupParticle;	//飛び散るきらきらモーション部分
	
	private Vector3 m_defPos;			//レベルアップロゴの初期位置
	private Vector3 m_endPos;			//レベル数値の座標位置
	//--------

	//上部メニュー生成
	public static UI_UnitEnhanceTreeMenu Create( Transform parent )
	{
		// Loads the menu prefab, parents it under the caller's transform with an identity local
		// transform, and returns its UI_UnitEnhanceTreeMenu component. The instance still needs
		// Open before use.
		GameObject menuObject = Instantiate( Resources.Load( "UI/Prefabs/SoulBoard/UnitEnhanceTree" ) ) as GameObject;
		menuObject.transform.parent        = parent;
		menuObject.transform.localPosition = Vector3.zero;
		menuObject.transform.localRotation = Quaternion.identity;
		menuObject.transform.localScale    = Vector3.one;
		var base_ = menuObject.GetComponent<UI_UnitEnhanceTreeMenu>();
				
		return base_;		
	}
	
	/// <summary>
	/// 上位から制御できるように追加
	/// </summary>
	public void EnableFullOpenExBoard(bool enable)
	{
		// Read only when board skill mode starts, so a change made later shows on the next
		// OpenExBoardSkillStart.
		m_bFullOpenExBoard = enable;
	}
	
	/// <summary>
	/// 開いている詳細を破棄する
	/// </summary>
	public void Close()
	{
		// Destroys the details at once, with no closing animation, unlike CloseDetail. The
		// parent's fade is ended only when a skill detail was open, since that detail is the one
		// paired with the fade.
		if (m_UI_UnitEnhanceDetail != null)
		{
			Destroy(m_UI_UnitEnhanceDetail.gameObject);
			m_UI_UnitEnhanceDetail = null;
			m_ParentMenu.EndFade();
		}
		DestroyLimitBreakDetail();
		if (m_UI_UnitEnhanceExBoardDetail != null)
		{
			Destroy(m_UI_UnitEnhanceExBoardDetail.gameObject);
			m_UI_UnitEnhanceExBoardDetail = null;
		}
	}
	
	/// <summary>
	/// スキルの詳細を閉じる
	/// </summary>
	void CloseDetail(bool forceClose = false)
	{
		// The detail plays its own closing animation and calls back when done. The callback checks
		// the field again because Close may already have destroyed the detail and cleared it.
		// forceClose is passed through to the detail.
		if (m_UI_UnitEnhanceDetail != null)
		{
			m_UI_UnitEnhanceDetail.Close(()=>{
				if (m_UI_UnitEnhanceDetail != null)
				{
					Destroy(m_UI_UnitEnhanceDetail.gameObject);
					m_UI_UnitEnhanceDetail = null;
					m_ParentMenu.EndFade();
				}
			}, forceClose);
		}
	}
	
	/// <summary>
	/// 強化ボードの詳細を閉じる
	/// </summary>
	void CloseExBoardDetail(bool forceClose = false)
	{
		// Unlike CloseUnitEnhanceExBoardDetail, this version also ends edit mode once the closing
		// animation finishes, which restores the soul-board and Back buttons and sets exboardMode
		// back to Idle.
		if (m_UI_UnitEnhanceExBoardDetail != null)
		{
			m_UI_UnitEnhanceExBoardDetail.Close(()=>{
				if (m_UI_UnitEnhanceExBoardDetail != null)
				{
					Destroy(m_UI_UnitEnhanceExBoardDetail.gameObject);
					m_UI_UnitEnhanceExBoardDetail = null;
				}
				EditExBoardEnd();
			}, forceClose);
		}
	}
	
    /// <summary>
    /// Routes header buttons by GameObject name, so renaming a button in the prefab silently
    /// disables its case. Input is dropped while the common front collider is up (for example,
    /// during a network request) or while the ResourceManager reports it is running.
    /// </summary>
    void OnButton(GameObject buttonObj)
    {
		//ガードに入っている
        if (Singleton<UIManager>.I.CommonUI.FrontalCollider ||
            Singleton<ResourceManager>.I.m_IsExec)
        {
			//処理を通さない
            return;
        }

        switch (buttonObj.name)
        {
            // Back first leaves the innermost board mode: Edit ends the edit, Skill ends skill
            // learning (which also ends the edit). The parent menu is closed only when neither
            // mode is active.
            case "Button Back": //戻る
				if(exboardMode == ExBoardMode.Edit)
				{
                    EditExBoardEnd();
				}
				else if(exboardMode == ExBoardMode.Skill)
				{
                    OpenExBoardSkillEnd();
				}
				else
				{
                    m_ParentMenu.Close();
				}
                break;

            // Existing details are destroyed before the rune item list opens, and nothing happens
            // when no OutGameManager exists.
            case "Button Item": //アイテム
                if (Singleton<OutGameManager>.IsValid())
                {
                    Close();
                    Singleton<OutGameManager>.I.Menu.OpenItemList(UI_ItemList.TabPage.rune);
                }
                break;

            case "Description Tap": //説明
				if(m_ParentMenu != null)
				{
					m_ParentMenu.OpenDescription();
				}
			    break;

            // Opens the all-skill dialog only if both checks pass. First, CheckFullOpen(true) must
            // return an empty string; otherwise its message goes into a help dialog. Second, the
            // player must hold at least one of the parent's all-skill-open item; a missing stack
            // and a count of zero show the same cannot-use dialog.
            case "Button Lv100": // 全スキルOPENボタンのチェック＆説明ダイアログ2択
                {
					//全開放チェック
					string notOpen = this.CheckFullOpen(true);

                    //未開放のスキルがある場合
                    if (notOpen != string.Empty) {

                        //説明ダイアログを開く
                        string title = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SOULBOARD_CONFIRM_LV100_ITEM_HELP);
                        string url = GlobalDataManager.GetNotificationUrl(this.m_ParentMenu.m_allSkillOpenItemHelpUrl);
                        Singleton<UIManager>.I.CommonUI.OpenDialogWithHelp(Dialog.Type.OK, notOpen, title, url, null, false);

                    }
                    else {

                        //アイテムリスト取得
                        ItemModel.Param item = Singleton<GlobalDataManager>.I.m_Player.stockItems.FirstOrDefault(i => i.iId == this.m_ParentMenu.m_allSkillOpenItemId);

                        //ガチャアイテムをもっていなかったら
                        if (item == null || item.num <= 0) {

                            //説明ダイアログを開く
                            string title1 = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SOULBOARD_CONFIRM_LV100_ITEM_HELP);
                            string url1 = GlobalDataManager.GetNotificationUrl(this.m_ParentMenu.m_allSkillOpenItemHelpUrl);
                            string notItem = Singleton<MessageManager>.I.GetMessage(
                                Message.Common_msg.SOULBOARD_CONFIRM_LV100_ITEM_CANNOTUSE_ITEM);
                            Singleton<UIManager>.I.CommonUI.OpenDialogWithHelp(Dialog.Type.OK, notItem, title1, url1, null, false);

                        }
                        //ガチャアイテムが足りていたら
                        else {
                            
                            //ダイアログを開く
                            this.OpenDetailAllSkill();
                        }
                    }

					break;
				}
        }
    }
		
	/// <summary>
	/// 左メニューのいずれかをクリックした
	/// </summary>
	void OnClickLeftButton( GameObject buttonObj )
	{
		// The left button moves forward through MenuType and wraps. From ExBoardSkill (4), 4 + 1 =
		// 5 reaches Max, so the next page is Parameter (0). ChangeDispMenu may still redirect the
		// result.
		if(menuMove != MenuMove.Idle)
		{
			return;
		}
		int nextMenuType = (int)menuType + 1 ;
		if(nextMenuType >= (int)MenuType.Max)
		{
			nextMenuType = 0 ;
		}
		ChangeDispMenu((MenuType)nextMenuType);
	}
	
	/// <summary>
	/// 右メニューのいずれかをクリックした
	/// </summary>
	void OnClickRightButton( GameObject buttonObj )
	{
		// The right button moves backward and wraps. From Parameter (0), 0 - 1 = -1, so the next
		// page becomes Max - 1, which is ExBoardSkill (4).
		if(menuMove != MenuMove.Idle)
		{
			return;
		}
		int nextMenuType = (int)menuType - 1 ;
		if(nextMenuType < 0)
		{
			nextMenuType = ((int)MenuType.Max - 1) ;
		}
		ChangeDispMenu((MenuType)nextMenuType);
	}
	
	/// <summary>
	/// 上部キャプションを切り替える
	/// </summary>
	public void ChangeDispMenu(MenuType nextMenuType)
	{
		// Asking for the page already shown does nothing, which also keeps menuMove Idle in that
		// case.
		if(nextMenuType == menuType)
		{
			return ;
		}
		// Entry i is the page to the right of page i. The slide direction is read from the page
		// being left: from Skill (2) the entry is ExBoard, so going to ExBoard slides
		// left-to-right. Any other target, including the wrap-around, slides the other way.
		MenuType[] rightMenuTable =
		{
			MenuType.StatusBlock,
			MenuType.Skill,
			MenuType.ExBoard,
			MenuType.ExBoardSkill,
			MenuType.Parameter,
		};
		// The direction is worked out before the redirect below. A click toward StatusBlock
		// therefore keeps its direction even when it lands on another page.
		bool isRightMove = rightMenuTable[(int)menuType] == nextMenuType ;
		// 魂の証用、強化ボードが出ていないとき魂の証のどちらかだったら、マジックナンバーじゃなくて元の魂の証のページになるようにする
		if(
		   nextMenuType == MenuType.StatusBlock || 
		   (isExBoardStart == false &&
		    (nextMenuType == MenuType.ExBoard ||
		     nextMenuType == MenuType.ExBoardSkill))
		  )
		{
			// StatusBlock is never shown: a request for it, or for a board page while the board is
			// closed, lands on Skill when leaving Parameter and on Parameter otherwise. So with
			// the board closed the carousel alternates Parameter and Skill; from Skill, a left
			// click asks for ExBoard and gets Parameter.
			if(menuType == 0)
			{
				nextMenuType = MenuType.Skill ;	
			}
			else
			{
				nextMenuType = MenuType.Parameter ;	
			}
		}
		Singleton<SoundManager>.I.Play(SoundManager.SE.off,false);
		// The outgoing page slides to -panelWidth on a right move or +panelWidth otherwise. Once
		// its tween is done, OnCompleteRemoveMenu deactivates it.
		float currentPos = isRightMove ? -panelWidth : panelWidth;
		menus[(int)menuType].gameObject.transform.localPosition = Vector3.zero;
		// The outgoing page is reset to x 0 before its tween starts, so it always begins from the
		// centre even if an earlier slide ended elsewhere.
		iTween.MoveTo(menus[(int)menuType].gameObject, iTween.Hash("x", currentPos, "islocal",true,"time",0.5f,"easetype",iTween.EaseType.easeOutQuad,"oncomplete","OnCompleteRemoveMenu","oncompleteparams",menus[(int)menuType],"oncompletetarget", this.gameObject));
		iTween.ScaleTo(m_Caption.gameObject,iTween.Hash("y", 0f, "time",0.25f,"oncomplete","OnCompleteCaptionRemove", "oncompletetarget", this.gameObject));

		// The incoming page starts one panel width off-screen on the side opposite the outgoing
		// one and eases to x 0 in 0.5 s; its completion callback is what returns menuMove to Idle.
		float nextPos = isRightMove ? panel.width : -panel.width;
		menus[(int)nextMenuType].gameObject.SetActive(true);
		menus[(int)nextMenuType].gameObject.transform.localPosition = new Vector3(nextPos,0,0);
		iTween.MoveTo(menus[(int)nextMenuType].gameObject, iTween.Hash("x", 0f, "islocal",true,"time",0.5f,"easetype",iTween.EaseType.easeOutQuad,"oncomplete","OnCompleteAppearMenu","oncompletetarget", this.gameObject));
		// menuType changes at once and not when the slide ends. The caption callback and any later
		// call therefore already see the new page.
		menuType = nextMenuType;
		menuMove = MenuMove.Moving;
	}
	
	/// <summary>
	/// キャプション皿プテート後呼び出し
	/// </summary>
	void OnCompleteCaptionRemove()
	{
		// Runs when the caption has shrunk to zero height in 0.25 s. It swaps the text to the new
		// page's name while the caption is flat, then scales it back to full height.
		iTween.ScaleTo(m_Caption.gameObject,iTween.Hash("y", 1f, "time",0.25f,"oncomplete","OnCompleteCaptionRemove", "oncompletetarget", this.gameObject));
		m_Caption.text = GetMenuCaption(menuType) ;
	}
	
	/// <summary>
	/// メニューの名前をキャプションに反映
	/// </summary>
	string GetMenuCaption( MenuType mt )
	{
		// Maps each page to its localised caption; Unknown, Max or any other value gives an empty
		// caption.
		switch(mt)
		{
		case MenuType.Parameter: return Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SOULBOARD_MENU_STATUS);
		case MenuType.StatusBlock: return Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SOULBOARD_MENU_ABNOMALSTATUS_DIFENCE);
		case MenuType.Skill: return Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SOULBOARD_MENU_SKILL);
		case MenuType.ExBoard: return Singleton<MessageManager>.I.GetMessage(Message.Common_msg.EX_STATUS);
		case MenuType.ExBoardSkill: return Singleton<MessageManager>.I.GetMessage(Message.Common_msg.EX_SKILL);
		}
		return string.Empty ;
	}

	/// <summary>
	/// Gesture events are static, so this subscription must be matched by the removal in OnDestroy;
	/// otherwise a destroyed menu would keep receiving touches.
	/// </summary>
	void Awake()
	{
		// ジェスチャー
		Gesture.onTouchDownE += OnTouchDown;
		Gesture.onSwipeE += OnSwipe;
	}

	/// <summary>
	/// Besides unsubscribing, this destroys the character clone and the effect box that Open
	/// created, since both were made by this menu.
	/// </summary>
	void OnDestroy()
	{
		// ジェスチャー
		Gesture.onTouchDownE -= OnTouchDown;
		Gesture.onSwipeE -= OnSwipe;

		if (m_Character != null) {
			Destroy (m_Character.gameObject);
			m_Character = null;
		}

		if (levelUpEffectBox != null) {

			Destroy(levelUpEffectBox);
			levelUpEffectBox = null;
		}
	}

	/// <summary>
	/// Stores whether the touch began on swipeArea's collider. The last UI camera hit is compared
	/// directly with it.
	/// </summary>
	void OnTouchDown (Vector2 pos)
	{
		if (UICamera.lastHit.collider == swipeArea.collider) {
			isSwipeStart = true;
		} else {
			isSwipeStart = false;
		}
	}

	/// <summary>
	/// A swipe turns the page only if it both started and ended on swipeArea.
	/// </summary>
	void OnSwipe( SwipeInfo si )
	{
		if (!isSwipeStart) {
			return;
		}
		
		if (UICamera.lastHit.collider == swipeArea.collider) {
			// Angles between 135 and 225 degrees (a swipe to the right) act like the left button
			// and go forward. Angles below 45 or above 315 act like the right button. Angles in
			// 45-135 and 225-315 are ignored.
			if (135.0f < si.angle && si.angle <= (135+90)) {
				// 右へスワイプ
				OnClickLeftButton(null);
			} else if (si.angle < 45.0f || (315f < si.angle)) {
				// 左へスワイプ
				OnClickRightButton(null);
			}
		}
	}

	/// <summary>
	/// 文章の廃棄
	/// </summary>
	void OnCompleteRemoveMenu( UI_UnitEnhanceTreeMenuWindowBase window )
	{
		// iTween callback receiving the outgoing page through oncompleteparams. Deactivating it
		// leaves only the new page active.
		window.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// 文章の開放
	/// </summary>
	void OnCompleteAppearMenu()
	{
		// Reopens page changes, arrow clicks and board-icon taps once the incoming page is in
		// place.
		menuMove = MenuMove.Idle;
	}
	
	// 表示
	public void Open(UI_UnitEnhanceTree parent, Player chara, UnitModel.Param unit)
	{
		// Kept first because SetUnit and every detail handler read the parent.
		this.m_ParentMenu = parent;
		
		// The passed character is cloned rather than moved, so the caller keeps its own. The
		// controller is disabled so the clone only plays animations in the UI.
		m_Character = ((GameObject)Instantiate(chara.gameObject)).GetComponent<Player>();
		m_Character.unit = unit;
		m_Character.EquipWeapon = chara.EquipWeapon;
		m_Character.characterController.enabled = false;
		m_Character.transform.parent = m_TopLeftAnchor.transform;
		// Placed under the top-left anchor, at 100, -320, -200 in that anchor's space, scaled 260
		// times and turned to face the camera.
		m_Character.transform.localPosition = new Vector3(100, -320, -200);
		m_Character.TargetRotate = Quaternion.Euler(0,180,0);
		m_Character.transform.localScale = Vector3.one * 260.0f;
		
		// GetComponentsInChildren includes the root, so the whole clone moves to the Player layer,
		// presumably the layer rendered for this view.
		foreach( Transform trans in m_Character.gameObject.GetComponentsInChildren<Transform>()){
			trans.gameObject.layer = LayerMask.NameToLayer("Player");
		}

		Singleton<CharacterManager>.I.AttachPlayerAnimationForSoulBoard(m_Character);
		// AlwaysAnimate keeps the idle animation running even when the renderer counts as
		// off-screen for the UI camera.
		m_Character.animation.cullingType = AnimationCullingType.AlwaysAnimate;
		m_Character.Idle() ;

		Singleton<GraphicsManager>.I.lightDirection = new Vector4 (0.15f, 0.2f, -1.0f, 0.0f);
		
		// Applies the unit to every page, activates only the page for menuType and loads each
		// board slot into the two board pages.
		SetUnit(parent.m_CardDetail, unit);
		m_Caption.text = GetMenuCaption(menuType);
		
		if(panel != null)
		{
			// The real panel width replaces the 600 default here, before the first slide.
			panelWidth = panel.width ;
		}
		
		// The effect box is parked at x 10000, presumably out of view; KR_PlayLevelUpLogo later
		// parents its particle to it.
		levelUpEffectBox = (GameObject)Instantiate (Resources.Load("Effect/LevelUpEffect"));
		levelUpEffectBox.transform.localPosition = new Vector3 (10000, 0, 0);
		
		m_PlayerLevel.text = m_Unit.Level.ToString();
		
		// Called after SetUnit because its level checks read m_Unit.
		SetFullOpenButton();
		
		{
			
			// The board button is always shown, but locked when the parent says the board is not
			// open yet; OnClickExBoardIcon then shows the lock help instead.
			bool isOpenExBoard = m_ParentMenu.IsOpenExBoard();
			m_ButtonExBoardMenu.SetActive(true);
			m_ExSoulBoardLock.SetLock(!isOpenExBoard);
			m_ButtonSoulBoardMenu.SetActive(false);
			m_ButtonDescription.SetActive(false);
		}
	}
	
	/// <summary>
	/// 右下の強化ボードのボタンを隠す
	/// </summary>
	public void OffExBoardButton()
	{
		// UIButtonScale is disabled first because it would otherwise restore the button's scale on
		// hover or press and undo the hiding.
		UIButtonScale scale = m_ButtonExBoardMenu.GetComponent<UIButtonScale>();
		if(scale != null)
		{
			scale.enabled = false ;
		}
		m_ButtonExBoardMenu.transform.localScale = Vector3.zero;
	}
		
	/// <summary>
	/// 右下の強化ボードのボタンを出す
	/// </summary>
	public void AppearExBoardButton()
	{

		// Grows the button from its current scale back to one in 0.5 s with a slight overshoot;
		// the scale component is re-enabled only once the tween is done.
		iTween.ScaleTo(m_ButtonExBoardMenu,iTween.Hash(
			"scale", Vector3.one ,
			"islocal",true,
			"time",0.5f,
			"easetype",iTween.EaseType.easeOutBack,
			"oncomplete","onCompleteAppearExBoardButton",
			"oncompletetarget",
			this.gameObject));
	}
	
	/// <summary>
	/// Removes the iTween from the button and sets the scale to exactly one before UIButtonScale
	/// comes back, so it starts from a clean scale.
	/// </summary>
	void onCompleteAppearExBoardButton()
	{
		Util.RemoveiTween(m_ButtonExBoardMenu.gameObject);
		m_ButtonExBoardMenu.transform.localScale = Vector3.one;
		
		UIButtonScale scale = m_ButtonExBoardMenu.GetComponent<UIButtonScale>();
		if(scale != null)
		{
			scale.enabled = true;
		}
	}
	
	//ユニットの設定
	public void SetUnit(DeckUserCardDetailModel.CardDetail cardDetail, UnitModel.Param unit)
	{
		// Each page gets the unit and the card detail. Only the page at menuType stays active,
		// which is why SetUnit can also be used to reset page visibility.
		m_Unit = unit ;
		m_Detail = cardDetail;
		m_PlayerName.text = m_Unit.Name;
		int count = 0 ;
		foreach(UI_UnitEnhanceTreeMenuWindowBase menu in menus)
		{
			menu.SetUnit(m_Unit);
			menu.cardDetail = cardDetail;
			menu.gameObject.SetActive(menus[(int)menuType] == menu);
			// Positions 3 and 4 are ExBoard and ExBoardSkill; each of their board views is filled
			// slot by slot from the parent's current board, for all UnitExBoardModel.SlotNum
			// slots.
			if(count == 3 || count == 4)
			{
				for(int i=0;i<UnitExBoardModel.SlotNum;i++)
				{
					menu.exboards.SetExBoard(i,m_ParentMenu.m_ExBoard.getExBoardInfo(i).userFragment);
				}
			}
			count++ ;
		}
		
		// The limit-break button is hidden when the card's excludeFlag is not zero.
		limitBreakButton.gameObject.SetActive( unit.Card.excludeFlag == 0 );		
		// One rainbow mark is set up per limit break already done: with exceedCnt 2, indexes 0 and
		// 1 are lit. The lock then reflects exceedMaxCnt.
		for(int i = 0; i < unit.Card.exceedCnt; i++) {
			limitBreakButton.SetupRainbow(i);
		}
		limitBreakButton.SetupLock(unit.Card.exceedMaxCnt);
	}
	
	/// <summary>
	/// Currency labels are rewritten every frame with "#,0", so 1234567 shows as 1,234,567. Header,
	/// caption and swipe area follow panelWidth.
	/// </summary>
	void Update()
	{
		m_SoulNum.text = Singleton<GlobalDataManager>.I.m_Player.status.soul.ToString("#,0");
		m_CrystalNum.text = Singleton<GlobalDataManager>.I.m_Player.status.crystal.ToString("#,0");
		
		headerBG.width = (int)panelWidth ;
		captionBG.width = (int)panelWidth ;
		swipeArea.width = (int)panelWidth ;
	}
	
	/// <summary>
	/// In board skill mode this learns every affordable board skill at once. Elsewhere it opens the
	/// soul-board full-open detail after CheckFullOpen(false) comes back empty.
	/// </summary>
	void OnClickFullOpen()
	{
		if (exboardMode == ExBoardMode.Skill)
		{
			// GetTreeItemAll(true) returns only the skills the player can afford, in dependency
			// order.
			var items = this.GetTreeItemAll(true);
			if (items.Count == 0) {
				// If none is affordable, every learnable (status 1) skill is used instead, so the
				// detail can still open and show the cost. The method stops only when none is
				// learnable at all.
				items = this.GetTreeItemAll(false);
				items = items.FindAll(c => c.m_Skill.learnStatus == 1).ToList();
				if (items.Count == 0) return;
			}
			this.OpenExBoardDetailAll(items);
		}
		else
		{
			string notOpen = this.CheckFullOpen(false);
			if (notOpen != string.Empty)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, notOpen, null);
				return;
			}
			OpenDetailFullOpen();
		}
	}
	
	/// <summary>
	/// Ignored while the board is already active or a page slide is running.
	/// </summary>
	void OnClickExBoardIcon()
	{
		if (isExBoardStart || menuMove == MenuMove.Moving) return;
		
		// A locked board shows the help dialog with the message's <br> tags replaced by line
		// breaks, and the view is not entered.
		if (!m_ParentMenu.IsOpenExBoard())
		{
			string message = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.LOCK_HELP_EXBOARD_MSG).Replace("<br>", Environment.NewLine);
			string title = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.LOCK_HELP_EXBOARD_TITLE);
			Singleton<UIManager>.I.CommonUI.OpenDialogWithHelp(Dialog.Type.OK, message, title, GlobalDataManager.NotificationUrl_ExSoulBoardHelp, null, true);
			return;
		}

		// Entering board view swaps the header buttons: the soul-board icon and the description
		// tap show, the board icon hides, and every full-open and Lv100 button is hidden.
		isExBoardStart = true;
		m_ButtonSoulBoardMenu.SetActive(true);
		m_ButtonExBoardMenu.SetActive(false);
		m_ButtonDescription.SetActive(true);
		
		//ボタン制御を行う
		m_ButtonFullOpenEnable.SetActive(false);
		m_ButtonFullOpenDisable.SetActive(false);
		m_ButtonLv100ItemEnable.SetActive(false);
		m_ButtonLv100ItemGray.SetActive(false);
		m_ButtonLv100ItemDisable.SetActive(false);

		// The parent switches its view first. Then open details are closed, and the page slides to
		// ExBoard, which the redirect now allows because isExBoardStart is true.
		m_ParentMenu.OpenExBoard();
		CloseDetails();
		ChangeDispMenu(MenuType.ExBoard);
	}
	
	/// <summary>
	/// The reverse of OnClickExBoardIcon. Ignored unless the board is active and no slide is
	/// running.
	/// </summary>
	void OnClickSoulBoardIcon()
	{
		if (!isExBoardStart || menuMove == MenuMove.Moving) return;
		
		isExBoardStart = false;
		m_ButtonSoulBoardMenu.SetActive(false);
		m_ButtonExBoardMenu.SetActive(true);
		m_ButtonDescription.SetActive(false);
		m_ButtonLeftArrow.SetActive(true);
		m_ButtonRightArrow.SetActive(true);
		
		// Re-evaluates the soul-board full-open and Lv100 buttons that board view had hidden.
		SetFullOpenButton();
		
		//強化ボードのパーツを戻す。
		m_ParentMenu.OpenSoulBoard();
		// Board mode is reset before the parent's soul board is shown again, so Back no longer
		// tries to end a board edit.
		exboardMode = ExBoardMode.Idle;
		CloseDetails();
		ChangeDispMenu(MenuType.Parameter);
	}

	/// <summary>
	/// 表示している詳細を閉じる
	/// </summary>
	public void CloseDetails()
	{
		// Clears every preview and starts the closing animation of each detail kind. The
		// limit-break view is only closed, not destroyed.
		PreviewItem(null);
		CloseDetail(false);
		CloseExBoardDetail(false);
		CloseLimitBreakDetail();
	}
	
	// 強化ボードのアイコンを押した時(スロットを編集する)
	public void OnClickEditExBoard(int selectedSlot, int setSlot)
	{
		
		// 強化ボードボード表示時で特定状態の場合は、ボードを編集しないようにする
		if(isExBoardStart)
		{
			// もし、何かの詳細が開いているなら閉じる
			if( m_UI_UnitEnhanceExBoardDetail != null || 
			   m_UI_UnitEnhanceDetail != null ||
			   m_LimitBreakController != null
			  ) 
			{
				// While the board is active, a tap that finds any detail open only closes it, so
				// the next tap is needed to edit a slot.
				CloseDetails();
				return;
			}
			
			// 決定のSE鳴らしておく
			Singleton<SoundManager>.I.PlaySE( "decide" );
		}
		
		// Hidden for the whole edit; EditExBoardEnd shows it again.
		m_ButtonSoulBoardMenu.SetActive(false);
		
		// The board detail replaces any limit-break view or skill detail; the skill detail is
		// closed with forceClose.
		CloseLimitBreakDetail();
		CloseDetail(true);

		// The board detail is created once and reused. It sits under the bottom anchor and gets
		// the panel for its sizing.
		if (m_UI_UnitEnhanceExBoardDetail == null)
		{
			var exBoardDetailObject = Instantiate(Resources.Load("UI/Prefabs/SoulBoard/UI_UnitEnhanceExBoardDetail")) as GameObject;
			exBoardDetailObject.transform.parent        = m_BottomAnchor.transform;
			exBoardDetailObject.transform.localScale    = Vector3.one;
			exBoardDetailObject.transform.localPosition = Vector3.zero;
			m_UI_UnitEnhanceExBoardDetail = exBoardDetailObject.GetComponent<UI_UnitEnhanceExBoardDetail>();
			
			// サイズ取得
			m_UI_UnitEnhanceExBoardDetail.panel = panel ;
		}

		//スロット番号をセットする
		//※スロット番号は操作番号、セットスロットは配置対象の強化ボードプレファブのスロット番号
		m_ExBoardSelectSlot = selectedSlot + 1;
		// Both slots are stored 1-based: selectedSlot 2 and setSlot 0 become 3 and 1.
		m_ExBoardSetSlot = setSlot + 1;
		
		// Setup takes the 0-based set slot.
		m_UI_UnitEnhanceExBoardDetail.Setup(m_Unit,m_ParentMenu,setSlot);
		// Handles the three buttons of the board detail. Changing the board opens the board list
		// and closes this detail only when the list reports back. Learning skills switches to
		// Skill mode. Removing sends an empty board for the slot and updates the view once the
		// server answers.
		m_UI_UnitEnhanceExBoardDetail.m_OnClick = (result) =>
		{
			if(result == UI_UnitEnhanceExBoardDetail.ResultType.ChangeBoard)
			{
				//パネル選択を開く
				OpenExBoardList(CloseUnitEnhanceExBoardDetail);
			}
			else if(result == UI_UnitEnhanceExBoardDetail.ResultType.ExBoardSkill)
			{
				//スキル開放を開始する
				OpenExBoardSkillStart();
				CloseUnitEnhanceExBoardDetail();
			}
			else if(result == UI_UnitEnhanceExBoardDetail.ResultType.RemoveBoard)
			{
				//パネル取り外し
				RequestEquipExBoard(null,()=>{
					// Runs only after the server accepts the empty board; RemoveExBoard then
					// clears the slot in both board pages.
					RemoveExBoard(m_ExBoardSetSlot);
				});
				
				CloseUnitEnhanceExBoardDetail();
				
			}
		}
		;
		m_UI_UnitEnhanceExBoardDetail.Open();
		// Edit mode is entered only after the detail opens, so Back now ends the edit instead of
		// closing the menu.
		exboardMode=ExBoardMode.Edit;
	}
	
	/// <summary>
	/// 強化ボードの詳細を閉じる
	/// </summary>
	void CloseUnitEnhanceExBoardDetail()
	{
		// Destroys the board detail after its closing animation without ending edit mode; the list
		// or skill flow that follows ends it.
		m_UI_UnitEnhanceExBoardDetail.Close(()=>{
			if(m_UI_UnitEnhanceExBoardDetail != null)
			{
				Destroy(m_UI_UnitEnhanceExBoardDetail.gameObject);
				m_UI_UnitEnhanceExBoardDetail = null ;	
			}
		});
	}
	
	/// <summary>
	/// 強化ボードの編集を終了する
	/// </summary>
	void EditExBoardEnd()
	{
		// The parent leaves its edit view first. The soul-board and Back buttons that the edit hid
		// are then shown again.
		m_ParentMenu.EditExBoardEnd();
		m_ButtonSoulBoardMenu.SetActive(true);
		m_ButtonBack.SetActive(true);
		exboardMode = ExBoardMode.Idle;
	}
	
	/// <summary>
	/// スキル開放を開始する
	/// </summary>
	void OpenExBoardSkillStart()
	{
		// The parent gets the 0-based slot: a stored set slot of 3 becomes index 2.
		exboardMode = ExBoardMode.Skill;
		m_ParentMenu.OpenExBoardSkillStart(m_ExBoardSetSlot-1);
		
		//最大まで、強化ボードを運んでいたら
		var isMax = m_ParentMenu.isExBoardMaxLv(m_ExBoardSetSlot-1) ;
		// With full-open allowed, exactly one full-open button shows: the active one while the
		// slot's board is below max level, the disabled one at max. With it not allowed, both stay
		// hidden.
		m_ButtonFullOpenEnable.SetActive(m_bFullOpenExBoard && !isMax);
		m_ButtonFullOpenDisable.SetActive(m_bFullOpenExBoard && isMax);
		m_ButtonLv100ItemEnable.SetActive(false);
		m_ButtonLv100ItemGray.SetActive(false);
		m_ButtonLv100ItemDisable.SetActive(false);
	}
	
	/// <summary>
	/// スキル開放を終了する
	/// </summary>
	void OpenExBoardSkillEnd()
	{
		// Hides every full-open and Lv100 button, then falls through to EditExBoardEnd, so leaving
		// Skill mode also leaves Edit.
		m_ParentMenu.OpenExBoardSkillEnd();
		m_ButtonFullOpenEnable.SetActive(false);
		m_ButtonFullOpenDisable.SetActive(false);
		m_ButtonLv100ItemEnable.SetActive(false);
		m_ButtonLv100ItemGray.SetActive(false);
		m_ButtonLv100ItemDisable.SetActive(false);

		EditExBoardEnd();
	}
	
	/// <summary>
	/// 強化ボードの選択を開く
	/// </summary>
	void OpenExBoardList(Action closeListAction)
	{
		// Called by the board list when the player picks something. A returned board replaces the
		// parent's board. A release removes the set slot. A board with a non-zero UfId is equipped
		// into the returned slot, first emptying the set slot when the two differ. Anything else
		// only ends the edit.
		Action<bool, int, ExBoardModel.Param, ExBoardTreeListModel.Board> action = (isReleseExBoard, slot, ExParam, board) =>
		{
			if(board != null)
			{
				m_ParentMenu.m_ExBoard = board;
			}
			
			if(isReleseExBoard)
			{
				RemoveExBoard(m_ExBoardSetSlot);
			}
			else if(ExParam != null && ExParam.UfId != 0)
			{
				//取り外して付け替える
				//付け替える場合は、他のスロットにあるかみんな取り外す
				if( slot != m_ExBoardSetSlot )
				{
					// With set slot 1 and a returned slot of 3, the board in slot 1 is removed
					// before equipping into slot 3.
					RemoveExBoard(m_ExBoardSetSlot);
					
				}
				EquipExBoard(slot, ExParam);
			}
			else
			{
				//ない?おわる
				EndExBoardList();
			}

			// The close action (here CloseUnitEnhanceExBoardDetail) runs after the view has been
			// updated, whatever the outcome.
			if (closeListAction != null)
				closeListAction();
		};
		
		// The list opens only while an OutGameManager exists; without one, the action never runs
		// and the edit stays open.
		if(Singleton<OutGameManager>.IsValid())
		{
			Singleton<OutGameManager>.I.Menu.OpenExBoard(m_Unit , m_ExBoardSelectSlot , m_ExBoardSetSlot, action);
		}
	}
	
	/// <summary>
	/// 強化ボードの一覧を終了する
	/// </summary>
	void EndExBoardList()
	{
		// Ending the list is the same as ending the edit.
		EditExBoardEnd();
	}
	
	/// <summary>
	/// 強化ボードの取り外し
	/// </summary>
	/// <param name="slot"></param>
	void RemoveExBoard(int slot)
	{
		// Takes a 1-based slot: slot 2 clears index 2 - 1 = 1.
		int slotIndex = slot - 1;
		// Everything in the callback happens after the parent finishes its removal. The character
		// is shown and idled again, passive skills are recomputed, the slot is cleared in both
		// board pages, the parameter page is refreshed and the edit ends.
		m_ParentMenu.RemoveExBoard( slotIndex , ()=>
		{
			//見栄え重視の再生用
			m_Character.gameObject.SetActive(true);
			m_Character.Idle();
			// Passive skills are rebuilt before the parameter page is refreshed, so the stats
			// shown already exclude the removed board.
			m_Unit.SetupPassiveSkill( false );
			menus[(int)MenuType.ExBoard].exboards.SetExBoard(slotIndex,null);
			menus[(int)MenuType.ExBoardSkill].exboards.SetExBoard(slotIndex,null);
			menus[(int)MenuType.Parameter].SetUnit(m_Unit);
			EndExBoardList();
		});
	}
	
	/// <summary>
	/// 強化ボードの取り付け
	/// </summary>
	/// <param name="slot"></param>
	void EquipExBoard(int slot,ExBoardModel.Param exboard)
	{
		// Same flow as RemoveExBoard, but it places the given board into the slot on both board
		// pages.
		int slotindex = slot-1 ;
		m_ParentMenu.EquipExBoard( slotindex , exboard , ()=>
		{
			//見栄え重視の再生用
			m_Character.gameObject.SetActive(true);
			m_Character.Idle();
			m_Unit.SetupPassiveSkill( false );
			menus[(int)MenuType.ExBoard].exboards.SetExBoard(slotindex , exboard);
			menus[(int)MenuType.ExBoardSkill].exboards.SetExBoard(slotindex , exboard);
			menus[(int)MenuType.Parameter].SetUnit(m_Unit);
			EndExBoardList();
		});
	}
	
	/// <summary>
	/// 強化ボードの解放
	/// </summary>
	void ReleseExBoard(int slot)
	{
		// Slot-opening counterpart of RemoveExBoard: a 1-based slot and empty board pages. It adds
		// the level-up jingle and voice and skips the passive-skill rebuild.
		int slotIndex = slot - 1;
		m_ParentMenu.ReleseExBoard( slotIndex , ()=>
		{
			//見栄え重視の再生用
			m_Character.gameObject.SetActive(true);
			m_Character.Idle();

			menus[(int)MenuType.ExBoard].exboards.SetExBoard(slotIndex,null);
			menus[(int)MenuType.ExBoardSkill].exboards.SetExBoard(slotIndex,null);
			menus[(int)MenuType.Parameter].SetUnit(m_Unit);
			
			Singleton<SoundManager>.I.Play(SoundManager.JINGLE.Levelup, false);
			Singleton<SoundManager>.I.PlayVoice(m_Unit.Card.cId, SoundManager.VoiceType.Compose);
			
			EndExBoardList();
		});
	}
	
	/// <summary>
	/// SkillAllOpenボタンの設定
	/// 条件：ユニットが覚醒済み and スキルを全部解放済み
	/// </summary>
	public void SetFullOpenButton()
	{
		// Without the parent's all-skills-open flag, neither full-open button shows. With it, the
		// disabled button shows when CheckFullOpen(false) gives a reason and the active one when
		// it gives none.
		if (!this.m_ParentMenu.m_isAllSkillsOpen){
			m_ButtonFullOpenEnable.SetActive(false);
			m_ButtonFullOpenDisable.SetActive(false);
		}
		else if (CheckFullOpen(false) != string.Empty) {
			m_ButtonFullOpenEnable.SetActive(false);
			m_ButtonFullOpenDisable.SetActive(true);
		}
		else {
			m_ButtonFullOpenEnable.SetActive(true);
			m_ButtonFullOpenDisable.SetActive(false);
		}

		// A missing stack counts as zero items, and that count feeds both the button state and
		// every count label.
		ItemModel.Param item = Singleton<GlobalDataManager>.I.m_Player.stockItems.FirstOrDefault(i => i.iId == this.m_ParentMenu.m_allSkillOpenItemId);
		int haveItemNum = (item != null)? item.num : 0;
		// Level 100 or above always shows the disabled Lv100 button. Below that, it is gray when
		// the unit cannot use the item or none is held, and active otherwise.
		if (m_Unit.Level >= 100) {
			m_ButtonLv100ItemEnable.SetActive(false);
			m_ButtonLv100ItemGray.SetActive(false);
			m_ButtonLv100ItemDisable.SetActive(true);
		}
		else if (!this.m_ParentMenu.m_canUseAllSkillOpenItem || haveItemNum <= 0) {
			m_ButtonLv100ItemEnable.SetActive(false);
			m_ButtonLv100ItemGray.SetActive(true);
			m_ButtonLv100ItemDisable.SetActive(false);
		}
		else { 
			m_ButtonLv100ItemEnable.SetActive(true);
			m_ButtonLv100ItemGray.SetActive(false);
			m_ButtonLv100ItemDisable.SetActive(false);
		}

		// Every label in the array shows the same held count.
		foreach (var label in m_TextLv100ItemNums) {
			label.text = haveItemNum.ToString();
		}
	}
	
	/// <summary>
	/// アイテムのプレビューを[]でする
	/// </summary>
	/// 

	public void PreviewItemFullOpen(List<int> skillNos)
	{
		// A null or empty list leaves the current previews untouched.
		if (skillNos == null || skillNos.Count == 0) {
			return;
		}
		//全てのプレビューを止める
		foreach( UI_UnitEnhanceTreeMenuWindowBase menu in menus)
		{
			menu.PreviewOff();
		}
		
		//メニュー表示の切り替え
		var item = m_ParentMenu.m_UnitEnhanceTreeItems.Last();
		if (item != null) {
			var lastMenuType = item.GetMenuType ();
			if (lastMenuType != MenuType.Unknown) {
				ChangeDispMenu (lastMenuType);
			}
		}

		// Previews each skill number in list order and stops at the first number with no matching
		// tree item, so the later numbers are not previewed.
		for (int i=0; i < skillNos.Count; i++) {
			var currentItem = m_ParentMenu.m_UnitEnhanceTreeItems.Find((UI_UnitEnhanceTreeItem o) => o.m_Skill.no == skillNos[i]);
			if (currentItem == null) {
				break;
			}
			
			//表示するメニューがどのカテゴリなのかを持っておく
			//表示している方だけ更新する
			var menutype = currentItem.GetMenuType();
			// The page is found by walking menus with a counter until it equals the item's
			// MenuType value, so each item is previewed only on its own page.
			var mi = 0 ;
			foreach( UI_UnitEnhanceTreeMenuWindowBase menu in menus)
			{
				if(mi == (int)menutype)
				{
					menu.PreviewOn(currentItem);
				}
				mi++;
			}
		}
	}

	/// <summary>
	/// Shows the page of the first item, then previews each non-null item whose learnStatus is
	/// neither 0 nor 2.
	/// </summary>
	public void PreviewItems( List<UI_UnitEnhanceTreeItem> items )
	{
		//全てのプレビューを止める
		foreach( UI_UnitEnhanceTreeMenuWindowBase menu in menus)
		{
			menu.PreviewOff();
		}
		
		//メニュー表示の切り替え
		if(items.Count > 0)
		{
			// Only the first item chooses the page; items belonging to other pages are still
			// previewed on their own hidden windows.
			MenuType currentMenuType = items[0].GetMenuType();
			if(currentMenuType != MenuType.Unknown)
			{
				ChangeDispMenu(currentMenuType);
			}
		}
			
		foreach (UI_UnitEnhanceTreeItem currentItem in items) {
		
			if (currentItem == null) {
				continue;
			}
			
			// Status 2 and status 0 items are skipped, so only items still to be learned are
			// previewed.
			if (currentItem.m_Skill.learnStatus == 2) {
				continue;
			}
			
			if (currentItem.m_Skill.learnStatus == 0) {
				continue;
			}
			
			//表示するメニューがどのカテゴリなのかを持っておく
			//表示している方だけ更新する
			var menutype = currentItem.GetMenuType();
			int mi = 0 ;
			foreach( UI_UnitEnhanceTreeMenuWindowBase menu in menus)
			{
				if(mi == (int)menutype)
				{
					menu.PreviewOn(currentItem);
				}
				mi++;
			}
		}
	}

	/// <summary>
	/// Passing null turns off every preview, which is how the other methods clear previews.
	/// </summary>
	public void PreviewItem(UI_UnitEnhanceTreeItem item)
	{
		//全てのプレビューを止める
		foreach( UI_UnitEnhanceTreeMenuWindowBase menu in menus)
		{
			menu.PreviewOff();
		}
		
		//メニュー表示の切り替え
		if (item != null) {
			var currentMenuType = item.GetMenuType ();
			if (currentMenuType != MenuType.Unknown) {
				ChangeDispMenu (currentMenuType);
			}
		}
			
		// Walks back from the item through m_PrevItem, previewing each step, and stops after an
		// item of status 2 or before a predecessor of status 2. In a chain A←B←C with A at status
		// 2, tapping C previews C and B.
		for (UI_UnitEnhanceTreeItem current = item; current != null; current = current.m_PrevItem) {
		
			//表示するメニューがどのカテゴリなのかを持っておく
			//表示している方だけ更新する
			var menutype = current.GetMenuType();
			int mi = 0 ;
			foreach( UI_UnitEnhanceTreeMenuWindowBase menu in menus)
			{
				if(mi == (int)menutype)
				{
					menu.PreviewOn(current);
				}
				mi++;
			}

			// Checked after previewing, so the tapped item is previewed even when it is status 2
			// itself.
			if (current.m_Skill.learnStatus == 2) {
				break;
			}
			if (current.m_PrevItem == null) {
				break;
			}
			
			if (current.m_PrevItem.m_Skill.learnStatus == 2) {
				break;
			}
		}
	}

	/// <summary>
	/// LB全開ボタンのとき
	/// </summary>
	public void OpenDetailAllSkill()
	{
		// The all-skill dialog replaces any limit-break view and skill detail, and any earlier
		// copy of the dialog.
		CloseLimitBreakDetail();
		CloseDetail(true);

		this.CloseDetailAllSkill();

		// Parented under common UI layer 5, not under this menu, and set up with the parent's full
		// tree-item list.
		var allSkillObject = Instantiate(Resources.Load("UI/Prefabs/SoulBoard/UI_UnitEnhanceDetailAllSkill")) as GameObject;
		allSkillObject.transform.parent        = Singleton<UIManager>.I.CommonUI.m_ObjectLayer[5].transform;
		allSkillObject.transform.localScale    = Vector3.one;
		allSkillObject.transform.localPosition = Vector3.zero;
		m_unitEnhanceDetailAllSkill = allSkillObject.GetComponent<UI_UnitEnhanceDetailAllSkill>();
		m_unitEnhanceDetailAllSkill.Setup(this.m_ParentMenu, m_Unit, this.m_ParentMenu.m_UnitEnhanceTreeItems);
	}

	/// <summary>
	/// LB全開ボタンのときのキャンセルボタン
	/// </summary>
	public void CloseDetailAllSkill()
	{
		// Destroys the dialog object; the field still refers to the destroyed component
		// afterwards, which Unity compares equal to null.
		if (m_unitEnhanceDetailAllSkill != null) {
			Destroy(m_unitEnhanceDetailAllSkill.gameObject);
		}
	}
	
	/// <summary>
	/// スキル全開ボタンのとき
	/// </summary>
	public void OpenDetailFullOpen()
	{
		// Creates the skill detail if needed, reusing it otherwise. It has no same-item early
		// return, unlike OpenDetail.
		CloseLimitBreakDetail();
		if (m_UI_UnitEnhanceDetail == null)
		{
			var detailObject = Instantiate(Resources.Load("UI/Prefabs/SoulBoard/UI_UnitEnhanceDetail")) as GameObject;
			detailObject.transform.parent        = m_BottomAnchor.transform;
			detailObject.transform.localScale    = Vector3.one;
			detailObject.transform.localPosition = Vector3.zero;
			m_UI_UnitEnhanceDetail = detailObject.GetComponent<UI_UnitEnhanceDetail>();
			
			// サイズ取得
			m_UI_UnitEnhanceDetail.panel = panel ;
		}
		
		int totalCostCrystal = 0;
		string totalEffectNames = string.Empty;
		List<int> skillNos = new List<int>();
		// SetupFullOpen fills skillNos with the skills this full open will learn, and the same
		// list is previewed and later sent.
		m_UI_UnitEnhanceDetail.SetupFullOpen(this.m_ParentMenu, out totalCostCrystal, out totalEffectNames, ref skillNos);
		this.PreviewItemFullOpen(skillNos);

		m_UI_UnitEnhanceDetail.m_Close = () =>
		{
			CloseDetail(false);
		};
		m_UI_UnitEnhanceDetail.m_OnClick = (type, d) =>
		{
			// At level 100 the confirm button only reports that everything is already open.
			if (m_Unit.Level == 100) {

				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK,
					Singleton<MessageManager>.I.GetMessage(
						Message.Common_msg.SOULBOARD_OPEN_RELEASED_ALREADY),
					null);
			}
			else {

				string message = string.Format( Singleton<MessageManager>.I.GetMessage( Message.Common_msg.SOULBOARD_GET_PARAM_QUESTION ), totalEffectNames );
			
				Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.YesNo , message , (sel)=>{
					
				    if(sel == Dialog.Result.No) return ;

					// RequestCardUpdateFavorite runs first, and the learn request is built inside
					// its callback.
					Singleton<OutGameManager>.I.RequestCardUpdateFavorite(()=>
					{
						SkillTreeLearnSkillsSendParam paramData = new SkillTreeLearnSkillsSendParam();
						paramData.nos = skillNos.ToArray();
						paramData.ucId = m_Unit.ucId;
						paramData.useCrystalFlag = (type == UI_UnitEnhanceDetail.ResultType.Crystal) ? 1 : 0;
						paramData.nowCrystal = Singleton<GlobalDataManager>.I.m_Player.status.crystal;
						// The unit's card is kept from before the request so the rarity and cost
						// check can compare it with the card the unit holds afterwards.
						var prevCard = m_ParentMenu.m_Unit.Card;
						m_ParentMenu.RequestLearnSkills(paramData , (bLearned)=>
						{
							if (!bLearned) {
								return;
							}
							
							Singleton<SoundManager>.I.Play(SoundManager.SE.soul_open);
							Singleton<SoundManager>.I.Play(SoundManager.JINGLE.Levelup, false);
							Singleton<SoundManager>.I.PlayVoice(m_Unit.Card.cId, SoundManager.VoiceType.Compose);
																
							CloseDetail(false);
							PreviewItem(null);
							// After success, every tree item in skillNos is marked Learned unless
							// its status is 0.
							for (int i=0; i < m_ParentMenu.m_UnitEnhanceTreeItems.Count; i++) {
								UI_UnitEnhanceTreeItem item = m_ParentMenu.m_UnitEnhanceTreeItems[i];
								SkillTreeListModel.Skill.LearnStatusIndex status = item.m_Skill.LearnStatus;
								int no = item.m_Skill.no;
								if (status != 0) {
									if (skillNos.Contains(no)) {
										item.m_Skill.LearnStatus = SkillTreeListModel.Skill.LearnStatusIndex.Learned;
									}
								}
							}
							SetUnit(m_ParentMenu.m_CardDetail, m_ParentMenu.m_Unit);
							m_ParentMenu.UpdateViewAll();
							
							// The level-up animation runs as a coroutine; the button refresh and
							// the rarity check continue right away.
							StartCoroutine(this.KR_PlayLevelUpLogo(
									()=>
									{
										return;
									}
								)
							);
							
							SetFullOpenButton();

							// The rarity-and-cost dialog opens only when both values went up.
							if (ShouldOpenRarityAndCostUpDialog(prevCard)) {
								StartCoroutine(OpenRarityAndCostUpDialogAsync());
							}
						});
					});
				});
			}
		};
		m_UI_UnitEnhanceDetail.Open();
	}
	
	/// <summary>
	/// スキルアイテムの表示を更新する
	/// </summary>
	public void OpenDetail(UI_UnitEnhanceTreeItem item)
	{
		// Previews the tapped item and its unlearned predecessors, then replaces any limit-break
		// view with the skill detail.
		PreviewItem(item);
		CloseLimitBreakDetail();
		
		if (m_UI_UnitEnhanceDetail == null)
		{
			var detailObject = Instantiate(Resources.Load("UI/Prefabs/SoulBoard/UI_UnitEnhanceDetail")) as GameObject;
			detailObject.transform.parent        = m_BottomAnchor.transform;
			detailObject.transform.localScale    = Vector3.one;
			detailObject.transform.localPosition = Vector3.zero;
			m_UI_UnitEnhanceDetail = detailObject.GetComponent<UI_UnitEnhanceDetail>();
			
			// サイズ取得
			m_UI_UnitEnhanceDetail.panel = panel ;
		}
		else if (m_UI_UnitEnhanceDetail.treeItem == item)
		{
			//同じアイテムだった
			return;
		}
		
		// The detail lists the item and its learnable (status 1) predecessors; if the item itself
		// is not learnable the list is empty, and the item alone is shown so the detail still has
		// content.
		var items = GetLearnableTreeItemAll(item);
		if (items.Count == 0) items.Add(item);
		int totalCostCrystal = 0;
		string totalEffectNames = string.Empty;
		m_UI_UnitEnhanceDetail.Setup(this.m_ParentMenu, m_Unit, m_Detail, items, item, out totalCostCrystal, out totalEffectNames);
		
		m_UI_UnitEnhanceDetail.m_Close = () =>
		{
			CloseDetail(false);
		};
		m_UI_UnitEnhanceDetail.m_OnClick = (type, d) =>
		{
			switch (type)
			{
				case UI_UnitEnhanceDetail.ResultType.Normal:
				case UI_UnitEnhanceDetail.ResultType.Crystal:
					// Learned items and items whose conditions are not met only get an OK dialog;
					// only learnable items reach the confirmation.
					if(item.m_Skill.LearnStatus == SkillTreeListModel.Skill.LearnStatusIndex.Learned)
					{
						//開放済み
						Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SOULBOARD_OPEN_RELEASED_ALREADY),null);
					}
					else if(item.m_Skill.LearnStatus == 0)
					{
						//条件満たしていない
						Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SOULBOARD_OPEN_NOT_YET) ,null);
					}
					else
					{
					    // The crystal confirmation also shows the total crystal cost and the
					    // player's current crystals.
					    string message = type != UI_UnitEnhanceDetail.ResultType.Crystal 
							? string.Format( Singleton<MessageManager>.I.GetMessage( Message.Common_msg.SOULBOARD_GET_PARAM_QUESTION ), totalEffectNames )
							: string.Format( Singleton<MessageManager>.I.GetMessage( Message.Common_msg.SOULBOARD_OPEN_JEWEL_USE_QUESTION ), totalEffectNames , totalCostCrystal, Singleton<GlobalDataManager>.I.m_Player.status.crystal) ;
						
						Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.YesNo , message , (sel)=>{
							
						    if(sel == Dialog.Result.No) return ;

							Singleton<OutGameManager>.I.RequestCardUpdateFavorite(()=>
							{
								SkillTreeLearnSkillSendParam paramData = new SkillTreeLearnSkillSendParam();
								paramData.no = item.m_Skill.no;
								paramData.ucId = m_Unit.ucId;
								paramData.useCrystalFlag = (type == UI_UnitEnhanceDetail.ResultType.Crystal) ? 1 : 0;
								paramData.nowCrystal = Singleton<GlobalDataManager>.I.m_Player.status.crystal;
								// Kept from before the request for the rarity and cost comparison
								// after learning.
								var prevCard = m_ParentMenu.m_Unit.Card;
								m_ParentMenu.RequestLearnSkill(paramData , (bLearned)=>
								{
									if (!bLearned) {
										return;
									}
									
									Singleton<SoundManager>.I.Play(SoundManager.SE.soul_open);
									Singleton<SoundManager>.I.Play(SoundManager.JINGLE.Levelup, false);
									Singleton<SoundManager>.I.PlayVoice(m_Unit.Card.cId, SoundManager.VoiceType.Compose);
														
									CloseDetail(false);
									PreviewItem(null);									
									// The server learns the item and its chain, so the same walk
									// as PreviewItem marks each as Learned until a predecessor of
									// status 2 is reached.
									for (var current = item; current != null; current = current.m_PrevItem) {
										current.m_Skill.LearnStatus = SkillTreeListModel.Skill.LearnStatusIndex.Learned;
										if (current.m_PrevItem == null) {
											break;
										}
										if (current.m_PrevItem.m_Skill.learnStatus == 2) {
											break;
										}
									}
									SetUnit(m_ParentMenu.m_CardDetail, m_ParentMenu.m_Unit);
									m_ParentMenu.UpdateViewAll();

									StartCoroutine(this.KR_PlayLevelUpLogo(
											()=>
											{
												return;
											}
										)
									);

									// Lets the parent advance its tutorial after a single skill is
									// learned; the full-open path does not call it.
									m_ParentMenu.TutorialEnhance();

									SetFullOpenButton();

									if (ShouldOpenRarityAndCostUpDialog(prevCard)) {
										StartCoroutine(OpenRarityAndCostUpDialogAsync());
									}
								});
							});
						});
					}
					break;
			};
		};
		m_UI_UnitEnhanceDetail.Open();
	}

	/// <summary>
	/// Both must increase. Rarity 4→5 with cost 20→22 opens the dialog; rarity 4→5 with cost
	/// unchanged does not.
	/// </summary>
	bool ShouldOpenRarityAndCostUpDialog(CardModel.Param prevCard) {
		return prevCard.rarity < m_ParentMenu.m_Unit.Card.rarity && prevCard.cost < m_ParentMenu.m_Unit.Card.cost;
	}

	/// <summary>
	/// Holds an invisible front collider for m_dialogWait seconds (0.5 by default), so OnButton and
	/// other guarded input are ignored before the dialog opens.
	/// </summary>
	IEnumerator OpenRarityAndCostUpDialogAsync() {
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<UIManager>.I.CommonUI.FrontalColliderSpriteVisible = false;
		yield return new WaitForSeconds(m_dialogWait);
		Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
		Singleton<UIManager>.I.CommonUI.FrontalColliderSpriteVisible = true;
		OpenRarityAndCostUpDialog();
	}

	/// <summary>
	/// An OK dialog with no callback.
	/// </summary>
	void OpenRarityAndCostUpDialog() {
		Singleton<UIManager>.I.CommonUI.OpenDialog(
				Dialog.Type.OK,
				Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SOULBOARD_RARITY_AND_COST_UP),
				null);
	}

	/// <summary>
	/// Sorts ascending by prevNo, so a skill with prevNo 3 comes before one with prevNo 7.
	/// </summary>
	static int CompareItePrevNom(UI_UnitEnhanceTreeItem l, UI_UnitEnhanceTreeItem r)
	{
		return l.m_Skill.prevNo - r.m_Skill.prevNo;
	}

	/// <summary>
	/// Collects the item and its predecessors while each has learnStatus 1, stopping at the first
	/// other status. Tapped C (1) ← B (1) ← A (2) gives [C, B].
	/// </summary>
	public List<UI_UnitEnhanceTreeItem> GetLearnableTreeItemAll(UI_UnitEnhanceTreeItem item)
	{
		List<UI_UnitEnhanceTreeItem> items = new List<UI_UnitEnhanceTreeItem>();

		for (UI_UnitEnhanceTreeItem current = item; current != null; current = current.m_PrevItem) {
			if (current.m_Skill.learnStatus != 1) {
				break;
			}
			items.Add(current);
		}
		return items;
	}

	/// <summary>
	/// Updates the board page with the set slot's current fragment before reading that slot's
	/// skills, so the page and the list match.
	/// </summary>
	public List<UI_UnitEnhanceTreeItem> GetTreeItemAll(bool bLearnable)
	{
		//変更後の強化ボードの設定
		int slotIndex = this.m_ExBoardSetSlot - 1;
		menus[(int)MenuType.ExBoard].exboards.SetExBoard(slotIndex, m_ParentMenu.m_ExBoard.getExBoardInfo(slotIndex).userFragment);
		
		//取り出してくる
		List<UI_UnitEnhanceTreeItem> items = new List<UI_UnitEnhanceTreeItem>();
		List<UI_UnitEnhanceTreeItem> skills = m_ParentMenu.GetExboradAllItems(slotIndex);
		// With bLearnable false, every skill of the slot is returned unfiltered.
		if (!bLearnable) {
			return skills;
		}

		// Status-2 skills count as satisfied dependencies; the candidates are the status-1 skills
		// only.
		List<UI_UnitEnhanceTreeItem> validItems = skills.FindAll(c => c.m_Skill.learnStatus == 2).ToList();
		skills = skills.FindAll(c => c.m_Skill.learnStatus == 1).ToList();
		// Sorting by prevNo lets a predecessor normally be chosen before the skills that depend on
		// it, in the single pass below.
		skills.Sort( new Comparison<UI_UnitEnhanceTreeItem>(CompareItePrevNom) );

		int needCrystal = 0;
		int needSoul = 0;
		int currentSoul = Singleton<GlobalDataManager>.I.m_Player.status.soul;
		List<ItemModel.Param> needItems = new List<ItemModel.Param>();
		// Greedy pass: each candidate is taken only if the running soul and item totals, plus its
		// own cost, still fit what the player holds. With 1000 soul, costs of 600 then 500 give a
		// first pick (600 ≤ 1000) and a skip (1100 > 1000).
		for (int i=0; i < skills.Count; i++) {
			UI_UnitEnhanceTreeItem item = skills[i];
			SkillTreeListModel.Skill.LearnCost learnCost = item.m_Skill.learnCost;
			// Soul is compared against the running total of skills already chosen, not against
			// each skill alone.
			bool isValid = (currentSoul >= (needSoul + learnCost.soul))? true : false;

			// Each required item is checked against the stock count minus what earlier picks
			// already need; a missing stock counts as zero.
			for (int j=0; isValid && (j < learnCost.items.Count); j++) {
				ItemModel.Param stockItem = Singleton<GlobalDataManager>.I.m_Player.stockItems.Find(x => x.iId == learnCost.items[j].iId);
				int currentHaveItemNum = (stockItem != null)? stockItem.num : 0;
				ItemModel.Param currentNeedItem = needItems.Find(x => x.iId == learnCost.items[j].iId);
				int currentNeedItemNum = (currentNeedItem != null)? currentNeedItem.num : 0;
				isValid = (currentHaveItemNum >= (learnCost.items[j].num + currentNeedItemNum))? true : false;
			}
			if (! isValid) {
				continue;
			}
			// A candidate also needs its predecessor to be none, status 2, or a skill picked
			// earlier in this pass.
			bool isValidDepend = item.m_PrevItem == null || validItems.Find(x => x == item.m_PrevItem) != null;
			if (! isValidDepend) {
				continue;
			}
			validItems.Add(item);
			items.Add(item);
			needCrystal += learnCost.crystalNum;
			needSoul += learnCost.soul;
			// Adds this skill's item needs to the tally, merging by item id and adding a new entry
			// for a first use.
			for (int j=0; isValid && (j < learnCost.items.Count); j++) {
				ItemModel.Param currentNeedItem = needItems.Find(x => x.iId == learnCost.items[j].iId);
				if (currentNeedItem != null) {
					currentNeedItem.num += learnCost.items[j].num;
				}
				else {
					ItemModel.Param newNeedItem = new ItemModel.Param();
					newNeedItem.clone(learnCost.items[j]);
					needItems.Add(newNeedItem);
				}
			}
		}
		return items;
	}

	/// <summary>
	/// Learns several board skills at once. The list must be non-empty, since the last item is
	/// shown in the detail and the first item's slot is used.
	/// </summary>
	public void OpenExBoardDetailAll(List<UI_UnitEnhanceTreeItem> items)
	{
		this.PreviewItems(items);
		OpenUI_UnitEnhanceDetail();
		int totalCostCrystal = 0;
		string totalEffectNames = string.Empty;
		// The detail shows the last item with the whole list.
		m_UI_UnitEnhanceDetail.Setup(this.m_ParentMenu, m_Unit, m_Detail, items, items[items.Count - 1], out totalCostCrystal, out totalEffectNames);
		
		m_UI_UnitEnhanceDetail.m_Close = () =>
		{
			CloseDetail(false);
		};
		
		// All items are taken to belong to the first item's slot, whose fragment id is sent.
		int slot = items [0].m_ExboardSlot;
		m_UI_UnitEnhanceDetail.m_OnClick = (type, d) =>
		{
			switch (type)
			{
				case UI_UnitEnhanceDetail.ResultType.Normal:
				case UI_UnitEnhanceDetail.ResultType.Crystal:
					string message = type != UI_UnitEnhanceDetail.ResultType.Crystal
						? string.Format( Singleton<MessageManager>.I.GetMessage( Message.Common_msg.SOULBOARD_GET_PARAM_QUESTION ), totalEffectNames )
						: string.Format( Singleton<MessageManager>.I.GetMessage( Message.Common_msg.SOULBOARD_OPEN_JEWEL_USE_QUESTION ), totalEffectNames , totalCostCrystal, Singleton<GlobalDataManager>.I.m_Player.status.crystal) ;
						
					Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.YesNo , message , (sel)=>
					{
					    if(sel == Dialog.Result.No) return ;

						Singleton<OutGameManager>.I.RequestCardUpdateFavorite(()=>
						{
							ExBoardLearnSkillsSendParam paramData = new ExBoardLearnSkillsSendParam();
							paramData.nos = new int[items.Count];
							for (int i=0; i < items.Count; i++) {
								paramData.nos[i] = items[i].m_Skill.no;
							}
							paramData.ufId = m_ParentMenu.m_ExBoard.getExBoardInfo(slot).userFragment.ufId;
							paramData.useCrystalFlag = (type == UI_UnitEnhanceDetail.ResultType.Crystal) ? 1 : 0;
							paramData.nowCrystal = Singleton<GlobalDataManager>.I.m_Player.status.crystal;
							m_ParentMenu.RequestLearnExBoardSkill( paramData, slot, (bLearned)=>
							{
								if (!bLearned) {
									return;
								}
								// On success every listed item is marked Learned, without the
								// predecessor walk used for single skills.
								for (int i=0; i < items.Count; i++) {
									items[i].m_Skill.LearnStatus = SkillTreeListModel.Skill.LearnStatusIndex.Learned;
								}
								
								// The level-up effect is placed on the parent's start item and
								// moved to the 3DEffect layer so it renders with that view.
								EffectController effect = Singleton<EffectManager>.I.Create( EffectManager.OutGameEffect.LevelUp, m_ParentMenu.m_StartItem.transform );
								if( effect != null )
								{
									foreach( Transform trans in effect.GetComponentsInChildren<Transform>() )
									{
										//レイヤーを変更しておく
										trans.gameObject.layer = LayerMask.NameToLayer("3DEffect");
									}
									effect.Parent = m_ParentMenu.m_StartItem.transform;
									effect.LocalPosition = Vector3.zero;
									effect.LocalScale = Vector3.one;
									effect.LocalRotation = Quaternion.identity ;
								}						
								AfterRequestLearnExBoardSkill(slot);
							});
						});
					});
					break;
			};
		};
		m_UI_UnitEnhanceDetail.Open();
	}

	/// <summary>
	/// Outside Skill mode a tap on a board item opens slot editing; in Skill mode it opens the
	/// skill detail for that item.
	/// </summary>
	public void OpenExBoardDetail(UI_UnitEnhanceTreeItem item)
	{
		if (exboardMode != ExBoardMode.Skill)
		{
			// 魂の証の詳細画面ならば、強化ボードの編集画面に切り替える。
			int selectedSlot = item.m_ExboardSlot;
			int setSlot = item.m_ExboardSlot;
			
			// スロット選択の場所から、実はスロットの配置するところをズラす必要があるため
			// 選択の場所から得たスロット位置から、実際に位置の変更をする
		    Vector3 position = item.transform.localPosition;
			// The item's quadrant in local space picks a step count: top-right 0, top-left 1,
			// bottom-left 2, bottom-right 3.
			int move = 0;
			if( position.x < 0.0f )
			{
				move = (position.y >= 0.0f) ? 1 : 2;
			}
			else
			{
				move = (position.y >= 0.0f) ? 0 : 3;
			}
			
		    // trueSlotList gives the counter-clockwise slot order. With setSlot 3 and the item
		    // bottom-left (move 2), 3 sits at position 2 and (2 + 2) % 4 = 0, so selectedSlot
		    // becomes 0. Set slots 0 to 3 are each found in the list.
		    if( move != 0 ){
				// 反時計回りに並んでいるので、反時計回りの方向へスロットを進めておく
	          	int[] trueSlotList = new int[]{0,1,3,2};
	          	int selectedSlotPos = -1;
	          	// 選択したスロットのナンバーを探す
	          	for( int i = 0 ; ( selectedSlotPos == -1 ) && ( i < trueSlotList.Length ) ; i++ ){
	          		if( trueSlotList[i] == setSlot ) selectedSlotPos = i;
	          	}
				// Moveして、配列で順繰りに動かして、次に移動するスロット数を取る
				int nextSlotPos = (move + selectedSlotPos) % trueSlotList.Length;
				// 次に移動するスロット数が、本来移動するスロットの数になる
				selectedSlot = trueSlotList[ nextSlotPos ];
			}
			
			// 魂の証画面では、選択したスロットに設定するために真のスロット配置を気にせずにそのまま渡す
			OnClickEditExBoard( selectedSlot , setSlot );
        }
        else
		{
			// 強化ボード画面
			int slot = item.m_ExboardSlot;
			// The board page is refreshed from the parent's board for this slot before previewing.
			menus[(int)MenuType.ExBoard].exboards.SetExBoard(slot, m_ParentMenu.m_ExBoard.getExBoardInfo(slot).userFragment);
			PreviewItem(item);
			OpenUI_UnitEnhanceDetail();
			// Tapping the item already in the detail does nothing more.
			if (m_UI_UnitEnhanceDetail.treeItem == item) {
				//同じアイテムだった
				return;
			}
			
			int totalCostCrystal = 0;
			string totalEffectNames = string.Empty;
			// Same rule as OpenDetail: the learnable chain, or the item alone when none.
			var items = GetLearnableTreeItemAll(item);
			if(items.Count == 0) items.Add(item);
			m_UI_UnitEnhanceDetail.Setup(this.m_ParentMenu, m_Unit, m_Detail, items, item, out totalCostCrystal, out totalEffectNames);
			
			m_UI_UnitEnhanceDetail.m_Close = () =>
			{
				CloseDetail(false);
			};
			m_UI_UnitEnhanceDetail.m_OnClick = (type, d) =>
			{
				switch (type)
				{
					case UI_UnitEnhanceDetail.ResultType.Normal:
					case UI_UnitEnhanceDetail.ResultType.Crystal:
						if(item.m_Skill.LearnStatus == SkillTreeListModel.Skill.LearnStatusIndex.Learned)
						{
							//開放済み
							Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SOULBOARD_OPEN_RELEASED_ALREADY),null);
						}
						else if(item.m_Skill.LearnStatus == 0)
						{
							//条件満たしていない
							Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SOULBOARD_OPEN_NOT_YET) ,null);
						}
						else
						{
						    string message = type != UI_UnitEnhanceDetail.ResultType.Crystal 
								? string.Format( Singleton<MessageManager>.I.GetMessage( Message.Common_msg.SOULBOARD_GET_PARAM_QUESTION ), totalEffectNames )
								: string.Format( Singleton<MessageManager>.I.GetMessage( Message.Common_msg.SOULBOARD_OPEN_JEWEL_USE_QUESTION ), totalEffectNames , totalCostCrystal, Singleton<GlobalDataManager>.I.m_Player.status.crystal) ;
							
							Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.YesNo , message , (sel)=>{
								
							    if(sel == Dialog.Result.No) return ;

								Singleton<OutGameManager>.I.RequestCardUpdateFavorite(()=>
								{
									ExBoardLearnSkillSendParam paramData = new ExBoardLearnSkillSendParam();
									paramData.no = item.m_Skill.no;
									paramData.ufId = m_ParentMenu.m_ExBoard.getExBoardInfo(slot).userFragment.ufId;
									paramData.useCrystalFlag = (type == UI_UnitEnhanceDetail.ResultType.Crystal) ? 1 : 0;
									paramData.nowCrystal = Singleton<GlobalDataManager>.I.m_Player.status.crystal;
									m_ParentMenu.RequestLearnExBoardSkill( paramData ,slot, (bLearned)=>
									{
										if (!bLearned) return;
										
										// Marks the item and its predecessors Learned until a
										// predecessor of status 2 is reached, matching the
										// single-skill request.
										for (var current = item; current != null; current = current.m_PrevItem) {
											current.m_Skill.LearnStatus = SkillTreeListModel.Skill.LearnStatusIndex.Learned;
											if (current.m_PrevItem == null) {
												break;
											}
											if (current.m_PrevItem.m_Skill.learnStatus == 2) {
												break;
											}
										}
										
										// The level-up effect is parented to the tapped item and
										// switched to the 3DEffect layer.
										EffectController effect = Singleton<EffectManager>.I.Create( EffectManager.OutGameEffect.LevelUp, item.transform );
										if( effect != null ){
											foreach( Transform trans in effect.GetComponentsInChildren<Transform>() )
											{
												//レイヤーを変更しておく
												trans.gameObject.layer = LayerMask.NameToLayer("3DEffect");
											}
											effect.Parent        = item.transform;
											effect.LocalPosition = Vector3.zero;
											effect.LocalScale    = Vector3.one;
											effect.LocalRotation = Quaternion.identity ;
										}
										
										AfterRequestLearnExBoardSkill(slot);
									});
								});
							});
						}
						break;
				};
			};
			m_UI_UnitEnhanceDetail.Open();
		}		
	}
	
	/// <summary>
	/// 強化ボードのスキル開放パートが終わった直後
	/// </summary>
	void AfterRequestLearnExBoardSkill(int slot)
	{
		// Shared by the single and multi-skill board paths: sound and voice, close the detail,
		// clear previews, reapply the unit and refresh the parent before the max-level check.
		Singleton<SoundManager>.I.Play(SoundManager.SE.soul_open);
		Singleton<SoundManager>.I.Play(SoundManager.JINGLE.Levelup, false);
		Singleton<SoundManager>.I.PlayVoice(m_Unit.Card.cId, SoundManager.VoiceType.Compose);
		CloseDetail(false);
		
		PreviewItem(null);
		SetUnit(m_ParentMenu.m_CardDetail, m_ParentMenu.m_Unit);
		m_ParentMenu.UpdateViewAll();

		PlayLevelUpLogo();
		
		// The parent plays its max-level sequence for the slot and then calls back. Skill mode and
		// edit mode end only inside that callback.
		m_ParentMenu.PlayExBoardMaxLv(slot, () =>
		{
			m_ParentMenu.UpdateViewAll();
			
			//見栄え重視の再生用
			m_Character.gameObject.SetActive(true);
			m_Character.Idle();
			
			Singleton<SoundManager>.I.Play(SoundManager.JINGLE.Levelup, false);
			Singleton<SoundManager>.I.PlayVoice(m_Unit.Card.cId, SoundManager.VoiceType.Compose);
			
			//強化ボードの編集を終わる
			OpenExBoardSkillEnd();
			
			// If the slot's fragment now has a skill, a dialog names it and then moves to the
			// board-skill page.
			ExBoardTreeListModel.Board.Slot item = m_ParentMenu.m_ExBoard.getExBoardInfo(slot);
			if(item != null && item.userFragment.HasSkill)
			{
				//魂の証へ切り替える
				var backButton = m_ButtonBack.GetComponent<UIKeyBinding>();
				// The Back key binding is disabled while the dialog is up, so the key cannot close
				// the menu under it; it is re-enabled when the dialog closes.
				if (backButton != null) backButton.enabled = false;
				string message = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.EXBOARD_SKILL_OPEN_DIALOG), item.userFragment.fs1Name );
				Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.OK , message , (r)=>{
					if (backButton != null) backButton.enabled = true;
					ChangeDispMenu(MenuType.ExBoardSkill);
				});	
			}


		});
	}

	/// <summary>
	/// Replaces any limit-break view and board detail with the skill detail, creating it under the
	/// bottom anchor on first use.
	/// </summary>
	private void OpenUI_UnitEnhanceDetail()
	{
		//限界突破の詳細を削除
		CloseLimitBreakDetail();
		
		//強化ボードの詳細を閉じる
		CloseExBoardDetail(true);
		
		//表示がまだなら生成する
		if (m_UI_UnitEnhanceDetail == null)
		{
			var detailObject = Instantiate(Resources.Load("UI/Prefabs/SoulBoard/UI_UnitEnhanceDetail")) as GameObject;
			detailObject.transform.parent        = m_BottomAnchor.transform;
			detailObject.transform.localScale    = Vector3.one;
			detailObject.transform.localPosition = Vector3.zero;
			m_UI_UnitEnhanceDetail = detailObject.GetComponent<UI_UnitEnhanceDetail>();
			
			// サイズ取得
			m_UI_UnitEnhanceDetail.panel = panel ;
		}
	}

	/// <summary>
	/// 強化ボードの詳細を開く
	/// </summary>
	public void OpenExBoardReleseDetail( ExBoardTreeListModel.SlotOpenItem item , System.Action onComplete)
	{
		// 強化ボードボード表示時かつ特定状態 & 特定状態からの詳細を開くと、スキルを認証しにいかないようにする
		if(isExBoardStart)
		{
			// もし、何かの詳細が開いているなら閉じる
			if( m_UI_UnitEnhanceExBoardDetail != null || 
			   m_UI_UnitEnhanceDetail != null ||
			   m_LimitBreakController != null
			  )
			{
				// Same first-tap rule as OnClickEditExBoard: while the board is active and any
				// detail is open, the tap only closes it.
				CloseDetails();
				return;
			}
			
			// 決定のSE鳴らしておく
			Singleton<SoundManager>.I.PlaySE( "decide" );
		}
	
		//限界突破の詳細を削除
		CloseLimitBreakDetail();
		
		//強化ボードの詳細を閉じる
		CloseExBoardDetail(true);

		//表示がまだなら生成する
		if (m_UI_UnitEnhanceDetail == null)
		{
			// Reuses an existing detail, but returns early when that detail is already opening
			// this same slot.
			var detailObject = Instantiate(Resources.Load("UI/Prefabs/SoulBoard/UI_UnitEnhanceDetail")) as GameObject;
			detailObject.transform.parent        = m_BottomAnchor.transform;
			detailObject.transform.localScale    = Vector3.one;
			detailObject.transform.localPosition = Vector3.zero;
			m_UI_UnitEnhanceDetail = detailObject.GetComponent<UI_UnitEnhanceDetail>();
			
			// サイズ取得
			m_UI_UnitEnhanceDetail.panel = panel ;
		}
		else if (m_UI_UnitEnhanceDetail.exboardOpenItem!= null && m_UI_UnitEnhanceDetail.exboardOpenItem.slotNo == item.slotNo)
		{
			//このスロットの、アイテムを開放しようとしていたら戻る
			return;
		}
			
		int totalCostCrystal = 0;
		string totalEffectNames = string.Empty;
		// Sets the detail up for opening the slot and returns the total crystal cost and effect
		// names for the confirmation.
		m_UI_UnitEnhanceDetail.SetupReleseExBoard(m_Unit, m_Detail, item, out totalCostCrystal, out totalEffectNames);
		
		m_UI_UnitEnhanceDetail.m_Close = () =>
		{
			CloseDetail(false);
		};
		m_UI_UnitEnhanceDetail.m_OnClick = (type, d) =>
		{
			switch (type)
			{
			case UI_UnitEnhanceDetail.ResultType.Normal:
			case UI_UnitEnhanceDetail.ResultType.Crystal:

			{
			
				
				
				string message = type != UI_UnitEnhanceDetail.ResultType.Crystal 
					? string.Format( Singleton<MessageManager>.I.GetMessage( Message.Common_msg.SOULBOARD_OPEN_QUESTION ), totalEffectNames )
					: string.Format( Singleton<MessageManager>.I.GetMessage( Message.Common_msg.SOULBOARD_OPEN_JEWEL_USE_QUESTION ), totalEffectNames , totalCostCrystal, Singleton<GlobalDataManager>.I.m_Player.status.crystal) ;
				
				
				Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.YesNo , message , (sel)=>{
					
				    if(sel == Dialog.Result.No) return ;

					// The detail is destroyed at once, without its closing animation, before the
					// request goes out.
					if(m_UI_UnitEnhanceDetail != null)
					{
						Destroy(m_UI_UnitEnhanceDetail.gameObject);
						m_UI_UnitEnhanceDetail = null ;
					}
					
					RequestReleseExBoard( item , ()=>
					{
						//サーバーにデータを送信して、たぶん強化ボードはのこる
						//view側の操作
						//詳細は閉じる
						//操作範囲をもとに戻す
						//※注意：ex_slot_idは強化ボードのユニークな番号で、スロット番号と合わないので
						//　　　　スロット番号をインデックスに直接指定しないようにする
						
						//スロット番号を戻しておく
						//※スロット番号を見て表示処理をしている場所があるため
						m_ExBoardSelectSlot = item.slotNo;
						// slotNo is 1-based here; ReleseExBoard subtracts one to clear the
						// matching index on the board pages.
						ReleseExBoard( item.slotNo );
					});
				});
			}
				break;
			};
		};
		m_UI_UnitEnhanceDetail.Open(onComplete);
	}

	//LVupしたときのロゴ表示
	public void PlayLevelUpLogo()
	{
		//以前のエフェクトが残っていたら消す。
		if(levelUpLogo != null){
			// Only one logo exists at a time: an earlier one is destroyed before a new one is
			// created.
			Destroy (levelUpLogo);
			levelUpLogo = null;
		}
		
		//エフェクトの作成
		levelUpLogo = (GameObject)Instantiate (Resources.Load("Logo/Prefabs/logo_levelup"));
		
		//ロゴを箱の中に配置させる。
		levelUpLogo.transform.parent = m_TopLeftAnchor.transform;
		// Placed under the top-left anchor near the character at 400 times scale, and destroyed
		// automatically after 4 seconds.
		levelUpLogo.transform.localPosition = new Vector3 (90, -300, -330);
		levelUpLogo.transform.localRotation = Quaternion.identity;
		levelUpLogo.transform.localScale = Vector3.one * 400;
		
		//レベルアップを消す
		Destroy (levelUpLogo, 4);
	}
	
	/// <summary>
	/// スキルの全開放か
	/// </summary>
	/// <returns>選択スキルが条件を満たしているか</returns>
	public string CheckFullOpen(bool allOpen)
	{
		// Returns the reason full open is refused, or an empty string when it is allowed.
		var notOpen = string.Empty ;
		
		bool isNotOpenSkill = false ;
		bool isOpenableSkill = false ;
		
		// Scans the parent's skills for one with status 0 and one with status 1, skipping nulls
		// and stopping once both are found.
		for(int i = 0 ; i < m_ParentMenu.m_Skills.Count ; i++)
		{
			var skill = m_ParentMenu.m_Skills[i] ;
			if( skill == null ) continue;
			if( skill.learnStatus == 0 )	isNotOpenSkill = true ;
			if( skill.learnStatus == 1 )	isOpenableSkill = true ;
			if( isNotOpenSkill && isOpenableSkill ) break;
		}
		
		// The checks go in order. When not using the item, a locked skill with nothing learnable
		// gives a lock message, with the variant chosen by CanLvMaxWithoutAwake. Failing that,
		// level 100 gives the all-open message. Failing that, use of the item by a unit that
		// cannot use it gives the cannot-use message.
		if ( ! allOpen && isNotOpenSkill && ! isOpenableSkill ) {
			if (m_ParentMenu.CanLvMaxWithoutAwake) {
				notOpen = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SOULBOARD_NOT_ALL_OPEN_LOCK2);
			}
			else {
				notOpen = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SOULBOARD_NOT_ALL_OPEN_LOCK);
			}
		}
		else if(m_Unit.Level == 100)
		{
			notOpen = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SOULBOARD_ALL_OPEN);
		}	
		else if (allOpen && ! m_ParentMenu.m_canUseAllSkillOpenItem)
		{
			notOpen = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SOULBOARD_CONFIRM_LV100_ITEM_CANNOTUSE_CHARA);
		}		
		
		return notOpen ;
	}
	
	/// <summary>
	/// リクエスト
	/// </summary>
	void RequestEquipExBoard( ExBoardModel.Param exboard , Action onAction)
	{
		
		// Sends the set slot (1-based) and the board's ufId; a null board is sent as "0", which
		// RemoveBoard uses to empty the slot.
		DeckUpdateFragmentSendParam paramData = new DeckUpdateFragmentSendParam();
		paramData.ucId = m_Unit.ucId;
		paramData.ufId = exboard==null ? "0" : exboard.ufId ;
		paramData.slot = m_ExBoardSetSlot.ToString();
		
		// Handles the response. Success merges the returned cards into the player's stock and
		// replaces the fragments. Any other error code opens a Yes/No dialog.
		Action<DeckUpdateExBoardModel> action = (ret) =>
		{
			Action success = () =>
			{
				List<CardModel.Param> cardList = ret.result.afterCards;
				foreach (CardModel.Param card in cardList)
				{
					// Cards are matched by UcId: a known card is replaced and an unknown one is
					// appended.
					int findex = Singleton<GlobalDataManager>.I.m_Player.stockCards.FindIndex(o => o.UcId == card.UcId);
					if (findex != -1) {

						//パッシブスキルの強化レベルは引き継がせる
						CardModel.Param existsCard = Singleton<GlobalDataManager>.I.m_Player.stockCards[findex];
						// Keeps the stored card's extendData when the returned card has none.
						if (existsCard != null && 
							existsCard.extendData != null && 
							card.extendData==null) {
								card.extendData = existsCard.extendData;
						}

						Singleton<GlobalDataManager>.I.m_Player.stockCards[findex] = card;
					}
					else {
						Singleton<GlobalDataManager>.I.m_Player.stockCards.Add(card);
					}
				}
				//断片を更新
				Singleton<GlobalDataManager>.I.m_Player.stockFragments = ret.result.fragments ;
				
				Singleton<GlobalDataManager>.I.m_Player.RefreshDecks() ;
				
				//通信後の処理
				Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
				if(onAction != null) onAction();
			};
			
			// Yes retries the whole request with the same arguments; No leaves for the Fatal
			// scene.
			Action failed = () =>
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.YesNo , ret.Error , (sel)=>{
					
					if(sel == Dialog.Result.Yes)
					{
						//リトライ
						RequestEquipExBoard(exboard,onAction);
					}
					else
					{
						//止める
						SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal); 
					}
				} );
			};
			
			switch (ret.Error)
			{
			case App.Network.Error.None:
				//成功
				success();
				break;
			default:
				//失敗
				failed();
				break;
			}
		};
		// The front collider goes up before the request and is lowered only on success, so
		// OnButton ignores taps while the request or its error dialog is pending.
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true ;
		Singleton<NetworkManager>.I.Request<DeckUpdateFragmentSendParam, DeckUpdateExBoardModel>(DeckUpdateExBoardModel.URL, paramData, action);
	}
	
	/// <summary>
	/// ex_slot_idを入れた方がはやい
	/// </summary>
	void RequestReleseExBoard(ExBoardTreeListModel.SlotOpenItem openItem , Action onAction)
	{
		
		// Opens a slot: no board ("0"), isOpenSlot "1", and the open-item set id, sent for the
		// slot number as it is.
		DeckUpdateFragmentSendParam paramData = new DeckUpdateFragmentSendParam();
		paramData.ucId = m_Unit.ucId;
		paramData.ufId = "0";
		paramData.slot = openItem.slotNo.ToString();
		// The response carries cards, items, board, fragments and user status, and all are applied
		// on success.
		paramData.isOpenSlot = "1";
		paramData.openItemSetId = openItem.setId.ToString();
		
		Action<DeckUpdateExBoardModel> action = (ret) =>
		{
			Action success = () =>
			{
				
				List<CardModel.Param> cardList = ret.result.afterCards;
				foreach (CardModel.Param card in cardList)
				{
					int findex = Singleton<GlobalDataManager>.I.m_Player.stockCards.FindIndex(o => o.UcId == card.UcId);
					if (findex != -1) {

						//パッシブスキルの強化レベルは引き継がせる
						CardModel.Param existsCard = Singleton<GlobalDataManager>.I.m_Player.stockCards[findex];
						if (existsCard != null && 
							existsCard.extendData != null && 
							card.extendData==null) {
								card.extendData = existsCard.extendData;
						}

						Singleton<GlobalDataManager>.I.m_Player.stockCards[findex] = card;
					}
					else {
						Singleton<GlobalDataManager>.I.m_Player.stockCards.Add(card);
					}
				}
				
				// Items are merged by iId just as cards are merged by UcId.
				List<ItemModel.Param> itemList = ret.result.afterItems;
				foreach (ItemModel.Param item in itemList)
				{
					int findex = Singleton<GlobalDataManager>.I.m_Player.stockItems.FindIndex(o => o.iId == item.iId);
					if (findex != -1) {
						Singleton<GlobalDataManager>.I.m_Player.stockItems[findex] = item;
					}
					else {
						Singleton<GlobalDataManager>.I.m_Player.stockItems.Add(item);
					}
				}


				// The parent's board is replaced with the server's board, so later getExBoardInfo
				// calls see the opened slot.
				m_ParentMenu.m_ExBoard = ret.result.board ;

				//断片を更新
				Singleton<GlobalDataManager>.I.m_Player.stockFragments = ret.result.fragments ;
				
				Singleton<GlobalDataManager>.I.m_Player.RefreshDecks() ;
				
				//ここでいったんデッキ番号を保持しておいて
				//現ユーザのステータスを更新して
				//デッキ番号を戻す
				int deckNo = Singleton<GlobalDataManager>.I.m_Player.status.deckNo;
				// The whole status is replaced, but the deck number held before is put back, so
				// the returned status cannot change the selected deck.
				Singleton<GlobalDataManager>.I.m_Player.status = ret.result.userStatus;
				if (deckNo != Singleton<GlobalDataManager>.I.m_Player.status.deckNo) {
					Singleton<GlobalDataManager>.I.m_Player.status.deckNo = deckNo;
				}
				
				//ユニットを本物で更新する
				m_Unit = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.units.Find(uni => uni.UcId == m_Unit.UcId);
				// The unit is found again in the current deck by UcId and shared with the parent,
				// so both hold the refreshed unit.
				m_ParentMenu.m_Unit = m_Unit;
				
				//通信後の処理
				Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
				if(onAction != null) onAction() ;
			};
			
			Action failed = () =>
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog( Dialog.Type.YesNo , ret.Error , (sel)=>{
					
					if(sel == Dialog.Result.Yes)
					{
						//リトライ
						RequestReleseExBoard(openItem,onAction);
					}
					else
					{
						//止める
						SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal); 
					}
				} );
			};
			
			switch (ret.Error)
			{
			case App.Network.Error.None:
				//成功
				success();
				break;
			default:
				//失敗
				failed();
				break;
			}
		};
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true ;
		Singleton<NetworkManager>.I.Request<DeckUpdateFragmentSendParam, DeckUpdateExBoardModel>(DeckUpdateExBoardModel.URL, paramData, action);
	}
	
	/// <summary>
	/// 限界突破関係
	/// </summary>
	SoulBoard.ILimitBreakController CreateLimitBreakView() {
		// Builds the limit-break model from the parent's add parameters and rainbow-ticket flag,
		// creates its view under the bottom anchor, and wires the cancel and success callbacks
		// back to this menu.
		var controller = new SoulBoard.LimitBreakController();
		var model = new SoulBoard.LimitBreakModel();
		model.SetExceedAddParams(this.m_ParentMenu.m_ExceedAddParams);
		model.SetCanGetRainbowTicket(this.m_ParentMenu.CanGetRainbowTicket);
		controller.SetModel(model);
		controller.CreateLimitBreakView(m_BottomAnchor.transform);
		controller.SetParameterWindow(menus[(int)MenuType.Parameter]);
		controller.SetOnCancelCallback(this.OnClickLimitBreakCancel);
		controller.SetOnSucceedLimitBreakCallback(this.OnSucceedLimitBreak);
		return controller;
	}

	/// <summary>
	/// Closes the skill and board details with forceClose before creating the controller, then sets
	/// it up with the parent's unit and costs.
	/// </summary>
	void DispLimitBreakDetail() {
		CloseDetail (true);
		CloseExBoardDetail (true);
		m_LimitBreakController = CreateLimitBreakView();
		m_LimitBreakController.Setup(m_ParentMenu.m_Unit, m_ParentMenu.m_ExceedCosts);
	}

	/// <summary>
	/// Cancelling destroys the controller, clears the parameter page preview and returns the
	/// character to idle.
	/// </summary>
	void OnClickLimitBreakCancel() {
		DestroyLimitBreakDetail();
		menus[(int)MenuType.Parameter].PreviewOff();
		m_Character.Idle();
	}

	/// <summary>
	/// Applies a successful limit break: stores the new add parameters and present count and
	/// refreshes the top menu. It destroys the view, leaves any board mode, returns to the soul
	/// board and updates every copy of the card.
	/// </summary>
	void OnSucceedLimitBreak(DeckExceedModel model, int beforeExceedCount) {
		this.m_ParentMenu.m_ExceedAddParams = model.result.exceedAddParams;
		Singleton<GlobalDataManager>.I.m_Player.status.presentNum = model.result.presentNum;
		Singleton<OutGameManager>.I.Menu.RefreshTopMenu();
		DestroyLimitBreakDetail();
		// Skill mode is ended before edit mode is checked because ending Skill also ends Edit.
		if (exboardMode == ExBoardMode.Skill)
		{
			OpenExBoardSkillEnd();
		}
		else if (exboardMode == ExBoardMode.Edit)
		{
			EditExBoardEnd();
		}
		// Only acts if the board is active, since it returns early otherwise.
		OnClickSoulBoardIcon();

		CardModel.Param card = model.result.card;
		if (card != null) {
			// Keeps the current card's extendData when the returned card with the same UcId has
			// none.
			if (m_ParentMenu.m_Unit.Card != null && 
				m_ParentMenu.m_Unit.Card.extendData != null && 
				card.extendData==null && 
				m_ParentMenu.m_Unit.Card.UcId == card.UcId) {
					card.extendData = m_ParentMenu.m_Unit.Card.extendData;
			}
			int i;
			i = Singleton<GlobalDataManager>.I.m_Player.stockCards.FindIndex(o => o.UcId == card.UcId);
			if(i != -1) {
				Singleton<GlobalDataManager>.I.m_Player.stockCards[i] = card;
			}
			// Every deck holding the card is updated, not only the current one.
			foreach (DeckModel.Param deck in Singleton<GlobalDataManager>.I.m_Player.decks) {
				i = deck.units.FindIndex(o => o.Card.UcId == card.UcId);
				if (i != -1) {
					deck.units[i].Card = card;
				}
			}
			m_ParentMenu.m_Unit.Card = card;
		}

		// Items are replaced wholesale and not merged.
		Singleton<GlobalDataManager>.I.m_Player.stockItems = model.result.items;
		Singleton<GlobalDataManager>.I.m_Player.SetAdvancedJobItem(model.result.advancedJobItemInfo);
		Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.loveKr = model.result.loveKr;
		SetUnit(m_ParentMenu.m_CardDetail, m_ParentMenu.m_Unit);
		// The scene receives the exceed count before and after. Its callback refreshes the parent,
		// restores the character and shows the rainbow-ticket dialog when one was earned.
		m_ParentMenu.PlayLimitBreakScene(() => {
			m_ParentMenu.UpdateViewAll();
			m_Character.gameObject.SetActive(true);
			m_Character.Idle();
			menus[(int)MenuType.Parameter].PreviewOff();
			
			Singleton<SoundManager>.I.Play(SoundManager.JINGLE.Levelup, false);
			Singleton<SoundManager>.I.PlayVoice(m_Unit.Card.cId, SoundManager.VoiceType.Compose);
			if (model.result.isGetRainbowTicket) {
				SoulBoard.LimitBreakGetDialog.Create(Singleton<UIManager>.I.SystemGUIParent.transform);
			}
			return;
		}, beforeExceedCount, m_Unit.Card.exceedCnt);
	}
	
	/// <summary>
	/// Only closes the view; the controller stays, and a later ToggleDispLimitBreakDetail call
	/// closes it again instead of recreating it.
	/// </summary>
	void CloseLimitBreakDetail()
	{
		if (m_LimitBreakController != null) {
			m_LimitBreakController.Close();
		}
	}
	
	/// <summary>
	/// Destroys the view and clears the field, so the next toggle creates a fresh controller.
	/// </summary>
	void DestroyLimitBreakDetail()
	{
		if (m_LimitBreakController != null) {
			m_LimitBreakController.Destroy();
			m_LimitBreakController = null;
		}
	}
	
	/// <summary>
	/// Creates the view when no controller exists, and otherwise closes the existing one.
	/// </summary>
	public void ToggleDispLimitBreakDetail() {
		if (m_LimitBreakController == null) {
			DispLimitBreakDetail();
		}
		else {
			CloseLimitBreakDetail();
		}
	}
	
	//レベルアップアニメーション(KR用)
	public IEnumerator KR_PlayLevelUpLogo(Action callback)
	{
		//以前のエフェクトが残っていたら消す
		if(levelUpLogo != null){
			
			//予備策で破棄しておく
			Destroy(levelUpLogo);
			// Stops and completes the tween that moves the previous logo, so it does not keep
			// driving a destroyed object.
			iTween.StopAndCompleteByName(this.gameObject,"KR_PlayLevelUpLogo");
			levelUpLogo = null;
		}
		if(levelUpLogo2 != null){
			
			//予備策で破棄しておく
			Destroy(levelUpLogo2);
			levelUpLogo2 = null;
		}
		if(levelupParticle != null){
			
			//予備策で破棄しておく
			Destroy(levelupParticle);
			levelupParticle = null;
		}
	
		//エフェクトの作成
		levelUpLogo = (GameObject)Instantiate (Resources.Load("Logo/Prefabs/KR/logo_levelup_kr"));
		
		//ロゴを箱の中に配置させる
		levelUpLogo.transform.parent = m_BottomAnchor.transform;
		// The new logo sits under the bottom anchor, at 0, 585, -330 and 1.02 times scale, with
		// render queue 4000 so it draws over the UI.
		levelUpLogo.transform.localPosition = new Vector3 (0, 585, -330);
		levelUpLogo.transform.localRotation = Quaternion.identity;
		levelUpLogo.transform.localScale = Vector3.one * 0.85f * 1.2f;
		
		//重なり順変更
		ChangeRenderQueueRecursively(levelUpLogo.transform,4000);
		
		//数字取得
		UI_UnitEnhanceLevelupLogo levelUp = levelUpLogo.GetComponent<UI_UnitEnhanceLevelupLogo> ();
		// The logo is given the current level to display.
		levelUp.Init (m_Unit.Level);
		
		//背景のにじんでいるロゴを取得
		levelUpLogo2 = (GameObject)Instantiate (Resources.Load("Logo/Prefabs/logo_levelup"));
		
		//ロゴを箱の中に配置させる
		levelUpLogo2.transform.parent = m_BottomAnchor.transform;
		levelUpLogo2.transform.localPosition = new Vector3 (0, 415, -331);
		levelUpLogo2.transform.localRotation = Quaternion.identity;
		levelUpLogo2.transform.localScale = Vector3.one * 1100 * 0.8f;
		
		//重なり順変更
		ChangeLayersRecursively(levelUpLogo2.transform,"WCAT_UI");
		ChangeRenderQueueRecursively(levelUpLogo2.transform,4000);
		
		//粒を飛ばすエフェクト再生
		levelupParticle = (GameObject)Instantiate (Resources.Load("Effect/levelup_impect1_kr"));
		levelupParticle.transform.parent = levelUpEffectBox.transform;
		// The particle effect is parented to the effect box made in Open; Open must have run
		// before this coroutine.
		levelupParticle.transform.localPosition = new Vector3 (0, 2.25f, 20);
		
		//ロゴが出てから1.4秒後にレベルが消える
		yield return new WaitForSeconds(1.4f);
		// Timeline: the level number hides at 1.4 s, and the trail shows and the fly tween starts
		// at 1.8 s. At 4.3 s the particle and blurred logo are destroyed; the main logo goes when
		// its tween completes.
		levelUp.HideLevel();
		
		//レベルが消えてから0.4秒後にぼかしが先に落ちてくる
		yield return new WaitForSeconds(0.4f);
		levelUp.ShowTrail();
		// Tweens a value from 0 to 1 over 0.5 s with ease-in. OnStartLevelUpLogo records the
		// endpoints, OnUpdateLevelUpLogo moves the logo and OnCompleteLevelUpLogo updates the
		// level label.
		iTween.ValueTo(this.gameObject
	               ,iTween.Hash("name",
		                        "KR_PlayLevelUpLogo",
		                        "from",0f,
		                        "to",1f,
		                        "time",0.5f,
		                        "easetype",iTween.EaseType.easeInQuad,
		                        "onstart","OnStartLevelUpLogo",
		                        "onupdate","OnUpdateLevelUpLogo",
		                        "oncomplete","OnCompleteLevelUpLogo")
		               );
		
		//ぼかしの着地が始まるとレベル表示を本物させ
		if(callback != null)
		{
			// The callback runs right after the tween starts, without waiting for it.
			callback();
		}
		
		yield return new WaitForSeconds(2.5f);
		
		//パーティクル停止
		if(levelupParticle != null)
		{
			Destroy(levelupParticle);
			levelupParticle = null;
		}
		
		//台詞版のロゴ削除
		if(levelUpLogo2 != null)
		{
			Destroy(levelUpLogo2);
			levelUpLogo2 = null;
		}
	}
	
	/// <summary>
	/// Sets the layer on the node and on all its descendants, depth first.
	/// </summary>
	void ChangeLayersRecursively(Transform trans, string name)
	{
		trans.gameObject.layer = LayerMask.NameToLayer(name);
		foreach(Transform child in trans)
		{
			ChangeLayersRecursively(child, name);
		}
	}
	
	void ChangeRenderQueueRecursively(Transform trans, int queue)
    {
        if (trans.gameObject.renderer != null) {
			// Reading renderer.material gives this renderer its own material instance, so the
			// queue change does not touch the shared material.
			trans.gameObject.renderer.material.renderQueue = queue;
		}
		
		foreach(Transform child in trans)
		{
			ChangeRenderQueueRecursively(child, queue);
		}
	}
	
	/// <summary>
	/// Records the logo's world position as the start and the level label's position as the end of
	/// the fly.
	/// </summary>
	public void OnStartLevelUpLogo()
	{
		if(levelUpLogo == null) return ;
		
		m_defPos = levelUpLogo.transform.position;
		m_endPos = m_PlayerLevel.transform.position;
	}
	
	public void OnUpdateLevelUpLogo(float val)
	{
		if(levelUpLogo == null) return ;
		
		Vector3 defPos = m_defPos;
		Vector3 endPos = m_endPos;
		
		// Linear interpolation by the tween value: at 0.5 the logo is halfway to the level label.
		// The start z is kept.
		Vector3 pos = defPos + (endPos-defPos)*val;
		
		//zは触らないようにする
		pos.z = defPos.z ;
		
		levelUpLogo.transform.position = pos;
		
	    //なぜか24/04/2014ではscaleも外部ファイルにするとNGだったので対応している。
		{
			Vector3 defScale   = Vector3.one;
			Vector3 tergetScale = 0.3f * Vector3.one;
			
			// Scale shrinks from 1 to 0.3; at 0.5 it is 1 + (0.3 - 1) × 0.5 = 0.65. z stays 1.
			Vector3 scale = defScale + (tergetScale-defScale)*val;
			levelUpLogo.transform.localScale = new Vector3(scale.x,scale.y,1);
		}	
	}
	
	/// <summary>
	/// The level label is updated only when the logo lands, so the new number appears as the logo
	/// reaches it.
	/// </summary>
	public void OnCompleteLevelUpLogo()
	{
		m_PlayerLevel.text = m_Unit.Level.ToString();
		if(levelUpLogo != null)
		{
			Destroy(levelUpLogo);
			levelUpLogo = null ;
		}
	}
}
