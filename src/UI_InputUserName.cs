/*
 * Runs the name entry window: it enlarges and rearranges the window, adds a privacy-policy toggle
 * from a prefab, and prefills the name field with a random name from the message table. Two flags,
 * terms and privacy, are flipped by toggle clicks and together choose the OK button's sprites. OK
 * trims the name and checks its length, then terms, then privacy. It then sends the escaped name
 * to the server. On success the player's data is replaced from the response and Close fires
 * m_OnClose once.
 */
using Message;
using UnityEngine;
using System;

public class UI_InputUserName : MonoBehaviour
{
	[SerializeField] private UIInput m_InputName;
	[SerializeField] private UISprite m_CheckOffSprite;
	[SerializeField] private UISprite m_CheckOnSprite;
	[SerializeField] private UIButton m_Button;
	[SerializeField] private UISprite m_ButtonBaseSprite;
	[SerializeField] private UISprite m_ButtonLabelSprite;

	/// <summary>
	/// Invoked once by Close and then cleared.
	/// </summary>
	public System.Action m_OnClose = null;

	private bool m_isTerms = false;

	/// <summary>
	/// Assigned in CreatePrivacyPolicyToggle at runtime rather than serialized, because the toggle
	/// is instantiated from a prefab.
	/// </summary>
	private UISprite m_PrivacyCheckOffSprite;
	private UISprite m_PrivacyCheckOnSprite;
	private bool m_isPrivacy = false;

	public void ResizeWindow()
	{
		// Fixes the background at 800 by 700 and moves the input, the OK button and the terms
		// toggle to set local positions.
		UIWidget BG = this.transform.FindChild("Sprite BG").GetComponent<UIWidget>();
		BG.height = 700;
		BG.width = 800;

		Vector3 pos;

		pos = m_InputName.transform.localPosition;
		m_InputName.gameObject.transform.localPosition = new Vector3(pos.x, 210, pos.z);

		pos = m_Button.transform.localPosition;
		m_Button.transform.localPosition = new Vector3(pos.x, -260, pos.z);

		GameObject toggle = this.transform.FindChild("Sprite BG/Toggle Agreement").gameObject;
		pos = toggle.transform.localPosition;
		toggle.transform.localPosition = new Vector3(-260, 20, pos.z);

	}

	private void CreatePrivacyPolicyToggle()
	{
		GameObject privacyToggleObj = Instantiate(Resources.Load("UI/Prefabs/UI_KR/Toggle PrivacyPolicy")) as GameObject;
		// The toggle is parented under "Sprite BG" and placed below the terms toggle at x = -260.
		privacyToggleObj.transform.parent = this.transform.FindChild("Sprite BG").gameObject.transform;
		privacyToggleObj.transform.localScale = Vector3.one;
		privacyToggleObj.transform.localPosition = new Vector3(-260, -130, 0);

		UIButtonMessage msg = privacyToggleObj.GetComponent<UIButtonMessage>();
		// Both the toggle and its label send their clicks to this object's OnButton. Instantiate
		// names the toggle "Toggle PrivacyPolicy(Clone)", which is the name OnButton matches,
		// while the child label keeps "Label PrivacyPolicy".
		msg.target = gameObject;

		msg = privacyToggleObj.transform.FindChild("Label PrivacyPolicy").GetComponent<UIButtonMessage>();
		msg.target = gameObject;

		m_PrivacyCheckOffSprite = privacyToggleObj.transform.FindChild("CheckmarkOff").GetComponent<UISprite>();
		m_PrivacyCheckOnSprite = privacyToggleObj.transform.FindChild("CheckmarkOn").GetComponent<UISprite>();
	}

	private void UpdatePrivacy()
	{
		m_PrivacyCheckOffSprite.gameObject.SetActive(!m_isPrivacy);
		m_PrivacyCheckOnSprite.gameObject.SetActive(m_isPrivacy);

		// The button only looks enabled when both flags are true; the button itself stays
		// clickable, and CheckInputName enforces the flags.
		m_ButtonBaseSprite.spriteName = (!m_isTerms || !m_isPrivacy) ? "btn_common2_disable" : "btn_common_yes";
		m_ButtonLabelSprite.spriteName = (!m_isTerms || !m_isPrivacy) ? "txt_ok_disable" : "txt_ok";
	}

	/////////////////////////////////////////////////
	// private
	/////////////////////////////////////////////////
	private void Awake()
	{
		ResizeWindow();


		// This must run before UpdatePrivacy, which reads the privacy sprites it assigns.
		CreatePrivacyPolicyToggle();
		UpdatePrivacy();

		// Picks a random message id from the integer range between SYS_NAME1 and SYS_NAME40 and
		// uses that message as the default name.
		Common_msg names = (Common_msg)UnityEngine.Random.Range((int)Common_msg.SYS_NAME1, (int)Common_msg.SYS_NAME40);
		m_InputName.value = Singleton<MessageManager>.I.GetMessage(names);
		UpdateTerms();
	}

	public void Close()
	{
		if (m_OnClose != null)
		{
			m_OnClose.Invoke();
			m_OnClose = null;
		}
	}

	/// <summary>
	/// Tests run in order, and the first failure shows its warning and stops; onSuccess runs only
	/// when all pass. For example, an 11-character name gets the length warning even if terms are
	/// unchecked, and an empty name gets it too.
	/// </summary>
	private void CheckInputName(string input, Action onSuccess)
	{
		if (input.Length <= 0 || input.Length > 10)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SYS_NAME_WARNING_OVER), null, false);
		}
		else if (!m_isTerms)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SYS_NAME_WARNING_TERMS), null, false);
		}
		else if (!m_isPrivacy)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.KOREA_WARNIN_PRIVACY), null, false);
		}
		else
		{
			onSuccess();
		}
	}

	private void RequestUserUpdateName(UserUpdateNameSendParam sendParam, System.Action onComplete)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;

		// sendParam is kept by the retry path so the same name is re-sent.
		Singleton<NetworkManager>.I.Request<UserUpdateNameSendParam, UserUpdateNameModel>(UserUpdateNameModel.URL, sendParam, (UserUpdateNameModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			switch (ret.Error)
			{
				case App.Network.Error.None:
					// Replaces the player's info, stock, decks and tutorial present with the
					// response before anything else reads them.
					Singleton<GlobalDataManager>.I.m_Player.info = ret.result.userInfo;
					Singleton<GlobalDataManager>.I.m_Player.SetStockCards(ret.result.cards);
					Singleton<GlobalDataManager>.I.m_Player.stockWeapons = ret.result.weapons;
					Singleton<GlobalDataManager>.I.m_Player.stockAccessories = ret.result.accessories;
					Singleton<GlobalDataManager>.I.m_Player.stockItems = ret.result.items;
					Singleton<GlobalDataManager>.I.m_Player.SetAdvancedJobItem(ret.result.advancedJobItemInfo);
					Singleton<GlobalDataManager>.I.m_Player.SetDecks(ret.result.decks);
					Singleton<GlobalDataManager>.I.m_Player.RefreshDecks();
					Singleton<GlobalDataManager>.I.m_Player.tutorialPresent = ret.result.tutorialPresent;
					if (Singleton<OutGameManager>.IsValid())
					{
						Singleton<OutGameManager>.I.Menu.RefreshTopMenu();
					}
					// A UnityException from the promotion call is swallowed, so the remaining
					// steps and onComplete still run.
					try
					{
						Native.checkAndGivePromotionItems();
					}
					catch (UnityException)
					{
					}
					NetworkNative.createRegistrationId();

					// The id is sent only when the returned info reports IsModiedName.
					if (Singleton<GlobalDataManager>.I.m_Player.info.IsModiedName)
					{
						Native.SendIdfaOrAdidWithUid(Singleton<GlobalDataManager>.I.m_Player.info.id.ToString(),false);
					}
		
					onComplete();
					break;

				// These errors show an OK dialog and keep the window open for a different name.
				case App.Network.Error.ERR_WCAT_INVALID_WORD:
				case App.Network.Error.ERR_USER_CHANGE_NAME:
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
					break;

				default:
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, (Dialog.Result sel) =>
					{
						if (sel == Dialog.Result.Yes)
						{
							RequestUserUpdateName(sendParam, onComplete);
						}
						else
						{
							SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
						}
					});
					break;
			}
		});
	}

	private void UpdateTerms()
	{
		m_CheckOffSprite.gameObject.SetActive(!m_isTerms);
		m_CheckOnSprite.gameObject.SetActive(m_isTerms);

		m_ButtonBaseSprite.spriteName = (!m_isTerms || !m_isPrivacy) ? "btn_common2_disable" : "btn_common2";
		m_ButtonLabelSprite.spriteName = (!m_isTerms || !m_isPrivacy) ? "txt_ok_disable" : "txt_ok";
	}

	private void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
			case "Button OK":
				{
					// The length check counts the trimmed text before removeSpecialChars and
					// escape run, so the sent string can differ from the checked one.
					string input = m_InputName.value.Trim();
					CheckInputName(input, () =>
					{
						UserUpdateNameSendParam sendParam = new UserUpdateNameSendParam();

						sendParam.name = JsonEscape.escape(JsonEscape.removeSpecialChars(input));
						RequestUserUpdateName(sendParam, () =>
						{
							Close();
						});
					});
				}
				break;

			case "Toggle Agreement":
				// Flips the flag and refreshes the checkmark and button sprites; UpdatePrivacy
				// does the same for the privacy flag.
				m_isTerms = !m_isTerms;
				UpdateTerms();
				break;

			case "Label Agreement":
				Singleton<NotificationManager>.I.Open(GlobalDataManager.NotificationUrl_Agreement_Play);
				break;

			case "Toggle PrivacyPolicy(Clone)":
				m_isPrivacy = !m_isPrivacy;
				UpdatePrivacy();
				break;

			case "Label PrivacyPolicy":
				Singleton<NotificationManager>.I.Open(GlobalDataManager.NotificationUrl_Agreement_Privacy);
				break;
		}
	}
}
