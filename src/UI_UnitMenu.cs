/*
 * OnButton dispatches each menu button. Most targets go through OpenSubScreen, which instantiates
 * a prefab beside this menu, records it in m_SubScreen and hides the menu, and through
 * CloseSubScreen, which destroys that screen and shows the menu again. Only one sub-screen is
 * tracked at a time. The sell and class-up paths call the server and copy its reply into the
 * global player, with the frontal collider blocking input during each request. Close hands control
 * back once through the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The party menu: deck edit, sale of units, the soul board of the leader, the leader's class up,
/// the brigade's status, the weapon list and the weapon storage. Each opens its screen over this
/// menu, which waits hidden until it closes.
/// </summary>
public class UI_UnitMenu : MonoBehaviour
{
	/// <summary>The character shown on the soul board (set by the screen showing the party).</summary>
	public Player m_Chara;

	private Action m_OnClose;
	private GameObject m_SubScreen;

	public GameObject SubScreen { get { return m_SubScreen; } }

	public void Open(Action onClose)
	{
		m_OnClose = onClose;
		gameObject.SetActive(true);
	}

	void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
		case "Button DeckEdit": OpenDeckEdit(); break;
		case "Button Sell": OpenSell(); break;
		case "Button Enhance": OpenEnhance(); break;
		case "Button Weapon": OpenWeaponList(); break;
		// Storage and brigade open through the out-game menu and neither hide this menu nor use
		// m_SubScreen; the storage callback ignores its result.
		case "Button Storage": Singleton<OutGameManager>.I.Menu.OpenTownStorage(moved => { }); break;
		case "Button ClassUp": RequestClassUp(); break;
		case "Button Brigade": Singleton<OutGameManager>.I.Menu.OpenBrigadeInfo(Singleton<GlobalDataManager>.I.m_Player); break;
		default: Close(); break;
		}
	}

	private T OpenSubScreen<T>(string path) where T : MonoBehaviour
	{
		var subScreen = Instantiate(Resources.Load(path)) as GameObject;
		// Parented beside the menu rather than under it, because the menu object is deactivated
		// next and a deactivated parent would hide its children.
		subScreen.transform.parent = transform.parent;
		subScreen.transform.localPosition = Vector3.zero;
		subScreen.transform.localScale = Vector3.one;
		m_SubScreen = subScreen;
		gameObject.SetActive(false);
		return subScreen.GetComponent<T>();
	}

	private void CloseSubScreen()
	{
		if (m_SubScreen != null)
		{
			Destroy(m_SubScreen);
			m_SubScreen = null;
		}
		// The menu is shown again even when no sub-screen was open.
		gameObject.SetActive(true);
	}

	public UI_UnitEditList OpenDeckEdit()
	{
		var deckEditList = OpenSubScreen<UI_UnitEditList>("UI/Prefabs/UI_UnitEditList");
		deckEditList.Open(changed => CloseSubScreen());
		return deckEditList;
	}

	public UI_UnitSellList OpenSell()
	{
		var sellList = OpenSubScreen<UI_UnitSellList>("UI/Prefabs/UI_UnitSellList");
		// Only units of the current deck are offered for sale.
		sellList.Open(Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.units, (decided, units) =>
		{
			// Cancelling closes the list; a decision keeps it open until a sale succeeds.
			if (!decided)
			{
				CloseSubScreen();
				return;
			}
			ConfirmSell(units);
		});
		return sellList;
	}

	/// <summary>
	/// Locked units and the current party's members are not sold; the rest are, after a yes.
	/// </summary>
	private void ConfirmSell(UnitModel.Param[] units)
	{
		var hand = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits;
		var sell = new List<UnitModel.Param>();
		foreach (var unit in units)
		{
			// Empty slots are skipped.
			if (unit == null)
			{
				continue;
			}
			// A single favorite unit or party-hand unit stops the whole sale with a warning, and
			// nothing is sold.
			if (unit.Card.favorite || hand.Contains(unit))
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.WEAPON_SELL_WARN_FAVARITE), null);
				return;
			}
			sell.Add(unit);
		}
		var names = new List<string>();
		sell.ForEach(u => names.Add(u.Name));
		// The confirm dialog lists the unit names separated by commas; No leaves the list open and
		// sends nothing.
		Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, string.Join(", ", names.ToArray()), (Dialog.Result sel) =>
		{
			if (sel == Dialog.Result.Yes)
			{
				RequestSell(sell);
			}
		});
	}

	private void RequestSell(List<UnitModel.Param> units)
	{
		var param = new CardSellSendParam();
		units.ForEach(u => param.ucIds.Add(u.ucId));
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<CardSellSendParam, CardSellModel>(CardSellModel.URL, param, (CardSellModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
				return;
			}
			var player = Singleton<GlobalDataManager>.I.m_Player;
			// Any part the reply leaves out is updated locally: sold cards are removed by ucId
			// from stock and from every deck, and then the decks are refreshed.
			if (ret.result.userStatus != null)
			{
				player.status = ret.result.userStatus;
			}
			if (ret.result.cards != null)
			{
				player.stockCards = ret.result.cards;
			}
			else
			{
				player.stockCards.RemoveAll(c => param.ucIds.Contains(c.ucId));
			}
			if (ret.result.decks != null)
			{
				player.SetDecks(ret.result.decks);
			}
			else
			{
				foreach (var deck in player.decks)
				{
					deck.units.RemoveAll(u => param.ucIds.Contains(u.ucId));
				}
				player.RefreshDecks();
			}
			// The sell list closes only after a successful sale; an error leaves it open.
			CloseSubScreen();
		});
	}

	public UI_UnitEnhanceTree OpenEnhance()
	{
		var leader = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandLeaderUnit;
		// Without a leader the board does not open and null is returned.
		if (leader == null)
		{
			return null;
		}
		if (m_Chara == null)
		{
			// The board shows the unit beside it; without a body from the screen showing the party,
			// the menu makes one of its own.
			m_Chara = Singleton<CharacterManager>.I.PopGachaPreviewPlayer(leader.Card);
			// The new character starts hidden and stays in m_Chara, so later opens reuse it.
			m_Chara.gameObject.SetActive(false);
		}
		var tree = OpenSubScreen<UI_UnitEnhanceTree>("UI/Prefabs/SoulBoard/UI_UnitEnhanceTree");
		tree.Open(leader, m_Chara, CloseSubScreen);
		return tree;
	}

	/// <summary>
	/// Classes the leader up to its next advanced job; the class up logo plays once the server has
	/// taken the shards.
	/// </summary>
	public void RequestClassUp()
	{
		var leader = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandLeaderUnit;
		if (leader == null)
		{
			return;
		}
		var param = new AdvancedJobModel.SendParam();
		param.ucId = leader.ucId;
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<AdvancedJobModel.SendParam, AdvancedJobModel>(AdvancedJobModel.URL, param, (AdvancedJobModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
				return;
			}
			var player = Singleton<GlobalDataManager>.I.m_Player;
			// The class-upped card replaces the stock card with the same ucId; if no card matches,
			// the stock is left unchanged.
			int index = player.stockCards.FindIndex(c => c.ucId == ret.result.card.ucId);
			if (index >= 0)
			{
				player.stockCards[index] = ret.result.card;
			}
			player.RefreshDecks();
			if (ret.result.userStatus != null)
			{
				// The returned status replaces the local one, but the local deck number is kept,
				// so the selected deck does not change.
				int deckNo = player.status.deckNo;
				player.status = ret.result.userStatus;
				player.status.deckNo = deckNo;
			}
			player.SetAdvancedJobItem(ret.result.advancedJobItemInfo);
			var classUpObject = Instantiate(Resources.Load("UI/Prefabs/UI_ClassUp")) as GameObject;
			classUpObject.transform.parent = transform.parent;
			classUpObject.transform.localPosition = Vector3.zero;
			classUpObject.transform.localScale = Vector3.one;
			var classUp = classUpObject.GetComponent<UI_ClassUp>();
			// The logo object is destroyed once its m_OnComplete is called.
			classUp.m_OnComplete = () => Destroy(classUpObject);
			classUp.Open();
		});
	}

	public UI_WeaponEditList OpenWeaponList()
	{
		var weaponList = OpenSubScreen<UI_WeaponEditList>("UI/Prefabs/UI_WeaponEditList");
		var leader = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandLeaderUnit;
		// Opens in enhance mode for the current leader and closes back to this menu when done.
		weaponList.Open(UI_WeaponEditList.MODE.ENHANCE, leader, done => CloseSubScreen());
		return weaponList;
	}

	public void Close()
	{
		// Cleared before the call, so the callback runs only once.
		Action onClose = m_OnClose;
		m_OnClose = null;
		Util.SafeInvoke(onClose);
	}
}
