/*
 * Builds a three-model evolution cut-in: the player, a second model from heroinePrefab, and the
 * card's character. Each is spawned under one root and plays a fixed start clip, with a fixed loop
 * clip queued after it. The character's clip pair is chosen by the card's MotionType. After
 * spawning, every model is made to keep animating and skinning while off screen. The card and
 * frame textures then go onto the shared materials, and OnDestroy removes all spawned models.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_CharaLegendEvoluActing : MonoBehaviour
{
	[SerializeField, Tooltip("カードに表示するキャラ")]
	protected GameObject	charaRoot;

	[SerializeField]
	protected Material cardMaterial;
	[SerializeField]
	protected Material frameMaterial;

	[SerializeField]
	protected Animator cardAnimator;

	/// <summary>
	/// readonly fixes only the list reference. The contents still grow in Setup and are cleared in
	/// OnDestroy.
	/// </summary>
	private readonly List<GameObject> charaObjects = new List<GameObject>();

	// Use this for initialization
	public void Setup(CardModel.Param playerCard, GameObject playerPrefab, GameObject heroinePrefab, CardModel.Param charaCard, GameObject charaPrefab, Texture cardTexture, Texture frameTexture)
	{
		// プレイヤー
		charaObjects.Add(LoadChara(playerPrefab, "anm_01000010_s_hero", "anm_01000010_l_hero"));
		// ヒロイン
		charaObjects.Add(LoadChara(heroinePrefab, "anm_02000010_s_iris", "anm_02000010_l_iris"));

		//男の場合
		if (charaCard.MotionType == Refer.CardType.Male)
		{
			// キャラ
			charaObjects.Add(LoadChara(charaPrefab, "anm_01000010_s", "anm_01000010_l"));
		}
		//それ以外の場合
		else
		{
			// キャラ
			charaObjects.Add(LoadChara(charaPrefab, "anm_02000010_s", "anm_02000010_l"));
		}

		// The models are forced to animate and to update their skinned meshes even when culled.
		// Their clips keep advancing and their meshes keep deforming while off screen.
		foreach (var charaObj in charaObjects)
		{
			Animation anim = charaObj.animation;
			// A model with no legacy Animation component skips the culling change but still gets
			// its meshes updated.
			if (anim != null)
			{
				anim.cullingType = AnimationCullingType.AlwaysAnimate;
			}

			SkinnedMeshRenderer[] skinnedMeshRenderers = charaObj.GetComponentsInChildren<SkinnedMeshRenderer>();
			if (skinnedMeshRenderers == null)
				continue;

			// Each skinned mesh found anywhere under the model is updated, including ones on
			// inactive children.
			foreach (var skinnedMeshRenderer in skinnedMeshRenderers)
			{
				skinnedMeshRenderer.updateWhenOffscreen = true;
			}
		}
		cardMaterial.mainTexture = cardTexture;
		frameMaterial.mainTexture = frameTexture;
	}

	/// <summary>
	/// Spawns the prefab under charaRoot with an identity local transform and starts the optional
	/// OptionNode child. It then registers the two named clips, plays the start clip and queues the
	/// loop clip. Here the caller supplies the clip names, rather than the card.
	/// </summary>
	private GameObject LoadChara(GameObject prefab, string startAnimName, string loopAnimName)
	{
		GameObject host = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
		host.transform.parent = charaRoot.transform;
		host.transform.localPosition = Vector3.zero;
		host.transform.localScale = Vector3.one;
		host.transform.localRotation = Quaternion.identity;

		Transform optionNode = host.transform.FindChild("OptionNode");
		if (optionNode != null)
		{
			optionNode.gameObject.SetActive(true);
			Util.PlayTargetObjectAnimation(optionNode, 1);
		}

		Animation animation = host.GetComponent<Animation>();
		animation.AddClip(Singleton<CharacterManager>.I.LoadCharacterAnimation(startAnimName), startAnimName);
		animation.AddClip(Singleton<CharacterManager>.I.LoadCharacterAnimation(loopAnimName), loopAnimName);
		// Stop comes first so the start clip plays from its beginning, with the loop clip queued
		// directly behind it.
		animation.Stop();
		animation.Play(startAnimName);
		animation.CrossFadeQueued(loopAnimName);

		return host;
	}

	protected void OnDestroy()
	{
		// Destroys the player, second and character models that Setup recorded, then empties the
		// list.
		foreach(GameObject charaObj in charaObjects)
			DestroyObject(charaObj);

		charaObjects.Clear();
	}
}
