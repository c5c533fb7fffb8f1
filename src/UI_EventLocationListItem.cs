using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A row of the event location list: the event's banner, its quest status and new/clear marks.
/// The banner loads in the background and can be paused while another screen loads.
/// </summary>
public class UI_EventLocationListItem : MonoBehaviour
{
	private const string PREFAB_PATH = "UI/Prefabs/UI_EventLocationListItem";

	[SerializeField]
	private UITexture m_Banner;
	[SerializeField]
	private GameObject m_NewIcon;
	[SerializeField]
	private GameObject m_ClearIcon;
	[SerializeField]
	private GameObject m_CompleteIcon;

	private Action<UI_EventLocationListItem> m_OnSelect;
	private Coroutine m_Loading;
	private bool m_Loaded;

	public LocationEventModel.Param EventLocation { get; private set; }
	public QuestModel.Param.Status Status { get; private set; }

	/// <summary>
	/// Position in the order the server listed the events (the recommended order).
	/// </summary>
	public int RecommendOrder { get; set; }

	/// <summary>
	/// Position in the last-played record; unplayed events get the count of shown rows.
	/// </summary>
	public int LastPlayed { get; set; }

	public bool IsNeedLoadResourceBegin
	{
		get { return !m_Loaded && m_Loading == null; }
	}

	public static GameObject CreatePrefab(Transform parent)
	{
		GameObject listItem = UnityEngine.Object.Instantiate(Resources.Load(PREFAB_PATH)) as GameObject;
		listItem.transform.parent = parent;
		listItem.transform.localScale = Vector3.one;
		listItem.transform.localPosition = Vector3.zero;
		return listItem;
	}

	public void Open(LocationEventModel.Param eventLocation, Action<UI_EventLocationListItem> onSelect)
	{
		EventLocation = eventLocation;
		m_OnSelect = onSelect;
	}

	public void SetQuestStatus(QuestModel.Param.Status status, bool isCompletedAndSubMissionComplete)
	{
		Status = status;
		m_NewIcon.SetActive(status == QuestModel.Param.Status.New);
		m_ClearIcon.SetActive(status == QuestModel.Param.Status.ClearedHalfway || status == QuestModel.Param.Status.ClearedComplete);
		m_CompleteIcon.SetActive(isCompletedAndSubMissionComplete);
	}

	public string GetBannerPath()
	{
		return AreaModel.GetEventImageAssetPath("event_" + EventLocation.locationId);
	}

	public void BeginLoadResoureces()
	{
		m_Loading = StartCoroutine(LoadBanner());
	}

	public void StopLoading()
	{
		if (m_Loading != null)
		{
			StopCoroutine(m_Loading);
			m_Loading = null;
		}
	}

	/// <summary>
	/// Starts the banner load again when it was paused before it finished.
	/// </summary>
	public void RestartLoading()
	{
		if (!m_Loaded && m_Loading == null && gameObject.activeInHierarchy)
		{
			BeginLoadResoureces();
		}
	}

	private IEnumerator LoadBanner()
	{
		yield return StartCoroutine(Singleton<ResourceManager>.I.LoadAsync(GetBannerPath(), this, delegate(AssetModel ret)
		{
			if (this != null && ret.asset != null)
			{
				m_Banner.mainTexture = ret.asset as Texture;
			}
		}, true, false, true, false));
		m_Loaded = true;
		m_Loading = null;
	}

	private void OnClick()
	{
		Util.SafeInvoke(m_OnSelect, this);
	}

	private void OnDestroy()
	{
		if (Singleton<ResourceManager>.IsValid())
		{
			Singleton<ResourceManager>.I.Unload(this);
		}
	}
}
