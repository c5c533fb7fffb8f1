/*
 * Blinks arrows in turn: each time the elapsed time passes m_AnimationArrowTime, it toggles the
 * current arrow's active state and advances the index.
 */
using UnityEngine;

public class TownEvolArrowAnimation : MonoBehaviour 
{
	[SerializeField] private GameObject[] m_AnimationArrowList; // 点滅用のSprite
	[SerializeField] private float m_AnimationArrowTime = 0.5f; // 点滅
	private int currentIndex;
	private float deltaTime = 0;
	
	private void Update ()
	{
		if(deltaTime > m_AnimationArrowTime)
		{
			GameObject arrowObj = m_AnimationArrowList[currentIndex].gameObject;
			arrowObj.SetActive(!arrowObj.activeSelf);
			// Mathf.Repeat wraps the index, e.g. index 2 of three arrows returns to 0.
			currentIndex = (int)Mathf.Repeat(currentIndex + 1, m_AnimationArrowList.Length);
			deltaTime = 0;
		}
		
		deltaTime += Time.deltaTime;
	}
}
