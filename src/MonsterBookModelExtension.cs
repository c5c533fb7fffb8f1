/*
 * Adds read helpers and in-place updates for picture book monster entries. The text getters return
 * fields directly or delegate to MonsterBookHelper and MonsterBookExtension. The read-state
 * helpers work on infoStateList. Resolve copies the book weapon id over weaponId, either for one
 * entry or for every entry in a list model.
 */
using System.Collections.Generic;

public static class MonsterBookModelExtension
{
    public static Monster.SizeType GetSize(this MonsterBook.MonsterInfo monsterInfo)
    {
        return MonsterBookExtension.Methods.Fix(MonsterUtility.GetSizeType(monsterInfo.modelId));
    }

    public static string GetName(this MonsterBook.MonsterInfo monsterInfo)
    {
        return monsterInfo.name;
    }

    public static string GetDescription(this MonsterBook.MonsterInfo monsterInfo)
    {
        return monsterInfo.description;
    }

    public static string GetMonsterRace(this MonsterBook.MonsterInfo monsterInfo)
    {
        return MonsterBookHelper.MonsterData.RaceData.GetMonsterRaceTypeText(monsterInfo);
    }

    public static string GetStatusBlock(this MonsterBook.MonsterInfo monsterInfo)
    {
        return MonsterBookHelper.MonsterData.StatusBlockData.GetAbnormalStateText(monsterInfo);
    }

    public static string GetDestroyNum(this MonsterBook.MonsterInfo monsterInfo)
    {
        return MonsterBookExtension.Methods.GetMessage(Message.Common_msg.MONSTER_BOOK_DETAIL_DESTROY_NUM_TEXT, monsterInfo.destroyNum);
    }

    public static bool IsEncountered(this MonsterBook.MonsterInfo monsterInfo)
    {
        // Looks only at the first status entry, so the list needs at least one element; any state
        // other than Lock counts as encountered.
        return monsterInfo.infoStateList[0].state != (int)MonsterBook.MonsterInfo.InfoState.State.Lock;
    }

    public static bool IsNew(this MonsterBook.MonsterInfo monsterInfo)
    {
        return monsterInfo.infoStateList.Find((info) => { return info.state == (int)MonsterBook.MonsterInfo.InfoState.State.Unread; }) != null;
    }

    public static void SetAsRead(this MonsterBook.MonsterInfo monsterInfo)
    {
        // Turns every Unread entry into Readed in place and leaves Lock entries untouched, so
        // IsNew returns false afterwards.
        monsterInfo.infoStateList.FindAll((info) => { return info.state == (int)MonsterBook.MonsterInfo.InfoState.State.Unread; })
            .ForEach((info) => { info.state = (int)MonsterBook.MonsterInfo.InfoState.State.Readed; });
    }

    public static List<string> GetThumbnailAssetsPath(this List<MonsterBook.MonsterInfo> monsterList)
    {
        return monsterList.ConvertAll<string>((monsterInfo) => { return AssetModel.Monster.GetThumbnailAssetPath(monsterInfo.id); });
    }

    public static MonsterBook.MonsterListModel Resolve(this MonsterBook.MonsterListModel monsterList)
    {
        // Mutates each entry of the same model and returns that model for chaining;
        // result.monsterList must be non-null.
        monsterList.result.monsterList.ForEach((monsterInfo) => { monsterInfo.Resolve(); });
        return monsterList;
    }

    public static MonsterBook.MonsterInfo Resolve(this MonsterBook.MonsterInfo monsterInfo)
    {
        // Overwrites weaponId with pictureBookWeaponId, so calling it twice has the same effect as
        // calling it once.
        monsterInfo.weaponId = monsterInfo.pictureBookWeaponId;
        return monsterInfo;
    }
}
