/*
 * Every frame, if this object's layer is 0 or 30, copies that layer onto this object and all its
 * descendants, inactive ones included. The list of GameObjects is rebuilt from
 * GetComponentsInChildren<Transform>(true) on each call, so children added later are also covered.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 親のレイヤーIDを子供にも反映させるクラス 子供にMeshRendererやSkinnedMeshRendererが有ると、正しくcullされません
/// </summary>
public class ParticleSystemParentLayerToChildren : MonoBehaviour
{
	List<GameObject> particleChildren;

	const int LAYER_DEFAULT_ID = 0;
	const int LAYER_GUI_ID = 30;
	
	private List<GameObject> GetAll(GameObject obj)
	{
	    List<GameObject> allChildren = new List<GameObject>();
	    GetChildren(obj, allChildren);
	    return allChildren;
	}
	
	private void GetChildren(GameObject obj, List<GameObject> allChildren)
	{
	    // The array includes obj's own Transform, so obj is always in the list too.
	    var ts = obj.GetComponentsInChildren<Transform>(true);
	    
	    if (ts.Length == 0) return;
		
		foreach (var child in ts)
		{
	        allChildren.Add(child.gameObject);
	    }
	}
	
	
	void Update()
	{
		// Any other layer leaves the children with whatever layers they already have.
		if (gameObject.layer == LAYER_GUI_ID) UpdateLayerId(LAYER_GUI_ID);
		else if (gameObject.layer == LAYER_DEFAULT_ID) UpdateLayerId(LAYER_DEFAULT_ID);
	}
	
	void UpdateLayerId(int id)
	{
		particleChildren = GetAll(gameObject);
		
		if(particleChildren.Count == 0) return;
		for(int i = 0, max = particleChildren.Count; i < max; i ++)
		{
			particleChildren[i].layer = id;
		}
	}
}
