using System.Linq;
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

    /// <summary>
    /// The total shows what the picked units sell for.
    /// </summary>
    protected override void UpdateSelectItems()
    {
        base.UpdateSelectItems();
        m_LabelTotalPrice.text = m_SelectUnits.Where(u => u != null).Sum(u => u.Card.sMoney).ToString("#,0");
    }
}
