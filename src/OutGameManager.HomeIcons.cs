/*
 * Caches home data fetched from the server: home icon balloon parameters looked up by place, and a
 * weapon shop asset name with a change flag that view code reads and resets. UpdateOutGameInfoKr
 * runs the request as a coroutine. On success it fills both caches and some player status fields;
 * on any error it clears both caches.
 */
using System.Collections.Generic;
using System.Collections;
using App.Network;
using UnityEngine;

public partial class OutGameManager : Singleton<OutGameManager>  
{
	#region declare
	/// <summary>
	/// Holds the list object passed to SetHomeIconParamKr itself, not a copy. It stays null until
	/// the first non-empty list arrives.
	/// </summary>
	private List<HomeIconBalloonModel.HomeIconParam> m_HomeIconParamListKr;
	private string m_WeaponShopAssetNameKr = string.Empty;
	private bool m_ChangeWeaponShopKr = false;
	#endregion // declare

	// アウトゲンムマネージャー Iconバルーンの設定
	public void SetHomeIconParamKr(List<HomeIconBalloonModel.HomeIconParam> homeIconBalloonList)
	{
		// A null or empty list clears the cache instead of being stored, so later lookups return
		// null.
		if (homeIconBalloonList != null && homeIconBalloonList.Count > 0)
		{
			m_HomeIconParamListKr = homeIconBalloonList;
		}
		else
		{
			ClearHomeIconParamKr();
		}
	}

	// アウトゲンムマネージャー Iconに設定されたデータを取り出す
	public HomeIconBalloonModel.HomeIconParam GetHomeIconParamKr(int placeId)
	{
		if (m_HomeIconParamListKr != null)
		{
			// Linear scan that returns the first entry whose place matches; if places repeat, the
			// earlier entry wins.
			for (int i = 0, iMax = m_HomeIconParamListKr.Count; i < iMax; i++)
			{
				HomeIconBalloonModel.HomeIconParam icon = m_HomeIconParamListKr[i];
				if (icon.place == placeId) return icon;
			}
		}
		return null;
	}

	// アウトゲンムマネージャー Iconに設定されたデータを消す
	public void ClearHomeIconParamKr()
	{
		if (m_HomeIconParamListKr != null)
		{
			// Empties the stored list object, which is the same list the caller handed in.
			m_HomeIconParamListKr.Clear();
		}
	}

	// 表示用にWeaponShopの情報を持ち回る
	public string WeaponShopAssetNameKr { get { return m_WeaponShopAssetNameKr; } }
	public bool ChangeWeaponShopKr
	{
		get { return m_ChangeWeaponShopKr; }
		set { m_ChangeWeaponShopKr = value; }
	}

	/// <summary>
	/// A non-empty new name is stored and raises the change flag; a null or empty name goes through
	/// ClearWeaponShopParamKr.
	/// </summary>
	public void SetWeaponShopParamKr(string name)
	{
		// Sending the same name again leaves the stored name and the change flag as they are.
		if (!string.IsNullOrEmpty(name) && ( m_WeaponShopAssetNameKr != name))
		{
			m_WeaponShopAssetNameKr = name;
			m_ChangeWeaponShopKr = true;
		}
		else if (string.IsNullOrEmpty(name))
		{
			ClearWeaponShopParamKr();
		}
	}

	public void ClearWeaponShopParamKr()
	{
		// 以前に値をもっていたら、上書きしの為に変更フラグを立てる
		m_ChangeWeaponShopKr = !string.IsNullOrEmpty(m_WeaponShopAssetNameKr);
		m_WeaponShopAssetNameKr = string.Empty;
	}

	public IEnumerator UpdateOutGameInfoKr()
	{
		// HomeIconBalloonListを設定する
		yield return StartCoroutine(Singleton<NetworkManager>.I.RequestCoroutine<HomeIconBalloonModel>(
			HomeIconBalloonModel.URL,
			(ret) =>
			{
				var error = ret.Error;
				// On any request error both caches are reset, so neither balloons nor a shop name
				// remain.
				if (error != Error.None)
				{
					ClearHomeIconParamKr();
					ClearWeaponShopParamKr();
					return;
				}

				// モデルからView側で表示に使うデータを設定
				SetHomeIconParamKr(ret.result.homeIconParamList);
				SetWeaponShopParamKr(ret.result.innWeaponShopName);

				// notRead数
				if (Singleton<GlobalDataManager>.I.m_Player.info.IsShowCommunityButton)
				{
					Singleton<GlobalDataManager>.I.m_Player.status.noReadNum = ret.result.noReadNum;
				}

				// ログインボーナスゲーム更新
				if (Singleton<GlobalDataManager>.I.m_Player.info.loginBonusHourlyKr)
				{
					Singleton<GlobalDataManager>.I.m_Player.status.loginSlotStatusKr = ret.result.slotStatus;
				}

				// A positive stkr is passed on as server time whether or not the hourly login
				// bonus status was stored above.
				if (ret.result.slotStatus.stkr > 0 )
				{
					Singleton<GlobalDataManager>.I.m_TimerKr.SetServerTime(ret.result.slotStatus.stkr);
				}
			}
		));
	}
}
