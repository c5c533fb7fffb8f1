using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Groups the objects for drawing and for hits. SetVisible switches only the draw list, so the two
/// hit lists stay active.
/// </summary>
public class CombinedMesh : MonoBehaviour
{
	public List<GameObject> draw = new List<GameObject>();
	public List<GameObject> hitAll = new List<GameObject>();
	public List<GameObject> hitChara = new List<GameObject>();
	
	public void SetVisible(bool isVisible)
	{
		foreach(GameObject cell in draw)
		{
			cell.SetActive(isVisible);
		}
	}
}
