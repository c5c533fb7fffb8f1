/*
 * Send trims the input, refuses an empty message with a warning dialog, cuts an over-long message
 * down to MESSAGE_MAX characters and posts it. The frontal collider blocks input until the reply
 * arrives. Only a successful reply clears the text and closes the form.
 */
using UnityEngine;

/// <summary>
/// Feedback form of the menu: the player writes a message and sends it to the server.
/// </summary>
public class UI_Opinion : MonoBehaviour
{
	private const int MESSAGE_MAX = 400;

	[SerializeField]
	private UIInput m_Input;

	public void Open()
	{
		m_Input.value = string.Empty;
		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}

	void OnButton(GameObject buttonObj)
	{
		// Any button other than Send closes the form.
		switch (buttonObj.name)
		{
		case "Button Send":
			Send();
			break;
		default:
			Close();
			break;
		}
	}

	private void Send()
	{
		string opinionText = m_Input.value.Trim();
		if (opinionText.Length == 0)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.FRIEND_WARN_INPUT_MESSAGE), null);
			return;
		}
		if (opinionText.Length > MESSAGE_MAX)
		{
			// Over-long text is cut rather than rejected: a 450-character message sends its first
			// 400 characters.
			opinionText = opinionText.Substring(0, MESSAGE_MAX);
		}
		var request = new OpinionPostModel.Request();
		request.msg = opinionText;
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<OpinionPostModel.Request, OpinionPostModel>(OpinionPostModel.Request.URL, request, (OpinionPostModel ret) =>
		{
			// Cleared before the error check so input is unblocked on both paths. On an error the
			// form stays open and keeps the text for another try.
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
				return;
			}
			m_Input.value = string.Empty;
			Close();
		});
	}
}
