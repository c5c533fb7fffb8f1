/// <summary>
/// 実績アップロード
/// </summary>
public class AchievementUploadModel : BaseModel
{
    public AchievementUploadModel.Param result = new AchievementUploadModel.Param();

    public static string URL = "ajax/achievement/upload";

    /// <summary>
    /// No fields; the upload response carries nothing this model reads.
    /// </summary>
    public class Param
    {
    }
}

/// <summary>
/// Request body carrying the achievement ID as a string.
/// </summary>
public class AchievementUploadSendParam
{
    public string achievementId;
}
