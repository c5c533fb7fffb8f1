/*
 * Shows one character on the memory-event card. Setup spawns the model under charaRoot and plays
 * its second-evolution start clip with the loop clip queued. It also starts the optional
 * OptionNode child and puts the card and frame textures on the shared materials. No reference to
 * the spawned model is kept here, so it goes away only with its parent.
 */
using UnityEngine;

public class UI_CharaMemoryEventActing : MonoBehaviour
{
	[SerializeField, Tooltip("カードに表示するキャラ")]
	private GameObject  charaRoot;

	[SerializeField]
	private Material    cardMaterial;
	[SerializeField]
	private Material    frameMaterial;

	[SerializeField]
	private Animator    cardAnimator;

	public void Setup(CardModel.Param charaCard, GameObject charaPrefab, Texture cardTexture, Texture frameTexture)
	{
		GameObject charaObj = Instantiate(charaPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		// With worldPositionStays false, the model keeps the values it was spawned with as its
		// local ones. That means zero position and identity rotation relative to the root, but the
		// prefab's own scale.
		charaObj.transform.SetParent(charaRoot.transform, false);

		string startMotion = charaCard.GetSecondEvolutionStartMotion(0, CardModel.Param.JobStyleScene.Evolu);
		string loopMotion = charaCard.GetSecondEvolutionLoopMotion(0, CardModel.Param.JobStyleScene.Evolu);
		Animation animation = charaObj.GetComponent<Animation>();
		animation.AddClip(Singleton<CharacterManager>.I.LoadCharacterAnimation(startMotion), startMotion);
		animation.AddClip(Singleton<CharacterManager>.I.LoadCharacterAnimation(loopMotion), loopMotion);			
		// Stop first so the start clip begins fresh and the loop clip follows it when it ends.
		animation.Stop();
		animation.Play(startMotion);
		animation.CrossFadeQueued(loopMotion);

		Transform optionNode = charaObj.transform.FindChild("OptionNode");
		if (optionNode != null)
		{
			optionNode.gameObject.SetActive(true);
			Util.PlayTargetObjectAnimation(optionNode, 1);
		}

		cardMaterial.mainTexture = cardTexture;
		frameMaterial.mainTexture = frameTexture;
	}
}
