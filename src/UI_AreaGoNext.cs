/*
 * Drives the screen shown before a quest starts, where the player picks a deck and a helper over a
 * location background. Setup builds the background and the deck carousel, then fetches the helper
 * list from the server by coroutine. Other coroutines poll shared fields, such as m_HelperInfos
 * and the background texture, until they are filled, and only then run their callbacks.
 * GlobalDataManager holds the state shared with the rest of the game: the current quest and
 * location, the player's decks and the chosen helper. Each helper choice reopens every deck item
 * with that helper. The popups for units, skills, cut scenes and reward characters are created
 * under this object when they are asked for.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UI_AreaGoNext : MonoBehaviour
{
	public UI_Area.DeckInfo deckInfo;
	public UI_Area.HelperViewInfo friendInfo;
	public UI_Area.LocationInfo locationInfo;
	/// <summary>
	/// Stays null until GetFriendList finishes or the player gives up on a retry. WaitGetFriendList
	/// treats any non-null value as the signal that loading is done.
	/// </summary>
	List<HelperInfo> m_HelperInfos;
	[SerializeField] GameObject m_locationGO;
	[SerializeField] GameObject m_deckGO;
	[SerializeField] GameObject m_bottomGO;
	[SerializeField] GameObject m_friendGO;
	[SerializeField] GameObject m_editFriendBtn;

	/// <summary>
	/// Stays null until Setup stores it, and the challenge button is ignored while it is null.
	/// </summary>
	Action m_onChallengePress;
	string m_LocationPrefabPath;

	private UI_WeaponSkillDetail m_WeaponSkillDetail;
	private UI_ActionSkillDetail m_ActionSkillDetail;

	#region UnityMethod
	void Awake()
	{
		// The deck panel stays hidden until BuildDeck turns it on during Setup.
		m_deckGO.SetActive(false);
		StartCoroutine(this.CleanupMemory());

		Singleton<SoundManager>.I.Play(SoundManager.BGM.Area, true);
	}

	/// <summary>
	/// Unity's Destroy only takes effect at the end of the frame. So the caches and pooled objects
	/// are released first, several frames pass, and only then does garbage collection run, after
	/// which more frames pass for the freed memory to settle.
	/// </summary>
	IEnumerator CleanupMemory()
	{
		if (Singleton<SoundManager>.IsValid())
		{
			Singleton<SoundManager>.I.ClearAudioCache();
			Singleton<SoundManager>.I.UnloadImmediate();
		}

		Singleton<EffectManager>.I.ClearEffectCache();
		Singleton<ResourceManager>.I.CheckRemoveAllAsset(false);
		Singleton<EffectManager>.I.CleanUpQuestEffects();

		if (Singleton<CachedObjectManager>.IsValid())
		{
			foreach (Transform cache in Singleton<CachedObjectManager>.I.transform)
			{
				UnityEngine.Object.Destroy(cache.gameObject);
			}
		}

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		Util.GCCollect();

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
	}
	#endregion

	#region Setup
	/// <summary>
	/// Order matters here. The helper is cleared before BuildDeck, so every deck item first opens
	/// with no helper; a helper is filled in later, once the list has loaded.
	/// </summary>
	public void Setup(string questCode, Action onChallengePress)
	{
		BuildBackGround();
		Singleton<GlobalDataManager>.I.m_HelperInfo = null;
		BuildDeck(questCode);
		// When the quest allows no helper and has no partner at all, no friend list is fetched,
		// and the challenge callback is stored at once.
		if (Singleton<GlobalDataManager>.I.m_CurrentQuest.IsEnableNoHelper &&
		    Singleton<GlobalDataManager>.I.m_CurrentQuest.IsNothingPartner)
		{
			m_onChallengePress = onChallengePress;
			return;
		}

		StartCoroutine(GetFriendList());
		// Deck items are reopened with the randomly chosen helper. The loop reads decks[i] for
		// every item, so it relies on m_DeckListItems having at most as many entries as the player
		// has decks. On this path the challenge callback is only stored here, so the challenge
		// button does nothing until the helper list arrives.
		StartCoroutine(WaitGetFriendList(() => {
			m_editFriendBtn.gameObject.SetActive(true);

			Singleton<GlobalDataManager>.I.m_HelperInfo = GetRandomHelper();
			for (int i = 0; i < deckInfo.m_DeckListItems.Count; i++)
			{
				UI_DeckListItem item = deckInfo.m_DeckListItems[i];
				DeckModel.Param deck = Singleton<GlobalDataManager>.I.m_Player.decks[i];
				DeckListItemInfo info = new DeckListItemInfo(deck, Singleton<GlobalDataManager>.I.m_HelperInfo, IsNothingFlag, false, false, false);
				item.Open(info);

				m_onChallengePress = onChallengePress;
			}
		}));
	}
		
	/// <summary>
	/// The texture is set to null first, which makes WaitLocationTextureLoad wait for the new
	/// asset. Clearing the shader returns the image to plain full-colour display until the render
	/// shader is set.
	/// </summary>
	public void BuildBackGround()
	{
		CleanUpLocationPrefab();
		locationInfo.CreateRenderTexture();
		locationInfo.m_TextureImage.mainTexture = null;
		locationInfo.m_TextureImage.shader = null; // 全色表示の状態に戻しておく
		// Loads the location prefab, which renders through its own BGCamera into the shared render
		// texture. The image then shows that texture with the render shader.
		Action buildBg = () =>
		{
			string locationPrefabPath = Singleton<GlobalDataManager>.I.m_CurrentLocation.GetPrefabAssetPath();
			Singleton<ResourceManager>.I.LoadAsyncRequest(locationPrefabPath, this, (asset) =>
			{
				// The load finishes asynchronously, so the info object is checked again in case it
				// is gone by then.
				if (locationInfo != null)
				{
					locationInfo.LocationPrefabObject = UnityEngine.Object.Instantiate(asset.asset as GameObject) as GameObject;
					locationInfo.LocationPrefabObject.transform.localPosition = Vector3.zero;
					locationInfo.LocationPrefabObject.transform.localScale = Vector3.one;

					Camera bgCamera = locationInfo.LocationPrefabObject.transform.FindChild("BGCamera").GetComponent<Camera>();
					if (bgCamera != null)
					{
						// The camera's viewport rect is saved before its target changes and
						// written back afterwards, so it keeps the same value.
						Rect rect = bgCamera.rect;
						bgCamera.targetTexture = locationInfo.m_RenderTexture;
						bgCamera.rect = rect;
					}

					locationInfo.m_TextureImage.mainTexture = locationInfo.m_RenderTexture;
					locationInfo.m_TextureImage.shader = locationInfo.m_RenderShader;
				}
			}, true);
		};

		// The prefab background is built for normal mode, and also in event mode when the location
		// has no event image. Only event mode with an event image loads a flat Texture2D, and in
		// that case no prefab object exists.
		if (!Singleton<InGameManager>.I.IsEventMode())
		{
			buildBg();
		}
		else if (!Singleton<GlobalDataManager>.I.m_CurrentLocation.IsEventBgImage())
		{
			buildBg();
		}
		else
		{
			string locationPrefabPath = Singleton<GlobalDataManager>.I.m_CurrentLocation.GetImageAssetPath();
			Singleton<ResourceManager>.I.LoadAsyncRequest(locationPrefabPath, this, (asset) =>
			{
				if (locationInfo != null && locationInfo.m_TextureImage != null)
				{
					locationInfo.LocationPrefabObject = null;
					locationInfo.m_TextureImage.mainTexture = asset.asset as Texture2D;
				}
			}, true);
		}

		// 背景画像準備完了時
		StartCoroutine(WaitLocationTextureLoad(() => {
			// 表示
			m_locationGO.SetActive(true);
			// Runs only after some texture is assigned, either the render texture or the event
			// image. The deck panel's own location image is hidden because the shared background
			// now shows.
			locationInfo.m_WindowImage.SetActive(true);
			deckInfo.m_LocationTextureImage.gameObject.SetActive(false);
		}));
	}

	/// <summary>
	/// Reuses existing deck item views by index and creates new ones for any extra decks. Each new
	/// view is named "UI_DeckListItem" plus its index, because OnCenterOfChild reads the deck
	/// number back from that suffix.
	/// </summary>
	void BuildDeck(string questCode)
	{
		m_deckGO.SetActive(true);
		deckInfo.m_LocationNameLabel.text = Singleton<GlobalDataManager>.I.m_CurrentLocation.name;
		deckInfo.ShowQuestInfo();
		deckInfo.SetQuestInfo(questCode);
		// The handler is added here and removed in OnDestroy.
		deckInfo.m_UICenterOfChild.onStart += this.OnCenterOfChild;
		foreach (var item in Singleton<GlobalDataManager>.I.m_Player.decks.Select((v, i) => new { v, i }))
		{
			UI_DeckListItem deckUI = null;
			if (item.i >= deckInfo.m_DeckListItems.Count)
			{
				var deckGO = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/UI_KR/UI_DeckListItem")) as GameObject;
				deckGO.name = "UI_DeckListItem" + item.i;
				deckGO.transform.parent = deckInfo.m_DeckList.gameObject.transform;
				deckGO.transform.localScale = Vector3.one;
				// Items are spaced 720 units apart, relative to the player's current deck. For
				// example, with deckNo 1, deck 3 sits at x = 720 × (3 − 1) = 1440 and deck 1 sits
				// at 0, which is the centre.
				deckGO.transform.localPosition = Vector3.right * 720f * (float)(item.i - Singleton<GlobalDataManager>.I.m_Player.status.deckNo);
				deckUI = deckGO.GetComponent<UI_DeckListItem>();
				deckInfo.m_DeckListItems.Add(deckUI);
			}
			else
			{
				deckUI = deckInfo.m_DeckListItems[item.i];
			}

			DeckListItemInfo info = new DeckListItemInfo(item.v, Singleton<GlobalDataManager>.I.m_HelperInfo, IsNothingFlag, false, false, false);
			deckUI.Open(info);

			// The current deck is centred by hand, so the arrows, page icons and m_CurrentDeckNo
			// start out in the right state.
			if (item.i == Singleton<GlobalDataManager>.I.m_Player.status.deckNo)
			{
				OnCenterOfChild(deckUI.gameObject);
			}
		}
	}
	#endregion

	#region Destory
	/// <summary>
	/// Coroutines are stopped first, so no pending wait can run its callback on objects destroyed
	/// below. The centring handler is removed so the shared carousel component no longer calls into
	/// this object.
	/// </summary>
	void OnDestroy()
	{
		this.StopAllCoroutines();

		if (deckInfo != null)
		{
			if (deckInfo.m_DeckListItems != null)
			{
				foreach (UI_DeckListItem deckListItem in deckInfo.m_DeckListItems)
				{
					Destroy(deckListItem.gameObject);
				}

				deckInfo.m_DeckListItems.Clear();
				deckInfo.m_DeckListItems = null;
			}

			deckInfo.m_UICenterOfChild.onStart -= this.OnCenterOfChild;
		}

		if (friendInfo != null && friendInfo.m_FriendListItems != null)
		{
			foreach (IFriendListItem friendListItem in friendInfo.m_FriendListItems)
			{
				Destroy(friendListItem.GetGameObject());
			}
			friendInfo.m_FriendListItems.Clear();
			friendInfo.m_FriendListItems = null;
		}

		if (locationInfo != null)
		{
			if (locationInfo.m_Quests != null)
			{
				locationInfo.m_Quests.Clear();
				locationInfo.m_Quests = null;
			}

			if (locationInfo.m_QuestListItems != null)
			{
				foreach (UI_QuestListItem questListItem in locationInfo.m_QuestListItems)
				{
					Destroy(questListItem.gameObject);
				}
				locationInfo.m_QuestListItems.Clear();
				locationInfo.m_QuestListItems = null;
			}

			locationInfo.DestroyRenderTexture();

			CleanUpLocationPrefab();
		}

		// Guards make sure teardown during scene or app shutdown does not touch singletons that
		// are already gone.
		if (Singleton<UIManager>.IsValid())
		{
			UI_WaitStatusDialog.CloseWaitStatusDialog();
		}

		if (Singleton<ResourceManager>.IsValid())
		{
			Singleton<ResourceManager>.I.Unload(this);
			Singleton<ResourceManager>.I.CheckRemoveAllAsset(false);
		}
	}
	#endregion

	#region WaitComplete
	/// <summary>
	/// Checks once per frame, at the end of the frame. It only works because BuildBackGround nulls
	/// mainTexture before starting the load.
	/// </summary>
	IEnumerator WaitLocationTextureLoad(Action onComplete)
	{
		while (locationInfo.m_TextureImage.mainTexture == null)
		{
			yield return new WaitForEndOfFrame();
		}

		onComplete();
	}
	#endregion

	#region CleanUpLocationPrefab
	/// <summary>
	/// Destroys the instantiated location prefab and unloads its asset path if one is recorded.
	/// Both are reset afterwards, so calling this again does nothing.
	/// </summary>
	void CleanUpLocationPrefab()
	{
		if (null != locationInfo.LocationPrefabObject)
		{
			Destroy(locationInfo.LocationPrefabObject);
			locationInfo.LocationPrefabObject = null;
		}

		if (!string.IsNullOrEmpty(m_LocationPrefabPath))
		{
			Singleton<ResourceManager>.I.Unload(m_LocationPrefabPath, this);
			m_LocationPrefabPath = string.Empty;
		}
	}
	#endregion

	#region GetFriendList
	/// <summary>
	/// Asks the server for the quest list of the current location and deck. The result fills the
	/// current quest and the helper list. An empty friend list becomes a single "nobody" entry, so
	/// m_HelperInfos is never left empty after a success.
	/// </summary>
	IEnumerator GetFriendList()
	{
		QuestListModel questListModel = null;
		QuestListSendParam param =  new QuestListSendParam();
		param.questCode = Singleton<GlobalDataManager>.I.m_CurrentLocation.code;
		param.questType = (Int32)Singleton<GlobalDataManager>.I.m_CurrentLocation.questType;
		param.deckNumber = Singleton<GlobalDataManager>.I.m_Player.status.deckNo;
		param.questCodeDesc = 1;
		yield return StartCoroutine(Singleton<NetworkManager>.I.Request<QuestListSendParam, QuestListModel>(QuestListModel.URL, param, (r) => { questListModel = r; }));

		List<HelperInfo> infos = new List<HelperInfo>();
		// A negative result code means the request failed. Choosing Yes starts this same coroutine
		// again, leaving m_HelperInfos unchanged, so waiters keep waiting. Choosing No assigns an
		// empty list so waiting coroutines can end, then leaves for the fatal scene.
		if (questListModel.resultCode < 0)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.COMM_RETRY), (sel) => {
				if (sel == Dialog.Result.Yes)
				{
					StartCoroutine(GetFriendList());
				}
				else
				{
					m_HelperInfos = new List<HelperInfo>();
					SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
				}
			});
			yield break;
		}

		Singleton<InGameManager>.I.questListModel = questListModel;
		// This overwrites the current quest with the server's copy, which later code reads for its
		// no-helper, NPC and plural-helper flags.
		Singleton<GlobalDataManager>.I.m_CurrentQuest = questListModel.findData.quest;

        foreach (UnitModel.UnitModelParam friendParam in questListModel.findData.friend)
        {
			HelperInfo info = new HelperInfo();
			info.Setup(friendParam);
			infos.Add(info);
		}

		if (infos.Count <= 0)
		{
			HelperInfo nobodyHelperInfo = new HelperInfo();
			nobodyHelperInfo.nobodyState = 1;
			infos.Add(nobodyHelperInfo);
		}

		m_HelperInfos = infos;
	}

	/// <summary>
	/// Polls each frame until m_HelperInfos is assigned, then runs the callback once.
	/// </summary>
	IEnumerator WaitGetFriendList(Action onComplete)
	{
		while (m_HelperInfos == null)
		{
			yield return new WaitForEndOfFrame();
		}

		if (onComplete != null)
		{
			onComplete();
		}
	}
	#endregion

	#region BuildFriendList
	/// <summary>
	/// Returns null whenever the quest allows no helper and has no partner, even when helpers
	/// exist. Random.Range with int arguments excludes the maximum, so the index is always valid;
	/// for example, with 3 helpers it is 0, 1 or 2.
	/// </summary>
	HelperInfo GetRandomHelper()
	{
		if (m_HelperInfos != null && m_HelperInfos.Count > 0)
		{
			var index = UnityEngine.Random.Range(0, m_HelperInfos.Count);
			if (Singleton<GlobalDataManager>.I.m_CurrentQuest.IsEnableNoHelper &&
				Singleton<GlobalDataManager>.I.m_CurrentQuest.IsNothingPartner)
			{
				return null;
			}
			else
			{
				return m_HelperInfos[index];
			}
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Rebuilds the helper list UI from scratch. It shows the quest's NPCs if there are any and the
	/// fetched helpers otherwise, and it places the "nobody" entry at the top or the bottom as the
	/// config says.
	/// </summary>
	void BuildFriendListView()
	{
		// 古いものを消す
		foreach( IFriendListItem item in friendInfo.m_FriendListItems )
		{
			GameObject.Destroy ( item.GetGameObject() );
		}
		friendInfo.m_FriendListItems.Clear();
		Util.ClearPanelScroll(friendInfo.m_FriendList, Vector3.zero);

		// This is the same list instance as m_HelperInfos, not a copy. A nobody entry is added
		// to it when the quest has no NPCs and the list has none yet.
		friendInfo.m_HelperInfos = m_HelperInfos;
		if (Singleton<GlobalDataManager>.I.m_CurrentQuest.npc.Count == 0 &&
		    !friendInfo.m_HelperInfos.Any(h => h.nobodyState == 1))
		{
			HelperInfo nobodyHelperInfo = new HelperInfo();
			nobodyHelperInfo.nobodyState = 1;
			friendInfo.m_HelperInfos.Add(nobodyHelperInfo);
		}

		var npcs = Singleton<GlobalDataManager>.I.m_CurrentQuest.npc;
		// If the quest has NPCs, they replace the fetched helpers entirely. Either way, the
		// reordering below changes that list in place.
		var helperInfos = npcs.Count <= 0 ? friendInfo.m_HelperInfos : npcs;
		if (Singleton<GlobalDataManager>.I.m_Config.noHelperLocation == ConfigModel.Param.NoHelperLocation.Up)
		{
			// Moving the item and then breaking right away stops the loop from going on over a
			// list that has just changed. Only the first "nobody" entry is moved.
			foreach (var info in helperInfos)
			{
				if (info.nobodyState == 1)
				{
					helperInfos.Remove(info);
					helperInfos.Insert(0, info);
					break;
				}
			}
		}
		else
		{
			foreach (var info in helperInfos)
			{
				if (info.nobodyState == 1)
				{
					helperInfos.Remove(info);
					helperInfos.Add(info);
					break;
				}
			}
		}

		// Counts the "nobody" entries that are skipped, so the rows shown have no gaps.
		var nothingCount = 0;
		foreach (var item in helperInfos.Select((v, i) => new { v, i }))
		{
			var info = item.v;
			if (info.IsNobody && !Singleton<GlobalDataManager>.I.m_CurrentQuest.IsEnableNoHelper)
			{
				nothingCount++;
				continue;
			}

			var friendListItem = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/UI_FriendListItemQuest")) as GameObject;
			friendListItem.transform.parent = friendInfo.m_FriendList.transform;

			friendListItem.transform.localScale = Vector3.one;
			// 基準の高さを変えるには、Vector3.up の値を調整してください
			friendListItem.transform.localPosition = Vector3.up * 255f + Vector3.down * 160f * (item.i - nothingCount);
			var ui = friendListItem.GetComponent<UI_FriendListItem>();
			if (!info.IsNobody)
			{
				// This marks the unit as an NPC if this list came from the quest's NPCs.
				info.Unit.isNpc = npcs.Count > 0;
				var dispType = UI_FriendListItem.DispType.SELECT;
				if (npcs.Count > 0)
				{
					if (Singleton<GlobalDataManager>.I.m_CurrentQuest.IsEnableToVoteFourStarProject())
					{
						dispType = UI_FriendListItem.DispType.SELECT_FOURSTAR;
					}
					else
					{
						dispType = UI_FriendListItem.DispType.SELECT_NPC;
					}
				}
				var friendListItemSetupInfo = new FriendListItemSetupInfo(info, dispType);
				ui.Setup(friendListItemSetupInfo);
				ui.m_OnButton = (listItem) =>
				{
					// For quests with more than one helper, the chosen NPC is swapped to the front
					// of the quest's NPC list, which becomes the global helper list. A chosen
					// friend replaces the global list with just that friend.
					if (Singleton<GlobalDataManager>.I.m_CurrentQuest.IsPluralHelper)
					{
						if (npcs.Count > 0)
						{
							Singleton<GlobalDataManager>.I.m_HelperInfo = listItem.m_FriendInfo as HelperInfo;
							Singleton<GlobalDataManager>.I.m_HelperInfos = npcs;
							var npcIdx = Singleton<GlobalDataManager>.I.m_HelperInfos.IndexOf(Singleton<GlobalDataManager>.I.m_HelperInfo);
							if (npcIdx != 0) {
								Singleton<GlobalDataManager>.I.m_HelperInfos.Swap(npcIdx, 0);
							}
						}
						else
						{
							Singleton<GlobalDataManager>.I.m_HelperInfo = listItem.m_FriendInfo as HelperInfo;
							Singleton<GlobalDataManager>.I.m_HelperInfos.Clear();
							Singleton<GlobalDataManager>.I.m_HelperInfos.Add(Singleton<GlobalDataManager>.I.m_HelperInfo);
						}
					}
					else
					{
						int eventCode = Singleton<GlobalDataManager>.I.m_CurrentQuest.eventCode;
						if (eventCode == (int)QuestModel.Param.EventCode.HALLOWEEN_EFFECT)
						{
							SoundManager.VoiceType voiceType = SoundManager.VoiceType.EventVoice;
							// The voice loads on InGameManager's coroutine runner, so
							// StopAllCoroutines on this object does not cancel it. Playback starts
							// when loading finishes.
							Singleton<InGameManager>.I.StartCoroutine(Singleton<SoundManager>.I.LoadAsyncVoice(info.card.cardId, voiceType, (a) =>
							{
								Singleton<SoundManager>.I.PlayVoice(info.card.cardId, voiceType);
							}));
						}
						Singleton<GlobalDataManager>.I.m_HelperInfo = listItem.m_FriendInfo as HelperInfo;
					}

					// Every deck view is reopened with the new helper, and then the screen returns
					// to the deck view with the panels at their normal height.
					for (var i = 0; i < deckInfo.m_DeckListItems.Count; i++)
					{
						var infoitem = new DeckListItemInfo(Singleton<GlobalDataManager>.I.m_Player.decks[i], Singleton<GlobalDataManager>.I.m_HelperInfo, IsNothingFlag, false, false, false);
						deckInfo.m_DeckListItems[i].Open(infoitem);
					}
					m_locationGO.transform.localPosition = m_bottomGO.transform.localPosition = new Vector3(0f, 0f, 0f);
					m_friendGO.SetActive(false);
					m_deckGO.SetActive(true);
				};
			}
			else
			{
				// A "nobody" row is only wired up when the quest allows no helper; otherwise the
				// loop above has already skipped it. Choosing it clears the helper, so
				// IsNothingFlag can be true.
				if (Singleton<GlobalDataManager>.I.m_CurrentQuest.IsEnableNoHelper)
				{
					var dispType = UI_FriendListItem.DispType.NOBODY;
					if (Singleton<GlobalDataManager>.I.m_CurrentQuest.IsNothingPartner)
					{
						dispType = UI_FriendListItem.DispType.NOBODY_NOTHING;
					}
					var friendListItemSetupInfo = new FriendListItemSetupInfo(null, dispType);
					ui.Setup(friendListItemSetupInfo);
					ui.m_OnButton = (listItem) =>
					{
						Singleton<GlobalDataManager>.I.m_HelperInfo = null;
						for (var i = 0; i < deckInfo.m_DeckListItems.Count; i++)
						{
							var infoitem = new DeckListItemInfo(Singleton<GlobalDataManager>.I.m_Player.decks[i], Singleton<GlobalDataManager>.I.m_HelperInfo, IsNothingFlag, false, false, false);
							deckInfo.m_DeckListItems[i].Open(infoitem);
						}
						m_locationGO.transform.localPosition = m_bottomGO.transform.localPosition = new Vector3(0f, 0f, 0f);
						m_friendGO.SetActive(false);
						m_deckGO.SetActive(true);
					};
				}
			}
			// Tapping the row's background does the same as its button.
			ui.m_OnButtonBG = ui.m_OnButton;
			if (ui.Icon != null)
			{
				ui.Icon.m_OnClick = (icon) =>
				{
					ui.OnShowDetail(icon);
				};
			}
			friendInfo.m_FriendListItems.Add(ui);
		}
	}
	#endregion

	#region UIAction
	/// <summary>
	/// Reads the deck index from the name suffix; for example, "UI_DeckListItem2" gives 2. Arrow
	/// animations stop before they restart by name, so animations do not pile up. The left arrow
	/// hides on deck 0, and the right arrow hides on the last page icon.
	/// </summary>
	void OnCenterOfChild(GameObject centeredObject)
	{
		if (centeredObject.name.Contains("UI_DeckListItem"))
		{
			var idStr = centeredObject.name.Replace("UI_DeckListItem", string.Empty);
			var id = 0;
			if (Int32.TryParse(idStr, out id))
			{
				deckInfo.m_CurrentDeckNo = id;
				iTween.StopByName(deckInfo.m_SpriteArrowL.gameObject, "ArrowLAnimation");
				if (id <= 0)
				{
					deckInfo.m_SpriteArrowL.gameObject.SetActive(false);
				}
				else
				{
					deckInfo.m_SpriteArrowL.gameObject.SetActive(true);
					var path = new Vector3[] { new Vector3(-10f, 0f), Vector3.zero };
					iTween.MoveTo(deckInfo.m_SpriteArrowL.gameObject, iTween.Hash("name", "ArrowLAnimation",
																				  "path", path,
																				  "islocal", true,
																				  "time", 2f,
																				  "easetype", iTween.EaseType.linear,
																				  "looptype", iTween.LoopType.loop));
				}

				iTween.StopByName(deckInfo.m_SpriteArrowR.gameObject, "ArrowRAnimation");
				if (id >= deckInfo.m_SpritePageIcons.Count - 1)
				{
					deckInfo.m_SpriteArrowR.gameObject.SetActive(false);
				}
				else
				{
					deckInfo.m_SpriteArrowR.gameObject.SetActive(true);
					var path = new Vector3[] { new Vector3(10f, 0f), Vector3.zero };
					iTween.MoveTo(deckInfo.m_SpriteArrowR.gameObject, iTween.Hash("name", "ArrowRAnimation",
																				  "path", path,
																				  "islocal", true,
																				  "time", 2f,
																				  "easetype", iTween.EaseType.linear,
																				  "looptype", iTween.LoopType.loop));
				}


				foreach (var item in deckInfo.m_SpritePageIcons.Select((v, i) => new { v, i }))
				{
					// Only the page icon whose index equals the centred deck is lit.
					item.v.spriteName = item.i == id ?  "quest_deck_on" : "quest_deck_off";
				}
				deckInfo.SetQuestRestricted(id);
			}
		}
	}

	/// <summary>
	/// Dispatches on the GameObject name, so renaming these buttons in the prefab silently turns
	/// them into no-ops.
	/// </summary>
	public void OnButton(GameObject buttonObj)
	{
		var name = buttonObj.name;
		switch (name)
		{
		case "DeckSelect QuestInfo":
			deckInfo.ShowQuestDetail();
			break;

		case "DeckSelect QuestInfo Detail":
			deckInfo.ShowQuestInfo();
			break;

		// The deck panel hides while the location and bottom bars move up 290 units. The list is
		// fetched again and rebuilt once it arrives.
		case "Button (btn_friend) Deck":
			m_deckGO.SetActive(false);
			m_locationGO.transform.localPosition = m_bottomGO.transform.localPosition = new Vector3(0f, 290f, 0f);
			m_friendGO.SetActive(true);
			StartCoroutine(GetFriendList());
			StartCoroutine(WaitGetFriendList(() =>
			{
				BuildFriendListView();
			}));
			break;

		case "Button (btn_challenge) Deck":
			if (m_onChallengePress != null)
			{
				// The deck shown in the carousel is saved as the player's deck before the
				// challenge callback runs.
				Singleton<GlobalDataManager>.I.m_Player.status.deckNo = deckInfo.m_CurrentDeckNo;
				m_onChallengePress();
			}
			break;

		case "Button (btn_back) Deck":
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.KOREA_GONEXT_RETIRE_CONFIRM), (r) =>
			{
				if (r == Dialog.Result.Yes)
				{
					SceneManager.ChangeOutGame(OutGameManager.Scene.Area);
					// The scene change is requested first, and then this screen removes itself.
					// OnDestroy handles the cleanup.
					UnityEngine.Object.Destroy(gameObject);
				}
			}, false);
			break;

		case "Button (btn_back) Friend":
			m_locationGO.transform.localPosition = m_bottomGO.transform.localPosition = new Vector3(0f, 0f, 0f);
			m_friendGO.SetActive(false);
			m_deckGO.SetActive(true);
			break;

		case "Button Change Friend Info":
			m_locationGO.transform.localPosition = m_bottomGO.transform.localPosition = new Vector3(0f, 290f, 0f);
			ChangeHelperInfo();
			break;
		}
	}

	/// <summary>
	/// Uses the v3 detail prefab when the player has weapon skills enabled. Closing the dialog
	/// hides it rather than destroying it.
	/// </summary>
	public void OpenUnitDetail(UnitModel.Param unit, Action onComplete = null)
	{
		string UnitDetailPath = "UI/Prefabs/UI_UnitDetail";
		if ( Singleton<GlobalDataManager>.I.m_Player.IsEnableWeaponSkill)
		{
			UnitDetailPath = "UI/Prefabs/UI_UnitDetail_v3";
		}
		var m_Dialog = UnityEngine.Object.Instantiate(Resources.Load(UnitDetailPath)) as GameObject;
		m_Dialog.transform.parent = transform;
		m_Dialog.transform.localScale = Vector3.one;
		m_Dialog.transform.position = Vector3.back;
		var m_UnitDetail = m_Dialog.GetComponent<UI_UnitDetail>();
		m_UnitDetail.gameObject.SetActive(true);
		m_UnitDetail.Open(unit, Dialog.Type.OK, (i, d) =>
		{
			m_UnitDetail.gameObject.SetActive(false);
			if (onComplete != null)
			{
				onComplete();
			}
		});
	}
	#endregion

	#region WeaponSkillDetail

	/// <summary>
	/// Each open destroys the previous popup and makes a new one, so at most one weapon skill popup
	/// exists at a time. It is created hidden, and Open then shows it.
	/// </summary>
	public void InitWeaponSkillDetail( bool isAccessoryOpen)
	{
		DestroyWeaponSkillDetail();
		CreateWeaponSkillDetail(isAccessoryOpen);
		if (m_WeaponSkillDetail != null)
		{
			m_WeaponSkillDetail.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Closing the popup only hides it, and the onComplete callback runs after that. The instance
	/// stays until the next open replaces it.
	/// </summary>
	public void OpenActionSkillDetail(UI_ActionSkillDetail.Skill skill, Boolean forceNoDetail = false, Action onComplete = null)
	{
		InitActionSkillDetail();
		if ( m_ActionSkillDetail != null )
		{
			m_ActionSkillDetail.gameObject.SetActive(true);
			m_ActionSkillDetail.Open(skill, () => {
				CloseActionSkillDetail();
				if (onComplete != null)
				{
					onComplete();
				}
			}, null);
		}
	}

	public void CloseActionSkillDetail()
	{
		if (m_ActionSkillDetail != null)
		{
			m_ActionSkillDetail.gameObject.SetActive(false);
		}
	}

	public void InitActionSkillDetail()
	{
		DestroyActionSkillDetail();
		CreateActionSkillDetail();
		if (m_ActionSkillDetail != null)
		{
			m_ActionSkillDetail.gameObject.SetActive(false);
		}
	}

	private void DestroyActionSkillDetail()
	{
		if ( m_ActionSkillDetail != null )
		{
			Destroy(m_ActionSkillDetail.gameObject);
			m_ActionSkillDetail = null;
		}
	}

	private void CreateActionSkillDetail()
	{
		string ActionSkillDetailPath = "UI/Prefabs/UI_ActionSkillDetail";
		var detailObject = UnityEngine.Object.Instantiate(Resources.Load(ActionSkillDetailPath)) as GameObject;
		if (detailObject != null)
		{
			detailObject.transform.parent = transform;
			detailObject.transform.localScale = Vector3.one;
			detailObject.transform.position = Vector3.zero;
			m_ActionSkillDetail = detailObject.GetComponent<UI_ActionSkillDetail>();
		}
	}

	public void OpenWeaponSkillDetail(WeaponModel.Param weapon, UnitModel.Param unit, Boolean forceNoDetail = false, Action onComplete = null, bool isShowAccessory = false)
	{
		InitWeaponSkillDetail(isShowAccessory);
		if ( m_WeaponSkillDetail != null )
		{
			m_WeaponSkillDetail.gameObject.SetActive(true);
			m_WeaponSkillDetail.Open( weapon, unit, forceNoDetail, () => {
				CloseWeaponSkillDetail();
				if (onComplete != null)
				{
					onComplete();
				}
			}, isShowAccessory);
		}
	}

	/// <summary>
	/// The accessory flag selects the v3 prefab. If the load or the cast fails, the field is left
	/// as it was, and the null checks in callers skip opening.
	/// </summary>
	private void CreateWeaponSkillDetail( bool isOpenAccessorySkill)
	{
		string WeaponSkillDetailPath = "UI/Prefabs/UI_WeaponSkillDetail";
		if (isOpenAccessorySkill)
		{
			WeaponSkillDetailPath = "UI/Prefabs/UI_WeaponSkillDetail_v3";
		}
		var detailObject = UnityEngine.Object.Instantiate(Resources.Load(WeaponSkillDetailPath)) as GameObject;
		if ( detailObject != null )
		{
			detailObject.transform.parent = transform;
			detailObject.transform.localScale = Vector3.one;
			detailObject.transform.position = Vector3.zero;
			m_WeaponSkillDetail = detailObject.GetComponent<UI_WeaponSkillDetail>();
		}
	}

	public void CloseWeaponSkillDetail()
	{
		if (m_WeaponSkillDetail != null)
		{
			m_WeaponSkillDetail.gameObject.SetActive(false);
		}
	}

	private void DestroyWeaponSkillDetail()
	{
		if ( m_WeaponSkillDetail != null )
		{
			Destroy(m_WeaponSkillDetail.gameObject);
			m_WeaponSkillDetail = null;
		}
	}
	#endregion

	#region ChangeInfo
	/// <summary>
	/// Tells each existing helper row to switch to its other page. It does nothing if the list has
	/// not been built.
	/// </summary>
	void ChangeHelperInfo()
	{
		if (friendInfo == null)
		{
			return;
		}

		var friendListItems = friendInfo.m_FriendListItems;
		if (friendListItems == null)
		{
			return;
		}

		foreach (IFriendListItem friendListItem in friendListItems)
		{
			friendListItem.ChangePage();
		}
	}
	#endregion

	#region CutScene
	/// <summary>
	/// The BGM is chosen before the null check, so it changes even if there is no talk to return
	/// to. While the scene plays, the UI cameras are off and sleep is blocked. The completion
	/// handler turns them back on, unloads the scene asset and moves the talk to its next step.
	/// </summary>
	public void OpenCutScene(UI_Talk.OpenCutSceneRequest request)
	{
		if (request.bgmIndex == SoundManager.BGM.Null)
		{
			Singleton<SoundManager>.I.StopBGM(0.0f);
		}
		else
		{
			Singleton<SoundManager>.I.Play(request.bgmIndex, true);
		}

		var pathCutScene = request.pathCutScene;
		var talkGO = request.talk;
		if (talkGO == null)
		{
			return;
		}
		talkGO.gameObject.SetActive(false);

		// カットシーンを表示
		// Area画面では UICamera と SystemGUICamera を非表示にする
		Singleton<UIManager>.I.UICamera.gameObject.SetActive(false);
		Singleton<UIManager>.I.SystemGUICamera.gameObject.SetActive(false);

		Singleton<SoundManager>.I.Play(request.seName, true, null, false);

		UnityEngine.Object prefabCutScene = Singleton<ResourceManager>.I.Load(pathCutScene);
		GameObject entityCutScene = UnityEngine.Object.Instantiate(prefabCutScene) as GameObject;
		Singleton<CutSceneManager>.I.Play(entityCutScene, null, true);
		// The cut scene object is moved 2000 units down.
		entityCutScene.transform.localPosition = Vector3.down * 2000f;

		// カットシーン再生中はスリープを抑止
		Singleton<GlobalDataManager>.I.SetSleepTimeOutEnable(false, 0f);
		Singleton<CutSceneManager>.I.onComplete = delegate()
		{
			Singleton<SoundManager>.I.StopSELoop();
			Singleton<UIManager>.I.UICamera.gameObject.SetActive(true);
			Singleton<UIManager>.I.SystemGUICamera.gameObject.SetActive(true);
			Singleton<GlobalDataManager>.I.SetSleepTimeOutEnable(true, 30f);
			Singleton<ResourceManager>.I.Unload(pathCutScene, this);

			talkGO.gameObject.SetActive(true);
			talkGO.Next();
		};
	}

	#endregion

	#region RewardChara
	/// <summary>
	/// The dialog is added next to this screen, as a child of its parent. The talk is hidden while
	/// the dialog shows, and closing the dialog destroys it and moves the talk on.
	/// </summary>
	public void OpenRewardChara(UI_Talk.OpenRewardCharaRequest request)
	{
		var m_Dialog = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/UI_AreaRewardChara")) as GameObject;
		m_Dialog.transform.parent = this.gameObject.transform.parent;
		m_Dialog.transform.localPosition = Vector3.zero;
		m_Dialog.transform.localScale = Vector3.one;
		m_Dialog.transform.localRotation = Quaternion.identity;
		var m_RewardChara = m_Dialog.GetComponent<UI_AreaRewardChara>();
		
		var parentTalkGO = request.talk;
		var unit = new UnitModel.Param();
		unit.Card = request.card;
		unit.Weapon = null;
		var msg = request.message;
		
		if (parentTalkGO == null)
		{
			return;
		}
		parentTalkGO.gameObject.SetActive(false);

		m_RewardChara.Open(unit, msg, () =>
		{
			UnityEngine.Object.Destroy(m_Dialog);
			parentTalkGO.gameObject.SetActive(true);
			parentTalkGO.Next();		
		});
	}
	#endregion

	#region Flags
	/// <summary>
	/// True only on quests that allow no helper and have no partner, and only while no real helper
	/// is chosen, meaning the helper is null or marked as nobody. The flag is passed to every deck
	/// item when it opens.
	/// </summary>
	bool IsNothingFlag
	{
		get
		{
			if (Singleton<GlobalDataManager>.I.m_CurrentQuest.IsEnableNoHelper &&
			    Singleton<GlobalDataManager>.I.m_CurrentQuest.IsNothingPartner)
			{
				if (Singleton<GlobalDataManager>.I.m_HelperInfo == null)
				{
					return true;
				}
				else if (Singleton<GlobalDataManager>.I.m_HelperInfo != null &&
				         Singleton<GlobalDataManager>.I.m_HelperInfo.IsNobody)
				{
					return true;
				}
			}
			return false;
		}
	}
	#endregion
}
