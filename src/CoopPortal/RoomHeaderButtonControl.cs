/*
 * Drives the header buttons of a coop room screen. Setup picks the 2-player or 4-player button set
 * from the room and stores the owner flag and the room. It then sets the quest-change lock, the
 * edit buttons, the online button visibility and the publish sprite. CanQuestChange reads m_room
 * and m_IsRoomOwner, so Setup must run before ChangeQuestChangeLock or ChangePublishButton gives a
 * meaningful answer. Clicks are forwarded to the callbacks given to AddListener, except on the
 * restricted edit buttons, which show a warning dialog instead.
 */
using System;
using UnityEngine;

using Message;

namespace CoopPortal
{
	public class RoomHeaderButtonControl : MonoBehaviour
	{
		public RoomHeaderButtonControl()
		{}

		/// <summary>
		/// Only one of the two roots is active after Setup, chosen by room.IsCoop2p.
		/// </summary>
		[SerializeField] private GameObject m_EditRoot2P;
		[SerializeField] private GameObject m_EditRoot4P;

		[SerializeField] private UIButton m_EditChara;		// キャラ編集
		[SerializeField] private UIButton m_EditWeapon;	// 装備編集
		[SerializeField] private UIButton m_EditDeck;		// デッキ編集
		/// <summary>
		/// The restricted buttons are shown in place of the normal ones by ChangeEnableEdit(false);
		/// their handlers only open a warning dialog.
		/// </summary>
		[SerializeField] private UIButton m_EditCharaRestricted;	// キャラ編集(変更不可)
		[SerializeField] private UIButton m_EditWeaponRestricted;	// 装備編集(変更不可)
		[SerializeField] private UIButton m_EditDeckRestricted;	// デッキ編集(変更不可)

		/// <summary>
		/// Setup decides whether the online buttons are visible, and ChangePublishButton decides
		/// whether they are enabled.
		/// </summary>
		[SerializeField] private UIButton m_Coop2pOnlineButton;
		[SerializeField] private UIButton m_Coop4OnlineButton;
		[SerializeField] private UISprite m_Coop2pOnlineSprite;
		[SerializeField] private UISprite m_Coop4OnlineSprite;

		[SerializeField] private UI_LockButton m_Coop2QuestChangeLock;
		[SerializeField] private UI_LockButton m_Coop4QuestChangeLock;

		public bool IsEnableQuestChange
		{
			get { return m_IsEnableQuestChange; }
		}

		/// <summary>
		/// The plain sprite is used for OnlineMode.None and Random, and the green one for Follower.
		/// </summary>
		private const string OnlineOpenSpriteName						= "btn_online_open";
		private const string OnlineOpenSpriteNameWhenFollowerPublish	= "btn_online_open_green";

		/// <summary>
		/// These stay null until AddListener is called, and the button handlers pass them to
		/// Util.SafeInvoke.
		/// </summary>
		private Action m_OnCharaChange;
		private Action m_OnWeaponChange;
		private Action m_OnDeckChange;
		private Action m_OnClickOnline;			// フレンド公開取り消しボタン
		private Action m_OnClickQuestChange;	// クエスト変更ボタン

		private bool m_IsRoomOwner;					// ルームマスターかどうか
		/// <summary>
		/// Written only by ChangeQuestChangeLock and read through IsEnableQuestChange.
		/// </summary>
		private bool m_IsEnableQuestChange;	// クエスト変更は可能か
									
		/// <summary>
		/// Assigned by Setup; CanQuestChange reads it, so Setup has to come first.
		/// </summary>
		public RoomModel m_room;
		
		/// <summary>
		/// Replaces all five callbacks at once; passing null for one clears that callback.
		/// </summary>
		public void AddListener(
			Action onCharaChange,
			Action onWeaponChange, 
			Action onDeckChange,
			Action onClickOnline,
			Action onClickQuestChange
		)
		{
			m_OnCharaChange		= onCharaChange;
			m_OnWeaponChange	= onWeaponChange;
			m_OnDeckChange		= onDeckChange;
			m_OnClickOnline		= onClickOnline;
			m_OnClickQuestChange	= onClickQuestChange;
		}
		
		public void Setup(RoomModel room)
		{
			UnityEngine.Transform t;
			// FindChild looks the child up by path under the root; if it is not found, nothing is
			// resized.
			t = m_EditRoot4P.transform.FindChild("Online4/Sprite (txt_wepchange)");
			if (t != null) {
				t.GetComponent<UISprite>().width = 103;
			}
			t = m_EditRoot2P.transform.FindChild("Online2p/Sprite (txt_wepchange)");
			if (t != null) {
				t.GetComponent<UISprite>().width = 103;
			}
			
			m_EditRoot2P.gameObject.SetActive(room.IsCoop2p);
			m_EditRoot4P.gameObject.SetActive(!room.IsCoop2p);

			// 自身がオーナーかどうか設定
			m_IsRoomOwner = room.IsRoomOwner;

			m_room = room;

			// The owner flag and m_room are assigned above because CanQuestChange reads both of
			// them.
			ChangeQuestChangeLock(CanQuestChange(room.OnlineMode));
			// Each Setup resets the edit buttons to the unrestricted set.
			ChangeEnableEdit(true);

			// With auto-matching open, the online buttons appear only when CoopManager reports
			// this player as room owner; otherwise they are hidden.
			if (room.IsAutoMatchingOpen)
			{
				m_Coop2pOnlineSprite.spriteName = OnlineOpenSpriteName;
				m_Coop4OnlineSprite.spriteName = OnlineOpenSpriteName;

				m_Coop2pOnlineButton.gameObject.SetActive(Singleton<CoopManager>.I.IsRoomOwner());
				m_Coop4OnlineButton.gameObject.SetActive(Singleton<CoopManager>.I.IsRoomOwner());
			}
			else
			{
				m_Coop2pOnlineButton.gameObject.SetActive(false);
				m_Coop4OnlineButton.gameObject.SetActive(false);
			}

			// Runs the quest-change lock again and overwrites the sprite set above, based on the
			// room's online mode.
			ChangePublishButton(room.OnlineMode);
		}

		/// <summary>
		/// Shows the normal and restricted sets as opposites, so only one button of each pair is
		/// active.
		/// </summary>
		public void ChangeEnableEdit(bool canEditEquip)
		{
			if (canEditEquip)
			{
				m_EditChara.gameObject.SetActive(true);
				m_EditWeapon.gameObject.SetActive(true);
				m_EditDeck.gameObject.SetActive(true);

				m_EditCharaRestricted.gameObject.SetActive(false);
				m_EditWeaponRestricted.gameObject.SetActive(false);
				m_EditDeckRestricted.gameObject.SetActive(false);
			}
			else
			{				
				m_EditChara.gameObject.SetActive(false);
				m_EditWeapon.gameObject.SetActive(false);
				m_EditDeck.gameObject.SetActive(false);

				m_EditCharaRestricted.gameObject.SetActive(true);
				m_EditWeaponRestricted.gameObject.SetActive(true);
				m_EditDeckRestricted.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// For a non-owner the lock buttons are hidden and quest change is off whatever isActive
		/// says; for an owner they are shown and only grayed out.
		/// </summary>
		public void ChangeQuestChangeLock(bool isActive)
		{
			bool hideLockIcon = false;		// 平常時はロックアイコンを非表示
			m_Coop2QuestChangeLock.SetActiveLockIcon(hideLockIcon);
			m_Coop4QuestChangeLock.SetActiveLockIcon(hideLockIcon);

			if (hideLockIcon)
			{
				m_Coop2QuestChangeLock.SetGrayout(true);
				m_Coop4QuestChangeLock.SetGrayout(true);
				return;
			}

			if (!m_IsRoomOwner)
			{
				m_IsEnableQuestChange = false;
				m_Coop2QuestChangeLock.gameObject.SetActive(false);
				m_Coop4QuestChangeLock.gameObject.SetActive(false);
				return;
			}

			// Example: an owner with isActive false gets both lock buttons shown and grayed out,
			// and IsEnableQuestChange becomes false.
			m_IsEnableQuestChange = isActive;
			m_Coop2QuestChangeLock.gameObject.SetActive(true);
			m_Coop4QuestChangeLock.gameObject.SetActive(true);
			m_Coop2QuestChangeLock.SetGrayout(!isActive);
			m_Coop4QuestChangeLock.SetGrayout(!isActive);
		}

		/// <summary>
		/// クエストを変更可能か
		/// </summary>
		private bool CanQuestChange(OnlineMode currentOnlineMode)
		{
			// 記念クエストでは変更不可
			if (m_room.GetMonthlyBossData() != null)
			{
				// The checks run in order and the first one that fails returns false. A room with
				// monthly boss data blocks quest change even for an owner.
				return false;
			}

			// ルームオーナー出ない場合変更不可
			if (!m_IsRoomOwner)
			{
				return false;
			}

			// 現在の合言葉モードがランダムの場合変更不可
			if (currentOnlineMode == OnlineMode.Random)
			{
				return false;
			}

			// ルーム入室時の合言葉モードがランダムの場合変更不可
			if (Singleton<CoopManager>.I.LastOnlineMode == OnlineMode.Random)
			{
				// Example: an owner whose current mode is Follower, but whose room was entered in
				// Random mode, still gets false here.
				return false;
			}

			return true;
		}

		/// <summary>
		/// 自分のスロットならば編集ボタンを有効化
		/// </summary>
		public void ChangeEditActive(RoomSlotModel slot)
		{
			// Only the unrestricted buttons change here; slot.IsWait enables or disables all three
			// together.
			m_EditChara.isEnabled	= slot.IsWait;
			m_EditWeapon.isEnabled	= slot.IsWait;
			m_EditDeck.isEnabled	= slot.IsWait;
		}
		
		public void ChangePublishButton(OnlineMode onlineMode)
		{
			// The lock state is recomputed for the new mode before the online buttons are changed.
			ChangeQuestChangeLock(CanQuestChange(onlineMode));			
			
			switch (onlineMode)
			{
			// None shows the plain sprite with the buttons enabled, Follower shows the green
			// sprite with the buttons enabled, and Random shows the plain sprite with the buttons
			// disabled. Any other value leaves them as they were.
			case OnlineMode.None:
				m_Coop2pOnlineSprite.spriteName = OnlineOpenSpriteName;
				m_Coop4OnlineSprite.spriteName = OnlineOpenSpriteName;
					
				m_Coop2pOnlineButton.isEnabled = true;
				m_Coop4OnlineButton.isEnabled = true;
				break;
			case OnlineMode.Follower:
				m_Coop2pOnlineSprite.spriteName = OnlineOpenSpriteNameWhenFollowerPublish;
				m_Coop4OnlineSprite.spriteName = OnlineOpenSpriteNameWhenFollowerPublish;

				m_Coop2pOnlineButton.isEnabled = true;
				m_Coop4OnlineButton.isEnabled = true;
				break;
			case OnlineMode.Random:
				m_Coop2pOnlineSprite.spriteName = OnlineOpenSpriteName;
				m_Coop4OnlineSprite.spriteName = OnlineOpenSpriteName;

				m_Coop2pOnlineButton.isEnabled = false;
				m_Coop4OnlineButton.isEnabled = false;
				break;
			}
		}
		
		private void OnButtonEquip(GameObject obj)
		{
			// Each of these handlers forwards a click to the matching callback registered through
			// AddListener.
			Util.SafeInvoke(m_OnWeaponChange);
		}

		private void OnButtonEquipResirict(GameObject obj)
		{
			// All three restricted handlers show the same warning message.
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(
				Common_msg.WARN_QUEST_RESTRICT_BUTTON_DISABLE));
		}

		private void OnButtonCharaChange(GameObject obj)
		{
			Util.SafeInvoke(m_OnCharaChange);
		}

		private void OnButtonCharaChangeResirict(GameObject obj)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(
				Common_msg.WARN_QUEST_RESTRICT_BUTTON_DISABLE));
		}

		private void OnButtonCardEdit(GameObject obj)
		{
			Util.SafeInvoke(m_OnDeckChange);
		}

		private void OnButtonCardEditRestrict(GameObject obj)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(
				Common_msg.WARN_QUEST_RESTRICT_BUTTON_DISABLE));
		}

		private void OnButtonOpenOnline(GameObject obj)
		{
			Util.SafeInvoke(m_OnClickOnline);
		}

		private void OnButtonQuestChange(GameObject obj)
		{
			Util.SafeInvoke(m_OnClickQuestChange);
		}
	}
}
