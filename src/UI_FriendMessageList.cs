/*
 * Lists the messages with one friend, keeping the loaded messages in m_Messages and their rows in
 * m_Items. CreateItemList clears both and loads the given page. AddListItems appends a page below
 * the existing rows. The more button asks the owner for the next page through
 * m_RequestNextPageItems, and that page can then be appended with AddListItems.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The messages exchanged with one friend, a page at a time.
/// </summary>
public class UI_FriendMessageList : MonoBehaviour
{
	private const float ITEM_OFFSET_Y = 120f;

	[SerializeField]
	private Transform m_ItemRoot;
	[SerializeField]
	private GameObject m_OriginItem;
	[SerializeField]
	private UILabel m_LabelPage;
	[SerializeField]
	private UILabel m_LabelNotFound;

	public FriendInfo m_FriendInfo;
	public int m_Page;
	public int m_PageNumMax;
	public Action<UI_FriendMessageList, int> m_RequestNextPageItems;

	private List<MessageInfo> m_Messages = new List<MessageInfo>();
	private List<GameObject> m_Items = new List<GameObject>();

	public List<MessageInfo> Messages { get { return m_Messages; } }

	public void CreateItemList(MessageModel model, FriendInfo friendInfo, int page)
	{
		m_FriendInfo = friendInfo;
		foreach (var item in m_Items)
		{
			Destroy(item);
		}
		m_Items.Clear();
		m_Messages.Clear();
		AddListItems(model, page);
	}

	public void AddListItems(MessageModel model, int page)
	{
		m_Page = page;
		// Every page updates the maximum from the reply.
		m_PageNumMax = model.result.pageNumMax;
		foreach (var message in model.result.messageInfoList)
		{
			m_Messages.Add(message);
			CreateItem(message);
		}
		if (m_LabelPage != null)
		{
			// Pages are zero-based but shown from 1, and the maximum shows as at least 1, so page
			// 0 of 0 reads 1/1.
			m_LabelPage.text = string.Format("{0}/{1}", m_Page + 1, Mathf.Max(1, m_PageNumMax));
		}
		if (m_LabelNotFound != null)
		{
			m_LabelNotFound.gameObject.SetActive(m_Messages.Count == 0);
		}
	}

	/// <summary>
	/// A row shows who wrote the message, when, and the text; the player's own messages use the
	/// right-hand layout.
	/// </summary>
	private void CreateItem(MessageInfo message)
	{
		// Without a template, a bare GameObject is used, which has no label to fill.
		GameObject messageItem = m_OriginItem != null ? Instantiate(m_OriginItem) as GameObject : new GameObject("MessageItem");
		messageItem.SetActive(true);
		messageItem.name = "MessageItem" + m_Items.Count;
		messageItem.transform.parent = m_ItemRoot != null ? m_ItemRoot : transform;
		messageItem.transform.localScale = Vector3.one;
		bool isMine = message.userId == Singleton<GlobalDataManager>.I.m_Player.info.id;
		// Each row sits 120 units below the one before, counting all rows already added across
		// pages. The player's own messages sit 100 units right and others 100 left.
		messageItem.transform.localPosition = new Vector3(isMine ? 100f : -100f, -ITEM_OFFSET_Y * m_Items.Count, 0f);
		var label = messageItem.GetComponentInChildren<UILabel>();
		if (label != null)
		{
			label.text = string.Format("{0} Lv{1} {2}\n{3}", message.name, message.level, message.createdAt, message.message);
		}
		m_Items.Add(messageItem);
	}

	void OnButtonMore(GameObject buttonObj)
	{
		// Stops at the last page. With 3 pages, page 2 requests nothing.
		if (m_Page + 1 < m_PageNumMax && m_RequestNextPageItems != null)
		{
			m_RequestNextPageItems(this, m_Page + 1);
		}
	}
}
