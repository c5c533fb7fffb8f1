/*
 * On each enable, sets the widget's height to the UI root's manual height. When scaleWidth is on,
 * it scales the width by the same ratio so the aspect is kept.
 */
using UnityEngine;

public class UIFitHeight : MonoBehaviour
{
	private UIWidget targetWidget;
	
	[SerializeField]
	private bool scaleWidth = true;
	
	void OnEnable()
	{
		Fit ();
	}
	
	void Fit()
	{
		if(null == targetWidget)
		{
			targetWidget = this.GetComponent<UIWidget>();
		}
		
		if(null != targetWidget)
		{
			int originalHeight = targetWidget.height;
			int manualHeight = Singleton<UIManager>.I.UIRoot.manualHeight;
			targetWidget.height = manualHeight;

			if(scaleWidth)
			{
				// A 100x50 widget with a manual height of 200 gives 200 / 50 * 100 = 400;
				// fractional results round up.
				int width = Mathf.CeilToInt((float)manualHeight / (float)originalHeight * targetWidget.width);
				targetWidget.width = width;
			}
		}
	}
}
