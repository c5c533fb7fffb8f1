/*
 * Extends UI_Area with screen-effect and navigation-event helpers on MapInfo, plus two
 * serializable settings holders, EventSelectInfo and LocationInfo, that keep scene references and
 * tween settings for the event-location list and the quest list. LoadScreenEffect builds an anchor
 * under the UI manager's environment-effect root and waits for the async load, and
 * DestroyScreenEffect removes that anchor. For both list screens, SetupDefaultPos records the rest
 * positions of the buttons and list. The iTween slide-in and slide-out methods then offset from
 * those positions and tween back to them. Outgoing slides shorten their times and delays by the
 * private timescale of 0.4.
 */
using System.Linq;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public partial class UI_Area : UIController 
{
	public partial class MapInfo 
	{
		/// <summary>
		/// Coroutine that shows one screen effect; a null effectInfo ends it at once without
		/// touching the current effect.
		/// </summary>
		public IEnumerator LoadScreenEffect( AreaExtendData.BasicParam.UIEnvironmentScreenEffect effectInfo )
		{
			if ( effectInfo == null )
				yield break;

			// A previous effect instance is destroyed before a new anchor is built.
			if ( m_EnvScreenEffectController != null )
			{
				Destroy( m_EnvScreenEffectController.gameObject );
				m_EnvScreenEffectController = null;
			}
			// The anchor is parented at local zero with identity rotation and unit scale, so the
			// effect's placement comes only from the UIAnchor offset below.
			GameObject anchorObj = new GameObject( "EffectAnchor" );
			Transform anchorTrans = anchorObj.transform;
			anchorTrans.parent = Singleton<UIManager>.I.UIEnvironmentScreenEffect.transform;
			anchorTrans.localPosition = Vector3.zero;
			anchorTrans.localRotation = Quaternion.identity;
			anchorTrans.localScale = Vector3.one;

			m_EnvScreenEffectAnchor = anchorObj.AddComponent<UIAnchor>();
			m_EnvScreenEffectAnchor.uiCamera = Singleton<UIManager>.I.UICamera.camera;
			// The offset is relative to the top-left corner of the UI camera's view, with
			// safe-area insets ignored on both axes.
			m_EnvScreenEffectAnchor.side = UIAnchor.Side.TopLeft;
			m_EnvScreenEffectAnchor.ignoreSafeAreaX = true;
			m_EnvScreenEffectAnchor.ignoreSafeAreaY = true;
			m_EnvScreenEffectAnchor.relativeOffset.x = effectInfo.relativeOffsetX;
			m_EnvScreenEffectAnchor.relativeOffset.y = effectInfo.relativeOffsetY;

			// Set to false by the load callback; the loop at the end yields one frame at a time
			// until that has happened.
			bool isLoading = true;
			string path = AssetModel.Effect.GetAssetPath(effectInfo.effectId );
			Singleton<ResourceManager>.I.LoadAsyncRequest(
				path, m_Owner, 
				( asset ) => {
					// The effect is created only after its asset has loaded, then zeroed under the
					// anchor so it follows the anchor's offset.
					this.m_EnvScreenEffectController = Singleton<EffectManager>.I.Create( effectInfo.effectId );
					this.m_EnvScreenEffectController.transform.parent = anchorTrans;
					this.m_EnvScreenEffectController.transform.localPosition = Vector3.zero;
					this.m_EnvScreenEffectController.transform.localRotation = Quaternion.identity;
					this.m_EnvScreenEffectController.transform.localScale = Vector3.one;
					this.m_EnvScreenEffectController.isManaged = false;
					isLoading = false;
				} );
			while ( isLoading )
				yield return null;
		}
		/// <summary>
		/// Screenエフェクトを消す
		/// </summary>
		public void DestroyScreenEffect()
		{
			// Destroying the anchor also takes the effect parented under it in LoadScreenEffect;
			// m_EnvScreenEffectController itself is not cleared here.
			if (m_EnvScreenEffectAnchor != null )
			{
				Destroy(m_EnvScreenEffectAnchor.gameObject);
				m_EnvScreenEffectAnchor = null;
			}
		}

		public string GetShareHouseSnsPrefab()
		{
			return m_extendDataParam.share_house_param.snsPrefab;
		}
		public AreaExtendData.SliderMenuParam GetSliderMenuParam()
		{
			// Returns null while no extend data has been assigned.
			if ( m_extendDataParam != null ){
				return m_extendDataParam.slider_menu_param;
			}

			return null;
		}

		/// <summary>
		/// Carries one navigation request: either a location number with an optional special-action
		/// flag, or a location id with a camera focus point.
		/// </summary>
		public class MapEvent 
		{
			public int m_LocationNo;
			public int m_LocationId;
			public bool m_isSpecialAction;
			public Vector3 cameraFocusPos;

			public MapEvent(){}

			public MapEvent( int locationNo, bool isSpecialAction = false )
			{
				this.m_LocationNo = locationNo;
				this.m_isSpecialAction = isSpecialAction;
			}

			/// <summary>
			/// This form always marks the event as a special action and leaves m_LocationNo at 0.
			/// </summary>
			public MapEvent(int _locationId, Vector3 _cameraFocusPos)
			{
				this.m_LocationId = _locationId;
				this.cameraFocusPos = _cameraFocusPos;
				m_isSpecialAction = true;
			}
		}
	}
	/// <summary>
	/// Inspector-filled settings and references for the event-location list screen, plus the list's
	/// slide animations.
	/// </summary>
	[Serializable]
	public class EventSelectInfo {
		
		public List<UI_EventLocationListItem> m_EventLocationListItems = new List<UI_EventLocationListItem>();
		/// <summary>
		/// The subset of items currently shown; only this list is moved by the animation and stop
		/// methods below.
		/// </summary>
		public List<UI_EventLocationListItem> m_EventLocationListShowItems = new List<UI_EventLocationListItem>();
		public UIPanel		m_EventLocationList;
		public UIPanel		m_EventLocationListShort;
		public GameObject	m_LabelNotFound;
		public UI_AreaBannerList m_AdvertiseList;
		public UI_AreaMenuButtonRuneMemory m_runeMemoryButton;
		public string NewsUrl = string.Empty;
		public int EventLocationListItemTweenCount = 5;		// 中身は５個だけアニメーションを行うので変えない。
		public float ListItemTopPosY = 380;
		public float ListItemTopPosYShort = 178;
		public float ListItemHeight = 160;
		public float ListItemTopPosStampDiff = 40;
		public GameObject	m_m_LocationCategoryTabRoot;
		public LocationCategoryTab[] m_LocationCategoryTabs;
		public UICenterOnChild m_centerOnChild;
		public UIScrollView m_scrollView;
		public Vector3 LocationWindowImageBGPos = new Vector3(0, 168, 0);
		
		public iTween.EaseType m_EaseTypeImageOut;
		public iTween.EaseType m_EaseTypeBGOut;
		public iTween.EaseType m_EaseTypeListItemOut;
		public iTween.EaseType m_EaseTypeTitleOut;
		public iTween.EaseType m_EaseTypeButtonOut;
		public iTween.EaseType m_EaseTypeImageIn;
		public iTween.EaseType m_EaseTypeBGIn;
		public iTween.EaseType m_EaseTypeListItemIn;
		public iTween.EaseType m_EaseTypeTitleIn;
		public iTween.EaseType m_EaseTypeButtonIn;
		public float m_EaseTimeImageOut;
		public float m_EaseTimeBGOut;
		public float m_EaseTimeListItemOut;
		public float m_EaseTimeTitleOut;
		public float m_EaseTimeButtonOut;
		public float m_EaseTimeImageIn;
		public float m_EaseTimeBGIn;
		public float m_EaseTimeListItemIn;
		public float m_EaseTimeTitleIn;
		public float m_EaseTimeButtonIn;
		public float m_DelayTimeListItem;
		public float m_EaseTitleLeft;
		public float m_EaseListItemRight;
		public float m_EaseListItemLeft;
		public float m_EaseButtonDown;
		public float m_EaseBGDown;

		public GameObject m_LocationName;
		public GameObject m_WindowList;
		public GameObject m_BtnBack;
		public GameObject m_BtnRotation;
		public UISprite m_ColliderBG;
		public UILabel m_LabelSort;

		public GameObject CommonBG;
		public int CommonBGHeight = 0;

		public Vector3 m_BtnBackPos;
		public Vector3 m_BtnRotationPos;
		public Vector3 m_BtnDetailPos;
		public Vector3 m_WindowListPos;
		public Vector3 m_BtnRuneMemoryPos;
		public UIPanel		m_QuestList;
		public int			m_ShowParamIndex;
		public UISprite		m_SpriteNameBG;
		public UILabel		m_LabelName;

		/// <summary>
		/// Multiplies the durations and delays of the outgoing slides in AnimateToForward, e.g. a
		/// 0.5 s ease becomes 0.2 s.
		/// </summary>
		private float timescale = 0.4f;

		public List<UI_QuestListItem> m_QuestListItems = new List<UI_QuestListItem>();

		/// <summary>
		/// Slides the shown list and the buttons back into view after returning to this screen.
		/// </summary>
		public void AnimateFromBackWard (System.Action onComplete) {
			// Buttons start m_EaseButtonDown below their recorded rest positions and are tweened
			// back to them at the end of the method.
			m_BtnBack.transform.localPosition = m_BtnBackPos + Vector3.down * m_EaseButtonDown; 
			m_BtnRotation.transform.localPosition = m_BtnRotationPos + Vector3.down * m_EaseButtonDown;
			m_runeMemoryButton.transform.localPosition = m_BtnRuneMemoryPos + Vector3.down * m_EaseButtonDown;
			// Only the first EventLocationListItemTweenCount items are pushed right; later ones
			// keep their x and are still tweened to x = 0.
			foreach (var item in m_EventLocationListShowItems.Select((v, i) => new {v, i})) {
				if (item.i < EventLocationListItemTweenCount) {
					item.v.transform.localPosition = item.v.transform.localPosition + Vector3.right * m_EaseListItemRight;
				}
			}
			// Wraps the caller's callback so that all tweens on the shown items and buttons are
			// stopped first.
			System.Action onCompleteAnmi = () => { 
				StopAnimations ();
				onComplete.Invoke();
			};
			System.Action onCompleteAnmiNull = () => {};
			// With no shown items the callback runs at once. StopAnimations therefore runs before
			// the button tweens below start, so the buttons still slide in.
			if (m_EventLocationListShowItems.Count < 1) {
				onCompleteAnmi();
			} else {
				// dif is the index of the last animated item: 3 shown items give 2, and 8 shown
				// items give 4.
				int dif = m_EventLocationListShowItems.Count >= EventLocationListItemTweenCount ? 
					EventLocationListItemTweenCount - 1 : m_EventLocationListShowItems.Count - 1;
				foreach (var item in m_EventLocationListShowItems.Select((v, i) => new {v, i})) {
					// The tween is named "in" so MovePositionToInsideImmediate can finish it by
					// name. Every item at index dif or later gets the stopping callback, and the
					// first one to finish stops the rest of the tweens.
					iTween.MoveTo (item.v.gameObject, iTween.Hash (
						"name", "in",
						"x", 0, "islocal", true, "time", m_EaseTimeListItemIn,
						"delay", m_DelayTimeListItem * item.i, 
						"easetype", m_EaseTypeListItemIn,
						"oncomplete", item.i >= dif ? onCompleteAnmi : onCompleteAnmiNull));
				}
			}
			iTween.MoveTo(m_BtnBack.gameObject, iTween.Hash ("position", m_BtnBackPos, "islocal", true, "time", m_EaseTimeButtonIn));
			iTween.MoveTo(m_BtnRotation.gameObject, iTween.Hash ("position", m_BtnRotationPos, "islocal", true, "time", m_EaseTimeButtonIn));
			iTween.MoveTo(m_runeMemoryButton.gameObject, iTween.Hash ("position", m_BtnRuneMemoryPos, "islocal", true, "time", m_EaseTimeButtonIn));
		}

		/// <summary>
		/// No backward exit animation; the callback runs immediately.
		/// </summary>
		public void AnimateToBackward ( System.Action onComplete ) {
			onComplete();
		}
		
		/// <summary>
		/// Slides the shown list left and the buttons down before moving forward to another screen.
		/// </summary>
		public void AnimateToForward (System.Action onComplete) {
			// Any slide-in still running is finished first, so the left offset is taken from the
			// settled x of 0.
			MovePositionToInsideImmediate ();
			Vector3 vec = Vector3.left * m_EaseListItemLeft;
			System.Action onCompleteAnmi = () => { 
				StopAnimations ();
				onComplete.Invoke();
			};
			System.Action onCompleteAnmiNull = () => {};
			int dif = m_EventLocationListShowItems.Count >= EventLocationListItemTweenCount ? 
				EventLocationListItemTweenCount - 1 : m_EventLocationListShowItems.Count - 1;
			foreach (var item in m_EventLocationListShowItems.Select((v, i) => new {v, i})) {
				// The target is relative to the item's current x, e.g. x 0 with m_EaseListItemLeft
				// 700 gives -700.
				var x = item.v.gameObject.transform.localPosition.x + vec.x;
				iTween.MoveTo (item.v.gameObject, 
					iTween.Hash ("x", x,
						"islocal", true, "time", m_EaseTimeListItemOut * timescale,
						"delay", m_DelayTimeListItem * item.i * timescale,
						"easetype", m_EaseTypeListItemOut,
						"oncomplete", item.i >= dif ? onCompleteAnmi : onCompleteAnmiNull));
			}
			iTween.MoveTo(m_BtnBack.gameObject, iTween.Hash ("position", m_BtnBackPos + Vector3.down * m_EaseButtonDown, "islocal", true, "time", m_EaseTimeButtonOut * timescale, "easetype", m_EaseTypeButtonOut));
			iTween.MoveTo(m_BtnRotation.gameObject, iTween.Hash ("position", m_BtnRotationPos + Vector3.down * m_EaseButtonDown, "islocal", true, "time", m_EaseTimeButtonOut * timescale, "easetype", m_EaseTypeButtonOut));
			iTween.MoveTo(m_runeMemoryButton.gameObject, iTween.Hash ("position", m_BtnRuneMemoryPos + Vector3.down * m_EaseButtonDown, "islocal", true, "time", m_EaseTimeButtonOut * timescale, "easetype", m_EaseTypeButtonOut));
		}

		/// <summary>
		/// No forward entry animation; the callback runs immediately.
		/// </summary>
		public void AnimateFromForward ( System.Action onComplete )
		{
			onComplete();
		}

		/// <summary>
		/// Stops the tweens on the three buttons and every shown item, wherever they are, without
		/// jumping them to their end positions.
		/// </summary>
		void StopAnimations () {
			iTween.Stop (m_BtnBack.gameObject);
			iTween.Stop (m_BtnRotation.gameObject);
			iTween.Stop (m_runeMemoryButton.gameObject);
			for (int i = 0; i < m_EventLocationListShowItems.Count; i++) {
				var item = m_EventLocationListShowItems [i];
				iTween.Stop (item.gameObject);
			}
		}

		/// <summary>
		/// アニメーションもアニメーション終了処理も行わず、
		/// リストアイテムに「画面内に戻ってくるアニメ」を中断して正しい場所に戻す。
		/// </summary>
		public void MovePositionToInsideImmediate ()
		{
			// Finishing the "in" tweens by name leaves other tweens on the items running.
			for (int i = 0; i < m_EventLocationListShowItems.Count; i++) {
				var item = m_EventLocationListShowItems [i];
				iTween.StopAndCompleteByName (item.gameObject, "in");
			}
			// Depends on SetupDefaultPos having recorded the rest positions; otherwise these are
			// zero vectors.
			m_BtnBack.transform.localPosition = m_BtnBackPos;
			m_BtnRotation.transform.localPosition = m_BtnRotationPos;
			m_runeMemoryButton.transform.localPosition = m_BtnRuneMemoryPos;
			for (int i = 0; i < m_EventLocationListShowItems.Count; i++) {
				var item = m_EventLocationListShowItems [i];
				var localPos = item.transform.localPosition;
				// Only x is reset, so each item keeps its vertical slot in the list.
				localPos.x = 0;
				item.transform.localPosition = localPos;
			}
		}

		/// <summary>
		/// Must run while the buttons and list sit at their rest positions. Every slide method
		/// offsets from these values and returns the elements to them.
		/// </summary>
		public void SetupDefaultPos () {
			m_BtnBackPos = m_BtnBack.transform.localPosition;
			m_BtnRotationPos = m_BtnRotation.transform.localPosition;
			m_WindowListPos = m_WindowList.transform.localPosition;
			m_BtnRuneMemoryPos = m_runeMemoryButton.transform.localPosition;
		}

		/// <summary>
		/// The name background width is the label width plus 150, clamped to 450..600. A 200-wide
		/// label gives 450, a 380-wide label gives 530, and a 500-wide label gives 600.
		/// </summary>
		public void SetLocationName(string locationName){
			m_LabelName.text = locationName;
			int wd = Mathf.Clamp(150 + m_LabelName.width, 450, 600);
			m_SpriteNameBG.width = wd;
		}
	}
	/// <summary>
	/// Inspector-filled settings and references for a location's quest list screen, its image and
	/// name banner, and its render texture and character.
	/// </summary>
	[Serializable]
	public class LocationInfo {
		
		public List<QuestModel.Param> m_Quests = new List<QuestModel.Param>();
		public List<QuestEventListModel.ExclusiveQuestList> m_ExclusiveQuest = new List<QuestEventListModel.ExclusiveQuestList>();

		/// <summary>
		/// Sets dif in AnimateFromBackWard and AnimateToForward. Every quest item is offset, but
		/// only the item at index dif carries the caller's callback.
		/// </summary>
		public int QuestListItemTweenCount = 5;
		
		public iTween.EaseType m_EaseTypeImageOut;
		public iTween.EaseType m_EaseTypeBGOut;
		public iTween.EaseType m_EaseTypeListItemOut;
		public iTween.EaseType m_EaseTypeTitleOut;
		public iTween.EaseType m_EaseTypeButtonOut;
		public iTween.EaseType m_EaseTypeImageIn;
		public iTween.EaseType m_EaseTypeBGIn;
		public iTween.EaseType m_EaseTypeListItemIn;
		public iTween.EaseType m_EaseTypeTitleIn;
		public iTween.EaseType m_EaseTypeButtonIn;
		public float m_EaseTimeImageOut;
		public float m_EaseTimeBGOut;
		public float m_EaseTimeListItemOut;
		public float m_EaseTimeTitleOut;
		public float m_EaseTimeButtonOut;
		public float m_EaseTimeImageIn;
		public float m_EaseTimeBGIn;
		public float m_EaseTimeListItemIn;
		public float m_EaseTimeTitleIn;
		public float m_EaseTimeButtonIn;
		public float m_DelayTimeListItem;
		public float m_EaseTitleLeft;
		public float m_EaseListItemRight;
		public float m_EaseListItemLeft;
		public float m_EaseButtonDown;
		public float m_EaseBGDown;

		public GameObject m_LocationName;

		public GameObject m_WindowImageBG;
		public GameObject m_WindowImage;
		public GameObject m_WindowList;
		public GameObject m_BtnBack;
		public GameObject m_BtnDetail;
		public GameObject m_BtnUpdate;
		public GameObject m_ObjWarnNoQuest;

		public UISprite m_ColliderBG;

		public GameObject m_BtnMultibattle;
		public GameObject m_BtnMission;

		public UI_AreaEventDifficult m_EventDifficult;
		public Transform  m_EventUIRoot;
		/// <summary>
		/// Supplies the target background height for AnimateLocationMoveOut, so it must be set
		/// before that call.
		/// </summary>
		public UI_Area.HelperViewInfo nextHelperViewInfo;
		
		public GameObject CommonBG;
		public int CommonBGHeight = 0;

		
		public GameObject m_TicketPossessionWindow;
		public UILabel m_TicketPossessionHeadLabel;
		public UILabel m_TicketPossessionNumLabel;


		public GameObject LocationPrefabObject { get; set; }
		public Player m_Character;

		public Vector3 m_BtnBackPos;
		public Vector3 m_BtnDetailPos;
		public Vector3 m_BtnUpdatePos;
		public Vector3 m_WindowListPos;

		public UIPanel m_QuestList;
		public int			m_ShowParamIndex;
		
		public UISprite		m_SpriteNameBG;
		public UILabel		m_LabelName;
		public UISprite m_SpriteNameBGDesignChanged;
		public UILabel m_LabelNameDesignChanged;

		public UITexture	m_TextureImage;
		public RenderTexture		m_RenderTexture;
		public Shader		m_RenderShader;

		/// <summary>
		/// Scales the outgoing tweens in AnimateLocationMoveOut and AnimateToForward.
		/// </summary>
		private float timescale = 0.4f;

		public List<UI_QuestListItem> m_QuestListItems = new List<UI_QuestListItem>();

		/// <summary>
		/// Fades the location image from 0 to 1, grows the shared background from 0 to
		/// CommonBGHeight and slides the title to x = 0.
		/// </summary>
		public void AnimateLocationImageFadeIn (System.Action onComplete) {
			m_TextureImage.alpha = 0.0f;
			System.Action<float> update = (float value) => {
				m_TextureImage.alpha = value;
			};
			iTween.ValueTo(m_TextureImage.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", m_EaseTimeImageIn, "onupdate", update, "easetype", m_EaseTypeImageIn));
			UI_CommonBG commonBg = CommonBG.GetComponent<UI_CommonBG>();
			commonBg.HeightLocationImg = CommonBGHeight;
			System.Action<float> updateImg = (float val) => {
				commonBg.Height = val;
			};
			// The caller's callback is attached to the background-height tween only, so it does
			// not wait for the image fade or the title slide.
			iTween.ValueTo(CommonBG.gameObject, iTween.Hash("from", 0.0f, "to", CommonBGHeight, "time", m_EaseTimeBGIn, "onupdate", updateImg, "oncomplete", onComplete, "easetype", m_EaseTypeBGIn));
			iTween.MoveTo (m_LocationName, iTween.Hash ("x", 0, "islocal", true, "time", m_EaseTimeTitleIn, "easetype", m_EaseTypeTitleIn));
		}

		/// <summary>
		/// Reverse of the fade-in: the image fades from 1 to 0, the background shrinks to 0 and the
		/// title slides to -m_EaseTitleLeft.
		/// </summary>
		public void AnimateLocationImageFadeOut ( System.Action onComplete ) {
			m_TextureImage.alpha = 1.0f;

			// The no-quest warning is hidden before the image leaves.
			if( m_ObjWarnNoQuest != null ) {
				m_ObjWarnNoQuest.SetActive( false );
			}
			
			System.Action<float> update = (float value) => {
				m_TextureImage.alpha = value;
			};
			iTween.ValueTo(m_TextureImage.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", m_EaseTimeImageOut, "onupdate", update, "easetype", m_EaseTypeImageOut));
			
			UI_CommonBG commonBg = CommonBG.GetComponent<UI_CommonBG>();
			commonBg.HeightLocationImg = CommonBGHeight;
			System.Action<float> updateImg = (float val) => {
				commonBg.Height = val;
			};
			iTween.ValueTo(CommonBG.gameObject, iTween.Hash("from", CommonBGHeight, "to", 0, "time", m_EaseTimeBGOut, "onupdate", updateImg, "oncomplete", onComplete, "easetype", m_EaseTypeBGOut));
			iTween.MoveTo (m_LocationName, iTween.Hash ("x", -m_EaseTitleLeft, "islocal", true, "time", m_EaseTimeTitleOut, "easetype", m_EaseTypeTitleOut));
		}

		/// <summary>
		/// Slides the quest list and buttons back into view after returning to this location.
		/// </summary>
		public void AnimateFromBackWard (System.Action onComplete, bool locationImageFade = true) {
			if( m_ObjWarnNoQuest != null ) {
				m_ObjWarnNoQuest.SetActive( false );
			}
			
			// 　初期状態のセットアップ
			m_WindowList.transform.localPosition = m_WindowListPos + Vector3.down * m_EaseBGDown;
			m_BtnBack.transform.localPosition = m_BtnBackPos + Vector3.down * m_EaseButtonDown; 
			m_BtnDetail.transform.localPosition = m_BtnDetailPos + Vector3.down * m_EaseButtonDown; 
			
			if( m_BtnUpdate != null ) {
				m_BtnUpdate.transform.localPosition = m_BtnUpdatePos + Vector3.down * m_EaseButtonDown; 
			}
			
			// 背景表示は直前の状態を引き継いでいるのでクイックイン
			// イベント名
			m_LocationName.transform.localPosition = m_LocationName.transform.localPosition + Vector3.left * m_EaseTitleLeft;
			// Every quest item is pushed right by m_EaseListItemRight from its current position,
			// not only the first QuestListItemTweenCount.
			foreach (var item in m_QuestListItems) {
				item.transform.localPosition = item.transform.localPosition + Vector3.right * m_EaseListItemRight;
			}
			
			// Makes the collider background fully transparent black.
			m_ColliderBG.color = new Color(0, 0, 0, 0f);
			
			// With no quests the warning is shown and the callback runs at once; the button tweens
			// below still start.
			if (m_QuestListItems.Count < 1) {
				if( m_ObjWarnNoQuest != null ) {
					m_ObjWarnNoQuest.SetActive( true );
				}
				onComplete ();
			} else {
				int dif = m_QuestListItems.Count >= QuestListItemTweenCount ? 
					QuestListItemTweenCount - 1 : m_QuestListItems.Count - 1;
				foreach (var item in m_QuestListItems.Select((v, i) => new {v, i})) {
					// Only the item at index dif calls onComplete, so with 7 quests only index 4
					// calls it and the callback runs once.
					iTween.MoveTo (item.v.gameObject, iTween.Hash ("x", 0, "islocal", true, "time", m_EaseTimeListItemIn, "delay", m_DelayTimeListItem * item.i, "easetype", m_EaseTypeListItemIn, "oncomplete", item.i == dif ? onComplete : () => {}));
				}
			}

			iTween.MoveTo(m_BtnBack.gameObject, iTween.Hash ("position", m_BtnBackPos, "islocal", true, "time", m_EaseTimeButtonIn));
			// The detail and update buttons take m_EaseTimeBGIn as their duration, while the back
			// button takes m_EaseTimeButtonIn.
			iTween.MoveTo(m_BtnDetail.gameObject, iTween.Hash ("position", m_BtnDetailPos, "islocal", true, "time", m_EaseTimeBGIn));

			if( m_BtnUpdate != null ) {
				iTween.MoveTo(m_BtnUpdate.gameObject, iTween.Hash ("position", m_BtnUpdatePos, "islocal", true, "time", m_EaseTimeBGIn));
			}
		}

		/// <summary>
		/// Moves the shared background from this location's height to the next helper view's
		/// height, keeping Height and HeightLocationImg equal throughout.
		/// </summary>
		public void AnimateLocationMoveOut ( System.Action onComplete ) {
			UI_CommonBG commonBg = CommonBG.GetComponent<UI_CommonBG>();

			System.Action<float> updateImg = (float val) => {
				commonBg.Height = val;
				commonBg.HeightLocationImg = val;
			};
			// The callback follows the background tween; the title slide runs alongside at the
			// same 0.4 timescale.
			iTween.ValueTo(CommonBG.gameObject, iTween.Hash("from", CommonBGHeight, "to", nextHelperViewInfo.CommonBGHeight, "time", m_EaseTimeBGOut * timescale, "onupdate", updateImg, "oncomplete", onComplete, "easetype", m_EaseTypeBGOut));
			iTween.MoveTo (m_LocationName, iTween.Hash ("x", -m_EaseTitleLeft, "islocal", true, "time", m_EaseTimeTitleOut * timescale, "easetype", m_EaseTypeTitleOut));
		}
		
		/// <summary>
		/// Slides every quest item left from its current x and drops the buttons below their rest
		/// positions. Durations and delays are scaled by timescale, e.g. item 3 with a 0.1 s step
		/// waits 0.12 s.
		/// </summary>
		public void AnimateToForward (System.Action onComplete) {
			Vector3 vec = Vector3.left * m_EaseListItemLeft;
			// With 3 quests dif is 2, and with 9 quests it is 4; with no quests it is -1 and no
			// tween carries the callback.
			int dif = m_QuestListItems.Count >= QuestListItemTweenCount ? 
				QuestListItemTweenCount - 1 : m_QuestListItems.Count - 1;
			foreach (var item in m_QuestListItems.Select((v, i) => new {v, i})) {
				var x = item.v.gameObject.transform.localPosition.x + vec.x;
				iTween.MoveTo (item.v.gameObject, iTween.Hash ("x", x, "islocal", true, "time", m_EaseTimeListItemOut * timescale, "delay", m_DelayTimeListItem * item.i * timescale,
				                                               "easetype", m_EaseTypeListItemOut, "oncomplete", item.i == dif ? onComplete : (System.Action)(() => {})));
			}

			iTween.MoveTo(m_BtnBack.gameObject, iTween.Hash ("position", m_BtnBackPos + Vector3.down * m_EaseButtonDown, "islocal", true, "time", m_EaseTimeButtonOut * timescale, "easetype", m_EaseTypeButtonOut));
			iTween.MoveTo(m_BtnDetail.gameObject, iTween.Hash ("position", m_BtnDetailPos + Vector3.down * m_EaseButtonDown, "islocal", true, "time", m_EaseTimeButtonOut * timescale, "easetype", m_EaseTypeButtonOut));
			if( m_BtnUpdate != null ) {
				iTween.MoveTo(m_BtnUpdate.gameObject, iTween.Hash ("position", m_BtnUpdatePos + Vector3.down * m_EaseButtonDown, "islocal", true, "time", m_EaseTimeButtonOut * timescale, "easetype", m_EaseTypeButtonOut));
			}
		}

		public void SetupDefaultPos () {
			// Running tweens are stopped first so the recorded positions are not mid-animation
			// values.
			iTween.Stop( m_BtnBack );
			iTween.Stop( m_BtnDetail );
			if( m_BtnUpdate != null ) {
				iTween.Stop( m_BtnUpdate );
			}
			// アニメーションの移動先を決めるため初期位置を記録しておく
			m_BtnBackPos = m_BtnBack.transform.localPosition;
			m_BtnDetailPos = m_BtnDetail.transform.localPosition;
			m_WindowListPos = m_WindowList.transform.localPosition;
			// The update button is optional, so its rest position is recorded only when it is
			// assigned.
			if( m_BtnUpdate != null ) {
				m_BtnUpdatePos = m_BtnUpdate.transform.localPosition;
			}
		}

		public void SetLocationName(string locationName){
			// Both name designs get the same text and width so switching designs later needs no
			// relayout.
			m_LabelName.text = m_LabelNameDesignChanged.text = locationName;
			// Same 450..600 clamp as the event-select banner, computed from the default label's
			// width.
			int wd = Mathf.Clamp(150 + m_LabelName.width, 450, 600);
			m_SpriteNameBG.width = m_SpriteNameBGDesignChanged.width = wd;
		}

		/// <summary>
		/// Restores the default banner and hides the alternate one. It returns early when the
		/// default banner is already active in the hierarchy.
		/// </summary>
		public void SetLocationNameDesignDefault(){
			if (m_SpriteNameBG.gameObject.activeInHierarchy)
				return;
			m_SpriteNameBG.gameObject.SetActive(true);
			m_SpriteNameBGDesignChanged.gameObject.SetActive(false);
		}

		/// <summary>
		/// Hides the default banner and shows the alternate one, with the given atlas sprite and a
		/// label color parsed by NGUIText.ParseColor.
		/// </summary>
		public void ChangeLocationNameDesign(UIAtlas atlas, string color, string bgName){
			m_SpriteNameBG.gameObject.SetActive(false);
			m_SpriteNameBGDesignChanged.gameObject.SetActive(true);
			m_SpriteNameBGDesignChanged.atlas = atlas;
			m_SpriteNameBGDesignChanged.spriteName = bgName;
			m_LabelNameDesignChanged.color = NGUIText.ParseColor(color);
		}


		/// <summary>
		/// Any previous texture is released first, so repeated calls hold one 1024x512 ARGB32
		/// texture with a 24-bit depth buffer.
		/// </summary>
		public void CreateRenderTexture()
		{
			this.DestroyRenderTexture();
			m_RenderTexture = new RenderTexture( 1024, 512, 24, RenderTextureFormat.ARGB32 );
		}

		public void DestroyRenderTexture()
		{
			if ( m_RenderTexture != null ) {
				GameObject.Destroy( m_RenderTexture );
				m_RenderTexture = null;
			}
		}

		/// <summary>
		/// Returns the character through CharacterManager.DePopCharacter and clears the reference,
		/// so a second call does nothing.
		/// </summary>
		public void DestoryCharacter()
		{
			if ( m_Character != null )
			{
				Singleton<CharacterManager>.I.DePopCharacter( m_Character, true );
				m_Character = null;
			}
		}
	}
}
