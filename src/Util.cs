using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers the whole game uses: null-safe calls and counts, number conversions that do not lose a
/// unit to float error, scroll and layer helpers, and delayed calls.
/// </summary>
public static class Util
{
	/// <summary>The user agent the game's web pages see: the app and the device.</summary>
	public const string USER_AGENT = "GameApp/1.0 (Desktop)";

	#region Calls

	public static void SafeInvoke(Action action)
	{
		if (action != null) action();
	}

	public static void SafeInvoke<T>(Action<T> action, T arg)
	{
		if (action != null) action(arg);
	}

	public static void SafeInvoke<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2)
	{
		if (action != null) action(arg1, arg2);
	}

	public static void SafeInvoke<T1, T2, T3>(Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
	{
		if (action != null) action(arg1, arg2, arg3);
	}

	/// <summary>Calls action once routine has ended (on the next frame when there is none).</summary>
	public static void InvokeAfterCoroutine(MonoBehaviour owner, Coroutine routine, Action action)
	{
		owner.StartCoroutine(AfterCoroutine(routine, action));
	}

	private static IEnumerator AfterCoroutine(Coroutine routine, Action action)
	{
		yield return routine;
		SafeInvoke(action);
	}

	public static void InvokeAfterSeconds(MonoBehaviour owner, float seconds, Action action)
	{
		owner.StartCoroutine(AfterSeconds(seconds, action));
	}

	private static IEnumerator AfterSeconds(float seconds, Action action)
	{
		yield return new WaitForSeconds(seconds);
		SafeInvoke(action);
	}

	#endregion

	#region Collections

	public static int Size(ICollection collection)
	{
		return collection == null ? 0 : collection.Count;
	}

	public static bool Empty(ICollection collection)
	{
		return Size(collection) == 0;
	}

	/// <summary>Whether index is a valid index of the collection.</summary>
	public static bool Within(ICollection collection, int index)
	{
		return 0 <= index && index < Size(collection);
	}

	/// <summary>True for a live object; a destroyed engine object counts as gone.</summary>
	public static bool IsValid(object obj)
	{
		var unityObject = obj as UnityEngine.Object;
		if (!ReferenceEquals(unityObject, null)) return unityObject != null;
		return obj != null;
	}

	/// <summary>Hands each part of text between separators to onPart.</summary>
	public static void ParseString(string text, char separator, Action<string> onPart)
	{
		if (string.IsNullOrEmpty(text)) return;
		foreach (string part in text.Split(separator))
		{
			onPart(part.Trim());
		}
	}

	public static List<int> XorIntListToIntArray(List<XorInt> list)
	{
		var result = new List<int>();
		if (list == null) return result;
		foreach (XorInt x in list)
		{
			result.Add(x);
		}
		return result;
	}

	#endregion

	#region Numbers

	/// <summary>
	/// Float to int, truncating at the float's own precision: 300 * 0.03f gives 9, not 8.
	/// </summary>
	public static int Ftoi(float value)
	{
		if (float.IsNaN(value) || float.IsInfinity(value)) return 0;
		return (int)decimal.Truncate((decimal)value);
	}

	/// <summary>Double to int, truncating at the double's own precision.</summary>
	public static int DtoI(double value)
	{
		if (double.IsNaN(value) || double.IsInfinity(value)) return 0;
		return (int)decimal.Truncate((decimal)value);
	}

	/// <summary>Number of decimal digits: 250 has 3, 0 has 1.</summary>
	public static int Digit(int value)
	{
		value = Math.Abs(value);
		int digit = 1;
		while (value >= 10)
		{
			value /= 10;
			digit++;
		}
		return digit;
	}

	/// <summary>The digit at a place counted from the ones (1): DigitValue(250, 3) is 2.</summary>
	public static int DigitValue(int value, int place)
	{
		value = Math.Abs(value);
		for (int i = 1; i < place; i++)
		{
			value /= 10;
		}
		return value % 10;
	}

	/// <summary>A rotation looking along direction; none for a zero direction.</summary>
	public static Quaternion LookRotation(Vector3 direction)
	{
		if (direction.sqrMagnitude < 1e-8f) return Quaternion.identity;
		return Quaternion.LookRotation(direction);
	}

	#endregion

	#region Objects

	public static void SafeDestroy(UnityEngine.Object obj)
	{
		if (obj != null)
		{
			UnityEngine.Object.Destroy(obj);
		}
	}

	public static void SetLayerInChildren(Transform root, string layerName)
	{
		SetLayerInChildren(root, LayerMask.NameToLayer(layerName));
	}

	public static void SetLayerInChildren(Transform root, int layer)
	{
		root.gameObject.layer = layer;
		foreach (Transform child in root)
		{
			SetLayerInChildren(child, layer);
		}
	}

	/// <summary>Scrolls a clipped panel back: the panel to position, no clip offset, no spring running.</summary>
	public static void ClearPanelScroll(UIPanel panel, Vector3 position)
	{
		if (panel == null) return;
		SpringPanel spring = panel.GetComponent<SpringPanel>();
		if (spring != null)
		{
			spring.enabled = false;
		}
		panel.transform.localPosition = position;
		panel.clipOffset = Vector2.zero;
	}

	/// <summary>Stops and removes the iTweens on the object.</summary>
	public static void RemoveiTween(GameObject target)
	{
		iTween.Stop(target);
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			UnityEngine.Object.Destroy(tween);
		}
	}

	/// <summary>Plays the animations of the object and its children at the given speed.</summary>
	public static void PlayTargetObjectAnimation(Transform target, float speed)
	{
		foreach (Animation animation in target.GetComponentsInChildren<Animation>())
		{
			foreach (AnimationState state in animation)
			{
				state.speed = speed;
			}
			animation.Play();
		}
		foreach (Animator animator in target.GetComponentsInChildren<Animator>())
		{
			animator.speed = speed;
			animator.enabled = true;
		}
	}

	#endregion

	#region Device

	public static void GCCollect()
	{
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	public static string GetUserAgent()
	{
		return USER_AGENT;
	}

	/// <summary>The iOS version, or -1 on other devices.</summary>
	public static float GetiOSVersion()
	{
		return -1f;
	}

	/// <summary>
	/// Plays a movie over the whole screen. A desktop device has no movie player: the movie is named in
	/// the log and the game goes on.
	/// </summary>
	public static void PlayFullScreenMovie(string fileName)
	{
		Debug.Log("movie: " + fileName);
	}

	/// <summary>The url with name=value added to its query.</summary>
	public static string AddGetParam(string url, string name, string value)
	{
		string separator = url.Contains("?") ? "&" : "?";
		return url + separator + WWW.EscapeURL(name) + "=" + WWW.EscapeURL(value);
	}

	#endregion
}
