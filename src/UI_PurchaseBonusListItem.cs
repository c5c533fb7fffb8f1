/*
 * Fills a bonus offer row 300 high: name, price with a yen sign in front, bottom text and an
 * unescaped warning, plus item, offer and title images loaded asynchronously.
 */
using UnityEngine;

public class UI_PurchaseBonusListItem : UI_PurchaseListItemBase {
	private const int HEIGHT = 300;

    [SerializeField] private UITexture m_TitleImage;
    [SerializeField] private UISprite m_TitleBG;
    [SerializeField] private UILabel m_ItemNameLabel;
    [SerializeField] private UILabel m_WarningLabel;
    [SerializeField] private UILabel m_PriceLabel;
    [SerializeField] private UITexture m_ItemImage;
    [SerializeField] private UITexture m_OfferImage;
    [SerializeField] private UILabel m_BottomLabel;

    public int height {
        get;
        private set;
    }

    public override void Open(UserPurchaseItemListModel.Param.Info info) {
        m_Info = info;
        m_ItemNameLabel.text = info.name;
        m_PriceLabel.text = string.Format ("¥{0}", info.priceIncludeTax);
        m_BottomLabel.text = info.bottomText;
        // Regex.Unescape turns escape sequences in the warning text, such as \n, into the
        // characters they stand for.
        m_WarningLabel.text = System.Text.RegularExpressions.Regex.Unescape(info.warningText);
        ImageRequest(m_ItemImage, info.iconImg);
        ImageRequest(m_OfferImage, UserPurchaseItemListModel.GetOfferImagePath(info.offerImage));
        ImageRequest(m_TitleImage, UserPurchaseItemListModel.GetTitleImagePath(info.titleImage));
    }

    public override int GetHeight() {
        return HEIGHT;
    }

    /// <summary>
    /// Each texture is cleared and hidden first and shown only once its asset arrives. The callback
    /// checks target first, since the row may be destroyed before loading ends.
    /// </summary>
    private void ImageRequest(UITexture target, string path) {
        target.mainTexture = null;
        target.gameObject.SetActive (false);

        Singleton<ResourceManager>.I.LoadAsyncRequest( path, this, ( AssetModel asset ) =>
            {
                if (target) {
                    var tx = asset.asset as Texture2D;
                    target.mainTexture = tx;
                    target.gameObject.SetActive (true);
                }
            }, true, false, true );
    }
}
