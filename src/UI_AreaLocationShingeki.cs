/*
 * Shows a location marker whose sprite and cannon objects reflect two integers from the location's
 * dialog parameters. Open passes everything to the base but forces Normal status and a null
 * texture. SetupSprite reads "wall" and "cannon", defaulting each to -1, and hands them to
 * UpdateDisplay, which can also be called directly.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class UI_AreaLocationShingeki : UI_AreaLocation
{
    [SerializeField]
    private List<GameObject> cannons = new List<GameObject>(17);

    /// <summary>
    /// Indexed by wall_type minus 1, so wall_type 1 selects "wall3" and 3 selects "wall1".
    /// </summary>
    string[] wallSpriteNames = new string[] { "wall3", "wall2", "wall1" };

    public override void Open(LocationModel.Param location, QuestModel.Param.Status status, bool isCompletedAndSubMissionComplete, bool isSecret, Texture2D tex, Camera cam, float iconScale, System.Action<UI_AreaLocation> onButton, UI_Area.MapInfo mapinfo)
    {
        base.Open(location, QuestModel.Param.Status.Normal, isCompletedAndSubMissionComplete, isSecret, null, cam, iconScale, onButton, mapinfo);
    }

    public void UpdateDisplay(int wall_type, int cannon_num)
    {
        {
            int index = wall_type - 1;
            // Out-of-range values, including the -1 default, leave the current sprite unchanged.
            if ((0 <= index) && (index < wallSpriteNames.Length))
            {
                m_UISprite.spriteName = wallSpriteNames[index];
            }
        }
        foreach (var i in cannons.Select((v, i) => new
        {
            v = v,
            i = i
        }))
        {
            // The first cannon_num cannons are shown and the rest hidden: 2 shows indices 0 and 1,
            // and zero or a negative count hides all.
            i.v.SetActive((i.i < cannon_num));
        }
    }

    protected override void SetupSprite()
    {
        if (LocationParam == null)
        {
            return;
        }
        int wall = LocationParam.locationDialogParam.baseInfo.GetInt("wall", -1);
        int cannon = LocationParam.locationDialogParam.baseInfo.GetInt("cannon", -1);
        UpdateDisplay(wall, cannon);
    }
}
