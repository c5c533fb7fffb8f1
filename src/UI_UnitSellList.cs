using UnityEngine;

/// <summary>
/// Sell-list screen; inherits the unit list behaviour, adds a total-price label.
/// </summary>
public class UI_UnitSellList : UI_UnitSelectList {
    /// <summary>
    /// Serialized so the label is assigned in the Unity inspector.
    /// </summary>
    [SerializeField]

    protected UILabel m_LabelTotalPrice;
}
