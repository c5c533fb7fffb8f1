/*
 * Acquires the device's position once through Unity's location service and exposes latitude,
 * longitude and a status that moves from NONE to ACQUIRING and then to TIME_OUT, FAILED or
 * COMPLETE. GetLocation starts the coroutine; callers can pass a callback, which runs once the
 * attempt ends, or yield on IsCompleted. GenerateLocationOption combines the stored coordinates
 * with an MD5 hex digest of them.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Security.Cryptography;

using System.Collections.Generic;

using App;


public class LocationManager : Singleton<LocationManager>
{
	public enum STATUS
	{
		NONE = -1,
		ACQUIRING,
		TIME_OUT,
		FAILED,
		COMPLETE,
	};

	[SerializeField]
	private float m_Latitude = 0f;  //緯度
	[SerializeField]
	private float m_Longitude = 0f; //経度
	[SerializeField]
	private STATUS m_CurrentStatus = STATUS.NONE;

	public LocationManager()
	{
	}

	// 位置情報取得
	public void GetLocation(Action onComplete = null)
	{
		StartCoroutine(StartAcquiringLocation(onComplete));
	}

	// 位置情報を取得開始
	private IEnumerator StartAcquiringLocation(Action onComplete)
	{
		// Coordinates are reset to 0 first, so a failed or timed-out attempt leaves 0,0 rather
		// than earlier values.
		Latitude = 0f;
		Longitude = 0f;
		CurrentStatus = STATUS.ACQUIRING;
		
		Input.location.Start();

		// Start()からInput.location.status=Initializing中は値を取得できない
		int	maxWait = 10;
		// Polls once a second for at most ten checks, so initialization gets about ten seconds.
		while( Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
		{
			yield return new WaitForSeconds(1);
			maxWait--;
		}
		
		// タイムアウト
		if( maxWait < 1)
		{
			CurrentStatus = STATUS.TIME_OUT;
			if (onComplete != null){
				onComplete();
			}
			yield break;
		}

		// 失敗
		if( Input.location.status == LocationServiceStatus.Failed)
		{
			CurrentStatus = STATUS.FAILED;
			if (onComplete != null){
				onComplete();
			}			
			yield break;
		}
		
		Latitude = Input.location.lastData.latitude;
		Longitude = Input.location.lastData.longitude;

		// The service is stopped only after the last reading has been copied.
		Input.location.Stop();
		CurrentStatus = STATUS.COMPLETE;
		if (onComplete != null){
			onComplete();
		}
	}

	// 通知を受け取りたい時にこれを使う
	public YieldInstruction IsCompleted()
	{
		// Returns the coroutine so callers can yield on it; while the status is still NONE because
		// GetLocation was not called, it keeps waiting.
		return StartCoroutine( WaitCompleteAcquringLocation() );
	}

	private IEnumerator WaitCompleteAcquringLocation()
	{
		// Waits while the status is NONE or ACQUIRING, so this finishes only once
		// the acquisition has ended.
		while (CurrentStatus == STATUS.NONE || CurrentStatus == STATUS.ACQUIRING)
		{
			yield return new WaitForSeconds(1);
		}
	}
	
	// 位置情報取得の状態
	public STATUS CurrentStatus
	{
		get{ return this.m_CurrentStatus; }
		private set{ this.m_CurrentStatus = value; }
	}

	// 緯度
	public float Latitude
	{
		get{ return this.m_Latitude; }
		private set{ this.m_Latitude = value; }
	}

	public float Longitude
	{
		get{ return this.m_Longitude; }
		private set{ this.m_Longitude = value; }
	}

	// 位置情報からハッシュを生成する
	public string GenerateLocationDataHash()
	{
		// 位置情報
		string str = Latitude.ToString() + Longitude.ToString();

		var MD5Hash = MD5.Create();
 
		byte[] bs = System.Text.Encoding.UTF8.GetBytes(str);
		bs = MD5Hash.ComputeHash(bs);
 
		StringBuilder result = new StringBuilder();
		// "x2" writes two lowercase hex digits per byte, so the 16-byte digest becomes 32
		// characters.
		foreach (byte b in bs)
			result.Append(b.ToString("x2"));
 
		return result.ToString();
	}

	// 位置情報のオプションを生成する
	public string GenerateLocationOption()
	{
		// For example, latitude 35.5 and longitude 139.25 give "35.5:139.25:" followed by the
		// 32-character hash.
		return string.Format("{0}:{1}:{2}", Latitude, Longitude, GenerateLocationDataHash());
	}
}
