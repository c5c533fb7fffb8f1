/*
 * Response shape for the achievement list, split into uploaded and not-uploaded lists that both
 * start empty rather than null.
 */
using System.Collections.Generic;

/**
 * 実績リスト取得
 */
public class AchievementListModel : BaseModel
{
    public AchievementListModel.Param result = new AchievementListModel.Param();

    public static string URL = "ajax/achievement/list";

    [System.Serializable]
    public class Param
    {
        public List<AchievementModel.Param> uploaded = new List<AchievementModel.Param>();
        public List<AchievementModel.Param> notUploaded = new List<AchievementModel.Param>();
    }
}
