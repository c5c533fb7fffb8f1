using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shortcuts for placing objects: set one coordinate, reset under a new parent, find components at any
/// depth.
/// </summary>
public static class TransformExtension
{
	public static void SetLocalPosition(this Transform t, float x, float y, float z)
	{
		t.localPosition = new Vector3(x, y, z);
	}

	/// <summary>Sets x and y, keeping z.</summary>
	public static void SetLocalPosition(this Transform t, float x, float y)
	{
		t.localPosition = new Vector3(x, y, t.localPosition.z);
	}

	public static void SetLocalPositionX(this Transform t, float x)
	{
		Vector3 p = t.localPosition;
		p.x = x;
		t.localPosition = p;
	}

	public static void SetLocalPositionY(this Transform t, float y)
	{
		Vector3 p = t.localPosition;
		p.y = y;
		t.localPosition = p;
	}

	public static void SetLocalPositionZero(this Transform t)
	{
		t.localPosition = Vector3.zero;
	}

	public static void SetPositionZero(this Transform t)
	{
		t.position = Vector3.zero;
	}

	public static void SetLocalScale(this Transform t, float scale)
	{
		t.localScale = new Vector3(scale, scale, scale);
	}

	public static void SetLocalScale(this Transform t, float x, float y, float z)
	{
		t.localScale = new Vector3(x, y, z);
	}

	public static void SetLocalScaleOne(this Transform t)
	{
		t.localScale = Vector3.one;
	}

	/// <summary>Puts t under parent with no offset, rotation or scale of its own.</summary>
	public static void SetParentAndReset(this Transform t, Transform parent)
	{
		t.parent = parent;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
	}

	public static void SetParentAndReset(this Transform t, GameObject parent)
	{
		SetParentAndReset(t, parent.transform);
	}

	/// <summary>The T components of every descendant of t (not t itself), inactive ones too.</summary>
	public static List<T> GetComponentsInChildrenRecursively<T>(this Transform t) where T : Component
	{
		var result = new List<T>();
		foreach (Transform child in t)
		{
			result.AddRange(child.GetComponents<T>());
			result.AddRange(GetComponentsInChildrenRecursively<T>(child));
		}
		return result;
	}
}

/// <summary>Shortcuts on objects.</summary>
public static class GameObjectExtension
{
	/// <summary>SetActive on an object that may be missing.</summary>
	public static void TrySetActive(this GameObject go, bool active)
	{
		if (go != null && go.activeSelf != active)
		{
			go.SetActive(active);
		}
	}

	/// <summary>The first component of the object that implements T.</summary>
	public static T GetInterface<T>(this GameObject go) where T : class
	{
		foreach (Component c in go.GetComponents<Component>())
		{
			T found = c as T;
			if (found != null) return found;
		}
		return null;
	}

	/// <summary>A new empty widget object under go, one depth above go's widgets.</summary>
	public static UIWidget AddWidget(this GameObject go)
	{
		int depth = 0;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
		{
			depth = Mathf.Max(depth, w.depth + 1);
		}
		var child = new GameObject("Widget");
		child.transform.parent = go.transform;
		child.transform.localPosition = Vector3.zero;
		child.transform.localScale = Vector3.one;
		child.layer = go.layer;
		var widget = child.AddComponent<UIWidget>();
		widget.depth = depth;
		return widget;
	}
}

/// <summary>Shortcuts on NGUI sprites.</summary>
public static class UISpriteExtension
{
	/// <summary>Shows the sprite of that name from the sprite's atlas, at its own size if asked.</summary>
	public static void SetSprite(this UISprite sprite, string spriteName, bool makePixelPerfect = false)
	{
		sprite.spriteName = spriteName;
		if (makePixelPerfect)
		{
			sprite.MakePixelPerfect();
		}
	}
}
