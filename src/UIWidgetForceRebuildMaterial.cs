/*
 * Every frame, flags the widget's draw call for reset and material rebuild, using the object's own
 * UIWidget when none is assigned.
 */
using UnityEngine;

public class UIWidgetForceRebuildMaterial : MonoBehaviour {

	public UIWidget m_UIWidget;

	void OnEnable()
	{
		if(null == m_UIWidget)
		{
			m_UIWidget = GetComponent<UIWidget>();
		}
	}

	void Update () 
	{
		if(null != m_UIWidget && null != m_UIWidget.drawCall)
			m_UIWidget.drawCall.mReset = m_UIWidget.drawCall.mRebuildMat = true;
	}
}
