/*
 * Plays the character evolution cutscene. Open starts a coroutine that clears any earlier scene
 * and stops the BGM. It then loads both cards' models, the prefabs and the card and frame
 * textures, plus the second evolution motions when solo, and finally instantiates the scene prefab
 * and sets it up. Only after all that does it subscribe to short taps and report completion.
 * evoluActing holds the scene object, and OnDestroy unsubscribes and destroys it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Evolution cutscene screen: the leader and the evolving character (the card from before evolution)
/// stand on the character's evolution card, in its rarity's frame; a character whose evolution
/// direction is solo stands there alone, in its second evolution motions. A short tap returns to town.
/// </summary>
public class UI_CharaEvolu : UIController
{
	private MonoBehaviour evoluActing = null;

	public MonoBehaviour Acting { get { return evoluActing; } }

	public override void Open(System.Action<bool> onComplete)
	{
		StartCoroutine(OpenImp(onComplete));
	}

	private System.Collections.IEnumerator OpenImp(System.Action<bool> onComplete)
	{
		// A second Open destroys the scene from the earlier one, so only one scene object exists
		// at a time.
		if (null != evoluActing)
		{
			Destroy(evoluActing.gameObject);
		}
		evoluActing = null;

		Singleton<SoundManager>.I.StopBGM();

		CardModel.Param charaCard = Singleton<TownManager>.I.EvolutionCardBefore;
		CardModel.Param playerCard = Singleton<GlobalDataManager>.I.m_Player.CurrentDeck.HandLeaderUnit.Card;
		// The prefabs below are fetched only after this load of both cards' models has finished.
		yield return StartCoroutine(Singleton<CharacterManager>.I.LoadEvolCardModels(new List<CardModel.Param> { playerCard, charaCard }));

		GameObject playerPrefab = Singleton<CharacterManager>.I.LoadPlayerPrefab(playerCard.GetModelId(), CardModel.Param.JobStyleScene.Evolu) as GameObject;
		GameObject charaPrefab = Singleton<CharacterManager>.I.LoadPlayerPrefab(charaCard.GetModelId(), CardModel.Param.JobStyleScene.Evolu) as GameObject;
		Texture cardTexture = Singleton<ResourceManager>.I.Load(charaCard.GetImagePath(CardModel.Param.ImageKind.Evol)) as Texture;
		Texture frameTexture = Singleton<ResourceManager>.I.Load(CardModel.Param.GetEvolFrameImagePath(charaCard.rarity)) as Texture;

		bool solo = charaCard.FiendEvolveDirectionType == CardModel.FriendEvolDirectionType.SoloEvol;
		if (solo)
		{
			yield return StartCoroutine(Singleton<CharacterManager>.I.LoadSecondEvolvMotion(charaCard));
		}

		// evoluActing is set only inside this callback, so Acting returns null until the scene
		// prefab has loaded.
		yield return StartCoroutine(Singleton<ResourceManager>.I.LoadAsync(
			solo ? "OutGame/CharaEvolu/CharaSoloEvol.prefab" : "OutGame/CharaEvolu/CharaEvolu.prefab", this, delegate(AssetModel asset)
			{
				GameObject go = Instantiate(asset.asset) as GameObject;
				if (solo)
				{
					UI_CharaSoloEvolActing soloActing = go.GetComponent<UI_CharaSoloEvolActing>();
					soloActing.Setup(charaCard, charaPrefab, cardTexture, frameTexture);
					evoluActing = soloActing;
				}
				else
				{
					UI_CharaEvoluActing acting = go.GetComponent<UI_CharaEvoluActing>();
					acting.Setup(playerCard, playerPrefab, charaCard, charaPrefab, cardTexture, frameTexture);
					evoluActing = acting;
				}
			}
		));

		// Taps are taken once the scene is up.
		Gesture.onShortTapE += OnShortTap;

		// The only value passed is true; nothing here reports a failed load.
		if (onComplete != null)
		{
			onComplete(true);
		}
	}

	private void OnShortTap(Vector2 screen_pos)
	{
		Singleton<OutGameManager>.I.ChangeScene(OutGameManager.Scene.Town);
	}

	private void OnDestroy()
	{
		// The tap event is static, so without this a destroyed screen would still change scene on
		// a tap.
		Gesture.onShortTapE -= OnShortTap;

		if (null != evoluActing)
		{
			Destroy(evoluActing.gameObject);
		}
		evoluActing = null;
	}
}
