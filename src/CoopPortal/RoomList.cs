/*
 * Shows a scrolling list of public rooms. Open first destroys the previous items, and shows a
 * no-room message when the array is empty. Otherwise it resets the scroll view, creates one
 * RoomListItem prefab per room, repositions the grid and slides the items in. When an item is
 * clicked, its invite code is passed on to the callback given to Open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CoopPortal
{
	public class RoomList : MonoBehaviour
	{
		public delegate void OnSelectRoom(string inviteCode);
		
		[SerializeField] private GameObject m_EmptyRoot;
		[SerializeField] private UILabel m_EmptyLabel;
		[SerializeField] private UIGrid m_Grid;
		[SerializeField] private GameObject m_ListRoot;
		[SerializeField] private UIPanel m_ScrollPanel;
        
		/// <summary>
		/// Holds the item objects this list created; ClearItemList destroys them.
		/// </summary>
		private readonly List<GameObject> m_ItemList = new List<GameObject>();
		private OnSelectRoom m_OnSelectRoom;
		
		public void Open(PublicRoomModel[] roomList, OnSelectRoom onSelect)
		{
			this.ClearItemList();

			// On an empty array the callback is not stored, so the one from an earlier Open
			// remains.
			if (roomList.Length <= 0)
			{
				this.SetEmpty();
				return;
			}
			m_EmptyRoot.SetActive(false);
			m_OnSelectRoom = onSelect;
			
			this.ResetScrollView();
			
			this.CreateItemList(roomList);
			
			this.PlayOpenAnimation();
		}
		
		private void SetEmpty()
		{
			m_EmptyRoot.SetActive(true);
			m_EmptyLabel.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.COOPPORTAL_NO_ROOM);
		}
		
		private void ResetScrollView()
		{
			Util.ClearPanelScroll(m_ScrollPanel, Vector3.zero);
			UIScrollView scrollView = m_ScrollPanel.GetComponent<UIScrollView>();
			scrollView.RestrictWithinBounds(true);
			scrollView.ResetPosition();
			m_ScrollPanel.transform.localPosition = Vector3.zero;
		}
    
		private void CreateItemList(PublicRoomModel[] roomList)
		{
			for (int i = 0; i < roomList.Length; ++i)
			{
				GameObject itemObj = this.GenerateRoomItem(roomList[i]);
				m_ItemList.Add(itemObj);
			}
			m_Grid.Reposition();
		}
		
		public void ClearItemList()
		{
			for (int i = 0; i < m_ItemList.Count; ++i)
			{
				// DestroyImmediate removes the old items at once rather than at the end of the
				// frame, before new items join the grid.
				DestroyImmediate(m_ItemList[i]);
			}
			m_ItemList.Clear();
		}
		
		private GameObject GenerateRoomItem(PublicRoomModel room)
		{
			UnityEngine.Object resouce = Resources.Load(RoomListItem.AssetPath);
			GameObject itemObject = (GameObject)Instantiate(resouce);
			itemObject.transform.SetParent(m_ListRoot.transform, false);
        
			RoomListItem item = itemObject.GetComponent<RoomListItem>();
			// The item reports clicks to SelectRoom, which forwards them to the callback stored by
			// Open.
			item.Setup(room, this.SelectRoom);
        
			return itemObject;
		}
		
		private void SelectRoom(string inviteCode)
		{
			if (m_OnSelectRoom != null) m_OnSelectRoom(inviteCode);
		}

		private void PlayOpenAnimation()
		{
			// Every item is moved 900 units along x before the list is handed to ListAnimtion with
			// that same distance; animeDelay works out to 0.1 × 1.5 = 0.15.
			const float ItemAnimeDistance = 900f;
			float delay = 0.1f;
			float animeDelay = 0.1f * 1.5f;

			Vector3 diff = new Vector3(ItemAnimeDistance, 0f, 0f);

			for (int i = 0; i < m_ItemList.Count; ++i)
			{
				m_ItemList[i].transform.localPosition += diff;
			}

			UI_Util.ListAnimtion(m_ItemList, ItemAnimeDistance, 0.2f, delay, animeDelay, null);
		}
	}
}
