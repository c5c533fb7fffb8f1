using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Deck edit: the slots are the chosen deck's battle members (the leader first) and the stock is
/// every unit. OK sends each changed member to the server and puts the chosen units at the front
/// of the deck, in slot order; the arrows switch between the player's decks.
/// </summary>
public class UI_UnitEditList : UI_UnitSelectList
{
	private Action<bool> m_OnEditClose;

	public int DeckNo { get { return m_DeckNo; } }

	/// <summary>
	/// Opens the edit of the player's current deck; onClose gets whether the deck changed.
	/// </summary>
	public void Open(Action<bool> onClose)
	{
		m_OnEditClose = onClose;
		var player = Singleton<GlobalDataManager>.I.m_Player;
		Open(player.CurrentDeck.units, (decided, selectUnits) =>
		{
			if (!decided)
			{
				Finish(false);
				return;
			}
			RequestChangeDeck(m_DeckNo, selectUnits);
		});
	}

	/// <summary>A deck takes as many battle members as a quest does.</summary>
	protected override int SelectMax
	{
		get { return DeckModel.HAND_UNIT_MAX; }
	}

	private List<DeckModel.Param> Decks { get { return Singleton<GlobalDataManager>.I.m_Player.decks; } }

	protected override void SetDeckNo(int deckNo)
	{
		if (Decks.Count == 0)
		{
			m_DeckNo = 0;
			return;
		}
		m_DeckNo = (deckNo % Decks.Count + Decks.Count) % Decks.Count;
		List<UnitModel.Param> hand = Decks[m_DeckNo].HandUnits;
		for (int i = 0; i < m_SelectUnits.Length; i++)
		{
			m_SelectUnits[i] = i < hand.Count ? hand[i] : null;
		}
		if (m_LabelDeckName != null)
		{
			m_LabelDeckName.text = Decks[m_DeckNo].name;
		}
	}

	protected override void ChangeDeck(int deckNo)
	{
		SetDeckNo(deckNo);
		m_BaseUnits = Decks.Count > 0 ? Decks[m_DeckNo].units : m_BaseUnits;
		UpdateStockItems();
		UpdateSelectItems();
	}

	/// <summary>A deck needs its leader and must fit the cost limit.</summary>
	protected override bool IsValidSelectUnits()
	{
		return m_SelectUnits.Length > 0 && m_SelectUnits[0] != null && IsValidCost();
	}

	protected override Error IsSelectableItem(UI_UnitListItem item)
	{
		if (item.m_Unit.Card.IsInExplore)
		{
			return Error.IsInExplore;
		}
		return Error.None;
	}

	/// <summary>
	/// Sends each slot whose unit changed, then orders the deck: the chosen units first.
	/// </summary>
	private void RequestChangeDeck(int deckNo, UnitModel.Param[] selectUnits)
	{
		var deck = Decks[deckNo];
		List<UnitModel.Param> hand = deck.HandUnits;
		var changes = new List<DeckCardChangeSendParam>();
		for (int i = 0; i < selectUnits.Length; i++)
		{
			UnitModel.Param before = i < hand.Count ? hand[i] : null;
			UnitModel.Param after = selectUnits[i];
			if (after != null && after != before)
			{
				var param = new DeckCardChangeSendParam();
				param.ucId = after.ucId;
				param.cId = before != null ? before.Card.cId.ToString() : "0";
				changes.Add(param);
				// the server swaps a member that moves with the one it replaces: the next slots compare with the party as it then stands
				int from = hand.IndexOf(after);
				if (from >= 0) hand[from] = before;
				if (before != null) hand[i] = after;
			}
		}
		SendChanges(changes, 0, null, decks =>
		{
			if (decks != null)
			{
				// The server's decks are the truth when it sends them.
				Singleton<GlobalDataManager>.I.m_Player.SetDecks(decks);
				Singleton<GlobalDataManager>.I.m_Player.status.deckNo = deckNo;
				Finish(true);
				return;
			}
			var ordered = new List<UnitModel.Param>();
			foreach (var unit in selectUnits)
			{
				if (unit != null)
				{
					ordered.Add(unit);
				}
			}
			foreach (var unit in deck.units)
			{
				if (!ordered.Contains(unit))
				{
					ordered.Add(unit);
				}
			}
			deck.units = ordered;
			Singleton<GlobalDataManager>.I.m_Player.status.deckNo = deckNo;
			Finish(changes.Count > 0);
		});
	}

	private void SendChanges(List<DeckCardChangeSendParam> changes, int index, List<DeckModel.Param> decks, Action<List<DeckModel.Param>> onComplete)
	{
		if (index >= changes.Count)
		{
			onComplete(decks);
			return;
		}
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<DeckCardChangeSendParam, DeckCardChangeModel>(DeckCardChangeModel.URL, changes[index], (DeckCardChangeModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
				return;
			}
			SendChanges(changes, index + 1, ret.result.decks, onComplete);
		});
	}

	private void Finish(bool changed)
	{
		Action<bool> onClose = m_OnEditClose;
		m_OnEditClose = null;
		if (onClose != null)
		{
			onClose(changed);
		}
	}
}
