using System;
using UnityEngine;

/// <summary>
/// A location marker on the area map: its icon, name and quest status, and a tap that reports the
/// location to the area screen.
/// </summary>
public class UI_AreaLocation : MonoBehaviour
{
	[SerializeField]
	protected UISprite m_UISprite;
	[SerializeField]
	private UILabel m_NameLabel;
	[SerializeField]
	private UITexture m_Texture;
	[SerializeField]
	private GameObject m_NewIcon;
	[SerializeField]
	private GameObject m_ClearIcon;
	[SerializeField]
	private GameObject m_TutorialFinger;
	[SerializeField]
	private Animation m_Animation;
	[SerializeField]
	private BoxCollider m_Collider;
	/// <summary>
	/// Set on the event marker prefab: a tap opens the event list instead of a location.
	/// </summary>
	[SerializeField]
	private bool m_IsEventLocation;

	public float m_iconScale = 1f;

	private QuestModel.Param.Status m_Status;
	private bool m_ButtonEnable = true;
	private bool m_ButtonReaction = true;
	private Action<UI_AreaLocation> m_OnButton;

	public LocationModel.Param LocationParam { get; private set; }

	public bool IsEventLocation
	{
		get { return m_IsEventLocation; }
	}

	public QuestModel.Param.Status Status
	{
		get { return m_Status; }
	}

	public virtual void Open(LocationModel.Param location, QuestModel.Param.Status status, bool isCompletedAndSubMissionComplete, bool isSecret, Texture2D tex, Camera cam, float iconScale, Action<UI_AreaLocation> onButton, UI_Area.MapInfo mapinfo)
	{
		LocationParam = location;
		m_Status = status;
		m_iconScale = iconScale;
		m_OnButton = onButton;

		if (m_NameLabel != null)
		{
			m_NameLabel.text = isSecret ? "???" : location.name;
		}
		if (m_Texture != null)
		{
			m_Texture.mainTexture = tex;
			m_Texture.gameObject.SetActive(tex != null);
		}
		if (m_NewIcon != null)
		{
			m_NewIcon.SetActive(status == QuestModel.Param.Status.New);
		}
		if (m_ClearIcon != null)
		{
			m_ClearIcon.SetActive(isCompletedAndSubMissionComplete);
		}
		SetupSprite();
		SetTutorialFingerEnable(true);
	}

	/// <summary>
	/// The marker icon: the location's icon, or the one it had before a pending special action
	/// changes it.
	/// </summary>
	protected virtual void SetupSprite()
	{
		if (m_UISprite == null || LocationParam == null)
		{
			return;
		}
		SpecialLocationActionParam act = FindSpecialAction();
		m_UISprite.spriteName = (act != null && !string.IsNullOrEmpty(act.prevLocationIconName)) ? act.prevLocationIconName : LocationParam.iconName;
	}

	private SpecialLocationActionParam FindSpecialAction()
	{
		AreaModel.Param area = Singleton<GlobalDataManager>.I.m_CurrentArea;
		if (area == null || area.questList == null || area.questList.specialLocationActs == null)
		{
			return null;
		}
		return area.questList.specialLocationActs.Find(o => o.locationId == LocationParam.locationId);
	}

	/// <summary>
	/// Called partway through the special action: the marker takes the location's new icon.
	/// </summary>
	public void ResetSpecialAction()
	{
		if (m_UISprite != null)
		{
			m_UISprite.spriteName = LocationParam.iconName;
		}
	}

	/// <summary>
	/// The tutorial finger points at new locations only, while the tutorial runs.
	/// </summary>
	public void SetTutorialFingerEnable(bool enable)
	{
		if (m_TutorialFinger == null)
		{
			return;
		}
		m_TutorialFinger.SetActive(enable && m_Status == QuestModel.Param.Status.New && Singleton<GlobalDataManager>.I.m_Tutorial.IsTutorial());
	}

	public void SetButtonEnable(bool enable)
	{
		m_ButtonEnable = enable;
	}

	/// <summary>
	/// Without reaction the marker takes no taps at all.
	/// </summary>
	public void SetButtonReactionEnable(bool enable)
	{
		m_ButtonReaction = enable;
		if (m_Collider != null)
		{
			m_Collider.enabled = enable;
		}
	}

	public bool IsNotTouchable()
	{
		return LocationParam != null && LocationParam.IsNotTouchable();
	}

	public bool HasNotTouchableMsg()
	{
		return LocationParam != null && !string.IsNullOrEmpty(LocationParam.notTouchableMsg);
	}

	public void PlayAnimation()
	{
		if (m_Animation != null)
		{
			m_Animation.Play();
		}
	}

	public void StopAnimation()
	{
		if (m_Animation != null)
		{
			m_Animation.Stop();
		}
	}

	private void OnClick()
	{
		if (!m_ButtonEnable || !m_ButtonReaction || m_OnButton == null)
		{
			return;
		}
		m_OnButton(this);
	}
}
