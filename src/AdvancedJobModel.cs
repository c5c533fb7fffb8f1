/// <summary>
/// クラスチェンジ上級職確認画面 APIモデル
/// </summary>
public class AdvancedJobModel : BaseModel
{
    public static readonly string URL = "ajax/deck/advanced-job";

    public AdvancedJobModel.Param result = new AdvancedJobModel.Param();

    public class SendParam
    {
        /// <summary>
        /// String ID of the user card sent with the class-change request.
        /// </summary>
        public string ucId;
    }

    /// <summary>
    /// Response bundles the card, its detail, the user status and the held class-change item info.
    /// </summary>
    public class Param
    {
        public CardModel.Param card;
        public DeckUserCardDetailModel.CardDetail cardDetail;
        public UserStatusModel.Param userStatus;
        public AdvancedJobItemModel.Param advancedJobItemInfo;
    }
}
