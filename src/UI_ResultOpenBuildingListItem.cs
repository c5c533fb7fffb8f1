using UnityEngine;

/// <summary>
/// One line of the new town buildings dialog: the message naming the building that opened.
/// </summary>
public class UI_ResultOpenBuildingListItem : MonoBehaviour
{
	public class OpenBuildingInfo
	{
		public string message = string.Empty;
		// Model of the building, shown beside the message.
		public string modelId = string.Empty;
	}

	[SerializeField]
	private UILabel m_LabelMessage;

	public void Setup(OpenBuildingInfo info)
	{
		m_LabelMessage.text = info.message;
	}
}
