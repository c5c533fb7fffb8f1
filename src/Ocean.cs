/*
 * Drives the sea shader on this object's UITexture with a looping timer and the viewing camera's
 * pitch.
 */
using UnityEngine;

public class Ocean : MonoBehaviour {

    UITexture sea;
    [SerializeField]UITexture ground;

    float timer;

    [SerializeField]
    Camera lookCamera;

	// Use this for initialization
	void Start () {
        sea = GetComponent<UITexture>();
        timer = 0f;
	}
	
	// Update is called once per frame
	void Update () {
        sea.material.SetFloat("_Timer", timer);
        if (lookCamera != null)
        {
            // Without a camera, _CamRadX keeps whatever value it last had.
            sea.material.SetFloat("_CamRadX", Mathf.Deg2Rad * lookCamera.transform.rotation.eulerAngles.x);
        }
        timer += TimeManager.I.DeltaTime3D;
        // The timer wraps at 360 so the value sent to _Timer stays bounded.
        if (timer > 360f)
        {
            timer -= 360f;
        }
	}

    void OnDestroy()
    {
        // Resets both parameters so the material does not keep the last frame's values.
        sea.material.SetFloat("_Timer", 0f);
        sea.material.SetFloat("_CamRadX", 0f);
    }
}
