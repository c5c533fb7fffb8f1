/*
 * Fills one deck row: a pooled unit icon per hand unit with a restriction mark, the helper's icon,
 * and the leader and helper skill texts. Open takes an IDeckListItemInfo that must be a
 * DeckListItemInfo, builds one click handler that opens unit detail, and gives it to both the hand
 * setup and the helper setup so every icon shares it. The hand icons in m_HandUnitListItems
 * persist between calls: each Open reuses them by slot, instantiates missing ones and destroys the
 * surplus. The helper icon is created once and afterwards only shown or hidden. Subclasses
 * override Open and SetupHandUnitsUI to change how the row is built.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Empty marker type; each Open casts it with "as" to the concrete info class it expects, so
/// passing a different class leaves the cast null.
/// </summary>
public interface IDeckListItemInfo {

}

/// <summary>
/// Holds the arguments for UI_DeckListItem.Open; a null helperInfo puts the row into its no-helper
/// state.
/// </summary>
public class DeckListItemInfo : IDeckListItemInfo {
	public DeckModel.Param deck;
	public HelperInfo helperInfo;
	public bool isHideWeaponIcon;
	public bool isHideRarityStars;
	public bool isHideCharaDetail;
	/// <summary>
	/// When the helper skill is unavailable, this flag also picks which caution message
	/// SetupHelperLeaderSkillUI shows and whether the helper's restrict icon appears.
	/// </summary>
	public bool	isNothingFlag; //ヘルパー親密度無効化フラグ

	public	DeckListItemInfo( DeckModel.Param _deck, HelperInfo _helperInfo, bool _isHideWeaponIcon, bool _isHideRarityStars, bool _isHideCharaDetail , bool _isNothingFlag = false)
	{
		deck			=	_deck;
		helperInfo		=	_helperInfo;
		isHideWeaponIcon=	_isHideWeaponIcon;
		isHideRarityStars=	_isHideRarityStars;
		isHideCharaDetail=	_isHideCharaDetail;
		isNothingFlag	=	_isNothingFlag;
	}
}

public class UI_DeckListItem : MonoBehaviour
{
	/// <summary>
	/// One slot parent per hand position; a unit whose index is past the end of this list gets no
	/// icon created.
	/// </summary>
	[SerializeField] protected List<GameObject> m_HandUnitListItemParents;
	[SerializeField] protected GameObject m_FriendUnitListItemParents;

	/// <summary>
	/// Indexed by the same position as the hand units, so it needs an entry for each hand unit.
	/// </summary>
	[SerializeField] protected List<UISprite> m_HandUnitSpriteRestrictIcons;
	[SerializeField] protected UISprite m_FriendUnitSpriteRestrictIcon;

	[SerializeField] protected UISprite	m_FriendSkillTitle;

	[SerializeField] protected Color m_RestrictIconColor;
    [SerializeField] protected UILabel m_LeaderSkillName;
	[SerializeField]	protected UILabel m_LeaderSkillDescription;
	[SerializeField]	protected UILabel m_FriendSkillName;
	[SerializeField]	protected UILabel m_FriendSkillDescription;
	[SerializeField]	protected UILabel m_FriendSkillCaution;

	[SerializeField]	protected GameObject	m_ObjIconNoHelper;

	/// <summary>
	/// Pool of created hand icons, kept in hand order and trimmed to the deck size at the end of
	/// SetupHandUnitsUI.
	/// </summary>
	protected List<UI_UnitListItem> m_HandUnitListItems = new List<UI_UnitListItem>();
	protected UI_UnitListItem m_FriendUnitListItems = null;

	public virtual void Open( IDeckListItemInfo _info )
	{
		DeckListItemInfo item = _info as DeckListItemInfo;

		// Both branches can run: if an out-game manager is valid and the in-game next-area panel
		// is active and enabled, the detail opens through each.
		Action<UI_UnitListItem> onOpenUnitDetail = delegate( UI_UnitListItem listItem ) {
			if(Singleton<OutGameManager>.IsValid())
			{
				Singleton<OutGameManager>.I.Menu.OpenUnitDetail(listItem.m_Unit);
			}
			if (Singleton<InGameManager>.IsValid() && Singleton<InGameManager>.I.InGameUI.areaGoNext.isActiveAndEnabled)
			{
				Singleton<InGameManager>.I.InGameUI.areaGoNext.OpenUnitDetail(listItem.m_Unit);
			}
		};

		SetupHandUnitsUI( item.deck, item.isHideWeaponIcon, item.isHideRarityStars, item.isHideCharaDetail, onOpenUnitDetail );
		SetupHelperUI( item.helperInfo, onOpenUnitDetail );

		// Without a hand leader, SetupHandUnitLeaderSkillUI is skipped, so the leader labels keep
		// whatever the previous Open wrote.
		UnitModel.Param leaderUnit = item.deck.HandLeaderUnit;
		if (leaderUnit != null) {
			SetupHandUnitLeaderSkillUI (leaderUnit);
		}
		SetupHelperLeaderSkillUI( item.helperInfo , item.isNothingFlag );
	}


	protected virtual void SetupHandUnitsUI( DeckModel.Param deck, bool isHideWeaponIcon, bool isHideRarityStars, bool isHideCharaDetail,  Action<UI_UnitListItem> onOpenUnitDetail )
	{
		//リストアイテムが足りなかったら generate
		for( int index = 0; index < deck.HandUnits.Count; index++ )
		{
			UnitModel.Param unit = deck.HandUnits[index];

			UI_UnitListItem target = null;
			// Example: with two pooled icons and four hand units, indices 0 and 1 reuse icons,
			// while 2 and 3 are instantiated under their slot parents and appended, which keeps
			// the pool index equal to the hand index.
			if( index >= m_HandUnitListItems.Count )
			{
				if( index < m_HandUnitListItemParents.Count )
				{
					// genarate & add list
					GameObject currentObject = GameObject.Instantiate( Resources.Load("UI/Prefabs/UI_UnitListItem") ) as GameObject;
					currentObject.transform.parent = m_HandUnitListItemParents[index].transform;
					// Resetting local scale and position after reparenting puts the icon at the
					// slot's origin, at the slot's scale.
					currentObject.transform.localScale = Vector3.one;
					currentObject.transform.localPosition = Vector3.zero;

					target = currentObject.GetComponent<UI_UnitListItem>();
					m_HandUnitListItems.Add( target );
				}

			}
			else
			{
				target = m_HandUnitListItems[index];
			}

			// setting at list all search range
			if( target != null )
			{
				target.Open( unit
					, UI_UnitListItem.ParamShowType.None
					, false
					, false
					, false
					, isHideWeaponIcon
					, isHideRarityStars
					, isHideCharaDetail
					, deck.HandUnits );

				target.m_OnClick = onOpenUnitDetail;
			}

			QuestModel.Param quest = Singleton<GlobalDataManager>.I.m_CurrentQuest;
			bool isRestricted = false;
			// A unit counts as restricted only when the current quest has a restriction, its
			// MainType is above NONE, and IsUnitRestricted accepts this unit within this deck.
			if (quest.restrict != null)
			{
				if (quest.restrict.MainType > QuestModel.RestrictType.NONE)
				{
					if (quest.restrict.IsUnitRestricted(unit, deck))
					{
						isRestricted = true;
					}
				}
			}

			// The mark is recolored and toggled on every call, so a unit that stops being
			// restricted loses its mark; the icon itself gets SetColorEnable with the opposite
			// flag.
			m_HandUnitSpriteRestrictIcons[index].color = m_RestrictIconColor;
			m_HandUnitSpriteRestrictIcons[index].gameObject.SetActive( isRestricted );
			target.SetColorEnable(!isRestricted);
		}

		//リストアイテムが多かったら destroy
		if( m_HandUnitListItems.Count > deck.HandUnits.Count )
		{
			// Example: with five pooled icons and three hand units, indices 3 and 4 are destroyed
			// and their marks hidden, then RemoveRange(3, 2) drops them from the pool.
			int start = deck.HandUnits.Count;
			int end = m_HandUnitListItems.Count;
			for( int i = start ; i < end ; i++ )
			{
				GameObject.Destroy( m_HandUnitListItems[i].gameObject );
                m_HandUnitSpriteRestrictIcons[i].color = m_RestrictIconColor;
                m_HandUnitSpriteRestrictIcons[i].gameObject.SetActive( false );
			}
			// remove at list
			m_HandUnitListItems.RemoveRange(start, end - start);
		}

	}

	void SetupHelperUI( HelperInfo helperInfo, Action<UI_UnitListItem> onOpenUnitDetail )
	{
		// 友人キャラ
		if (helperInfo != null)
		{
			if (m_ObjIconNoHelper != null) {
				m_ObjIconNoHelper.SetActive (false);
			}

			// Instantiate
			if (m_FriendUnitListItems == null) {
				// genarate & add list
				GameObject currentObject = GameObject.Instantiate (Resources.Load ("UI/Prefabs/UI_UnitListItem")) as GameObject;
				currentObject.transform.parent = m_FriendUnitListItemParents.transform;
				currentObject.transform.localScale = Vector3.one;
				currentObject.transform.localPosition = Vector3.zero;

				m_FriendUnitListItems = currentObject.GetComponent<UI_UnitListItem> ();
			} else {
				m_FriendUnitListItems.gameObject.SetActive (true);
			}

			// OpenAsHelper receives helperInfo.isHelper as its second argument.
			m_FriendUnitListItems.OpenAsHelper( helperInfo, helperInfo.isHelper, true );
			m_FriendUnitListItems.m_OnClick = onOpenUnitDetail;
		}
		else
		{
			// Without a helper, the existing icon is hidden rather than destroyed, so a later
			// helper reuses it.
			if (m_ObjIconNoHelper != null) {
				m_ObjIconNoHelper.SetActive (true);
			}

			if (m_FriendUnitListItems != null) {
				m_FriendUnitListItems.gameObject.SetActive (false);
			}
		}
	}

	protected void SetupHandUnitLeaderSkillUI( UnitModel.Param leader )
	{
		m_LeaderSkillName.text = leader.Card.LeaderSkillName;
		m_LeaderSkillDescription.text = leader.Card.LeaderSkillDescription;
	}
	private void SetupHelperLeaderSkillUI( HelperInfo helperInfo , bool isNothingFlag)
	{
		// The helper skill is shown only when a helper exists and is either followed or has
		// ForceLeaderSkill set; otherwise the name label gives way to the caution label.
		if (helperInfo == null || (!helperInfo.following && !helperInfo.ForceLeaderSkill))
		{
			m_FriendSkillName.gameObject.SetActive (false);
			m_FriendSkillCaution.gameObject.SetActive (true);

			Message.Common_msg msg = isNothingFlag ? Message.Common_msg.PARTY_HELPER_NOTHING : Message.Common_msg.UI_DECK_HELPER_NOTHING;
			m_FriendSkillCaution.text = Singleton<MessageManager>.I.GetMessage (msg);
			
			m_FriendUnitSpriteRestrictIcon.color = m_RestrictIconColor;
			m_FriendUnitSpriteRestrictIcon.gameObject.SetActive (isNothingFlag);
		}
		else
		{
			// A helper whose isHelper is false shows a fixed message as the skill name and the
			// user's comment as the description, instead of a leader skill.
			if (!helperInfo.isHelper)
			{
				m_FriendSkillName.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.AREA_DECK_HELPER_NON_PLAYABLE);
				m_FriendSkillDescription.text = helperInfo.userInfo.comment;
			}
			else
			{
				m_FriendSkillName.text = helperInfo.Unit.Card.LeaderSkillName;
				m_FriendSkillDescription.text = helperInfo.Unit.Card.LeaderSkillDescription;
			}

			m_FriendSkillName.gameObject.SetActive(true);
			m_FriendSkillCaution.gameObject.SetActive(false);
			m_FriendUnitSpriteRestrictIcon.gameObject.SetActive(false);
		}
	}

}
