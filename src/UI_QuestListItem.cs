/*
 * Drives one entry in a quest list: the caller picks an Open overload, either a regular quest or a
 * co-op quest, and it fills the labels, badges, stamps, lock state, sub-mission icons and
 * constraint lines. A co-op quest is first copied into a QuestModel.Param held in m_Quest, so
 * UpdateQuestConstraintView and SetupLooks can serve both overloads. UpdateQuestConstraintView
 * must run before SetupLooks, because the atlas callback in SetupLooks restyles the description
 * rows that the constraint view built. Several assets load asynchronously. m_IsAssetLoadCompleted
 * blocks the click callback until the atlas arrives, and stamp rotation runs as a coroutine that
 * OnEnable restarts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class UI_QuestListItem : MonoBehaviour
{
	/// <summary>
	/// Vertical spacing in local units between stacked constraint rows. Row i sits this far times i
	/// above DESCRIPTION_BASE_POSITION.
	/// </summary>
	private const int QUEST_CONSTRAINT_HEIGHT = 29;

	/// <summary>
	/// Grey tint put on every button color state while the quest is locked. White restores the
	/// normal look.
	/// </summary>
	protected static readonly Color LOCKED_QUEST_COLOR = new Color (0.7f, 0.7f, 0.7f);
	protected static readonly Color SHARE_STATUS_COLOR = new Color (0.984f, 1f, 0f, 1f);

	[SerializeField] protected UIButton m_ButtonBG = null;
	[SerializeField] protected UISprite m_SpriteBG = null;
	[SerializeField] protected UISprite m_SpriteNewBG = null;
	[SerializeField] protected UISpriteAnimation m_SpriteNewShine;
	[SerializeField] protected UISprite m_SpriteClearBG = null;
	[SerializeField] protected UISprite m_SpriteClearQuestionBG = null;
	[SerializeField] protected UISprite m_SpriteRequirementBG = null;			// クエストクリア条件の背景
	[SerializeField] protected UISprite m_SpriteDescriptionBG = null;			// クエストの制約事項の背景
	[SerializeField] protected GameObject m_DescriptionLabelOriginal;
	[SerializeField] protected UISprite m_SpriteGateway;

	[SerializeField] protected GameObject m_PageName = null;					// クエスト名ページ
	[SerializeField] protected GameObject m_PageSubMissionIcon = null;			// サブミッション一覧ページ
	[SerializeField] protected GameObject m_PageSubMissionDetail = null;		// サブミッション詳細ページ
	[SerializeField] protected GameObject m_PageMainMissionDetail = null;		// メインミッション詳細ページ

	[SerializeField] protected UILabel m_LabelQuestCodeHeader = null;			// "QUEST CODE : "
	[SerializeField] protected UILabel	m_LabelQuestCode = null;					// クエストコード
	[SerializeField] protected UISprite m_LabelQuestCodeLine = null;
	[SerializeField] protected UILabel	m_LabelDifficulty = null;					// 難易度
	[SerializeField] protected UILabel	m_LabelName = null;							// クエスト名
	[SerializeField] protected UILabel	m_LabelBattlePoint = null;					// 必要戦力
	[SerializeField] protected UILabel	m_LabelMainMission = null;					// メインミッション

	/// <summary>
	/// Each sub-mission list is indexed in parallel with quest.SubMissions, so the quest needs at
	/// least as many sub-missions as each list has entries.
	/// </summary>
	[SerializeField] protected List<UISprite> m_SpriteSubMissions = null;			// サブミッション
	[SerializeField] protected List<UISprite> m_SpriteSubMissionsShines = null;		// サブミッション流れ星
	[SerializeField] protected List<UISprite> m_SpriteSubMissionsFromSubMissionDetail = null;			// サブミッション(サブミッション詳細ページから)
	[SerializeField] protected List<UISprite> m_SpriteSubMissionsFromSubMissionDetailShaines = null;	// サブミッション流れ星(サブミッション詳細ページから)

	[SerializeField] protected List<GameObject> m_SubMissionTypeDescription;		// サブミッションの説明
	[SerializeField] protected List<UISprite> m_SubMissionTypeDescriptionSprites;
	[SerializeField] protected List<UILabel> m_LabelSubMissions = null;				// サブミッションの名前達

	[SerializeField] protected UILabel m_LabelCampaign;
	[SerializeField] protected UISprite m_SpriteLocked;
	[SerializeField] private UITexture m_StampTextureImage;
	[SerializeField] private UITexture m_LockTextureImage;

	#region 討伐対象
	[SerializeField]
	private GameObject[] m_MonsterIconRoots;
	#endregion

	/// <summary>
	/// Handle of the running stamp-rotation coroutine. It is stopped before a new one starts, so
	/// only one rotation runs at a time.
	/// </summary>
	private Coroutine m_StampCoroutine = null;
	/// <summary>
	/// One entry per stamp in quest.questStampList. The textures arrive later from the async load,
	/// and the offsets are parsed at once.
	/// </summary>
	private List<QuestStampData> m_QuestStampDatas = new List<QuestStampData>(3);
	
	[SerializeField] protected UILabel m_LabelRecommendedLevel;

	/// <summary>
	/// Asset path built by SetCampaignIconName. It stays empty unless that method was called with a
	/// non-empty name before the co-op Open.
	/// </summary>
	private string m_campaignIconName = string.Empty;
	[SerializeField] private UITexture m_TextureBoostCampaign;

	[SerializeField] private UITexture[] m_GradeList = new UITexture[0];

	/// <summary>
	/// Target width and x position used by AdjustLayoutForGrade when a grade badge takes room
	/// beside a row.
	/// </summary>
	public GradeLayoutInfo m_GradeLayoutInfo;
	/// <summary>
	/// Indexed by the number of constraint rows, capped at the last entry. Larger counts are
	/// stretched further in AdjustLayoutForLineCount.
	/// </summary>
	[SerializeField] protected LayoutInfo[] m_Layouts;
	[SerializeField] private GameObject m_GradeBG;

	public ItemType m_ItemType = ItemType.Quest;
	public bool m_hasOpen = false;
	public QuestModel.Param m_Quest = null;
	public CoopQuestModel.Quest m_CoopQuest = null;
	public string m_QuestCode;

	/// <summary>
	/// Click callback. The button collider and isEnabled are switched on only when it is non-null.
	/// </summary>
	protected Action<UI_QuestListItem> m_OnButton;
	protected bool m_IsNew;

	/// <summary>
	/// False from the start of SetupLooks until the atlas callback runs. OnButton ignores ordinary
	/// clicks while it is false.
	/// </summary>
	private bool m_IsAssetLoadCompleted = true;		// リソース経由のデータ準備が完了しているかどうか

	/// <summary>
	/// Set only when the web-view button is created. OnButton opens it through NotificationManager.
	/// </summary>
	private string m_CoopQuestWebviewUrlKr;		// これが空でなければWebview表示対象クエスト

	/// <summary>
	/// Rows built by the latest UpdateQuestConstraintView. It may hold a null placeholder that
	/// counts toward the layout but has no widgets.
	/// </summary>
	private List<QuestDescription> m_DescriptList = new List<QuestDescription> ();

	#region StampTween
	/// <summary>
	/// Shared iTween name for the stamp fade tweens.
	/// </summary>
	private string m_StampTweenName = "stampanim";
	private float m_WaitTime = 1.0f;
	private float m_ChangeTime = 0.5f;

	#endregion

	public class QuestStampData
	{
		public Texture2D texture;
		public Vector2 offset;
	}

	/// <summary>
	/// Fixed layout for one constraint-row count: background height plus positions of the name and
	/// the sub-mission pages.
	/// </summary>
	[Serializable]
	public class LayoutInfo
	{
		public int SpriteBGHeight;
		public Vector3 NamePosition;
		public Vector3 SubmissionPosition;
		public Vector3 SubmissionDetailPosition;
	}

	[Serializable]
	public class GradeLayoutInfo
	{
		public int SpriteWidth;
		public float SpritePosX;
	}

	/// <summary>
	/// Position of the first constraint row, offset upward per row by QUEST_CONSTRAINT_HEIGHT.
	/// </summary>
	private static readonly Vector3 DESCRIPTION_BASE_POSITION = new Vector3 (-4.0f, -19.0f, 0.0f);

	/// <summary>
	/// Unity stops coroutines when the object is deactivated, so re-enabling restarts the stamp
	/// rotation if there is more than one stamp. It also restarts the NEW pulse.
	/// </summary>
	void OnEnable()
	{
		NewAnimation ();

		if(m_QuestStampDatas != null && 1 < m_QuestStampDatas.Count)
		{
			if(m_StampCoroutine != null)
			{
				StopCoroutine(m_StampCoroutine);
				m_StampCoroutine = null;
			}

			m_StampCoroutine = StartCoroutine(QuestStampUpdate());
		}
	}

	/// <summary>
	/// The button colors always follow bLocked. The downloaded lock texture replaces the generic
	/// lock sprite only when the quest asks for it and the texture widget exists.
	/// </summary>
	public virtual void SetLockedQuest(bool bLocked)
	{
		if (m_ButtonBG != null)
		{
			m_ButtonBG.disabledColor 	= (bLocked)? LOCKED_QUEST_COLOR : Color.white;
			m_ButtonBG.defaultColor 	= (bLocked)? LOCKED_QUEST_COLOR : Color.white;
			m_ButtonBG.hover 			= (bLocked)? LOCKED_QUEST_COLOR : Color.white;
			m_ButtonBG.UpdateColor(false, true);
		}

		bool bTexLock = false;

		if (m_Quest != null)
		{
			// bTexLock records that the texture took over, so the sprite below stays hidden and
			// the two lock visuals never show together.
			if (bLocked && m_Quest.IsDlLockIcon() && m_LockTextureImage != null)
			{
				bTexLock = true;
				m_LockTextureImage.gameObject.SetActive(bLocked);
			}
		}

		if (m_SpriteLocked != null)
		{
			m_SpriteLocked.gameObject.SetActive(bLocked && !bTexLock);
		}
	}

	/// <summary>
	/// Hides the label when there is no quest or the recommend text is null or empty. Otherwise it
	/// shows the text as given.
	/// </summary>
	public void SetRecommendedLevel()
	{
		if (m_LabelRecommendedLevel != null)
		{
			if (m_Quest == null || string.IsNullOrEmpty(m_Quest.recommend))
			{
				m_LabelRecommendedLevel.gameObject.SetActive(false);
			}
			else
			{
				m_LabelRecommendedLevel.gameObject.SetActive(true);
				m_LabelRecommendedLevel.text = m_Quest.recommend;
			}
		}
	}

	/// <summary>
	/// Regular-quest entry point. It stores the quest, code and callback, fills every widget, and
	/// starts the async loads for stamps, the lock icon and the atlas.
	/// </summary>
	public virtual void Open(QuestModel.Param quest, string questCode, System.Action<UI_QuestListItem> onButton = null)
	{
		m_Quest = quest;
		m_QuestCode = questCode;
		m_OnButton = onButton;

		// Without a callback the background button can neither be hit nor look enabled.
		m_ButtonBG.collider.enabled 			= m_OnButton != null;
		m_ButtonBG.isEnabled 				= m_OnButton != null;

		if (quest.IsHideQuestLabel)
		{
			m_LabelQuestCode.gameObject.SetActive(false);
		}
		else
		{
			m_LabelQuestCode.gameObject.SetActive(true);
			m_LabelQuestCode.text = m_QuestCode;
		}
		m_LabelName.text					= quest.name;
		m_LabelMainMission.text				= string.Format(Singleton<MessageManager>.I.GetMessage( Message.Common_msg.QUEST_CLEAR_CONDITION),quest.clearRequirement);
		m_LabelCampaign.text				= quest.campaignDesc;

		SetRecommendedLevel();

		InitBoostCampaign();
		SetLockedQuest(false);

		UpdateQuestConstraintView (quest);

		// Each icon shows the cleared sprite if its matching sub-mission is cleared, else the
		// quest's own icon name. The shine objects show only for cleared ones.
		var subMissions = quest.SubMissions;
		foreach (var set in m_SpriteSubMissions.Select((v, i) => new { v, i }))
		{
			set.v.spriteName = (subMissions[set.i].IsCleared) ? "icn_bonus_s_on" : quest.SubMissionIconName;
		}

		foreach (var set in m_SpriteSubMissionsShines.Select((v, i) => new { v, i }))
		{
			set.v.gameObject.SetActive(subMissions[set.i].IsCleared);
		}

		foreach (var set in m_SpriteSubMissionsFromSubMissionDetail.Select((v, i) => new { v, i }))
		{
			set.v.spriteName = (subMissions[set.i].IsCleared) ? "icn_bonus_s_on" : quest.SubMissionIconName;
		}

		foreach (var set in m_SpriteSubMissionsFromSubMissionDetailShaines.Select((v, i) => new { v, i }))
		{
			set.v.gameObject.SetActive(subMissions[set.i].IsCleared);
		}

		foreach (var set in m_LabelSubMissions.Select((v, i) => new { v, i }))
		{
			set.v.text = subMissions[set.i].name.Replace ("\n", string.Empty);
		}

		// subMissionType is 1-based: type 2 shows description index 1, and types outside the list
		// range show none.
		for(int i = 0; i < m_SubMissionTypeDescription.Count; ++i)
			m_SubMissionTypeDescription[i].SetActive(i == quest.subMissionType - 1);

		// The first sub-mission icon sits at x 80. Its y is 15 for the RANDOM type and 10 for the
		// others.
		int posOffset = (quest.SubMissionType == (QuestModel.Param.SmType.RANDOM) ? 15 : 10);
		m_SpriteSubMissions[0].transform.localPosition = new Vector3(80, posOffset, 0);

		// NEWバナー
		m_IsNew = quest.QuestStatus == QuestModel.Param.Status.New;
		// Showing a NEW quest records in the common save data that the player has now seen it.
		if (m_IsNew)
		{
			Singleton<GlobalDataManager>.I.m_CommonSaveData.AddUserDidDispNewQuestList (quest);
		}
		m_SpriteNewBG.gameObject.SetActive(m_IsNew);
		m_SpriteClearBG.gameObject.SetActive(quest.IsClearedComplete);
		m_SpriteClearQuestionBG.gameObject.SetActive(quest.IsClearedHalfway);


		// ゲートウェイバナー
		m_SpriteGateway.gameObject.SetActive(false);

		// スタンプ
		m_StampTextureImage.mainTexture = null;
		m_StampTextureImage.gameObject.SetActive(false);

		// Multi-stamp path. Each stamp gets an entry with a parsed offset, and all image paths go
		// out in one async request.
		if(0 < quest.questStampList.Count)
		{
			m_StampTextureImage.alpha = 1.0f;

			var stampPaths = new string[quest.questStampList.Count];

			for( int i = 0; i < quest.questStampList.Count; ++i )
			{
				var data = new QuestStampData();

				var stamp = quest.questStampList[i];

				if(!string.IsNullOrEmpty(stamp.stampImg))
				{
					stampPaths[i] = QuestModel.Param.GetStampImagePath( stamp.stampImg );
				}

				var offsetPos = Vector2.zero;

				// The offset is an "x,y" integer pair: "12,-5" gives (12,-5). An empty string or
				// one without exactly two parts keeps (0,0).
				if(!string.IsNullOrEmpty ( stamp.stampOffset ) )
				{
					var spPos = stamp.stampOffset.Split(',');

					if( spPos.Length == 2 )
					{
						offsetPos.x = int.Parse( spPos[0] );
						offsetPos.y = int.Parse( spPos[1] );
					}
				}

				data.offset = offsetPos;

				m_QuestStampDatas.Add(data);
			}

			if(stampPaths != null)
			{
				Singleton<ResourceManager>.I.LoadAsyncRequest(stampPaths.ToList(),
				                                              this,
				                                              (AssetsModel asset) => {
					// The this-check covers the item being destroyed before the load returns.
					// Textures are matched back to entries by their path in asset.results.
					if(this!=null && asset != null && asset.results != null)
					{
						for( int i = 0; i < stampPaths.Length; ++i )
						{
							m_QuestStampDatas[i].texture = asset.results[ stampPaths[i] ].asset as Texture2D;
						}

						m_StampTextureImage.mainTexture = m_QuestStampDatas[0].texture;
						m_StampTextureImage.transform.localPosition = m_QuestStampDatas[0].offset;
						m_StampTextureImage.gameObject.SetActive(true);
						m_StampTextureImage.MakePixelPerfect();

						// The first stamp is shown at once, and rotation starts only when there
						// are two or more.
						if(1 < m_QuestStampDatas.Count)
						{
							if(m_StampCoroutine != null)
							{
								StopCoroutine(m_StampCoroutine);
								m_StampCoroutine = null;
							}
							
							m_StampCoroutine = StartCoroutine( QuestStampUpdate() );
						}
					}
				},
				true);
			}
		}
		else
		{	// 旧仕様(並列処理しないリソースを二度読むのでメモリの観点から非推奨)
			// 座標調整
			Vector3 offsetPos = m_StampTextureImage.gameObject.transform.localPosition;
			// Single-stamp path: the offset keeps the current z, and an empty offset string puts
			// the stamp at x 0, y 0.
			if (!string.IsNullOrEmpty(quest.stampOffset))
			{
				string[] spPos = quest.stampOffset.Split(',');
				if (spPos.Length == 2)
				{
					offsetPos.x = int.Parse(spPos[0]);
					offsetPos.y = int.Parse(spPos[1]);
				}
			}
			else
			{
				offsetPos.x = 0f;
				offsetPos.y = 0f;
			}
			m_StampTextureImage.gameObject.transform.localPosition = offsetPos;

			// The texture is shown only after the load, and only if the widget still exists.
			if (quest.stampImg != string.Empty)
			{
				Singleton<ResourceManager>.I.LoadAsyncRequest(QuestModel.Param.GetStampImagePath(quest.stampImg), this, (AssetModel asset)=>{
					if (m_StampTextureImage != null)
					{
						m_StampTextureImage.mainTexture = asset.asset as Texture2D;
						m_StampTextureImage.gameObject.SetActive(true);
						m_StampTextureImage.MakePixelPerfect();
					}

				}, true);
			}
		}
		
		// The lock texture loads only for locked event quests that use a downloaded icon.
		// SetLockedQuest decides whether it is shown.
		if (quest.IsLockedEvent() && quest.IsDlLockIcon())
		{
			Singleton<ResourceManager>.I.LoadAsyncRequest(QuestModel.Param.GetLockImagePath(quest.lockIconName), this, (AssetModel asset)=> {

				if (m_LockTextureImage != null)
				{
					m_LockTextureImage.mainTexture = asset.asset as Texture2D;
					m_LockTextureImage.MakePixelPerfect();
				}

			}, true);
		}

		// 討伐対象アイコン
		InitMonsterIcons(quest.monsterIconImg);

		NewAnimation();
		SetupLooks();

		// [FIX:0000998] 手動でのオートプレイNG表示
		if (quest.autoMode == 2)
		{
			// autoMode 2 adds a prefab loaded from Resources under the parent of the quest-code
			// header, at local (-80, 50, 0) with unit scale.
			GameObject sobj = (GameObject)Instantiate(Resources.Load("UI/Prefabs/UI_KR/No AutoMode"));
			sobj.transform.parent = m_LabelQuestCodeHeader.gameObject.transform.parent;
			sobj.transform.SetLocalPosition(-80,50,0);
			sobj.transform.SetLocalScaleOne();
		}
	}

	/// <summary>
	/// Co-op entry point. It copies the co-op fields into a fresh QuestModel.Param so the shared
	/// layout and styling code reads m_Quest in the same way as for regular quests.
	/// </summary>
	public void Open(CoopQuestModel.Quest quest, System.Action<UI_QuestListItem> onButton = null, bool isShowStatus = true)
	{
		// Relabels the battle-point caption in the main-mission page with fixed text when that
		// child exists.
		Transform battle_point = m_PageMainMissionDetail.transform.FindChild ("Label Battle Point");
		if (battle_point != null) 
		{
			battle_point.GetComponent<UILabel> ().text = "획득BP";
		}

		QuestModel.Param parameter = new QuestModel.Param();
		parameter.questId 			= quest.questId;
		parameter.locationId 		= quest.listId;
		parameter.name 				= quest.name;
		parameter.clearRequirement 	= quest.clearRequirement;
		parameter.tips 				= quest.tips;
		parameter.hcText 			= quest.hcText;
		parameter.dispRestCount 	= quest.dispRestCount;
		parameter.eventInfo 		= quest.eventInfo;
		parameter.bestPoint 		= quest.bestPoint;
		parameter.bestPointFormat 	= quest.bestPointFormat;

		parameter.imgAtlasPath		= quest.imgAtlasPath;
		parameter.imgSpriteBG 		= quest.imgSpriteBG;
		parameter.imgRequirementBG 	= quest.imgRequirementBG;
		parameter.imgDescriptionBG 	= quest.imgDescriptionBG;
		parameter.imgTitleLine 		= quest.imgTitleLine;
		parameter.imgSubMissionDescription = quest.imgSubMissionDescription;

		parameter.colorLabelName 					= quest.colorLabelName;
		parameter.colorLabelTitleDifficulty 		= quest.colorLabelTitleDifficulty;
		parameter.colorLabelTitleQuestCode 			= quest.colorLabelTitleQuestCode;
		parameter.colorLabelMainMissions 			= quest.colorLabelMainMissions;
		parameter.colorLabelSubMissions 			= quest.colorLabelSubMissions;
		m_Quest = parameter;
		m_CoopQuest		 			= quest;
		m_OnButton 			= onButton;

		// As in the regular overload, the button is usable only when a callback is supplied.
		m_ButtonBG.collider.enabled 			= m_OnButton != null;
		m_ButtonBG.isEnabled 				= m_OnButton != null;

		m_LabelName.width = 490;
		m_LabelName.text 		= quest.name;
		m_LabelBattlePoint.transform.parent.gameObject.SetActive(true);
		m_LabelBattlePoint.text = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.QUEST_BATTLE_POINT), quest.teamBp.ToString());
		m_LabelMainMission.text = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.QUEST_CLEAR_CONDITION), quest.clearRequirement);

		m_LabelCampaign.text = quest.campaignDesc;

		SetRecommendedLevel();

		InitBoostCampaign();

		// The restriction is copied field by field into a new QuestRestrict on the copied param.
		if (quest.restrict != null)
		{
			QuestRestrict restrict = new QuestRestrict();
			restrict.id = quest.restrict.id;
			restrict.mainType = quest.restrict.mainType;
			restrict.subType = quest.restrict.subType;
			restrict.checkVal = quest.restrict.checkVal;
			restrict.text = quest.restrict.text;
			m_Quest.restrict = restrict;
		}

		// Existing monster data on the param is replaced, not merged. Empty co-op monster data
		// leaves it untouched.
		if (quest.monsterData != null && quest.monsterData.Count() > 0)
		{
			if (m_Quest.monsterData == null)
			{
				m_Quest.monsterData = new List<QuestModel.Param.MonsterInfo>();
			}

			m_Quest.monsterData.Clear();
			m_Quest.monsterData.AddRange(quest.monsterData);
		}

		// Co-op items hide the sub-mission icon page and the quest code, and show difficulty
		// instead.
		UpdateQuestConstraintView (m_Quest);

		m_PageSubMissionIcon.gameObject.SetActive(false);
		m_LabelQuestCodeHeader.gameObject.SetActive(false);
		m_LabelQuestCode.gameObject.SetActive(false);

		// The difficulty number is followed by a space and one star message per level. Difficulty
		// 3 gives "3 " plus three stars, and 0 gives "0 ".
		string diff = string.Empty;
		diff = quest.difficulty + " ";
		for (int i = 0; i < quest.difficulty; i++)
			diff += Singleton<MessageManager>.I.GetMessage(Message.Common_msg.QUEST_DIFFICULTY_STAR);
		m_LabelDifficulty.gameObject.SetActive(true);
		m_LabelDifficulty.text = diff;

		// ゲートウェイバナー
		m_SpriteGateway.gameObject.SetActive (true);

		// NEWバナー
		if (isShowStatus)
		{
			// With isShowStatus false, both the NEW and clear badges are hidden. The cleared badge
			// covers both the halfway and complete states.
			m_IsNew = quest.QuestStatus == QuestModel.Param.Status.New;
			if (m_IsNew)
			{
				Singleton<GlobalDataManager>.I.m_CommonSaveData.AddUserDidDispNewCoopQuestList (quest);
			}

			bool cleard = quest.QuestStatus == QuestModel.Param.Status.ClearedHalfway
				|| quest.QuestStatus == QuestModel.Param.Status.ClearedComplete;

			m_SpriteNewBG.gameObject.SetActive (m_IsNew);
			m_SpriteClearBG.gameObject.SetActive (cleard);
		}
		else
		{
			m_SpriteNewBG.gameObject.SetActive (false);
			m_SpriteClearBG.gameObject.SetActive (false);
		}
		m_SpriteClearQuestionBG.gameObject.SetActive(false);

		// Shows the campaign texture only if SetCampaignIconName ran earlier and the resource
		// loads.
		LoadBoostCampaign();

		NewAnimation();
		SetupLooks();

		// 韓国で報酬URLが指定された場合、チョアヨサービスから公式ページを開けるようにする
		if (Singleton<GlobalDataManager>.I.m_Player.info.showCoopRewardFlagKr
		    && !String.IsNullOrEmpty (quest.rewardURLKr))
		{
			// The button is placed under the "Sprite BG/Top Info" child at local (260, 15, 0).
			var parent = transform.Find( "Sprite BG/Top Info");

			var webviewButton = (GameObject)Instantiate(Resources.Load("UI/Prefabs/UI_KR/UI_CoopQuestWebviewButtonKr"));
			webviewButton.transform.parent = parent;
			webviewButton.transform.SetLocalPosition( 260, 15, 0 );
			webviewButton.transform.SetLocalScaleOne();
			// This name must match the case label in OnButton, or the click falls through to the
			// ordinary callback.
			webviewButton.name = "UI_CoopQuestWebviewButtonKr";
			webviewButton.SetActive(true);

			m_CoopQuestWebviewUrlKr = quest.rewardURLKr;

			// Sends the button's click message to this object, so the handler in OnButton receives
			// it.
			UIButtonMessage btnMessage = webviewButton.GetComponent<UIButtonMessage> ();
			btnMessage.target = gameObject;

			// チョアヨ向けに本来ある遷移ボタンを隠す
			m_SpriteGateway.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Applies the quest's custom atlas sprites asynchronously and its label colors synchronously.
	/// Null colors or empty sprite names keep the prefab defaults.
	/// </summary>
	private void SetupLooks()
	{
		// abトラブルの事例によるとAtlasは関連するタイミングの直前にすら読もうとすると
		// テクスチャが正常に表示されないっぽいケースがあるため、InitObjectでの処理は都合が悪いかもしれない、
		m_IsAssetLoadCompleted = false;
		var assetPath = m_Quest.GetImageAtlasPath();
		if (!string.IsNullOrEmpty(assetPath))
		{
			// The callback also restyles the description rows, so it relies on m_DescriptList
			// already being filled by UpdateQuestConstraintView.
			Singleton<ResourceManager>.I.LoadAsyncRequest(assetPath, this, (AssetModel asset) =>
			{
				m_IsAssetLoadCompleted = true;

				var prefab = asset.asset as GameObject;
				var atlas = prefab.GetComponent<UIAtlas>();

				SetupSprite(atlas, m_SpriteBG, m_Quest.GetImgSpriteBG());
				SetupSprite(atlas, m_SpriteRequirementBG, m_Quest.GetImgRequirementBG());
				SetupSprite(atlas, m_SpriteDescriptionBG, m_Quest.GetImgDescriptionBG());
				SetupSprite(atlas, m_LabelQuestCodeLine, m_Quest.GetImgTitleLine());

				// Custom sub-mission icons apply only when the quest defines an "on" sprite name.
				if (!string.IsNullOrEmpty(m_Quest.GetImgSubMissionOn()))
				{
					SetupSubMissionIconLooks(atlas);
				}

				SetupSpriteColor(m_LabelQuestCodeLine, m_Quest.GetColorLabelTitleQuestCode());

				foreach (var sp in m_SubMissionTypeDescriptionSprites)
				{
					SetupSprite(atlas, sp, m_Quest.GetImgSubMissionDescription());
				}

				// Null placeholders in the row list are skipped because they have no sprite.
				foreach (var quest in m_DescriptList)
				{
					if (quest == null)
					{
						continue;
					}
					SetupSprite(atlas, quest.sprite, m_Quest.GetImgDescriptionBG());
				}
			}, true);
		}
		else
		{
			m_IsAssetLoadCompleted = true;
		}

		// Main-mission color goes to every label under the detail page, including inactive ones.
		// Sub-mission color goes to each sub-mission name label.
		SetupLabelColor(m_LabelName, m_Quest.GetColorLabelName());
		SetupLabelColor(m_LabelQuestCodeHeader, m_Quest.GetColorLabelTitleQuestCode());
		SetupLabelColor(m_LabelQuestCode, m_Quest.GetColorLabelTitleQuestCode());
		SetupLabelColor(m_LabelDifficulty, m_Quest.GetColorLabelTitleDifficult());
		var mainColor = m_Quest.GetColorLabelMainMission();
		if (mainColor != null)
		{
			foreach (var label in m_PageMainMissionDetail.GetComponentsInChildren<UILabel>(true))
			{
				SetupLabelColor(label, mainColor);
			}
		}

		Color? subColor = m_Quest.GetColorLabelSubMission();
		if (subColor != null)
		{
			foreach (var label in m_LabelSubMissions)
			{
				SetupLabelColor(label, subColor);
			}
		}
	}

	/// <summary>
	/// Uses the on or off sprite per sub-mission for both the icon list and the detail-page list.
	/// It assumes both lists have equal length and are covered by SubMissions.
	/// </summary>
	private void SetupSubMissionIconLooks(UIAtlas atlas)
	{
		for (int i = 0; i < m_SpriteSubMissions.Count; ++i)
		{
			var sprite = m_Quest.SubMissions[i].IsCleared ? m_Quest.GetImgSubMissionOn() : m_Quest.GetImgSubMissionOff();
			SetupSprite(atlas, m_SpriteSubMissions[i], sprite);
			SetupSprite(atlas, m_SpriteSubMissionsFromSubMissionDetail[i], sprite);
		}
	}

	public void Open(string name, string questCode, System.Action<UI_QuestListItem> onButton = null)
	{
	}

	/**
	 * @brief 討伐対象アイコンの生成
	 * @param monsterIcons パラメータ文字列
	 * @return none
	 */
	protected void InitMonsterIcons(string monsterIcons)
	{
		// Nothing is created when there are no root slots or no icon string.
		if(m_MonsterIconRoots == null || m_MonsterIconRoots.Length == 0){
			return;
		}

		if(string.IsNullOrEmpty(monsterIcons)){
			//クエストの相互チェック漏れ
			return;
		}

		// The string holds '|'-separated monster ids. Ids beyond the number of slots are dropped.
		var split = monsterIcons.Split('|');
		if(Util.Empty(split)){
			//クエストの相互チェック漏れ
			return;
		}

		for(int i=0; i<split.Length; ++i) {

			if(i >= m_MonsterIconRoots.Length) {
				break;
			}

			// A non-numeric entry is skipped but still uses its slot. With "101|abc|103" and three
			// roots, 101 goes to root 2, 103 to root 0, and root 1 stays empty.
			int monsterID = 0;
			if( !int.TryParse(split[i], out monsterID) ){
				continue;
			}

			// The order is reversed over min(id count, roots). With two roots and three ids the
			// loop stops at i 2, and i 0 and 1 map to roots 1 and 0.
			var rootObj = m_MonsterIconRoots[GetMonsterIconPosition(Mathf.Min(split.Length, m_MonsterIconRoots.Length), i)].gameObject;

			var icon = UI_Util.CreateUI<UI_MonsterIcon>(rootObj.transform);

			var info = new QuestModel.Param.MonsterInfo();
			info.id = monsterID;

			icon.SetMonsterInfo(info);
			icon.SetIconSize(64);
			icon.SetRequestEnable( true );
			icon.Setup();
		}
	}

	/**
	 * @brief 並び順を反転させて返す
	 * @param iconsLength アイコン総数
	 * @param index アイコンのインデックス
	 * @return none
	 */
	private int GetMonsterIconPosition(int iconsLength, int index)
	{
		// count 3: index 0 gives 2 and index 2 gives 0. The clamps keep the result within 0 to
		// count-1 for any index.
		int pos = iconsLength - index - 1;
		pos = Mathf.Min(pos, iconsLength - 1);
		pos = Mathf.Max(pos, 0);
		return pos;
	}

	/// <summary>
	/// The height comes from the background sprite, which AdjustLayoutForLineCount sizes according
	/// to the constraint rows.
	/// </summary>
	public virtual int GetHeight()
	{
		return m_SpriteBG.height;
	}

	#region NEW_Animation
	/// <summary>
	/// Only a NEW item pulses. Open and OnEnable both call this.
	/// </summary>
	public void NewAnimation()
	{
		if (m_IsNew)
			NewAnimation(m_SpriteNewBG.gameObject, m_SpriteNewShine);
	}

	/// <summary>
	/// Runs a loop: squash to (1.25, 0.5), spring to unit scale in 0.75 s, reset the shine, wait 2
	/// s, snap back in 0.01 s, and repeat.
	/// </summary>
	public void NewAnimation(GameObject obj, UISpriteAnimation spriteAnimation)
	{
		// Stopping the named tween first keeps repeated calls from stacking parallel loops on the
		// same object.
		iTween.StopByName(obj, "NewAnimation");

		Vector3 startScale = new Vector3(1.25f, 0.5f, 1.0f);				

		Action endAction = ()=>
		{
			spriteAnimation.Reset();
			Action nextAction = () => NewAnimation(obj, spriteAnimation);
			iTween.ScaleTo(obj, iTween.Hash("name", "NewAnimation", "scale", startScale, "islocal", true, "time", 0.01f, "delay", 2.0f, "oncomplete", nextAction));
		};
		obj.transform.localScale = startScale;
		iTween.ScaleTo(obj, iTween.Hash("name", "NewAnimation", "scale", Vector3.one, "islocal", true, "time", 0.75f, "easetype", iTween.EaseType.easeOutElastic, "oncomplete", endAction));
	}
	#endregion

	/// <summary>
	/// A null atlas or an empty name leaves the sprite as it was in the prefab.
	/// </summary>
	private void SetupSprite(UIAtlas atlas, UISprite sprite, string spriteName)
	{
		if (atlas == null || string.IsNullOrEmpty(spriteName))
		{
			return;
		}

		sprite.atlas = atlas;
		sprite.SetSprite(spriteName);
	}

	private void SetupSpriteColor(UISprite sprite, Color? color)
	{
		if (color != null)
		{
			sprite.color = (Color)color;
		}
	}

	/// <summary>
	/// A null color keeps the label's existing color.
	/// </summary>
	private void SetupLabelColor(UILabel label, Color? color)
	{
        if (color != null)
        {
            label.color = (Color)color;
        }
	}

	/// <summary>
	/// Name mode shows the name, main-mission and sub-mission icon pages, and SubMission shows only
	/// the sub-mission detail page. Max hides all four.
	/// </summary>
	public virtual void ChangeViewMode(ViewMode mode)
	{
		m_PageName.gameObject.SetActive((mode == ViewMode.Name));						// クエスト名ページ
		m_PageMainMissionDetail.gameObject.SetActive((mode == ViewMode.Name));		// メインミッション詳細ページ
		m_PageSubMissionIcon.gameObject.SetActive((mode == ViewMode.Name)); 			// サブミッション一覧ページ
		m_PageSubMissionDetail.gameObject.SetActive((mode == ViewMode.SubMission));	// サブミッション詳細ページ
	}

	/// <summary>
	/// Receives clicks by object name. Any name other than the web-view button counts as the main
	/// button.
	/// </summary>
	void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name) {
		
		//Webviewクエストボタン
		case "UI_CoopQuestWebviewButtonKr":
			
			if( !string.IsNullOrEmpty(m_CoopQuestWebviewUrlKr )){

				Singleton<NotificationManager>.I.Open(m_CoopQuestWebviewUrlKr, null,  true );
			}
			break;
		
		default:
			
			// Clicks are dropped until the atlas from SetupLooks has loaded.
			if (m_OnButton != null && m_IsAssetLoadCompleted )
			{
				m_OnButton(this);
			}

			break;
		}
	}

	/// <summary>
	/// Resets the campaign texture to hidden and empty before each fill. Only LoadBoostCampaign
	/// shows it again.
	/// </summary>
	private void InitBoostCampaign()
	{
		m_TextureBoostCampaign.gameObject.SetActive(false);
		m_TextureBoostCampaign.mainTexture = null;
	}

	/// <summary>
	/// Loads synchronously. A missing name or texture leaves the widget hidden.
	/// </summary>
	private void LoadBoostCampaign()
	{
		if(string.IsNullOrEmpty( m_campaignIconName ))
		{
			return;
		}

		var texture = Singleton<ResourceManager>.I.Load( m_campaignIconName ) as Texture;

		if(texture == null)
		{
			return;
		}

		m_TextureBoostCampaign.mainTexture = texture;
		m_TextureBoostCampaign.gameObject.SetActive(true);
	}

	/// <summary>
	/// Empty names are ignored, so an earlier path stays in place.
	/// </summary>
	public void SetCampaignIconName(string iconName)
	{

		if (string.IsNullOrEmpty (iconName) == true)
		{
			return;
		}

		m_campaignIconName = AssetModel.CoopQuest.GetCampaignIconAssetPath (iconName);
	}

	/// <summary>
	/// Shows the grade badge, then rebuilds the stack of constraint rows from the quest fields and
	/// sizes the item to fit.
	/// </summary>
	public void UpdateQuestConstraintView(QuestModel.Param quest)
	{
		m_GradeBG.SetActive (false);
		for (int i = 0; i < m_GradeList.Length; ++i)
		{
			m_GradeList[i].gameObject.SetActive(false);
		}

		//初期状態は-2なのでTournament以外で-2以下の時階級章非表示のため処理する。
		int besttGradeNum = quest.bestRank;
		bool isDispGrade = besttGradeNum > -2 && quest.IsTournament == false;
		if (isDispGrade)
		{
			m_GradeBG.SetActive (true);
			// A rank of -1 shows only the grade background. Ranks from 0 up to the list length
			// pick one badge.
			if (besttGradeNum > -1 && besttGradeNum < m_GradeList.Length)
			{
				m_GradeList[besttGradeNum].gameObject.SetActive(true);
			}
		}

		// The rows are added in a fixed order: situation, rest count or restriction, handicap or
		// event money, best score, best time, a placeholder, support text.
		m_DescriptList.Clear ();

		if (string.IsNullOrEmpty (quest.situationText) == false)
		{
			m_DescriptList.Add (CreateDescription (quest.situationText));
		}

		// A rest-count text takes precedence. The restriction line appears only when there is
		// none.
		if (string.IsNullOrEmpty (quest.dispRestCount) == false)
		{
			m_DescriptList.Add (CreateDescription (quest.dispRestCount));
		}
		else if (quest.restrict != null && string.IsNullOrEmpty(quest.restrict.text) == false)
		{
			string condition = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.QUEST_RESTRICT_CONDITION), quest.restrict.text);
			m_DescriptList.Add (CreateDescription (condition));
		}

		if (string.IsNullOrEmpty (quest.hcText) == false)
		{
			// HCクエスト
			string condition = string.Format (Singleton<MessageManager>.I.GetMessage (Message.Common_msg.QUEST_HANDIDCAP_DESCRIPTION), quest.hcText);
			m_DescriptList.Add (CreateDescription (condition));
		}
		else if (quest.needEventMoney > 0)
		{
			// ハウスイベント
			if (string.IsNullOrEmpty(quest.needEventMoneyFormat) == false)
			{
				var eventMoneyText = quest.needEventMoneyFormat;
				m_DescriptList.Add (CreateDescription (eventMoneyText));
			}
			else
			{
				// Without a preformatted text, the amount line is red when the share-house status
				// is missing or holds less event money than needed.
				var eventMoneyText = string.Format (Singleton<MessageManager>.I.GetMessage (Message.Common_msg.SHAREHOUSE_USE_EVENT_MONEY), quest.needEventMoney);

				var color = SHARE_STATUS_COLOR;
				var shareStatus = Singleton<GlobalDataManager>.I.ShareHouseStatus;
				if (shareStatus == null || shareStatus.eventMoney < quest.needEventMoney)
				{
					color = Color.red;
				}

				m_DescriptList.Add (CreateDescription (eventMoneyText, label => {
					label.color = color;
				}));
			}
		}

		// ベストスコア表示は他の要素より先に並べる。
		QuestDescription bestPointDescription = null;
		if (string.IsNullOrEmpty (quest.bestPointFormat) == false)
		{
			bestPointDescription = CreateDescription (quest.bestPointFormat);
		}
		else if (quest.bestPoint > -1)
		{
			string finishedBPoint = string.Format (Singleton<MessageManager>.I.GetMessage (Message.Common_msg.QUEST_BESTPOINT_COND), quest.bestPoint);
			bestPointDescription = CreateDescription (finishedBPoint);
		}

		// The sub-score row is reparented onto the best-score sprite at its origin with its own
		// sprite hidden. It shares that row and aligns its label to the right.
		if (bestPointDescription != null)
		{
			if (string.IsNullOrEmpty (quest.subScore) == false)
			{
				var subScoreDescription = CreateDescription (quest.subScore, label => {
					label.supportEncoding = quest.useEncodingSupportText;
					label.color = Color.white;
				});

				if(isDispGrade)
				{
					// 階級表示の場合、階級用レイアウトに合わせる
					AdjustLayoutForGrade(subScoreDescription.sprite, subScoreDescription.label);
				}

				subScoreDescription.sprite.enabled = false;
				subScoreDescription.sprite.transform.parent = bestPointDescription.sprite.transform;
				subScoreDescription.sprite.transform.localPosition = Vector3.zero;
				subScoreDescription.label.pivot = UIWidget.Pivot.Right;
			}

			m_DescriptList.Add (bestPointDescription);
		}

		// -1 hides the row and 0 shows a dash. Otherwise 83456 ms gives m 1, s 23, hundredths 45,
		// which reads 01:23.45.
		int bestTimeMs = quest.bestTime;
		if (bestTimeMs > -1)
		{
			string bestTimeFormat = "BEST RECORD: -";
			if (bestTimeMs > 0)
			{
				int m = (int)(bestTimeMs / 1000 / 60f);
				int s = (int)(bestTimeMs / 1000) % 60;
				int ms100 = (int)((float)bestTimeMs / 1000 * 100) % 100;
				bestTimeFormat = string.Format("BEST RECORD: {0:D2}:{1:D2}.{2:D2}", m, s, ms100);
			}
			m_DescriptList.Add (CreateDescription (bestTimeFormat));
		}

		// The null placeholder ensures that a grade-only quest still gets the layout for one row.
		if (isDispGrade && m_DescriptList.Count == 0)
		{
			m_DescriptList.Add (null);
		}

		if (string.IsNullOrEmpty (quest.supportText) == false)
		{
			m_DescriptList.Add (CreateDescription (quest.supportText, label => {
				label.supportEncoding = quest.useEncodingSupportText;
				label.color = Color.white;
			}));
		}

		// Runs after every row exists, because positions and layout depend on the final count.
		AdjustLayoutForLineCount (m_DescriptList, isDispGrade);

		// Hides the template after cloning. Clones are activated individually in
		// CreateDescription.
		m_DescriptionLabelOriginal.SetActive (false);
	}

	/// <summary>
	/// Clones the row template as a sibling with the template's scale and position. The optional
	/// setup action runs only when the clone has a label.
	/// </summary>
	private QuestDescription CreateDescription(string description, Action<UILabel> setupLabel = null)
	{
		GameObject descriptionObject = (GameObject)Instantiate(m_DescriptionLabelOriginal);
		descriptionObject.SetActive (true);

		Transform descriptionTransform = descriptionObject.transform;
		Transform parent = m_DescriptionLabelOriginal.transform;

		descriptionTransform.parent = parent.parent;
		descriptionTransform.localScale = parent.localScale;
		descriptionTransform.localPosition = parent.localPosition;

		QuestDescription desc = new QuestDescription ();
		desc.sprite = descriptionObject.GetComponent<UISprite> ();
		UILabel label = descriptionObject.GetComponentInChildren<UILabel>();
		desc.label = label;
		if (label != null)
		{
			label.text = description;
			if (setupLabel != null)
			{
				setupLabel (label);
			}
		}

		return desc;
	}

	/// <summary>
	/// Places row i at DESCRIPTION_BASE_POSITION plus QUEST_CONSTRAINT_HEIGHT times i upward, so
	/// row 2 lands at (-4, 39, 0).
	/// </summary>
	private void AdjustLayoutForLineCount(List<QuestDescription> list, bool isDispGrade)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			QuestDescription desc = list [i];
			if (desc == null)
			{
				continue;
			}

			var sprite = desc.sprite;
			sprite.transform.localPosition = Vector3.zero + (Vector3.up * QUEST_CONSTRAINT_HEIGHT * i) + DESCRIPTION_BASE_POSITION;
			if (isDispGrade)
			{
				AdjustLayoutForGrade (sprite, desc.label);
			}
		}

		// With a grade shown, the requirement background gets a fixed sprite and one extra unit of
		// width.
		if (isDispGrade)
		{
			m_SpriteRequirementBG.spriteName = "pl_nquest7";
			AdjustLayoutForGrade (m_SpriteRequirementBG, m_LabelMainMission, 1);
		}

		// Layout index = min(count, Layouts length - 1). With 4 layouts and 5 rows it uses layout
		// 3, and oversize 2 adds 60 to the height and moves the detail page down by 20.
		int layoutIndex = Mathf.Min (list.Count, m_Layouts.Length - 1);
		LayoutInfo info = m_Layouts [layoutIndex];
		m_SpriteBG.height = info.SpriteBGHeight;
		m_LabelName.transform.localPosition = info.NamePosition;
		m_PageSubMissionIcon.transform.localPosition = info.SubmissionPosition;
		m_PageSubMissionDetail.transform.localPosition = info.SubmissionDetailPosition;

		int oversize = list.Count - m_Layouts.Length + 1;
		if (oversize > 0)
		{
			m_SpriteBG.height += 30 * oversize;

			Vector3 approximation = new Vector3 (0, -10 * oversize, 0);
			m_PageSubMissionDetail.transform.localPosition += approximation;
		}
	}

	/// <summary>
	/// The ratio uses the sprite's width before resizing. With SpriteWidth 300 and sprite width
	/// 400, a 200-wide label becomes 150. The sprite takes width SpriteWidth+offset and x
	/// SpritePosX-offset.
	/// </summary>
	private void AdjustLayoutForGrade(UISprite sprite, UILabel label, int offset = 0)
	{
		var spriteRatio = (float)m_GradeLayoutInfo.SpriteWidth / (float)sprite.width;
		sprite.width = m_GradeLayoutInfo.SpriteWidth + offset;
		var position = sprite.transform.localPosition;
		position.x = m_GradeLayoutInfo.SpritePosX - offset;
		sprite.transform.localPosition = position;

		// The label x is shifted by SpritePosX rather than set to it, so the label keeps its
		// offset from the original.
		label.width = Mathf.RoundToInt (label.width * spriteRatio);
		var labelPos = label.transform.localPosition;
		labelPos.x += m_GradeLayoutInfo.SpritePosX;
		label.transform.localPosition = labelPos;
	}

	#region StampTween
	/// <summary>
	/// Each cycle waits m_WaitTime, fades out over m_ChangeTime, swaps texture and offset, then
	/// fades in: 2 s per stamp at the defaults.
	/// </summary>
	private IEnumerator QuestStampUpdate()
	{
		int textureIndex = 0;

		while(true)
		{
			// 初回はひと目見てもらえるように挟む
			yield return new WaitForSeconds(m_WaitTime);
			
			
			// Texture切り替え時にはFadeOut/Inを行う
			iTween.ValueTo(m_StampTextureImage.gameObject, iTween.Hash("name", m_StampTweenName, "from", 1.0f, "to", 0.0f, "time", m_ChangeTime,
			                                                           "onupdate", (Action<float>)delegate(float v)
			                                                           {
				m_StampTextureImage.alpha = v;
			}));


			yield return new WaitForSeconds(m_ChangeTime);
			
			// Texture切替
			textureIndex++;
			// The index wraps to 0 after the last stamp, so three stamps cycle 0, 1, 2, 0.
			if(m_QuestStampDatas.Count-1 < textureIndex)
			{
				textureIndex = 0;
			}

			var data = m_QuestStampDatas[ textureIndex ];

			m_StampTextureImage.mainTexture = data.texture;
			m_StampTextureImage.transform.localPosition = data.offset;
			m_StampTextureImage.MakePixelPerfect();

			iTween.ValueTo(m_StampTextureImage.gameObject, iTween.Hash("name", m_StampTweenName, "from", 0.0f, "to", 1.0f, "time", m_ChangeTime,
			                                                           "onupdate", (Action<float>)delegate(float v)
			                                                           {
				m_StampTextureImage.alpha = v;
			}));
			
			yield return new WaitForSeconds(m_ChangeTime);
		}
	}
	#endregion

	#region クエスト報酬用

	/// <summary>
	/// Reward item type, id and count. It is passed only to SetupRewardItem.
	/// </summary>
	public class Reward
	{
		public Refer.ItemType type;
		public int id;
		public int num;

		public Reward(Refer.ItemType type, int id, int num)
		{
			this.type = type;
			this.id = id;
			this.num = num;
		}
	}

	/// <summary>
	/// Kind of list entry. None is -1, below the zero-based values.
	/// </summary>
	public enum ItemType
	{
		Quest,		// クエスト
		BeforeTalk,	// 会話(挑戦前)
		AfterTalk,	// クリア後会話(クリア後、リザルト前会話)
		ProgressTalk,	// 進行度会話(敵配置無しボス戦会話)
		DungeonTalk,	// ダンジョンクリア会話(ダンジョンクリア会話)
		None = -1,
	}

	/// <summary>
	/// 報酬アイテムリストをセットアップ
	/// 後方互換性の為、メソッド自体は残しておく
	/// </summary>
	public virtual void SetupRewardItem(List<Reward> rewardItems) {}

	#endregion

	public enum ViewMode
	{
		Name,		// クエスト名の表示モード
		SubMission,	// サブミッション詳細表示モード
		Max,
	}

	/// <summary>
	/// A cloned constraint row: its background sprite and the label found in its children, which
	/// may be null.
	/// </summary>
	public class QuestDescription
	{
		public UISprite sprite;
		public UILabel label;
	}
}
