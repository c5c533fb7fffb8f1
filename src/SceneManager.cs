using UnityEngine;

/// <summary>
/// The game's scenes. Each scene is one root object made in code: Register (the out-game, under an
/// OutGameManager with its UI) and InGame (the quest, under an InGameManager). A change takes effect at
/// the end of the frame: the old root is destroyed and the new one made.
/// </summary>
public class SceneManager : Singleton<SceneManager>
{
	public enum Scene
	{
		None,
		Register,
		InGame,
	}

	private static Scene s_CurrentScene = Scene.None;
	private static Scene s_OldScene = Scene.None;

	private GameObject m_SceneRoot;
	private Scene m_NextScene = Scene.None;

	/// <summary>The current scene's root object: what is made under it goes with the scene.</summary>
	public Transform SceneRoot
	{
		get { return m_SceneRoot != null ? m_SceneRoot.transform : null; }
	}

	/// <summary>The scene before the current one; None until the first change.</summary>
	public static Scene OldScene
	{
		get { return s_OldScene; }
	}

	public static void ChangeScene(Scene scene)
	{
		Singleton<SceneManager>.I.RequestScene(scene);
	}

	/// <summary>Starts the scene afresh; Register starts again from the title.</summary>
	public void ChangeSceneEx(Scene scene)
	{
		if (scene == Scene.Register)
		{
			OutGameManager.m_DefaultScene = OutGameManager.Scene.Title;
		}
		RequestScene(scene);
	}

	/// <summary>Goes to an out-game scene: within the out-game at once, else through Register.</summary>
	public static void ChangeOutGame(OutGameManager.Scene scene)
	{
		if (s_CurrentScene == Scene.Register && Singleton<OutGameManager>.IsValid())
		{
			Singleton<OutGameManager>.I.ChangeScene(scene);
			return;
		}
		OutGameManager.m_DefaultScene = scene;
		ChangeScene(Scene.Register);
	}

	/// <summary>Goes to the dungeon scene of the current location: the challenge dungeon or the infinite portal.</summary>
	public static void ChangeDungeonScene()
	{
		if (s_CurrentScene == Scene.Register && Singleton<OutGameManager>.IsValid())
		{
			Singleton<OutGameManager>.I.ChangeDungeonScene();
			return;
		}
		LocationModel.Param location = Singleton<GlobalDataManager>.I.m_CurrentLocation;
		bool isChallenge = location != null && location.IsChallengeDungeon;
		ChangeOutGame(isChallenge ? OutGameManager.Scene.PartyFixDungeon : OutGameManager.Scene.InfinitePortal);
	}

	private void RequestScene(Scene scene)
	{
		m_NextScene = scene;
	}

	void LateUpdate()
	{
		if (m_NextScene == Scene.None) return;

		Scene scene = m_NextScene;
		m_NextScene = Scene.None;

		if (m_SceneRoot != null)
		{
			DestroyImmediate(m_SceneRoot);
			m_SceneRoot = null;
		}

		s_OldScene = s_CurrentScene;
		s_CurrentScene = scene;

		switch (scene)
		{
			case Scene.Register:
				m_SceneRoot = CreateRegisterRoot();
				break;
			case Scene.InGame:
				m_SceneRoot = new GameObject("InGameManager");
				m_SceneRoot.AddComponent<InGameManager>();
				break;
		}
	}

	/// <summary>The out-game root: its camera, the UI and the fades, then the OutGameManager itself.</summary>
	private static GameObject CreateRegisterRoot()
	{
		var root = new GameObject("OutGameManager");
		Camera camera = root.AddComponent<Camera>();
		UIManager uiManager = CreateChild("Common/Prefabs/UIManager", "UIManager", root).GetComponent<UIManager>();
		CameraManager cameraManager = CreateChild("Common/Prefabs/CameraManager", "CameraManager", root).GetComponent<CameraManager>();
		cameraManager.root3D = camera;
		cameraManager.root2D = uiManager.UICamera.camera;
		CreateChild("Common/Prefabs/TransitionManager", "TransitionManager", root);
		root.AddComponent<OutGameManager>();
		return root;
	}

	private static GameObject CreateChild(string path, string name, GameObject parent)
	{
		var go = Instantiate(Resources.Load(path)) as GameObject;
		go.transform.parent = parent.transform;
		go.name = name;
		return go;
	}
}
