/*
 * Builds the evolution cut-in on a card. Setup spawns the player model and then the character
 * model under one root. Each model starts on its start clip with its loop clip queued behind it.
 * Setup then puts the given card and frame textures on the two serialized materials. Every spawned
 * model is kept in a list so that OnDestroy can remove it together with this component. Setup
 * expects charaRoot and both materials to be assigned in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_CharaEvoluActing : MonoBehaviour
{
	[SerializeField, Tooltip("カードに表示するキャラ")]
	private GameObject	charaRoot;

	[SerializeField]
	private Material cardMaterial;
	[SerializeField]
	private Material frameMaterial;

	[SerializeField]
	private Animator cardAnimator;

	/// <summary>
	/// Models spawned by Setup, in creation order: the player first, then the character. OnDestroy
	/// destroys each one and empties the list.
	/// </summary>
	private List<GameObject> charaObjects = new List<GameObject>();

	// Use this for initialization
	public void Setup(CardModel.Param playerCard, GameObject playerPrefab, CardModel.Param charaCard, GameObject charaPrefab, Texture cardTexture, Texture frameTexture)
	{
		// プレイヤー
		{
			GameObject host = LoadChara(playerPrefab);

			// An optional child named OptionNode is switched on and its animation is started. A
			// model without that child skips this step.
			Transform optionNode = host.transform.FindChild("OptionNode");
			if (optionNode != null)
			{
				optionNode.gameObject.SetActive(true);
				Util.PlayTargetObjectAnimation(optionNode, 1);
			}

			// The player block asks the card for hero motions, while the character block asks for
			// the card's own evolution motions. Both pass 0 and the Evolu scene.
			string startMotion = playerCard.GetEvolHeroStartMotion(0, CardModel.Param.JobStyleScene.Evolu);
			string loopMotion = playerCard.GetEvolHeroLoopMotion(0, CardModel.Param.JobStyleScene.Evolu);
			Animation animation = host.GetComponent<Animation>();
			// Each clip is registered under its own name string, so Play and CrossFadeQueued can
			// find it by that same string.
			animation.AddClip(Singleton<CharacterManager>.I.LoadCharacterAnimation(startMotion), startMotion);
			animation.AddClip(Singleton<CharacterManager>.I.LoadCharacterAnimation(loopMotion), loopMotion);			
			// Stop halts whatever the prefab is already playing. The start clip then begins from
			// its first frame, and the loop clip takes over only when the start clip ends.
			animation.Stop();
			animation.Play(startMotion);
			animation.CrossFadeQueued(loopMotion);

			charaObjects.Add(host);
		}

		// キャラ
		{
			GameObject host = LoadChara(charaPrefab);

			Transform optionNode = host.transform.FindChild("OptionNode");
			if (optionNode != null)
			{
				optionNode.gameObject.SetActive(true);
				Util.PlayTargetObjectAnimation(optionNode, 1);
			}

			string startMotion = charaCard.GetEvolStartMotion(0, CardModel.Param.JobStyleScene.Evolu);
			string loopMotion = charaCard.GetEvolLoopMotion(0, CardModel.Param.JobStyleScene.Evolu);
			Animation animation = host.GetComponent<Animation>();
			animation.AddClip(Singleton<CharacterManager>.I.LoadCharacterAnimation(startMotion), startMotion);
			animation.AddClip(Singleton<CharacterManager>.I.LoadCharacterAnimation(loopMotion), loopMotion);
			animation.Stop();
			animation.Play(startMotion);
			animation.CrossFadeQueued(loopMotion);

			charaObjects.Add(host);
		}
		
		// These are material assets shared by reference, so the new textures show on every
		// renderer that uses them.
		cardMaterial.mainTexture = cardTexture;
		frameMaterial.mainTexture = frameTexture;
	}

	private GameObject LoadChara(GameObject prefab)
	{
		// The model is reparented after spawning and its local transform is reset. It therefore
		// sits at the root's origin at unit scale, whatever values the prefab carries.
		GameObject model = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		model.transform.parent = charaRoot.transform;
		model.transform.localPosition = Vector3.zero;
		model.transform.localScale = Vector3.one;
		model.transform.localRotation = Quaternion.identity;
		
		return model;
	}

	private void OnDestroy()
	{
		// Destroys every model recorded by Setup, then clears the list so it holds no destroyed
		// objects.
		foreach(GameObject charaObj in charaObjects)
			DestroyObject(charaObj);

		charaObjects.Clear();
	}
}
