using UnityEngine;

/// <summary>
/// An object that CachedObjectManager lends out and takes back instead of making and destroying it each
/// time. Init readies it on every borrow; Start runs on every borrow too (the engine runs it the first
/// time); Release hands it back.
/// </summary>
public class CachedObject : MonoBehaviour
{
	/// <summary>True while lent out.</summary>
	public bool IsBorrowed { get; set; }

	public virtual void Init()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Release()
	{
		if (Singleton<CachedObjectManager>.IsValid())
		{
			Singleton<CachedObjectManager>.I.ReturnObject(this);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
