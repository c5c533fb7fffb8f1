/*
 * Runs a monochrome display mode: it holds flags and name lists that control the mode, and
 * TurnMonochromeShaderOnKr applies the mode to a transform and the transforms returned by
 * GetComponentsInChildrenRecursively. For each object it freezes animation when the object's name
 * is in animationOffObjsKr, and it swaps any material shader listed in replaceShaderNamesKr for a
 * shader whose name has "(MonoKr)" appended. The static checks combine this singleton's validity
 * with flags on the current generated quest in GlobalDataManager. Init returns the flags and lists
 * to their empty defaults.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectManager_MonochromeKr : Singleton<EffectManager_MonochromeKr>
{
    /// <summary>
    /// Two serializable id lists, where the entry at each index of src sits beside the entry at the
    /// same index of dest.
    /// </summary>
    [System.Serializable]
    public class MonoReplaceObjIdsKr
    {
        public List<int> src = new List<int>();
        public List<int> dest = new List<int>();
    }

    public bool isMonoChromeKr = false;
    public bool isSwitchHorizonKr = false;
    public bool isSwitchLogoKr = false;

    public List<string> replaceShaderNamesKr = new List<string>();
    public List<string> animationOffObjsKr = new List<string>();

    public Dictionary<int, int> replaceObjIdsKr = new Dictionary<int, int>();

    public Material oceanMonoMatKr;

    [SerializeField]
    private List<Material> materialsMonoKr = new List<Material>();

    /// <summary>
    /// Replaces the lists and dictionary with new instances instead of clearing them, so references
    /// handed out earlier keep their old contents; oceanMonoMatKr and materialsMonoKr are left as
    /// they are.
    /// </summary>
    public void Init()
    {
        isMonoChromeKr = false;
        isSwitchHorizonKr = false;
        isSwitchLogoKr = false;

        replaceShaderNamesKr = new List<string>();
        animationOffObjsKr = new List<string>();
        replaceObjIdsKr = new Dictionary<int, int>();
    }

    /// <summary>
    /// Returns false when no quest is currently generated, so callers need no null check of their
    /// own.
    /// </summary>
    public static bool IsValidMonochromeKr()
    {
        return Singleton<EffectManager_MonochromeKr>.IsValid() &&
               Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest != null &&
               Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.isMonochromeKr;
    }

    /// <summary>
    /// Unlike the monochrome and logo checks, this reads the manager's own isSwitchHorizonKr field
    /// and not a flag on the current quest.
    /// </summary>
    public static bool IsSwitchMonochoromeHorizonKr()
    {
        return Singleton<EffectManager_MonochromeKr>.IsValid() &&
               Singleton<EffectManager_MonochromeKr>.I.isSwitchHorizonKr;
    }
    public static bool IsSwitchMonochoromeLogoKr()
    {
        return Singleton<EffectManager_MonochromeKr>.IsValid() &&
               Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest != null &&
               Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.isSwitchLogoKr;
    }

    public void TurnMonochromeShaderOnKr(Transform obj)
    {
        // The same action runs on the root and then on each descendant, so every object is handled
        // by identical rules.
        System.Action<Transform> modifyMonochromeShaderAction = delegate(Transform transKr)
        {
            if (animationOffObjsKr.Contains(transKr.name))
            {
                Animator animKr = transKr.GetComponent<Animator>();
                Animation ani = transKr.GetComponent<Animation>();
                // Random.value lies between 0 and 1. For an Animator it is a normalized start
                // point, so 0.4 jumps to 40% of the current state. For a legacy Animation it is a
                // delay in seconds before stopping, so 0.4 stops after 0.4 seconds.
                float time = Random.value;
                if (animKr != null)
                {
                    AnimatorStateInfo state = animKr.GetCurrentAnimatorStateInfo(0);
                    animKr.Play(state.nameHash, -1, time);
                    // Playing first and disabling 0.1 seconds later leaves the object posed at the
                    // random frame.
                    StartCoroutine(StopAnimatorKr(animKr));
                }
                else if (ani != null)
                {
                    StartCoroutine(StopAnimationKr(ani, time));
                }
            }
            // Objects without a renderer still get the animation handling above, then return here.
            if (transKr.gameObject.renderer == null) return;
            if (transKr.gameObject.renderer.materials == null) return;

            foreach (Material mat in transKr.gameObject.renderer.materials)
            {
                string shaderName = mat.shader.name;
                if (replaceShaderNamesKr.Contains(shaderName))
                {
                    // When no shader with the suffixed name exists, Shader.Find gives null and the
                    // material keeps its original shader.
                    Shader newShader = Shader.Find(shaderName + "(MonoKr)");
                    if (newShader != null)
                    {
                        mat.shader = newShader;
                    }
                }
            }
        };
        modifyMonochromeShaderAction(obj);

        foreach (Transform child in obj.GetComponentsInChildrenRecursively<Transform>())
        {
            modifyMonochromeShaderAction(child);
        }
    }

    /// <summary>
    /// Pairs src[i] with dest[i], so src {3,5} and dest {7,9} give {3:7, 5:9}. Lists of different
    /// lengths give an empty dictionary, and a repeated src value makes Add throw.
    /// </summary>
    public Dictionary<int, int> ConvertReplaceObjIdsKr(List<int> src, List<int> dest)
    {
        Dictionary<int, int> result = new Dictionary<int, int>();
        if (src.Count == dest.Count)
        {
            for (int index = 0; index < src.Count; index++)
            {
                result.Add(src[index], dest[index]);
            }
        }
        return result;
    }

    IEnumerator StopAnimatorKr(Animator anim)
    {
        yield return new WaitForSeconds(0.1f);
        anim.enabled = false;
    }

    IEnumerator StopAnimationKr(Animation anim, float time)
    {
        yield return new WaitForSeconds(time);
        anim.Stop();
        anim.enabled = false;
    }

    /// <summary>
    /// Builds a new list on each call, so callers may change it freely.
    /// </summary>
    public List<string> GetPreLoadLogoPathsKr()
    {
        List<string> paths = new List<string>();

        paths.Add(@"Logo/Prefabs/KR/logo_start_movie_kr.prefab");
        paths.Add(@"Logo/Prefabs/KR/logo_victory_movie_kr.prefab");
        paths.Add(@"Logo/Prefabs/KR/logo_missioncomplete_movie_kr.prefab");

        return paths;
    }

}
