/*
 * Fills the quest summary panel (location, title, battle points and clear condition) from a
 * QuestModel, and highlights the quest's restriction against the player's current deck. Setup
 * stores the restriction, caches the monster list for the monster info button, then calls
 * UpdateRestrict. UpdateRestrict is public, so it can be called again on its own to re-evaluate
 * with the stored restriction. The restriction text goes to one of two labels, chosen by whether
 * the monster button is showing.
 */
using System.Collections.Generic;
using UnityEngine;
using App;

namespace CoopPortal
{
    public class QuestInfo : MonoBehaviour
    {
        [SerializeField]
        private UILabel m_LocationName;
        [SerializeField]
        private UILabel m_Title;
        [SerializeField]
        private UILabel m_ClearCondition;
        [SerializeField]
        private UILabel m_Ristrict;
        [SerializeField]
        private UILabel m_RistrictWithMonster;
        [SerializeField]
        private UILabel m_BPLabel;
        [SerializeField]
        private GameObject m_MonsterInfoButton;

        /// <summary>
        /// Label colors used when the selected deck breaks the restriction and when it does not.
        /// </summary>
        [SerializeField]
        public Color m_RestrictedLabelColor;
        [SerializeField]
        public Color m_DefaultLabelColor;

        // - member
        private QuestRestrict m_RestrictData;

        public void Setup(QuestModel quest)
        {
            // A fixed label text is written only when this child path exists.
            var titleLabel = this.transform.FindChild("Window/DeckSelect QuestInfo/Label Battle Point");
            if (titleLabel != null)
            {
                titleLabel.GetComponent<UILabel>().text = "획득 BP : ";
            }

            m_LocationName.text = quest.GetLocationName();

            m_BPLabel.text = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.QUEST_BATTLE_POINT), quest.result.teamBp.ToString());
            m_Title.text = quest.result.name;

            m_ClearCondition.text = quest.result.clearRequirement;
            m_RestrictData = quest.result.restrict;

            this.SetupMonsterInfo(quest);

            UpdateRestrict();
        }

        private QuestModel.Param m_MonsterInfoCache = new QuestModel.Param();

        /// <summary>
        /// Copies the monster data and restriction for OnClickMonsterInfo; the button is shown only
        /// when there is at least one monster.
        /// </summary>
        private void SetupMonsterInfo(QuestModel quest)
        {
            if (m_MonsterInfoButton != null)
            {
                m_MonsterInfoCache.monsterData.Clear();

                var show = (quest != null && quest.result.monsterData != null && quest.result.monsterData.Count > 0);
                if (show)
                {
                    m_MonsterInfoButton.SetActive(true);
                    m_MonsterInfoCache.monsterData.AddRange(quest.result.monsterData);
                }
                else
                {
                    m_MonsterInfoButton.SetActive(false);
                }

                m_MonsterInfoCache.restrict = quest.result.restrict;
            }
        }

        private bool IsMonsterBtnActive()
        {
            if (m_MonsterInfoButton == null)
                return false;

            // Uses activeInHierarchy, so the button counts as inactive when a parent is hidden,
            // even if it is active itself.
            return m_MonsterInfoButton.activeInHierarchy;
        }

        private UILabel GetRestrictLabel()
        {
            // With no alternate label the plain label is used; otherwise exactly one of the two is
            // visible, picked by whether the monster button is showing.
            if (m_RistrictWithMonster == null)
            {
                m_Ristrict.gameObject.SetActive(true);
                return m_Ristrict;
            }

            if (IsMonsterBtnActive())
            {
                m_RistrictWithMonster.gameObject.SetActive(true);
                m_Ristrict.gameObject.SetActive(false);
                return m_RistrictWithMonster;
            }
            else
            {
                m_RistrictWithMonster.gameObject.SetActive(false);
                m_Ristrict.gameObject.SetActive(true);
                return m_Ristrict;
            }
        }

        private void ResetRestrict()
        {
            if (m_Ristrict != null)
            {
                m_Ristrict.text = string.Empty;
            }
            if (m_RistrictWithMonster != null)
            {
                m_RistrictWithMonster.text = string.Empty;
            }
        }

        public void UpdateRestrict()
        {
            // Both labels are emptied first so the label that is not chosen keeps no stale text.
            this.ResetRestrict();
            var label = GetRestrictLabel();

            // When there is no restriction text, nothing happens beyond clearing, and the label
            // keeps its last color and tween state.
            if ((m_RestrictData != null) && (string.IsNullOrEmpty(m_RestrictData.text) == false))
            {
                label.text = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.QUEST_RESTRICT_CONDITION), m_RestrictData.text);

                bool isRestricted = false;
                if (m_RestrictData != null)
                {
                    // The restriction is checked against the player's selected deck; a deckNo at
                    // or past the end of the deck list leaves it unrestricted.
                    int deckNo = Singleton<GlobalDataManager>.I.m_Player.status.deckNo;
                    if (deckNo < Singleton<GlobalDataManager>.I.m_Player.decks.Count)
                    {
                        DeckModel.Param playerDeck = Singleton<GlobalDataManager>.I.m_Player.decks[deckNo];
                        // VS games check the deck's hand leader unit; other game types check the
                        // whole deck.
                        if (Singleton<CoopManager>.I.gameType == CoopManager.GameType.VS)
                        {
                            if (m_RestrictData.IsUnitRestricted(playerDeck.HandLeaderUnit, playerDeck))
                            {
                                isRestricted = true;
                            }
                        }
                        else if (m_RestrictData.IsDeckRestricted(playerDeck))
                        {
                            isRestricted = true;
                        }
                    }
                }

                if (isRestricted)
                {
                    label.color = m_RestrictedLabelColor;
                    // The label must have a TweenAlpha component; it is enabled only while the
                    // deck is restricted.
                    label.GetComponent<TweenAlpha>().enabled = true;
                }
                else
                {
                    label.color = m_DefaultLabelColor;
                    label.GetComponent<TweenAlpha>().enabled = false;
                }
            }
        }

        private void OnClickMonsterInfo()
        {
            Singleton<OutGameManager>.I.Menu.OpenCoopMonsterInfoList(m_MonsterInfoCache, this.transform);
        }
    }
}
