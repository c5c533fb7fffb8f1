/*
 * Edits a visitor-list sort setting made of filter toggles, a sort key and ascending or descending
 * order. Each change goes into the held SortData, and Setup then refreshes the filter buttons and
 * selection markers. Open also replaces several title and description labels with Korean text,
 * matching the description labels by their current Japanese text. The completion callback receives
 * the data only when OK is pressed.
 */
using UnityEngine;
using System;

public class UI_ShareHouseVisitorSort : MonoBehaviour
{
    [SerializeField]
    protected UI_ShareHouseFilterButton[] m_filters;

    [SerializeField]
    protected GameObject[] m_sortSelected;

    [SerializeField]
    protected GameObject[] m_orderSelected;

    UI_ShareHouse2VisitorList.SortData m_data;
    System.Action<UI_ShareHouse2VisitorList.SortData> m_onComplete;

    public void Open(UI_ShareHouse2VisitorList.SortData data, System.Action<UI_ShareHouse2VisitorList.SortData> onComplete)
    {
        // Each label path is optional; a missing child is skipped.
        Transform trans = transform.FindChild("message/TitleLabel");
        if (trans != null)
        {
            trans.GetComponent<UILabel>().text = "표시 ON/OFF";
        }
        trans = transform.FindChild("message/item/wall/Frame/TitleLabel");
        if (trans != null)
        {
            trans.GetComponent<UILabel>().text = "벽";
        }
        trans = transform.FindChild("message/item/furniture/Frame/TitleLabel");
        if (trans != null)
        {
            trans.GetComponent<UILabel>().text = "가구";
        }
        trans = transform.FindChild("message/item/floor/Frame/TitleLabel");
        if (trans != null)
        {
            trans.GetComponent<UILabel>().text = "바닥";
        }
        trans = transform.FindChild("message/have");
        if (trans != null)
        {
            UILabel[] labels = trans.GetComponentsInChildren<UILabel>();
            for (int i = 0; i < labels.Length; i++)
            {
                // Only labels named "Label Desc" whose text equals one of the listed values are
                // replaced; any other text is left as it is.
                if (labels[i].name == "Label Desc")
                {
                    if (labels[i].text == "訪問済み")
                    {
                        labels[i].text = "방문 완료";
                    }
                    else if (labels[i].text == "未訪問")
                    {
                        labels[i].text = "미방문";
                    }
                }
            }
        }

        trans = transform.FindChild("message/item");
        if (trans != null)
        {
            UILabel[] labels = trans.GetComponentsInChildren<UILabel>();
            for (int i = 0; i < labels.Length; i++)
            {
                if (labels[i].name == "Label Desc")
                {
                    if (labels[i].text == "ベーシック")
                    {
                        labels[i].text = "기본";
                    }
                    else if (labels[i].text == "可愛い")
                    {
                        labels[i].text = "귀여움";
                    }
                    else if (labels[i].text == "クール")
                    {
                        labels[i].text = "쿨";
                    }
                    else if (labels[i].text == "パッション")
                    {
                        labels[i].text = "정열";
                    }
                    else if (labels[i].text == "和風")
                    {
                        labels[i].text = "차분함";
                    }
                }
            }
        }
        
        // Setup reads m_data, so the data and callback are stored before it runs.
        m_data = data;
        m_onComplete = onComplete;
        Setup();
    }

    void Setup()
    {
        foreach (UI_ShareHouseFilterButton filter in m_filters)
        {
            filter.Setup(m_data, OnFilter);
        }

        for (int i = 0; i < m_sortSelected.Length; i++)
        {
            GameObject selected = m_sortSelected[i];
            // Highlights the marker whose index equals sortType's numeric value, so m_sortSelected
            // must follow the SortType enum order.
            selected.SetActive(i == (int)m_data.sortType);
        }

        // Index 0 marks ascending and index 1 descending; exactly one is active.
        m_orderSelected[0].SetActive(!m_data.descOrder);
        m_orderSelected[1].SetActive(m_data.descOrder);
    }

    protected void OnFilter(UI_ShareHouse2VisitorList.SortData.FilterType type, bool on)
    {
        // Every filter change refreshes all buttons and markers through Setup.
        m_data.SetFilter(type, on);
        Setup();
    }

    protected void OnButtonOK()
    {
        // The callback fires only here, with the data as edited so far.
        Util.SafeInvoke(m_onComplete, m_data);
    }

    protected void OnButtonSort(GameObject obj)
    {
        // Unknown button names leave sortType unchanged but still refresh the display.
        switch (obj.name)
        {
            case "Button (sort_wall)":
                m_data.sortType = UI_ShareHouse2VisitorList.SortData.SortType.FavoriteWall;
                break;

            case "Button (sort_floor)":
                m_data.sortType = UI_ShareHouse2VisitorList.SortData.SortType.FavoriteFloor;
                break;

            case "Button (sort_furniture)":
                m_data.sortType = UI_ShareHouse2VisitorList.SortData.SortType.FavoriteFurniture;
                break;

            case "Button (sort_rarity)":
                m_data.sortType = UI_ShareHouse2VisitorList.SortData.SortType.Rarity;
                break;
        }
        Setup();
    }

    protected void OnButtonOrder(GameObject obj)
    {
        // Unknown names leave the order as it is; Setup then moves the order marker.
        switch (obj.name)
        {
            case "Button (order_asc)":
                m_data.descOrder = false;
                break;

            case "Button (order_desc)":
                m_data.descOrder = true;
                break;
        }
        Setup();
    }
}
