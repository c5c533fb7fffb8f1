using UnityEngine;

/// <summary>
/// Button of a quest's extra camera. Each press switches the extra camera on or off and shows the
/// matching texture.
/// </summary>
public class UI_InGameCameraButton : MonoBehaviour
{
	[SerializeField]
	private UITexture m_Texture;

	private string m_OnTexPath;
	private string m_OffTexPath;

	private bool IsOn { get; set; }

	public void Setup(string onTexPath, string offTexPath)
	{
		m_OnTexPath = onTexPath;
		m_OffTexPath = offTexPath;
		IsOn = false;
		UpdateTexture();
	}

	private void OnClick()
	{
		IsOn = !IsOn;
		UpdateTexture();
	}

	private void UpdateTexture()
	{
		string path = IsOn ? m_OnTexPath : m_OffTexPath;
		if (string.IsNullOrEmpty(path))
		{
			return;
		}
		m_Texture.mainTexture = Singleton<ResourceManager>.I.Load(path) as Texture;
	}
}
