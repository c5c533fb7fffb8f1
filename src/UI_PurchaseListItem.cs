/*
 * Fills a product row 180 high with the name, the tax-included price followed by 원, and an icon
 * loaded asynchronously.
 */
using UnityEngine;

public class UI_PurchaseListItem : UI_PurchaseListItemBase {
	private const int HEIGHT = 180;

    [SerializeField] private UILabel m_LabelName;
    [SerializeField] private UILabel m_LabelPrice;
    [SerializeField] private UITexture m_TextureImage;

    public override void Open(UserPurchaseItemListModel.Param.Info info) {
        m_Info = info;
        m_LabelName.text = info.name;
        m_LabelPrice.text = string.Format ("{0} 원", info.priceIncludeTax);

        m_TextureImage.mainTexture = null;
        // The icon is cleared first, so nothing shows until the new asset arrives; the callback
        // skips the assignment once the texture is gone.
        Singleton<ResourceManager>.I.LoadAsyncRequest( info.iconImg, this, ( AssetModel asset ) =>
            {
                if( m_TextureImage != null ) {
                    var tx = asset.asset as Texture2D;
                    m_TextureImage.mainTexture = tx;
                }
            }, true, false, true );
    }

    public override int GetHeight() {
        return HEIGHT;
    }
}
