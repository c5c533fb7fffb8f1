/*
 * Copies the widget's alpha into a serialized field on enable, then writes that field back to the
 * widget every frame, in the editor too. Whatever sets m_alpha therefore controls the widget's
 * alpha, and ResetValue resyncs the field from the widget.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
[ExecuteInEditMode]
public class UIWidgetAnimationHelper : MonoBehaviour 
{
	[SerializeField]
	private UIWidget m_targetWidget;

	[HideInInspector]
	[SerializeField]
	private float m_alpha;

	private void OnEnable()
	{
		if (m_targetWidget == null)
			m_targetWidget = GetComponent<UIWidget>();
		ResetValue();
	}

	private void Update()
	{
		m_targetWidget.alpha = m_alpha;
	}

	public void ResetValue()
	{
		m_alpha = m_targetWidget.alpha;
	}
}
