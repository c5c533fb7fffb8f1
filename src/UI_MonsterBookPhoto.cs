/*
 * Shows the device camera feed behind the monster book view, takes a screenshot, asks whether to
 * keep it and saves it to the device. Setup and the return button both go through
 * ChangeActiveWebCam, which starts either ActiveWebCam or DeactiveWebCam. Each of those runs under
 * a fade, swaps the menus and BGM, and clears m_IsWebCamChanging when it ends. The shutter runs
 * _TakeCapture, which hides the controls, captures, flashes, and then polls the answer flags that
 * the OK and Cancel buttons set. m_IsWebCamChanging and m_IsTakePicture stop a capture from
 * overlapping a camera start or a camera switch, and the owner is told of opening and closing
 * through the handlers it sets.
 */
using UnityEngine;
using System.Collections;

public class UI_MonsterBookPhoto : MonoBehaviour {
	[SerializeField] private UIWidget m_Collider = null;
	[SerializeField] private GameObject m_ConfirmDialog = null;
	[SerializeField] private UITexture m_ConfirmTexture = null;
	[SerializeField] private UI_ChangeCostumeSliderMenu m_SliderMenu = null;
	[SerializeField] private Transform m_SliderMenuRoot = null;

	[SerializeField] private Transform m_TopLeftRoot = null;

	[SerializeField] private UIButton m_BtnChangeCamera = null;
	[SerializeField] private UIButton m_BtnCharaRotation = null;
	[SerializeField] private UIButton m_BtnReturn = null;
	[SerializeField] private UIButton m_BtnShutter = null;
	[SerializeField] private UIButton m_BtnChangeModel = null;

	[SerializeField] private GameObject m_BottomObj = null;

	[SerializeField] private Transform m_PortraitSliderMenuRoot = null;
	[SerializeField] private Transform m_PortraitCameraChangeBtnRoot = null;
	[SerializeField] private Transform m_PortraitRotateUIBtnRoot = null;
	[SerializeField] private Transform m_PortraitReturnBtnRoot = null;
	[SerializeField] private Transform m_PortraitChangeBtnRoot = null;
	[SerializeField] private Transform m_PortraitConfirmDialogRoot = null;

	[SerializeField] private Transform m_LandscapeSliderMenuRoot = null;
	[SerializeField] private Transform m_LandscapeCameraChangeBtnRoot = null;
	[SerializeField] private Transform m_LandscapeRotateUIBtnRoot = null;
	[SerializeField] private Transform m_LandscapeReturnBtnRoot = null;
	[SerializeField] private Transform m_LandscapeChangeBtnRoot = null;
	[SerializeField] private Transform m_LandscapeConfirmDialogRoot = null;
	[SerializeField] private Transform m_LandscapeSaveCompleteDialogRoot = null;

	/// <summary>
	/// The landscape copy of the OK dialog, created in Awake under the landscape anchor and used in
	/// place of the common dialog while m_Landscape is true.
	/// </summary>
	private UI_Dialog m_LandscapeSaveCompleteDialog = null;

	/// <summary>
	/// Answer flags that _SaveConfirm polls. OnClickShutter clears both before each capture; if it
	/// did not, a second capture would get the previous answer at once.
	/// </summary>
	private bool m_IsConfirmOK = false;
	private bool m_IsConfirmCancel = false;

	private bool m_Landscape = false;

	/// <summary>
	/// The BGM that was playing before photo mode, where empty means none is stored. ActiveWebCam
	/// stores it only while this is empty, so switching cameras does not overwrite it with the
	/// photo BGM. DeactiveWebCam plays it and then clears it.
	/// </summary>
	private string m_LastBGM = string.Empty;
	private static string PhotoBGMName = "Music179";

	/// <summary>
	/// Moves the movable buttons and the confirm dialog under the portrait anchors. Passing false
	/// to SetParent keeps their local offsets relative to each new parent.
	/// </summary>
	public void SetPortrait() {
		m_BtnChangeCamera.transform.SetParent(m_PortraitCameraChangeBtnRoot, false);
		m_BtnCharaRotation.transform.SetParent(m_PortraitRotateUIBtnRoot, false);
		m_BtnReturn.transform.SetParent(m_PortraitReturnBtnRoot, false);
		m_ConfirmDialog.transform.SetParent(m_PortraitConfirmDialogRoot, false);

		// シャッターボタンの回転を戻す
		m_BtnShutter.transform.localRotation = Quaternion.identity;

		m_Landscape = false;
	}

	/// <summary>
	/// Does the same reparenting onto the landscape anchors and turns the shutter -90 degrees about
	/// Z to fit the sideways layout.
	/// </summary>
	public void SetLandscape() {
		m_BtnChangeCamera.transform.SetParent(m_LandscapeCameraChangeBtnRoot, false);
		m_BtnCharaRotation.transform.SetParent(m_LandscapeRotateUIBtnRoot, false);
		m_BtnReturn.transform.SetParent(m_LandscapeReturnBtnRoot, false);
		m_ConfirmDialog.transform.SetParent(m_LandscapeConfirmDialogRoot, false);

		// シャッターボタンを回転させる
		m_BtnShutter.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, -90.0f);

		m_Landscape = true;
	}

	/// <summary>
	/// Portrait uses the shared common dialog, while landscape uses the dialog built in Awake, so
	/// Awake must have run before this is called in landscape.
	/// </summary>
	public void OpenSaveCompleteDialog(string msg,System.Action<Dialog.Result> onComplete) {
		if (m_Landscape == false) {
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, msg, onComplete);
		} else {
			m_LandscapeSaveCompleteDialog.Open(Dialog.Type.OK, msg, (Dialog.Result ret)=>{
				Util.SafeInvoke(onComplete,ret);	
			});	
		}
	}

	void Awake() {
		// Overwrites the confirm dialog's text, but only when it has a child named Label.
		Transform label = m_ConfirmDialog.transform.FindChild("Label");
		if(label != null) {
			label.GetComponent<UILabel>().text = "저장하시겠습니까?";
		}

		// All photo controls start hidden; SetActivePhotoUI shows them once the camera is running.
		m_BottomObj.SetActive(false);
		m_ConfirmDialog.SetActive(false);
		m_ConfirmTexture.gameObject.SetActive(false);
		m_Collider.gameObject.SetActive(false);

		m_BtnChangeCamera.gameObject.SetActive(false);
		m_BtnCharaRotation.gameObject.SetActive(false);

		// Instantiates the landscape save dialog from Resources, resets it to unit scale and zero
		// local position under its anchor, and initialises it before any Open call.
		GameObject dialog = GameObject.Instantiate(Resources.Load("UI/Prefabs/BuiltIn/UI_Dialog")) as GameObject;
		dialog.transform.SetParent(m_LandscapeSaveCompleteDialogRoot,false);
		dialog.transform.localScale = Vector3.one;
		dialog.transform.localPosition = Vector3.zero;
		m_LandscapeSaveCompleteDialog = dialog.GetComponent<UI_Dialog>();
		m_LandscapeSaveCompleteDialog.Init();
	}

	/// <summary>
	/// Stops and destroys any camera texture when this object is destroyed.
	/// </summary>
	void OnDestroy() {
		DestroyWebCamTexture();
	}

	/// <summary>
	/// Entry point that starts the camera feed; if the device cannot use the camera, it calls the
	/// close handler instead.
	/// </summary>
	public void Setup(){
		ChangeActiveWebCam(true);
	}

	public void SetActivePhotoUI(bool isActive) {
		// The camera switch button appears only when more than one camera exists, for example a
		// front and a back camera.
		m_BtnChangeCamera.gameObject.SetActive(isActive && (WebCamTexture.devices.Length > 1));
		m_BottomObj.SetActive(isActive);
		m_BtnCharaRotation.gameObject.SetActive(isActive);
	}

	public void ResetSliderMenu() {
		m_SliderMenu.Reset();
	}

	public bool IsSliderMenuOpen() {
		return m_SliderMenu.IsOpen;
	}

	/// <summary>
	/// For the length of a capture, hides the camera switch, bottom bar, rotation and return
	/// buttons and shows m_Collider. PostTakeCapture reverses each of these steps.
	/// </summary>
	public void PreTakeCapture() {
		m_Collider.gameObject.SetActive(true);
		m_BtnChangeCamera.gameObject.SetActive(false);
		m_BottomObj.gameObject.SetActive(false);
		m_BtnCharaRotation.gameObject.SetActive(false);
		m_BtnReturn.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the captured image with the confirm dialog, then reports true for OK or false for
	/// Cancel through onComplete once either button is pressed.
	/// </summary>
	public void SaveConfirm(Texture texture, System.Action<bool> onComplete) {
		m_ConfirmTexture.mainTexture = texture;
		m_ConfirmTexture.gameObject.SetActive(true);
		m_ConfirmDialog.SetActive(true);
		StartCoroutine(_SaveConfirm(onComplete));
	}

	private IEnumerator _SaveConfirm(System.Action<bool> onComplete) {
		// Checks once per frame; the loop ends only after OnClickConfirmOK or OnClickConfirmCancel
		// sets its flag.
		while (m_IsConfirmOK == false && m_IsConfirmCancel == false) {
			yield return null;
		}

		Util.SafeInvoke(onComplete, m_IsConfirmOK);
	}

	/// <summary>
	/// Drops the UI reference to the capture before _TakeCapture destroys it, and hides the dialog.
	/// </summary>
	public void ResetSaveConfirm() {
		m_ConfirmTexture.mainTexture = null;
		m_ConfirmTexture.gameObject.SetActive(false);
		m_ConfirmDialog.SetActive(false);
	}

	public void PostTakeCapture() {
		m_Collider.gameObject.SetActive(false);
		// Follows the same rule as SetActivePhotoUI: the switch button shows only with two or more
		// cameras.
		m_BtnChangeCamera.gameObject.SetActive(WebCamTexture.devices.Length > 1);
		m_BottomObj.gameObject.SetActive(true);
		m_BtnCharaRotation.gameObject.SetActive(true);
		m_BtnReturn.gameObject.SetActive(true);
	}

	/// <summary>
	/// Removes any running iTween on the root first, so a new move does not compete with an
	/// unfinished one. x is a local position, reached in time seconds (0.5 by default).
	/// </summary>
	public void MoveSliderMenu(float x, float time=0.5f) {
		Util.RemoveiTween(m_SliderMenuRoot.gameObject);
		iTween.MoveTo(m_SliderMenuRoot.gameObject, iTween.Hash("x", x, "islocal", true, "time", time));
	}

	public void SuppressIdleChange(bool isSuppress) {
		m_SliderMenu.SuppressIdleChange(isSuppress);
	}

	public void CloseSliderMenu() {
		m_SliderMenu.Close();
	}

	/*****************************************************/
	// ボタンの処理
	private void OnClickReturn(GameObject button) {
		// Return leaves photo mode; DeactiveWebCam then restores the menus, portrait layout and
		// BGM.
		ChangeActiveWebCam(false);
	}
	private void OnClickChange(GameObject button) {
	}
	private void OnClickCameraChange(GameObject button) {
		ChangeCamera();
	}
	/// <summary>
	/// Toggles the orientation, then calls the open handler again with this instance so the owner
	/// can react to the new layout.
	/// </summary>
	private void OnChangeRotation(GameObject button) {
		if (m_Landscape == true) {
			SetPortrait();
		} else {
			SetLandscape();
		}
		Util.SafeInvoke(m_OpenHandler, this);
	}
	/// <summary>
	/// Clears both answers before the capture. TakeCapture itself returns without capturing while
	/// the camera is starting or switching.
	/// </summary>
	private void OnClickShutter(GameObject button) {
		m_IsConfirmOK = false;
		m_IsConfirmCancel = false;

		TakeCapture();
	}
	private void OnClickConfirmOK(GameObject button) {
		m_IsConfirmOK = true;
	}
	private void OnClickConfirmCancel(GameObject button) {
		m_IsConfirmCancel = true;
	}
	private void OnClickMotion(GameObject button) {
	}

	/*****************************************************/
	[SerializeField] private UITexture m_CameraTexture = null;
	[SerializeField] private NativeImageSaveObject m_SaveObj = null;

	/// <summary>
	/// Created in ActiveWebCam and destroyed in DestroyWebCamTexture; it is null while no feed is
	/// running.
	/// </summary>
	private WebCamTexture m_WebCamTexture = null;

	/* UI.Updateのカメラ前後のカメラ画像撮影のためのインデックス */
	private int m_CurrentCameraIndex = 0;

	/// <summary>
	/// Set in ChangeActiveWebCam and cleared when the start or stop coroutine ends, including the
	/// permission-denied exit. TakeCapture ignores the shutter while it is set.
	/// </summary>
	private bool m_IsWebCamChanging = false;
	/// <summary>
	/// Set for the whole of _TakeCapture. ChangeActiveWebCam and ChangeCamera do nothing while it
	/// is set.
	/// </summary>
	private bool m_IsTakePicture = false; // [#39616] ユーザーからの写真撮影要望に対応

	/// <summary>
	/// Asks for camera access, checks the permission, fades to black, and switches to the camera
	/// UI. It then replaces any earlier feed with one for m_CurrentCameraIndex and fades back in.
	/// The same path serves for switching cameras.
	/// </summary>
	private IEnumerator ActiveWebCam() {
		// iOSがカメラのアクセス許可を出さないと機能しない
		yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);

		// カメラの使用の許可の有無
		{
			bool isFinished = false;
			bool isSuccess = false;

			// HasPermission answers through a callback, so the coroutine waits on these local
			// flags.
			m_SaveObj.HasPermission((bool b) => {
				isFinished = true;
				isSuccess = b;
			});
			while (isFinished == false) {
				yield return null;
			}

			// Without permission, shows a message, clears the changing flag and calls the close
			// handler; the UI and camera are left untouched.
			if (isSuccess == false) {
				// エラーメッセージを表示するよ

				string msg = string.Empty;
				msg = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.PHOTOSTUDIO_PERMISSION_ANDROID);
				isFinished = false;
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, msg, (Dialog.Result ret) => {
					isFinished = true;
				});
				while (isFinished == false) {
					yield return null;
				}

				m_IsWebCamChanging = false;
				Util.SafeInvoke(m_CloseHandler);

				yield break;
			}
		}

		// フェードアウト
		{
			bool isFinished = false;
			Singleton<TransitionManager>.I.ColorOut(Color.black, 0.0f, 0.3f, null, () => {
				isFinished = true;
			});
			while (isFinished == false) {
				yield return null;
			}
		}


		// Changes the UI only while the screen is fully black, between the fade out and the fade
		// in.
		SetupUICamMode(true);

		// Destroys the old feed first, so a camera switch never leaves two textures running.
		DestroyWebCamTexture();

		if (string.IsNullOrEmpty(m_LastBGM)) {
			m_LastBGM = Singleton<SoundManager>.I.m_LastBgm;
			Singleton<SoundManager>.I.Play(PhotoBGMName);
		}

		Vector2 size = UI_Util.GetScreenSize();
		// device is not null here, because ChangeActiveWebCam checked HasWebCam before starting
		// this coroutine.
		var device = GetCameraDevice(m_CurrentCameraIndex);
		// Requests the feed at 24 fps with width and height swapped against the screen size. For a
		// screen size of 1080 by 1920, it asks for 1920 wide by 1080 high.
		m_WebCamTexture = new WebCamTexture(device.Value.name, (int)size.y, (int)size.x, 24);
		m_WebCamTexture.Play();

		// videoRotationAngle and the real size are only dependable after the first frame, so the
		// rotation is set and the texture shown only after that.
		while (m_WebCamTexture.didUpdateThisFrame == false) {
			yield return null;
		}
		// 回転が適用されたのを判定する
		m_CameraTexture.transform.rotation = GetCameraTexRotation(device.Value);
		// Sizes the widget with the same swapped values as the request, and turns it by the
		// rotation set just above.
		m_CameraTexture.width = Mathf.RoundToInt(size.y);
		m_CameraTexture.height = Mathf.RoundToInt(size.x);
		m_CameraTexture.gameObject.SetActive(true);
		m_CameraTexture.mainTexture = m_WebCamTexture;

		// フェードイン
		{
			bool isFinished = false;
			Singleton<TransitionManager>.I.ColorIn(Color.black, 0.0f, 0.3f, null, () => {
				isFinished = true;
			});
			while (isFinished == false) {
				yield return null;
			}
		}

		m_IsWebCamChanging = false;
	}

	/// <summary>
	/// Reverses ActiveWebCam under a fade. It hides and destroys the feed, restores the menus
	/// (which calls the close handler), returns to portrait and to the stored BGM, waits half a
	/// second, and then fades in.
	/// </summary>
	private IEnumerator DeactiveWebCam() {
		// フェードアウト
		{
			bool isFinished = false;
			Singleton<TransitionManager>.I.ColorOut(Color.black, 0.0f, 0.3f, null, () => {
				isFinished = true;
			});
			while (isFinished == false) {
				yield return null;
			}
		}

		m_CameraTexture.gameObject.SetActive(false);

		DestroyWebCamTexture();

		SetupUICamMode(false);

		SetPortrait();

		Singleton<SoundManager>.I.Play(m_LastBGM);
		m_LastBGM = string.Empty;

		yield return new WaitForSeconds(0.5f);

		// フェードイン
		{
			bool isFinished = false;
			Singleton<TransitionManager>.I.ColorIn(Color.black, 0.0f, 0.3f, null, () => {
				isFinished = true;
			});
			while (isFinished == false) {
				yield return null;
			}
		}

		m_IsWebCamChanging = false;
	}

	/// <summary>
	/// Hides or shows the outer top and bottom menus and the touch effect instantly (0 seconds). It
	/// then calls the open handler in camera mode, or the close handler otherwise.
	/// </summary>
	private void SetupUICamMode(bool isCamMode) {
		SetActivePhotoUI(isCamMode);

		if (isCamMode) {
			Singleton<UIManager>.I.CommonUI.CloseTouchEffect();
			Singleton<OutGameManager>.I.Menu.ScreenOutTopMenu(0.0f);
			Singleton<OutGameManager>.I.Menu.ScreenOutBottomMenu(0.0f);
		} else {
			Singleton<OutGameManager>.I.Menu.ScreenInTopMenu(0.0f);
			Singleton<OutGameManager>.I.Menu.ScreenInBottomMenu(0.0f);
			Singleton<UIManager>.I.CommonUI.OpenTouchEffect();
		}

		if (isCamMode) {
			Util.SafeInvoke(m_OpenHandler, this);
		} else {
			Util.SafeInvoke(m_CloseHandler);
		}
	}

	/// <summary>
	/// Clears the UI texture before destroying, so the UITexture is never left pointing at a
	/// destroyed texture. With no feed running, it only clears the UI texture.
	/// </summary>
	private void DestroyWebCamTexture() {
		m_CameraTexture.mainTexture = null;
		if (m_WebCamTexture != null) {
			m_WebCamTexture.Stop();
			Object.Destroy(m_WebCamTexture);
			m_WebCamTexture = null;
		}
	}

	/// <summary>
	/// Returns null when there is no camera. Otherwise the index wraps, so with two devices an
	/// index of 3 gives device 1.
	/// </summary>
	private WebCamDevice? GetCameraDevice(int index) {
		if (WebCamTexture.devices.Length <= 0) {
			return null;
		}
		index %= WebCamTexture.devices.Length;
		return WebCamTexture.devices[index];
	}

	/// <summary>
	/// Mirrors front cameras with a 180 degree turn about Y, then turns the texture by
	/// videoRotationAngle about the negative Z axis. It reads m_WebCamTexture, so it needs a feed
	/// that has already delivered a frame.
	/// </summary>
	private Quaternion GetCameraTexRotation(WebCamDevice device) {
		var rot = Quaternion.identity;
		if (device.isFrontFacing) {
			// フロントカメラの時左右反転
			rot = Quaternion.Euler(0, 180, 0);
		}
		return rot * Quaternion.AngleAxis(m_WebCamTexture.videoRotationAngle, Vector3.back);
	}

	/// <summary>
	/// Checks run in this order: an iOS version below 7 shows a message and closes; no camera
	/// closes without a message; a capture in progress ignores the call. Only after all three is
	/// m_IsWebCamChanging set and a coroutine started.
	/// </summary>
	public void ChangeActiveWebCam(bool isActive) {
		if (CanActiveWebCamByiOSVersion() == false) {
			// 撮影できない端末の場合はメッセージを表示してモニャ図鑑に戻る
			string msg = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.PHOTOSTUDIO_LOW_OS_VERSION);
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, msg);
			Util.SafeInvoke(m_CloseHandler);
			return;
		}

		if (HasWebCam() == false) {
			Util.SafeInvoke(m_CloseHandler);
			return;
		}
		if (m_IsTakePicture) {
			return;
		}

		m_IsWebCamChanging = true;
		if (isActive) {
			StartCoroutine(ActiveWebCam());
		} else {
			StartCoroutine(DeactiveWebCam());
		}
	}

	private bool CanActiveWebCamByiOSVersion() {
		float iOSVersion = Util.GetiOSVersion();
		// A negative version is treated as allowed.
		if(iOSVersion < 0f) {
			return true;
		}else if(iOSVersion < 7f) {
			// iOS 7.0 未満の場合はシェーダが動作しないので起動しない
			return false;
		}
		return true;
	}

	private bool HasWebCam() {
		return (GetCameraDevice(m_CurrentCameraIndex) != null);
	}

	private void TakeCapture() {
		if (m_IsWebCamChanging) {
			return;
		}

		StartCoroutine(_TakeCapture());
	}

	/// <summary>
	/// Runs one capture from start to end with m_IsTakePicture set. It hides the controls, captures
	/// after rendering, flashes white and pauses the monster book camera during confirmation. It
	/// saves and reports only if the user confirms, then undoes each step in reverse.
	/// </summary>
	private IEnumerator _TakeCapture() {
		m_IsTakePicture = true; // [#39616] ユーザーからの写真撮影要望に対応

		PreTakeCapture();

		// Resumes after the frame is rendered, so the hidden controls have taken effect before the
		// screenshot.
		yield return new WaitForEndOfFrame();

		// キャプチャ
		Texture2D capture = null;
		{
			bool isFinished = false;
			m_SaveObj.CaptureScreenShot((Texture2D tex) => {
				capture = tex;
				isFinished = true;
			});
			while (isFinished == false) {
				yield return null;
			}
		}

		// フラッシュ
		{
			bool isFinished = false;
			// An instant white-out followed by a 0.3 second fade-in gives the flash.
			Singleton<TransitionManager>.I.ColorOut(Color.white, 0.0f, 0.0f, null, () => {
				isFinished = true;
			});
			while (isFinished == false) {
				yield return null;
			}

			isFinished = false;
			Singleton<TransitionManager>.I.ColorIn(Color.white, 0.0f, 0.3f, null, () => {
				isFinished = true;
			});
			while (isFinished == false) {
				yield return null;
			}
		}

		// カメラを止める
		if (m_MonsterBookCamera) {
			m_MonsterBookCamera.camera.enabled = false;
		}

		// 保存確認
		bool isSave = false;
		{
			bool isFinished = false;
			SaveConfirm(capture, (bool save) => {
				isFinished = true;
				isSave = save;
			});
			while (isFinished == false) {
				yield return null;
			}
		}

		// 保存
		if (isSave) {
			bool isFinished = false;
			bool isSuccess = false;

			m_SaveObj.SaveTextureToNative(capture, (bool success) => {
				isFinished = true;
				isSuccess = success;
			});
			while (isFinished == false) {
				yield return null;
			}

			// Either message, success or failure, is shown in the dialog that fits the
			// orientation, and the loop below waits until that dialog is closed.
			if (isSuccess) {
				isFinished = false;
				string msg = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.PHOTOSTUDIO_SAVE_OK);
				OpenSaveCompleteDialog(msg, (Dialog.Result ret) => {
					isFinished = true;
				});
			} else {
				isFinished = false;
				string msg = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.PHOTOSTUDIO_SAVE_FAIL);
				OpenSaveCompleteDialog(msg, (Dialog.Result ret) => {
					isFinished = true;
				});
			}
			while (isFinished == false) {
				yield return null;
			}
		}

		// Resets the confirm view before the capture is destroyed, so the UITexture no longer
		// refers to it.
		ResetSaveConfirm();

		// キャプチャ破棄
		Destroy(capture);
		capture = null;

		// カメラを戻す
		if (m_MonsterBookCamera) {
			m_MonsterBookCamera.camera.enabled = true;
		}

		PostTakeCapture();

		m_IsTakePicture = false; // [#39616] ユーザーからの写真撮影要望に対応
	}

	/// <summary>
	/// Cycles to the next device and restarts the feed; with two devices the index goes 0, 1, 0. It
	/// does nothing during a capture or when there are fewer than two cameras.
	/// </summary>
	private void ChangeCamera() {
		if (m_IsTakePicture) {
			return;
		}
		
		if (WebCamTexture.devices.Length <= 1) {
			return;
		}

		m_CurrentCameraIndex = (m_CurrentCameraIndex + 1) % WebCamTexture.devices.Length;
		ChangeActiveWebCam(true);
	}

	/*****************************************************/
	private System.Action<UI_MonsterBookPhoto>	m_OpenHandler = null;
	public void SetOpenHandler(System.Action<UI_MonsterBookPhoto> openHandler) {
		m_OpenHandler = openHandler;
	}

	private System.Action	m_CloseHandler = null;
	public void SetCloseHandler(System.Action closeHandler) {
		m_CloseHandler = closeHandler;
	}
	/*****************************************************/
	private MonsterBookCamera m_MonsterBookCamera = null;
	/// <summary>
	/// Optional; while this is null, a capture leaves the camera alone.
	/// </summary>
	public void SetMonsterBookCamera(MonsterBookCamera monsterBookCamera) {
		m_MonsterBookCamera = monsterBookCamera;
	}

	public bool GetLandscape() {
		return m_Landscape;
	}
}
