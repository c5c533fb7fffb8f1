/*
 * Plays the area map's arrival sequences and tutorial prompts. OnAreaLocationSpawnNext walks
 * m_MapInfo.m_Events by index: it scrolls the map to each location, then either pops the icon in
 * with a scale tween or starts a coroutine that plays a special effect prefab. Both paths call
 * back with the next index, and past the last event OnAreaLocationSpawnEnd restores the menus and
 * clears the event list. The rest of the file checks whether the map must run its return sequence,
 * replays saved model moves, and chains tutorial talks and tutorial-present dialogs. Progress is
 * kept in GlobalDataManager save data, and each talk sets its tutorial key only when it closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using App;

public partial class UI_Area : UIController
{
	// イベントの時間間隔

	private IEnumerator TownAreaLocationSpecialSpawnImp(int _no, int _locationId, Vector3 _cameraForcusPos, System.Action _onComplete)
	{

		// The camera component may be absent, so every camera step is guarded, while the effect
		// and the advance to the next event still run.
		AreaTownTypeCamera camera = m_MapInfo.m_3DCamera.GetComponent<AreaTownTypeCamera>();
		if( camera != null )
		{
			camera.StartLookEvent(_cameraForcusPos, 0.5f);
		}

		// The effect starts only after the same m_IconDelay that plain icons wait before scaling
		// in.
		yield return new WaitForSeconds( m_IconDelay );
		// Find returns null when no action is registered for this location. In that case the
		// effect block is skipped, but the camera look still ends and the chain still advances.
		SpecialLocationActionParam effectData = Singleton<GlobalDataManager>.I.m_CurrentArea.questList.specialLocationActs.Find((SpecialLocationActionParam o) => {return o.locationId == _locationId;} );
		if( effectData != null )
		{
			Singleton<SoundManager>.I.PlaySplitSE(effectData.actSe);
			// The prefab comes from preloaded m_Resources keyed by its path and is placed at the
			// origin of the system GUI root at unit scale.
			GameObject icon = GameObject.Instantiate(m_Resources.results[effectData.GetActPrefabPath()].asset) as GameObject;
			icon.transform.parent = Singleton<UIManager>.I.SystemGUIParent.transform;
			icon.transform.localPosition = Vector3.zero;
			icon.transform.localScale = Vector3.one;

			yield return new WaitForSeconds(effectData.GetIconChangeWaitTime());

			// The final wait is the longest of m_IconTime and each particle's startDelay +
			// startLifetime, inactive children included. With m_IconTime 1.0 and particles 0.2+1.5
			// and 0.5+0.8, the wait is 1.7.
			float waitTime = m_IconTime;
			foreach (ParticleSystem par in icon.GetComponentsInChildren<ParticleSystem>(true))
			{
				if ((par != null) && waitTime < par.startDelay + par.startLifetime)
				{
					waitTime = par.startDelay + par.startLifetime;
				}
			}

			yield return new WaitForSeconds(waitTime);

			// Unity's overloaded null test catches an effect that something else already destroyed
			// during the waits.
			if (icon != null) GameObject.Destroy(icon);
		}

		if( camera != null )
		{
			camera.EndLookEvent();

			// When a reload is pending, the focus point is kept so the town camera starts there
			// after OnAreaLocationSpawnNext reloads the scene once the last event has run.
			if( Singleton<GlobalDataManager>.I.isNeedReloadTownTypeArea )
			{
				Singleton<GlobalDataManager>.I.changeFirstSetTownCameraPos = _cameraForcusPos;
			}
		}

		this.OnAreaLocationSpawnNext(_no + 1, _onComplete);
	}

	private void OnAreaLocationSpawnNext(int no, System.Action onComplete)
	{
		// The chain ends when no is at or beyond the event count, including an empty list.
		if (no < m_MapInfo.m_Events.Count)
		{
			MapInfo.MapEvent ev = m_MapInfo.m_Events[no];
			UI_AreaLocation icon = m_AreaLocations[ev.m_LocationNo];

			//クエストのアタッチされていないロケーションはスキップ
			if (icon.LocationParam.IsNotTouchable())
			{
				// Untouchable locations are skipped by direct recursion with no delay, so a run of
				// them advances within one frame.
				OnAreaLocationSpawnNext(no + 1, onComplete);
				return;
			}

			//スクロールマスク
			System.Action maskUpdateFunc = () =>
			{
				// The clip offset is set to the negative of the root's local position, so the
				// scroll mask follows the moving root. It is applied on each tween update and once
				// more on completion.
				m_MapInfo.m_3DRoot.clipOffset = -m_MapInfo.m_3DRoot.transform.localPosition;
			};
			//スクロール
			Vector3 pos = (icon.transform.localPosition - m_Ofs) * -1f;
			// The scroll tween runs alongside the icon animation that follows. The chain advances
			// when the icon finishes, not when the scroll does.
			iTween.MoveTo(m_MapInfo.m_3DRoot.gameObject, iTween.Hash("position", pos, "islocal", true, "time", m_CameraTime, "delay", m_CameraDelay, "onupdate", maskUpdateFunc, "oncomplete", maskUpdateFunc));

			if (ev.m_isSpecialAction)
			{
				// The special path advances the chain itself from its coroutine, so no callback is
				// wired here.
				OnAreaLocationSpecialSpawn(icon, no, onComplete);
			}
			else
			{
				System.Action onStart = () => Singleton<SoundManager>.I.Play(SoundManager.SE.result_star);
				System.Action onEnd = () => this.OnAreaLocationSpawnNext(no + 1, onComplete);
				// The icon is activated at zero scale and grows to m_iconScale with an overshoot
				// ease. The sound plays when the tween starts, and the next event begins when it
				// completes.
				icon.gameObject.SetActive(true);
				icon.transform.localScale = Vector3.zero;
				iTween.ScaleTo(icon.gameObject, iTween.Hash("scale", Vector3.one * icon.m_iconScale, "islocal", true, "time", m_IconTime,
				                                           "delay", m_IconDelay, "easetype", iTween.EaseType.easeOutBack, "onstart", onStart, "oncomplete", onEnd));
			}
		}
		else
		{
			// The end handling runs first, then a pending town reload is done.
			OnAreaLocationSpawnEnd(onComplete);
			
			if( Singleton<GlobalDataManager>.I.isNeedReloadTownTypeArea ) // エリアイベント演出で行ってなかったら、画面をリロードする
			{
				// The flag is cleared before ChangeScene so the reload happens once.
				Singleton<GlobalDataManager>.I.isNeedReloadTownTypeArea = false;
				Singleton<OutGameManager>.I.ChangeScene(OutGameManager.Scene.Area, true);
			}
		}
	}

	
	private void OnAreaLocationSpecialSpawn(UI_AreaLocation icon, int no, System.Action onComplete)
	{
		StartCoroutine( OnAreaLocationSpecialSpawnImp( icon, no, onComplete) );
	}
	

	/// <summary>
	/// Follows the same timing as the town version, but looks the action up by the icon's own
	/// location and can swap the icon partway through the effect.
	/// </summary>
	private IEnumerator OnAreaLocationSpecialSpawnImp(UI_AreaLocation icon, int no, System.Action onComplete)
	{
		yield return new WaitForSeconds(m_IconDelay);
		// Each special-action location needs a matching entry here, because the result is used
		// without a null test.
		SpecialLocationActionParam effectData = Singleton<GlobalDataManager>.I.m_CurrentArea.questList.specialLocationActs.Find((SpecialLocationActionParam o) => {return o.locationId == icon.LocationParam.locationId;} );
		Singleton<SoundManager>.I.PlaySplitSE(effectData.actSe);
		GameObject effectObject = GameObject.Instantiate(m_Resources.results[effectData.GetActPrefabPath()].asset) as GameObject;
		effectObject.transform.parent = Singleton<UIManager>.I.SystemGUIParent.transform;
		effectObject.transform.localPosition = Vector3.zero;
		effectObject.transform.localScale = Vector3.one;

		yield return new WaitForSeconds(effectData.GetIconChangeWaitTime());

		// The icon is swapped only when a previous icon name is set, after the change wait, so the
		// swap happens while the effect is already on screen.
		if (!string.IsNullOrEmpty(effectData.prevLocationIconName))
		{
			icon.ResetSpecialAction(); // ここで新しいアイコンに切り替える
		}

		float waitTime = m_IconTime;
		foreach( ParticleSystem par in effectObject.GetComponentsInChildren<ParticleSystem>(true) )
		{
			if( par != null
				&& waitTime < par.startDelay + par.startLifetime)
			{
				waitTime = par.startDelay + par.startLifetime;
			}
		}

		yield return new WaitForSeconds(waitTime);

		if( effectObject != null ) GameObject.Destroy(effectObject);
		
		// Advancing here, after the effect object is gone, keeps the events strictly one after
		// another.
		this.OnAreaLocationSpawnNext(no + 1, onComplete);
	}


	private void OnAreaLocationSpawnEnd(System.Action onComplete)
	{
		// The lambda is built and then invoked at once, so everything in it runs synchronously
		// inside OnAreaLocationSpawnEnd.
		System.Action complete = () =>
		{
			Singleton<OutGameManager>.I.Menu.OpenTopMenu();
			Singleton<OutGameManager>.I.Menu.OpenBottomMenu();

			m_MapInfo.m_FrontalCollider.gameObject.SetActive(false);
			m_MapInfo.m_Buttons.gameObject.SetActive(true);
			// Clearing the events leaves a count of zero, so a later OnAreaLocationSpawnNext call
			// goes straight to the end branch.
			m_MapInfo.m_Events.Clear();

			// onComplete runs after the map buttons are restored and before the area event UI is
			// shown.
			if (onComplete != null) onComplete();
			
			if (m_AreaEventUIList != null)
			{
				// エリア進行演出入り用の画像など表示する
				m_AreaEventUIList.ShowImmediate();
			}
		};
		complete();
	}


	///--/ モデル移動イベント

	private void ShowModelPositionEvent(System.Action onComplete)
	{
		StartCoroutine(ShowModelPositionProc(onComplete));
	}

	private IEnumerator ShowModelPositionProc(System.Action onComplete)
	{
		// Iterating over a ToList copy lets played events be removed from the saved list inside
		// the loop. Events whose modelId has no model object stay saved.
		foreach (GlobalDataManager.CommonSaveData.ModelPositionEvent ev in Singleton<GlobalDataManager>.I.m_CommonSaveData.modelPositionEvents.ToList())
		{
			UI_AreaObject cha;
			if (m_modelObjects.TryGetValue(ev.modelId, out cha))
			{
				// Each event finishes playing before it is removed and before the next one starts.
				yield return StartCoroutine(cha.PlayEvent(ev));
				Singleton<GlobalDataManager>.I.m_CommonSaveData.modelPositionEvents.Remove(ev);
			}
		}

		// This is called even when there were no events, and it has no null test, so callers must
		// pass a callback.
		onComplete();
	}


	/* 各種演出系 ================== */

	private bool DoesNeedBackToMap() // 	戻る演出入りたりするケースチェック
	{
		// マップ選択画面を表示するチュートリアル
		if (Singleton<GlobalDataManager>.I.m_Tutorial.IsLocationSelectTutorial() &&
			!Singleton<GlobalDataManager>.I.m_CommonSaveData.read.IsTutorial("quest_location"))
		{
			// The checks return at the first hit: unfinished tutorial steps, then pending tutorial
			// presents, the chapter title, an unseen area-end talk, and finally a changed
			// location.
			return true;
		}

		// キャラosmガチャ
		if (Singleton<GlobalDataManager>.I.m_Tutorial.IsGachaCharaExecTutorial() &&
		    !Singleton<GlobalDataManager>.I.m_CommonSaveData.read.IsTutorial("goto_gacha_chara"))
		{
			return true;
		}

		// ユニット強化
		if (Singleton<GlobalDataManager>.I.m_Tutorial.IsUnitEnahnaceTutorial() &&
		    !Singleton<GlobalDataManager>.I.m_CommonSaveData.read.IsTutorial("goto_soul_board"))
		{
			return true;
		}

		// 武器osmガチャ
		if (Singleton<GlobalDataManager>.I.m_Tutorial.IsGachaWeaponTutorial() &&
		    !Singleton<GlobalDataManager>.I.m_CommonSaveData.read.IsTutorial("goto_gacha_weapon"))
		{
			return true;
		}

		// アイリス戦闘
		if (Singleton<GlobalDataManager>.I.m_Tutorial.IsAirisFirstMeet() &&
		    !Singleton<GlobalDataManager>.I.m_CommonSaveData.read.IsTutorial("join_airis"))
		{
			return true;
		}

		////// 1回だけ戻る演出が入る入る演出タイプ

		// *チュートリアル関連は演出前に済む必要がある

		// チュートリアルプレゼント確認演出
		TutorialPresentModel.Param tutorialPresentParam = Singleton<GlobalDataManager>.I.m_Player.tutorialPresent;

		// ユーザー名更新後
		if( tutorialPresentParam.CanGetPresent( TutorialPresentModel.TutorialType.UPDATE_USERNAME_AFTER ) )
		{
			return true;
		}

		// ソウルボード説明演出後
		if( tutorialPresentParam.CanGetPresent( TutorialPresentModel.TutorialType.SOUL_BOARD_AFTER ) )
		{
			return true;
		}
		
		// 武器ガチャ説明演出後
		if( tutorialPresentParam.CanGetPresent( TutorialPresentModel.TutorialType.WEAPON_GACHA_AFTER ) )
		{
			return true;
		}
		
		// キャラガチャ説明演出後
		if( tutorialPresentParam.CanGetPresent( TutorialPresentModel.TutorialType.CHARA_GACHA_AFTER ) )
		{
			return true;
		}

		// 街を作っもらいました演出
		if( tutorialPresentParam.CanGetPresent( TutorialPresentModel.TutorialType.BUILD_COMPLETE ) )
		{
			return true;
		}

		if (HaveToOccurChapterTitle())
		{
			return true;
		}

		///// 順次節の最後 2周目以降
		
		List<QuestModel.Param> questList = m_LocationInfo.m_Quests;

		// The first area-end quest in this location's list is used, with no filter on location.
		QuestModel.Param endQuest = questList.Find(q => q.AreaEndFlag);
		if (endQuest != null && endQuest.IsComplete)
		{
			if (Singleton<GlobalDataManager>.I.m_CurrentArea.questList.areaClear != null)
			{
				string areaTalkEventName = Singleton<GlobalDataManager>.I.m_CurrentArea.questList.areaClear.areaTalkEventName;

				// The area must define a talk name that is not yet recorded as seen.
				if (!string.IsNullOrEmpty(areaTalkEventName)
				    && !Singleton<GlobalDataManager>.I.m_CommonSaveData.read.IsLocationTalk(areaTalkEventName))
				{
					return true;
				}
			}
		}

		// 進行位置から次のロケーションID
		int lastLocationId = Singleton<GlobalDataManager>.I.m_CommonSaveData.lastLocationId;

		// 予定の場所ではない場所から演出に入る
		if (lastLocationId > 0)
		{
			// A lastLocationId of zero or less skips this check.
			if (IsChangeNewLocation(lastLocationId))
			{
				return true;
			}
		}

		return false;
	}


	private bool IsNeedReloadEventAreaInfo()
	{
		if (m_IsEventMode == true)
		{
			// Event mode never asks for a reload.
			return false;
		}

		AreaModel.Param.Difficulty lastDifficulty = Singleton<GlobalDataManager>.I.m_CommonSaveData.LastQuestDifficulty;
		AreaModel.Param.Difficulty openDifficulty = Singleton<GlobalDataManager>.I.m_CurrentArea.OpenQuestMode;
		bool isCaredNormalArea		= Singleton<GlobalDataManager>.I.m_CurrentArea.hasAreaCleard;
		bool isCaredHardArea		= Singleton<GlobalDataManager>.I.m_CurrentArea.hardAreaCleard;
		
		// These comparisons depend on the declared order of the Difficulty values.
		if (openDifficulty <= AreaModel.Param.Difficulty.Normal)
		{
			if (isCaredNormalArea)
			{
				return false;
			}
		}
		
		if (openDifficulty <= AreaModel.Param.Difficulty.Hard)
		{
			if (isCaredHardArea)
			{
				return false;
			}
		}
		
		// A last difficulty equal to the enum's zero value is handled here together with
		// normal-area clearance.
		if (lastDifficulty == default(AreaModel.Param.Difficulty))
		{
			if (isCaredNormalArea)
			{
				return false;
			}
		}
		
		if (lastDifficulty == AreaModel.Param.Difficulty.Hard)
		{
			if (isCaredHardArea)
			{
				return false;
			}
		}

		List<QuestModel.Param> questList = m_LocationInfo.m_Quests;
		
		// Unlike DoesNeedBackToMap, only the area-end quest of the current location is considered.
		QuestModel.Param endQuest = questList.Find(q => q.AreaEndFlag && q.locationId == Singleton<GlobalDataManager>.I.m_CurrentLocation.locationId);
		if (endQuest != null && endQuest.IsComplete)
		{
			if (Singleton<GlobalDataManager>.I.m_CurrentArea.questList.areaClear != null)
			{
				string areaTalkEventName = Singleton<GlobalDataManager>.I.m_CurrentArea.questList.areaClear.areaTalkEventName;
				
				// When the area has a talk name, no reload is requested. A reload is requested
				// only for a completed end quest with no talk name.
				if (!string.IsNullOrEmpty(areaTalkEventName))
				{
					return false;
				}
			}
			
			return true;
		}

		return false;
	}

	void ShowStartDashNews(System.Action callback )
	{
		UI_ImageDialog dialog = Singleton<UIManager>.I.CommonUI.CreateImageDialog(m_StartDashTexture);
		// The callback runs whatever result the dialog closes with.
		dialog.Open( (result) => callback() );
	}



	// チュートリアルプレゼント関連
	private void ShowTutorialPresent(TutorialPresentModel.TutorialType tutorialPresentType, System.Action onCompleteAll)
	{
		// Walks the types from the given value up to MAX. Each type that can be received gets a
		// dialog, and the next type is tried after the dialog closes; the others are skipped
		// synchronously. Starting at UPDATE_USERNAME_AFTER with only SOUL_BOARD_AFTER available,
		// the first is skipped, one dialog shows, and then onCompleteAll runs once at MAX.
		if (tutorialPresentType >= TutorialPresentModel.TutorialType.MAX)
		{
			onCompleteAll();
			return;
		}
		
		if( Singleton<GlobalDataManager>.I.m_Player.tutorialPresent.CanGetPresent( tutorialPresentType ) )
		{
			ShowTutorialPresent_Imple( tutorialPresentType, (Dialog.Result result) => ShowTutorialPresent(tutorialPresentType + 1, onCompleteAll) );
		}
		else
		{
			ShowTutorialPresent(tutorialPresentType + 1, onCompleteAll);
		}
	}
	
	private void ShowTutorialPresent_Imple(TutorialPresentModel.TutorialType tutorialPresentType, System.Action<Dialog.Result> onComplete)
	{
		// The present is marked received before the sub textures are chosen, so this type's own
		// status is already updated when HasGetPresent is read below.
		Singleton<GlobalDataManager>.I.m_Player.tutorialPresent.Set( tutorialPresentType, TutorialPresentModel.RECEIVE_STATUS.RECEIVED );

		// Where is lazy, so Count and First each enumerate the list again.
		var mainList = m_TutorialPresentMainTextureList.Where(t => t.tutorialType == tutorialPresentType);

		// With zero or several main textures for this type no dialog is shown and onComplete is
		// called at once, so the ShowTutorialPresent chain moves on to the next type.
		if (mainList.Count() == 0)
		{
			//表示対象なし
			onComplete(Dialog.Result.Yes);
			return;
		}
		
		if( mainList.Count() != 1)
		{
			//出すものが重複している
			onComplete(Dialog.Result.Yes);
			return;
		}

		var mainTex = mainList.First().texture;
		
		// One sub texture is added for each type from UPDATE_USERNAME_AFTER up to MAX, in enum
		// order.
		var subTexList = new List<Texture2D>((int)TutorialPresentModel.TutorialType.MAX);
		
		for( TutorialPresentModel.TutorialType type = TutorialPresentModel.TutorialType.UPDATE_USERNAME_AFTER; type < TutorialPresentModel.TutorialType.MAX; ++type )
		{
			Texture2D t;
			if( Singleton<GlobalDataManager>.I.m_Player.tutorialPresent.HasGetPresent( type ) )
			{
				// First throws when the list has no entry for a type, so both the on list and the
				// off list need every type.
				t = m_TutorialPresentSubTextureOnList.Where(p => p.tutorialType == type).First().texture;
			}
			else
			{
				t = m_TutorialPresentSubTextureOffList.Where(p => p.tutorialType == type).First().texture;
			}
			subTexList.Add( t );
		}

		UI_TutorialPresentDialog dialog = Singleton<UIManager>.I.CommonUI.CreateTutorialPresentDialog( mainTex, subTexList );
		// Passing onComplete to the dialog is what resumes the ShowTutorialPresent chain when it
		// closes.
		dialog.Open( onComplete );
	}

	void RequestTutorialPresent( System.Action<TutorialPresentModel> onComplete )
	{
		Singleton<NetworkManager>.I.Request<TutorialPresentModel>( TutorialPresentRequestModel.URL,
		                                    ret =>
		{
			switch( ret.Error )
			{
			// Only a successful response reaches onComplete.
			case App.Network.Error.None:
				if( onComplete != null ) onComplete( ret );
				break;
				
			default:
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo,
				                                           ret.Error,
				                                           s => {
					// Yes retries with the same callback, as often as the player chooses. Any
					// other answer moves to the Fatal scene.
					if( s == Dialog.Result.Yes )
					{
						RequestTutorialPresent( onComplete );
					}
					else {
						SceneManager.ChangeOutGame( OutGameManager.Scene.Fatal );
					}
				});
				break;
			}
		},
		string.Empty);
	}


	// カイルsimpleTalk
	private void TutorialMapTalkEvent()
	{
		// The map-tap talk appears only during the location-select tutorial until its key is
		// saved.
		if (Singleton<GlobalDataManager>.I.m_Tutorial.IsLocationSelectTutorial() &&
		    !Singleton<GlobalDataManager>.I.m_CommonSaveData.read.IsTutorial("quest_location"))
		{
			// マップタップ説明
			System.Action kailTalk = () =>
			{
				UI_SimpleTalk simple = CreateSimpleTalk(Singleton<UIManager>.I.SystemGUIParent);
				UI_SimpleTalk.OpenInfo info = new UI_SimpleTalk.OpenInfo();
				UI_SimpleTalk.PageInfo pageInfo = new UI_SimpleTalk.PageInfo();
				pageInfo.m_Body = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TUTO_TALK_AREA_ICON);
				pageInfo.SetCharacter(10400010);
				info.m_PageInfos.Add(pageInfo);
				simple.Open(info, () =>
				{
					Singleton<GlobalDataManager>.I.m_CommonSaveData.read.SetTutorial("quest_location");
					DestroySimpleTalk();
				});
			};

			// When a present can be received, this fetches the present state, runs the dialog
			// chain, and then invokes callback. Otherwise it invokes callback at once.
			System.Action<System.Action> tutorialPresent = (callback) =>
			{
				if( Singleton<GlobalDataManager>.I.m_Player.tutorialPresent.CanGetPresentEitherOne() )
				{
					RequestTutorialPresent( ret =>
					                   {
						ShowTutorialPresent( TutorialPresentModel.TutorialType.UPDATE_USERNAME_AFTER,
						                    () =>
						                    {
							// The server result replaces the local state that the dialog chain has
							// just marked received.
							Singleton<GlobalDataManager>.I.m_Player.tutorialPresent = ret.result;
							
							if( callback != null ) callback();
						} ); // 解説ムービーの流れで良い
					} );
				}
				else {
					callback();
				}
			};

			if (Singleton<GlobalDataManager>.I.m_Player.info.startDashFlag) // 初回＆起動時の重要なお知らせ処理
			{
				// With the start-dash flag the order is news dialog, then presents, then the talk.
				ShowStartDashNews( () => { tutorialPresent( kailTalk ); } ); // 最初のカイルはこっち
			}
			else if( Singleton<GlobalDataManager>.I.m_Player.tutorialPresent.CanGetPresent( TutorialPresentModel.TutorialType.UPDATE_USERNAME_AFTER ) )
			{
				tutorialPresent( kailTalk );
			}
			else {
				kailTalk();
			}
		}
		else if( Singleton<GlobalDataManager>.I.m_Player.tutorialPresent.CanGetPresentEitherOne() )
		{
			RequestTutorialPresent( ret =>
			                   {
				ShowTutorialPresent( TutorialPresentModel.TutorialType.UPDATE_USERNAME_AFTER,
				                    () =>
				                    {
					Singleton<GlobalDataManager>.I.m_Player.tutorialPresent = ret.result;
				} ); // 解説ムービーの流れで良い
			} );
		}

		// ユニット強化
		if (Singleton<GlobalDataManager>.I.m_Tutorial.IsUnitEnahnaceTutorial() &&
		    !Singleton<GlobalDataManager>.I.m_CommonSaveData.read.IsTutorial("goto_soul_board"))
		{
			Singleton<OutGameManager>.I.Menu.OpenBottomMenu(); // ここでは再帰しない
			
			UI_SimpleTalk simple = CreateSimpleTalk(Singleton<UIManager>.I.SystemGUIParent);
			UI_SimpleTalk.OpenInfo info = new UI_SimpleTalk.OpenInfo();
			UI_SimpleTalk.PageInfo pageInfo = new UI_SimpleTalk.PageInfo();
			pageInfo.m_Body = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TUTO_TALK_SOUL_GOTO_SOUL);
			pageInfo.SetCharacter(10400010);
			info.m_PageInfos.Add(pageInfo);
			simple.Open(info, () =>
			{
				Singleton<GlobalDataManager>.I.m_CommonSaveData.read.SetTutorial("goto_soul_board");
				DestroySimpleTalk();
			});
		}
		
		// キャラガチャTalk
		if (Singleton<GlobalDataManager>.I.m_Tutorial.IsGachaCharaExecTutorial() &&
		    !Singleton<GlobalDataManager>.I.m_CommonSaveData.read.IsTutorial("goto_gacha_chara"))
		{
			// Location buttons and their fingers are disabled so only the menu leads onward.
			foreach (UI_AreaLocation icon in m_AreaLocations)
			{
				icon.SetButtonEnable(false);
				icon.SetTutorialFingerEnable(false);
			}
			
			Singleton<OutGameManager>.I.Menu.OpenBottomMenu(); // ここでは再帰しない
			Vector3 finger_pos = Singleton<OutGameManager>.I.Menu.m_TutorialFinger.transform.position;
			// The finger is parked far off screen during the talk, and its position is kept in
			// finger_pos.
			Singleton<OutGameManager>.I.Menu.m_TutorialFinger.transform.position = Vector3.up * 100.0f;

			UI_SimpleTalk simple = CreateSimpleTalk(Singleton<UIManager>.I.SystemGUIParent);
			UI_SimpleTalk.OpenInfo info = new UI_SimpleTalk.OpenInfo();
			// The background is black at alpha 0.01, so the talk layer is almost transparent.
			info.m_ColorBG = new Color(0.0f, 0.0f, 0.0f, 0.01f);
			UI_SimpleTalk.PageInfo pageInfo = new UI_SimpleTalk.PageInfo();
			pageInfo.m_Body = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TUTO_TALK_GACHA_GOTO_CHARA_GACHA_0);
			pageInfo.SetCharacter(10400010);
			info.m_PageInfos.Add(pageInfo);
			UI_SimpleTalk.PageInfo pageInfo2 = new UI_SimpleTalk.PageInfo();
			pageInfo2.m_Body = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TUTO_TALK_GACHA_GOTO_CHARA_GACHA_1);
			pageInfo2.SetCharacter(10400010);
			info.m_PageInfos.Add(pageInfo2);
			simple.Open(info, () =>
			{
				Singleton<GlobalDataManager>.I.m_CommonSaveData.read.SetTutorial("goto_gacha_chara");
				DestroySimpleTalk();
				
				// The finger starts at the origin, rises 0.05 over 0.25 s, drops back over 0.25 s,
				// then glides to the saved position over 0.5 s, each step starting from the
				// previous step's oncomplete.
				System.Action fingerStart;
				{
					Vector3 up = Vector3.up * 0.05f;
					Vector3 zero = Vector3.zero;
					Vector3 a = finger_pos;
					
					Singleton<OutGameManager>.I.Menu.m_TutorialFinger.transform.position = Vector3.zero;
					
					System.Action focusMenu = () =>
					{
						iTween.MoveTo(Singleton<OutGameManager>.I.Menu.m_TutorialFinger.gameObject, iTween.Hash(
							"position", a, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad));
					};
					
					System.Action onStart = () =>
					{
						iTween.MoveTo(Singleton<OutGameManager>.I.Menu.m_TutorialFinger.gameObject, iTween.Hash(
							"position", zero, "time", 0.25f, "easetype", iTween.EaseType.easeInQuad, "oncomplete", focusMenu));
					};
					
					fingerStart = () =>
					{
						iTween.MoveTo(Singleton<OutGameManager>.I.Menu.m_TutorialFinger.gameObject, iTween.Hash(
							"position", up, "time", 0.25f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", onStart));
					};
				}
				fingerStart();
			});
		}
		
		// 武器ガチャTalk
		if (Singleton<GlobalDataManager>.I.m_Tutorial.IsGachaWeaponTutorial() &&
		    !Singleton<GlobalDataManager>.I.m_CommonSaveData.read.IsTutorial("goto_gacha_weapon"))
		{
			Singleton<OutGameManager>.I.Menu.OpenBottomMenu();
			Vector3 finger_pos = Singleton<OutGameManager>.I.Menu.m_TutorialFinger.transform.position;
			// This repeats the character-gacha finger sequence but leaves the location buttons
			// enabled.
			Singleton<OutGameManager>.I.Menu.m_TutorialFinger.transform.position = Vector3.up * 100.0f;
			
			UI_SimpleTalk simple = CreateSimpleTalk(Singleton<UIManager>.I.SystemGUIParent);
			UI_SimpleTalk.OpenInfo info = new UI_SimpleTalk.OpenInfo();
			UI_SimpleTalk.PageInfo pageInfo = new UI_SimpleTalk.PageInfo();
			pageInfo.m_Body = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TUTO_TALK_GACHA_GOTO_WEAPON_GACHA);
			pageInfo.SetCharacter(CardModel.Param.NPCIndex.Baron);
			info.m_PageInfos.Add(pageInfo);
			simple.Open(info, () =>
			{
				Singleton<GlobalDataManager>.I.m_CommonSaveData.read.SetTutorial("goto_gacha_weapon");
				DestroySimpleTalk();
				
				System.Action fingerStart;
				{
					Vector3 up = Vector3.up * 0.05f;
					Vector3 zero = Vector3.zero;
					Vector3 a = finger_pos;
					
					Singleton<OutGameManager>.I.Menu.m_TutorialFinger.transform.position = Vector3.zero;
					
					System.Action focusMenu = () =>
					{
						iTween.MoveTo(Singleton<OutGameManager>.I.Menu.m_TutorialFinger.gameObject, iTween.Hash(
							"position", a, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad));
					};
					
					System.Action onStart = () =>
					{
						iTween.MoveTo(Singleton<OutGameManager>.I.Menu.m_TutorialFinger.gameObject, iTween.Hash(
							"position", zero, "time", 0.25f, "easetype", iTween.EaseType.easeInQuad, "oncomplete", focusMenu));
					};
					
					fingerStart = () =>
					{
						iTween.MoveTo(Singleton<OutGameManager>.I.Menu.m_TutorialFinger.gameObject, iTween.Hash(
							"position", up, "time", 0.25f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", onStart));
					};
				}
				fingerStart();
			});
		}
		
		// アイリス戦闘
		if (Singleton<GlobalDataManager>.I.m_Tutorial.IsAirisFirstMeet() &&
		    !Singleton<GlobalDataManager>.I.m_CommonSaveData.read.IsTutorial("join_airis"))
		{
			// The join logo plays first, and the talk opens from its completion callback.
			PlayPartyJoinLogo_Airis(() =>
			{
				UI_SimpleTalk simple = CreateSimpleTalk(Singleton<UIManager>.I.SystemGUIParent);
				UI_SimpleTalk.OpenInfo info = new UI_SimpleTalk.OpenInfo();
				UI_SimpleTalk.PageInfo pageInfo = new UI_SimpleTalk.PageInfo();
				pageInfo.m_Body = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TUTO_TALK_JOIN_AIRIS);
				pageInfo.SetCharacter(20600000);
				info.m_PageInfos.Add(pageInfo);
				simple.Open(info, () =>
				{
					Singleton<GlobalDataManager>.I.m_CommonSaveData.read.SetTutorial("join_airis");
					DestroySimpleTalk();
				});
			});
		}
	}
 
	private void PlayPartyJoinLogo_Airis(System.Action onComplete)
	{
		List<CardModel.Param> cards = new List<CardModel.Param>();
		
		for (int i = 0; i < Singleton<GlobalDataManager>.I.m_Player.stockCards.Count; i++)
		{
			CardModel.Param card = Singleton<GlobalDataManager>.I.m_Player.stockCards[i];
			// The loop stops at the first stock card with this cId, so at most one card is queued.
			if (card.cId == 20600000)
			{
				cards.Add(card);
				break;
			}
		}
		
		if (cards.Count > 0)
		{
			Singleton<OutGameManager>.I.Menu.CloseTopMenu();
			Singleton<OutGameManager>.I.Menu.CloseBottomMenu();
			// Menus are closed and SetOverAll is on while the logo plays, and the logo's
			// onComplete undoes both before calling back.
			SetOverAll(true);
			
			// The logo is built only after the card models finish loading.
			StartCoroutine(Singleton<CharacterManager>.I.LoadJoinCardModels(cards, () =>
			{
				LogoPartyJoin logoPartyJoin = (Instantiate(Resources.Load("Logo/Prefabs/logo_party_join")) as GameObject).GetComponent<LogoPartyJoin>();
				logoPartyJoin.transform.parent        = Singleton<UIManager>.I.UILogoRoot.transform;
				logoPartyJoin.transform.localPosition = new Vector3(0.0f, -400.0f, 0.0f);
				logoPartyJoin.transform.localRotation = Quaternion.identity;
				logoPartyJoin.transform.localScale    = Vector3.one * 800.0f;
				logoPartyJoin.card = cards[0];
				logoPartyJoin.onComplete = () =>
				{
					Singleton<OutGameManager>.I.Menu.OpenTopMenu();
					Singleton<OutGameManager>.I.Menu.OpenBottomMenu();
					SetOverAll(false);
					onComplete();
				};
			}));
		}
		else
		{
			// Without the card the callback runs at once, after a null test that the found path
			// does not make.
			if (onComplete != null) onComplete();
		}
	}
}
