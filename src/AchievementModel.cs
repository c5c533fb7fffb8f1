/// <summary>
/// 実績取得完了取得
/// </summary>
public class AchievementModel : BaseModel
{
    public Param result = new Param();

    [System.Serializable]
    public class Param
    {
        /// <summary>
        /// Identifies one achievement by a numeric id and a string key.
        /// </summary>
        public int id;
        public string key;
    }
}
