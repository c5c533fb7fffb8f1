using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers for building UI: make a UI part from its prefab under a parent, make a row of a list, slide a
/// list in, the screen size.
/// </summary>
public static class UI_Util
{
	private const string UI_PREFAB_ROOT = "UI/Prefabs/";

	/// <summary>
	/// Makes the UI part T from UI/Prefabs/(path, or T's name) under parent, at the parent's origin and
	/// scale.
	/// </summary>
	public static T CreateUI<T>(Transform parent, string path = null) where T : Component
	{
		var go = UnityEngine.Object.Instantiate(Resources.Load(UI_PREFAB_ROOT + (path ?? typeof(T).Name))) as GameObject;
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.layer = parent.gameObject.layer;
		return go.GetComponent<T>();
	}

	/// <summary>
	/// Makes row index of a list from UI/Prefabs/path under listRoot, offsetY further down per index and
	/// named namePrefix and the index, with text in its first label; a tap on it calls functionName on
	/// target with the row.
	/// </summary>
	public static GameObject CreateListRow(string path, Transform listRoot, int index, float offsetY, string namePrefix, string text, GameObject target, string functionName)
	{
		var row = UnityEngine.Object.Instantiate(Resources.Load(UI_PREFAB_ROOT + path)) as GameObject;
		row.name = namePrefix + index;
		row.transform.parent = listRoot;
		row.transform.localScale = Vector3.one;
		row.transform.localPosition = Vector3.down * offsetY * index;
		var label = row.GetComponentInChildren<UILabel>();
		if (label != null)
		{
			label.text = text;
		}
		var message = row.GetComponent<UIButtonMessage>() ?? row.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = functionName;
		return row;
	}

	/// <summary>
	/// Slides each item left by distance over time, one after another: the first after delay, each next
	/// interval later. onComplete runs when the last has arrived.
	/// </summary>
	public static void ListAnimtion(List<GameObject> items, float distance, float time, float delay, float interval, Action onComplete)
	{
		if (items.Count == 0)
		{
			Util.SafeInvoke(onComplete);
			return;
		}
		for (int i = 0; i < items.Count; i++)
		{
			Transform t = items[i].transform;
			Vector3 target = t.localPosition - new Vector3(distance, 0f, 0f);
			LWTween.OnCompleteDelegate done = null;
			if (i == items.Count - 1 && onComplete != null)
			{
				done = () => onComplete();
			}
			Singleton<LWTweenManager>.I.AddTween(0f, 1f, time, delay + interval * i, new LWTween.Ease(LWTween.EaseType.easeOutQuad), LWTween.MoveTo(t, target, true), done);
		}
	}

	/// <summary>The screen size in pixels.</summary>
	public static Vector2 GetScreenSize()
	{
		return new Vector2(Screen.width, Screen.height);
	}
}
