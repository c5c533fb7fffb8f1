using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI every screen shares, in layers above the screens: the common dialog and the in-game event
/// dialog, the co-op continue dialogs, talks, the input-blocking frontal collider, the fade texture, the
/// loading indicator, the touch effect and the web view. Dialog views are loaded the first time they are opened.
/// </summary>
public class CommonUI : MonoBehaviour
{
	/// <summary>Layers from back to front; each is a child object that views are put under.</summary>
	public enum Layer
	{
		Talk,
		Loading,
		FrontalCollider,
		Fade,
		LineDialog,
		Dialog,
		DialogEvent,
		TouchEffect,
		Notification,
		Controller,
		Max,
	}

	private const string DIALOG_PATH = "UI/Prefabs/UI_Dialog";
	private const string IMAGE_DIALOG_PATH = "UI/Prefabs/UI_ImageDialog";
	private const string TUTORIAL_PRESENT_DIALOG_PATH = "UI/Prefabs/UI_TutorialPresentDialog";
	private const string COOP_CONTINUE_DIALOG_PATH = "UI/Prefabs/UI_CoopContinueDialog";
	private const string TALK_PATH = "UI/Prefabs/UI_Talk";
	private const string NOTIFICATION_PATH = "UI/Prefabs/UI_Notification";
	private const string DEFAULT_LOADING_SPRITE = "loading";

	public GameObject[] m_ObjectLayer;

	/// <summary>Co-op line dialogs; each is set while it is open.</summary>
	public UI_CoopContinueDialog CoopContinueDialog;
	public UI_CoopContinueDialog WaitForContinueDialog;
	public UI_CoopContinueDialog CoopRetireDialog;

	private UI_Dialog m_Dialog;
	private UI_Dialog m_DialogEvent;
	private GameObject m_FrontalCollider;
	private UISprite m_FrontalColliderSprite;
	private UITexture m_FadeTexture;
	private UISprite m_LoadingSprite;
	private UILabel m_DownloadingInfo;
	private bool m_IsDownloadingInfoStop;
	private GameObject m_TouchEffect;

	void Awake()
	{
		m_ObjectLayer = new GameObject[(int)Layer.Max];
		for (int i = 0; i < m_ObjectLayer.Length; i++)
		{
			m_ObjectLayer[i] = CreateChild(((Layer)i).ToString(), transform);
		}

		// A full-screen collider that takes every touch while input is blocked; its sprite darkens
		// the screen when visible.
		m_FrontalCollider = CreateChild("FrontalCollider", m_ObjectLayer[(int)Layer.FrontalCollider].transform);
		m_FrontalCollider.AddComponent<BoxCollider>();
		m_FrontalColliderSprite = m_FrontalCollider.AddComponent<UISprite>();
		m_FrontalCollider.SetActive(false);

		var fade = CreateChild("FadeTexture", m_ObjectLayer[(int)Layer.Fade].transform);
		m_FadeTexture = fade.AddComponent<UITexture>();
		m_FadeTexture.color = new Color(0f, 0f, 0f, 0f);

		var loading = CreateChild("Loading", m_ObjectLayer[(int)Layer.Loading].transform);
		m_LoadingSprite = loading.AddComponent<UISprite>();
		m_LoadingSprite.spriteName = DEFAULT_LOADING_SPRITE;
		var info = CreateChild("DownloadingInfo", loading.transform);
		m_DownloadingInfo = info.AddComponent<UILabel>();
		loading.SetActive(false);

		m_TouchEffect = CreateChild("TouchEffect", m_ObjectLayer[(int)Layer.TouchEffect].transform);
		m_TouchEffect.SetActive(false);

		// the web view's frame and buttons (Singleton<NotificationManager> finds it here)
		CreateView<NotificationManager>(NOTIFICATION_PATH, Layer.Notification);
	}

	#region Input and fade

	/// <summary>While true, a collider over the whole screen takes every touch.</summary>
	public bool FrontalCollider
	{
		get { return m_FrontalCollider.activeSelf; }
		set { m_FrontalCollider.SetActive(value); }
	}

	public bool FrontalColliderSpriteVisible
	{
		get { return m_FrontalColliderSprite.enabled; }
		set { m_FrontalColliderSprite.enabled = value; }
	}

	public UITexture FadeTexture
	{
		get { return m_FadeTexture; }
	}

	public void OpenTouchEffect()
	{
		m_TouchEffect.SetActive(true);
	}

	public void CloseTouchEffect()
	{
		m_TouchEffect.SetActive(false);
	}

	#endregion

	#region Loading

	/// <summary>Shows the loading indicator, or hides it.</summary>
	public void SetLoading(bool isLoading)
	{
		m_LoadingSprite.gameObject.SetActive(isLoading);
		if (isLoading)
		{
			m_IsDownloadingInfoStop = false;
		}
		m_DownloadingInfo.text = string.Empty;
	}

	/// <summary>Shows how many of the files being downloaded are done, unless the info was stopped.</summary>
	public void SetDownloadingInfo(int done, int total)
	{
		m_DownloadingInfo.text = m_IsDownloadingInfoStop ? string.Empty : string.Format("{0}/{1}", done, total);
	}

	/// <summary>Stops the download info of the running download; it clears until the next loading.</summary>
	public void downloadingInfoStopFlagSetTrue()
	{
		m_IsDownloadingInfoStop = true;
		m_DownloadingInfo.text = string.Empty;
	}

	/// <summary>Puts the game's own loading animation back in place of a custom one.</summary>
	public void SetDefaultLoadingAnimation()
	{
		m_LoadingSprite.spriteName = DEFAULT_LOADING_SPRITE;
	}

	#endregion

	#region Dialog

	private UI_Dialog MainDialog
	{
		get
		{
			if (m_Dialog == null)
			{
				m_Dialog = CreateDialog(Layer.Dialog);
			}
			return m_Dialog;
		}
	}

	private UI_Dialog EventDialog
	{
		get
		{
			if (m_DialogEvent == null)
			{
				m_DialogEvent = CreateDialog(Layer.DialogEvent);
			}
			return m_DialogEvent;
		}
	}

	public void OpenDialog(Dialog.Type type, string body, Action<Dialog.Result> onComplete = null, bool isEncoding = false)
	{
		MainDialog.Open(type, body, onComplete, isEncoding);
	}

	/// <summary>A dialog for a server error, with the error's text from the message table.</summary>
	public void OpenDialog(Dialog.Type type, App.Network.Error error, Action<Dialog.Result> onComplete = null)
	{
		MainDialog.Open(type, Singleton<MessageManager>.I.GetErrorMessage(error), onComplete, false);
	}

	/// <summary>A request behind the frontal collider: an error shows in a dialog, a success goes to onSuccess.</summary>
	public void Request<TSend, TModel>(string url, TSend param, Action<TModel> onSuccess) where TModel : BaseModel
	{
		FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<TSend, TModel>(url, param, (TModel ret) =>
		{
			FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				OpenDialog(Dialog.Type.OK, ret.Error, null);
				return;
			}
			onSuccess(ret);
		});
	}

	public void OpenDialogWithTitle(Dialog.Type type, string body, string title, Action<Dialog.Result> onComplete = null, bool isEncoding = false)
	{
		MainDialog.Open(type, body, title, onComplete, isEncoding);
	}

	public void OpenDialogWithHelp(Dialog.Type type, string body, string helpLabel, string helpUrl, Action<Dialog.Result> onComplete = null, bool isEncoding = false)
	{
		MainDialog.OpenWithHelp(type, body, helpLabel, helpUrl, onComplete, isEncoding);
	}

	public bool IsOpenDialog()
	{
		return m_Dialog != null && m_Dialog.IsEnable();
	}

	public void CloseDialog(Dialog.Result result)
	{
		if (IsOpenDialog())
		{
			m_Dialog.Close(result);
		}
	}

	/// <summary>The in-game event dialog: a second dialog that can be up together with the common one.</summary>
	public void OpenDialogEvent(Dialog.Type type, string body, Action<Dialog.Result> onComplete = null)
	{
		EventDialog.Open(type, body, onComplete, false);
	}

	public bool IsOpenDialogEvent()
	{
		return m_DialogEvent != null && m_DialogEvent.IsEnable();
	}

	public void CloseDialogEvent(Dialog.Result result)
	{
		if (IsOpenDialogEvent())
		{
			m_DialogEvent.Close(result);
		}
	}

	/// <summary>Asks whether to continue the quest: Yes continues, No gives up.</summary>
	public void OpenContinueDialog(string message, Action<Dialog.Result> onComplete)
	{
		MainDialog.Open(Dialog.Type.YesNo, message, onComplete, false);
	}

	public UI_ImageDialog CreateImageDialog(Texture2D texture)
	{
		var dialog = CreateView<UI_ImageDialog>(IMAGE_DIALOG_PATH, Layer.Dialog);
		dialog.Init(texture);
		return dialog;
	}

	public UI_TutorialPresentDialog CreateTutorialPresentDialog(Texture2D mainTexture, List<Texture2D> subTextures)
	{
		var dialog = CreateView<UI_TutorialPresentDialog>(TUTORIAL_PRESENT_DIALOG_PATH, Layer.Dialog);
		dialog.Init(mainTexture, subTextures);
		return dialog;
	}

	private UI_Dialog CreateDialog(Layer layer)
	{
		var dialog = CreateView<UI_Dialog>(DIALOG_PATH, layer);
		dialog.Init();
		return dialog;
	}

	#endregion

	#region Co-op line dialogs

	/// <summary>
	/// The dialog that asks the player whose character fell whether to continue; the choice goes to
	/// onButtonSelect, and onClose runs when it has closed.
	/// </summary>
	public void OpenCoopContinueDialog(string targetName, int continueJewelNum, int maxContinueNum, Action<UI_CoopContinueDialog.ButtonType> onButtonSelect, Action onClose)
	{
		if (CoopContinueDialog == null)
		{
			CoopContinueDialog = CreateView<UI_CoopContinueDialog>(COOP_CONTINUE_DIALOG_PATH, Layer.LineDialog);
		}
		CoopContinueDialog.Open(targetName, continueJewelNum, maxContinueNum, onButtonSelect, () =>
		{
			CoopContinueDialog = null;
			if (onClose != null)
			{
				onClose();
			}
		});
	}

	/// <summary>Shows or hides the co-op line dialogs (hidden while the pause menu is up).</summary>
	public void SetActiveLineDialog(bool isActive)
	{
		m_ObjectLayer[(int)Layer.LineDialog].SetActive(isActive);
	}

	#endregion

	#region Talk

	/// <summary>
	/// Plays the talk event of that name over the screen; the talk sends its cut-scene and reward requests
	/// to receiver when there is one. onComplete gets whether the player skipped it.
	/// </summary>
	public void OpenTalk(string talkName, GameObject receiver, Action<bool> onComplete)
	{
		var talk = CreateView<UI_Talk>(TALK_PATH, Layer.Talk);
		talk.Open(talkName, receiver, (bool hasSkiped) =>
		{
			Destroy(talk.gameObject);
			if (onComplete != null)
			{
				onComplete(hasSkiped);
			}
		});
	}

	#endregion

	private T CreateView<T>(string path, Layer layer) where T : Component
	{
		var go = Instantiate(Resources.Load(path)) as GameObject;
		go.transform.parent = m_ObjectLayer[(int)layer].transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go.GetComponent<T>();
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
