using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays its active children out in a centred row, each as wide as its widget plus cellWidth (a negative
/// cellWidth makes them overlap).
/// </summary>
public class UIGridCustom : MonoBehaviour
{
	public float cellWidth = 0f;

	public void Reposition()
	{
		var children = new List<Transform>();
		var widths = new List<float>();
		float total = 0f;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			UIWidget widget = child.GetComponent<UIWidget>();
			float width = (widget != null ? widget.width : 0f) + cellWidth;
			children.Add(child);
			widths.Add(width);
			total += width;
		}

		float x = -total * 0.5f;
		for (int i = 0; i < children.Count; i++)
		{
			Vector3 pos = children[i].localPosition;
			pos.x = x + widths[i] * 0.5f;
			children[i].localPosition = pos;
			x += widths[i];
		}
	}
}
