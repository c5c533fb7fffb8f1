/*
 * Scrolls two texture layers on every material of this object's active child renderers. Start
 * collects the materials once, Update moves the _MainTex and _ProjectorTex offsets at different
 * rates, and OnDestroy sets both offsets back to zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapChipProjector : MonoBehaviour
{
    Vector2[] _offsets = new Vector2[2];
    List<Material> _materials = new List<Material>();

    void Start()
    {
        // sharedMaterials are the material assets themselves, so the 0.1 alpha and the offsets
        // reach every other renderer that uses them. A material used by several renderers is added
        // once per renderer.
        foreach (var renderer in GetComponentsInChildren<Renderer>(false))
        {
            foreach (var material in renderer.sharedMaterials)
            {
                _materials.Add(material);
                material.SetFloat("_Alpha", 0.1f);
            }
        }
    }

    void Update()
    {
        // The steps are per frame and not scaled by time, so scroll speed follows frame rate. Each
        // component wraps back by 1 once it passes 1.
        _offsets[0] += new Vector2(0.0004f, 0.0002f);
        _offsets[1] += new Vector2(0.0002f, 0.0001f);

        if (_offsets[0].x > 1.0f)
        {
            _offsets[0] -= new Vector2(1.0f, 0.0f);
        }
        if (_offsets[0].y > 1.0f)
        {
            _offsets[0] -= new Vector2(0.0f, 1.0f);
        }
        if (_offsets[1].x > 1.0f)
        {
            _offsets[1] -= new Vector2(1.0f, 0.0f);
        }
        if (_offsets[1].y > 1.0f)
        {
            _offsets[1] -= new Vector2(0.0f, 1.0f);
        }

        foreach (var material in _materials)
        {
            material.SetTextureOffset("_MainTex", _offsets[0]);
            material.SetTextureOffset("_ProjectorTex", _offsets[1]);
        }
    }

    /// <summary>
    /// The shared materials outlive this object, so their offsets are reset here. _Alpha is left at
    /// 0.1.
    /// </summary>
    void OnDestroy()
    {
        foreach (var material in _materials)
        {
            material.SetTextureOffset("_MainTex", Vector2.zero);
            material.SetTextureOffset("_ProjectorTex", Vector2.zero);
        }
    }
}
