/*
 * Fills the name window for one gacha character ad: preface and name labels, an optional
 * voice-actor line, rarity stars, a weapon icon and an element icon. Setup reactivates the window
 * each time and Close deactivates it. UI_GachaCharaInformation slides the window between rightX
 * and leftX.
 */
using UnityEngine;
using System.Linq;

public class UI_GachaCharaNameWindow : MonoBehaviour {

    [SerializeField]
    private UILabel preName;
    [SerializeField]
    private UILabel labelName;
    [SerializeField]
    private UILabel labelCVName;
    [SerializeField]
    private UISprite weapon;
	[SerializeField]
	private UISprite bg;
	
	[SerializeField]
	public float rightX;
	
	[SerializeField]
	public float leftX;

	[SerializeField]
	private System.Collections.Generic.List<UISprite> stars = new System.Collections.Generic.List<UISprite>();

    [SerializeField]
    public UISprite attribute;

    public UIPanel panel;
    
    public void Setup(GachaMaster.CardAd card)
    {
        gameObject.SetActive(true);
        preName.text = card.preName;
        labelName.text = card.name;
        if (labelCVName != null)
        {
            // An empty or null cvName clears the label instead of leaving a bare prefix.
            labelCVName.text = string.IsNullOrEmpty(card.cvName) ? string.Empty : "CV：" + card.cvName;
        }
		// Stars follow list order: the first rar of them are shown and all use the sprite for that
		// rarity, so rar 3 shows stars 0 to 2 with icn_raritystar_03.
		foreach (var i in stars.Select((v, i) => new { v, i }))
		{
			i.v.gameObject.SetActive(i.i < card.rar);
			i.v.spriteName = string.Format("icn_raritystar_{0:D2}", card.rar);
		}
        
        // A weapon type not listed here leaves the previous sprite name in place.
        switch (card.WeaponType())
        {
            case Refer.WeaponType.Sword:
                weapon.spriteName = "elm_swd";
                break;
            case Refer.WeaponType.Glove:
                weapon.spriteName = "elm_glv";
                break;
            case Refer.WeaponType.Spear:
                weapon.spriteName = "elm_lnc";
                break;
            case Refer.WeaponType.Axe:
                weapon.spriteName = "elm_axe";
                break;
            case Refer.WeaponType.Bow:
                weapon.spriteName = "elm_bow";
                break;
            case Refer.WeaponType.Rod:
                weapon.spriteName = "elm_rod";
                break;
            case Refer.WeaponType.DoubleSword:
                weapon.spriteName = "elm_wswd";
                break;
            case Refer.WeaponType.RiderLance:
                weapon.spriteName = "elm_ride";
                break;
            case Refer.WeaponType.Orb:
                weapon.spriteName = "elm_change";
                break;
            case Refer.WeaponType.Berserker:
				weapon.spriteName = "elm_lswd";
				break;
			case Refer.WeaponType.RuneSaber:
				weapon.spriteName = "elm_rune";
				break;
        }
        // Replacing any earlier TweenColor keeps a single fade; the icon fades in from transparent
        // over 0.3 s while shrinking from four times to normal size.
        TweenColor _weaponTweenColor = weapon.gameObject.GetComponent<TweenColor>();
        if (_weaponTweenColor != null)
        {
            Destroy(_weaponTweenColor);
        }
        _weaponTweenColor = weapon.gameObject.AddComponent<TweenColor>();
        _weaponTweenColor.from = new Color(1, 1, 1, 0);
        _weaponTweenColor.to = Color.white;
        _weaponTweenColor.duration = 0.3f;
        weapon.transform.localScale = Vector3.one * 4;
        iTween.ScaleTo(
            weapon.gameObject,
            iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.easeInQuad)
        );

        SetupAttributeIcon(card.elementType);
    }

    /// <summary>
    /// Zero or negative values hide the icon; other values pick a two-digit sprite, so 7 gives
    /// att_07.
    /// </summary>
    private void SetupAttributeIcon(int atr)
    {
        if( atr <= 0 )
        {
            if (attribute != null)
            {
                attribute.gameObject.SetActive(false);
            }
            return;
        }

        if ( attribute != null )
        {
            attribute.gameObject.SetActive(true);
            attribute.spriteName = "att_" + atr.ToString("D2");
        }
    }

    public void Close()
    {
		gameObject.SetActive(false);
    }
}
