/// <summary>
/// 進化解放画面 APIモデル
/// </summary>
public class ChangeStyleModel : BaseModel
{
    public static readonly string URL = "ajax/deck/change-style";

    public ChangeStyleModel.Param result = new ChangeStyleModel.Param();

    /// <summary>
    /// Request body: the user card ID together with the job level and style level to send.
    /// </summary>
    public class SendParam
    {
        public string ucId;
        public int jobLevel;
        public int styleLevel;
    }

    /// <summary>
    /// Response returns the card and its detail.
    /// </summary>
    public class Param
    {
        public CardModel.Param card;
        public DeckUserCardDetailModel.CardDetail cardDetail;
    }
}
