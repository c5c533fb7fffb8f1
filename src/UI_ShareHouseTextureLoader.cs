using UnityEngine;

/// <summary>
/// A texture that loads its image from a path; a new path releases the previous one.
/// </summary>
public class UI_ShareHouseTextureLoader : MonoBehaviour
{
	[SerializeField]
	private UITexture m_Texture;

	private string m_Path;

	public string Path { get { return m_Path; } }

	/// <summary>
	/// Starts loading path into the texture. With isKeepVisible the old image stays until the new
	/// one arrives; otherwise the texture is hidden meanwhile.
	/// </summary>
	public void Setup(string path, bool isKeepVisible)
	{
		if (m_Path == path)
		{
			return;
		}
		Release();
		m_Path = path;
		if (!isKeepVisible)
		{
			m_Texture.gameObject.SetActive(false);
		}
		Singleton<ResourceManager>.I.LoadAsyncRequest(path, this, delegate (AssetModel asset) {
			if (this == null || m_Path != path || asset == null || asset.asset == null)
			{
				return;
			}
			m_Texture.mainTexture = asset.asset as Texture;
			m_Texture.gameObject.SetActive(true);
		}, true, false, true);
	}

	private void Release()
	{
		if (!string.IsNullOrEmpty(m_Path) && Singleton<ResourceManager>.IsValid())
		{
			Singleton<ResourceManager>.I.Unload(m_Path, this);
		}
		m_Path = null;
	}

	void OnDestroy()
	{
		Release();
	}
}
