using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_Area : UIController
{
	/// <summary>
	/// The area map: its cameras and 3D root, the menus over it, the blur laid over it while
	/// another panel is open, and the area's extra settings.
	/// </summary>
	[Serializable]
	public partial class MapInfo
	{
		public UI_Area m_Owner;
		public UI_AreaMenu m_AreaMenu;
		public UI_AreaBalloonManager m_AreaBalloon;
		public UI_AreaBannerList m_EventBanner;
		public UI_AreaLinkToWebList m_LinkToWebList;
		public UI_AreaReception m_Reception;

		/// <summary>
		/// The panel holding the location markers and models; it scrolls to show an event.
		/// </summary>
		public UIPanel m_3DRoot;
		public Camera m_3DCamera;
		public Camera m_3DCameraRenderTexture;
		public Camera m_3DCameraPlayer;
		public Camera m_2DCamera;
		public GameObject m_Buttons;
		public Collider m_FrontalCollider;
		/// <summary>
		/// The blurred picture of the map shown behind the other panels.
		/// </summary>
		public UITexture m_BlurRT;
		public GameObject m_AreaFrontLogo;

		public float m_EaseTimeBlurOut = 0.3f;
		public float m_EaseTimeBlurIn = 0.3f;

		/// <summary>
		/// Set when going back to the map should forget the last location.
		/// </summary>
		public bool ClearLastLocation;

		public List<MapEvent> m_Events = new List<MapEvent>();

		public UIAnchor m_EnvScreenEffectAnchor;
		public EffectController m_EnvScreenEffectController;
		public AreaExtendData m_extendDataParam;

		private RenderTexture m_BlurRenderTexture;
		private Coroutine m_Blur;

		public bool IsLocationView2d
		{
			get { return m_extendDataParam != null && m_extendDataParam.basic_param != null && m_extendDataParam.basic_param.location_view_2d; }
		}

		public bool IsHideLocationEventListBg
		{
			get { return m_extendDataParam != null && m_extendDataParam.basic_param != null && m_extendDataParam.basic_param.hide_location_event_list_bg; }
		}

		public AreaExtendData.BasicParam.Reception ReceptionOption
		{
			get { return m_extendDataParam != null && m_extendDataParam.basic_param != null ? m_extendDataParam.basic_param.reception : null; }
		}

		public void CreateBlurRtTexture()
		{
			DestroyBlurRtTexture();
			m_BlurRenderTexture = new RenderTexture(512, 256, 0, RenderTextureFormat.ARGB32);
			if (m_3DCameraRenderTexture != null)
			{
				m_3DCameraRenderTexture.targetTexture = m_BlurRenderTexture;
			}
			if (m_BlurRT != null)
			{
				m_BlurRT.mainTexture = m_BlurRenderTexture;
				m_BlurRT.alpha = 0f;
			}
		}

		public void DestroyBlurRtTexture()
		{
			if (m_BlurRenderTexture != null)
			{
				Destroy(m_BlurRenderTexture);
				m_BlurRenderTexture = null;
			}
		}

		/// <summary>
		/// Drops the textures the map pictures point at.
		/// </summary>
		public void ResetTexture()
		{
			if (m_BlurRT != null)
			{
				m_BlurRT.mainTexture = null;
			}
			if (m_3DCameraRenderTexture != null)
			{
				m_3DCameraRenderTexture.targetTexture = null;
			}
		}

		public void DestroyAreaFrontLogo()
		{
			if (m_AreaFrontLogo != null)
			{
				Destroy(m_AreaFrontLogo);
				m_AreaFrontLogo = null;
			}
		}

		/// <summary>
		/// Clears the blur so the map shows sharp again. keepLocationBg keeps the location
		/// background in place (a location whose background is hidden shows the map behind it).
		/// </summary>
		public void AnimateBlurIn(Action onComplete, bool keepLocationBg = false)
		{
			StartBlur(0f, m_EaseTimeBlurIn, onComplete);
			if (m_Buttons != null && !keepLocationBg)
			{
				m_Buttons.SetActive(true);
			}
		}

		/// <summary>
		/// Blurs the map behind the panel that opens over it.
		/// </summary>
		public void AnimateBlurOut(Action onComplete)
		{
			if (m_Buttons != null)
			{
				m_Buttons.SetActive(false);
			}
			StartBlur(1f, m_EaseTimeBlurOut, onComplete);
		}

		private void StartBlur(float to, float time, Action onComplete)
		{
			if (m_Blur != null)
			{
				m_Owner.StopCoroutine(m_Blur);
			}
			m_Blur = m_Owner.StartCoroutine(Blur(to, time, onComplete));
		}

		private IEnumerator Blur(float to, float time, Action onComplete)
		{
			float from = m_BlurRT != null ? m_BlurRT.alpha : to;
			float t = 0f;
			while (t < time)
			{
				t += Time.deltaTime;
				if (m_BlurRT != null)
				{
					m_BlurRT.alpha = Mathf.Lerp(from, to, t / time);
				}
				yield return null;
			}
			if (m_BlurRT != null)
			{
				m_BlurRT.alpha = to;
			}
			m_Blur = null;
			Util.SafeInvoke(onComplete);
		}

		/// <summary>
		/// True when the map is looked at through a controllable 3D camera.
		/// </summary>
		public bool IsCameraControl()
		{
			return m_3DCamera != null && m_3DCamera.GetComponent<UI_AreaCamera>() != null;
		}

		/// <summary>
		/// Glides the map camera to a place marked by a transform (see UI_AreaObject).
		/// </summary>
		public void MoveTo(Transform target, float duration)
		{
			UI_AreaCamera camera = m_3DCamera.GetComponent<UI_AreaCamera>();
			if (camera != null)
			{
				camera.StateContext.SetState(new AreaCameraMoveToState(camera, target, duration), true);
			}
		}
	}

	/// <summary>
	/// The helper (friend) list shown after a quest is chosen.
	/// </summary>
	[Serializable]
	public class HelperViewInfo
	{
		public GameObject m_LocationName;
		public UILabel m_TitleLabel;
		public UISprite m_TitleSprite;
		public GameObject m_BtnBack;
		public UIPanel m_FriendList;
		public GameObject CommonBG;
		public int CommonBGHeight = 0;
		public UI_Area.DeckInfo nextDeckInfo;

		public float m_EaseTimeIn = 0.3f;
		public float m_EaseTimeOut = 0.12f;
		public float m_EaseListItemRight = 800f;
		public float m_EaseListItemLeft = 800f;
		public float m_EaseButtonDown = 200f;

		public Vector3 m_BtnBackPos;

		public List<IFriendListItem> m_FriendListItems = new List<IFriendListItem>();
		public List<HelperInfo> m_HelperInfos = new List<HelperInfo>();

		public void SetupDefaultPos()
		{
			m_BtnBackPos = m_BtnBack.transform.localPosition;
		}

		public void SetupTitle(string title)
		{
			m_TitleLabel.text = title;
			m_TitleLabel.gameObject.SetActive(true);
			m_TitleSprite.gameObject.SetActive(false);
		}

		/// <summary>
		/// A title drawn as a picture from the quest's atlas.
		/// </summary>
		public void SetupTitle(string title, UIAtlas atlas)
		{
			m_TitleSprite.atlas = atlas;
			m_TitleSprite.spriteName = Singleton<GlobalDataManager>.I.m_CurrentQuest.GetImgHelperListTitle();
			m_TitleSprite.gameObject.SetActive(true);
			m_TitleLabel.text = title;
			m_TitleLabel.gameObject.SetActive(false);
		}

		/// <summary>
		/// The rows slide in from the right and the back button rises.
		/// </summary>
		public void AnimateFromBackWard(Action onComplete)
		{
			m_BtnBack.transform.localPosition = m_BtnBackPos + Vector3.down * m_EaseButtonDown;
			iTween.MoveTo(m_BtnBack, iTween.Hash("position", m_BtnBackPos, "islocal", true, "time", m_EaseTimeIn));
			SlideRows(m_EaseListItemRight, 0f, m_EaseTimeIn, onComplete);
		}

		/// <summary>
		/// The rows slide out to the left and the back button sinks.
		/// </summary>
		public void AnimateToForward(Action onComplete)
		{
			iTween.MoveTo(m_BtnBack, iTween.Hash("position", m_BtnBackPos + Vector3.down * m_EaseButtonDown, "islocal", true, "time", m_EaseTimeOut));
			SlideRows(0f, -m_EaseListItemLeft, m_EaseTimeOut, onComplete);
		}

		private void SlideRows(float fromX, float toX, float time, Action onComplete)
		{
			if (m_FriendListItems.Count == 0)
			{
				Util.SafeInvoke(onComplete);
				return;
			}
			for (int i = 0; i < m_FriendListItems.Count; i++)
			{
				GameObject row = m_FriendListItems[i].GetGameObject();
				Vector3 p = row.transform.localPosition;
				p.x = fromX;
				row.transform.localPosition = p;
				bool last = i == m_FriendListItems.Count - 1;
				iTween.MoveTo(row, iTween.Hash("x", toX, "islocal", true, "time", time, "oncomplete", last ? onComplete : (Action)(() => { })));
			}
		}

		/// <summary>
		/// The common background shrinks from this panel's height to the deck's.
		/// </summary>
		public void AnimateLocationImageMoveOut(Action onComplete)
		{
			UI_CommonBG commonBg = CommonBG.GetComponent<UI_CommonBG>();
			int to = nextDeckInfo != null ? nextDeckInfo.CommonBGHeight : 0;
			Action<float> update = (float val) =>
			{
				commonBg.Height = val;
				commonBg.HeightLocationImg = val;
			};
			iTween.ValueTo(CommonBG, iTween.Hash("from", (float)CommonBGHeight, "to", (float)to, "time", m_EaseTimeOut, "onupdate", update, "oncomplete", onComplete));
		}
	}

	/// <summary>
	/// The party (deck) screen shown before a quest starts: the decks as pages, the quest's info
	/// and the start button.
	/// </summary>
	[Serializable]
	public class DeckInfo
	{
		[NonSerialized]
		public UI_Area m_Owner;
		public UILabel m_LocationNameLabel;
		public UILabel m_QuestNameLabel;
		public UILabel m_QuestRestrictLabel;
		public UITexture m_LocationTextureImage;
		public UIPanel m_DeckList;
		public UICenterOnChild m_UICenterOfChild;
		public UISprite m_SpriteArrowL;
		public UISprite m_SpriteArrowR;
		public List<UISprite> m_SpritePageIcons = new List<UISprite>();
		public GameObject m_QuestInfo;
		public GameObject m_QuestDetail;
		public GameObject m_BtnStart;
		public GameObject m_BtnBack;
		public GameObject m_DeckBG;
		public GameObject m_MonsterModel;
		public GameObject m_CoopButtons;
		public int CommonBGHeight = 0;
		public float m_EaseTimeIn = 0.3f;
		public float m_EaseButtonDown = 200f;

		public Vector3 m_BtnStartPos;
		public Vector3 m_BtnBackPos;

		public int m_CurrentDeckNo;
		public List<UI_DeckListItem> m_DeckListItems = new List<UI_DeckListItem>();

		private string m_QuestCode = string.Empty;

		public string QuestCode
		{
			get { return m_QuestCode; }
		}

		public void SetupDefaultPos()
		{
			m_BtnStartPos = m_BtnStart.transform.localPosition;
			m_BtnBackPos = m_BtnBack.transform.localPosition;
		}

		/// <summary>
		/// Centring a deck page reports the page's object to the centring listeners.
		/// </summary>
		public void RegisterCenteringCallback()
		{
			m_UICenterOfChild.onFinished += OnCentered;
		}

		public void UnregisterCenteringCallback()
		{
			m_UICenterOfChild.onFinished -= OnCentered;
		}

		private void OnCentered()
		{
			if (m_UICenterOfChild.onStart != null && m_UICenterOfChild.centeredObject != null)
			{
				m_UICenterOfChild.onStart(m_UICenterOfChild.centeredObject);
			}
		}

		/// <summary>
		/// The buttons rise into place; with the special deck tutorial its talk follows.
		/// </summary>
		public void AnimateFromBackWard(Action onComplete, bool isSpecialDeckNeedTutorial = false)
		{
			m_DeckBG.SetActive(true);
			m_BtnStart.transform.localPosition = m_BtnStartPos + Vector3.down * m_EaseButtonDown;
			m_BtnBack.transform.localPosition = m_BtnBackPos + Vector3.down * m_EaseButtonDown;
			iTween.MoveTo(m_BtnBack, iTween.Hash("position", m_BtnBackPos, "islocal", true, "time", m_EaseTimeIn));
			iTween.MoveTo(m_BtnStart, iTween.Hash("position", m_BtnStartPos, "islocal", true, "time", m_EaseTimeIn, "oncomplete", onComplete));
		}

		public void ShowQuestInfo()
		{
			m_QuestInfo.SetActive(true);
			m_QuestDetail.SetActive(false);
		}

		/// <summary>
		/// Switches between the quest's short info and its details.
		/// </summary>
		public void ShowQuestDetail()
		{
			bool detail = !m_QuestDetail.activeSelf;
			m_QuestDetail.SetActive(detail);
			m_QuestInfo.SetActive(!detail);
		}

		public void SetQuestInfo(string questCode)
		{
			m_QuestCode = questCode;
			QuestModel.Param quest = Singleton<GlobalDataManager>.I.m_CurrentQuest;
			m_QuestNameLabel.text = quest != null ? quest.name : string.Empty;
		}

		/// <summary>
		/// Marks whether the deck of that page breaks the quest's restrictions (then it cannot
		/// start the quest).
		/// </summary>
		public void SetQuestRestricted(int deckNo)
		{
			bool restricted = IsRestricted(deckNo);
			m_QuestRestrictLabel.gameObject.SetActive(restricted);
			m_BtnStart.SetActive(!restricted);
		}

		private bool IsRestricted(int deckNo)
		{
			List<DeckModel.Param> decks = Singleton<GlobalDataManager>.I.m_Player.decks;
			if (deckNo < 0 || deckNo >= decks.Count)
			{
				return decks.Count > 0;
			}
			return decks[deckNo].HandLeaderUnit == null;
		}

		public bool IsCreateCoopButtons()
		{
			return m_CoopButtons != null && m_CoopButtons.activeSelf;
		}

		public void HideDeckBG()
		{
			m_DeckBG.SetActive(false);
		}

		public void DestroyDeckBG()
		{
			if (m_DeckBG != null)
			{
				Destroy(m_DeckBG);
				m_DeckBG = null;
			}
		}

		public void HideMonsterModel()
		{
			if (m_MonsterModel != null)
			{
				m_MonsterModel.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The co-op room panel opened from the helper list.
	/// </summary>
	[Serializable]
	public class CoopInfo
	{
		public GameObject m_Root;
		public UILabel m_DifficultyLabel;
		public bool isEventQuests;
		public int questDifficultyValue;
		public float m_EaseTimeIn = 0.3f;

		public Vector3 m_RootPos;

		public void SetupDefaultPos()
		{
			m_RootPos = m_Root.transform.localPosition;
		}

		public void AnimateFromBackWard(Action onComplete)
		{
			m_DifficultyLabel.text = questDifficultyValue.ToString();
			m_Root.transform.localPosition = m_RootPos + Vector3.right * 800f;
			iTween.MoveTo(m_Root, iTween.Hash("position", m_RootPos, "islocal", true, "time", m_EaseTimeIn, "oncomplete", onComplete));
		}

		/// <summary>
		/// Stops the slide and puts the panel back in place.
		/// </summary>
		public void Close()
		{
			iTween.Stop(m_Root);
			m_Root.transform.localPosition = m_RootPos;
		}
	}

	/// <summary>
	/// The room number entry panel (joining a co-op room by its number).
	/// </summary>
	[Serializable]
	public class SearchNumInfo
	{
		public GameObject m_Root;
		public UIInput m_Input;
		public float m_EaseTime = 0.3f;
		public float m_EaseBGDown = 600f;

		public void AnimateToBackWard(Action onComplete)
		{
			m_Root.transform.localPosition = Vector3.down * m_EaseBGDown;
			iTween.MoveTo(m_Root, iTween.Hash("position", Vector3.zero, "islocal", true, "time", m_EaseTime, "oncomplete", onComplete));
		}

		public void AnimateToForward(Action onComplete)
		{
			iTween.MoveTo(m_Root, iTween.Hash("position", Vector3.down * m_EaseBGDown, "islocal", true, "time", m_EaseTime, "oncomplete", onComplete));
		}
	}

	/// <summary>
	/// The quest detail popup of the location screen.
	/// </summary>
	[Serializable]
	public class DetailInfo
	{
		public GameObject m_Root;
		public UILabel m_DetailLabel;

		public void Open(QuestModel.Param quest)
		{
			m_DetailLabel.text = quest.name;
			m_Root.SetActive(true);
		}

		public void Close()
		{
			m_Root.SetActive(false);
		}
	}
}
