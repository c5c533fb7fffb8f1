using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A page-loaded list of players (follows, followers, search results or message threads). Rows
/// report follow, unfollow, message and detail taps; follow changes go through the friend screen
/// and the list tells its owner through the m_*Success callbacks.
/// </summary>
public class UI_FriendList : MonoBehaviour
{
	public enum DispType
	{
		FOLLOW,
		FOLLOWER,
		SEARCH_BY_LEVEL,
		SEARCH_BY_NAME,
		MESSAGE,
	}

	private const float ITEM_OFFSET_Y = 150f;
	private const string ITEM_PREFAB_PATH = "UI/Prefabs/UI_FriendListItem";

	[SerializeField]
	private Transform m_ItemRoot;
	[SerializeField]
	private UILabel m_LabelNotFound;
	[SerializeField]
	private GameObject m_ButtonMore;

	public List<UI_FriendListItem> m_ItemList = new List<UI_FriendListItem>();
	public DispType m_DispType;

	public Action<FriendInfo, int, bool> m_OpenMessageDetailPage;
	public Action<FriendInfo> m_OpenFriendDetailDialog;
	public Action<UI_FriendList, int> m_RequestNextPageItems;
	public Action m_FollowSuccess;
	public Action m_UnfollowSuccess;
	public Action m_DeleteFollowSuccess;

	private int m_Page;
	private int m_MaxPage;

	public int Page { get { return m_Page; } }

	public void CreateFriendList(FriendModel model, DispType dispType)
	{
		foreach (var item in m_ItemList)
		{
			Destroy(item.gameObject);
		}
		m_ItemList.Clear();
		m_DispType = dispType;
		AddListItems(model, model.result.page);
	}

	/// <summary>
	/// Appends the rows of a newly loaded page.
	/// </summary>
	public void AddListItems(FriendModel model, int page)
	{
		m_Page = page;
		m_MaxPage = model.result.maxPage;
		foreach (var friend in model.result.friends)
		{
			CreateItem(friend);
		}
		if (m_LabelNotFound != null)
		{
			m_LabelNotFound.gameObject.SetActive(m_ItemList.Count == 0);
		}
		if (m_ButtonMore != null)
		{
			m_ButtonMore.SetActive(HasNextPage);
		}
	}

	public bool HasNextPage { get { return m_Page + 1 < m_MaxPage; } }

	private UI_FriendListItem.DispType ItemDispType
	{
		get
		{
			switch (m_DispType)
			{
			case DispType.FOLLOW: return UI_FriendListItem.DispType.FOLLOW;
			case DispType.FOLLOWER: return UI_FriendListItem.DispType.FOLLOWER;
			case DispType.MESSAGE: return UI_FriendListItem.DispType.MESSAGE;
			default: return UI_FriendListItem.DispType.SEARCH;
			}
		}
	}

	private void CreateItem(FriendInfo friend)
	{
		var itemObject = Instantiate(Resources.Load(ITEM_PREFAB_PATH)) as GameObject;
		itemObject.name = "UI_FriendListItem" + m_ItemList.Count;
		itemObject.transform.parent = m_ItemRoot != null ? m_ItemRoot : transform;
		itemObject.transform.localScale = Vector3.one;
		itemObject.transform.localPosition = Vector3.down * ITEM_OFFSET_Y * m_ItemList.Count;

		var item = itemObject.GetComponent<UI_FriendListItem>();
		item.Setup(friend, ItemDispType);
		item.m_OnButton = OnSelectItem;
		item.m_OnButtonBG = OnSelectItem;
		item.m_OnButtonDetail = i => Util.SafeInvoke(m_OpenFriendDetailDialog, i.m_FriendInfo);
		item.m_OnButtonMessage = i => OpenMessage(i.m_FriendInfo);
		item.m_OnButtonFollow = OnFollow;
		item.m_OnButtonUnfollow = OnUnfollow;
		m_ItemList.Add(item);
	}

	/// <summary>
	/// A tap on a message row opens the thread; on other rows it opens the player's detail.
	/// </summary>
	private void OnSelectItem(UI_FriendListItem item)
	{
		if (m_DispType == DispType.MESSAGE)
		{
			OpenMessage(item.m_FriendInfo);
		}
		else
		{
			Util.SafeInvoke(m_OpenFriendDetailDialog, item.m_FriendInfo);
		}
	}

	private void OpenMessage(FriendInfo friend)
	{
		if (m_OpenMessageDetailPage != null)
		{
			m_OpenMessageDetailPage(friend, 0, true);
		}
	}

	private void OnFollow(UI_FriendListItem item)
	{
		var friend = GetComponentInParent<UI_Friend>();
		if (friend == null)
		{
			return;
		}
		friend.ExecFollow(item.m_FriendInfo, info =>
		{
			item.UpdateView();
			Util.SafeInvoke(m_FollowSuccess);
		});
	}

	/// <summary>
	/// On the follower page "unfollow" removes the follower; elsewhere it stops following.
	/// </summary>
	private void OnUnfollow(UI_FriendListItem item)
	{
		var friend = GetComponentInParent<UI_Friend>();
		if (friend == null)
		{
			return;
		}
		if (m_DispType == DispType.FOLLOWER)
		{
			friend.ExecDeleteFollow(item.m_FriendInfo, info =>
			{
				item.UpdateView();
				Util.SafeInvoke(m_DeleteFollowSuccess);
			});
		}
		else
		{
			friend.ExecUnfollow(item.m_FriendInfo, info =>
			{
				item.UpdateView();
				Util.SafeInvoke(m_UnfollowSuccess);
			});
		}
	}

	public void UpdateAllItems()
	{
		foreach (var item in m_ItemList)
		{
			item.UpdateView();
		}
	}

	public void UpdateItem(FriendInfo friendInfo)
	{
		foreach (var item in m_ItemList)
		{
			if (item.m_FriendInfo == friendInfo)
			{
				item.UpdateView();
			}
		}
	}

	/// <summary>
	/// Switches every row between its player and unit pages.
	/// </summary>
	public void ChangeInfoType()
	{
		foreach (var item in m_ItemList)
		{
			item.ChangePage();
		}
	}

	/// <summary>
	/// "More" loads the next page through the owner.
	/// </summary>
	void OnButtonMore(GameObject buttonObj)
	{
		if (HasNextPage && m_RequestNextPageItems != null)
		{
			m_RequestNextPageItems(this, m_Page + 1);
		}
	}
}
