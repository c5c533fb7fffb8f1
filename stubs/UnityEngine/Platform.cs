// Stand-ins for the Unity engine's platform side: Application, Screen, Input, SystemInfo, the Android
// bridge, the web camera, location service, WWW helpers and asset bundles. They describe a plain desktop
// device with no sensors and call nothing native.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage { Japanese = 22, English = 10, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum UserAuthorization { WebCam = 1, Microphone = 2 }
	public enum LocationServiceStatus { Stopped = 0, Initializing = 1, Running = 2, Failed = 3 }
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
	public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

	public partial class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	public static partial class Application
	{
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static string version { get; set; } = "1.0.0";
		public static string persistentDataPath { get { return System.IO.Path.Combine(AppContext.BaseDirectory, "persistent"); } }
		public static string temporaryCachePath { get { return System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-cache"); } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		/// <summary>
		/// Always Japanese here, whatever the host's language, unlike Unity, which reports the
		/// device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		/// <summary>Pages the game opens in the device's browser; there is none here, so they are recorded.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();
		public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("OpenURL " + url); }
		public static bool QuitRequested { get; private set; }
		/// <summary>
		/// Only sets QuitRequested, and the program keeps running, unlike Unity, which closes the
		/// player.
		/// </summary>
		public static void Quit() { QuitRequested = true; }
		/// <summary>
		/// Finishes at once, and every mode counts as granted; no permission prompt is shown.
		/// </summary>
		public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { return new AsyncOperation { m_IsDone = true }; }
		public static bool HasUserAuthorization(UserAuthorization mode) { return true; }
	}

	public static partial class Screen
	{
		/// <summary>
		/// Width and height are settable here, unlike Unity, where they are read-only.
		/// </summary>
		public static int width { get; set; } = 1136;
		public static int height { get; set; } = 640;
		public static float dpi { get { return 96f; } }
		public static int sleepTimeout { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool fullScreen { get; set; }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static partial class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public partial struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public partial struct LocationInfo
	{
		public float latitude { get; internal set; }
		public float longitude { get; internal set; }
		public float altitude { get; internal set; }
	}

	/// <summary>The device has no position sensor: starting the service fails.</summary>
	public partial class LocationService
	{
		public bool isEnabledByUser { get { return false; } }
		public LocationServiceStatus status { get; private set; } = LocationServiceStatus.Stopped;
		public LocationInfo lastData { get { return new LocationInfo(); } }
		public void Start() { status = LocationServiceStatus.Failed; }
		public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) { Start(); }
		public void Stop() { status = LocationServiceStatus.Stopped; }
	}

	/// <summary>Input as the host program feeds it: touches and the mouse are set from outside.</summary>
	public static partial class Input
	{
		static readonly LocationService s_Location = new LocationService();
		public static readonly List<Touch> Touches = new List<Touch>();
		public static Vector3 mousePosition { get; set; }
		public static readonly bool[] MouseButtons = new bool[3];
		static readonly bool[] s_MouseDownFrame = new bool[3];

		public static LocationService location { get { return s_Location; } }
		public static int touchCount { get { return Touches.Count; } }
		public static Touch GetTouch(int index) { return Touches[index]; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool GetMouseButton(int button) { return MouseButtons[button]; }
		public static bool GetMouseButtonDown(int button) { return s_MouseDownFrame[button]; }
		/// <summary>
		/// A button release is never reported, and keys, axes and acceleration always read as idle,
		/// whatever the host does.
		/// </summary>
		public static bool GetMouseButtonUp(int button) { return false; }
		public static bool GetKey(string name) { return false; }
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
		public static Vector3 acceleration { get { return Vector3.zero; } }
	}

	public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13 }

	public static partial class SystemInfo
	{
		/// <summary>
		/// Settable here with a fixed default, unlike Unity, where it is read-only and comes from
		/// the device.
		/// </summary>
		public static string deviceUniqueIdentifier { get; set; } = "local-device-0001";
		public static string deviceModel { get { return "Desktop"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		/// <summary>
		/// Memory sizes are fixed values, not read from the host.
		/// </summary>
		public static int systemMemorySize { get { return 4096; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }
	}

	public static partial class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static Color ambientLight { get; set; }
	}

	public static partial class LightmapSettings
	{
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
	}

	/// <summary>
	/// The Android bridge: there is no Java side here, so calls answer nothing and objects are blank, but for the
	/// device's storage folder (Environment.getExternalStorageDirectory): a file object of the folder "storage" beside the prefs file.
	/// </summary>
	public partial class AndroidJavaObject : IDisposable
	{
		string m_Path;

		public AndroidJavaObject(string className, params object[] args) { ClassName = className; }
		public string ClassName { get; private set; }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return methodName == "toString" && m_Path != null ? (T)(object)m_Path : default(T); }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (methodName != "getExternalStorageDirectory") return default(T);
			string prefsFolder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(PlayerPrefs.FilePath));
			return (T)(object)new AndroidJavaObject("java.io.File") { m_Path = System.IO.Path.Combine(prefsFolder, "storage") };
		}
		public T Get<T>(string fieldName) { return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void Dispose() { }
	}

	public partial class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public partial struct WebCamDevice
	{
		public string name { get; internal set; }
		public bool isFrontFacing { get; internal set; }
	}

	/// <summary>The device stand-in's camera: one back camera whose frames are blank.</summary>
	public partial class WebCamTexture : Texture
	{
		bool m_Playing;
		int m_PlayFrame;

		public static WebCamDevice[] devices { get { return new[] { new WebCamDevice { name = "Camera 0", isFrontFacing = false } }; } }

		public WebCamTexture() { }
		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
		{
			this.deviceName = deviceName; m_Width = requestedWidth; m_Height = requestedHeight;
		}
		public string deviceName { get; set; }
		public bool isPlaying { get { return m_Playing; } }
		/// <summary>
		/// True on every frame after the one Play was called in, as if each frame brought a new
		/// image.
		/// </summary>
		public bool didUpdateThisFrame { get { return m_Playing && Time.frameCount > m_PlayFrame; } }
		public int videoRotationAngle { get { return 0; } }
		public bool videoVerticallyMirrored { get { return false; } }
		public void Play() { m_Playing = true; m_PlayFrame = Time.frameCount; }
		public void Stop() { m_Playing = false; }
		public void Pause() { m_Playing = false; }
		/// <summary>
		/// Always blank pixels, because no image is captured.
		/// </summary>
		public Color[] GetPixels() { return new Color[m_Width * m_Height]; }
	}

	public sealed partial class AssetBundle : Object
	{
		public Object mainAsset { get { return null; } }
		/// <summary>
		/// Assets come from Resources, not from the bundle, and Unload does nothing.
		/// </summary>
		public Object LoadAsset(string name) { return Resources.Load(name); }
		public T LoadAsset<T>(string name) where T : Object { return Resources.Load<T>(name); }
		public Object Load(string name) { return Resources.Load(name); }
		public Object Load(string name, Type type) { return Resources.Load(name, type); }
		public void Unload(bool unloadAllLoadedObjects) { }
	}


	public partial class WWW
	{
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? string.Empty).Replace("%20", "+"); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? string.Empty).Replace("+", " ")); }
	}

	/// <summary>The engine's legacy networking record of one game session, as the master server lists it.</summary>
	public sealed partial class HostData
	{
		public string gameName;
		public int connectedPlayers;
		public int playerLimit;
		public string comment;
	}
}
