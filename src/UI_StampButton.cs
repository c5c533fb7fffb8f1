/*
 * Lets a stamp button be enabled or disabled through its UIButton, cached in Start.
 */
using UnityEngine;

public class UI_StampButton : MonoBehaviour
{
	[SerializeField]
	public int stampId;

	private UIButton uiBtn;

	private void Start()
	{
		if (base.gameObject.GetComponent<UIButton>() != null)
		{
			uiBtn = base.gameObject.GetComponent<UIButton>();
		}
	}

	public void setEnable(bool flag)
	{
		// Calls before Start, or on objects without a UIButton, do nothing.
		if (null != uiBtn)
		{
			uiBtn.isEnabled = flag;
		}
	}
}
