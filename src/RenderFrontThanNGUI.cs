using UnityEngine;

public class RenderFrontThanNGUI : MonoBehaviour {

	// The material will be set to this queue in Start()
	// This value should be equal or above NGUI panel render queue
	[SerializeField] int rQueue = 4000;

	void Start () {

		// If the script is placed on a 3D object, this will set it's rendering queue
		if (renderer != null) {
			// Accessing material creates a per-renderer instance, so shared material users keep
			// their queue.
			renderer.material.renderQueue = rQueue;
		}

		// If the script is placed on a parent object, this will set the render
		// queue of the parents childrens
		Transform me = transform;
		// Only direct children are changed; grandchildren keep their queue.
		for (int i = 0 ; i < me.childCount ; i++) {
			Renderer childRenderer = me.GetChild(i).gameObject.renderer;
			if (childRenderer != null) {
				childRenderer.material.renderQueue = rQueue;
			}
		}
	}
}
