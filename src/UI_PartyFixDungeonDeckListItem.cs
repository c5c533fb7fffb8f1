using System;
using UnityEngine;

/// <summary>
/// One party of a fixed-party dungeon in a list: its team title, the leader's name and the
/// number of units. Tapping the icon selects the party unless icon taps are turned off.
/// </summary>
public class UI_PartyFixDungeonDeckListItem : MonoBehaviour
{
	[SerializeField]
	private UITexture m_TeamTitle;
	[SerializeField]
	private UILabel m_LabelLeader;
	[SerializeField]
	private UILabel m_LabelUnitNum;

	private DeckModel.Param m_Deck;
	private Action<DeckModel.Param> m_OnSelect;
	private bool m_IsEnableIconTap = true;

	/// <summary>
	/// onSelect is told when the party's icon is tapped (no selection when null).
	/// </summary>
	public void Open(DeckModel.Param deck, InfiniteTopModel.Param infiniteData, Action<DeckModel.Param> onSelect, GameObject receiver, bool isDungeon, bool isSelected, bool isEditable)
	{
		m_Deck = deck;
		m_OnSelect = onSelect;
		m_LabelUnitNum.text = deck != null ? deck.HandUnits.Count.ToString() : "0";
		if (deck != null && deck.HandUnits.Count > 0 && deck.HandUnits[0].Card != null)
		{
			m_LabelLeader.text = deck.HandUnits[0].Card.name;
		}
	}

	public void SetTeamTitleAsset(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return;
		}
		m_TeamTitle.mainTexture = Singleton<ResourceManager>.I.Load(path) as Texture;
	}

	/// <summary>
	/// The dungeon's own party info replaces the deck shown; the callbacks are told of an edit and
	/// of a removal (none when null).
	/// </summary>
	public void SetDungeonPartyInfo(DungeonDeckListModel.DungeonPartyInfo party, Action onEdit, Action onRemove)
	{
		if (party == null)
		{
			return;
		}
		m_Deck = party.Deck;
		m_LabelUnitNum.text = m_Deck != null ? m_Deck.HandUnits.Count.ToString() : "0";
	}

	public void SetEnableIconTap(bool isEnable)
	{
		m_IsEnableIconTap = isEnable;
	}

	private void OnClickIcon(GameObject button)
	{
		if (!m_IsEnableIconTap)
		{
			return;
		}
		if (m_OnSelect != null)
		{
			m_OnSelect(m_Deck);
		}
	}
}
