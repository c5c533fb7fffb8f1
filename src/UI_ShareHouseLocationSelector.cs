/*
 * Cycles through a group's locations with left and right buttons and shows the neighbouring
 * locations' icons on either side. Setup instantiates one hidden icon per location once. Each
 * selection re-parents the previous and next icons under the side anchors and hides the rest.
 * Button presses wrap around both ends and report the new location id through the change callback.
 */
using UnityEngine;

/// <summary>
/// シェアハウスのロケーション選択UI.
/// </summary>
public class UI_ShareHouseLocationSelector : UI_LocationTab
{
    [SerializeField]
    private Transform m_leftIcon;

    [SerializeField]
    private Transform m_rightIcon;

    private QuestListModel.LocationGroupInfo m_groupInfo;
    private int m_locationIndex;

    private GameObject[] m_locationIconPool;

    public override void Setup(int currentLocationId, QuestListModel.LocationGroupInfo groupInfo, System.Action<int> onChange)
    {
        base.Setup(currentLocationId, groupInfo, onChange);

        // アイコンのプレハブ一括ロード
        int locationInfoCount = groupInfo.locations.Count;
        m_locationIconPool = new GameObject[locationInfoCount];
        // Icons are created once here and reused on every later selection change.
        for (int i = 0; i < locationInfoCount; i++)
        {
            string path = groupInfo.locations[i].GetAssetPath();
            UnityEngine.Object obj = groupInfo.locations[i].IsExternalAsset ? Singleton<ResourceManager>.I.Load(path) : Resources.Load(path);
            GameObject icon = GameObject.Instantiate(obj) as GameObject;
            icon.transform.SetParent(transform, false);
            icon.SetActive(false);
            m_locationIconPool[i] = icon;
        }
        m_groupInfo = groupInfo;

        // Converts the current id to its list position; SetSelected indexes the list with it
        // directly.
        SetSelected(groupInfo.locations.FindIndex(m => m.locationId == currentLocationId));
    }

    private void SetSelected(int locationIndex)
    {
        m_locationIndex = locationIndex;
        m_CurrentLocationId = m_groupInfo.locations[locationIndex].locationId;

        int locationAmount = m_groupInfo.locations.Count;
        // Adding locationAmount before the modulo keeps the left index non-negative: with 4
        // locations and index 0, left is (0-1+4)%4 = 3 and right is 1.
        int leftIndex = (locationIndex - 1 + locationAmount) % locationAmount;
        int rightIndex = (locationIndex + 1) % locationAmount;

        for (int i = 0; i < locationAmount; i++)
        {
            // With two locations, left and right are the same index, so that icon goes only under
            // the left anchor. With one location, the selected location's own icon shows there.
            if (i == leftIndex)
            {
                m_locationIconPool[i].transform.SetParent(m_leftIcon, false);
                m_locationIconPool[i].SetActive(true);
            }
            else if (i == rightIndex)
            {
                m_locationIconPool[i].transform.SetParent(m_rightIcon, false);
                m_locationIconPool[i].SetActive(true);
            }
            else
            {
                // The selected location's own icon stays hidden unless it is also a neighbour.
                m_locationIconPool[i].SetActive(false);
            }
        }
    }

    private void InvokeOnChange()
    {
        Util.SafeInvoke(m_OnChange, m_CurrentLocationId);
    }

    private void OnButton(GameObject buttonObj)
    {
        int locationAmount = m_groupInfo.locations.Count;

        // m_groupInfo is set only in Setup, which must run before any button press; other button
        // names are ignored.
        switch (buttonObj.name)
        {
            case "BtnLeft":
                this.SetSelected((m_locationIndex - 1 + locationAmount) % locationAmount);
                this.InvokeOnChange();
                break;
            case "BtnRight":
                this.SetSelected((m_locationIndex + 1) % locationAmount);
                this.InvokeOnChange();
                break;
        }
    }

    private void OnDestroy()
    {
        m_OnChange = null;
    }
}
