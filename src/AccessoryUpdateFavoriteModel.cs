/*
 * Request and response shapes for saving favorite flags. SetupParam records the warehouse ID and
 * collects the user accessory ID of each favorited accessory, and the response returns an
 * accessory list.
 */
using System.Collections.Generic;

/**
 * アクセサリお気に入り更新
 */
public class AccessoryUpdateFavoriteModel : BaseModel
{
    public AccessoryUpdateFavoriteModel.Param result = new AccessoryUpdateFavoriteModel.Param();

    public static string URL = "ajax/deck/updateaccessoryfavorite";

    public class Param
    {
        public List<AccessoryModel.Param> accessories = new List<AccessoryModel.Param>();
    }
}

public class AccessoryUpdateFavoriteSendParam
{
    public int warehouseId;
    public List<int> userAccessoryIds = new List<int>();

    public void SetupParam(int warehouseId, List<AccessoryModel.Param> accessories)
    {
        this.warehouseId = warehouseId;
        // Clearing first lets one send object be reused without keeping IDs from an earlier call.
        userAccessoryIds.Clear();
        foreach(var accessory in accessories)
        {
            if (accessory.favorite)
            {
                userAccessoryIds.Add((int)accessory.UaId);
            }
        }
    }
}
