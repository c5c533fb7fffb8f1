/*
 * Pairs the footer list endpoint path with a FooterData result object.
 */
using UnityEngine;

/// <summary>
/// フッターのメニューデータ
/// </summary>
public class MenuFooterDataModel : BaseModel 
{
    public FooterData result = new FooterData();
    public static readonly string URL = "ajax/footer/list";
}
