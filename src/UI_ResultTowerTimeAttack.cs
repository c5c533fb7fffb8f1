/*
 * Plays the tower time-attack result screen as one long coroutine that reveals its sections in a
 * fixed order: window, remaining time, new-record logo, floor, grade, reward title, gold, soul,
 * dropped rewards, then acquisition dialogs and the OK button. Init must run first, because it
 * turns the result's reward lists into the drop infos that Open lays out in a grid of item slots.
 * Each section starts iTween animations whose completion callbacks decrement a shared counter, and
 * the coroutine polls that counter once per frame before going on. A background tap finishes the
 * tweens the current skip mode names, and every later section is then skipped automatically. The
 * OK button ends the wait, the window slides out and the close callback runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


/**
 * タワー攻略リザルト.
 */
public class UI_ResultTowerTimeAttack : UI_ResultGameTypeBase
{
	#region 定数
	/// <summary>
	/// Chooses which named tweens skip() cuts short: Default finishes tweens named "iTweenSkipOK",
	/// and Drop finishes the per-item "drop" tweens and stops the scroll tweens.
	/// </summary>
	private enum SkipMode
	{
		Default,
		Drop,
	}
	#endregion

	#region フィールド
	/// <summary>
	/// Replaced by Init; every section of OpenImp reads towerAttackRewards, userStatus and the
	/// boost flags from this value.
	/// </summary>
	private QuestCompleteModel.Param m_Result = new QuestCompleteModel.Param();  // リザルト.

	/// <summary>
	/// Set to Default when OpenImp starts, to Drop only while the drop rewards are revealed, then
	/// back to Default for the dialogs and closing.
	/// </summary>
	private SkipMode	skip_mode;
	/// <summary>
	/// Set by the background button and cleared only by resetAutoSkip at the start of OpenImp, so
	/// one tap makes every later checkAutoSkip call skip its section too.
	/// </summary>
	private bool		auto_skip;

	/// <summary>
	/// Stored by OpenImp and invoked by Close after the slide-out animation ends.
	/// </summary>
	private System.Action	m_OnClose = null;

	/// <summary>
	/// Awake overwrites this with the child named "Anchor", whatever was assigned in the inspector.
	/// </summary>
	[SerializeField]
	private GameObject			m_WindowObj = null;				// アンカー.
																// 残り時間.
	[SerializeField]
	private GameObject	m_PlaceRestTime = null;
	[SerializeField]
	private UILabel		m_LabelRestTime = null;
	// NewRecoreだロゴ
	[SerializeField]
	protected GameObject	m_PlaceLogoNewRecord = null;

	/// <summary>
	/// Read by index in step with m_CharaIconsKr and the hand units, so each list needs at least as
	/// many entries as this one.
	/// </summary>
	[SerializeField]
	private System.Collections.Generic.List<UILabel>	m_LabelPlayingTimeKr = new System.Collections.Generic.List<UILabel>();
	[SerializeField]
	private System.Collections.Generic.List<UI_FaceIcon> m_CharaIconsKr = new System.Collections.Generic.List<UI_FaceIcon>();



	// フロア.
	[SerializeField]
	private GameObject	m_PlaceFloor = null;
	[SerializeField]
	private GameObject	m_PlaceFloorValue = null;
	[SerializeField]
	private UILabel		m_LabelFloor = null;
	[SerializeField]
	private UILabel		m_LabelFloorMax = null;
	// 評価.
	[SerializeField]
	private GameObject	m_PlaceGrade = null;
	[SerializeField]
	private GameObject	m_PlaceLogoAllClear = null;
	[SerializeField]
	private GameObject  m_PlaceLogoRootGrade = null;
	[SerializeField]
	private List<UITexture>	m_TextureGrade = null;
	[SerializeField]
	private UISprite	m_SpriteFaild = null;
	/// <summary>
	/// Destroyed and recreated each time a grade from 7 to 10 is shown.
	/// </summary>
	private GameObject	m_LogoObjectGrade = null;				// 評価ロゴのオブジェクト.
	/// <summary>
	/// Both effects belong to EffectManager and are released through it, never with
	/// GameObject.Destroy; each is destroyed before it is replaced and again in OnDestroy.
	/// </summary>
	private EffectController	effectGrade = null;
	private EffectController	effectFloorValue = null;
	private GameObject	m_LogoObjectAllClear = null;			// 諸ロゴのオブジェクト.
																// 報酬.
	[SerializeField]
	private GameObject	m_PlaceReward = null;
	[SerializeField]
	private GameObject	m_PlaceGold = null;
	[SerializeField]
	private GameObject	m_PlaceSoul = null;
	[SerializeField]
	private GameObject	m_PlaceCard = null;
	[SerializeField]
	private UILabel		m_LabelRewardTitle = null;
	[SerializeField]
	private UILabel		m_LabelGoldAdd = null;
	[SerializeField]
	private UILabel		m_LabelSoulAdd = null;
	[SerializeField]
	private UILabel		m_LabelCardNothing = null;
	[SerializeField]
	private UIButton	m_ButtonOK = null;
	[SerializeField]
	private GameObject	m_PlaceLogoItemBoost = null;

	/// <summary>
	/// Gold and soul labels take this color only when their boost flag is set, and keep their own
	/// color otherwise.
	/// </summary>
	private Color		m_BoostLabelColor = new Color(1.0f, 0.27f, 0.43f, 1.0f);


	private AssetsModel			assets = null;						// アセット.
	/// <summary>
	/// Running total of scroll already applied by moveScrollView during one scroll tween, so each
	/// update moves only the difference.
	/// </summary>
	private float				m_StartScrollDiff = 0.0f;			// ScrollView位置のチェック用
	/// <summary>
	/// Polled by OpenImp once every section is shown; startClose sets it to false, which lets the
	/// window slide out.
	/// </summary>
	private bool				wait_close = true;

	/// <summary>
	/// The grid is at least m_DropItemRowNum rows of m_DropItemColNum slots, and more rows are
	/// added only when the rewards outnumber its slots.
	/// </summary>
	private int					m_DropItemColNum = 8;				// 横の列数
	private int					m_DropItemRowNum = 3;				// 縦の行数
	/// <summary>
	/// The slot in row r and column c sits at 80*c to the right and 80*r down; row 1, column 2
	/// lands at (160, -80, 0).
	/// </summary>
	private Vector3				m_DropItemMarginH = Vector3.right * 80f;	// 横方向マージン
	private Vector3				m_DropItemMarginV = Vector3.down * 80f;		// 縦方向マージン

	/// <summary>
	/// Filled by Init in a fixed order (cards, then weapons, then grouped items), and that order
	/// decides which slot shows each reward.
	/// </summary>
	public List<UI_ResultDropItem.DropItemInfo> RewardItemInfos
	{
		get{ return m_RewardItemInfos; }
	}
	private List<UI_ResultDropItem.DropItemInfo> m_RewardItemInfos = new List<UI_ResultDropItem.DropItemInfo>();
	/// <summary>
	/// Slot components created by OpenImp under m_PlaceCard; Init destroys their GameObjects before
	/// a new result is loaded.
	/// </summary>
	private List<UI_ResultDropItem> m_RewardItems = new List<UI_ResultDropItem>();

	/// <summary>
	/// Clip played on the new-record logo; a subclass overriding PopLogoBestRecord can change it,
	/// because the field is protected.
	/// </summary>
	protected string m_BestRecordeAnimation = "Take 001";

	#region 韓国対応
	/// <summary>
	/// Splits milliseconds into minutes, seconds and hundredths and rebuilds a total truncated to
	/// 10 ms. For 65432: min 1, sec 5, csec 43, displayTime 65430.
	/// </summary>
	class TimeUtilKr
	{
		public int originTime;
		public int displayTime;
		public int min;
		public int sec;
		public int csec;
		public TimeUtilKr(int time)
		{
			originTime = time;
			min = time / 1000 / 60;
			sec = (time / 1000) % 60;
			csec = (time / 10) % 100;
			displayTime = (min * 60 * 1000) + (sec * 1000) + (csec * 10);
		}
	}
	/// <summary>
	/// One entry per stage timer, rebuilt by CustomDisplayPlayTimeUIKr and read by
	/// DisplayFloorClearTimeKr.
	/// </summary>
	List<TimeUtilKr> playTimeUtilKr = new List<TimeUtilKr>();
	#endregion

	#endregion

	// Use this for initialization
	public void Awake()
	{
		// Finds the window root by child name, so the prefab must contain a child called "Anchor".
		UnityEngine.Transform tranAnchor = base.gameObject.transform;
		m_WindowObj = tranAnchor.FindChild("Anchor").gameObject;

		// If the card-nothing label exists and its text contains なし, the text is replaced with 없음;
		// other text is left unchanged.
		UnityEngine.Transform tranNothingLabel = m_PlaceReward.transform.FindChild("Card/Label Card Nothing");
		if (tranNothingLabel != null)
		{
			UILabel uiNothingLabel = tranNothingLabel.GetComponent<UILabel>();
			if (uiNothingLabel.text.Contains("なし"))
			{
				uiNothingLabel.text = "없음";
			}
		}
	}

	/// <summary>
	/// Effects are destroyed only while the EffectManager singleton is still valid, and both fields
	/// are cleared so nothing is destroyed twice.
	/// </summary>
	public void OnDestroy()
	{
		if (Singleton<EffectManager>.IsValid())
		{
			if (effectFloorValue != null)
			{
				Singleton<EffectManager>.I.Destroy(effectFloorValue, true);
				effectFloorValue = null;
			}
			if (effectGrade != null)
			{
				Singleton<EffectManager>.I.Destroy(effectGrade, true);
				effectGrade = null;
			}
		}
		if (m_LogoObjectAllClear != null)
		{
			GameObject.Destroy(m_LogoObjectAllClear);
			m_LogoObjectAllClear = null;
		}
	}

	// 初期化.
	public void Init(QuestCompleteModel.Param in_result)
	{
		// Hides the window and OK button so nothing shows before Open runs, and rebuilds the
		// reward infos from the new result.
		m_Result = in_result;

		m_WindowObj.gameObject.SetActive(false);
		m_ButtonOK.gameObject.SetActive(false);

		// 初期化
		m_RewardItemInfos.Clear();
		// Slot objects created by an earlier Open are destroyed here, but the grid itself is only
		// rebuilt in OpenImp.
		foreach (UI_ResultDropItem uiItem in m_RewardItems)
		{
			GameObject.Destroy(uiItem.gameObject);
		}
		m_RewardItems.Clear();

		// リザルトからカードの数え上げ
		SumupCard();
		// リザルトから武器の数え上げ
		SumupWeapon();
		// リザルトからアイテムの数え上げ
		SumupItem();
	}

	/// <summary>
	/// リザルトからカードの数え上げ
	/// </summary>
	private void SumupCard()
	{
		// Adds one card entry per id, with count 1. When the id is not in the player's stock, the
		// icon path is the empty string and the entry is still added.
		foreach (string card in m_Result.retRewards.towerAttackRewards.rewards.getCards)
		{
			var q = from c in Singleton<GlobalDataManager>.I.m_Player.stockCards where c.ucId == card select c;
			string path = q.Count() <= 0 ? string.Empty : q.First().GetImagePath(CardModel.Param.ImageKind.Icon);

			// アイテム追加
			UI_ResultDropItem.DropItemInfo info = new UI_ResultDropItem.DropItemInfo();
			info.texturePath = path;
			info.num = 1;
			info.type = UI_ResultDropItem.DropItemInfo.Type.Card;
			m_RewardItemInfos.Add(info);
		}
	}

	/// <summary>
	/// リザルトから武器の数え上げ
	/// </summary>
	private void SumupWeapon()
	{
		foreach (string weapon in m_Result.retRewards.towerAttackRewards.rewards.getWeapons)
		{
			var q = from w in Singleton<GlobalDataManager>.I.m_Player.stockWeapons where w.uwId == weapon select w;
			// Same lookup as for cards, and the matching weapon param is kept as well; an
			// unmatched id gives an empty path and a null param.
			string path = q.Count() <= 0 ? string.Empty : q.First().GetImagePath();
			WeaponModel.Param param = q.Count() <= 0 ? null : q.First();

			// アイテム追加
			UI_ResultDropItem.DropItemInfo info = new UI_ResultDropItem.DropItemInfo();
			info.texturePath = path;
			info.num = 1;
			info.type = UI_ResultDropItem.DropItemInfo.Type.Weapon;
			info.weaponModelParam = param;
			m_RewardItemInfos.Add(info);
		}
	}

	/// <summary>
	/// リザルトからアイテムの数え上げ
	/// </summary>
	private void SumupItem()
	{
		// 同一アイテムをまとめる
		var q = from i in m_Result.retRewards.towerAttackRewards.rewards.getItems group i by i into g select new { iId = g.Key, num = g.Count() };
		// Repeated item ids are grouped first, so getItems [a, a, b] gives two entries, a with num
		// 2 and b with num 1.
		foreach (var i in q)
		{
			string path = ItemModel.GetImagePath(i.iId);

			// アイテム追加
			UI_ResultDropItem.DropItemInfo info = new UI_ResultDropItem.DropItemInfo();
			info.texturePath = path;
			info.num = i.num;
			info.type = UI_ResultDropItem.DropItemInfo.Type.Item;
			m_RewardItemInfos.Add(info);
		}
	}

	/// <summary>
	/// リザルト表示OPEN
	/// </summary>
	public void Open(AssetsModel in_assets, System.Action onClose)
	{
		// The assets must be set before the coroutine starts, because OpenImp fetches the drop
		// textures from them in its first frame.
		this.assets = in_assets;
		StartCoroutine(this.OpenImp(onClose));
	}

	private IEnumerator OpenImp(System.Action onClose)
	{
		// Runs all result sections in sequence. Each one sets wait_cnt, starts tweens whose
		// oncomplete decrements it, and loops on WaitForEndOfFrame until it reaches zero.
		m_OnClose = onClose;

		// Shared by every tween callback in this coroutine; a section waits only for the tweens
		// that set it, so one missing decrement would stall the screen.
		int wait_cnt = 0;

        #region 初期化.
		// ウィンドウちらつき防止.
		m_WindowObj.gameObject.SetActive(false);
		m_ButtonOK.gameObject.SetActive(false);
		m_PlaceRestTime.gameObject.SetActive(false);
		m_PlaceFloor.gameObject.SetActive(false);
		m_LabelFloor.text = string.Empty;
		m_LabelFloorMax.text = string.Empty;
		m_PlaceGrade.gameObject.SetActive(false);
		for (int loop = 0; loop < m_TextureGrade.Count; loop++)
		{
			UITexture texture = m_TextureGrade[loop];
			texture.gameObject.SetActive(false);
		}
		m_SpriteFaild.gameObject.SetActive(false);
		m_PlaceReward.gameObject.SetActive(false);
		m_PlaceSoul.gameObject.SetActive(false);
		m_PlaceGold.gameObject.SetActive(false);

		m_LabelRewardTitle.text = string.Empty;
		m_LabelGoldAdd.text = string.Empty;
		m_LabelSoulAdd.text = string.Empty;
		m_LabelCardNothing.gameObject.SetActive(false);
		m_PlaceLogoItemBoost.gameObject.SetActive(false);

		// Only these two labels are recolored, and only when their boost is active.
		if (m_Result.IsBoostedMoney()) m_LabelGoldAdd.color = m_BoostLabelColor;
		if (m_Result.IsBoostedSoul()) m_LabelSoulAdd.color = m_BoostLabelColor;

		// Each texture is fetched from assets.results under the path Init collected; a card or
		// weapon missing from stock uses the empty string as its key.
		foreach (UI_ResultDropItem.DropItemInfo info in m_RewardItemInfos)
		{
			info.texture = assets.results[info.texturePath].asset as Texture2D;
		}

		// 横方向の最大行数
		int erowNum = m_RewardItemInfos.Count / m_DropItemColNum;
		if (m_RewardItemInfos.Count % m_DropItemColNum >= 1)
		{
			erowNum += 1;
		}
		erowNum = Mathf.Max(erowNum, m_DropItemRowNum);
		// Slots are created row by row, so slot index i is at row i / 8 and column i % 8, which
		// matches the reward info index used in the drop section.
		for (int row = 0; row < erowNum; row++)
		{
			for (int col = 0; col < m_DropItemColNum; col++)
			{
				// 生成
				GameObject dropItemObject = Instantiate(Resources.Load("UI/Prefabs/UI_ResultDropItem")) as GameObject;
				dropItemObject.transform.parent = m_PlaceCard.transform;
				dropItemObject.transform.localScale = Vector3.one;
				dropItemObject.transform.localPosition = m_DropItemMarginV * row + m_DropItemMarginH * col;
				UI_ResultDropItem uiDropItem = dropItemObject.GetComponent<UI_ResultDropItem>();
				this.m_RewardItems.Add(uiDropItem);
			}
		}
		{
			// Scrolls the card area back to its start now that the slots are in place.
			m_PlaceCard.GetComponent<UIScrollView>().ResetPosition();
		}

		m_LabelCardNothing.gameObject.SetActive(false);

		// The logo prefab is picked as follows: item boost plus campaign boost gives
		// logo_itemkyoryokuboost, campaign boost alone gives logo_kyoryokuboost, and any other
		// boost gives logo_itemboost. It is parented under a place that stays hidden until after
		// the grade is shown.
		if (m_Result.IsBoosted())
		{
			string logoPath = "Logo/Prefabs/logo_itemboost";
			if (m_Result.IsItemBoosted() && m_Result.IsCampaignBoosted())
			{
				logoPath = "Logo/Prefabs/logo_itemkyoryokuboost";
			}
			else if (m_Result.IsCampaignBoosted())
			{
				logoPath = "Logo/Prefabs/logo_kyoryokuboost";
			}
			UnityEngine.Object logoPrefab = Resources.Load(logoPath);
			if (logoPrefab != null)
			{
				LogoItemBoost logo = (GameObject.Instantiate(logoPrefab) as GameObject).GetComponent<LogoItemBoost>();
				logo.transform.parent = m_PlaceLogoItemBoost.transform;
				logo.transform.localPosition = Vector3.zero;
				logo.transform.localScale = Vector3.one;
			}
		}

		// スキップ初期化.
		this.resetAutoSkip();
		// Earlier taps do not carry over: auto-skip is off and the Default mode is active before
		// the first section.
		this.setSkipMode(SkipMode.Default);

		#endregion


		#region ウインドウ出現.
		// ウインドウ.
		wait_cnt = 1;
		this.m_WindowObj.gameObject.SetActive(true);
		// MoveFrom starts the window 1280 units to the right and eases it to its current position
		// in 0.5 s; the callback resets that position exactly.
		Vector3 show_position = this.m_WindowObj.transform.localPosition + Vector3.right * 1280f;	// 右の位置を算出します。(オフセット)
		Vector3 stop_position = this.m_WindowObj.transform.localPosition;

		iTween.MoveFrom(
			base.gameObject,
			iTween.Hash(
			"position",
			show_position,
			"time",
			0.5f,
			"delay",
			0.0f,
			"islocal",
			true,
			"easetype", iTween.EaseType.easeInSine,
			"oncomplete", new System.Action<Vector3>(
				(v) =>
				{
					this.m_WindowObj.transform.localPosition = stop_position;
					wait_cnt--;
					return;
				})));

		// This tween has no "iTweenSkipOK" name, so a tap during the slide-in cannot shorten it.
		while (wait_cnt > 0)
		{
			yield return new WaitForEndOfFrame();
		}
		#endregion

		#region 残り時間表示（ハイスコア）.
		wait_cnt = 1;
		this.m_PlaceRestTime.SetActive(true);
		this.m_LabelRestTime.text = string.Empty;

		Vector3 restTimeShowPosition = this.m_PlaceRestTime.transform.localPosition + Vector3.right * 1280f;	// 右の位置を算出します。(オフセット)
		Vector3 restTimeStopPosition = this.m_PlaceRestTime.transform.localPosition;
		this.m_PlaceRestTime.gameObject.SetActive(true);

		// Named "iTweenSkipOK", so a skip in Default mode jumps this slide to its end and runs the
		// callback that decrements wait_cnt.
		iTween.MoveFrom(
			this.m_PlaceRestTime.gameObject,
			iTween.Hash(
			"name", "iTweenSkipOK",
			"position",
			restTimeShowPosition,
			"time",
			0.25f,
			"delay",
			0.0f,
			"islocal",
			true,
			"easetype", iTween.EaseType.easeInSine,
			"oncomplete", new System.Action<Vector3>(
				(v) =>
				{
					this.m_PlaceRestTime.transform.localPosition = restTimeStopPosition;
					wait_cnt--;
					return;
				})));

		// One frame passes before checking auto-skip so that the tween just started is registered
		// and can be found by name.
		yield return new WaitForEndOfFrame();
		this.checkAutoSkip();
		while (wait_cnt > 0)
		{
			yield return new WaitForEndOfFrame();
		}
		#endregion

		#region 残り時間カウント.
		// The time count-up runs only when allClear is non-zero. Otherwise the label shows "-" and
		// wait_cnt stays 0 from the previous section, so the loop below exits at once.
		if (this.m_Result.retRewards.towerAttackRewards.allClear != 0)
		{
			wait_cnt = 1;
			int current_rest_time = 0;
			// Ranking-tower results count up the sum of every stage timer instead of the restTime
			// from the rewards.
			if(!Singleton<InGameManager>.I.IsRankingTowerKr)
			{
				current_rest_time = this.m_Result.retRewards.towerAttackRewards.restTime;
			}
			else
			{
				for (int loop = 0; loop < Singleton<InGameManager>.I.result.RankingTowerPlayTimerKr.Count; loop++)
				{
					current_rest_time = current_rest_time + (int)Singleton<InGameManager>.I.result.RankingTowerPlayTimerKr[loop];
				}
			}

			int wait_sound_counter = 0;
			// Maps tween progress to time; at progress 1 with 65432 ms the label reads 01:05.43.
			// The count sound plays on every second update.
			System.Action<float> updateRestTime = new System.Action<float>(
				(val) =>
				{
					wait_sound_counter++;
					if (wait_sound_counter % 2 == 0)
					{
						Singleton<SoundManager>.I.Play(SoundManager.SE.count, false, 5);
					}
					float changed_rest_time = current_rest_time * val;
					int min = (int)(changed_rest_time / 1000f / 60);
					int sec = (int)(changed_rest_time) / 1000 % 60;
					int csec = (int)(changed_rest_time / 1000f * 100) % 100;

                    this.m_LabelRestTime.text = string.Format("{0:D2}:{1:D2}.{2:D2}", min, sec, csec);
					return;
				});
			System.Action completeRestTime = new System.Action(
				() =>
				{
					Singleton<SoundManager>.I.Play(SoundManager.SE.gold, false);
					updateRestTime(1f);
					wait_cnt--;
				});
			// A total of 0 or less uses a 0.01 s tween, so the section ends almost at once but
			// completeRestTime still fires and releases the wait.
			iTween.ValueTo(
				base.gameObject,
				iTween.Hash(
				"name", "iTweenSkipOK",
				"from", 0,
				"to", 1,
				"time", current_rest_time <= 0 ? 0.01f : 1.0f,
				"onupdate", updateRestTime,
				"oncomplete", completeRestTime));
		}
		else
		{
			this.m_LabelRestTime.text = "-";
		}
		yield return new WaitForEndOfFrame();
		this.checkAutoSkip();
		while (wait_cnt > 0)
		{
			yield return new WaitForEndOfFrame();
		}
		#endregion

		#region 新記録.
		// The logo animation is awaited in a loop that checkAutoSkip cannot shorten, and the logo
		// is destroyed when its clip stops.
		if (this.m_Result.retRewards.towerAttackRewards.IsNewRecord)
		{
			GameObject logo = this.PopLogoBestRecord();
			if (null != logo)
			{
				logo.transform.parent = m_PlaceLogoNewRecord.transform;
				logo.transform.localPosition = Vector3.zero;
				logo.transform.localScale = new Vector3(7.0f, 7.0f, 7.0f);
				var animations = logo.transform.GetComponentInChildren<Animation>();
				animations.Play(this.m_BestRecordeAnimation);
				while (animations.isPlaying)
				{
					yield return new WaitForEndOfFrame();
				}
				GameObject.Destroy(logo);
			}
		}
		#endregion

		#region フロア初期化＆表示.
		// Ranking-tower results also fill the per-stage time rows; that call moves the floor value
		// and max labels far off to (-10000, -10000, -10000).
		if(Singleton<InGameManager>.I.IsRankingTowerKr)
		{
			this.DisplayFloorClearTimeKr();
		}

		this.m_PlaceFloor.gameObject.SetActive(true);
		// Basement mode gives "B3" and "/B10"; any other mode, or no InGameManager, gives "3" and
		// "/10F" for clear floor 3 of 10.
		if(Singleton<InGameManager>.IsValid() && Singleton<InGameManager>.I.IsTowerAttackBasementMode)
		{
			this.m_LabelFloor.text = "B" + this.m_Result.retRewards.towerAttackRewards.clearFloor.ToString();
			this.m_LabelFloorMax.text = "/B" + this.m_Result.retRewards.towerAttackRewards.totalFloor.ToString();
		}else
		{
			this.m_LabelFloor.text = this.m_Result.retRewards.towerAttackRewards.clearFloor.ToString();
			this.m_LabelFloorMax.text = "/" + this.m_Result.retRewards.towerAttackRewards.totalFloor.ToString() + "F";
		}
		wait_cnt = 1;
		// The floor value starts at five times its size; the fade below runs first, then it
		// shrinks to normal size.
		this.m_PlaceFloorValue.transform.localScale = Vector3.one * 5.0f;	// ちょっと大きめで出して縮小します。

		// Fades the floor label and its outline alpha from 0 to 1 over 0.15 s. This tween is
		// unnamed, so checkAutoSkip below has nothing in it to finish.
		iTween.ValueTo(base.gameObject,
			iTween.Hash(
				"from", 0.0f,
				"to", 1.0f,
				"time", 0.15f,
				"onupdate", new System.Action<float>(
					(value) => 
					{
						this.m_LabelFloor.color = new Color(
							this.m_LabelFloor.color.r,
							this.m_LabelFloor.color.g,
							this.m_LabelFloor.color.b,
							value
						);
						this.m_LabelFloor.effectColor = new Color(
							this.m_LabelFloor.effectColor.r,
							this.m_LabelFloor.effectColor.g,
							this.m_LabelFloor.effectColor.b,
							value
						);
						
                    }),
				"oncomplete", new System.Action(
					() =>
					{
						this.m_LabelFloor.color = new Color(
							this.m_LabelFloor.color.r,
							this.m_LabelFloor.color.g,
							this.m_LabelFloor.color.b,
							1.0f
						);
						this.m_LabelFloor.effectColor = new Color(
							this.m_LabelFloor.effectColor.r,
							this.m_LabelFloor.effectColor.g,
							this.m_LabelFloor.effectColor.b,
							1.0f
						);
						wait_cnt--;
					})));


		yield return new WaitForEndOfFrame();
		this.checkAutoSkip();
		while (wait_cnt > 0)
		{
			yield return new WaitForEndOfFrame();
		}

		wait_cnt = 1;

		// Shrinks from 5x to 1x in 0.25 s with a sound when it lands; no skip check runs during
		// this shrink.
		iTween.ScaleTo(
			this.m_PlaceFloorValue.gameObject,
			iTween.Hash(
				"scale",
				Vector3.one,
				"time",
				0.25f,
				"islocal",
				true,
				"easetype", iTween.EaseType.linear,
				"oncomplete", new System.Action<Vector3>(
					(v) =>
					{
						Singleton<SoundManager>.I.Play(SoundManager.SE.bukigacha_open, false);
						wait_cnt--;
                    })));


		while (wait_cnt > 0)
		{
			yield return new WaitForEndOfFrame();
		}
		// ちょっと跳ねます.
		this.m_PlaceFloorValue.transform.localRotation = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);

		// Any earlier floor effect is released before a new one is attached to the floor label, so
		// only one exists at a time.
		if (this.effectFloorValue != null)
		{
			Singleton<EffectManager>.I.Destroy(effectFloorValue, true);
			effectFloorValue = null;
		}
		this.effectFloorValue = Singleton<EffectManager>.I.Create(EffectManager.Effect.TimeAttackGrade);
		if (this.effectFloorValue != null)
		{
			this.effectFloorValue.Parent = m_LabelFloor.transform;
			this.effectFloorValue.LocalPosition = new Vector3(0.0f, 0.0f, 0.0f);
			this.effectFloorValue.LocalScale = Vector3.one;
		}
		wait_cnt = 1;

		// Jumps to 1.1x and settles back to 1x in 0.15 s for a small bounce after the effect
		// starts.
		this.m_PlaceFloorValue.transform.localScale = Vector3.one * 1.1f;

		iTween.ScaleTo(
			this.m_PlaceFloorValue.gameObject,
			iTween.Hash(
				"scale",
				Vector3.one,
				"time",
				0.15f,
				"islocal",
				true,
				"easetype", iTween.EaseType.linear,
				"oncomplete", new System.Action<Vector3>(
					(v) =>
					{
						wait_cnt--;
					})));

		while (wait_cnt > 0)
		{
			yield return new WaitForEndOfFrame();
		}
		#endregion

		#region 評価.
		// 評価.
		int grade = this.m_Result.retRewards.towerAttackRewards.timeAttackGrade;

		// The grade panel slides in from 1280 units to the right under the skippable name, like
		// the rest-time panel.
		this.m_PlaceGrade.gameObject.SetActive(true);
		wait_cnt = 1;


		Vector3 gradeShowPosition = this.m_PlaceGrade.transform.localPosition + Vector3.right * 1280f;	// 右の位置を算出します。(オフセット)
		Vector3 gradeStopPosition = this.m_PlaceGrade.transform.localPosition;

		iTween.MoveFrom(
			this.m_PlaceGrade.gameObject,
			iTween.Hash(
			"name", "iTweenSkipOK",
			"position",
			gradeShowPosition,
			"time",
			0.25f,
			"delay",
			0.0f,
			"islocal",
			true,
			"easetype", iTween.EaseType.easeInSine,
			"oncomplete", new System.Action<Vector3>(
				(v) =>
				{
					this.m_PlaceGrade.transform.localPosition = gradeStopPosition;
					wait_cnt--;
					return;
				})));

		yield return new WaitForEndOfFrame();
		this.checkAutoSkip();
		while (wait_cnt > 0)
		{
			yield return new WaitForEndOfFrame();
		}

		// When allClear is 0, the failed sprite is shown with the same shrink, effect and bounce
		// steps as a grade texture, whatever the grade value.
		if (this.m_Result.retRewards.towerAttackRewards.allClear == 0)
		{
			m_SpriteFaild.gameObject.SetActive(true);
			wait_cnt = 1;

			m_SpriteFaild.transform.localScale = Vector3.one * 5.0f;	// ちょっと大きめで出して縮小します。

			iTween.ScaleTo(
				m_SpriteFaild.gameObject,
				iTween.Hash(
					"scale",
					Vector3.one,
					"time",
					0.25f,
					"islocal",
					true,
					"easetype", iTween.EaseType.linear,
					"oncomplete", new System.Action<Vector3>(
						(v) =>
						{
							Singleton<SoundManager>.I.Play(SoundManager.SE.bukigacha_open, false);
							wait_cnt--;
						})));

			while (wait_cnt > 0)
			{
				yield return new WaitForEndOfFrame();
			}
			if (this.effectGrade != null)
			{
				Singleton<EffectManager>.I.Destroy(effectGrade, true);
				effectGrade = null;
			}
			// Grade 6 picks TimeAttackGradeA and every other grade picks TimeAttackGrade; the
			// effect is placed under the grade logo root.
			if ( grade == 6 )
				this.effectGrade = Singleton<EffectManager>.I.Create(EffectManager.Effect.TimeAttackGradeA);
			else
				this.effectGrade = Singleton<EffectManager>.I.Create(EffectManager.Effect.TimeAttackGrade);

			if (this.effectGrade != null)
			{
				this.effectGrade.Parent = this.m_PlaceLogoRootGrade.transform;
				this.effectGrade.LocalPosition = Vector3.zero;
				this.effectGrade.LocalScale = Vector3.one;
			}
			wait_cnt = 1;

			this.m_SpriteFaild.transform.localScale = Vector3.one * 1.1f;

			iTween.ScaleTo(
				this.m_SpriteFaild.gameObject,
				iTween.Hash(
					"scale",
					Vector3.one,
					"time",
					0.15f,
					"islocal",
					true,
					"easetype", iTween.EaseType.linear,
					"oncomplete", new System.Action<Vector3>(
						(v) =>
						{
							wait_cnt--;
                        })));

			while (wait_cnt > 0)
			{
				yield return new WaitForEndOfFrame();
			}		
		}
		else if (grade == 7 || grade == 8 || grade == 9 || grade == 10)
		{
			// Grades 7 to 10 map to the prefabs logo_s, logo_ss, logo_ssp and logo_sss. The jingle
			// plays first, and the coroutine waits for the logo's "Take 001" clip to stop.
			if (this.m_LogoObjectGrade != null)
			{
				GameObject.Destroy(this.m_LogoObjectGrade);
				this.m_LogoObjectGrade = null;
			}

			if (grade == 10)
			{
				Singleton<SoundManager>.I.Play(SoundManager.JINGLE.Build_lvup, false);
				this.m_LogoObjectGrade = Instantiate(Resources.Load("Logo/Prefabs/logo_sss")) as GameObject;
			}
			else if(grade == 9)
			{
				Singleton<SoundManager>.I.Play(SoundManager.JINGLE.Build_lvup, false);
				this.m_LogoObjectGrade = Instantiate(Resources.Load("Logo/Prefabs/logo_ssp")) as GameObject;
			}
			else if(grade == 8)
			{
				Singleton<SoundManager>.I.Play(SoundManager.JINGLE.Build_lvup, false);
				this.m_LogoObjectGrade = Instantiate(Resources.Load("Logo/Prefabs/logo_ss")) as GameObject;
			}
			else
			{
				Singleton<SoundManager>.I.Play(SoundManager.JINGLE.Build_lvup, false);
				this.m_LogoObjectGrade = Instantiate(Resources.Load("Logo/Prefabs/logo_s")) as GameObject;
			}
			// Fixed local offset and 6x scale under the grade logo root for every one of the four
			// logos.
			this.m_LogoObjectGrade.transform.parent = this.m_PlaceLogoRootGrade.transform;
			this.m_LogoObjectGrade.transform.localPosition = new Vector3(-30.0f, -165.0f, 0.0f);
			this.m_LogoObjectGrade.transform.localScale = new Vector3(6.0f, 6.0f, 6.0f);

			var animations = this.m_LogoObjectGrade.transform.GetComponentInChildren<Animation>();
			animations.Play("Take 001");
			while (animations.isPlaying)
			{
				yield return new WaitForEndOfFrame();
			}

			Singleton<SoundManager>.I.Play(SoundManager.SE.bukigacha_open, false);
		}
		else
		{
			// Any other grade is used directly as an index into m_TextureGrade, so grade 3 shows
			// m_TextureGrade[3].
			this.m_TextureGrade[grade].gameObject.SetActive(true);
			// Two tweens run together here, scale and rotation, and each decrements once, so the
			// wait ends only after both finish.
			wait_cnt = 2;

			this.m_TextureGrade[grade].transform.localScale = Vector3.one * 5.0f;	// ちょっと大きめで出して縮小します。
			this.m_TextureGrade[grade].transform.localRotation = new Quaternion(0.0f, 0.0f, -90.0f, 0.0f);	// ちょっと大きめで出して縮小します。

			iTween.ScaleTo(
				this.m_TextureGrade[grade].gameObject,
				iTween.Hash(
					"scale",
					Vector3.one,
					"time",
					0.25f,
					"islocal",
					true,
					"easetype", iTween.EaseType.linear,
					"oncomplete", new System.Action<Vector3>(
						(v) =>
						{
							Singleton<SoundManager>.I.Play(SoundManager.SE.bukigacha_open, false);
							wait_cnt--;
						})));

			iTween.RotateTo(
				this.m_TextureGrade[grade].gameObject,
				iTween.Hash(
					"z",
					0.0f,
					"islocal",
					true,
					"time",
					0.25f,
					"easetype", iTween.EaseType.linear,
					"oncomplete", new System.Action<Vector3>(
						(v) =>
						{
							wait_cnt--;
							return;
						})));

			while (wait_cnt > 0)
			{
				yield return new WaitForEndOfFrame();
			}
			if (this.effectGrade != null)
			{
				Singleton<EffectManager>.I.Destroy(effectGrade, true);
				effectGrade = null;
			}
			if (grade == 6)
				this.effectGrade = Singleton<EffectManager>.I.Create(EffectManager.Effect.TimeAttackGradeA);
			else
				this.effectGrade = Singleton<EffectManager>.I.Create(EffectManager.Effect.TimeAttackGrade);

			if (this.effectGrade != null)
			{
				this.effectGrade.Parent = this.m_PlaceLogoRootGrade.transform;
				this.effectGrade.LocalPosition = Vector3.zero;
				this.effectGrade.LocalScale = Vector3.one;
			}
			wait_cnt = 1;

			this.m_TextureGrade[grade].transform.localScale = Vector3.one * 1.1f;

			iTween.ScaleTo(
				this.m_TextureGrade[grade].gameObject,
				iTween.Hash(
					"scale",
					Vector3.one,
					"time",
					0.15f,
					"islocal",
					true,
					"easetype", iTween.EaseType.linear,
					"oncomplete", new System.Action<Vector3>(
						(v) =>
						{
							wait_cnt--;
							return;
						})));

			while (wait_cnt > 0)
			{
				yield return new WaitForEndOfFrame();
			}
			// ちょっと跳ねます.
			this.m_TextureGrade[grade].transform.localRotation = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
		}



		// The boost logo built during setup becomes visible only now, after the grade has been
		// shown.
		if (m_Result.IsBoosted())
		{
			m_PlaceLogoItemBoost.gameObject.SetActive(true);
		}
		#endregion

		#region リワード　タイトル表示.
		// Non-basement mode, or no InGameManager, gives "3F" plus the message; basement mode gives
		// "B3" plus the message.
		if (!Singleton<InGameManager>.IsValid() || !Singleton<InGameManager>.I.IsTowerAttackBasementMode)
		{
			this.m_LabelRewardTitle.text = this.m_Result.retRewards.towerAttackRewards.clearFloor.ToString()
											 + "F"
											 + Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWER_ATTACK_RESULT_REWARD_TITLE);
		}
		else
		{
			this.m_LabelRewardTitle.text = "B"
											 + this.m_Result.retRewards.towerAttackRewards.clearFloor.ToString()
											 + Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWER_ATTACK_RESULT_REWARD_TITLE);
		}
		wait_cnt = 1;

		this.m_PlaceReward.gameObject.SetActive(true);

		// Grows the reward panel from zero width in 0.25 s; this tween is unnamed and no skip
		// check runs here.
		iTween.ScaleFrom(
			this.m_PlaceReward.gameObject,
			iTween.Hash(
			"x",
			0.0f,
			"time",
			0.25f,
			"delay",
			0.0f,
			"islocal",
			true,
			"easetype", iTween.EaseType.easeInSine,
			"oncomplete", new System.Action<Vector3>(
				(v) =>
				{
					wait_cnt--;
					return;
				})));

		while (wait_cnt > 0)
		{
			yield return new WaitForEndOfFrame();
		}
		#endregion


		#region 獲得ゴールド表示.
		wait_cnt = 1;

		// The panel slides in from 1280 units to the right under the skippable name, and the
		// callback restores its original local position.
		Vector3 goldShowPosition = this.m_PlaceGold.transform.localPosition;
		Vector3 goldStopPosition = this.m_PlaceGold.transform.localPosition + Vector3.right * 1280f;	// 右の位置を算出します。(オフセット)

		this.m_PlaceGold.gameObject.SetActive(true);
		iTween.MoveFrom(
			this.m_PlaceGold.gameObject,
			iTween.Hash(
			"name", "iTweenSkipOK",
			"position",
			goldStopPosition,
			"time",
			0.25f,
			"delay",
			0.0f,
			"islocal",
			true,
			"easetype", iTween.EaseType.easeInSine,
			"oncomplete", new System.Action<Vector3>(
				(v) =>
				{
					this.m_PlaceGold.transform.localPosition = goldShowPosition;
					wait_cnt--;
					return;
				})));

		yield return new WaitForEndOfFrame();
		this.checkAutoSkip();
		while (wait_cnt > 0)
		{
			yield return new WaitForEndOfFrame();
		}

		wait_cnt = 1;
		// Counts up only the gold gained during the quest, after minus before. A result of zero or
		// less still passes through a 0.01 s tween so completeGold runs.
		int changed_gold_count = this.m_Result.userStatus.after.gold - this.m_Result.userStatus.before.gold;
		int wait_sound_counter_gold = 0;
		System.Action<float> updateGold = new System.Action<float>(
			(val) =>
			{
				wait_sound_counter_gold++;
				if (wait_sound_counter_gold % 2 == 0)
				{
					Singleton<SoundManager>.I.Play(SoundManager.SE.count, false, 5);
				}
				float changed_gold = changed_gold_count * val;

				// The "#,0" format gives thousands separators and no decimals, so 12345 appears as
				// "12,345".
				this.m_LabelGoldAdd.text = changed_gold.ToString("#,0");
			});
		System.Action completeGold = new System.Action(
			() =>
			{
				updateGold(1f);
				wait_cnt--;
				return;
			});
		// Named "iTweenSkipOK", so a skip jumps straight to the final amount through completeGold.
		iTween.ValueTo(
			base.gameObject,
			iTween.Hash(
			"name", "iTweenSkipOK",
			"from", 0,
			"to", 1,
			"time", changed_gold_count <= 0 ? 0.01f : 1.0f,
			"onupdate", updateGold,
			"oncomplete", completeGold));



		yield return new WaitForEndOfFrame();
		this.checkAutoSkip();
		while (wait_cnt > 0)
		{
			yield return new WaitForEndOfFrame();
		}
		#endregion

		#region 獲得ソウル表示.
		wait_cnt = 1;

		Vector3 soulShowPosition = this.m_PlaceSoul.transform.localPosition;
		Vector3 soulStopPosition = this.m_PlaceSoul.transform.localPosition + Vector3.right * 1280f;	// 右の位置を算出します。(オフセット)

		this.m_PlaceSoul.gameObject.SetActive(true);
		iTween.MoveFrom(
			this.m_PlaceSoul.gameObject,
			iTween.Hash(
			"name", "iTweenSkipOK",
			"position",
			soulStopPosition,
			"time",
			0.25f,
			"delay",
			0.0f,
			"islocal",
			true,
			"easetype", iTween.EaseType.easeInSine,
			"oncomplete", new System.Action<Vector3>(
				(v) =>
				{
					this.m_PlaceSoul.transform.localPosition = soulShowPosition;
					wait_cnt--;
					return;
				})));

		yield return new WaitForEndOfFrame();
		this.checkAutoSkip();
		while (wait_cnt > 0)
		{
			yield return new WaitForEndOfFrame();
		}

		wait_cnt = 1;
		// Same count-up as gold, applied to the soul difference.
		int changed_soul_count = this.m_Result.userStatus.after.soul - this.m_Result.userStatus.before.soul;
		int wait_sound_counter_soul = 0;
		System.Action<float> updateSoul = new System.Action<float>(
			(val) =>
			{
				wait_sound_counter_soul++;
				if (wait_sound_counter_soul % 2 == 0)
				{
					Singleton<SoundManager>.I.Play(SoundManager.SE.count, false, 5);
				}
				float changed_soul = changed_soul_count * val;

				this.m_LabelSoulAdd.text = changed_soul.ToString("#,0");
			});
		System.Action completeSoul = new System.Action(
			() =>
			{
				updateSoul(1f);
				wait_cnt--;
				return;
			});
		iTween.ValueTo(
			base.gameObject,
			iTween.Hash(
			"name", "iTweenSkipOK",
			"from", 0,
			"to", 1,
			"time", changed_soul_count <= 0 ? 0.01f : 1.0f,
			"onupdate", updateSoul,
			"oncomplete", completeSoul));



		yield return new WaitForEndOfFrame();
		this.checkAutoSkip();
		while (wait_cnt > 0)
		{
			yield return new WaitForEndOfFrame();
		}
		#endregion
		// From here a skip finishes the drop tweens instead of the "iTweenSkipOK" ones.
		this.setSkipMode(SkipMode.Drop);
		#region カード表示.

		wait_cnt = 1;

		// 表示待ちのドロップ数
		int dropCount = 0;

		// 各ドロップアイテムの表示処理
		System.Action<int, UI_ResultDropItem, UI_ResultDropItem.DropItemInfo> oneStepFunc = (frameIndex, uiDropItem, dropItemInfo) =>
		{
			// カウント
			dropCount++;

			// Item i opens after a delay of 0.1 * i s, so the third item (index 2) appears at 0.2
			// s. dropCount is raised for every item before any callback fires, so it reaches zero
			// only on the last opening.
			float time = 0.1f;

			System.Action a =
				() =>
				{
					uiDropItem.Open(dropItemInfo);
					Singleton<SoundManager>.I.Play(SoundManager.SE.count, false, -5f);

					// When the last pending item opens, a 0.25 s tween named "drop_after" plays
					// the item-get jingle and releases the wait. A drop skip completes the "drop"
					// tweens, not this one, so the jingle still follows.
					if (--dropCount <= 0)
					{
						// 最後のドロップSEは遅延させる
						iTween.ValueTo(this.gameObject,
									iTween.Hash("name", "drop_after",
										"from", 0,
										"to", 1,
										"time", 0.25f,
										"onupdate", "",
										"oncomplete", new System.Action(() => 
						{
							Singleton<SoundManager>.I.Play(SoundManager.JINGLE.Result_itemget, false);
							wait_cnt--;
						}))
									   );
					}
				};


			// onupdate is an empty string and only the delay and oncomplete matter; the shared
			// name "drop" lets skip() complete every pending item at once.
			iTween.ValueTo(this.gameObject,
						 iTween.Hash("name", "drop",
										"from", 0,
										"to", 1,
										"time", time,
										"delay", time * frameIndex,
										"onupdate", "",
										"oncomplete", a)
						);

			// 最後のカードが更新されて表示し終わったら
			System.Action onCompleteDrop =
					() =>
					{
						// Colliderを有効にする
						this.enableColliderPlaceCard();
					};
			// Only the item whose index equals the shown count minus one gets a second "drop"
			// tween that enables the slot colliders when it completes.
			if (Mathf.Min(this.m_RewardItemInfos.Count, this.m_RewardItems.Count) == frameIndex + 1)
			{
				iTween.ValueTo(this.gameObject,
						 iTween.Hash("name", "drop",
										"from", 0,
										"to", 1,
										"time", time,
										"delay", time * frameIndex,
										"onupdate", "",
										"oncomplete", onCompleteDrop)
						);
			}
		};


		// 残りフレーム(行に満たないフレーム)の分のスクロール量の減算
		System.Action<int> subScrollFunc = (frameIndex) =>
		{
			// Scrolling starts only past 24 items (3 rows × 8). With 30 items one scroll of 77
			// starts at 2.4 s. With 40 items, 16 extra give two more rows, so scrolls start at
			// 2.4, 3.2 and 4.0 s. At exactly 24 nothing scrolls.
			float time = 0.1f;

			// 行数
			int rowIndex = this.m_DropItemRowNum * this.m_DropItemColNum;

			// 満たないフレーム数
			int subFrameIndex = 0;

			// 満たないフレームによる余剰縦行(最大は行数-1)
			int additionalRowIndex = 0;

			// 行数*フレーム数*時間
			float firstItemWaitSec = time * rowIndex;

			// 列数*時間
			float subItemWaitSec = time * this.m_DropItemColNum;

			// スクロール量
			float scrollVal = 77f;

			// 行数が超えている場合
			if (rowIndex <= frameIndex)
			{
				// 満たないフレーム数
				subFrameIndex = frameIndex - rowIndex;
				// 余剰縦行数
				additionalRowIndex = subFrameIndex / this.m_DropItemColNum;
			}

			// コールバック
			System.Action onComplete = () =>
			{
				// Resets the applied-scroll total and finishes any scroll still running before
				// starting a new 0 to 77 tween; its updates go to moveScrollView by name.
				this.m_StartScrollDiff = 0f;

				if (iTween.IsRunningByName(this.gameObject, "drop_scrollViewMove"))
				{
					// 実行中なら終了させる
					iTween.StopAndCompleteByName(this.gameObject, "drop_scrollViewMove");
				}

				iTween.ValueTo(this.gameObject,
								iTween.Hash("name", "drop_scrollViewMove",
											"from", 0f,
											"to", scrollVal,
											"time", 0.3f,
											"onupdate", "moveScrollView")
								);
			};

			// 行を超え、列に満たないフレームの場合
			if (rowIndex < frameIndex)
			{
				// 1行ずつスクロールさせる
				for (int i = 0; i <= additionalRowIndex; i++)
				{


					// Each scroll timer is named "drop_scrollView", which a drop skip stops
					// without running onComplete, so the scrolls it held back never happen.
					iTween.ValueTo(this.gameObject,
									 iTween.Hash("name", "drop_scrollView",
													"from", 0,
													"to", 1,
													"time", time,
													"delay", firstItemWaitSec + i * subItemWaitSec,
													"onupdate", "",
													"oncomplete", onComplete)
									);
				}
			}
		};

		// 各ドロップアイテムに評価を設定
		int dropGrade = this.m_Result.retRewards.towerAttackRewards.grade;
		// Every slot receives the grade, including empty slots beyond the reward count.
		foreach (UI_ResultDropItem uiItem in this.m_RewardItems)
		{
			uiItem.SetTimeAttackGrade(dropGrade);
		}

		// データのフレーム数に合わせてドロップを開始
		int cnt = Mathf.Min(this.m_RewardItemInfos.Count, this.m_RewardItems.Count);
		// Only as many items as both lists hold are shown; extra slots stay empty and extra infos
		// are dropped.
		for (int i = 0; i < cnt; i++)
		{
			oneStepFunc(i, this.m_RewardItems[i], this.m_RewardItemInfos[i]);
		}

		// フレーム数に対して余剰分のスクロール
		subScrollFunc(cnt);


		// カードなしの場合
		if (dropCount <= 0)
		{
			// With no rewards no "drop_after" tween ever runs, so the card area is hidden, the
			// nothing label is shown and wait_cnt is released here directly.
			this.m_PlaceCard.gameObject.SetActive(false);
			this.m_LabelCardNothing.gameObject.SetActive(true);
			wait_cnt--;
		}
		yield return new WaitForEndOfFrame();
		this.checkAutoSkip();
		while (wait_cnt > 0)
		{
			yield return new WaitForEndOfFrame();
		}
		#endregion
		// Dialogs and closing use the Default mode again, so a tap there finishes "iTweenSkipOK"
		// tweens only.
		this.setSkipMode(SkipMode.Default);
		#region 建物（飾り）入手ダイアログの表示.
		// Each dialog coroutine finishes before the next one starts, in this order: ornaments,
		// accessories, Ex boards, stamps.
		yield return StartCoroutine(ShowOrnamentDialog());
		#endregion

		#region アクセサリー表示.
		yield return StartCoroutine(ShowAccessoryDialog());
		#endregion
		#region Ex魂板入手ダイアログの表示.
		yield return StartCoroutine(ShowExSoulBoardDialog());
		#endregion

		#region スタンプダイアログの表示.
		yield return StartCoroutine(ShowGetStampDialog());
		#endregion

		// The OK button appears only after every dialog is closed; the coroutine waits here until
		// startClose runs.
		this.wait_close = true;
		this.m_ButtonOK.gameObject.SetActive(true);

		while (this.wait_close)
		{
			yield return new WaitForEndOfFrame();
		}

		#region 終了処理.
		// スキップ初期化.
		m_ButtonOK.gameObject.SetActive(false);

		// ウインドウ.
		wait_cnt = 1;
		// Slides the window 1280 units to the left in 0.25 s, and the close callback runs only
		// after the slide finishes.
		Vector3 close_position = this.m_WindowObj.gameObject.transform.localPosition - Vector3.right * 1280f;	// 左の位置を算出します。(オフセット)
		iTween.MoveTo(
			this.m_WindowObj.gameObject,
			iTween.Hash(
			"position",
			close_position,
			"time",
			0.25f,
			"delay",
			0.0f,
			"islocal",
			true,
			"easetype", iTween.EaseType.easeInSine,
			"oncomplete", new System.Action<Vector3>(
				(v) =>
				{
					wait_cnt--;
					return;
				})));

		while (wait_cnt > 0)
		{
			yield return new WaitForEndOfFrame();
		}

		this.Close();
		#endregion

		yield break;
	}


	/// <summary>
	/// ステージごとのプレイ時間表示データの作成(韓国)
	/// </summary>
	private void CustomDisplayPlayTimeUIKr()
	{
		// Builds per-stage times and adjusts the last stage that has a positive time so the shown
		// stage times add up to the shown total. Stages 1235 and 1235 show 1230 each; the total of
		// 2470 shows 2470, so the last stage becomes 2470 − 1230 = 1240.
		playTimeUtilKr.Clear();
		int timeAll = 0;
		int timeLastStage = 0;
		for(int i = 0; i < Singleton<InGameManager>.I.result.RankingTowerPlayTimerKr.Count; ++i)
		{
			if((int)Singleton<InGameManager>.I.result.RankingTowerPlayTimerKr[i] > 0)
			{
				// Keeps the index of the last stage with a positive time; if no stage has one, it
				// stays 0.
				timeLastStage = i;
			}
			timeAll = timeAll + (int)Singleton<InGameManager>.I.result.RankingTowerPlayTimerKr[i];
			TimeUtilKr time = new TimeUtilKr((int)Singleton<InGameManager>.I.result.RankingTowerPlayTimerKr[i]);
			playTimeUtilKr.Add(time);
		}
		TimeUtilKr allTime = new TimeUtilKr(timeAll);
		int timeBefore = 0;
		
		for(int i = 0; i < Singleton<InGameManager>.I.result.RankingTowerPlayTimerKr.Count; ++i)
		{
			if(i < timeLastStage)
			{
				timeBefore = timeBefore + playTimeUtilKr[i].displayTime;
			}
		}
		// Everything truncated from the earlier stages is added to this one stage, so its value
		// can exceed its own truncated time.
		int LastStage = allTime.displayTime - timeBefore;
		if(playTimeUtilKr.Count > timeLastStage)
		{
			playTimeUtilKr[timeLastStage] = new TimeUtilKr(LastStage);
		}
		
		
		
	}

	private void DisplayFloorClearTimeKr()
	{
		// Moves the floor value and max labels to a far-off position while the per-stage time rows
		// are shown.
		m_PlaceFloorValue.gameObject.transform.localPosition = new Vector3(-10000, -10000, -10000);
		m_LabelFloorMax.gameObject.transform.localPosition = new Vector3(-10000, -10000, -10000);

		List<Texture2D> texCharaIconKr = new List<Texture2D>();
		List<Texture2D> texCharaIconMaskKr = new List<Texture2D>();
		List<int> evolve = new List<int>();
		List<int> rarity = new List<int>();
		List<Refer.WeaponType> arms = new List<Refer.WeaponType>();
		List<int> cId = new List<int>();
		List<int> elementTypes = new List<int>();
		// Icon data is collected in hand-unit order, so icon index i belongs to the unit at index
		// i in the hand.
		foreach(UnitModel.Param unit in Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandUnits)
		{
			texCharaIconKr.Add(Singleton<ResourceManager>.I.Load(unit.Card.GetImagePath( CardModel.Param.ImageKind.Icon)) as Texture2D);
			texCharaIconMaskKr.Add(Singleton<ResourceManager>.I.Load(unit.Card.GetIconMaskPath()) as Texture2D);
			evolve.Add((int)unit.Card.evolveStep);
			rarity.Add(unit.Card.rarity);
			arms.Add(unit.Card.WeaponType);
			cId.Add(unit.Card.cId);
			elementTypes.Add(unit.Card.elementType);
		}
		#region second
		{
			CustomDisplayPlayTimeUIKr();

			// Row i shows the icon of hand unit i and the time of stage i. Stages without a
			// positive timer show "-". Count-ups start 0.4 s apart: row 0 at once, row 2 at 0.8 s.
			for (int index = 0; index < m_LabelPlayingTimeKr.Count; index++)
			{
				m_CharaIconsKr[index].Setup(texCharaIconKr[index], texCharaIconMaskKr[index],cId[index], elementTypes[index]);
				if (Singleton<InGameManager>.I.result.RankingTowerPlayTimerKr.Count > index && (int)Singleton<InGameManager>.I.result.RankingTowerPlayTimerKr[index] > 0)
				{
					int time = playTimeUtilKr[index].displayTime;
					PlayTimeCountupAnimtionKr(time, m_LabelPlayingTimeKr[index], 0.4f * index);
				}
				else
				{
					m_LabelPlayingTimeKr[index].text = "-";
				}
				m_LabelPlayingTimeKr[index].gameObject.transform.parent.gameObject.SetActive(true);

			}
		}
		#endregion
	}

	/// <summary>
	/// 残り時間(韓国新記録)
	/// </summary>
	private void PlayTimeCountupAnimtionKr(int restTime, UILabel targetLabel, float delay)
	{
		
		// Counts from 0 up to the given milliseconds and formats each step through TimeUtilKr, so
		// the label ends on the truncated value, such as 01:05.43 for 65432.
		System.Action<float> UpdateRestTimeView = new System.Action<float>((float val) =>
		{
			float animVal = restTime * val;
			TimeUtilKr newRecord = new TimeUtilKr((int)animVal);
			targetLabel.text = string.Format("{0:D2}:{1:D2}.{2:D2}", newRecord.min, newRecord.sec, newRecord.csec);
		});

		System.Action restTimeCompleteEvet = new System.Action(() =>
		{
			UpdateRestTimeView(1f);
		});

		// Named "iTweenSkipOK" so a Default-mode skip jumps every row to its final time; a value
		// of 0 or less uses a 0.01 s tween.
		iTween.ValueTo(this.gameObject,
			iTween.Hash(
				"name", "iTweenSkipOK",
				"from", 0,
				"to", 1,
				"delay", delay,
				"time", (restTime) <= 0 ? 0.01f : 0.35f,
				"onupdate", UpdateRestTimeView,
				"oncomplete", restTimeCompleteEvet)
			);
	}

	/// <summary>
	/// スクロールバー移動のコールバック(韓国)
	/// </summary>
	public void moveScrollView(float moveVal)
	{
		// Receives cumulative tween values and applies only the difference: updates of 0, 30 and
		// 77 move the view by 0, 30 and 47, 77 in total. Must stay public under this name because
		// the scroll tween calls it by string.
		float changeScroll = moveVal - m_StartScrollDiff;
		m_StartScrollDiff += changeScroll;
		this.m_PlaceCard.GetComponent<UIScrollView>().MoveRelative(new Vector3(0f, changeScroll , 0f));
	}

	/// <summary>
	/// カードエリアにClliderをつける(韓国)
	/// </summary>
	public void enableColliderPlaceCard()
	{
		foreach(var result in m_RewardItems)
		{
			// Each slot prefab needs a child "ItemBG(TimeAttack)" with a BoxCollider; every slot
			// is enabled, including empty ones.
			result.transform.FindChild("ItemBG(TimeAttack)").gameObject.GetComponent<BoxCollider>().enabled = true;
		}
	}

	/// <summary>
	/// オーナメント入手ダイアログの表示.
	/// </summary>
	/// <returns></returns>
	private IEnumerator ShowOrnamentDialog()
	{
		/* 
		 * 飾りを獲得していないのに直接呼ばれるとnullになる
		 */
		var getOrnaments = m_Result.retRewards.towerAttackRewards.rewards.getOrnaments;
		// Returns at once when no ornaments were earned, so the building master is loaded only
		// when it is needed.
		if (getOrnaments == null || getOrnaments.Count == 0) { yield break; }

		// マスターの取得
		yield return StartCoroutine(TownManager.LoadBuildingMaster(getOrnaments, this));

		List<UI_ResultOpenBuildingListItem.OpenBuildingInfo> messageInfos = new List<UI_ResultOpenBuildingListItem.OpenBuildingInfo>();
		foreach (var buildingId in getOrnaments)
		{
			BuildingModel.Param buildingMaster = Singleton<GlobalDataManager>.I.buildingMaster[buildingId];
			// Each ornament uses the level-1 entry of its building master and that entry's model
			// at index 0.
			BuildingModel.BuildingInfo buildingInfo = buildingMaster.cityBuildlingLevelMasterArr.Find(o => o.bLevel == 1);
			UI_ResultOpenBuildingListItem.OpenBuildingInfo minfo = new UI_ResultOpenBuildingListItem.OpenBuildingInfo();
			minfo.message = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_NEW_KEEP_ORNAMENT), buildingMaster.name);
			minfo.modelId = buildingInfo.GetModelId(0);
			messageInfos.Add(minfo);
		}
		bool bClosed = false;
		GameObject dialogObj = Instantiate(Resources.Load("UI/Prefabs/UI_ResultOpenBuildingDialog")) as GameObject;
		UI_ResultOpenBuildingDialog dialog = dialogObj.GetComponent<UI_ResultOpenBuildingDialog>();
		dialog.transform.parent = this.transform;
		dialog.transform.localPosition = Vector3.zero;
		dialog.transform.localScale = Vector3.one;
		// One dialog lists every ornament; the close callback sets the flag the loop below waits
		// on, and the dialog is destroyed afterwards.
		dialog.Open(
			messageInfos,
			() =>
			{
				bClosed = true;
			});
		Util.SetLayerInChildren(dialogObj.transform, "SystemGUI");
		while (!bClosed)
		{
			yield return new WaitForEndOfFrame();
		}

		Destroy(dialogObj);
	}

	/// <summary>
	/// アクセサリ入手ダイアログの表示.
	/// </summary>
	/// <returns></returns>
	private IEnumerator ShowAccessoryDialog()
	{
		/* 
		 * アクセサリを獲得していないのに直接呼ばれるとnullになる
		 */
		var getAccessories = m_Result.retRewards.towerAttackRewards.rewards.getAccessories;
		// Accessories get one dialog each, shown one after another, unlike ornaments, which share
		// a single dialog.
		if (getAccessories == null || getAccessories.Count == 0) { yield break; }

		foreach (string name in getAccessories)
		{
			AccessoryModel.Param accessory = null;
			foreach (AccessoryModel.Param temp in Singleton<GlobalDataManager>.I.m_Player.stockAccessories)
			{
				if (temp.uaId == name)
				{
					accessory = temp;
					break;
				}
			}
			// An id missing from the player's stock is skipped without a dialog.
			if (accessory == null)
			{
				continue;
			}

			bool bClosed = false;
			GameObject dialogObj = Instantiate(Resources.Load("UI/Prefabs/UI_ResultAccessoryDialog")) as GameObject;
			UI_ResultAccessoryDialog dialog = dialogObj.GetComponent<UI_ResultAccessoryDialog>();
			dialog.transform.parent = this.transform;
			dialog.transform.localPosition = Vector3.zero;
			dialog.transform.localScale = Vector3.one;
			dialog.Open(accessory,
				() =>
				{
					bClosed = true;
				});
			Util.SetLayerInChildren(dialogObj.transform, "SystemGUI");
			while (!bClosed)
			{
				yield return new WaitForEndOfFrame();
			}

			Destroy(dialogObj);
			// Waits one frame after destroying a dialog before opening the next one.
			yield return 0;
		}
	}

	/// <summary>
	/// Ex魂板入手ダイアログの表示.
	/// </summary>
	/// <returns></returns>
	private IEnumerator ShowExSoulBoardDialog()
	{
		/*
		 * Ex魂板を獲得していないのに直接呼ばれるとnullになる
		 */
		var getFragments = m_Result.retRewards.towerAttackRewards.rewards.getFragments;
		// Same flow as accessories, matching earned ids against the player's stock fragments by
		// ufId.
		if (getFragments == null || getFragments.Count == 0) { yield break; }

		foreach (string name in getFragments)
		{
			ExBoardModel.Param exboard = null;
			foreach (ExBoardModel.Param temp in Singleton<GlobalDataManager>.I.m_Player.stockFragments)
			{
				if (temp.ufId == name)
				{
					exboard = temp;
					break;
				}
			}
			if (exboard == null)
			{
				continue;
			}

			// 入手認定されているので表示
			bool bClosed = false;
			GameObject dialogObj = Instantiate(Resources.Load("UI/Prefabs/UI_ResultExSoulBoardDialog")) as GameObject;
			UI_ResultExSoulBoardDialog dialog = dialogObj.GetComponent<UI_ResultExSoulBoardDialog>();
			dialog.transform.parent = this.transform;
			dialog.transform.localPosition = Vector3.zero;
			dialog.transform.localScale = Vector3.one;
			dialog.Open(exboard,
				() =>
				{
					bClosed = true;
				});
			Util.SetLayerInChildren(dialogObj.transform, "SystemGUI");
			while (!bClosed)
			{
				yield return new WaitForEndOfFrame();
			}

			Destroy(dialogObj);
			yield return 0;
		}
	}

	/// <summary>
	/// スタンプ入手表示
	/// </summary>
	/// <returns></returns>
	private IEnumerator ShowGetStampDialog()
	{
		// Stamps come from questRewards rather than towerAttackRewards, so a missing questRewards
		// skips this step.
		if (m_Result.retRewards.questRewards == null)
		{
			yield break;
		}
		/*
		 * スタンプを獲得していないのに直接呼ばれるとnullになる
		 */
		var getStamps = m_Result.retRewards.questRewards.getStamps;
		if (getStamps == null || getStamps.Count == 0) { yield break; }

		// リザルト表示
		yield return StartCoroutine(this.ShowGetStamp(getStamps));
	}
	#region ボタン・スキップ
	// ボタン：表示完了.
	private void startClose()
	{
		// Releases the wait in OpenImp that runs after the OK button is shown.
		this.wait_close = false;
		return;
	}

	/// <summary>
	/// クローズ.
	/// </summary>
	public void Close()
	{
		// Does nothing when no close callback was stored.
		if (null != m_OnClose)
		{
			m_OnClose();
		}
		return;
	}

	// 自動スキップチェック.
	private void checkAutoSkip()
	{
		// Called one frame after each skippable section starts, so a tap made earlier skips that
		// section as soon as it begins.
		if (this.auto_skip)
		{
			this.skip();
		}
		return;
	}
	// 自動スキップ初期化.
	private void resetAutoSkip()
	{
		this.auto_skip = false;
		return;
	}


	// スキップモード設定.
	private void setSkipMode(SkipMode in_mode)
	{
		this.skip_mode = in_mode;
		return;
	}
	// スキップ.
	private void skip()
	{
		// Drop mode completes the item tweens, so every pending item opens at once, and stops the
		// scroll tweens without completing them. Default mode completes the tweens named
		// "iTweenSkipOK" on whichever objects they run on.
		switch (this.skip_mode)
		{
			case SkipMode.Drop:
				{
					iTween.StopAndCompleteByName(this.gameObject, "drop");
					iTween.StopByName(this.gameObject, "drop_scrollView");
					iTween.StopByName(this.gameObject, "drop_scrollViewMove");
				}
				break;
			default:
				{
					iTween.StopAndCompleteByName(this.gameObject, "iTweenSkipOK");
				}
				break;
		}
		return;
	}

	/// <summary>
	/// ボタン押した.
	/// </summary>
	private void OnButton(GameObject buttonObj)
	{
		// Dispatches on the pressed object's name. "Button (BG)" turns on auto-skip and skips now;
		// "Button OK" starts closing; any other name is ignored.
		switch (buttonObj.name)
		{
			case "Button (BG)":
				{
					this.auto_skip = true;
					this.skip();
				}
				break;
			case "Button OK":
				{
					startClose();
				}
				break;
		}
		return;
	}

	/// <summary>
	/// ベストレコードロゴ生成
	/// </summary>
	/// <returns></returns>
	protected virtual GameObject PopLogoBestRecord()
	{
		// The jingle plays when the logo is created, before the caller parents it and starts its
		// animation.
		Singleton<SoundManager>.I.Play(SoundManager.JINGLE.Challenge, false);
		return Instantiate(Resources.Load("Logo/Prefabs/logo_Bestrecord")) as GameObject;
	}
	#endregion
}
