using UnityEngine;

/// <summary>
/// Reward dialog of a result screen. Its list rows are described by ListItemData, which other
/// reward lists build the same way.
/// </summary>
public class UI_ResultRewardDialog : MonoBehaviour
{
	/// <summary>
	/// One reward row: the icon to show and the message beside it.
	/// </summary>
	public class ListItemData
	{
		public UI_PresentIcon.IconInfo iconInfo;
		public string message = string.Empty;
	}
}
