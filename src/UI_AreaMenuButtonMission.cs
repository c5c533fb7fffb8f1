/*
 * Menu button with a clear marker and a NEW marker, each shown while the current time is before an
 * expiry date kept in the common save data. LateUpdate runs every frame but re-fetches a date only
 * when its stored string has changed since the last frame, caching the result. Each marker starts
 * its appear animation only on the frame it turns on, and nothing happens while the manager or
 * save data is missing.
 */
using UnityEngine;
using System;
/// <summary>
/// NEW表示用のメニューボタン
/// </summary>
public class UI_AreaMenuButtonMission : UI_AreaMenuButton
{
	[SerializeField]
	private GameObject newIconObject;

	[SerializeField]
	private UISpriteAnimation newShineIconObject;

	[SerializeField]
	private GameObject clearIconObject;

	// キャッシュ
	private string m_PrevClearExpireDateStr = string.Empty;
	/// <summary>
	/// The default DateTime is earlier than DateTime.Now, so the marker stays hidden until a later
	/// date is cached.
	/// </summary>
	private DateTime m_ClearExpireDateCache = new DateTime();

	private string m_PrevNewExpireDateStr = string.Empty;
	private DateTime m_NewExpireDateCache = new DateTime();


	private void LateUpdate()
	{
		if (!Singleton<GlobalDataManager>.IsValid())
		{
			return;
		}
		if(Singleton<GlobalDataManager>.I.m_CommonSaveData == null)
		{
			return;
		}

		// キャッシュが無効
		if (m_PrevClearExpireDateStr != Singleton<GlobalDataManager>.I.m_CommonSaveData.townMissionClearExpire)
		{
			m_PrevClearExpireDateStr = Singleton<GlobalDataManager>.I.m_CommonSaveData.townMissionClearExpire;

			// キャッシュ
			m_ClearExpireDateCache = Singleton<GlobalDataManager>.I.GetTownMissionClearExpireDate();
		}

		// キャッシュが無効
		if (m_PrevNewExpireDateStr != Singleton<GlobalDataManager>.I.m_CommonSaveData.townMissionNewExpire)
		{
			m_PrevNewExpireDateStr = Singleton<GlobalDataManager>.I.m_CommonSaveData.townMissionNewExpire;

			// キャッシュ
			m_NewExpireDateCache = Singleton<GlobalDataManager>.I.GetTownMissionNewExpireDate();
		}



		// クリア
		if (DateTime.Now < m_ClearExpireDateCache)
		{
			if (!clearIconObject.activeSelf)
			{
				clearIconObject.SetActive(true);
				// The clear marker uses the 0.85 and 0.7 scales that the monster book button names
				// expand and default scale.
				UI_NewIconButtonBase.NewAnimation(new Vector3(0.85f, 0.85f, 1), new Vector3(0.7f, 0.7f, 1), clearIconObject, null);
			}
		}
		else
		{
			if (clearIconObject.activeSelf)
			{
				clearIconObject.SetActive(false);
			}
		}

		// NEW
		if (DateTime.Now < m_NewExpireDateCache)
		{
			if (!newIconObject.activeSelf)
			{
				newIconObject.SetActive(true);
				UI_NewIcon.NewAnimation(newIconObject, newShineIconObject);
			}
		}
		else
		{
			if (newIconObject.activeSelf)
			{
				newIconObject.SetActive(false);
			}
		}
	}
}
