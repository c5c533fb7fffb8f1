/*
 * Guard marker that follows a character on screen. Start slides the sprite in from the left while
 * it unfolds vertically. The move's completion, routed back to this object, fades the sprite out
 * while it drifts right. The fade's completion either releases the marker or only hides it for
 * reuse.
 */
using UnityEngine;

public class GuardFont : CachedObject
{
	[SerializeField]
	private exSprite spr;
	[HideInInspector]
	public Character parent;
	[SerializeField]
	private bool canReuse;

	/// <summary>
	/// Stops leftover iTweens on both objects so a reused instance does not inherit running
	/// animations.
	/// </summary>
	public override void Init()
	{
		iTween.Stop(gameObject);
		iTween.Stop(spr.gameObject);
	}

	public override void Start()
	{
		OnUpdateErase(0.0f);
		spr.transform.localPosition = Vector3.right * -40.0f;
		iTween.MoveTo(spr.gameObject, iTween.Hash(
			"position", Vector3.zero,
			"islocal", true,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutQuad,
			"oncomplete", "OnCompleteMove",
			"oncompletetarget", gameObject));
		spr.transform.localScale = new Vector3(1.0f, 0.0f, 1.0f);
		iTween.ScaleTo(spr.gameObject, iTween.Hash(
			"scale", Vector3.one,
			"islocal", true,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutQuad));
		transform.localScale = Vector3.one * 0.75f;
	}

	void Update()
	{
		if (parent != null)
		{
			// Converts the character's world position to the 2D layer every frame, with z
			// flattened to 0.
			Vector3 pos = Singleton<CameraManager>.I.Get2DPosition(parent.transform.position);
			pos.z = 0.0f;
			transform.position = pos;
		}
	}

	void OnCompleteMove()
	{
		transform.rotation = Quaternion.identity;
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0.0f,
			"to", 1.0f,
			"time", 0.5f,
			"onupdate", "OnUpdateErase",
			"oncomplete", "OnCompleteErase"));
		iTween.MoveTo(spr.gameObject, iTween.Hash(
			"position", Vector3.right * 20.0f,
			"islocal", true,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeInQuad));
	}

	void OnUpdateErase(float value)
	{
		spr.color = new Color(spr.color.r, spr.color.g, spr.color.b, 1.0f - value);
	}

	void OnCompleteErase()
	{
		if (!canReuse)
		{
			Release();
			return;
		}
		gameObject.SetActive(false);
	}
}
