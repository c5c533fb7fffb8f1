using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A model standing on the area map (a location's character, a building of the share house ...).
/// Its child transforms mark where the area camera goes to look at it: their position and
/// rotation place the camera and their localScale packs (near clip, far clip, field of view).
/// </summary>
public class UI_AreaObject : MonoBehaviour
{
	[SerializeField]
	private Transform m_CameraTransform;
	[SerializeField]
	private Transform m_RenovationCameraTransform;
	[SerializeField]
	private Transform m_MapCameraTransform;
	[SerializeField]
	private GameObject m_SelectMark;
	[SerializeField]
	private Animation m_Animation;

	/// <summary>
	/// Speed of a model walking to another place of the map, in map units per second.
	/// </summary>
	[SerializeField]
	private float m_WalkSpeed = 300f;

	private Action m_onButton;

	public QuestListModel.ModelPosition Model { get; private set; }

	public bool IsSelected { get; private set; }

	/// <summary>
	/// Puts the model of mp on the map: a model of a location ("Location" with the location id as
	/// value) stands on that location's marker, others at the map's origin; posZ lifts it.
	/// </summary>
	public static UI_AreaObject CreateObject(QuestListModel.ModelPosition mp, UI_Area.MapInfo mapInfo, Action onButton)
	{
		UnityEngine.Object prefab = Singleton<ResourceManager>.I.Load(mp.modelName);
		GameObject modelObj = prefab != null ? UnityEngine.Object.Instantiate(prefab) as GameObject : new GameObject(mp.modelName);
		modelObj.transform.SetParent(mapInfo.m_3DRoot.transform, false);

		Vector3 pos = Vector3.zero;
		if (mp.type == "Location" && mapInfo.m_Owner != null)
		{
			UI_AreaLocation location = mapInfo.m_Owner.FindAreaLocation(int.Parse(mp.value));
			if (location != null)
			{
				pos = location.transform.localPosition;
			}
		}
		pos.z = mp.posZ;
		modelObj.transform.localPosition = pos;
		modelObj.transform.localScale = Vector3.one * mp.scale;

		UI_AreaObject comp = modelObj.GetComponent<UI_AreaObject>();
		if (comp == null)
		{
			comp = modelObj.AddComponent<UI_AreaObject>();
		}
		comp.Model = mp;
		comp.m_onButton = onButton;
		comp.PlayIdle();
		return comp;
	}

	private void PlayIdle()
	{
		if (m_Animation != null && !string.IsNullOrEmpty(Model.animation))
		{
			m_Animation.Play(Model.animation);
		}
	}

	/// <summary>
	/// Where the camera stands to look at this model (the model itself when it marks no place).
	/// </summary>
	public Transform GetCameraTransform()
	{
		return m_CameraTransform != null ? m_CameraTransform : transform;
	}

	public Transform GetRenovationCameraTransform()
	{
		return m_RenovationCameraTransform;
	}

	public Transform GetMapCameraTransform()
	{
		return m_MapCameraTransform;
	}

	public void SetSelect(bool select)
	{
		IsSelected = select;
		if (m_SelectMark != null)
		{
			m_SelectMark.SetActive(select);
		}
	}

	/// <summary>
	/// Plays a saved move of this model: it walks to the marker of the event's location.
	/// </summary>
	public IEnumerator PlayEvent(GlobalDataManager.CommonSaveData.ModelPositionEvent ev)
	{
		UI_Area area = Singleton<OutGameManager>.I.CurrentGroup as UI_Area;
		UI_AreaLocation location = area != null ? area.FindAreaLocation(ev.locationId) : null;
		if (location == null)
		{
			yield break;
		}
		Vector3 from = transform.localPosition;
		Vector3 to = location.transform.localPosition;
		to.z = from.z;
		float time = Vector3.Distance(from, to) / m_WalkSpeed;
		float t = 0f;
		while (t < time)
		{
			t += Time.deltaTime;
			transform.localPosition = Vector3.Lerp(from, to, t / time);
			yield return null;
		}
		transform.localPosition = to;
	}

	private void OnClick()
	{
		if (m_onButton != null)
		{
			m_onButton();
		}
	}
}
