/*
 * Shows one character for the second-evolution cut-in. Setup spawns the model through LoadChara,
 * which places it under charaRoot with a reset local transform and starts the optional OptionNode
 * child. It then plays the card's second-evolution start clip and queues the loop clip. The
 * spawned model is recorded so that OnDestroy can remove it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_CharaSecondEvoluActing : MonoBehaviour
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
	/// Holds the model spawned by Setup; OnDestroy destroys the list's contents and clears it.
	/// </summary>
	private List<GameObject> charaObjects = new List<GameObject>();

	// Use this for initialization
	public void Setup(CardModel.Param charaCard, GameObject charaPrefab)
	{
		// キャラ
		{
			GameObject host = LoadChara(charaPrefab);

			// Clip names come from the card, using 0 and the Evolu scene. The same strings serve
			// as clip keys, so Play and CrossFadeQueued find the clips just added.
			string startMotion = charaCard.GetSecondEvolutionStartMotion(0, CardModel.Param.JobStyleScene.Evolu);
			string loopMotion = charaCard.GetSecondEvolutionLoopMotion(0, CardModel.Param.JobStyleScene.Evolu);
			Animation animation = host.GetComponent<Animation>();
			animation.AddClip(Singleton<CharacterManager>.I.LoadCharacterAnimation(startMotion), startMotion);
			animation.AddClip(Singleton<CharacterManager>.I.LoadCharacterAnimation(loopMotion), loopMotion);			
			// Stop clears any playing clip so the start clip runs from frame one and the loop clip
			// follows it.
			animation.Stop();
			animation.Play(startMotion);
			animation.CrossFadeQueued(loopMotion);

			charaObjects.Add(host);
		}
	}

	/// <summary>
	/// Spawns the prefab and sets its parent to charaRoot, then resets its local position, rotation
	/// and scale so it sits at the root's origin.
	/// </summary>
	private GameObject LoadChara(GameObject prefab)
	{
		GameObject model = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		model.transform.parent = charaRoot.transform;
		model.transform.localPosition = Vector3.zero;
		model.transform.localScale = Vector3.one;
		model.transform.localRotation = Quaternion.identity;

		// OptionNode is optional; prefabs without it skip activation and animation.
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
		// Destroys the recorded model and clears the list.
		foreach(GameObject charaObj in charaObjects)
			DestroyObject(charaObj);

		charaObjects.Clear();
	}
}
