/*
 * Builds a dialog with one tab per location in a group, instantiating each location's asset into a
 * grid. Selecting a tab records its location id and forwards it to the change callback given to
 * Setup. The Close button invokes the cancel callback, and both callbacks are cleared on destroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ロケーション選択ダイアログ表示処理.
/// </summary>
public class UI_LocationSelectDialog : UI_LocationTab
{
    [SerializeField]
    private UIGrid m_grid;

    private System.Action m_onCancel;

    private List<UI_LocationTabItem> m_items = new List<UI_LocationTabItem>();

    public void Setup(UI_Area uiArea, QuestListModel.LocationGroupInfo groupInfo, System.Action<int> onChange, System.Action onCancel)
    {
        // The first location becomes the initial selection, so groupInfo.locations must not be
        // empty.
        base.Setup(groupInfo.locations[0].locationId, groupInfo, onChange);

        m_onCancel = onCancel;

        AreaModel.Param area = Singleton<GlobalDataManager>.I.m_CurrentArea;
        Transform parent = m_grid.transform;
        for (int i = 0, locationCount = groupInfo.locations.Count; i < locationCount; ++i)
        {
            QuestListModel.LocationGroupInfo.Member location = groupInfo.locations[i];

            string tabAssetPath = location.GetAssetPath();
            // External assets load through ResourceManager, others through Resources.Load.
            UnityEngine.Object obj = location.IsExternalAsset ? Singleton<ResourceManager>.I.Load(tabAssetPath) : Resources.Load(tabAssetPath);

            GameObject tab = GameObject.Instantiate(obj) as GameObject;
            tab.transform.SetParent(parent, false);

            UI_LocationTabItem item = tab.GetComponent<UI_LocationTabItem>();
            item.Setup(location.locationId, OnSelect);
            // Every tab starts unselected, including the one for the initial location.
            item.SetSelected(false);
            item.ShowNewIcon(QuestModel.ExistsNewQuestOrTalk(area.questList.quests, location.locationId, false, uiArea.openedQuestIds));
            m_items.Add(item);
        }
        // Lays out the tabs once all of them have been parented to the grid.
        m_grid.Reposition();
    }

    private void OnSelect(int locationId)
    {
        m_CurrentLocationId = locationId;
        Util.SafeInvoke(m_OnChange, locationId);
    }

    private void OnButton(GameObject btnObj)
    {
        // Only "Close" is handled; other button names do nothing.
        switch (btnObj.name)
        {
            case "Close":
                Util.SafeInvoke(m_onCancel);
                break;
        }
    }

    private void OnDestroy()
    {
        m_OnChange = null;
        m_onCancel = null;
    }
}
