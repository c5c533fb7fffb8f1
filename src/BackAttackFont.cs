/*
 * Shows a back-attack sprite that pops from 1.5 times its size down to 1 over half a second. While
 * it exists it follows its parent character's projected 2D position each frame. Once the pop ends,
 * it fades out over another half second and destroys itself.
 */
using UnityEngine;

public class BackAttackFont : MonoBehaviour
{
	[SerializeField]
	exSprite spr;
	[HideInInspector]
	public Character parent;

	void Awake()
	{
	}

	void Start()
	{
		spr.transform.localScale = Vector3.one * 1.5f;
		iTween.ScaleTo(spr.gameObject, iTween.Hash("scale", Vector3.one, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "OnCompleteMove", "oncompletetarget", this.gameObject));
		// The root is shrunk to 0.75 while the sprite's own pop runs, so the sprite settles at
		// 0.75 of its prefab size.
		transform.localScale = Vector3.one * 0.75f;
	}

	void Update()
	{
		// Update position
		if (parent != null)
		{
			Vector3 position = Singleton<CameraManager>.I.Get2DPosition(parent.transform.position);
			// Z is zeroed so the sprite stays on the 2D plane, whatever depth the projection
			// returned.
			position.z = 0;
			transform.position = position;
		}
	}

	void OnCompleteMove()
	{
		transform.rotation = Quaternion.identity;
		
		// アルファで消える
		System.Action<float> onupdate = (v) => 
		{
			Color color = spr.color;
			color.a = 1 - v;
			spr.color = color;
		};
		System.Action oncomplete = () =>
		{
			// Destroying the object ends the position tracking in Update as well.
			Destroy(this.gameObject);
		};
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "onupdate", onupdate, "oncomplete", oncomplete));
	}
}
