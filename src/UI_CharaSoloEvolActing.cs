/*
 * Shows a single character on an evolution card. Setup spawns the model under charaRoot and starts
 * its second-evolution start clip with the loop clip queued. It then sets the card and frame
 * textures on the shared materials. LoadChara resets the new model's local transform and switches
 * on an optional OptionNode child, and OnDestroy destroys every model that Setup recorded.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_CharaSoloEvolActing : MonoBehaviour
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
	/// Models spawned by Setup, which OnDestroy destroys.
	/// </summary>
	private List<GameObject> charaObjects = new List<GameObject>();

	// Use this for initialization
	public void Setup(CardModel.Param charaCard, GameObject charaPrefab, Texture cardTexture, Texture frameTexture)
	{
		// キャラ
		{
			GameObject host = LoadChara(charaPrefab);

			// Clip names come from the card's second-evolution motions with 0 and the Evolu scene.
			// Each name is also used as the key its clip is registered under.
			string startMotion = charaCard.GetSecondEvolutionStartMotion(0, CardModel.Param.JobStyleScene.Evolu);
			string loopMotion = charaCard.GetSecondEvolutionLoopMotion(0, CardModel.Param.JobStyleScene.Evolu);
			Animation animation = host.GetComponent<Animation>();
			animation.AddClip(Singleton<CharacterManager>.I.LoadCharacterAnimation(startMotion), startMotion);
			animation.AddClip(Singleton<CharacterManager>.I.LoadCharacterAnimation(loopMotion), loopMotion);
			// Stop first, so the start clip plays from the beginning and the loop clip is queued
			// to follow when it ends.
			animation.Stop();
			animation.Play(startMotion);
			animation.CrossFadeQueued(loopMotion);

			charaObjects.Add(host);
		}

		// Textures are set on the shared material assets, so every renderer using these materials
		// shows them.
		cardMaterial.mainTexture = cardTexture;
		frameMaterial.mainTexture = frameTexture;
	}

	private GameObject LoadChara(GameObject prefab)
	{
		// The model is spawned, then reparented and reset, so it ends up at the root's origin with
		// unit scale and no rotation.
		GameObject model = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;

		model.transform.parent = charaRoot.transform;
		model.transform.localPosition = Vector3.zero;
		model.transform.localScale = Vector3.one;
		model.transform.localRotation = Quaternion.identity;

		// If the prefab has an OptionNode child, that child is activated and its animation is
		// started.
		Transform optionNode = model.transform.FindChild("OptionNode");
		if (optionNode != null)
		{
			optionNode.gameObject.SetActive(true);
			Util.PlayTargetObjectAnimation(optionNode, 1);
		}
		
		return model;
	}

	private void OnDestroy()
	{
		// Destroys each recorded model, then clears the list.
		foreach(GameObject charaObj in charaObjects)
			DestroyObject(charaObj);

		charaObjects.Clear();
	}
}
