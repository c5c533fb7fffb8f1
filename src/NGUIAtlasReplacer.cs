/*
 * Swaps the atlas of every child UISprite and UIPopupList, inactive ones included, for the atlas
 * ExtendAtlasManager returns under the same name. It records each swapped name and releases each
 * recorded name on destroy. Awake, OnEnable and Start all call _Initialize, but the isInitialized
 * flag lets only the first call do the work.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIAtlasReplacer : MonoBehaviour 
{
	bool isInitialized;
	
	private List<string> paths = new List<string>();
	
	void Awake()
	{
		_Initialize();
	}


	void OnEnable()
	{
		_Initialize();
	}

	void Start()
	{
		_Initialize();
	}

	void OnDestroy()
	{
		if(Singleton<ExtendAtlasManager>.IsValid())
		{
			if(paths.Count > 0)
			{
				for(int i = 0; i < paths.Count; i++)
					Singleton<ExtendAtlasManager>.I.ReleaseAtlas(paths[i]);
				paths.Clear();
			}
		}
	}

	private void _Initialize()
	{
		if(isInitialized)
			return;

		UISprite[] sprites = gameObject.GetComponentsInChildren<UISprite>(true);
		foreach(UISprite sprite in sprites)
		{
			if( null == sprite.atlas)
				continue;

			UIAtlas atlas = Singleton<ExtendAtlasManager>.I.GetAtlas(sprite.atlas.name);
			if(null == atlas)
				continue;

			sprite.atlas = atlas;
			// The name is read after the assignment, so it is the replacement atlas's name. One
			// entry is added per component, so a shared atlas is listed and released once per
			// user.
			paths.Add(sprite.atlas.name);
		}

		UIPopupList[] popupLists = gameObject.GetComponentsInChildren<UIPopupList>(true);
		foreach(UIPopupList popupList in popupLists)
		{
			if( null == popupList.atlas)
				continue;
			
			UIAtlas atlas = Singleton<ExtendAtlasManager>.I.GetAtlas(popupList.atlas.name);
			if(null == atlas)
				continue;

			popupList.atlas = atlas;
			paths.Add(popupList.atlas.name);
		}

		isInitialized = true;
	}
}
