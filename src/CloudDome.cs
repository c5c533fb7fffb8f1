/*
 * Scrolls two texture layers of the dome's shared material horizontally each frame at different
 * speeds. Because the speed is per frame, the scroll speed depends on frame rate. The offsets wrap
 * at 10 and are reset to zero on destroy, because changes to a shared material last beyond this
 * object.
 */
using UnityEngine;

public class CloudDome : MonoBehaviour 
{
	private Material material;
	private Vector2 _noiseOffset1;
	private Vector2 _noiseOffset2;

	void Start ()
	{
		// Every renderer that uses the sharedMaterial sees the scrolling too.
		material = this.renderer.sharedMaterial;
	
	}

	void Update ()
	{	
		_noiseOffset1.x += 0.0001f;
		if(_noiseOffset1.x > 10f) { _noiseOffset1.x -= 10f; }
	
		_noiseOffset2.x += 0.00005f;
		if(_noiseOffset2.x > 10f) { _noiseOffset2.x -= 10f; }

		material.SetTextureOffset("_MainTex", _noiseOffset1);
		material.SetTextureOffset("_MaskTex", _noiseOffset2);
	}

	void OnDestroy()
	{
		material.SetTextureOffset("_MainTex", Vector2.zero);
		material.SetTextureOffset("_MaskTex", Vector2.zero);
	}
}
