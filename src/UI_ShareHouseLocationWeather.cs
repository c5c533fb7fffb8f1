/*
 * Fills a share-house weather panel from a LocationSituation: weather icon, weak-point attribute
 * icon, description, character icon and comment. The character icon path from GetCharaIconPath is
 * reported for preloading, and Open then loads that same path.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// シェアハウスのロケーション天気表示UI.
/// </summary>
public class UI_ShareHouseLocationWeather : MonoBehaviour, ILocationSituationView
{
    [SerializeField]
    private UISprite m_weatherIcon;

    [SerializeField]
    private UISprite m_weakpointIcon;

    [SerializeField]
    private UILabel m_description;

    [SerializeField]
    private UITexture m_charaIcon;

    [SerializeField]
    private UILabel m_charaComment;

    private static readonly string[] WEATHER_ICON = new string[]{ "sunny_icon", "rain_icon", "snow_icon" };

    void ILocationSituationView.CollectPreloadPath(LocationModel.Param location, LocationSituation situation, ref List<string> path)
    {
        path.Add(GetCharaIconPath(situation));
    }

    void ILocationSituationView.Open(LocationModel.Param location, LocationSituation situation)
    {
        // situation.type is 1-based: 1 gives sunny_icon and 3 gives snow_icon; values outside 1 to
        // 3 index past the array and throw.
        int index = situation.type - 1;
        m_weatherIcon.spriteName = WEATHER_ICON[index];

        var active = situation.weakPointType != 0;
        m_weakpointIcon.gameObject.SetActive(active);
        // Formats as two digits, so type 5 becomes "att_05"; the name is set even when type 0
        // hides the icon.
        m_weakpointIcon.spriteName = "att_" + situation.weakPointType.ToString("D2");

        m_description.text = situation.description;

        m_charaIcon.mainTexture = Singleton<ResourceManager>.I.Load<Texture>(GetCharaIconPath(situation));
        m_charaComment.text = situation.message;
    }

    private static string GetCharaIconPath(LocationSituation situation)
    {
        return "TexturesDL/Area/Event/ShareHouse/" + situation.messageAsset;
    }
}
