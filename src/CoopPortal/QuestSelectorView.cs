/*
 * Shows the quest list for one difficulty as a stackable view and turns the player's choices into
 * view events sent to all controllers. Show, Hide, Suspend and Resume switch both the visible UI
 * and whether model events are handled, so a hidden or suspended view ignores refresh and room
 * events. One of two QuestList instances is used depending on whether auto matching is open, and
 * the same flag decides whether the random match button appears.
 */
using System;
using System.Collections;
using UnityEngine;
using App.Network;

namespace CoopPortal
{
    public class QuestSelectorView : StackableViewBase
    {
        public const string AssetPath = "UI/Prefabs/Coop/QuestSelectorView";

        [SerializeField]
        private UIButton m_BtnRandomMatch;

        [SerializeField]
        private UIButton m_BtnBack;

        [SerializeField]
        private GameObject m_TitleRoot;
        
        [SerializeField]
        private UILabel m_TitleLabel;

        [SerializeField]
        private QuestList m_QuestList;

        [SerializeField]
        private QuestList m_QuestListDisableRandomMatch;

        /// <summary>
        /// Gate for RecvModelEvent; it is false while the view is hidden or suspended.
        /// </summary>
        private bool m_IsRecvEvent = true;

        public override void RecvModelEvent(ModelEventBase evBase)
        {
            if (!m_IsRecvEvent)
            {
                return;
            }

            switch (evBase.GetEventId())
            {
                case ModelEventId.CreateRoomStatus:
                    this.OnCreateRoomEvent(evBase);
                    break;

                // A refresh rebuilds the list for the difficulty carried by the event.
                case ModelEventId.RefreshQuestListView:
                    var ev = (RefreshQuestListViewEvent)evBase;
                    if (ev != null)
                    {
                        this.RefreshView(ev.Difficult);
                    }
                    break;
            }
        }

        public override IEnumerator Show(System.Object param)
        {
            // A param that is not a DifficultModel ends Show without enabling the UI or event
            // handling.
            var difficult = param as DifficultModel;
            if (difficult == null)
            {
                yield break;
            }

            m_IsRecvEvent = true;
            SetActiveUI(true);
            this.RefreshView(difficult);
        }

        public override IEnumerator Hide()
        {
            m_IsRecvEvent = false;
            SetActiveUI(false);
            yield break;
        }

        public override IEnumerator Suspend()
        {
            m_IsRecvEvent = false;
            SetActiveUI(false);
            yield break;
        }

        public override IEnumerator Resume()
        {
            m_IsRecvEvent = true;
            SetActiveUI(true);
            yield break;
        }

        private void RefreshView(DifficultModel difficult)
        {
            if (difficult == null)
            {
                return;
            }

            m_TitleLabel.text = difficult.GetLocationName();
            this.CreateQuestList(difficult);
        }

        private void CreateQuestList(DifficultModel difficult)
        {
            var currentQuestList = GetCurrentQuestList();
            // Only the chosen list stays active; the other is hidden before the chosen one is
            // rebuilt.
            m_QuestList.gameObject.SetActive(m_QuestList == currentQuestList);
            m_QuestListDisableRandomMatch.gameObject.SetActive(m_QuestListDisableRandomMatch == currentQuestList);

            currentQuestList.Open(difficult, this.OnSelectQuest);
        }

        private QuestList GetCurrentQuestList()
        {
            var result = m_QuestList;
            // The list is chosen again on each call, so a change in the auto matching flag takes
            // effect on the next refresh or activation.
            if (!Singleton<CoopManager>.I.isAutoMatchingOpen)
            {
                result = m_QuestListDisableRandomMatch;
            }

            return result;
        }

        private void SetActiveUI(bool isActive)
        {
            // The random match button appears only when the view is active and auto matching is
            // open.
            m_BtnRandomMatch.gameObject.TrySetActive(isActive && Singleton<CoopManager>.I.isAutoMatchingOpen);
            m_BtnBack.gameObject.TrySetActive(isActive);
            m_TitleRoot.TrySetActive(isActive);

            var currentQuestList = GetCurrentQuestList();
            m_QuestList.gameObject.TrySetActive(isActive && m_QuestList == currentQuestList);
            m_QuestListDisableRandomMatch.gameObject.TrySetActive(isActive && m_QuestListDisableRandomMatch == currentQuestList);
        }


        // callback
        void OnSelectQuest(int questId)
        {
            m_Manager.SendViewEvent(new SelectQuestViewEvent(questId), ControllerFilter.All);
        }

        void OnButtonCancel(GameObject btn)
        {
            // Cancel sends a difficulty selection of -1 to every controller.
            m_Manager.SendViewEvent(new SelectDifficultViewEvent(-1), ControllerFilter.All);
        }

        void OnButtonRandomMatch(GameObject btn)
        {
            m_Manager.SendViewEvent(new SelectJoinModeViewEvent(PortalModel.JoinMode.RandomRoomNoQuest), ControllerFilter.All);
        }

        // --------------------------------
        // private method
        private void OnCreateRoomEvent(ModelEventBase evBase)
        {
            var evt = (CreateRoomStatusEvent)evBase;
            // A Started status needs no handling; only other statuses reach the error checks
            // below.
            if (evt.Status == CreateRoomStatusEvent.StatusType.Started)
            {
                // nop
                return;
            }

            if (evt.Error == Error.ERR_COOP_SEARCH_NOT_FOUND_LOBBY)
            {
                Singleton<MessageManager>.I.GetMessage(Message.Common_msg.PORTAL_FAILED_SEARCH);
            }
            else if (evt.Error == Error.ERR_COOP_APPLY_ERR_ALREADY_NO_SLOT)
            {
                Singleton<MessageManager>.I.GetMessage(Message.Common_msg.PORTAL_FAILED_NO_SLOT);
            }
            else
            {
                Singleton<MessageManager>.I.GetMessage(Message.Common_msg.PORTAL_FAILED_JOIN);
            }
        }
    }
}
