/*
 * Captures the screen into a texture and saves textures as PNG files to external storage on
 * Android. CaptureScreenShot plays a shutter sound, then waits for the frame to finish rendering
 * before reading the screen and passing the texture to its callback. SaveTextureToNative writes a
 * texture to a new timestamped file and asks the Android media scanner to index it. HasPermission
 * reports through its callback whether the permission checker allows access.
 */
using System.Collections;
using UnityEngine;
using System;
using System.IO;

public class NativeImageSaveObject : MonoBehaviour {
	/// <summary>
	/// Shared by all instances and created on the first PlaySE call, then reused.
	/// </summary>
	private static AndroidJavaObject m_MediaSE;
	
	private void PlaySE() {
		if (m_MediaSE == null) {
			m_MediaSE = new AndroidJavaObject ("android.media.MediaActionSound");
		}
		int shutterClick = m_MediaSE.GetStatic<int>("SHUTTER_CLICK");
		m_MediaSE.Call("play", shutterClick);
	}

	public void HasPermission(Action<bool> onComplete) {
		if(!Singleton<AndroidPermissionChecker>.I.GetPermission()) { //パーミッションが有効になってなかった
			Singleton<AndroidPermissionChecker>.I.RequestPermission(); //パーミッション付与のダイアログを出す
			if (!Singleton<AndroidPermissionChecker>.I.IsPermissionAllow) {
				onComplete(false);
			} else {
				onComplete(true);
			}
		} else {
			onComplete(true);
		}
	}
	
	public void CaptureScreenShot(Action<Texture2D> onComplete) {
		PlaySE(); //シャッター音を鳴らす
		StartCoroutine(_CaptureScreenShot(onComplete));
	}
	
	private IEnumerator _CaptureScreenShot(Action<Texture2D> onComplete) {
		// ReadPixels must run after the frame has finished rendering, or it may read an incomplete
		// frame.
		yield return new WaitForEndOfFrame();

		int width = Screen.width;
		int height = Screen.height;
		// The texture matches the current screen size, for example 1080x1920, with no alpha
		// channel and no mipmaps.
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		// Apply is needed so the read pixels are uploaded and usable on the GPU.
		tex.Apply();
		
		if(onComplete != null) {
			onComplete(tex);
		}
	}
	
	public void SaveTextureToNative(Texture2D texture, Action<bool> onComplete) {
		string savePath = GetSavePath();
		using (var fileStream = new FileStream(savePath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
		using (var bw = new System.IO.BinaryWriter (fileStream)) {
			bw.Write(texture.EncodeToPNG ());
		}

		// The scan runs after the using blocks close, so the file is fully written first.
		ScanMedia(savePath);
		
		if(onComplete != null) {
			onComplete(true);
		}	
	}

	//sdcardにcnameフォルダを作ってそこにtextureを保存しておく
	private string GetSavePath() {
		string path = string.Empty;

		using (var environment = new AndroidJavaClass("android.os.Environment")) {
			using (var dir = environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory")) {
				path = dir.Call<string>("toString") + "/jp.co.cname.app/";
			}
		}
		
		if(!Directory.Exists(path)) {
			Directory.CreateDirectory(path);
		}
		
		// Tick count of the current time makes each saved file name distinct from earlier saves.
		path = path + System.DateTime.Now.Ticks.ToString() + ".png";
		return path;
	}
	
	//保存を端末に知らせる		
	private void ScanMedia(string fileName) {
		// The scanner classes exist only on Android, so other platforms skip the scan.
		if(Application.platform != RuntimePlatform.Android) {
			return;
		}
		using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (var activity = player.GetStatic<AndroidJavaObject>("currentActivity")) {
				using (var context = activity.Call<AndroidJavaObject>("getApplicationContext")) {
					using (var scanner = new AndroidJavaClass("android.media.MediaScannerConnection")) {
						scanner.CallStatic("scanFile", context, new string[] {fileName}, new string[] {"image/png"}, null);
					}
				}
			}
		}
	}
}
