/*
 * Handles the end of a quest and a few in-game services: finding the next quest, sending card
 * favourite changes, showing quest logos, looking up stages, and holding result, tournament and
 * sub-bullet data. FindNextItem is the main path. It fills the parallel lists itemList,
 * itemTypeList and itemNameList through BuildEventMissionList or BuildWorldMissionList, picks an
 * index, asks the server through GoNextBlockModel whether to go on, and then drops talk or event
 * items it cannot open. The isFindingNext flag is shared state: it is set while the coroutine
 * runs, and WaitFindingNextItem polls it, so FindNextItem must be started before anything waits on
 * its outcome.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ゲーム中のイベント毎の管理を行う
/// シングルトンクラス
/// </summary>
public partial class InGameManager : Singleton<InGameManager> {

	/// <summary>
	/// The queue is created lazily on first read, so callers never see null, and values added by
	/// EnqueueCarryoverStageLimitTime stay in arrival order.
	/// </summary>
	public Queue<float> CarryoverStageLimitTime {
		get {
			if (carryoverStageLimitTime == null) carryoverStageLimitTime = new Queue<float>();
			return carryoverStageLimitTime;
		}
	}

	/// <summary>
	/// 残り制限時間に秒数を加算する
	/// </summary>
	/// <param name="time"></param>
	public void EnqueueCarryoverStageLimitTime(float time) {
		// Each call overwrites the stage manager's added time with the newest value, while the
		// queue keeps every value ever passed in.
		Singleton<StageManager>.I.StageRemainingAddTime = time;
		CarryoverStageLimitTime.Enqueue(time);
	}

	/// <summary>
	/// クエスト終了時に結果を渡すための構造体
	/// </summary>
	[System.Serializable]
	public class Result {
		public XorInt gold;
		public XorInt soul;
		public XorInt questGameVal; //新ボス戦
		public XorInt questOtherGameVal; //新ボス戦(対戦相手)
		/// <summary>
		/// The lists start out empty rather than null, so result code can Add to them without a
		/// null check.
		/// </summary>
		public List<XorInt> cardIds = new List<XorInt>();
		public List<XorInt> weaponIds = new List<XorInt>();
		public List<XorInt> ornamentIds = new List<XorInt>();
		public List<XorInt> itemIds = new List<XorInt>();
		public List<XorInt> destroyEnemyIds = new List<XorInt>();
		public List<XorInt> destroyObjectIds = new List<XorInt>();
		public List<XorInt> openTreasureIds = new List<XorInt>();
		public List<string> partyUeIds = new List<string>();
		public List<XorInt> spTreasureIds = new List<XorInt>();
		public List<XorInt> validSwitchObjectIds = new List<XorInt>();
        public List<XorInt> RankingTowerPlayTimerKr = new List<XorInt>();
        public List<XorInt> randomDropAccessoryGroupIds = new List<XorInt>();

		//統計
		public XorInt TotalDamageNum { get; set; }					//与えたダメージ数(被覆塔用)
		public XorInt TotalAttackedDamageNum { get; set; }			//受けたダメージ数(被覆塔用)
		public XorInt TotalDamageNumFromPlacementObject { get; set; }//配置物によって与えたダメージ数(被覆塔用 スノーマンとか)
		public XorInt TotalDamageAmount { get; set; }				//与えたダメージ量(新ボス戦用)
		public XorInt TotalDeadNum { get; set; }					//プレイヤー死亡回数
		public XorInt TotalHelperDeadNum { get; set; }				//プレイヤーの仲間が死亡した回数
		public XorInt TotalUseActionSkillNum { get; set; }		//ActionSkillを使った回数
		public XorInt TotalUseHealActionSkillNum { get; set; }	//回復ActionSkillを使った回数
		public XorInt TotalBadStatusNum { get; set; }				//状態異常になった回数
		public XorInt MaxChainNum { get; set; }					//最大継続ヒット数
		public XorInt RouteId { get; set; }						//選択したRoute
		public XorInt PlayingTime { get; set; }					//プレイ時間
		public XorInt RestTime { get; set; }						//残り時間
		public XorInt QuestGameType { get; set; }					//クエストタイプ(勝敗報酬参照先)
		public XorInt ClearFloorNum { get; set; }					//クリアした階層(上位クエスト用)
		public XorInt TotalActionTime { get; set; }				//流し検知の際に使用するアクション時間
		public XorInt TotalFoundByEnemyCount { get; set; }			//敵に発見された回数
		public XorInt RaidBossLevel { get; set; }					//明示的にレベルを指定していないﾚｲﾄﾞﾎﾞｽのレベルを記録
		public XorInt MyDamageAmountToRaidBoss { get; set; }		//このクエストでのﾚｲﾄﾞﾎﾞｽへのダメージ量
		public XorInt TotalDamageAmountToRaidBoss { get; set; }	//合計ﾚｲﾄﾞﾎﾞｽへのダメージ量
		public XorInt TotalBaseCount { get; set; }					//召喚できる残りの数
	}

	#region 次クエスト

	//-----ここから次クエ検索用処理-----

	/// <summary>
	/// 次にプレイするクエストの検索を行う
	/// </summary>
	/// <returns></returns>
	public IEnumerator FindNextItem() {
		// Every exit below clears this flag, either directly or through noNextQuestHandler, so a
		// WaitFindingNextItem loop can end.
		isFindingNext = true;
		nextItem = null;
		nextItemName = null;

		var curArea = Singleton<GlobalDataManager>.I.m_CurrentArea;
		var curEvent = Singleton<GlobalDataManager>.I.m_CurrentEvent;
		var curLocationId = Singleton<GlobalDataManager>.I.m_CurrentLocation.locationId;
		int nextIndex = 0;

		//次クエ検索失敗の時のハンドラ.
		System.Action noNextQuestHandler = () =>	{
			// The handler always clears the search flag, but it leaves for the Area scene only
			// when the opened item was a talk; otherwise it just stops with nextItem still null.
			isFindingNext = false;
			//イベントトークのクエストだったらエリアに戻る.
			if (openningItemType == UI_QuestListItem.ItemType.BeforeTalk || openningItemType == UI_QuestListItem.ItemType.AfterTalk) {
				//エリア報酬で引数探索地が増えた場合エリアデータリロード.
				if (Singleton<GlobalDataManager>.I.m_CurrentQuest.AreaEndFlag) {
					Singleton<GlobalDataManager>.I.m_NeedReloadAreaList = true;
				}
				
				SceneManager.ChangeOutGame(OutGameManager.Scene.Area);
			}
		};
		// In event mode only the event list is searched, and there is no fallback to another
		// location.
		if (Singleton<InGameManager>.I.IsEventMode()) {
			//イベントモードからの場合次クエはイベントリストから.
			yield return StartCoroutine(BuildEventMissionList(curEvent, curLocationId));
			nextIndex = GetEventNextItemIndex();
			if (nextIndex < 0) {
				noNextQuestHandler();	//次クエ探索失敗ハンドラ.	
				yield break;
			}
		}
		else {
			//エリアなら同エリアのリストを作成して次のクエストを取得.
			yield return StartCoroutine(BuildWorldMissionList(curArea, curLocationId));
			
			//このエリア内から次クエを取得.
			nextIndex = GetNextItemIndex();

			// On the world path, if the current location has nothing next, only the single next
			// location chosen by GetNextLocationId is tried, by rebuilding the lists for it.
			if (nextIndex < 0) {
				//エリア内に次のクエがない場合は次のエリアを取得.
				int nextLocationId = GetNextLocationId(curArea, curLocationId);
				
				//次のエリアが見つからない場合は次クエなし.
				if (nextLocationId < 0) {
					noNextQuestHandler();	//次クエ探索失敗ハンドラ.	
					yield break;
				}
				yield return StartCoroutine(BuildWorldMissionList(curArea, nextLocationId));
				
				//次エリア内に次のクエがない場合は次クエなし.
				nextIndex = GetNextItemIndex();
				if (nextIndex < 0) {
					noNextQuestHandler();	//次クエ探索失敗ハンドラ.	
					yield break;
				}
			}
		}
		
		//イベントトークが最後だった場合は次なし.
		if (itemList != null && itemList.Count <= nextIndex) {
			nextItem = null;
			noNextQuestHandler();	//次クエ探索失敗ハンドラ.
			yield break;
		}

		//現在の難易度で次クエを開けるかどうか調べる.
		var sendParam = new GoNextBlockSendParam();
		sendParam.qid = itemList[nextIndex].questId;
		// The difficulty normally comes from the last saved value, but when the last quest was an
		// event the current quest's hard value replaces it.
		sendParam.hard = Singleton<GlobalDataManager>.I.m_CommonSaveData.lastQuestDifficultyValue;
		//最終難易度がイベントの場合はサーバーから取得した難易度.
		if (Singleton<GlobalDataManager>.I.m_CommonSaveData.isLastQuestEvent) {
			sendParam.hard = Singleton<GlobalDataManager>.I.m_CurrentQuest.hard;
		}
		GoNextBlockModel ret = null;

		// The coroutine waits here until the callback has stored the response in ret.
		yield return StartCoroutine(Singleton<NetworkManager>.I.RequestCoroutine<GoNextBlockSendParam, GoNextBlockModel>(GoNextBlockModel.URL, sendParam,
			(r) => {
				ret = r;
			}));
		//エラーの場合
		if (ret.Error != App.Network.Error.None) {
			//エラーダイアログ.
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, sel => {
				// Yes restarts the whole search as a new coroutine and No goes to the Fatal scene;
				// the flag is cleared just below, before the user answers.
				if (sel == Dialog.Result.Yes) {
					StartCoroutine(FindNextItem());
				}
				else {
					SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
				}

			});
			isFindingNext = false;
			yield break;
		}
		//エリアクリアで戻る場合も次クエナシとする.
		if (!ret.result.goNextable) {
			// The server can refuse to go on, for example when returning after an area clear, and
			// this is treated the same as having no next quest.
			nextItem = null;
			noNextQuestHandler();	//次クエ探索失敗ハンドラ.
			yield break;
		}
		// The three lists are parallel, so one index gives the item, its type and its name.
		nextItem = itemList[nextIndex];
		nextItemType = itemTypeList[nextIndex];
		nextItemName = itemNameList[nextIndex];

		//次のクエがトークの場合.
		if (nextItemType == UI_QuestListItem.ItemType.BeforeTalk || nextItemType == UI_QuestListItem.ItemType.AfterTalk ) {
			// Talk text is loaded from "Event/<name>.txt". A missing or non-text asset gives an
			// empty string, which the check below treats as openable: it yields one empty line,
			// which is skipped, so the check returns true.
			string fpath = "Event/" + nextItemName + ".txt";
			string talkText = string.Empty;
			yield return StartCoroutine(Singleton<ResourceManager>.I.LoadAsync(fpath, this, (asset) => {
				var txt = asset.asset as TextAsset;
				talkText = ((txt == null) ? String.Empty : txt.text ?? string.Empty).Clone() as string;
				asset.UnloadAssetBundle(true);
			}));

			//受験できない場合はスキップ
			if (!IsOpenableTalkQuestinInGame(talkText)) {
				// Setting nextItem to null signals to callers that there is no next quest.
				nextItem = null;	//次クエなしを表現する.
				nextItemName = null;
			}
		}
		//イベントのクエだった場合.
		else if (nextItem != null && nextItem.eventCode != 0) {
			// Any quest with a nonzero eventCode is never offered as the next quest by this path.
			nextItem = null;	//次クエなし.
			nextItemName = null;
		}

		isFindingNext = false;
		yield break;
	}

	/// <summary>
	/// 次クエを探し終えるまで待機する
	/// </summary>
	/// <param name="onComplete">検索終了通知</param>
	public IEnumerator WaitFindingNextItem(Action onComplete) {
		// The wait polls once per frame end. onComplete runs whether or not a quest was found, so
		// callers must check nextItem themselves.
		while (IsFindingNext) {
			yield return new WaitForEndOfFrame();
		}

		if(onComplete != null) onComplete();
	}

	/// <summary>
	/// 次エリアのlocationIdを取得.
	/// </summary>
	private int GetNextLocationId(AreaModel.Param curArea, int curLocationId) {

		//今のエリアに存在する残りエリア.
		var ableLocations = curArea.questList.locations.Where(loc => (loc.locationId > curLocationId)).OrderByDescending(loc => loc.locationId).ToList();

		//残りのエリアを逆順.
		for (var i = ableLocations.Count - 1; i >= 0; i--) {
			// ableLocations is sorted descending and walked from its end, so locations are visited
			// in ascending order. For example, with current 3 and locations 2, 4 and 7, the list
			// is [7, 4], and 4 is checked before 7.
			if (ableLocations[i].locationId > curLocationId) {
				//エリアに存在するクエを取得.
				var quests = curArea.questList.quests.Where(quest => quest.locationId == ableLocations[i].locationId).ToList();

				//クエストがあったらエリアを次のエリアとして返して終了.
				if (quests.Count > 0) {
					// appearQuest is the quest whose id equals the appear value of the location's
					// first listed quest, or null when there is none.
					var appearQuests = curArea.questList.quests.Where(q => q.questId == quests[0].appear);
					var appearQuest = (appearQuests.Count()) >= 1 ? appearQuests.First() : null;
					var firstQuest = quests[quests.Count - 1];

					// A location is skipped when its last-listed quest is still New and the quest
					// that makes it appear exists but is not complete.
					if (firstQuest.QuestStatus == QuestModel.Param.Status.New
					 && appearQuest != null
					 && appearQuest.IsComplete == false) {
						continue;
					}

					// After normal mode is cleared only non-secret locations qualify. Before that,
					// only a secret location whose quest appears from the current quest qualifies.
					// Other cases move on to the next location. nextLocation is set as a side
					// effect.
					if (Singleton<InGameManager>.I.IsNormalModeCleared()
					 && ableLocations[i].IsSecret() == false) {
						nextLocation = ableLocations[i];
						return ableLocations[i].locationId;
					}
					else if (!Singleton<InGameManager>.I.IsNormalModeCleared()
					 	 && ableLocations[i].IsSecret()) {
						if (firstQuest.appear != Singleton<GlobalDataManager>.I.m_CurrentQuest.questId) {
							continue;
						}
						nextLocation = ableLocations[i];
						return ableLocations[i].locationId;
					}
				}
			}
		}
		//次エリアがないので-1を返す.
		return -1;
	}

	/// <summary>
	/// 次クエをアイテムリストから抜き出す
	/// </summary>
	private int GetNextItemIndex() {
		// If no opened item matches in the loop below, the index stays 0.
		int nextIndex = 0;

		//現在進行中のItemがアイテムリストに含まれているか調べる.
		//いない場合はリストの最後を返す.
		bool isContainItem = true;
		for (int i = 0; i < itemList.Count; i++) {
			if (Singleton<GlobalDataManager>.I.m_CurrentQuest.questId == itemList[i].questId) {
				isContainItem = false;
				break;
			}
		}

		// The flag stays true only when no item has the current quest's id, and then the last
		// index is returned (-1 for an empty list).
		if (isContainItem) return itemList.Count - 1;

		//クエストの場合は現在のクエストのitemCodeを記録する.
		if (openningItemType == UI_QuestListItem.ItemType.Quest) {
			for (int i = 0; i < itemList.Count; i++) {
				if (Singleton<GlobalDataManager>.I.m_CurrentQuest.questId == itemList[i].questId && itemTypeList[i] == openningItemType) {
					// For a quest, openningItemCode is refreshed from the list entry with the same
					// quest id and type before the name search below uses it.
					openningItemCode = itemNameList[i];
					break;
				}
			}
		}

		for (int i = 0; i < itemNameList.Count; i++) {
			if (itemNameList[i] == openningItemCode && itemTypeList[i] == openningItemType) {
				// The next item sits one index before the opened one. For example, if the opened
				// item is at index 5, the next is 4; if it is at 0, the result is -1, meaning no
				// next item.
				nextIndex = i - 1;
				break;
			}
		}

		//ワールドマップで次のアイテムが次のlocationの場合.
		if (nextIndex >= 0 && nextIndex < itemList.Count) {			
			// This looks up the location records that share the candidate item's locationId.
			var loc = Singleton<GlobalDataManager>.I.m_CurrentArea.questList.locations.Where(l=> l.locationId == itemList[nextIndex].locationId).OrderByDescending(l => l.locationId).ToList();
			
			//次クエがあるのにクリアしたかどうか調べる.
			if (loc.Count > 0 && !Singleton<InGameManager>.I.IsNormalModeCleared()
			    && !loc[0].IsSecret()) {
				// While normal mode is not cleared, a candidate in a non-secret location is
				// rejected.
				return -1;
			}
		}

		return nextIndex;
	}

	/// <summary>
	/// 次クエを抜き出す
	/// </summary>
	private int GetEventNextItemIndex() {
		// This works like GetNextItemIndex but without the list-membership check or the location
		// filter: an unmatched item gives 0, and a match at index 0 gives -1.
		int nextIndex = 0;

		//クエストの場合は現在のクエストのitemCodeを記録する.
		if (openningItemType == UI_QuestListItem.ItemType.Quest) {
			for (int i = 0; i < itemList.Count; i++) {
				if (Singleton<GlobalDataManager>.I.m_CurrentQuest.questId == itemList[i].questId && itemTypeList[i] == openningItemType) {
					openningItemCode = itemNameList[i];
					break;
				}
			}
		}

		for (int i = 0; i < itemNameList.Count; i++) {
			if (itemNameList[i] == openningItemCode && itemTypeList[i] == openningItemType) {
				nextIndex = i - 1;
				break;
			}
		}

		return nextIndex;
	}
	//-----ここまで次クエ検索用処理-----
	#endregion

	#region card_favorite

	public bool IsUpdateCardFavorite {
		get { return isUpdateCardFavorite; }
		set { isUpdateCardFavorite = value; }
	}

	/// <summary>
	/// お気に入りの変更があればサーバーへ送信する
	/// </summary>
	/// <param name="onComplete">完了通知</param>
	public void RequestCardUpdateFavoriteKr(Action onComplete = null) {
		// A request is sent only when the flag is set; otherwise onComplete runs at once.
		if (IsUpdateCardFavorite) {
			var sendParam = new CardUpdateFavoriteSendParam();
			// The frontal collider stays on for the request. It is turned off on success or before
			// going to Fatal, but stays on across a Yes retry.
			Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
			Singleton<NetworkManager>.I.Request<CardUpdateFavoriteSendParam, CardUpdateFavoriteModel>(CardUpdateFavoriteSendParam.URL, sendParam,
				(ret) => {
					//エラーの場合
					if (ret.Error != App.Network.Error.None) {
						Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, sel => {
							if (sel == Dialog.Result.Yes) {
								// A retry passes the same onComplete along, so it is invoked at
								// most once, on final success.
								RequestCardUpdateFavoriteKr(onComplete);
							}
							else {
								Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
								SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
							}
						});
						return;
					}
					// The flag is cleared only after success, and the player's stock cards are
					// replaced with those returned by the server.
					IsUpdateCardFavorite = false;
					Singleton<GlobalDataManager>.I.m_Player.SetStockCards(ret.result.cards);
					Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
					if (onComplete != null) onComplete();
				});
		}
		else if (onComplete != null) {
			onComplete();
		}
	}
	#endregion

	#region talk_check

	/// <summary>
	/// トークのテキストに開けないコマンドが含まれていないか調べる
	/// </summary>
	private bool IsOpenableTalkQuestinInGame(string text) {
		string command = string.Empty;
		try {
			// Each non-empty trimmed line is split on commas and its first field compared. For
			// example, "X,1,2" gives the command "X".
			foreach (var line in text.Split('\n')) {
				var trimmed = line.Trim();
				if (trimmed.Length <= 0) continue;
				var args = new List<string>(trimmed.Split(','));
				command = args[0];
				if (command == CANNOT_OPEN_TALK_COMMAND) {
					return false;
				}
			}
		}
		catch (Exception) {
			// Any exception while parsing counts as not openable.
			return false;
		}
		return true;
	}
	#endregion

	#region logo_replace

	private void ClearQuestLogo() {
		// Resetting the id to Normal makes CheckQuestLogo return false until a non-Normal id is
		// set, whatever the dictionary holds.
		questLogoId = InGameManager.QuestLogoID.Normal;
		questLogoDictionary.Clear();
	}

	public bool CheckQuestLogo(InGameManager.QuestLogoType type) {
		if (InGameManager.QuestLogoID.Normal == questLogoId) return false;
		return questLogoDictionary.ContainsKey((int)type);

	}

	public void CleanupLogo() {
		// Both internal (logo) and external (logoObject) logos are destroyed, so each setup below
		// leaves at most one logo alive.
		if(logo != null) {
			GameObject.Destroy(logo.gameObject);
			logo = null;
		}
		if(logoObject != null) {
			logoObjectAnimation = null;
			GameObject.Destroy(logoObject.gameObject);
			logoObject = null;
		}
	}

	/// <summary>
	/// ロゴを変更する
	/// </summary>
	/// <param name="path">ロゴのパス</param>
	public void SetupLogo(string path) {
		// The scale cancels the UI root's x scale and applies the height ratio. For example, a
		// root scale of 0.5 with ratio 1 gives a scale of 2.
		var scale = Vector3.one * (1f / UIManager.I.UIRoot.transform.localScale.x) * UIManager.I.DefaultPerActiveHeightRatio;
		CleanupLogo();
		path = AssetModel.Quest.GetLogoAssetPath(path);
		//外部リソースとして読み込む
		SetUpExternalLogo(path, scale);
	}

	/// <summary>
	/// ロゴを変更する
	/// </summary>
	/// <param name="logoType">LogoType型で指定</param>
	public void SetupLogo(LogoType logoType, bool isScaleOne = false) {
		var pathFormat = string.Empty;
		var scale = Vector3.one * (1f / UIManager.I.UIRoot.transform.localScale.x) * UIManager.I.DefaultPerActiveHeightRatio;
		//スケールを1にするか外部から判定する
		if (isScaleOne) scale = Vector3.one;
		CleanupLogo();
		// logoExternalRes and logoNames are both indexed by the enum's integer value, and the flag
		// decides between an external asset and a Resources prefab.
		if (logoExternalRes[(int)logoType]) {
			//外部contents_locationから読み込む
			pathFormat = AssetModel.Quest.GetLogoAssetPath(logoNames[(int)logoType]);
			//外部リソースとして読み込む
			SetUpExternalLogo(pathFormat, scale);
		} else {
			//内部リソースから読み込む
			pathFormat = "Logo/Prefabs/" + logoNames[(int)logoType];
			SetUpLogo(pathFormat, scale);
		}
	}

	public void SetupQuestLogo(QuestLogoType logoType, bool isScaleOne= false) {
		var scale = Vector3.one * (1f / UIManager.I.UIRoot.transform.localScale.x) * UIManager.I.DefaultPerActiveHeightRatio;
		//スケールを1にするか外部から判定する
		if (isScaleOne) scale = Vector3.one;
		CleanupLogo();
		string path = string.Empty;
		// With no dictionary entry the method returns after CleanupLogo, so the previous logo is
		// removed and nothing replaces it.
		if (!questLogoDictionary.TryGetValue((int)logoType,out path)) return;
		var pathFormat = AssetModel.Quest.GetLogoAssetPath(path);
		//外部contents_locationから読み込む
		//外部リソースとして読み込む
		SetUpExternalLogo(pathFormat, scale);
	}

	private GameObject InstanceLogoObject(UnityEngine.Object prefab, Vector3 scale) {
		if (prefab == null) return null;
		// The result is null when the prefab is null or is not a GameObject; otherwise it is
		// parented to the UI camera with its local position and rotation reset.
		var go = GameObject.Instantiate(prefab) as GameObject;
		if (go != null) {
			go.transform.parent = UIManager.I.UICamera.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = scale;
		}
		return go;
	}

	private void SetUpLogo(string path, Vector3 scale) {
		var prefab = Resources.Load(path);
		var go = InstanceLogoObject(prefab, scale);
		if (go != null) {
			// Internal logos are tracked through their Logo component, while external ones keep
			// the object and its first child Animation. IsPlayingLogo checks the internal logo
			// first.
			logo = go.GetComponent<Logo>();
		}
	}

	public void SetUpExternalLogo(string path, Vector3 scale) {
		var prefab = ResourceManager.I.Load(path);
		logoObject = InstanceLogoObject(prefab, scale);
		if (logoObject != null) {
			logoObjectAnimation = logoObject.transform.GetComponentInChildren<Animation>();
		}
	}

	/// <summary>
	/// ロゴが再生中か
	/// </summary>
	public bool IsPlayingLogo() {
		if (logo != null && logo.targetAnimation != null)
			return logo.targetAnimation.isPlaying;

		if (logoObject != null && logoObjectAnimation != null)
			return logoObjectAnimation.isPlaying;

		return false;
	}

	List<string> GameClearLogoPaths {
		get {
			var logos = new List<string>();
			// The v path is added before the m path, and each only when it is non-empty, so the
			// list holds 0 to 2 entries.
			if (!string.IsNullOrEmpty(generate.vLogoPath)) {
				logos.Add(AssetModel.Quest.GetLogoAssetPath(generate.vLogoPath));
			}
			if (!string.IsNullOrEmpty(generate.mLogoPath)) {
				logos.Add(AssetModel.Quest.GetLogoAssetPath(generate.mLogoPath));
			}
			return logos;
		}
	}

	#endregion

	#region stage_region
	/// <summary>
	/// ステージののデータを取得する
	/// </summary>
	/// <param name="stageId">ステージ番号</param>
	/// <returns>ステージ情報</returns>
	public Stage GetStageData(int stageId) {
		// null is returned both when no stages are loaded and when the id is unknown.
		if (stages == null) return null;
		if (!stages.ContainsKey(stageId)) return null;
		return stages[stageId];
	}

	/// <summary>
	/// 現在のステージ情報を取得する
	/// </summary>
	/// <returns>ステージ情報</returns>
	public Stage GetCurrentStageData() {
		return GetStageData(currentStageId);
	}
	#endregion

	#region tournament
	//天空闘技場用
	/// <summary>
	/// 闘技場情報
	/// </summary>
	public class TournamentInfo {
		/// <summary>現在の階</summary>
		public float currentFloorTime;
		/// <summary>総合タイム</summary>
		public float totalTime;
		public List<RankingInfo> rankingInfoList;

		public int[] GetResultRapTime() {
			//自分のタイムのみ.
			var o = rankingInfoList.Where(o_ => o_.IsGhost == false).First();
			return o.floorClearTimeList.ToArray();
		}
	}

	public class RankingInfo {
		/// <summary>遅延込みの各階クリア時間</summary>
		public List<int> floorClearTimeList;
		/// <summary>現在の順位</summary>
		public int currentRank;
		/// <summary>遅延が解消したときの順位</summary>
		public int prevRank;

		public QuestGenerateModel.RankingEventInfo.Ghost ghostData;

		public bool IsGhost { get { return ghostData != null; } }

		public int GetTotalTimeFromFloor(int floor) {
			// A negative floor gives 0, and floors past the list length are clamped. For example,
			// with [30, 40, 50] and floor 2 the total is 70.
			if (floor < 0) return 0;
			int totalTime = 0;
			for (int i = 0, loop = Mathf.Min(floor, floorClearTimeList.Count); i < loop; i++) {
				totalTime += floorClearTimeList[i];
			}
			return totalTime;
		}

		/// <summary>
		/// This returns the first i whose cumulative time exceeds time. With [30, 40, 50] and time
		/// 50, the totals 0 and 30 fail and 70 passes, giving 2. With time 120 no total exceeds it,
		/// giving count + 1, which is 4.
		/// </summary>
		public int GetCurrentFloor(int time) {
			int count = floorClearTimeList.Count;
			for (int i = 0; i <= count; i++) {
				if (GetTotalTimeFromFloor(i) > time) {
					return i;
				}
			}
			return count + 1;
		}

		public int GetFloorClearTime(int floor) {
			if (floor < 0) return 0;
			// Out-of-range floors return 0 rather than throwing.
			if (floor >= floorClearTimeList.Count) return 0;
			return floorClearTimeList[floor];
		}

		public UnitModel.Param DummyUnit { get { return IsGhost ? ghostData.dmyUnit.Unit : null; } }
		/// <summary>
		/// A ghost entry reads from its ghost data, and a non-ghost entry reads the current
		/// player's data.
		/// </summary>
		public CardModel.Param LeaderCard { get { return IsGhost ? ghostData.card : Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandLeaderUnit.Card; } }
		public int UserId { get { return IsGhost ? ghostData.userInfo.id : Singleton<GlobalDataManager>.I.m_Player.info.id; } }
		public string UserName { get { return IsGhost ? ghostData.userInfo.name : Singleton<GlobalDataManager>.I.m_Player.info.name; } }
		public string UserComment { get { return IsGhost ? ghostData.userInfo.comment : Singleton<GlobalDataManager>.I.m_Player.info.comment; } }
		public int UserLevel { get { return IsGhost ? ghostData.userStatus.level : Singleton<GlobalDataManager>.I.m_Player.status.level; } }
	}
	#endregion

	#region AppearIfAlivePlayerStatus

	public class AppearPlayerInfo {
		public bool IsNoDamage { get; private set; }
		public float NoDamageTimer { get; private set; }

		public void SetNoDamageTimer(float timer) {
			// Nothing here sets IsNoDamage back to false once it is set.
			this.IsNoDamage = true;
			this.NoDamageTimer = timer;
		}
	}
	#endregion
	#region ShootSubCarve

	protected class ShootSubBulletInfo {
		public float waitTime;
		public int shootCount;
		public StageObject shooter;
		public int attackId;
		public Vector3 position;
		public Quaternion rotate;
		public Transform startTransform;
		public int skillId;
		public float skillDamageUpRate;
		public float soulBoostDamageUpRate;
		public float rejectBurstDamageUpRate;
		public float actionUpRateToTheEnd;
		public int attackBoostValue;
		public int usedSpBySkill;

		public GlobalDataManager.ProjectileWeapon.Bullet bulletInfo;

		/// <summary>
		/// This snapshots the main bullet's values at creation. The Vector3 position is copied,
		/// while startTransform stays a live reference. The rotation follows the main bullet only
		/// when IsRotDepentOnMainBullet is set, and shootCount starts at 0.
		/// </summary>
		public ShootSubBulletInfo(StageObject shooter, BulletController mainBullet, GlobalDataManager.ProjectileWeapon.Bullet bulletInfo) {
			this.waitTime = bulletInfo.WaitTime;
			this.shootCount = 0;
			this.shooter = shooter;
			this.attackId = mainBullet.AttackId;
			this.position = mainBullet.myTransform.position;
			this.rotate = bulletInfo.IsRotDepentOnMainBullet ? mainBullet.myTransform.rotation : Quaternion.identity;
			this.startTransform = mainBullet.myTransform;
			this.skillId = mainBullet.SkillId;
			this.skillDamageUpRate = mainBullet.skillDamageUpRate;
			this.soulBoostDamageUpRate = mainBullet.soulBoostDamageUpRate;
			this.rejectBurstDamageUpRate = mainBullet.rejectBurstDamageUpRate;
			this.actionUpRateToTheEnd = mainBullet.ActionUpRateToTheEnd;
			this.attackBoostValue = mainBullet.AttackBoostValue;
			this.usedSpBySkill = mainBullet.usedSpBySkill;
			this.bulletInfo = bulletInfo;
		}
	}
	#endregion
}
