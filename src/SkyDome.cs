/*
 * Gets and sets the sky material's top and horizon colours. On Awake it switches the sky to a
 * monochrome shader when the monochrome effect is available.
 */
using UnityEngine;

public class SkyDome : MonoBehaviour
{
    void Awake()
    {
        if (EffectManager_MonochromeKr.IsValidMonochromeKr())
        {
            EffectManager_MonochromeKr.I.TurnMonochromeShaderOnKr(transform);
        }
    }



	// Use this for initialization
	void Start ()
    {	
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// These methods work on sharedMaterial, so a change affects every renderer using that material
    /// and persists after this object.
    /// </summary>
    public void SetTopColor(Color color)
    {
        renderer.sharedMaterial.SetColor("_TopColor", color);
    }

    public Color GetTopColor()
    {
        return renderer.sharedMaterial.GetColor("_TopColor");
    }

    public void SetHorizontalColor(Color color)
    {
        renderer.sharedMaterial.SetColor("_HorizontalColor", color);
    }

    public Color GetHorizontalColor()
    {
        return renderer.sharedMaterial.GetColor("_HorizontalColor");
    }

    /// <summary>
    /// Restores blue and white because edits to the shared material would otherwise remain after
    /// this object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        SetTopColor(Color.blue);
        SetHorizontalColor(Color.white);
    }
}
