/*
 * Menu button that shows a NEW marker when the current event has any quest the common save data
 * reports as new. The marker is hidden in Start and re-evaluated through the virtual UpdateNewIcon
 * each time the menu or row view state changes. m_NewObject and m_NewAnimation are protected so
 * subclasses can drive the same marker with their own test.
 */
using System.Collections.Generic;

using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// NEW表示用のメニューボタン
/// </summary>
public class UI_AreaMenuButtonEvent : UI_AreaMenuButton
{
	[SerializeField]
	protected GameObject m_NewObject;
	[SerializeField]
	protected UISpriteAnimation m_NewAnimation;

	private void Start()
	{
		// 非表示にしておく.
		m_NewObject.SetActive(false);
	}

	#region Public.
	/// <summary>表示状態が変わる.</summary>
	public override void SetMenuViewState(UI_AreaMenu.ViewState viewState)
	{
		base.SetMenuViewState(viewState);

		// NEWアイコン更新.
		this.UpdateNewIcon();
	}
	/// <summary>表示状態が変わる.</summary>
	public override void SetRowViewState(UI_AreaMenuRow.ViewState viewState)
	{
		base.SetRowViewState(viewState);

		// NEWアイコン更新.
		this.UpdateNewIcon();
	}
	/// <summary>
	/// NEWアイコンを更新する
	/// </summary>
	public virtual void UpdateNewIcon()
	{
		// Stays false when the manager or its save data is missing, which hides the marker.
		bool newFlg = false;
		if(Singleton<GlobalDataManager>.IsValid())
		{
			if(Singleton<GlobalDataManager>.I.m_CommonSaveData != null)
			{
				// Normal, hard and nm quests are each checked against their own list, then merged;
				// only whether the total is above zero matters, e.g. 0 normal, 1 hard and 0 nm new
				// quests sets the flag.
				List<QuestModel.Param> allQuests = new List<QuestModel.Param>();

				// 新クエスト判定
				var norQuests = Singleton<GlobalDataManager>.I.m_CurrentEvent.quests.FindAll(q =>
																								Singleton<GlobalDataManager>.I.m_CommonSaveData.IsCheckQuestNew(q,
																									Singleton<GlobalDataManager>.I.m_CurrentEvent.quests));
				var hardQuests = Singleton<GlobalDataManager>.I.m_CurrentEvent.hardQuests.FindAll(q =>
																								Singleton<GlobalDataManager>.I.m_CommonSaveData.IsCheckQuestNew(q,
																									Singleton<GlobalDataManager>.I.m_CurrentEvent.hardQuests));
				var nmQuests = Singleton<GlobalDataManager>.I.m_CurrentEvent.nmQuests.FindAll(q =>
																								Singleton<GlobalDataManager>.I.m_CommonSaveData.IsCheckQuestNew(q,
																									Singleton<GlobalDataManager>.I.m_CurrentEvent.nmQuests));

				allQuests.AddRange(norQuests);
				allQuests.AddRange(hardQuests);
				allQuests.AddRange(nmQuests);

				newFlg = (0 < allQuests.Count);
			}
		}

		// Returning when the marker is already in the wanted state keeps its animation from
		// restarting on every view-state change.
		if(m_NewObject.activeSelf == newFlg)
			return;

		if(newFlg == true)
		{
			// The animation is set up before the marker is activated.
			UI_NewIcon.NewAnimation(m_NewObject, m_NewAnimation);
			m_NewObject.SetActive(newFlg);
		}
		else
		{
			m_NewObject.SetActive(false);
		}
	}
	#endregion
}
