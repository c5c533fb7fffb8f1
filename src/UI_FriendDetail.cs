/*
 * Shows one player's profile and turns each button press into a callback that carries this view.
 * The owner performs the action, updates the FriendInfo and calls UpdateView to redraw. Open keeps
 * the FriendInfo, shows the object, draws the lent unit, and then fills the labels and buttons.
 * The unit icon is created on the first open and reused on every later one.
 */
using System;
using UnityEngine;

/// <summary>
/// Profile of one player: name, comment and lent unit, with the follow, unfollow, remove-follower
/// and favourite buttons. The friend screen performs the requests and then calls UpdateView.
/// </summary>
public class UI_FriendDetail : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private UILabel m_LabelComment;
	[SerializeField]
	private UILabel m_LabelUserId;
	[SerializeField]
	private Transform m_IconRoot;
	[SerializeField]
	private GameObject m_ButtonFollow;
	[SerializeField]
	private GameObject m_ButtonUnFollow;
	[SerializeField]
	private GameObject m_ButtonDeleteFollow;
	[SerializeField]
	private GameObject m_ButtonFavorite;
	[SerializeField]
	private GameObject m_ButtonUnFavorite;

	public Action<UI_FriendDetail> m_OnButtonClose;
	public Action<UI_FriendDetail> m_OnButtonFollow;
	public Action<UI_FriendDetail> m_OnButtonUnFollow;
	public Action<UI_FriendDetail> m_OnButtonDeleteFollow;
	public Action<UI_FriendDetail> m_OnButtonFavorite;
	public Action<UI_FriendDetail> m_OnButtonUnFavorite;

	private FriendInfo m_FriendInfo;
	private UI_UnitListItem m_Icon;

	public FriendInfo FriendInfo { get { return m_FriendInfo; } }

	public void Open(FriendInfo friendInfo)
	{
		m_FriendInfo = friendInfo;
		gameObject.SetActive(true);
		// Without a lent unit the icon step is skipped entirely.
		if (friendInfo.Unit != null)
		{
			if (m_Icon == null)
			{
				var iconObject = Instantiate(Resources.Load("UI/Prefabs/UI_UnitListItem")) as GameObject;
				iconObject.transform.parent = m_IconRoot != null ? m_IconRoot : transform;
				iconObject.transform.localPosition = Vector3.zero;
				iconObject.transform.localScale = Vector3.one;
				m_Icon = iconObject.GetComponent<UI_UnitListItem>();
				// Tapping the icon always opens the unit detail through the out-game menu.
				m_Icon.m_OnClick = icon => Singleton<OutGameManager>.I.Menu.OpenUnitDetail(icon.m_Unit);
			}
			m_Icon.Open(friendInfo.Unit, UI_UnitListItem.ParamShowType.ALL, false, false, false, false, false);
		}
		UpdateView();
	}

	public void UpdateView()
	{
		m_LabelName.text = m_FriendInfo.userInfo.name;
		m_LabelComment.text = m_FriendInfo.userInfo.comment;
		// The user id label is optional; the other labels must be assigned.
		if (m_LabelUserId != null)
		{
			m_LabelUserId.text = m_FriendInfo.userInfo.id.ToString();
		}
		// Follow and unfollow are exclusive on following. Remove-follower shows whenever the
		// player follows us.
		m_ButtonFollow.SetActive(!m_FriendInfo.following);
		m_ButtonUnFollow.SetActive(m_FriendInfo.following);
		m_ButtonDeleteFollow.SetActive(m_FriendInfo.follower);
		// Favouriting needs both an existing follow and the favourite feature to be open. When
		// both hold, exactly one of the two favourite buttons shows, depending on IsFavorite.
		bool canFavorite = m_FriendInfo.following && Singleton<GlobalDataManager>.I.IsFavoriteFriendOpen;
		m_ButtonFavorite.SetActive(canFavorite && !m_FriendInfo.IsFavorite);
		m_ButtonUnFavorite.SetActive(canFavorite && m_FriendInfo.IsFavorite);
	}

	public void Close(Action onComplete)
	{
		gameObject.SetActive(false);
		if (onComplete != null)
		{
			// Runs right after hiding, in the same call.
			onComplete();
		}
	}

	void OnButton(GameObject buttonObj)
	{
		Action<UI_FriendDetail> action = null;
		switch (buttonObj.name)
		{
		case "Button Follow": action = m_OnButtonFollow; break;
		case "Button UnFollow": action = m_OnButtonUnFollow; break;
		case "Button DeleteFollow": action = m_OnButtonDeleteFollow; break;
		case "Button Favorite": action = m_OnButtonFavorite; break;
		case "Button UnFavorite": action = m_OnButtonUnFavorite; break;
		// Any other button name, such as the close button, goes to m_OnButtonClose.
		default: action = m_OnButtonClose; break;
		}
		if (action != null)
		{
			action(this);
		}
	}
}
