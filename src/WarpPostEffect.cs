using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The warp effect played over the area map when entering (Play) or returning from (PlayReverse) a
/// warp location. It takes over the picture of the given camera: onTakeOver runs once the effect
/// is drawing, onComplete once it has finished.
/// </summary>
public class WarpPostEffect : MonoBehaviour
{
	public const float Duration = 1.0f;

	/// <summary>
	/// 0 shows the map unchanged, 1 the map fully warped.
	/// </summary>
	public float Rate { get; private set; }

	public Camera SourceCamera { get; private set; }

	public static WarpPostEffect Create()
	{
		GameObject effectObject = new GameObject("WarpPostEffect");
		return effectObject.AddComponent<WarpPostEffect>();
	}

	public void Play(Camera source, Action onTakeOver, Action onComplete)
	{
		StartCoroutine(Run(source, 0f, 1f, onTakeOver, onComplete));
	}

	public void PlayReverse(Camera source, Action onTakeOver, Action onComplete)
	{
		StartCoroutine(Run(source, 1f, 0f, onTakeOver, onComplete));
	}

	private IEnumerator Run(Camera source, float from, float to, Action onTakeOver, Action onComplete)
	{
		SourceCamera = source;
		Rate = from;
		// The effect captures the camera's picture on its first frame; the camera can be switched
		// off from then on.
		yield return null;
		if (onTakeOver != null)
		{
			onTakeOver();
		}
		float time = 0f;
		while (time < Duration)
		{
			time += Time.deltaTime;
			Rate = Mathf.Lerp(from, to, time / Duration);
			yield return null;
		}
		Rate = to;
		if (onComplete != null)
		{
			onComplete();
		}
	}
}
