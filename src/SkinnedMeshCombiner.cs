/*
 * Merges child SkinnedMeshRenderers that share a material into one skinned mesh per material.
 * Combine groups the active renderers by sharedMaterial and checks that every mesh in a group of
 * two or more is readable. For each such group it joins the meshes and bone lists, hides the
 * originals and adds a child renderer named CombinedMeshName under this object. The two public
 * arrays hold the new objects and renderers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkinnedMeshCombiner : MonoBehaviour
{
    public const string CombinedMeshName = "CombinedSkinnedMesh";

    [SerializeField]
    public GameObject[] CombinedMeshes;

    [SerializeField]
    public SkinnedMeshRenderer[] CombinedRenderers;

    /// <summary>
    /// Keyed by material. Combine never clears it, so groups from an earlier call stay in it.
    /// </summary>
    private Dictionary<Material, List<SkinnedMeshRenderer>> materials = new Dictionary<Material, List<SkinnedMeshRenderer>>();

    public bool Combine()
    {
        SkinnedMeshRenderer[] renderers = GetComponentsInChildren<SkinnedMeshRenderer>();

        // マテリアルごとにメッシュを分類
        foreach (SkinnedMeshRenderer renderer in renderers)
        {
            if (!materials.ContainsKey(renderer.sharedMaterial))
            {
                materials.Add(renderer.sharedMaterial, new List<SkinnedMeshRenderer>());
            }
            materials[renderer.sharedMaterial].Add(renderer);
        }

        // 結合前にすべてのグループのsharedMesh.isReadableを確認
        foreach (List<SkinnedMeshRenderer> group in this.materials.Values)
        {
            // This check runs before any renderer is disabled, so a false result leaves every
            // original visible. Single-renderer groups are skipped because they are never
            // combined.
            if (group.Count <= 1)
            {
                continue;
            }
            foreach (SkinnedMeshRenderer r in group)
            {
                if (r.sharedMesh != null && !r.sharedMesh.isReadable)
                {
                    return false;
                }
            }
        }

        int mi = 0;
        // Both arrays are sized by the number of groups, including single-renderer groups that get
        // no entry, and are filled from index 0. Example: three materials with only one shared
        // pair leave entries 1 and 2 null.
        this.CombinedMeshes = new GameObject[this.materials.Count];
        this.CombinedRenderers = new SkinnedMeshRenderer[this.materials.Count];

        // 分類されたメッシュを結合
        foreach (KeyValuePair<Material, List<SkinnedMeshRenderer>> pair in this.materials)
        {
            // 同じマテリアルのメッシュが1つ以下だったらスキップ
            if (pair.Value.Count <= 1)
            {
                continue;
            }

            CombineInstance[] combineInstances = new CombineInstance[pair.Value.Count];
            List<Transform> bones = new List<Transform>();
            for (int i = 0; i < pair.Value.Count; ++i)
            {
                SkinnedMeshRenderer r = pair.Value[i];

                // sharedMeshが設定されていて、sharedMesh.isReadableがfalseの場合失敗
                if (r.sharedMesh != null && !r.sharedMesh.isReadable)
                {
                    return false;
                }

                // Bones are appended in the same order that the meshes go into combineInstances.
                Transform[] newBones = r.bones;
                foreach (var b in newBones)
                {
                    bones.Add(b);
                }

                combineInstances[i] = new CombineInstance { mesh = r.sharedMesh, };
                // Hides the original so it is not drawn alongside the combined mesh.
                r.gameObject.SetActive(false);
            }

            this.CombinedMeshes[mi] = new GameObject();
            SkinnedMeshRenderer combinedRenderer = this.CombinedMeshes[mi].AddComponent<SkinnedMeshRenderer>();
            combinedRenderer.sharedMesh = new Mesh();
            // mergeSubMeshes true yields one submesh for the single material. useMatrices false
            // ignores each source's transform.
            combinedRenderer.sharedMesh.CombineMeshes(combineInstances, true, false);
            combinedRenderer.sharedMaterial = pair.Key;
            combinedRenderer.bones = bones.ToArray();
            // Bone2 limits skinning to two bone influences per vertex.
            combinedRenderer.quality = SkinQuality.Bone2;
            this.CombinedMeshes[mi].transform.parent = gameObject.transform;
            this.CombinedMeshes[mi].transform.localPosition = Vector3.zero;
            this.CombinedMeshes[mi].transform.localRotation = Quaternion.identity;
            this.CombinedMeshes[mi].transform.localScale = Vector3.one;
            this.CombinedMeshes[mi].name = CombinedMeshName;

            this.CombinedRenderers[mi] = combinedRenderer;
            // rootBone is the direct child named Root, or null when there is none.
            this.CombinedRenderers[mi].rootBone = gameObject.transform.FindChild("Root");
            ++mi;
        }
        // Returns true only if at least one group was combined.
        return (mi > 0);
    }
}
