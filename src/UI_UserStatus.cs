/*
 * Shows one player's profile and lets them edit the comment shown on it. Open fills the labels and
 * keeps the user record and close callback. A press on "Button Comment" trims the input and sends
 * it to the server, and any other button closes the panel. The label and the kept record change
 * only after the server accepts the new comment.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's profile: leader card, name, id, level and comment. The comment can be edited and
/// is saved on the server.
/// </summary>
public class UI_UserStatus : MonoBehaviour
{
	/// <summary>
	/// Longest comment accepted, counted after trimming. A 41-character comment gets the warning
	/// dialog and is never sent.
	/// </summary>
	private const int COMMENT_MAX = 40;

	[SerializeField]
	private UITexture m_TextureLeader;
	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private UILabel m_LabelUserId;
	[SerializeField]
	private UILabel m_LabelLevel;
	[SerializeField]
	private UILabel m_LabelComment;
	[SerializeField]
	private UIInput m_InputComment;

	/// <summary>
	/// Kept so that an accepted comment can be written back into the record passed to Open.
	/// </summary>
	private UserInfoModel.Param m_UserInfo;
	/// <summary>
	/// Cleared by Close before it is invoked, so it runs at most once per Open.
	/// </summary>
	private Action m_OnClose;

	public void Open(CardModel.Param leader, UserInfoModel.Param userInfo, UserStatusModel.Param userStatus, Action onClose)
	{
		m_UserInfo = userInfo;
		m_OnClose = onClose;
		m_LabelName.text = userInfo.name;
		m_LabelUserId.text = userInfo.id.ToString();
		m_LabelLevel.text = userStatus.level.ToString();
		m_LabelComment.text = userInfo.comment;
		// The input starts from the saved comment, so pressing the button without typing resends
		// the same text.
		m_InputComment.value = userInfo.comment;
		// A null leader leaves whatever texture the panel already shows.
		if (leader != null)
		{
			m_TextureLeader.mainTexture = Singleton<ResourceManager>.I.Load(CardModel.Param.GetImagePath(CardModel.Param.ImageKind.Bust, leader.cId)) as Texture2D;
		}
	}

	void OnButton(GameObject buttonObj)
	{
		// Buttons are told apart only by their GameObject name.
		switch (buttonObj.name)
		{
		case "Button Comment":
			// Trimming happens before the length check, so "  hi  " is sent as "hi".
			RequestUpdateComment(m_InputComment.value.Trim());
			break;
		default:
			Close();
			break;
		}
	}

	private void RequestUpdateComment(string comment)
	{
		if (comment.Length > COMMENT_MAX)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.FRIEND_WARN_TOO_LONG_MESSAGE), null);
			return;
		}
		var param = new UserUpadateCommentSendParam();
		param.comment = comment;
		// Blocks touches while the request is pending and is released first in the reply, on both
		// error and success.
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<UserUpadateCommentSendParam, UserUpadateCommentModel>(UserUpadateCommentModel.URL, param, (UserUpadateCommentModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
				return;
			}
			m_UserInfo.comment = comment;
			m_LabelComment.text = comment;
		});
	}

	public void Close()
	{
		Action onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose();
		}
	}
}
