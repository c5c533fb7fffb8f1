using UnityEngine;

/// <summary>
/// The start of the game: it makes the managers that live through every scene and opens the out-game.
/// It stays up until the first screen is ready and calls FadeIn.
/// </summary>
public class Splash : MonoBehaviour
{
	public static Splash Instance { get; private set; }

	void Awake()
	{
		Instance = this;

		Persist<SceneManager>();
		Persist<NetworkManager>();
		Persist<GlobalDataManager>();
		Persist<ResourceManager>();
		Persist<SoundManager>();
		Persist<TimeManager>();
		Persist<MessageManager>();

		// the out-game opens at the title, whatever scene a quest left it at
		Singleton<SceneManager>.I.ChangeSceneEx(SceneManager.Scene.Register);
	}

	/// <summary>Takes the splash away: the first screen shows.</summary>
	public static void FadeIn()
	{
		if (Instance == null) return;
		Destroy(Instance.gameObject);
		Instance = null;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	private static void Persist<T>() where T : MonoBehaviour
	{
		DontDestroyOnLoad(Singleton<T>.I.gameObject);
	}
}
