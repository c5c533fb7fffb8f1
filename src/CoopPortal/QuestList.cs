/*
 * Builds a vertical list of quest items for one difficulty and reports the picked quest id to a
 * callback. Open clears the old items, instantiates one item per quest from either the talk or the
 * normal prefab, then plays a slide-in animation; Close only clears. All items are kept in
 * m_ItemList so they can be destroyed and animated together.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CoopPortal
{
    public class QuestList : MonoBehaviour
    {
        private const string QuestItemAssetPath = "UI/Prefabs/UI_QuestListItem";
        private const string TalkItemAssetPath = "UI/Prefabs/UI_QuestListTalkItem";

        /// <summary>
        /// Extra gap added to a normal item's own height when m_IsAdjustManyItem is on.
        /// </summary>
        private const int DefaultListItemMerginForMany = 18;

        [SerializeField]
        private Transform m_ItemRoot;
        /// <summary>
        /// Local y of the first item; each following item sits lower by the current margin.
        /// </summary>
        [SerializeField]
        private float m_ListTopHeight = 260f;
        [SerializeField]
        private bool m_IsShowCampaignIcon = true;
        [SerializeField]
        private bool m_IsShowStatus = true;
        [SerializeField]
        private Vector3 m_ItemScale = Vector3.one;
        [SerializeField]
        private int m_DefaultListItemMergin = 165;
        [SerializeField]
        private bool m_IsAdjustManyItem = true;

        public delegate void OnSelectQuest(int questId);
        public delegate void OnSelectTalkQuest(int questId, string talkName);

        /// <summary>
        /// Set by Open and invoked with the quest id from both item kinds.
        /// </summary>
        private OnSelectQuest m_OnSelectQuest = null;

        private List<GameObject> m_ItemList = new List<GameObject>();


        // ----------------------------------------------
        // public interface

        public void Open(DifficultModel difficult, OnSelectQuest onSelectQuest)
        {
            m_OnSelectQuest = onSelectQuest;

            ClearListItem();
            CreateList(difficult);

            PlayOpenAnimation();
        }

        public void Close()
        {
            ClearListItem();
        }


        // ----------------------------------------------
        // private method

        private void CreateList(DifficultModel difficult)
        {
            if (difficult.QuestCount <= 0)
            {
                return;
            }

            // Position starts at m_ListTopHeight and drops by nextItemMergin after each item. With
            // the defaults 260 and 165, the first three items sit at 260, 95 and -70 unless a
            // taller item changes the margin.
            var itemPos = m_ListTopHeight;
            int nextItemMergin = m_DefaultListItemMergin;

            for (int ix = 0; ix < difficult.QuestCount; ++ix)
            {
                var quest = difficult.QuestList[ix];
                var assetPath = quest.IsTalk ? TalkItemAssetPath : QuestItemAssetPath;

                var res = Resources.Load(assetPath);
                var itemObject = GameObject.Instantiate(res) as GameObject;

                itemObject.transform.parent = m_ItemRoot.transform;
                itemObject.transform.localPosition = Vector3.up * itemPos;
                itemObject.transform.localScale = m_ItemScale;

                if (quest.IsTalk)
                {
                    UI_QuestListTalkItem itemScript = itemObject.GetComponent<UI_QuestListTalkItem>();
                    itemScript.Open(quest.Param, this.OnClickTalkItem);
                    m_ItemList.Add(itemScript.gameObject);
                }
                else
                {
                    UI_QuestListItem itemScript = itemObject.GetComponent<UI_QuestListItem>();
                    var campaignIconName = quest.CampaignIconName;
                    if (!string.IsNullOrEmpty(campaignIconName) && m_IsShowCampaignIcon)
                    {
                        itemScript.SetCampaignIconName(campaignIconName);
                    }
                    itemScript.Open(quest.Param, this.OnSelectQuestItem, m_IsShowStatus);
                    m_ItemList.Add(itemScript.gameObject);

                    if (m_IsAdjustManyItem)
                    {
                        // When height plus 18 exceeds the default margin, that value becomes the
                        // step from here on. For example, a height of 200 gives 218 and replaces
                        // 165, while a later height of 100 gives 118 and leaves 218 in place. Talk
                        // items never change the step.
                        int adjustMergin = itemScript.GetHeight() + DefaultListItemMerginForMany;
                        if (adjustMergin > m_DefaultListItemMergin)
                        {
                            nextItemMergin = adjustMergin;
                        }
                    }
                }

                itemPos -= nextItemMergin;
            }

            // Resets the panel's scroll with a zero offset after the items are placed.
            Util.ClearPanelScroll(m_ItemRoot.GetComponent<UIPanel>(), Vector3.zero);
        }

        private void ClearListItem()
        {
            for (int ix = 0; ix < m_ItemList.Count; ++ix)
            {
                var itemObject = m_ItemList[ix];
                // DestroyImmediate removes the old items before CreateList adds new ones within
                // the same Open call.
                UnityEngine.GameObject.DestroyImmediate(itemObject);
            }
            m_ItemList.Clear();
        }

        public void PlayOpenAnimation()
        {
            // Items are shifted 900 units along x and then handed to UI_Util.ListAnimtion with a
            // matching 900 distance and the 0.2 and 0.15 timings.
            var offset = new Vector3(900, 0, 0);
            for (int ix = 0; ix < m_ItemList.Count; ++ix)
            {
                m_ItemList[ix].transform.localPosition = m_ItemList[ix].transform.localPosition + offset;
            }

            UI_Util.ListAnimtion(m_ItemList, 900, 0.2f, 0, 0.15f, null);
        }


        // ----------------------------------------------
        // private callback
        private void OnClickTalkItem(UI_QuestListTalkItem item, string talkName)
        {
            // The talk item is passed on as a quest item and the talk name is dropped, so the
            // callback receives only the quest id.
            this.OnSelectQuestItem(item);
        }

        private void OnSelectQuestItem(UI_QuestListItem item)
        {
            if (m_OnSelectQuest != null)
            {
                m_OnSelectQuest(item.m_Quest.questId);
            }
        }
    }
}
