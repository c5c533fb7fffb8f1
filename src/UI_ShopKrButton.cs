/*
 * A direct-buy purchase button. Init shows the offer's time-limit label if there is one and puts
 * the loaded textures on the button and popup widgets; Release clears them.
 */
using UnityEngine;

public class UI_ShopKrButton : MonoBehaviour 
{
    // Button Prefab UITexture.
    public UITexture TextureButton;
    // Popup Prefab UItexture.
    public UITexture TexturePopUp;
    // Limit Date label.
    public UILabel LabelLimitDate;
    // LabelBase Disable 용.
    public GameObject LabelBase;

   
    public void Init(DirectBuyListModel.PurchaseInfo info, Texture2D txtBtn, Texture2D txtPopup)
    {
        // 기간 표시
        if (!string.IsNullOrEmpty(info.labelLimit))
        {
            LabelBase.SetActive(true);
            LabelLimitDate.text = info.labelLimit;
        }
        else
        {
            LabelBase.SetActive(false);
        }

        // 이미지 연결.
        if (txtBtn != null)
        {
            // The widget takes the texture's pixel size, e.g. a 256 by 128 texture gives a 256 by
            // 128 button; a null texture leaves the current one in place.
            TextureButton.mainTexture = txtBtn;
            TextureButton.width = txtBtn.width;
            TextureButton.height = txtBtn.height;
        }
        if (txtPopup != null)
        {
            TexturePopUp.mainTexture = txtPopup;
            TexturePopUp.width = txtPopup.width;
            TexturePopUp.height = txtPopup.height;
        }
        else
        {
            TexturePopUp.gameObject.SetActive(false);
        }
    }


    public void Release()
    {
        // Clearing both references lets UI_ShopKr unload the textures afterwards.
        TextureButton.mainTexture = null;
        TexturePopUp.mainTexture = null;
    }
}
