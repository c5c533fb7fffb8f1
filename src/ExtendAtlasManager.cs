/*
 * Manages versioned NGUI atlases. LoadAtlasVersion reads "name,version" lines into
 * m_VersionDictionary, and every other method builds asset paths from that map, so it must run
 * first. ChachAtlasRequest finds paths that are not cached, evicts older cached versions through a
 * comma list kept in PlayerPrefs, downloads the new paths and then calls back. GetAtlas and
 * ReleaseAtlas keep a per-path reference count and unload an atlas when its count drops to zero.
 * The atlas named by STATIC_ATLAS_NAME is never unloaded by ReleaseAtlas or ReleaseAllAtlases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExtendAtlasManager : Singleton<ExtendAtlasManager>
{
    private const string CHACHED_ATLAS_KEY = "CURRENT_CHACHED_ATLAS";

    /// <summary>
    /// Reference counts keyed by full asset path, not by atlas name.
    /// </summary>
    private Dictionary<string, int> m_ReferenceDictionary = new Dictionary<string, int>();
    /// <summary>
    /// Atlas name to version number, filled only by LoadAtlasVersion.
    /// </summary>
    private Dictionary<string, int> m_VersionDictionary = new Dictionary<string, int>();

	private string STATIC_ATLAS_NAME = "Common Atlas";

    public void LoadAtlasVersion()
    {
        TextAsset atlasList = (TextAsset)Resources.Load(AssetModel.NGUIAtlas.GetAtlasListPath());
        string[] lines = atlasList.text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            if (string.IsNullOrEmpty(lines[i]))
            {
                continue;
            }
            // Each non-blank line is read as name, comma, integer version. "Common Atlas,3" maps
            // that name to 3, and a later line for the same name overwrites the earlier version.
            string[] infos = lines[i].Split(',');
            if (m_VersionDictionary.ContainsKey(infos[0]))
            {
                m_VersionDictionary[infos[0]] = int.Parse(infos[1]);
            }
            else
            {
                m_VersionDictionary.Add(infos[0], int.Parse(infos[1]));
            }
        }
    }
    
    public List<string> GetAllUnchachedExtendAtlasPaths()
    {
        List<string> paths = new List<string>();
        foreach (string name in m_VersionDictionary.Keys)
        {
            string path = AssetModel.NGUIAtlas.GetAssetPath(name, m_VersionDictionary[name]);

            if (!NetworkManager.IsCached(path))
            {
                paths.Add(path);                
            }
        }

        // Runs before returning so the PlayerPrefs list already names the new paths when the
        // download starts.
        RemoveOldAtlasPath(paths);
        return paths;
    }

    /// <summary>
    /// 이전 버전 atlas cache 삭제
    /// </summary>
    /// <param name="refresh">새로운 리스트</param>
    private void RemoveOldAtlasPath(List<string> refresh)
    {
        if (refresh == null || refresh.Count <= 0)
        {
            return;
        }
        // On a first run nothing is stored, so the full current path set is saved and no eviction
        // happens.
        string storedList = PlayerPrefs.GetString(CHACHED_ATLAS_KEY);
        if (string.IsNullOrEmpty(storedList))
        {
            SaveDefaultAtlasPath();
            return;
        }
        string[] cachedList = storedList.Split(',');

        // For each path about to be downloaded, any stored entry containing the same atlas name
        // has its bundle removed from the cache, and its slot is overwritten with the new path.
        // This way each atlas keeps one stored entry.
        foreach (string refresh_path in refresh)
        {
            string refresh_type = GetAtlasType(refresh_path);
            for (int i = 0; i < cachedList.Length; i++)
            {
                string path = cachedList[i];                
                if (string.IsNullOrEmpty(path) ) continue;

                if ( path.Contains(refresh_type) )
                {
                    if (NetworkManager.IsCached(path))
                    {
                        NetworkManager.RemoveCache(path);
                    }
                    cachedList[i] = refresh_path;
                }
            }
        }

        // Rebuilt with a trailing comma; the empty last piece this leaves is skipped when the list
        // is split again.
        string new_list = string.Empty;
        foreach (string s in cachedList)
        {
            if (string.IsNullOrEmpty(s)) continue;
            new_list += s + ",";
        }
        
        PlayerPrefs.SetString(CHACHED_ATLAS_KEY, new_list);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Matches by substring, returning the first name in m_VersionDictionary found in the path, or
    /// an empty string when none matches.
    /// </summary>
    private string GetAtlasType(string path)
    {
        foreach (string name in m_VersionDictionary.Keys)
        {
            if (path.Contains(name))
            {
                return name;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Stores the current version path of every known atlas, cached or not.
    /// </summary>
    private void SaveDefaultAtlasPath()
    {
        string paths = string.Empty;
        foreach (string name in m_VersionDictionary.Keys)
        {
            string path = AssetModel.NGUIAtlas.GetAssetPath(name, m_VersionDictionary[name]);

            paths += path + ",";          
        }

        PlayerPrefs.SetString(CHACHED_ATLAS_KEY, paths);
        PlayerPrefs.Save();
    }
    
    /// <summary>
    /// If ResourceManager is not valid, this returns without ever calling oncomplete. If nothing
    /// needs downloading, oncomplete runs at once on the same call.
    /// </summary>
    public void ChachAtlasRequest(Action oncomplete)
    {
        if (!Singleton<ResourceManager>.IsValid())
        {
            return;
        }
        List<string> paths = GetAllUnchachedExtendAtlasPaths();
        if (paths == null || paths.Count <= 0)
        {
            oncomplete();
        }
        else
        {
            StartCoroutine(Preload(paths, oncomplete));
        }
    }

    private IEnumerator Preload(List<string> paths, Action oncomplete)
    {
        if (paths.Count <= 0)
        {
            yield break;
        }
        // The download runs as a coroutine on SceneManager, and this coroutine waits for it. The
        // just-downloaded paths are then unloaded, and a collection is forced before the callback.
        yield return Singleton<SceneManager>.I.StartCoroutine(Singleton<ResourceManager>.I.DownloadBundles(paths.ToArray(), this, 5, false));
        Singleton<ResourceManager>.I.Unload(paths, this);
        GC.Collect();
        oncomplete();
    }

    /// <summary>
    /// Returns null for a name missing from the version map or for an asset model that fails to
    /// load; the count rises only after a successful load.
    /// </summary>
    public UIAtlas GetAtlas(string name)
    {
        if (!Singleton<ResourceManager>.IsValid())
        {
            return null;
        }
        if (!m_VersionDictionary.ContainsKey(name))
        {
            return null;
        }
        string path = AssetModel.NGUIAtlas.GetAssetPath(name, m_VersionDictionary[name]);
        AssetModel model = Singleton<ResourceManager>.I.GetAssetModelImmediate(path, this);
        if (model == null)
        {
            return null;
        }
        // Each successful GetAtlas needs a matching ReleaseAtlas. Two gets on one name give a
        // count of 2, so the first release leaves the atlas loaded and the second unloads it.
        if (m_ReferenceDictionary.ContainsKey(path))
        {
            m_ReferenceDictionary[path] += 1;
        }
        else
        {
            m_ReferenceDictionary.Add(path, 1);
        }
        UIAtlas atlas = ((GameObject)model.asset).GetComponent<UIAtlas>();
        return atlas;
    }

    /// <summary>
    /// Takes the full asset path, not the atlas name, and ignores paths it never counted.
    /// </summary>
    public void ReleaseAtlas(string path)
    {
        if (!Singleton<ResourceManager>.IsValid())
        {
            return;
        }
        bool release = false;
        if (m_ReferenceDictionary.ContainsKey(path))
        {
            m_ReferenceDictionary[path] -= 1;
            // The static atlas stays in the dictionary even at zero or below, so it is never
            // unloaded here.
            if (m_ReferenceDictionary[path] <= 0 && !IsStaticAtlas(path))
            {
                m_ReferenceDictionary.Remove(path);
                release = true;
            }
        }
        if (release)
        {
            Singleton<ResourceManager>.I.Unload(path, this);
        }
    }

    /// <summary>
    /// Indexes m_VersionDictionary directly, so the loaded list has to contain STATIC_ATLAS_NAME.
    /// </summary>
    private bool IsStaticAtlas(string path)
    {
        string staticPath = AssetModel.NGUIAtlas.GetAssetPath(STATIC_ATLAS_NAME, m_VersionDictionary[STATIC_ATLAS_NAME]);
        return staticPath == path;
    }

    public void ReleaseAllAtlases()
    {
        iTween.ClearInvalidTweeens();
        // Keys are gathered first because removing from a dictionary while enumerating its keys
        // throws; the static atlas keeps its entry and count.
        List<string> releaseList = new List<string>();
        foreach (string key in m_ReferenceDictionary.Keys)
        {
            if (!IsStaticAtlas(key))
            {
                releaseList.Add(key);
            }
        }
        foreach (string key in releaseList)
        {
            m_ReferenceDictionary.Remove(key);
        }
        Singleton<ResourceManager>.I.Unload(releaseList, this);
    }
}
