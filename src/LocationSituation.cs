/*
 * Holds one location event's asset names, message and weak point type, and prefixes baseAsset with
 * "UI/Prefabs/" to build a prefab path.
 */
using UnityEngine;
//*
//ロケーションイベント用(仮)
//*
public class LocationSituation{
    public int locationId;	//ロケーションID
    public string baseAsset; //アセット名
    public int type; //イベントの種類
    public string messageAsset;
    public string message;
    public int weakPointType;
    public string description;

    public LocationSituation(){
    }
    public string GetPrefabPath(){
        return "UI/Prefabs/" + baseAsset;
    }
}
