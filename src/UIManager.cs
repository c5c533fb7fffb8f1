using UnityEngine;

/// <summary>
/// The scene's UI: the NGUI root with its two cameras, the game UI camera (UICamera, screens under
/// UIParent) and the system UI camera above it (SystemGUICamera, menus and dialogs under SystemGUIParent,
/// where the CommonUI lives). Each scene makes one; it builds its objects when it wakes.
/// </summary>
public class UIManager : Singleton<UIManager>
{
	/// <summary>The height the screens are laid out for.</summary>
	public const int DEFAULT_HEIGHT = 640;

	/// <summary>Screen margins the device keeps free (notch, rounded corners), in screen pixels.</summary>
	public struct Insets
	{
		public float top;
		public float bottom;
		public float left;
		public float right;
	}

	private UIRoot m_UIRoot;
	private UICamera m_UICamera;
	private UICamera m_SystemGUICamera;
	private GameObject m_UIParent;
	private GameObject m_SystemGUIParent;
	private GameObject m_UIBossHpRoot;
	private GameObject m_UIHpBars;
	private GameObject m_UIEnvironmentScreenEffect;
	private GameObject m_UILogoRoot;
	private CommonUI m_CommonUI;

	public UIRoot UIRoot { get { return m_UIRoot; } }
	public UICamera UICamera { get { return m_UICamera; } }
	public UICamera SystemGUICamera { get { return m_SystemGUICamera; } }
	public GameObject UIParent { get { return m_UIParent; } }
	public GameObject SystemGUIParent { get { return m_SystemGUIParent; } }
	public GameObject UIBossHpRoot { get { return m_UIBossHpRoot; } }
	public GameObject UIHpBars { get { return m_UIHpBars; } }
	public GameObject UIEnvironmentScreenEffect { get { return m_UIEnvironmentScreenEffect; } }
	/// <summary>Where logos (party join, quest clear) are shown, above the screens.</summary>
	public GameObject UILogoRoot { get { return m_UILogoRoot; } }
	public CommonUI CommonUI { get { return m_CommonUI; } }

	/// <summary>A desktop screen keeps no margins.</summary>
	public Insets EdgeInsets { get { return new Insets(); } }

	/// <summary>Layout height over the height NGUI uses now: scales objects placed in screen units.</summary>
	public float DefaultPerActiveHeightRatio
	{
		get { return (float)DEFAULT_HEIGHT / m_UIRoot.activeHeight; }
	}

	protected override void Awake()
	{
		base.Awake();

		var rootObject = new GameObject("UI Root");
		rootObject.transform.parent = transform;
		rootObject.layer = LayerMask.NameToLayer("UI");
		m_UIRoot = rootObject.AddComponent<UIRoot>();
		m_UIRoot.manualHeight = DEFAULT_HEIGHT;

		m_UICamera = CreateCamera("Camera", 1f);
		m_UIParent = CreateChild("UIParent", m_UICamera.transform);
		m_UIEnvironmentScreenEffect = CreateChild("UIEnvironmentScreenEffect", m_UIParent.transform);
		m_UIHpBars = CreateChild("UIHpBars", m_UIParent.transform);
		m_UIBossHpRoot = CreateChild("UIBossHpRoot", m_UIParent.transform);
		m_UILogoRoot = CreateChild("UILogoRoot", m_UIParent.transform);

		m_SystemGUICamera = CreateCamera("SystemGUICamera", 2f);
		m_SystemGUIParent = CreateChild("SystemGUIParent", m_SystemGUICamera.transform);

		var commonObject = CreateChild("CommonUI", m_SystemGUIParent.transform);
		m_CommonUI = commonObject.AddComponent<CommonUI>();
	}

	private UICamera CreateCamera(string name, float depth)
	{
		var go = CreateChild(name, m_UIRoot.transform);
		var cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		cam.depth = depth;
		return go.AddComponent<UICamera>();
	}

	private static GameObject CreateChild(string name, Transform parent)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.layer = parent.gameObject.layer;
		return go;
	}
}
