using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the game's assets by their storage path ("Effect/ef_00000001.prefab") from Resources, picking
/// the asset type from the extension, and counts who holds each one: an owner object takes a reference
/// when it loads a path and gives it back with Unload. Assets nobody holds are dropped by
/// CheckRemoveAllAsset. Asynchronous loads answer on a later frame, and can be cancelled by the hash of
/// their paths while they wait.
/// </summary>
public class ResourceManager : Singleton<ResourceManager>
{
	public const App.Network.Error NO_ERROR = App.Network.Error.None;

	/// <summary>True while a load that shows the loading indicator runs.</summary>
	public bool m_IsExec = false;

	private readonly Dictionary<string, AssetModel> m_Assets = new Dictionary<string, AssetModel>();
	private readonly Dictionary<string, List<UnityEngine.Object>> m_Owners = new Dictionary<string, List<UnityEngine.Object>>();
	private readonly List<int> m_Running = new List<int>();
	private readonly List<int> m_Cancelled = new List<int>();

	#region Hash

	public static int CalculateDownloadHash(string path)
	{
		return CalculateDownloadHash(new List<string> { path });
	}

	/// <summary>A hash of the paths in order (FNV-1a), the same on every run.</summary>
	public static int CalculateDownloadHash(List<string> paths)
	{
		unchecked
		{
			uint hash = 2166136261;
			foreach (string path in paths)
			{
				foreach (char c in path ?? string.Empty)
				{
					hash = (hash ^ c) * 16777619;
				}
				hash = (hash ^ '\n') * 16777619;
			}
			return (int)hash;
		}
	}

	/// <summary>Cancels the waiting load of those paths: it ends without calling back.</summary>
	public void CancelExec(int hash)
	{
		if (m_Running.Contains(hash) && !m_Cancelled.Contains(hash))
		{
			m_Cancelled.Add(hash);
		}
	}

	#endregion

	#region Load

	/// <summary>Loads at once, without taking a reference.</summary>
	public UnityEngine.Object Load(string path)
	{
		return LoadAsset(path);
	}

	public T Load<T>(string path) where T : UnityEngine.Object
	{
		return LoadAsset(path) as T;
	}

	/// <summary>Loads at once and takes a reference for owner.</summary>
	public AssetModel GetAssetModelImmediate(string path, UnityEngine.Object owner)
	{
		AssetModel model = GetModel(path);
		AddOwner(path, owner);
		return model;
	}

	/// <summary>
	/// Loads a path for owner; the callback gets it on a later frame. free gives the reference
	/// back once the callback has used the asset; clearInScene leaves it to the scene's clean-up;
	/// isBackground keeps the loading indicator off.
	/// </summary>
	public IEnumerator LoadAsync(string path, UnityEngine.Object owner, Action<AssetModel> onComplete = null, bool free = false, bool clearInScene = false, bool isBackground = false, bool showDownloadingInfo = false)
	{
		var paths = new List<string> { path };
		AssetsModel assets = null;
		yield return StartCoroutine(LoadPaths(paths, owner, isBackground, showDownloadingInfo, (ret) => { assets = ret; }));
		if (assets == null) yield break;

		AssetModel model = assets.results[path];
		if (onComplete != null)
		{
			onComplete(model);
		}
		if (free && !clearInScene)
		{
			Unload(path, owner);
		}
	}

	public IEnumerator LoadAsync(List<string> paths, UnityEngine.Object owner, Action<AssetsModel> onComplete = null, bool free = false, bool clearInScene = false, bool isBackground = false, bool showDownloadingInfo = false)
	{
		AssetsModel assets = null;
		yield return StartCoroutine(LoadPaths(paths, owner, isBackground, showDownloadingInfo, (ret) => { assets = ret; }));
		if (assets == null) yield break;

		if (onComplete != null)
		{
			onComplete(assets);
		}
		if (free && !clearInScene)
		{
			Unload(paths, owner);
		}
	}

	public IEnumerator LoadAsync(string[] paths, UnityEngine.Object owner, Action<AssetsModel> onComplete = null, bool free = false, bool clearInScene = false, bool isBackground = false, bool showDownloadingInfo = false)
	{
		return LoadAsync(new List<string>(paths), owner, onComplete, free, clearInScene, isBackground, showDownloadingInfo);
	}

	/// <summary>LoadAsync run by the ResourceManager itself: the caller does not wait for it.</summary>
	public void LoadAsyncRequest(string path, UnityEngine.Object owner, Action<AssetModel> onComplete, bool clearReference = false, bool clearInScene = false, bool isBackground = false)
	{
		StartCoroutine(LoadAsync(path, owner, onComplete, clearReference, clearInScene, isBackground));
	}

	public void LoadAsyncRequest(List<string> paths, UnityEngine.Object owner, Action<AssetsModel> onComplete, bool clearReference = false, bool clearInScene = false, bool isBackground = false)
	{
		StartCoroutine(LoadAsync(paths, owner, onComplete, clearReference, clearInScene, isBackground));
	}

	/// <summary>Fetches the paths ahead for owner, parallelNum at a time, without calling back.</summary>
	public IEnumerator DownloadBundles(string[] paths, UnityEngine.Object owner, int parallelNum, bool showDownloadingInfo)
	{
		int step = Mathf.Max(1, parallelNum);
		for (int i = 0; i < paths.Length; i += step)
		{
			var part = new List<string>();
			for (int j = i; j < i + step && j < paths.Length; j++)
			{
				part.Add(paths[j]);
			}
			yield return StartCoroutine(LoadPaths(part, owner, true, false, null));
			if (showDownloadingInfo && Singleton<UIManager>.IsValid())
			{
				Singleton<UIManager>.I.CommonUI.SetDownloadingInfo(Mathf.Min(i + step, paths.Length), paths.Length);
			}
		}
	}

	private IEnumerator LoadPaths(List<string> paths, UnityEngine.Object owner, bool isBackground, bool showDownloadingInfo, Action<AssetsModel> onLoaded)
	{
		int hash = CalculateDownloadHash(paths);
		m_Running.Add(hash);
		if (!isBackground)
		{
			m_IsExec = true;
		}

		// Loads answer on a later frame, as a download would.
		yield return null;

		bool cancelled = m_Cancelled.Remove(hash);
		AssetsModel assets = null;
		if (!cancelled)
		{
			assets = new AssetsModel();
			for (int i = 0; i < paths.Count; i++)
			{
				assets.results[paths[i]] = GetModel(paths[i]);
				AddOwner(paths[i], owner);
				if (showDownloadingInfo && Singleton<UIManager>.IsValid())
				{
					Singleton<UIManager>.I.CommonUI.SetDownloadingInfo(i + 1, paths.Count);
				}
			}
		}

		m_Running.Remove(hash);
		if (!isBackground)
		{
			m_IsExec = m_Running.Count > 0;
		}
		if (onLoaded != null && assets != null)
		{
			onLoaded(assets);
		}
	}

	private AssetModel GetModel(string path)
	{
		AssetModel model;
		if (!m_Assets.TryGetValue(path, out model) || model.asset == null)
		{
			model = new AssetModel();
			model.asset = LoadAsset(path);
			model.version = 0;
			m_Assets[path] = model;
		}
		return model;
	}

	/// <summary>The asset at a storage path: its extension gives the type it is loaded as.</summary>
	private static UnityEngine.Object LoadAsset(string path)
	{
		if (string.IsNullOrEmpty(path)) return null;
		string ext = System.IO.Path.GetExtension(path).ToLowerInvariant();
		string name = ext.Length > 0 ? path.Substring(0, path.Length - ext.Length) : path;
		switch (ext)
		{
			case ".png":
			case ".jpg":
			case ".tga":
				return Resources.Load(name, typeof(Texture2D));
			case ".txt":
			case ".bytes":
			case ".json":
			case ".csv":
				return Resources.Load(name, typeof(TextAsset));
			case ".wav":
			case ".ogg":
			case ".mp3":
				return Resources.Load(name, typeof(AudioClip));
			case ".anim":
				return Resources.Load(name, typeof(AnimationClip));
			case ".mat":
				return Resources.Load(name, typeof(Material));
			default:
				return Resources.Load(name);
		}
	}

	#endregion

	#region Unload

	private void AddOwner(string path, UnityEngine.Object owner)
	{
		if (owner == null) return;
		List<UnityEngine.Object> owners;
		if (!m_Owners.TryGetValue(path, out owners))
		{
			owners = new List<UnityEngine.Object>();
			m_Owners[path] = owners;
		}
		if (!owners.Contains(owner))
		{
			owners.Add(owner);
		}
	}

	/// <summary>Gives back every reference owner holds.</summary>
	public void Unload(UnityEngine.Object owner)
	{
		foreach (var owners in m_Owners.Values)
		{
			owners.Remove(owner);
		}
	}

	public void Unload(string path, UnityEngine.Object owner)
	{
		List<UnityEngine.Object> owners;
		if (path != null && m_Owners.TryGetValue(path, out owners))
		{
			owners.Remove(owner);
		}
	}

	public void Unload(List<string> paths, UnityEngine.Object owner)
	{
		foreach (string path in paths)
		{
			Unload(path, owner);
		}
	}

	public void Unload(string[] paths, UnityEngine.Object owner)
	{
		Unload(new List<string>(paths), owner);
	}

	/// <summary>
	/// Drops the assets that no live owner holds (owners that were destroyed count as gone). With
	/// unloadUnengaged the engine is also asked to free what nothing uses.
	/// </summary>
	public void CheckRemoveAllAsset(bool unloadUnengaged)
	{
		var remove = new List<string>();
		foreach (var pair in m_Owners)
		{
			pair.Value.RemoveAll(o => o == null);
			if (pair.Value.Count == 0)
			{
				remove.Add(pair.Key);
			}
		}
		foreach (string path in remove)
		{
			m_Owners.Remove(path);
			AssetModel model;
			if (m_Assets.TryGetValue(path, out model))
			{
				model.UnloadAssetBundle(false);
				m_Assets.Remove(path);
			}
		}
		if (unloadUnengaged)
		{
			Resources.UnloadUnusedAssets();
		}
	}

	#endregion
}
