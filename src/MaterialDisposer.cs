using UnityEngine;

/// <summary>
/// Destroys the material copies that the object's renderers made while it lived, when it goes.
/// </summary>
public class MaterialDisposer : MonoBehaviour
{
	void OnDestroy()
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material m in r.materials)
			{
				if (m != null)
				{
					Destroy(m);
				}
			}
		}
	}
}
