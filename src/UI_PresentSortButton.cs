using UnityEngine;

/// <summary>
/// プレゼントボックスソートボタン.
/// </summary>
public class UI_PresentSortButton : MonoBehaviour
{
    [SerializeField]
    PresentModel.Param.SortOrder    m_SortOrder;    //!< ソート設定

    [SerializeField]
    GameObject                      m_SelectMarker; //!< 選択マーカー

    /// <summary>
    /// 選択されているかを取得.
    /// </summary>
    public bool IsSelect
    {
        // Selection has no separate flag, so the marker object being active is the only record of
        // the state.
        get { return m_SelectMarker.activeSelf; }
    }

    /// <summary>
    /// ソート設定.
    /// </summary>
    public PresentModel.Param.SortOrder SortOrder
    {
        get { return m_SortOrder; }
    }

    /// <summary>
    /// 選択設定.
    /// </summary>
    public void SetSelect( bool isSelect )
    {
        m_SelectMarker.SetActive( isSelect );
    }
}
