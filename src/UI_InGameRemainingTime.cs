using UnityEngine;

/// <summary>
/// Remaining time shown under the header: a caption followed by the seconds left.
/// </summary>
public class UI_InGameRemainingTime : MonoBehaviour
{
	[SerializeField]
	private UILabel m_Label;

	/// <summary>
	/// Parents the display to root at offsetY and shows baseText with the whole seconds left,
	/// rounded up so that 0.4 s still shows 1.
	/// </summary>
	public void UpdateRemainingTime(Transform root, float leastTime, string baseText, float offsetY)
	{
		if (transform.parent != root)
		{
			transform.parent = root;
			transform.localScale = Vector3.one;
		}
		transform.localPosition = new Vector3(0f, offsetY, 0f);
		int seconds = Mathf.CeilToInt(Mathf.Max(0f, leastTime));
		m_Label.text = baseText + " " + seconds.ToString();
	}

	/// <summary>
	/// A short pop of the label when the shown second changes.
	/// </summary>
	public void SetPopTween()
	{
		iTween.Stop(m_Label.gameObject);
		m_Label.transform.localScale = Vector3.one;
		iTween.PunchScale(m_Label.gameObject, iTween.Hash("x", 0.3f, "y", 0.3f, "time", 0.2f));
	}
}
