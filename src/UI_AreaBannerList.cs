/*
 * Shows one banner per event location in a grid. GenerateBunnerDataList turns an event list into
 * banner data, and Setup rebuilds the banners from it, loading each image asynchronously. A tap
 * passes the banner's Data to the onSelect callback. Init clears everything and hides the link
 * button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A column of event banners (one per event location). Tapping a banner reports its data; the
/// link button row shows only when the event asks for it.
/// </summary>
public class UI_AreaBannerList : MonoBehaviour
{
	public class Data
	{
		public int locationId;
		public string imagePath;
	}

	[SerializeField]
	private UIGrid m_Grid;
	[SerializeField]
	private GameObject m_LinkButton;
	[SerializeField]
	private float m_BannerHeight = 120f;

	private readonly List<GameObject> m_Banners = new List<GameObject>();
	private Data[] m_Data = new Data[0];
	private Action<Data> m_OnSelect;

	public int Count
	{
		get { return m_Data.Length; }
	}

	/// <summary>
	/// Data follow the order of currentEvent.events, and each image path is "banner_" plus the
	/// location id.
	/// </summary>
	public static Data[] GenerateBunnerDataList(QuestEventListModel.Param currentEvent)
	{
		List<Data> list = new List<Data>();
		foreach (LocationEventModel.Param ev in currentEvent.events)
		{
			Data data = new Data();
			data.locationId = ev.locationId;
			data.imagePath = AreaModel.GetEventImageAssetPath("banner_" + ev.locationId);
			list.Add(data);
		}
		return list.ToArray();
	}

	/// <summary>
	/// Removes the banners of an earlier setup.
	/// </summary>
	public void Init()
	{
		foreach (GameObject banner in m_Banners)
		{
			Destroy(banner);
		}
		m_Banners.Clear();
		m_Data = new Data[0];
		m_LinkButton.SetActive(false);
	}

	public void Setup(Data[] data, Action<Data> onSelect, bool isSetLinkButton)
	{
		// Init runs first, so banners from an earlier Setup are destroyed. The data array is kept
		// as passed, not copied.
		Init();
		m_Data = data;
		m_OnSelect = onSelect;
		for (int i = 0; i < data.Length; i++)
		{
			GameObject banner = new GameObject("Banner" + i);
			banner.transform.parent = m_Grid.transform;
			banner.transform.localScale = Vector3.one;
			banner.transform.localPosition = Vector3.down * m_BannerHeight * i;
			UITexture texture = banner.AddComponent<UITexture>();
			// The load ends later. If Init destroys the banner first, the texture compares equal
			// to null and the image is not applied.
			Singleton<ResourceManager>.I.LoadAsyncRequest(data[i].imagePath, this, delegate(AssetModel ret)
			{
				if (texture != null && ret.asset != null)
				{
					texture.mainTexture = ret.asset as Texture;
				}
			});
			banner.AddComponent<BoxCollider>();
			UIButtonMessage message = banner.AddComponent<UIButtonMessage>();
			message.target = gameObject;
			message.functionName = "OnClickBanner";
			m_Banners.Add(banner);
		}
		m_Grid.Reposition();
		m_LinkButton.SetActive(isSetLinkButton);
	}

	private void OnClickBanner(GameObject banner)
	{
		// Banners and data are built in the same order, so an index fits both. An object that is
		// not a banner gives -1 and is ignored.
		int index = m_Banners.IndexOf(banner);
		if (index >= 0)
		{
			Util.SafeInvoke(m_OnSelect, m_Data[index]);
		}
	}

	public void SetEnable(bool enable)
	{
		gameObject.SetActive(enable);
	}
}
