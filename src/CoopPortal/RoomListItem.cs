/*
 * Fills one row of the public room list. Setup stores the invite code and callback, and starts
 * async loads for the banner and the optional campaign stamp. It then fills the labels, tags and
 * the host and guest unit icons from a PublicRoomModel. OnClick reports the invite code. OnDestroy
 * removes the stamp, clears the banner texture and unloads what was requested for this object.
 */
using System;
using UnityEngine;

namespace CoopPortal
{
	public class RoomListItem : MonoBehaviour
	{
		public delegate void OnSelect(string inviteCode);

		/// <summary>
		/// RoomList loads this prefab path to create each row.
		/// </summary>
		public const string AssetPath   = "UI/Prefabs/Coop/RoomListItem";
		private const string FaceIconPath = "UI/Prefabs/UI_UnitListItem";
		
		[SerializeField] private UITexture m_Banner;
		[SerializeField] private UILabel m_Difficulty;
		[SerializeField] private RoomQuestInfo.Tag[] m_TagList = new RoomQuestInfo.Tag[0];
		[SerializeField] private UILabel m_QuestName;
		[SerializeField] private Transform m_HostUnitRoot;
		[SerializeField] private UILabel m_HostName;
		[SerializeField] private UILabel m_HostRank;
		[SerializeField] private UILabel m_Class;
		[SerializeField] private UILabel m_Comment;
		/// <summary>
		/// Guest roots and empty markers are indexed in step with the room's guest list.
		/// </summary>
		[SerializeField] private Transform[] m_GuestUnitRootList = new Transform[0];
		[SerializeField] private GameObject[] m_EmptyList = new GameObject[0];
		
		private string m_InviteCode;
		private OnSelect m_OnSelect;
		/// <summary>
		/// Created by the stamp load callback, and destroyed in OnDestroy.
		/// </summary>
		private GameObject m_CampaignStamp;
		
		public void Setup(PublicRoomModel room, OnSelect onSelect)
		{
			m_InviteCode = room.InviteCode;
			m_OnSelect = onSelect;

			this.LoadLocationBanner(room.BannerImgPath);
			this.LoadCampaignStamp(room.CampaignStampPath);

			// Example: a difficulty of 3 shows "★3".
			m_Difficulty.text = "★" + room.Difficulty.ToString();
			m_QuestName.text = room.QuestName;

			this.SetupTag(room.RoomTagList);
			
			m_HostName.text = room.GetHostName();
			m_HostRank.text = "Rank " + room.GetHostRank();
			m_Class.text = room.GetHostBPName();
			m_Comment.text = room.GetHostComment();
			this.GenerateIcon(room.GetHostUnit(), m_HostUnitRoot);

			// For a room that is not 4-player, the last two empty markers are hidden; with 4
			// markers, these are indices 3 and 2.
			if (!room.IsCoop4 && m_EmptyList.Length > 2)
			{
				m_EmptyList[m_EmptyList.Length - 1].SetActive(false);
				m_EmptyList[m_EmptyList.Length - 2].SetActive(false);
			}
			
			UnitModel.Param[] guestList = room.GetMemberUnitList();
			// Guest i fills root i and hides marker i, so both arrays need at least as many
			// entries as there are guests.
			for (int i = 0; i < guestList.Length; ++i)
			{
				UnitModel.Param guestData = guestList[i];
				this.GenerateIcon(guestData, m_GuestUnitRootList[i]);
				m_EmptyList[i].SetActive(false);
			}
		}
        
        private void LoadLocationBanner(string path)
        {
			Singleton<ResourceManager>.I.LoadAsyncRequest(path, this, delegate(AssetModel asset)
			{
				// Unity's overloaded equality treats a destroyed object as null, so a load that
				// finishes after this row is destroyed does nothing. A failed load leaves the
				// banner unchanged.
				if (this == null)
				{
					return;
				}

				if (asset.Error != App.Network.Error.Success)
				{
					return;
				}

				m_Banner.mainTexture = asset.asset as Texture;
			});
        }
		
		private void LoadCampaignStamp(string path)
		{
			// A null or empty path means the room has no stamp, and nothing is loaded.
			if (string.IsNullOrEmpty(path))
			{
				return;
			}
			
			Singleton<ResourceManager>.I.LoadAsyncRequest(path, this, delegate(AssetModel asset)
			{
				if (this == null)
				{
					return;
				}

				if (asset.Error != App.Network.Error.Success)
				{
					return;
				}

				m_CampaignStamp = (GameObject)Instantiate(asset.asset);
				// Passing false keeps the prefab's local transform under the row.
				m_CampaignStamp.transform.SetParent(this.transform, false);
			});
		}
		
		private void SetupTag(RoomTag[] tags)
		{
			// Every slot is cleared first so tags from an earlier Setup don't remain; the room's
			// tags then fill slots from 0 upward, so there can be no more tags than slots.
			for (int i = 0; i < m_TagList.Length; ++i)
			{
				m_TagList[i].Clear();
			}

			for (int i = 0; i < tags.Length; ++i)
			{
				m_TagList[i].Set(tags[i]);
			}
		}

		private UI_UnitListItem GenerateIcon(UnitModel.Param unit, Transform parent)
		{
			UnityEngine.Object resouce = Resources.Load(FaceIconPath);
			GameObject iconObject = Instantiate(resouce) as GameObject;
			iconObject.transform.SetParent(parent, false);

			UI_UnitListItem item = iconObject.GetComponent<UI_UnitListItem>();
			item.Open(
				unit,
				UI_UnitListItem.ParamShowType.None,
				false,
				false,
				false,
				false,
				false,
				false,
				null,
				QuestModel.Param.TrialNpcIconType.NORMAL, 
				false);

			return item;
		}
		
		public void OnClick()
		{
			if (m_OnSelect != null) m_OnSelect(m_InviteCode);
		}

		private void OnDestroy()
		{
			if (m_CampaignStamp != null)
			{
				Destroy(m_CampaignStamp);
				m_CampaignStamp = null;
			}

			if(m_Banner != null)
			{
				m_Banner.mainTexture = null;
			}

			// Unload is skipped when the ResourceManager singleton is no longer valid.
			if (Singleton<ResourceManager>.IsValid())
			{
				Singleton<ResourceManager>.I.Unload(this);
			}
		}
	}
}
