/*
 * Plays the result of an invite. It shows the old and new people counts and an arrival message,
 * loads a small scene with the visiting character, plays its start and loop animations and
 * greeting voice, then runs two UI tweens. Afterwards it swaps the matching model in the current
 * area for the visitor's model, hands out a bonus if one was granted, and closes itself before
 * calling the caller's completion callback. A short tap, or a result with no added people, skips
 * the intro animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UI_ShareHouse2InviteResult : MonoBehaviour
{
	[SerializeField]
	public UILabel m_peopleOldText;
	[SerializeField]
	public UILabel m_peopleNewText;
	[SerializeField]
	public UILabel m_message;
	[SerializeField]
	protected GameObject m_bg;
	/// <summary>
	/// Instantiated scene prefab; Complete destroys it.
	/// </summary>
	GameObject m_inviteScene;

	ShareHouseInviteModel.Param m_ret;
	/// <summary>
	/// Set by a short tap or when addPeople is zero; the coroutine checks it to cut the intro
	/// short.
	/// </summary>
	bool m_skiped;
	Action m_onComplete;

	public void Open(ShareHouseInviteModel.Param ret, Action onComplete)
	{
		var desc = transform.FindChild("root/DescriptionLabel");
		if (desc != null)
		{
			desc.SetLocalPositionX(-50f);
			desc.GetComponent<UILabel>().text = "냥이 유저 수";
		}

		var title = transform.GetComponentsInChildren<UISprite>();
		for (var i = 0; i < title.Length; ++i)
		{
			if (title[i].name == "Title" && title[i].spriteName == "house_sns_pars_01")
			{
				title[i].transform.SetLocalPositionX(-90f);
				break;
			}
		}

		// Top and bottom menus slide out at once here and slide back in over one second in
		// OnDestroy.
		OutGameManager.I.Menu.ScreenOutTopMenu(0f);
		OutGameManager.I.Menu.ScreenOutBottomMenu(0f);
		m_message.text = string.Format(ret.isNew ? "{0}이(가) 처음으로 놀러왔습니다." : "{0}이(가) 놀러왔습니다.", ret.name);
		m_peopleOldText.text = string.Format("{0:#,0}", ret.nowPeople);
		m_peopleNewText.text = string.Format("{0:#,0}", ret.nowPeople + ret.addPeople);
		m_ret = ret;
		m_onComplete = onComplete;
		if (ret.addPeople == 0)
		{
			m_skiped = true;
		}

		StartCoroutine(_OpenImpl());
		// The tap event is reached through the type, so it is static and OnDestroy must remove
		// this handler.
		Gesture.onShortTapE += OnShortTap;
	}

	protected void OnDestroy()
	{
		if (OutGameManager.I.Menu)
		{
			OutGameManager.I.Menu.ScreenInTopMenu(1f);
			OutGameManager.I.Menu.ScreenInBottomMenu(1f);
		}
		Gesture.onShortTapE -= OnShortTap;
	}

	private void OnShortTap(Vector2 pos)
	{
		m_skiped = true;
	}

	IEnumerator _OpenImpl()
	{
		var charaPath = m_ret.modelPosition.modelName;
		var voicePath = m_ret.modelPosition.greetVoice;
		var areaId = Singleton<GlobalDataManager>.I.m_CurrentArea.areaId;
		var paths = new List<String>()
		{
			m_ret.GetScenePrefabPath(areaId),
			m_ret.GetSceneLoopAnimationPath(areaId),
			m_ret.GetSceneStartAnimationPath(areaId),
			charaPath,
			voicePath,
		};
		bool isComplete = false;
		AssetsModel assets = null;

		// All five assets are requested in one batch. The callback only sets the two locals, and
		// the loop below polls once per frame until it fires.
		ResourceManager.I.LoadAsyncRequest(paths, this,
			assetRet =>
			{
				isComplete = true;
				assets = assetRet;
			}, true, false, true);
		while (!isComplete)
		{
			yield return 0;
		}
		// A null result ends the coroutine here, before anything is shown.
		if (assets == null) { yield break; }

		m_bg.SetActive(false);
		var go = m_inviteScene = (GameObject)Instantiate(assets.results[m_ret.GetScenePrefabPath(areaId)].asset);
		go.transform.SetParent(OutGameManager.I.CurrentGroup.transform, true);
		// The scene is placed far from the area's contents, at 10000 on x and z, and its own
		// camera is handed to the background component.
		go.transform.localPosition = new Vector3(10000f, 0f, 10000f);

		var bgAnims = go.GetComponentsInChildren<Animation>();

		var bg = go.GetComponentInChildren<UI_AreaBG2D>();
		var cam = go.GetComponentInChildren<Camera>();
		if (bg != null)
		{
			bg.Setup(cam);
		}

		var chara = (GameObject)Instantiate(assets.results[charaPath].asset);
		// worldPositionStays false keeps the character's prefab-local transform relative to the
		// scene root.
		chara.transform.SetParent(go.transform, false);
		var anim = chara.GetComponent<Animation>();
		var animS = assets.results[m_ret.GetSceneStartAnimationPath(areaId)].asset as AnimationClip;
		var animL = assets.results[m_ret.GetSceneLoopAnimationPath(areaId)].asset as AnimationClip;
		// start_anim plays once and loop_anim is queued to cross-fade in after it. AlwaysAnimate
		// keeps the animation running even when nothing is visible.
		anim.AddClip(animS, "start_anim");
		anim.AddClip(animL, "loop_anim");
		anim.Stop();
		anim.Play("start_anim");
		anim.CrossFadeQueued("loop_anim");
		anim.cullingType = AnimationCullingType.AlwaysAnimate;

		var voice = assets.results[voicePath].asset as AudioClip;
		if (m_skiped)
		{
			SoundManager.I.PlayVoice(voice, null);
		}
		else
		{
			// soundWait is in milliseconds, so 1500 delays the voice by 1.5 seconds; when skipped,
			// the voice plays at once.
			Util.InvokeAfterSeconds(this, m_ret.soundWait / 1000f, () =>
			{
				SoundManager.I.PlayVoice(voice, null);
			});
		}

		// Waits until the first Animation found under the scene instance stops, or until a skip.
		var mainAnim = go.GetComponentInChildren<Animation>();
		while (!m_skiped && mainAnim.isPlaying)
		{
			yield return 0;
		}

		if (m_skiped)
		{
			// On skip, each background animation is moved to the end of its default clip and
			// sampled so it shows its final pose, and the character jumps straight to its loop.
			foreach (var bgAnim in bgAnims)
			{
				bgAnim[bgAnim.clip.name].time = bgAnim.clip.length;
				bgAnim.Sample();
			}
			anim.Stop();
			anim.Play("loop_anim");
		}

		// Expects at least two tweeners under this object. The first runs, the second follows 1.5
		// s later, then there is a further 1 s pause.
		var tweens = gameObject.GetComponentsInChildren<UITweener>();
		tweens[0].enabled = true;
		tweens[0].ResetToBeginning();
		tweens[0].PlayForward();
		yield return new WaitForSeconds(1.5f);

		tweens[1].enabled = true;
		tweens[1].ResetToBeginning();
		tweens[1].PlayForward();
		yield return new WaitForSeconds(1f);

		var mps = Singleton<GlobalDataManager>.I.m_CurrentArea.questList.modelPositions;
		// 変更前のobjを削除する
		var mp = mps.FirstOrDefault(m => m.modelId == m_ret.modelPosition.modelId);
		// The old object is replaced only when the area already has a model position with the
		// visitor's modelId. That object and the one named by deactivateModelId are destroyed,
		// removed from m_modelObjects and have their assets unloaded for the area.
		if (mp != null)
		{
			var area = OutGameManager.I.CurrentGroup as UI_Area;

			UI_AreaObject mo;
			if (area.m_modelObjects.TryGetValue(mp.modelId, out mo))
			{
				Destroy(mo.gameObject);
				area.m_modelObjects.Remove(mp.modelId);
				ResourceManager.I.Unload(mp.modelName, area);
				ResourceManager.I.Unload(mp.animation, area);
			}

			if (area.m_modelObjects.TryGetValue(m_ret.deactivateModelId, out mo))
			{
				Destroy(mo.gameObject);
				area.m_modelObjects.Remove(m_ret.deactivateModelId);
				ResourceManager.I.Unload(mo.Model.modelName, area);
				ResourceManager.I.Unload(mo.Model.animation, area);
			}

			// 新しいobjを生成
			mp.modelName = m_ret.modelPosition.modelName;

			{
				var moPaths = new List<String>()
				{
					mp.modelName,
					mp.animation,
				};
				// The new model and the position's animation are loaded for the area before the
				// object is created; the camera then moves to it over one second.
				yield return StartCoroutine(ResourceManager.I.LoadAsync(moPaths, area, null, true, false, true, false));
				var uiobj = UI_AreaObject.CreateObject(mp, area.m_MapInfo, null);
				area.m_modelObjects.Add(mp.modelId, uiobj);
				var root = uiobj.GetCameraTransform();
				if (root != null)
				{
					area.m_MapInfo.MoveTo(root, 1f);
				}
			}
		}

		// ボーナス
		if (m_ret.addGold > 0)
		{
			// A positive addGold routes completion through the reward popup, which calls Complete;
			// otherwise Complete runs at once.
			Singleton<OutGameManager>.I.Menu.AreaTalkReadReward.SetupReward(
				QuestCompleteModel.RewardTypeIndex.Crystal, 1, m_ret.addGold, m_ret.presentNum
				, "[FFF600]첫 등장 캐릭터 보상[FFFFFF]을 GET!\n선물함을 확인해 주세요.", Complete);
		}
		else
		{
			Complete();
		}
	}

	/// <summary>
	/// Destroys the scene instance, closes this UI and unloads the assets tied to this component.
	/// It then calls the callback, which may open another UI.
	/// </summary>
	void Complete()
	{
		if (m_inviteScene != null)
		{
			Destroy(m_inviteScene);
		}
		OutGameManager.I.Menu.CloseUI();
		ResourceManager.I.Unload(this);
		Util.SafeInvoke(m_onComplete);
	}
}
