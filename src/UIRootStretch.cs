/*
 * Every frame, in the editor too, sets the UI root's manual height to m_ManualWidth times the
 * screen's height-to-width ratio.
 */
using UnityEngine;


[ExecuteInEditMode]
public class UIRootStretch : MonoBehaviour
{
	[SerializeField]
	UIRoot m_UIRoot;

	[SerializeField]
	float m_ManualWidth;

	void Update()
	{
		float fAspect = (float)Screen.height / (float)Screen.width;

		m_UIRoot.manualHeight = (int)(m_ManualWidth * fAspect);
	}
}
