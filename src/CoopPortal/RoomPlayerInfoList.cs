/*
 * Shows the player slot views, the leader skill panel and, when the room has IsRoomMessageKr set,
 * a comment panel that takes turns with the leader skill. SetViewManager must be called before
 * Setup, because Setup registers each slot view through m_Manager. Setup fills views by slot
 * index, sets the leader skill and creates the comment panel. RecvModelEvent refreshes both when a
 * RefreshRoomInfo event arrives. ChangeDisplayStateKr, wired to the panel's ButtonChange, switches
 * between them, and OnDestroy unregisters the views and destroys the panel.
 */
using UnityEngine;

namespace CoopPortal
{
	public class RoomPlayerInfoList : MonoBehaviour, IView
	{
        const string RoomMessageCoop4PathKr = "UI/Prefabs/Coop/RoomMessageCoop4Kr";
        const string RoomMessageCoop2PathKr = "UI/Prefabs/Coop/RoomMessageCoop2Kr";

		[SerializeField] UI_PortalLeaderSkillItem m_LeaderSkillInfo;
		/// <summary>
		/// View i is paired with room.SlotList[i], so SlotList needs at least as many entries as
		/// this array.
		/// </summary>
		[SerializeField] RoomPlayerInfoView[] m_PlayerInfoList = new RoomPlayerInfoView[0];

		private ViewManager			m_Manager;
        private RoomMessageKr m_RoomMessageKr = null;
        private enum DisplayStateKr
        {
            LEADER_SKILL = 1,
            COMMENT      = 2,
        }
        /// <summary>
        /// Chooses whether the leader skill or the comment panel is visible; SetupRoomMessageKr and
        /// ChangeDisplayStateKr set it.
        /// </summary>
        private DisplayStateKr m_DisplayStateKr = DisplayStateKr.LEADER_SKILL;

		public void SetViewManager(ViewManager viewManager)
		{
			m_Manager = viewManager;
		}
		
		public void RecvModelEvent(ModelEventBase evBase)
		{
			ModelEventId id = evBase.GetEventId();
			switch (id)
			{
			case ModelEventId.RefreshRoomInfo:
				// Any event with this id is cast to RefreshRoomInfoEvent; other ids are ignored.
				RefreshRoomInfoEvent ev = (RefreshRoomInfoEvent)evBase;
				RoomSlotModel leaderSlot = ev.Room.GetLeaderSlot();				
				this.SetupLeaderSkill(leaderSlot);

                if (ev.Room.IsRoomMessageKr)
                {
                    // This only updates an existing panel, and empty text is ignored by
                    // ChangeComment.
                    this.UpdateRoomMessageKr( ev.Room.RoomMessageKr );
                }
				break;
			}
		}

		public void Setup(RoomModel room)
		{
			for (int i = 0; i < m_PlayerInfoList.Length; ++i)
			{
				RoomPlayerInfoView view = m_PlayerInfoList[i];
				m_Manager.SetupView(view);

				RoomSlotModel slot = room.SlotList[i];
				view.Setup(i, slot);
			}

			RoomSlotModel leaderSlot = room.GetLeaderSlot();
			this.SetupLeaderSkill(leaderSlot);
			this.m_LeaderSkillInfo.AdjustLeaderSkillNamePanelKr(room.IsCoop4);

            if (room.IsRoomMessageKr)
            {
                this.SetupRoomMessageKr(room);
            }
		}

		private void SetupLeaderSkill(RoomSlotModel leaderSlot)
		{
			// A null leader slot leaves the leader skill panel as it was.
			if (leaderSlot == null) return;

			m_LeaderSkillInfo.Setup(leaderSlot.Client.UnitParam);
		}

		private void OnDestroy()
		{
			// If SetViewManager was never called, there is nothing to unregister.
			if (m_Manager != null)
			{
				for (int i = 0; i < m_PlayerInfoList.Length; ++i)
				{
					m_Manager.Unregister(m_PlayerInfoList[i]);
				}
			}

            this.DestroyRoomMessageKr();
		}

        private void SetupRoomMessageKr(RoomModel room)
        {
            // The panel is created once and reused; later calls only run SetUp again. The prefab
            // and position depend on room.IsCoop4.
            if (m_RoomMessageKr == null)
            {
                var o = Instantiate(Resources.Load(room.IsCoop4 ? RoomMessageCoop4PathKr : RoomMessageCoop2PathKr)) as GameObject;
                o.transform.parent = transform;

                if (room.IsCoop4)
                {
                     o.transform.SetLocalPosition(365, 108, 0);
                }
                else
                {
                    o.transform.SetLocalPosition(236, 7, 0);
                }
                
                o.transform.SetLocalScaleOne();

                // ボタンコールバック
                var button = o.transform.FindChild("ButtonChange").GetComponent<UIButtonMessage>();
                // NGUI's UIButtonMessage sends functionName to target, so pressing ButtonChange
                // calls ChangeDisplayStateKr on this object.
                button.target = gameObject;
                button.functionName = "ChangeDisplayStateKr";

                m_RoomMessageKr = o.GetComponent<RoomMessageKr>();
            }

            m_RoomMessageKr.SetUp(room.RoomMessageKr, Singleton<CoopManager>.I.IsRoomOwner(), () =>
            {
                // Ownership is checked again when edit is pressed, not only when SetUp ran.
                if (!Singleton<CoopManager>.I.IsRoomOwner())
                {
                    return;
                }
                
                // The comment editor is created as a child of this object each time edit is
                // pressed.
                var o = Instantiate(Resources.Load("UI/Prefabs/UI_KR/UI_UpdateLobbyComment")) as GameObject;
                o.transform.parent = transform;
                o.transform.SetPositionZero();
                o.transform.SetLocalScaleOne();

                // If the prefab has no UI_KrUpdateLobbyComment, the editor object stays without a
                // setup.
                UI_KrUpdateLobbyComment updateComment = o.GetComponent<UI_KrUpdateLobbyComment>();
                if (updateComment != null)
                {
                    // 開く
                    updateComment.Setup(room.RoomMessageKr, (ret) =>
                    {
                        // An empty result does nothing, and the editor stays open.
                        if (!string.IsNullOrEmpty(ret))
                        {
                            // 更新
                            UpdateRoomMessageKr(ret);

                            // コメント更新
                            Singleton<CoopManager>.I.UpdateComment(ret, (bool updateCommentRet) =>
                            {
                                // The label was already updated above, so if the server update
                                // fails, it shows the new text while the editor stays open. On
                                // success, FrontalCollider stays on while room info is fetched
                                // again. A successful fetch closes the editor, and a failed one
                                // returns to the Portal scene.
                                if (updateCommentRet)
                                {
                                    Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
                                    Singleton<CoopManager>.I.UpdateRoomInfo((bool updateRoomInfoRet) =>
                                        {
                                            Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
                                            if (updateRoomInfoRet)
                                            {
                                                // 再取得に成功したら閉じる
                                                Destroy(updateComment.gameObject);
                                            }
                                            else
                                            {
                                                SceneManager.ChangeOutGame(OutGameManager.Scene.Portal);
                                            }
                                        });
                                }
                            });
                        }
                    }, 
                    () =>
                    {
                        // 閉じる
                        Destroy(updateComment.gameObject);
                    });
                }
            });

            // The panel starts on the comment when there is one, and on the leader skill
            // otherwise.
            if (!string.IsNullOrEmpty(room.RoomMessageKr))
            {
                m_DisplayStateKr = DisplayStateKr.COMMENT;
            }
            else
            {
                m_DisplayStateKr = DisplayStateKr.LEADER_SKILL;
            }

            UpdateDisplayStateKr(m_DisplayStateKr);
        }

        /// <summary>
        /// Room情報の破棄
        /// </summary>
        private void DestroyRoomMessageKr()
        {
            if (null != m_RoomMessageKr)
            {
                Destroy( m_RoomMessageKr.gameObject );
                m_RoomMessageKr = null;
            }
        }

        /// <summary>
        /// RoomMessageの更新
        /// </summary>
        /// <param name="text">メッセージ</param>
        private void UpdateRoomMessageKr(string text = "")
        {
            if (null != m_RoomMessageKr)
            {
                m_RoomMessageKr.ChangeComment( text );
            }
        }

        /// <summary>
        /// 表示一次切り替え
        /// </summary>
        public void ChangeDisplayStateKr()
        {
            // Each call switches to the other state.
            if (m_DisplayStateKr == DisplayStateKr.LEADER_SKILL)
            {
                m_DisplayStateKr = DisplayStateKr.COMMENT;
            }
            else
            {
                m_DisplayStateKr = DisplayStateKr.LEADER_SKILL;
            }

            UpdateDisplayStateKr( m_DisplayStateKr );
        }

        /// <summary>
        /// 表示一次切り替え
        /// </summary>
        /// <param name="state">States</param>
        private void UpdateDisplayStateKr(DisplayStateKr state)
        {
            // Leader skill is shown only in LEADER_SKILL, and the comment background only in
            // COMMENT. Without a panel, COMMENT hides the leader skill and shows nothing in its
            // place.
            m_LeaderSkillInfo.gameObject.SetActive( state == DisplayStateKr.LEADER_SKILL );          
            if (null != m_RoomMessageKr)
            {
                m_RoomMessageKr.SetShow( state == DisplayStateKr.COMMENT );
            }
        }
	}
}
