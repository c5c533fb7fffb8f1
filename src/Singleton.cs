using UnityEngine;

/// <summary>
/// A manager component of which the game keeps one: I finds it, or makes it on an object of its own the
/// first time it is asked for; IsValid tells whether one is there without making it.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T instance;

	public static T I
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null)
				{
					var go = new GameObject(typeof(T).Name);
					instance = go.AddComponent<T>();
				}
			}
			return instance;
		}
	}

	public static bool IsValid()
	{
		return instance != null;
	}

	protected virtual void Awake()
	{
		if (instance == null)
		{
			instance = this as T;
		}
	}

	protected virtual void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
