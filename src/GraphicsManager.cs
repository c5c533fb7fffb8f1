using UnityEngine;

/// <summary>
/// Graphics settings: the frame rate of the chosen graphics mode, the light direction the character
/// shaders read, and a custom loading animation that a scene may put in place of the common one.
/// </summary>
public class GraphicsManager : Singleton<GraphicsManager>
{
	private const int FRAME_RATE_QUALITY = 60;
	private const int FRAME_RATE_PERFORMANCE = 30;

	private Vector4 m_LightDirection = new Vector4(0f, 0f, -1f, 0f);

	/// <summary>A loading animation prefab shown instead of the common one; null for the common one.</summary>
	public GameObject LoadingSpriteAnimation { get; set; }

	public bool IsCustomLoadingAnimationSet
	{
		get { return LoadingSpriteAnimation != null; }
	}

	/// <summary>Direction of the light on characters (x, y, z; w unused).</summary>
	public Vector4 lightDirection
	{
		get { return m_LightDirection; }
		set { m_LightDirection = value; }
	}

	/// <summary>Applies the graphics mode of the options.</summary>
	public void OnChangeGraphicsMode()
	{
		bool isQuality = Singleton<GlobalDataManager>.I.m_Config.graphicsMode == ConfigModel.Param.GraphicsModeType.Quality;
		Application.targetFrameRate = isQuality ? FRAME_RATE_QUALITY : FRAME_RATE_PERFORMANCE;
	}

	/// <summary>Chooses the mode that suits the device on the first start: a desktop takes Quality.</summary>
	public void RecommendSetting()
	{
		Singleton<GlobalDataManager>.I.m_Config.graphicsMode = ConfigModel.Param.GraphicsModeType.Quality;
		OnChangeGraphicsMode();
	}
}
