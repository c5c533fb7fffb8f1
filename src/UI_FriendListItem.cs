/*
 * Draws one row of a friend, follower, search, message or helper list from a FriendInfo and a
 * DispType, and routes taps to the m_On* callbacks with the row itself. Setup stores both, then
 * either clears the row (nobody type or missing info) or opens the unit icon and calls UpdateView.
 * The icon is created once per row and reused. UpdateView picks marks and buttons from the
 * DispType and the follow flags. The row has a user page and a unit page that ChangePage toggles,
 * and Setup always resets it to the user page.
 */
using System;
using UnityEngine;

/// <summary>
/// One player in a friend or helper list: the lent unit's icon, the player's name and comment,
/// and the follow, favourite and unread marks. Its buttons report through the m_On* callbacks.
/// </summary>
public class UI_FriendListItem : MonoBehaviour, IFriendListItem
{
	public enum DispType
	{
		SELECT,
		SELECT_FOURSTAR,
		SELECT_NPC,
		NOBODY,
		NOBODY_NOTHING,
		FOLLOW,
		FOLLOWER,
		MESSAGE,
		SEARCH,
	}

	[SerializeField]
	private Transform m_IconRoot;
	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private UILabel m_LabelComment;
	[SerializeField]
	private UILabel m_LabelUnitName;
	[SerializeField]
	private UILabel m_LabelNoRead;
	[SerializeField]
	private GameObject m_ObjFollowing;
	[SerializeField]
	private GameObject m_ObjFollower;
	[SerializeField]
	private GameObject m_ObjFavorite;
	[SerializeField]
	private GameObject m_ObjNobody;
	[SerializeField]
	private GameObject m_PageUser;
	[SerializeField]
	private GameObject m_PageUnit;
	[SerializeField]
	private GameObject m_ButtonFollow;
	[SerializeField]
	private GameObject m_ButtonUnfollow;
	[SerializeField]
	private GameObject m_ButtonMessage;

	public FriendInfo m_FriendInfo;
	public Action<UI_FriendListItem> m_OnButton;
	public Action<UI_FriendListItem> m_OnButtonBG;
	public Action<UI_FriendListItem> m_OnButtonFollow;
	public Action<UI_FriendListItem> m_OnButtonUnfollow;
	public Action<UI_FriendListItem> m_OnButtonMessage;
	public Action<UI_FriendListItem> m_OnButtonDetail;

	private DispType m_DispType;
	private UI_UnitListItem m_Icon;
	private bool m_IsUnitPage;

	public UI_UnitListItem Icon { get { return m_Icon; } }
	public DispType CurrentDispType { get { return m_DispType; } }

	public GameObject GetGameObject()
	{
		return gameObject;
	}

	/// <summary>
	/// Row of a helper list: a helper (friend or NPC), or the "no helper" row.
	/// </summary>
	public void Setup(FriendListItemSetupInfo info)
	{
		Setup(info.friendInfo, info.dispType);
	}

	public void Setup(FriendInfo friendInfo, DispType dispType)
	{
		m_FriendInfo = friendInfo;
		m_DispType = dispType;
		// Both NOBODY types show the nobody mark. A null friendInfo with any other type only
		// clears the row.
		bool isNobody = dispType == DispType.NOBODY || dispType == DispType.NOBODY_NOTHING;
		SetActive(m_ObjNobody, isNobody);

		if (isNobody || friendInfo == null)
		{
			if (m_Icon != null)
			{
				// The icon is hidden rather than destroyed, so the row keeps it for a later Setup.
				m_Icon.gameObject.SetActive(false);
			}
			m_LabelName.text = string.Empty;
			m_LabelComment.text = string.Empty;
			SetActive(m_ButtonFollow, false);
			SetActive(m_ButtonUnfollow, false);
			SetActive(m_ButtonMessage, false);
			return;
		}

		if (friendInfo.Unit != null)
		{
			if (m_Icon == null)
			{
				var iconObject = Instantiate(Resources.Load("UI/Prefabs/UI_UnitListItem")) as GameObject;
				iconObject.transform.parent = m_IconRoot != null ? m_IconRoot : transform;
				iconObject.transform.localPosition = Vector3.zero;
				iconObject.transform.localScale = Vector3.one;
				m_Icon = iconObject.GetComponent<UI_UnitListItem>();
				// Tapping the icon shows the lent unit by default.
				m_Icon.m_OnClick = OnShowDetail;
			}
			// Opens the unit with the Level parameter type, unlike the ALL type used in the friend
			// detail.
			m_Icon.Open(friendInfo.Unit, UI_UnitListItem.ParamShowType.Level, false, false, false, false, false);
		}
		UpdateView();
		m_IsUnitPage = false;
		ShowPage();
	}

	/// <summary>
	/// Refreshes the labels and marks from m_FriendInfo (after a follow, a read, ...).
	/// </summary>
	public void UpdateView()
	{
		// Rows set up without info have nothing to draw.
		if (m_FriendInfo == null)
		{
			return;
		}
		m_LabelName.text = m_FriendInfo.userInfo.name;
		m_LabelComment.text = m_FriendInfo.userInfo.comment;
		if (m_LabelUnitName != null)
		{
			m_LabelUnitName.text = m_FriendInfo.Unit != null ? m_FriendInfo.Unit.Name : string.Empty;
		}
		SetActive(m_ObjFollowing, m_FriendInfo.following);
		SetActive(m_ObjFollower, m_FriendInfo.follower);
		SetActive(m_ObjFavorite, m_FriendInfo.IsFavorite);
		if (m_LabelNoRead != null)
		{
			// The unread count shows only in message lists and only above zero, but its text is
			// set either way.
			m_LabelNoRead.gameObject.SetActive(m_DispType == DispType.MESSAGE && m_FriendInfo.noReadNum > 0);
			m_LabelNoRead.text = m_FriendInfo.noReadNum.ToString();
		}
		// Follow and unfollow appear only in follow, follower and search lists, and following
		// picks which one.
		bool isFriendList = m_DispType == DispType.FOLLOW || m_DispType == DispType.FOLLOWER || m_DispType == DispType.SEARCH;
		SetActive(m_ButtonFollow, isFriendList && !m_FriendInfo.following);
		SetActive(m_ButtonUnfollow, isFriendList && m_FriendInfo.following);
		SetActive(m_ButtonMessage, m_DispType == DispType.MESSAGE);
	}

	public void ChangePage()
	{
		m_IsUnitPage = !m_IsUnitPage;
		ShowPage();
	}

	private void ShowPage()
	{
		SetActive(m_PageUser, !m_IsUnitPage);
		SetActive(m_PageUnit, m_IsUnitPage);
	}

	/// <summary>
	/// Opens the detail of the tapped unit icon.
	/// </summary>
	public void OnShowDetail(UI_UnitListItem icon)
	{
		if (icon == null || icon.m_Unit == null)
		{
			return;
		}
		// Uses whichever manager exists, out-game first. With neither, the tap does nothing.
		if (Singleton<OutGameManager>.IsValid())
		{
			Singleton<OutGameManager>.I.Menu.OpenUnitDetail(icon.m_Unit);
		}
		else if (Singleton<InGameManager>.IsValid())
		{
			Singleton<InGameManager>.I.InGameUI.areaGoNext.OpenUnitDetail(icon.m_Unit);
		}
	}

	private static void SetActive(GameObject obj, bool active)
	{
		// Skipping null references lets unassigned marks and pages simply stay out of the row.
		if (obj != null)
		{
			obj.SetActive(active);
		}
	}

	void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
		case "Button Follow": Fire(m_OnButtonFollow); break;
		case "Button Unfollow": Fire(m_OnButtonUnfollow); break;
		case "Button Message": Fire(m_OnButtonMessage); break;
		case "Button Detail": Fire(m_OnButtonDetail); break;
		case "BG": Fire(m_OnButtonBG); break;
		// Unrecognised button names fall back to m_OnButton.
		default: Fire(m_OnButton); break;
		}
	}

	void OnClick()
	{
		// A tap on the row itself prefers the background callback and falls back to m_OnButton.
		Fire(m_OnButtonBG != null ? m_OnButtonBG : m_OnButton);
	}

	private void Fire(Action<UI_FriendListItem> action)
	{
		if (action != null)
		{
			action(this);
		}
	}
}
