/*
 * Drives the detail panel and selection state of a weapon list that is reused across several
 * modes: equipment, enhance, evolve, sell, trade, custom, combine and storage. The cursor callback
 * either resets the panel to a mode-specific default message when no weapon is given, or fills in
 * stats, element, bad status, rarity and evolution sprites, the cursor position, the player model
 * and the weapon object. It then hands off to a list step, which redraws selection icons from
 * m_SelectWeapons and runs a per-mode handler. The sell handler toggles a weapon in and out of
 * m_SelectWeapons, applying limits and warnings. Mode (mMode), the selection list, m_TempWeapon,
 * m_TempCustomWeapon and the last loaded model paths are shared state read and written across
 * these methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;




/// <summary>
/// 所持している武器の一覧
/// が使いまわすスクリプト
/// </summary>
public partial class UI_WeaponEditList : MonoBehaviour
{
		/// <summary>
		/// アイテムパラメータ更新＆設定
		/// </summary>
		/// <param name="weapon">Weapon.</param>
		public void SetWeaponStatus(WeaponModel.Param weapon)
		{
				// 空だったら、処理しない
				if (weapon == null) return;

				// ステータスを設定
				m_LabelLevel.gameObject.SetActive(true);
				// Level is shown as current over max, e.g. level 5 with levelMax 40 gives "5/40".
				m_LabelLevel.text = string.Format("{0}/{1}", weapon.level, weapon.levelMax);
				//レアリティの星
				foreach (var a in m_SpriteRare.Select((v, i) => new { v, i }))
				{
				// Every star gets the same sprite; only indexes below rarity stay visible, so
				// rarity 3 shows stars 0, 1 and 2.
				a.v.spriteName = weapon.GetRarityStarSpriteName(false);
				a.v.gameObject.SetActive(a.i < weapon.rarity);
				}
				//覚醒枠
				foreach (var a in m_SpriteEvolFrame.Select((v, i) => new { v, i }))
				{
				// Frames are shown for indexes below evolMax, e.g. evolMax 4 shows frames 0 to 3.
				a.v.gameObject.SetActive(a.i < weapon.evolMax);
				}
				//覚醒アイコン
				foreach (var a in m_SpriteEvolIcon.Select((v, i) => new { v, i }))
				{
				a.v.spriteName = weapon.GetSpriteElmName();
				// The test is <=, so evolStep 0 still shows icon 0, and evolStep 2 shows icons 0,
				// 1 and 2.
				a.v.gameObject.SetActive(a.i <= weapon.evolStep);
				}

		}




		/// <summary>
		/// 編集一覧カーソルコールバック
		/// </summary>
		/// <param name="weapon">Weapon.</param>
		private void OnAttachWeapon(WeaponModel.Param weapon, bool isDraw = false)
		{
				// コンテンツを切り替える
				m_SpriteCursor.gameObject.SetActive(weapon != null);

		// コンテンツを更新
		UpdateButtonFavorite();
		// These refreshes run before the null check, so buttons and custom skill state update even
		// when the cursor is cleared.
		SetWeaponStatusChangeButton();
		SetWeaponSkillButton();

		UpdateWeaponCustomSkill();

		// 空だったら、処理しない
		if ((weapon == null)) {
				// With isDraw, the OK button follows whether anything is selected, and the list
				// step still runs with null so selection icons and mode handlers refresh.
				if (isDraw) {
						//強化やトレードでコストがある場合はOKボタンを有効化
						SetButtonOKEnable (m_SelectWeapons.Count > 0);
						OnAttachWeaponList (weapon);
				} else {
						//ボタンを閉じる
						SetButtonOKEnable(false);
				}

				// The default message is written first; the stat labels are then cleared beneath
				// it.
				PutDefaultMessage();
				m_LabelLevel.text = string.Empty;
				m_LabelAtk.text = string.Empty;
				m_LabelDef.text = string.Empty;
				m_LabelHit.text = string.Empty;
				m_LabelElm.text = string.Empty;
				m_LabelBad.text = string.Empty;
				if(m_LabelWeaponSkill1 != null)
						m_LabelWeaponSkill1.text = string.Empty;
				// With no weapon, the element label can still show the unit card's own element
				// attack, without a "+" prefix.
				if (m_Unit != null && m_Unit.Card.HasElement) {
						//キャラ属性のみの表示
						m_LabelElm.text = m_Unit.Card.elementAtk.ToString("#,0");
						m_SpriteElmName.gameObject.SetActive(true);
						m_SpriteElmName.spriteName = WeaponModel.Param.GetSpriteElementName(m_Unit.Card.elementType);
						m_SpriteElm.gameObject.SetActive(true);
				} else {
						m_SpriteElmName.gameObject.SetActive(false);
						m_SpriteElm.gameObject.SetActive(false);
				}
				m_SpriteBadName.gameObject.SetActive(false);
				m_SpriteBad.gameObject.SetActive(false);
				// Hides the weapon object shown on the right while nothing is under the cursor.
				m_WeaponObjectParent.gameObject.SetActive(false);
				//レアリティの星
				m_SpriteRare.ForEach(i => i.gameObject.SetActive(false));
				//覚醒枠
				m_SpriteEvolFrame.ForEach(i => i.gameObject.SetActive(false));
				//覚醒アイコン
				m_SpriteEvolIcon.ForEach(i => i.gameObject.SetActive(false));	

				// Restores the default name label position and empties the limit label before
				// returning.
				ClearLimitLabel();
				return;
		}

		//トレードOKボタンの有効化
		SetButtonOKEnable(true);

		// A UwId of 0 marks the default weapon, for which the level is hidden and the default
		// weapon's name is shown.
		bool isDefaultWeapon = ! (weapon.UwId != 0);

		// In equipment mode stats read as bonuses, e.g. atk 1200 shows "+1,200"; other modes show
		// "1,200".
		var prefix = mMode != UI_WeaponEditList.MODE.EQUIPMENT ? string.Empty : "+";
		var wsNoneText = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.HUD_NOSKILL_L);

		SetWeaponInfoLabel(weapon, isDefaultWeapon);	// 名前、レベル系の表示処理
		m_LabelAtk.text = prefix + weapon.atk.ToString("#,0");
		m_LabelDef.text = prefix + weapon.def.ToString("#,0");
		m_LabelHit.text = prefix + weapon.hit.ToString("#,0");

		if(m_LabelWeaponSkill1 != null){
				// An empty or null first skill name falls back to the "no skill" message.
				m_LabelWeaponSkill1.text = !string.IsNullOrEmpty (weapon.wsName1) ? weapon.wsName1 : wsNoneText;
		}
		if (weapon.HasElementDamage()) {
				//武器に属性があった場合はそれを表示
				var elemAtk = weapon.elemAtk;
				// When the weapon's element matches the unit card's, the values are summed, e.g.
				// weapon 300 plus card 50 displays 350.
				if (m_Unit != null && weapon.elem == m_Unit.Card.elementType) {
						//属性値が同じならば武器属性値とキャラ属性値を足して表示
						elemAtk += m_Unit.Card.elementAtk;
				}
				m_LabelElm.text = prefix + elemAtk.ToString("#,0");

				m_SpriteElmName.gameObject.SetActive(true);
				m_SpriteElmName.spriteName = weapon.GetSpriteElementName();
				m_SpriteElm.gameObject.SetActive(true);
		} else if (m_Unit != null && m_Unit.Card.HasElement) {
				//キャラ属性のみの表示
				m_LabelElm.text = prefix + m_Unit.Card.elementAtk.ToString("#,0");
				m_SpriteElmName.gameObject.SetActive(true);
				m_SpriteElmName.spriteName = WeaponModel.Param.GetSpriteElementName(m_Unit.Card.elementType);
				m_SpriteElm.gameObject.SetActive(true);
		} else {
				//武器、キャラどちらにも属性がない場合は生成しない
				m_LabelElm.text = Singleton<MessageManager>.I.GetMessage (Message.Common_msg.WEAPON_ATTRIBUTE_EFFECT_NONE);
				m_SpriteElmName.gameObject.SetActive(false);
				m_SpriteElm.gameObject.SetActive(false);
		}
		if (weapon.HasBadStatus()) {
				// Shows the level prefix message followed by statLv, with the bad status sprites
				// made visible.
				m_LabelBad.text = string.Format("{0}{1}", Singleton<MessageManager>.I.GetMessage(Message.Common_msg.CMN_LV), weapon.statLv);
				m_SpriteBadName.gameObject.SetActive(true);
				m_SpriteBadName.spriteName = weapon.GetSpriteBadStatusName();
				m_SpriteBad.gameObject.SetActive(true);
		} else {
				// Without a bad status, the label takes whatever GetBadStatusName returns and both
				// sprites are hidden.
				m_LabelBad.text = weapon.GetBadStatusName();
				m_SpriteBadName.gameObject.SetActive(false);
				m_SpriteBad.gameObject.SetActive(false);
		}
		//レアリティの星
		foreach (var a in m_SpriteRare.Select((v, i) => new { v, i }))
		{
				a.v.spriteName = weapon.GetRarityStarSpriteName(false);
				a.v.gameObject.SetActive(a.i < weapon.rarity);
		}
		//覚醒枠
		foreach (var a in m_SpriteEvolFrame.Select((v, i) => new { v, i }))
		{
				a.v.gameObject.SetActive(a.i < weapon.evolMax);
		}
		//覚醒アイコン
		foreach (var a in m_SpriteEvolIcon.Select((v, i) => new { v, i }))
		{
				a.v.spriteName = weapon.GetSpriteElmName();
				a.v.gameObject.SetActive(a.i <= weapon.evolStep);
		}


		// In custom material mode the cursor tracks the base weapon m_TempCustomWeapon instead of
		// the hovered one; if the base is not in the list, the cursor is hidden.
		if (m_TempCustomWeapon != null && mMode == UI_WeaponEditList.MODE.CUSTOM_MATERIAL ) {
				var selectedItem = m_WeaponListItems.Find (i => i.m_Weapon.uwId == m_TempCustomWeapon.uwId);
				//一覧にベースが表示されているならばカーソルを表示する
				if (selectedItem != null) {
						m_SpriteCursor.transform.localPosition = selectedItem.transform.localPosition;
				} else {
						m_SpriteCursor.gameObject.SetActive (false);
				}
		} else {
				// The cursor moves to the first list item whose uwId matches; no match hides it.
				var selectedItem = m_WeaponListItems.Find (i => i.m_Weapon.uwId == weapon.uwId);
				if (selectedItem != null) {
						m_SpriteCursor.transform.localPosition = selectedItem.transform.localPosition;
				} else {
						m_SpriteCursor.gameObject.SetActive (false);
				}
		}

		// 左上プレイヤーキャラがいる場合、表示する
		if (m_Player != null) {
				// Collects model paths to load; the main path is always requested.
				var path = new List<string>();
				var pathMain = WeaponModel.GetModelPath(weapon.appearanceId, false);
				path.Add(pathMain);

				string pathSub = null;
				switch (weapon.WeaponType) {
						case Refer.WeaponType.DoubleSword:
								// Double swords need a second model path for the other hand.
								pathSub = WeaponModel.GetModelPath(weapon.appearanceId, true);
								// A missing second path returns from the whole method, so the
								// weapon object, the list step and the tutorial update are skipped
								// for this weapon.
								if (pathSub == null) return;
								path.Add(pathSub);
								break;
				}

				// Loading is asynchronous; the callback checks this == null because the Unity
				// object may be destroyed before loading ends, and it ignores failed loads.
				Singleton<ResourceManager>.I.LoadAsyncRequest(path, this, (assets) => {
						if (this == null || assets.Error != 0) return;
						if (m_Player != null) {
								// 武器の設定(モデルの差し替え)
								m_Player.SetupWeapon(weapon, weapon.weaponId, weapon.appearanceId);
								// メモリクリア
								if (m_TempWeaponPathMain != null) Singleton<ResourceManager>.I.Unload(m_TempWeaponPathMain, this);
								if (m_TempWeaponPathSub != null) Singleton<ResourceManager>.I.Unload(m_TempWeaponPathSub, this);
								// パス記憶
								m_TempWeaponPathMain = pathMain;
								// Stores the new paths for release on the next swap; the second
								// path stays null for single-model weapons.
								m_TempWeaponPathSub = pathSub;
								// ステートを戻す
								m_Player.PlayMotionWeaponIdle(weapon);
						}
				}, true, false, true);
		}
		// 装備画面以外の場合、右部分に武器を表示する
		if (mMode != UI_WeaponEditList.MODE.EQUIPMENT) LoadWeaponObject(weapon);

		// The list step runs last, after the panel has been filled.
		OnAttachWeaponList(weapon);

		// 説明が必要か確認
		UpdateTutorialFinger();
		}

	/// <summary>
	/// Moves the main name text into one of two short labels, but only when all three labels exist:
	/// true sends it to the name label, false to the description label. The main label is then
	/// cleared. Returns whether this short layout was applied; on false, m_LabelName keeps its
	/// text.
	/// </summary>
	private bool ReviseMessageToLeft(bool isWeaponName = true)
    {
        if (m_LabelName != null && m_LabelDescShort != null && m_LabelNameShort != null)
        {
            if (isWeaponName)
            {
                m_LabelNameShort.text = m_LabelName.text;
                m_LabelDescShort.text = string.Empty;
            }
            else
            {
                m_LabelNameShort.text = string.Empty;
                m_LabelDescShort.text = m_LabelName.text;
            }
            m_LabelName.text = string.Empty;
            return true;
        }
        return false;
    }
	/// <summary>
	/// Fills the name and level labels, switches to the short layout where available, then places
	/// the trade limit text.
	/// </summary>
	private void SetWeaponInfoLabel(WeaponModel.Param weapon, bool isDefaultWeapon = false) {
		// レベル表示
		if (isDefaultWeapon) {
				m_LabelLevel.text = string.Empty;
				m_LabelLevel.gameObject.SetActive(false);

				// デフォルト武器の名前を表示
				m_LabelName.text = WeaponModel.GetDefaultWeapon(weapon.WeaponType).name;
		} else {
				m_LabelLevel.gameObject.SetActive(true);

				m_LabelLevel.text = string.Format("{0}/{1}", weapon.level, weapon.levelMax);
				m_LabelName.text = weapon.name;
		}
		// The return value tells whether short labels are in use, and it picks the short or full
		// form of the limit date below.
		bool visibleNameLabel = ReviseMessageToLeft();

		// Without a limit label, only the name and level are set.
		if (m_LabelLimit == null) {
				return;
		}
		// Custom material mode never shows a limit, and an empty tradeLimitDate means there is
		// none to show.
		if (mMode == UI_WeaponEditList.MODE.CUSTOM_MATERIAL) {
				ClearLimitLabel();
		} else if (string.IsNullOrEmpty(weapon.tradeLimitDate)) {
				ClearLimitLabel();
		} else {
				// Both name labels move to the fixed position (-300, 15) to make room for the
				// limit text; ClearLimitLabel moves them back to m_DefaultLabelNamePos.
				m_LabelName.transform.localPosition = new Vector2(-300, 15);
				m_LabelLimit.text = visibleNameLabel ? weapon.GetLimitDateTextShort() : weapon.GetLimitDateTextFull();
				if (m_LabelNameShort != null) {
						m_LabelNameShort.transform.localPosition = new Vector2(-300, 15);
				}
		}
	}

	private void ClearLimitLabel() {
		if (m_LabelLimit != null) {
				// Undoes the shift applied when a limit is shown, so the name returns to its
				// default place.
				m_LabelName.transform.localPosition = m_DefaultLabelNamePos;
				m_LabelLimit.text = string.Empty;
				if (m_LabelNameShort != null) {
						m_LabelNameShort.transform.localPosition = m_DefaultLabelNamePos;
				}
		}
	}

		/// <summary>
		/// デフォルトメッセージを表示
		/// </summary>
		private void PutDefaultMessage() {
				// Writes the mode's default name, count and header texts and shows the description
				// buttons that belong to the mode.
				if (m_LabelCount != null) {
						m_LabelCount.text = string.Empty;
				}
				bool visibleNameLabel = false;
				if (m_LabelName != null) {
						// Selected count used in the "selected/max" label; a null list counts as
						// 0.
						var countForMaterial = m_SelectWeapons == null ? 0 : m_SelectWeapons.Count;
						switch (mMode) {
								case UI_WeaponEditList.MODE.ENHANCE:
										m_LabelName.text = Singleton<MessageManager>.I.GetMessage (Message.Common_msg.WEAPON_DEFAULTMSG_ENHANCE);
										break;
								case UI_WeaponEditList.MODE.EQUIPMENT:
										m_LabelName.text = Singleton<MessageManager>.I.GetMessage (Message.Common_msg.WEAPON_DEFAULTMSG_EQUIP);
										break;
								case UI_WeaponEditList.MODE.EVOL:
										m_LabelName.text = Singleton<MessageManager>.I.GetMessage (Message.Common_msg.WEAPON_DEFAULTMSG_EVOLVE);
										break;
								case UI_WeaponEditList.MODE.SELL:
										// Sell mode shows m_TempWeapon's name if set, otherwise a
										// prompt; the shorter prompt is used when the short
										// description label exists.
										m_LabelName.text = m_TempWeapon == null ? Singleton<MessageManager>.I.GetMessage (m_LabelDescShort != null ? Message.Common_msg.WEAPON_DEFAULTMSG_SELL_S : Message.Common_msg.WEAPON_DEFAULTMSG_SELL) : m_TempWeapon.name;
										m_LabelCount.text = string.Format (Singleton<MessageManager>.I.GetMessage (Message.Common_msg.WEAPON_COUNT_SELECT), countForMaterial, SEQ_SELL_MAX);
										// True only when a weapon name is shown, so
										// ReviseMessageToLeft puts it in the name label instead of
										// the description label.
										visibleNameLabel = m_TempWeapon != null;
										break;
								case UI_WeaponEditList.MODE.TRADE_PRIZE:
										m_LabelName.text = string.Format (Singleton<MessageManager>.I.GetMessage (Message.Common_msg.WEAPON_TRADE_SELECT_RECEIVE));
										break;
								case UI_WeaponEditList.MODE.TRADE_MATERIAL:
										m_LabelName.text = m_TempWeapon == null ? Singleton<MessageManager>.I.GetMessage (Message.Common_msg.WEAPON_TRADE_SELECT_PAY) : m_TempWeapon.name;
										m_LabelCount.text = string.Format (Singleton<MessageManager>.I.GetMessage (Message.Common_msg.WEAPON_COUNT_SELECT), countForMaterial, TRADE_SELECT_MAX);
										visibleNameLabel = m_TempWeapon != null;
										break;
								case UI_WeaponEditList.MODE.TRADE_TICKET:
										m_LabelName.text = string.Format (Singleton<MessageManager>.I.GetMessage (Message.Common_msg.WEAPON_TRADE_SELECT_RECEIVE));
										break;
								case UI_WeaponEditList.MODE.CUSTOM_SELECT:
										m_LabelName.text = string.Format (Singleton<MessageManager>.I.GetMessage (Message.Common_msg.WEAPON_SKILL_CHANGE_MSG));
										break;
								case UI_WeaponEditList.MODE.CUSTOM_MATERIAL:
										m_LabelName.text = string.Empty;
										// The material prompt appears only while the combine point
										// is 0; otherwise the name label stays empty.
										if (GetCombinePoint () == 0) {
												m_LabelName.text = string.Format (Singleton<MessageManager>.I.GetMessage (Message.Common_msg.WEAPON_COMBINE_MATERIAL_MSG));
										}
										break;
								case UI_WeaponEditList.MODE.COMBINE_BASE:
										m_LabelName.text = string.Format (Singleton<MessageManager>.I.GetMessage (m_LabelDescShort != null ? Message.Common_msg.WEAPON_COMBINE_BASE_MSG_S : Message.Common_msg.WEAPON_COMBINE_BASE_MSG));

										break;
									case UI_WeaponEditList.MODE.COMBINE_DETAIL:
										m_LabelName.text = string.Empty;
										break;

									case UI_WeaponEditList.MODE.STORAGE:
										m_LabelName.text = m_TempWeapon == null ? Singleton<MessageManager>.I.GetMessage (IsStorage() ? Message.Common_msg.WEAPON_STORAGE_TAKEOUT_DEFAULTMSG : Message.Common_msg.WEAPON_STORAGE_KEEPIN_DEFAULTMSG) : m_TempWeapon.name;
										// Turns the "<BR>" marker in the message into a real line
										// break.
										m_LabelName.text = m_LabelName.text.Replace ("<BR>", System.Environment.NewLine);
										m_LabelCount.text = string.Format (Singleton<MessageManager>.I.GetMessage (Message.Common_msg.WEAPON_COUNT_SELECT), countForMaterial, SEQ_STORAGE_MAX);
										visibleNameLabel = m_TempWeapon != null;
										break;
								default:
										m_LabelName.text = string.Empty;
										break;
						}
				}

				// Called in every mode; with false the default prompt ends up in the short
				// description label when that layout exists.
				ReviseMessageToLeft(visibleNameLabel);

				// The header is cleared first, so modes not listed below leave it empty.
				if (m_LabelHeader != null) {
						m_LabelHeader.text = string.Empty;
						switch (mMode) {
								case UI_WeaponEditList.MODE.TRADE_PRIZE:
								case UI_WeaponEditList.MODE.TRADE_MATERIAL:
										// Both trade modes show the same header, which includes
										// TRADE_SELECT_MAX.
										m_LabelHeader.text = string.Format (Singleton<MessageManager>.I.GetMessage (Message.Common_msg.WEAPON_TRADE_HEAD), TRADE_SELECT_MAX);
										break;
								case UI_WeaponEditList.MODE.TRADE_TICKET:
										m_LabelHeader.text = Singleton<MessageManager>.I.GetMessage (Message.Common_msg.TRADE_WEAPON_TICKET_DESCRIPTION);
										break;
								case UI_WeaponEditList.MODE.CUSTOM_MATERIAL:
										m_LabelHeader.text = string.Format (Singleton<MessageManager>.I.GetMessage (Message.Common_msg.WEAPON_COMBINE_MATERIAL_HEAD));
										break;
								case UI_WeaponEditList.MODE.COMBINE_BASE:
										m_LabelHeader.text = string.Format (Singleton<MessageManager>.I.GetMessage (Message.Common_msg.WEAPON_COMBINE_BASE_HEAD));
										break;
								case UI_WeaponEditList.MODE.COMBINE_DETAIL:
										// Combine detail shows the base weapon's name only when
										// one is set; otherwise the header stays empty.
										if (m_TempCustomWeapon != null) {
												m_LabelHeader.text = m_TempCustomWeapon.name;
										}
										break;
						}
				}

				if (m_ButtonDescription != null) {
						//トレード時にボタン追加
						switch (mMode) {
						// The description button is shown only in the three trade modes and hidden
						// in every other mode.
						case UI_WeaponEditList.MODE.TRADE_PRIZE:
						case UI_WeaponEditList.MODE.TRADE_MATERIAL:
						case UI_WeaponEditList.MODE.TRADE_TICKET:
								SetActiveButtonDescription (true);
								break;
						default:
								SetActiveButtonDescription (false);
								break;
						}
				}
				if (m_ButtonCustomDescription != null) {
						// The custom and combine description buttons each show in exactly one
						// mode.
						if (mMode == UI_WeaponEditList.MODE.CUSTOM_SELECT) {
								SetActiveButtonCustomDescription (true);
						} else { 
								SetActiveButtonCustomDescription (false);
						}
				}
				if (m_ButtonCombineDescription != null) {
						if (mMode == UI_WeaponEditList.MODE.COMBINE_BASE) {
								SetActiveButtonCombineDescription (true);
						} else { 
								SetActiveButtonCombineDescription (false);
						}
				}
		}

		private void SetActiveButtonDescription(bool bActive) {
				if (m_ButtonDescription != null) {
						m_ButtonDescription.gameObject.SetActive (bActive);
				}
		}

		private void SetActiveButtonCustomDescription(bool bActive) {
				if (m_ButtonCustomDescription != null) {
						m_ButtonCustomDescription.gameObject.SetActive(bActive);
				}
		}

		private void SetActiveButtonCombineDescription(bool bActive) {
				if (m_ButtonCombineDescription != null) {
						m_ButtonCombineDescription.gameObject.SetActive(bActive);
				}
		}

		/// <summary>
		/// 編集一覧カーソルコールバック
		/// </summary>
		/// <param name="weapon">Weapon.</param>
		private void OnAttachWeaponList(WeaponModel.Param weapon)
		{
		// 武器一覧のコールバック
		UpdateSelectIcons();
		// Dispatches to the per-mode handler; combine and other modes do nothing beyond the icon
		// refresh.
		switch (mMode) {
				case UI_WeaponEditList.MODE.SELL:
						OnAttachWeaponSellList(weapon);
						break;
				case UI_WeaponEditList.MODE.TRADE_MATERIAL:
						OnAttachWeaponTradeList(weapon);
						break;
				case UI_WeaponEditList.MODE.CUSTOM_MATERIAL:
						OnAttachWeaponCustomList(weapon);
						break;
				case UI_WeaponEditList.MODE.STORAGE:
						OnAttachWeaponStorageList(weapon);
						break;
				case UI_WeaponEditList.MODE.COMBINE_BASE:
						break;
				case UI_WeaponEditList.MODE.COMBINE_DETAIL:
						break;
				default:
						break;
		}
		}

		/// <summary>
		/// 選択されている素材にアイコン（Selected)を表示する
		/// </summary>
		private void UpdateSelectIcons()
		{
				// Each item is deselected, then reselected if its weapon is the same object as a
				// selected one; m_SelectWeapons must be non-null whenever the item list is.
				if (m_WeaponListItems != null ) {
						foreach(var e in m_WeaponListItems) 
						{
								e.OnSelect(false);
								foreach(var weapon in m_SelectWeapons) {
										if(weapon == e.m_Weapon) {
												e.OnSelect(true);
												break;
										}
								}
						}
				}
		}

		/// <summary>
		/// 売却用の武器リスト更新
		/// </summary>
		/// <param name="weapon">このリストのフォーカス先</param>
		private void OnAttachWeaponSellList(WeaponModel.Param weapon)
		{
				// Refreshes the message and OK button before any change, so a null weapon still
				// redraws them.
				if (m_SelectWeapons == null) return;
				PutDefaultMessage();
				SetButtonOKEnable( m_SelectWeapons.Count > 0);

				if (weapon == null) return;

				// 一覧から対象の武器を探す
				var itemWeapons = m_WeaponListItems.Where(x => x.m_Weapon.uwId == weapon.uwId).ToList();

				// The first matching list item decides whether the weapon is equipped.
				if (itemWeapons != null && itemWeapons.Count > 0) {
						// 装備中の武器なら、装備から外すか確認する
						var unit = itemWeapons[0].m_EquipedUnit;
						// An equipped weapon is not selected here; a Yes/No dialog offers to
						// unequip it, and the method returns at once without waiting for the
						// answer.
						if (unit != null) {
								var sellWarning = string.Format (Singleton<MessageManager>.I.GetMessage (Message.Common_msg.WEAPON_SELL_WARN_EQUIP), unit.Name);
								// 表示するだけ表示して、そのままreturn
								Singleton<UIManager>.I.CommonUI.OpenDialog (Dialog.Type.YesNo, sellWarning, (ans) => {
										if (ans == Dialog.Result.Yes) {
												// 武器を装備から外す
												UnEquipWeapon(unit, weapon, itemWeapons[0]);
										}
								}, false);
								return;
						}
				}

				// Selecting an already selected weapon deselects it, and every matching list item
				// loses its icon.
				if (m_SelectWeapons.Contains(weapon)) {
						// 選択解除
						if (itemWeapons != null && itemWeapons.Count > 0) {
								itemWeapons.ForEach(x => x.OnSelect(false));
						}
						m_SelectWeapons.Remove(weapon);
				} else {
						//最大値を超えた場合は選択しない
						if (weapon.favorite) {
								// Favorites are blocked first, then selection beyond SEQ_SELL_MAX;
								// both show a dialog and return without selecting.
								var message = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.WEAPON_SELL_WARN_FAVARITE));
								Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, message);
								return;
						} else if (m_SelectWeapons.Count >= SEQ_SELL_MAX) {
								var message = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.WEAPON_SELL_WARN_MULTI_LIMIT), SEQ_SELL_MAX);
								Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, message);
								return;
						} else if (weapon.mTradeType == WeaponModel.Param.TradeType.IsExchanged) {
								//限定武器、プレゼントの場合は注意
								var message = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.WEAPON_SELL_WARN_EXCHANGED));
								// For exchanged weapons the present message replaces the exchanged
								// one; this warning, like the high rarity one, does not stop
								// selection.
								if (weapon.IsPresent) {
										message = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.WEAPON_SELL_WARN_PRESENT));
								}
								Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, message);
						} else if (weapon.rar > RARITY_SELL_WARN) {
								//高レアなら警告を表示
								var message = string.Format( Singleton<MessageManager>.I.GetMessage(Message.Common_msg.WEAPON_SELL_WARN_HIRARE));
								// Rarity above RARITY_SELL_WARN only shows a warning; the weapon
								// is still selected below.
								Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, message);
						}
						// 選択する
						if (itemWeapons != null && itemWeapons.Count > 0) {
								itemWeapons.ForEach(x => x.OnSelect(true));
						}
						// Adds the weapon after marking its list items as selected.
						m_SelectWeapons.Add(weapon);
				}
				// The button and message are refreshed again so the count label shows the new
				// selection size.
				SetButtonOKEnable( m_SelectWeapons.Count > 0);
				PutDefaultMessage();
		}
}
