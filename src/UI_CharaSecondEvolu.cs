/*
 * Runs the second-evolution screen. Open's coroutine removes any earlier acting object, stops the
 * BGM and takes the pre-evolution card from TownManager. It loads that card's models, player
 * prefab and second-evolution motions, then spawns the cut-scene prefab and passes it the card and
 * prefab. Afterwards it plays the effect sound, subscribes a short-tap handler that changes to the
 * town scene, and reports completion. OnDestroy unsubscribes the handler and destroys the acting
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_CharaSecondEvolu : UIController
{
	private UI_CharaSecondEvoluActing evoluActing = null;

	public override void Open(System.Action<bool> onComplete)
	{
		StartCoroutine(OpenImp(onComplete));
	}
	
	private System.Collections.IEnumerator OpenImp(System.Action<bool> onComplete)
	{
		if(null != evoluActing)
		{
			UnityEngine.GameObject.Destroy(evoluActing.gameObject);
		}
		evoluActing = null;

		// BGM
		Singleton<SoundManager>.I.StopBGM();
		
		CardModel.Param charaCard = Singleton<TownManager>.I.EvolutionCardBefore;

		List<CardModel.Param> charaCards = new List<CardModel.Param>();
		charaCards.Add(charaCard);
		// LoadEvolCardModels takes a list, so the single card is wrapped in one.
		yield return StartCoroutine(Singleton<CharacterManager>.I.LoadEvolCardModels(charaCards));

		GameObject charaPrefab = Singleton<CharacterManager>.I.LoadPlayerPrefab(charaCard.GetModelId(), CardModel.Param.JobStyleScene.Evolu) as GameObject;
		// Motions load before the cut-scene prefab is set up, because Setup then fetches the clips
		// by name.
		yield return StartCoroutine(Singleton<CharacterManager>.I.LoadSecondEvolvMotion(charaCard));

		yield return StartCoroutine(Singleton<ResourceManager>.I.LoadAsync(
			"OutGame/CharaEvolu/CharaSecondEvolu.prefab", this, delegate(AssetModel asset)
			{
				// The acting prefab is spawned without a parent, so OnDestroy has to destroy it
				// separately.
				GameObject go = GameObject.Instantiate(asset.asset) as GameObject;
				evoluActing = go.GetComponent<UI_CharaSecondEvoluActing>();
				evoluActing.Setup(charaCard, charaPrefab);
			}
		));

		// SE
		Singleton<SoundManager>.I.Play(SoundManager.SE.second_awake);
		Gesture.onShortTapE += this.OnShortTap;

		if(onComplete != null)
		{
			onComplete(true);
		}
	}
	
	/// <summary>
	/// screen_pos is not read; any short tap changes to the town scene.
	/// </summary>
	private void OnShortTap(Vector2 screen_pos)
	{
		Singleton<OutGameManager>.I.ChangeScene(OutGameManager.Scene.Town);
	}
	
	private void OnDestroy()
	{
		// The static event would otherwise keep a reference to this destroyed component.
		Gesture.onShortTapE -= this.OnShortTap;

		if(null != evoluActing)
		{
			UnityEngine.GameObject.Destroy(evoluActing.gameObject);
		}
		evoluActing = null;
	}
}
