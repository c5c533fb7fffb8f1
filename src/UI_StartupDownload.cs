/*
 * Open chains the startup steps: sign-in first, then Register's server call, then either the area
 * scene directly or the name input followed by the area. A failed sign-in and a declined retry
 * both end in the fatal scene. On success the reply's user data is written into the global player
 * before any scene change, so later screens read it from there.
 */
using System;
using UnityEngine;

/// <summary>
/// The screen after the title: registers the signed-in account with the server and takes in the
/// player's data, asks a new player for a name, then opens the area.
/// </summary>
public class UI_StartupDownload : UIController
{
	private const string pathInputUserName = "UI/Prefabs/UI_InputUserName";

	public override void Open(Action<bool> onComplete)
	{
		base.Open(onComplete);
		// The callback supplies the parameters that Register sends; without a successful sign-in
		// there is nothing to register.
		GameCenterHelper.RequestLocalSigninToGameCenter((bool success, RegistAuthGameCenterModelSendParam sendParam) =>
		{
			if (!success)
			{
				SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
				return;
			}
			Register(sendParam);
		});
	}

	private void Register(RegistAuthGameCenterModelSendParam sendParam)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<RegistAuthGameCenterModelSendParam, RegistAuthGameCenterModel>(RegistAuthGameCenterModel.URL, sendParam, (RegistAuthGameCenterModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				// Yes retries with the same parameters, repeating until a request succeeds or the
				// player picks No; No goes to the fatal scene.
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, (Dialog.Result sel) =>
				{
					if (sel == Dialog.Result.Yes)
					{
						Register(sendParam);
					}
					else
					{
						SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
					}
				});
				return;
			}

			PlayerModel.Param player = Singleton<GlobalDataManager>.I.m_Player;
			player.info = ret.result.userInfo;
			player.status = ret.result.userStatus;
			player.SetStockCards(ret.result.cards);
			player.stockWeapons = ret.result.weapons;
			player.stockAccessories = ret.result.accessories;
			player.stockItems = ret.result.items;
			player.stockFragments = ret.result.fragments;
			player.SetAdvancedJobItem(ret.result.advancedJobItemInfo);
			player.SetDecks(ret.result.decks);
			// Called after SetStockCards and SetDecks, so it works on this reply's cards and
			// decks.
			player.RefreshDecks();
			player.tutorialPresent = ret.result.tutorialPresent;
			Singleton<GlobalDataManager>.I.m_AlreadyRegistered = true;

			// A player whose name has already been modified skips the name input and goes straight
			// to the area.
			if (player.info.IsModiedName)
			{
				Singleton<OutGameManager>.I.ChangeScene(OutGameManager.Scene.Area);
				return;
			}
			// A new player names themselves first.
			GameObject go = Instantiate(Resources.Load(pathInputUserName)) as GameObject;
			go.transform.parent = Singleton<UIManager>.I.SystemGUIParent.transform;
			go.transform.localScale = Vector3.one;
			UI_InputUserName input = go.GetComponent<UI_InputUserName>();
			// The area opens only after the name input closes, and the input object is destroyed
			// before the scene change.
			input.m_OnClose = () =>
			{
				Destroy(go);
				Singleton<OutGameManager>.I.ChangeScene(OutGameManager.Scene.Area);
			};
		});
	}
}
