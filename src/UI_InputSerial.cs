/*
 * Fetches the list of serial codes from the server, builds one list item per serial under a shared
 * parent, and sends a code entered on an item back to the server. Open stores a completion
 * callback and starts a coroutine that requests the list and checks at the end of each frame until
 * the response arrives. Close destroys the items, hides the panel and fires the callback once.
 * Each request raises the common UI's frontal collider while in flight and lowers it in its
 * response handler. Listed user-side errors get an OK dialog; other errors offer a retry or send
 * the game to the fatal scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Message;
using System.Collections;


public class UI_InputSerial : MonoBehaviour
{
	/// <summary>
	/// Vertical gap in local units added after each item's own height when stacking list items.
	/// </summary>
	private const int ItemOffset = 30;

	[SerializeField] private GameObject m_ListObject;
	[SerializeField] private UILabel m_LabelNotFound;

	/// <summary>
	/// Set by Open and cleared after Close invokes it, so a second Close does not call it again.
	/// </summary>
	private System.Action completeCallback = null;

	/// <summary>
	/// Items currently shown; DestroySerialList destroys their game objects and empties this list.
	/// </summary>
	private List<UI_SerialCodeListItem> listItems = new List<UI_SerialCodeListItem>();

	/////////////////////////////////////////////////
	// public
	/////////////////////////////////////////////////
	public void Open(System.Action onComplete)
	{
		m_LabelNotFound.text = "이용 가능한 시리얼 코드가 없습니다.";
		gameObject.SetActive(true);
		// The label stays hidden until the coroutine knows whether any item was created.
		m_LabelNotFound.gameObject.SetActive(false);
		this.completeCallback = onComplete;
		// StartCoroutine needs an active game object, which is why the panel is activated first.
		StartCoroutine(SetupSerialList());
	}

	public void Close()
	{
		DestroySerialList();
		gameObject.SetActive(false);
		if (completeCallback != null)
		{
			completeCallback();
			completeCallback = null;
		}
	}

	/////////////////////////////////////////////////
	// private
	/////////////////////////////////////////////////

	private IEnumerator SetupSerialList()
	{
		// Removes items left from an earlier Open before new ones are added.
		DestroySerialList();

		SerialListModel.Param serialList = null;
		// The callback runs later, on a network response, so serialList stays null until then. On
		// a failed request the Yes path calls RequestSerialList again with this same callback, so
		// the loop below keeps waiting across retries.
		RequestSerialList((SerialListModel.Param ret) =>
		{
			serialList = ret;
		});

		while (serialList == null)
		{
			yield return new WaitForEndOfFrame();
		}


		UI_SerialCodeListItem item = null;
		Vector3 pos = Vector3.zero;
		// Items stack downward from y = 0. For example, with an item Height of 100, items land at
		// y = 0, -130 and -260.
		foreach (var serial in serialList.serials)
		{
			item = CreateListItem(pos);
			// Every item built here is typed Serial, and OnSendSerial receives whatever code the
			// user submits on it.
			item.Setup(serial.id, serial.name, serial.endDate.date, UI_SerialCodeListItem.SerialType.Serial, OnSendSerial);
			pos.y -= item.Height + ItemOffset;
			listItems.Add(item);
		}

		// The not-found label shows only when no item was created.
		m_LabelNotFound.gameObject.SetActive(listItems.Count <= 0);
		yield break;
	}

	/// <summary>
	/// Reads an invite code stored under "invite" and deletes the key, so a stored code is handed
	/// over at most once. It returns without applying the code when it equals the player's own
	/// invite code and inputInviteFlag is false.
	/// </summary>
	private void SetInviteCodeByKakao(UI_SerialCodeListItem item)
	{
		string inviteCodeByKakao = PlayerPrefs.GetString("invite");
		if (string.IsNullOrEmpty(inviteCodeByKakao))
			return;
		PlayerPrefs.DeleteKey("invite");
		if (inviteCodeByKakao.Equals(Singleton<GlobalDataManager>.I.m_Player.info.inviteCode) && !Singleton<GlobalDataManager>.I.m_Player.info.inputInviteFlag)
			return;
		item.SetInviteCode(inviteCodeByKakao);
	}


	private UI_SerialCodeListItem CreateListItem(Vector3 pos)
	{
		// Loads the prefab from Resources on every call. After parenting, local position, scale
		// and rotation are reset so the item sits relative to the list object.
		GameObject go = Instantiate(Resources.Load("UI/Prefabs/UI_SerialCodeListItem")) as GameObject;
		go.transform.parent = m_ListObject.transform;
		go.transform.localPosition = pos;
		go.transform.localScale = Vector3.one;
		go.transform.localRotation = Quaternion.identity;

		return go.GetComponent<UI_SerialCodeListItem>();
	}

	private void DestroySerialList()
	{
		foreach (UI_SerialCodeListItem item in listItems)
		{
			Destroy(item.gameObject);
		}
		listItems.Clear();
	}

	private void OnButton(GameObject buttonObj)
	{
		// Dispatches by the clicked object's name; only "ButtonClose" is handled.
		switch (buttonObj.name)
		{
			case "ButtonClose":
				Close();
				break;
		}
	}

	/// <summary>
	/// The item's type chooses the endpoint: Invite goes to the invite-code request, anything else
	/// to the serial request with its id.
	/// </summary>
	private void OnSendSerial(int id, string serial, UI_SerialCodeListItem.SerialType type)
	{
		if (type == UI_SerialCodeListItem.SerialType.Invite)
			RequestInviteCode(serial);
		else
			RequestSerialCode(id, serial);

	}

	/// <summary>
	/// On a network error, Yes re-sends the request with the same onComplete and No moves to the
	/// fatal scene. onComplete receives ret.result only on success.
	/// </summary>
	private void RequestSerialList(System.Action<SerialListModel.Param> onComplete)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<SerialListModel>(SerialListModel.URL, (SerialListModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, (Dialog.Result sel) =>
				{
					if (sel == Dialog.Result.Yes)
					{
						RequestSerialList(onComplete);
					}
					else
					{
						SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
					}
				});
				return;
			}
			if (onComplete != null) onComplete(ret.result);
		});
	}

	/// <summary>
	/// On success the server's message is shown, and the panel closes when that dialog is
	/// dismissed.
	/// </summary>
	private void RequestSerialCode(int id, string serial)
	{
		SerialInputModel.Request request = new SerialInputModel.Request();
		request.id = id;
		request.code = serial;

		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<SerialInputModel.Request, SerialInputModel>(SerialInputModel.Request.URL, request, (SerialInputModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			switch (ret.Error)
			{
				case App.Network.Error.None:
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.result.message, sel =>
					{
						Close();
					}, false);
					break;

				// These errors show an OK dialog and leave the panel open, so the user can enter
				// another code.
				case App.Network.Error.ERR_USER_CODE_ALREADY_USED_CODE:
				case App.Network.Error.ERR_USER_CODE_IS_TOO_SHORT:
				case App.Network.Error.ERR_USER_CODE_IS_TOO_LONG:
				case App.Network.Error.ERR_USER_CODE_HAS_CANNOT_USE_CHARACTER:
				case App.Network.Error.ERR_USER_CODE_NOT_FOUND:
				case App.Network.Error.ERR_USER_LOGINBONUS:
				case App.Network.Error.ERR_USER_ALREADY_EXIST_INVITE_CODE:
				case App.Network.Error.ERR_SERIAL_EMPTY_ID:
				case App.Network.Error.ERR_SERIAL_EMPTY_CODE:
				case App.Network.Error.ERR_SERIAL_NOT_INPUT_PERIOD:
				case App.Network.Error.ERR_SERIAL_INPUT_LOCK:
				case App.Network.Error.ERR_SERIAL_CODE_IS_INVALID:
				case App.Network.Error.ERR_SERIAL_CODE_IS_ALREADY_USED:
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
					break;

				// Any other error offers to resend the same id and code; declining moves to the
				// fatal scene.
				default:
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, (Dialog.Result sel) =>
					{
						if (sel == Dialog.Result.Yes)
						{
							RequestSerialCode(id, serial);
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

	/// <summary>
	/// Follows the same pattern as RequestSerialCode, but on success it replaces the player's info
	/// with the returned result and shows a local completion message.
	/// </summary>
	private void RequestInviteCode(string serial)
	{
		UserInfoModel.RequestInputInviteCode request = new UserInfoModel.RequestInputInviteCode();
		request.inviteCode = serial;

		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;

		Singleton<NetworkManager>.I.Request<UserInfoModel.RequestInputInviteCode, UserInfoModel>(UserInfoModel.RequestInputInviteCode.URL, request, (UserInfoModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			switch (ret.Error)
			{
				case App.Network.Error.None:
					Singleton<GlobalDataManager>.I.m_Player.info = ret.result;
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SYS_SERIAL_COMPLETE),
															sel =>
					{
						Close();
					}, false);
					break;

				case App.Network.Error.ERR_USER_CODE_ALREADY_USED_CODE:
				case App.Network.Error.ERR_USER_CODE_IS_TOO_SHORT:
				case App.Network.Error.ERR_USER_CODE_IS_TOO_LONG:
				case App.Network.Error.ERR_USER_CODE_HAS_CANNOT_USE_CHARACTER:
				case App.Network.Error.ERR_USER_CODE_NOT_FOUND:
				case App.Network.Error.ERR_USER_LOGINBONUS:
				case App.Network.Error.ERR_USER_ALREADY_EXIST_INVITE_CODE:
				case App.Network.Error.ERR_SERIAL_EMPTY_ID:
				case App.Network.Error.ERR_SERIAL_EMPTY_CODE:
				case App.Network.Error.ERR_SERIAL_NOT_INPUT_PERIOD:
				case App.Network.Error.ERR_SERIAL_INPUT_LOCK:
				case App.Network.Error.ERR_SERIAL_CODE_IS_INVALID:
				case App.Network.Error.ERR_SERIAL_CODE_IS_ALREADY_USED:
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
					break;

				default:
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, (Dialog.Result sel) =>
					{
						if (sel == Dialog.Result.Yes)
						{
							RequestInviteCode(serial);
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
}
