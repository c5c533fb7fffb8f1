/*
 * On Awake, adds a PoisonEffect to each renderer's GameObject under the first child Animator,
 * skipping any that already have one. It then wraps the Animator's controller in an override that
 * replaces its first clip with the one loaded from Resources.
 */
using UnityEngine;

public class PoisonEffectController : MonoBehaviour
{
	void Awake()
	{
		Animator animator = GetComponentInChildren<Animator>();
		
		Renderer[] rendererList = 
			animator.GetComponentsInChildren<Renderer>();
		
		for(int i = 0; i < rendererList.Length; i ++)
		{
			if(rendererList[i].gameObject.GetComponent<PoisonEffect>() == null)
				rendererList[i].gameObject.AddComponent<PoisonEffect>();
		}
		
		AnimationClip ac = Resources.Load("Effect/poison_animation2") as AnimationClip;
		AnimatorOverrideController aoc = new AnimatorOverrideController();
		aoc.runtimeAnimatorController = animator.runtimeAnimatorController;
		AnimationClipPair[] a = aoc.clips;
		a[0].overrideClip = ac;
		aoc.clips = a;
		animator.runtimeAnimatorController = aoc;
	}
}
