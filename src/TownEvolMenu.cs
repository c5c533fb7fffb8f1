using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The evolution menu of the evolution tree building: one cell per character card with its status
/// and next memory or evolution. Choosing a memory plays it; choosing an evolution shows it.
/// </summary>
public class TownEvolMenu : MonoBehaviour
{
	private const string ITEM_PATH = "Town/Prefabs/TownEvolMenuItem";

	[SerializeField]
	private UIGrid m_Grid;

	private readonly List<TownEvolMenuItem> m_Items = new List<TownEvolMenuItem>();
	private Action m_OnClose;

	public List<TownEvolMenuItem> Items
	{
		get { return m_Items; }
	}

	public void Open(List<CardModel.Param> cards, Action onClose)
	{
		m_OnClose = onClose;
		foreach (CardModel.Param card in cards)
		{
			GameObject itemObject = Instantiate(Resources.Load(ITEM_PATH)) as GameObject;
			itemObject.transform.SetParent(m_Grid.transform, false);
			TownEvolMenuItem item = itemObject.GetComponent<TownEvolMenuItem>();
			item.Setup(card, OnClickItem, OnClickCharacter);
			item.LoadCharacterIcon();
			m_Items.Add(item);
		}
		m_Grid.Reposition();
	}

	private void OnClickItem(TownEvolMenuItem.Mode mode, CardModel.Param card)
	{
		switch (mode)
		{
		case TownEvolMenuItem.Mode.Memory:
			Singleton<TownManager>.I.MemoryEventCardParam = card;
			Play(OutGameManager.Scene.CharaMemoryEvent);
			break;
		case TownEvolMenuItem.Mode.FriendEvol:
			OnClickCharacter(card);
			break;
		default:
			Singleton<TownManager>.I.EvolutionCardBefore = card;
			Play(OutGameManager.Scene.CharaSecondEvolu);
			break;
		}
	}

	private void OnClickCharacter(CardModel.Param card)
	{
		Singleton<TownManager>.I.EvolutionCardBefore = card;
		Play(OutGameManager.Scene.CharaEvolu);
	}

	/// <summary>The menu closes as the scene that plays the card's evolution or memory opens.</summary>
	private void Play(OutGameManager.Scene scene)
	{
		Util.SafeInvoke(m_OnClose);
		Singleton<OutGameManager>.I.ChangeScene(scene, true);
	}

	private void OnButton(GameObject buttonObj)
	{
		if (buttonObj.name == "Close")
		{
			Util.SafeInvoke(m_OnClose);
		}
	}
}
