/*
 * Runs a memory-event cut-scene screen. Open starts a coroutine that removes any earlier acting
 * object, stops the BGM and reads the card held by TownManager. For the illustration-only action
 * type, it loads the model, textures, sound and cut-scene prefab in one batch and passes them to a
 * newly spawned acting object. Any other action type asks OutGameManager to change to the town
 * scene. After that, a short tap anywhere changes to the town scene. OnDestroy unsubscribes the
 * handler and destroys the acting object.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_CharaMemoryEvent : UIController
{
	/// <summary>
	/// Sound asset name, used twice: once to build the load path and once to play the effect after
	/// loading.
	/// </summary>
	private const string SE_NAME = "dl_memory_event";
	private UI_CharaMemoryEventActing actingUI = null;

	public override void Open(System.Action<bool> onComplete)
	{
		StartCoroutine(OpenImp(onComplete));
	}

	private System.Collections.IEnumerator OpenImp(System.Action<bool> onComplete)
	{
		// Reopening destroys the previous acting object first, so at most one cut-scene instance
		// is left.
		if(null != actingUI)
		{
			UnityEngine.GameObject.Destroy(actingUI.gameObject);
		}
		actingUI = null;

		// BGM
		Singleton<SoundManager>.I.StopBGM();

		CardModel.Param cardParam = Singleton<TownManager>.I.MemoryEventCardParam;

		// eventStepActionType is stored as a number and cast to the enum. Only IllustOnlyCutScene
		// plays anything.
		switch ((CardModel.Param.EventStepActionType)cardParam.eventStepActionType)
		{
		case CardModel.Param.EventStepActionType.IllustOnlyCutScene:	// イラスト表示演出
			yield return StartCoroutine(this.PlayCutScene(cardParam));
			break;
		default:
			// ここには来ないはず
			Singleton<OutGameManager>.I.ChangeScene(OutGameManager.Scene.Town);
			break;
		}

		// Removing the handler before adding it keeps a single subscription when Open runs more
		// than once. Otherwise one tap would call ChangeScene once per Open.
		Gesture.onShortTapE -= this.OnShortTap;
		Gesture.onShortTapE += this.OnShortTap;

		// onComplete gets true once loading ends, whichever branch ran.
		if(onComplete != null)
		{
			onComplete(true);
		}
	}

	private System.Collections.IEnumerator PlayCutScene(CardModel.Param cardParam)
	{
		// モーションのロード
		yield return StartCoroutine(Singleton<CharacterManager>.I.LoadSecondEvolvMotion(cardParam));

		string charaPrefabPath = CardModel.Param.GetModelPath(cardParam.cId, CardModel.Param.JobStyleScene.Evolu);
		string charaTexturePath = CardModel.Param.GetImagePath(CardModel.Param.ImageKind.Evol, cardParam.cId, cardParam.eventStep);
		string frameTexturePath = CardModel.Param.GetEvolFrameImagePath(cardParam.rar);
		string SEPath = AssetModel.Sound.GetAssetPath(SE_NAME);

		string prefabPath = "OutGame/CharaEvolu/CharaMemoryEvent.prefab";

		// All five assets go in one request. The results are then read back by path, using the
		// same strings as keys.
		var paths = new System.Collections.Generic.List<string>
						{
							charaPrefabPath,
							charaTexturePath,
							frameTexturePath,
							SEPath,
							prefabPath,
						};

		GameObject charaPrefab = null;
		Texture2D charaTexture = null;
		Texture2D frameTexture = null;

		yield return StartCoroutine(Singleton<ResourceManager>.I.LoadAsync(
			paths,
			this,
			delegate(AssetsModel assets)
			{
				// If the result is null or its count differs from the path count, nothing is
				// spawned and actingUI stays null. The sound effect still plays afterwards.
				if(null != assets && assets.results.Count == paths.Count)
				{
					charaPrefab = assets.results[charaPrefabPath].asset as GameObject;
					charaTexture = assets.results[charaTexturePath].asset as Texture2D;
					frameTexture = assets.results[frameTexturePath].asset as Texture2D;

					// The cut-scene prefab is spawned without a parent, so it is not destroyed
					// with this controller and OnDestroy removes it explicitly.
					GameObject go = GameObject.Instantiate(assets.results[prefabPath].asset) as GameObject;
					this.actingUI = go.GetComponent<UI_CharaMemoryEventActing>();
					this.actingUI.Setup(cardParam, charaPrefab, charaTexture, frameTexture);
				}
			},
			free:false));

		// SE
		Singleton<SoundManager>.I.PlaySplitSE(SE_NAME);
	}

	/// <summary>
	/// Any short tap changes to the town scene, wherever it lands. screen_pos is not read.
	/// </summary>
	private void OnShortTap(Vector2 screen_pos)
	{
		Singleton<OutGameManager>.I.ChangeScene(OutGameManager.Scene.Town);
	}

	/// <summary>
	/// Unsubscribes from the static gesture event so it no longer refers to this component. Then it
	/// removes the acting object, which lives outside this object's hierarchy.
	/// </summary>
	private void OnDestroy()
	{
		Gesture.onShortTapE -= this.OnShortTap;

		if(null != actingUI)
		{
			UnityEngine.GameObject.Destroy(actingUI.gameObject);
		}
		actingUI = null;
	}
}
