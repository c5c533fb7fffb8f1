using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays an out-game action (a short animated scene from OutGame/Action) over the screen, optionally
/// on a grayed-out background. It ends when the animation ends, or at a tap if skipping is allowed.
/// </summary>
public class OutGameActionPlayer : MonoBehaviour
{
	private const string ACTION_PATH = "OutGame/Action/{0}.prefab";

	[SerializeField] private GameObject m_BackGroundGrayOut;

	private Action m_OnClose;
	private bool m_EnableSkip;

	public void Open(string fileName, Action onClose, Action onLoadComplete, bool enableSkip, bool needBackGroundGrayOut)
	{
		m_OnClose = onClose;
		m_EnableSkip = enableSkip;
		string path = string.Format(ACTION_PATH, fileName);
		m_BackGroundGrayOut.SetActive(needBackGroundGrayOut);
		Singleton<ResourceManager>.I.LoadAsyncRequest(path, this, (AssetModel asset) =>
		{
			Util.SafeInvoke(onLoadComplete);
			var action = asset.asset != null ? Instantiate(asset.asset) as GameObject : null;
			StartCoroutine(Play(action));
		});
	}

	private IEnumerator Play(GameObject action)
	{
		Animation animation = null;
		if (action != null)
		{
			action.transform.parent = transform;
			action.transform.localPosition = Vector3.zero;
			action.transform.localScale = Vector3.one;
			animation = action.GetComponentInChildren<Animation>();
		}
		if (animation != null)
		{
			animation.Play();
			while (animation != null && animation.isPlaying)
			{
				yield return null;
			}
		}
		Close();
	}

	void OnClick()
	{
		if (m_EnableSkip)
		{
			Close();
		}
	}

	private void Close()
	{
		StopAllCoroutines();
		Action onClose = m_OnClose;
		m_OnClose = null;
		if (Singleton<ResourceManager>.IsValid())
		{
			Singleton<ResourceManager>.I.Unload(this);
		}
		if (onClose != null)
		{
			onClose();
		}
	}
}
