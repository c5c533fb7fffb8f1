/*
 * Replaces the event-quest check with the global hasNewRuneMemory flag. Unlike the base method it
 * has no early return, so the NEW animation restarts on every view-state change while the flag is
 * set.
 */
using UnityEngine;

/// <summary>
/// ルーン図書のＮＥＷアイコン
/// </summary>
public class UI_AreaMenuButtonRuneMemory : UI_AreaMenuButtonEvent
{
	/// <summary>
	/// NEWアイコンを更新する
	/// </summary>
	public override void UpdateNewIcon()
	{
		bool newFlg = false;
		if(Singleton<GlobalDataManager>.IsValid())
		{
			newFlg = Singleton<GlobalDataManager>.I.hasNewRuneMemory;
		}

		if(newFlg == true)
		{
			UI_NewIcon.NewAnimation(m_NewObject, m_NewAnimation);
			m_NewObject.SetActive(newFlg);
		}
		else
		{
			m_NewObject.SetActive(false);
		}
	}
}
