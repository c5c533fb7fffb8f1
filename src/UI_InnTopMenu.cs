/*
 * Sets up the inn's top menu, choosing between two button layouts by whether card trade is
 * unlocked in the tutorial state, and shows an optional weapon banner. Button presses are
 * forwarded to m_OnButton.
 */
using UnityEngine;
using System;

public class UI_InnTopMenu : MonoBehaviour {

	[SerializeField] private UIButton				m_InnButtonWeapon;
	[SerializeField] private UIButton				m_InnButtonDeckEdit;
	[SerializeField] private UIButton				m_InnButtonAgency;
	[SerializeField] private UIButton				m_InnButtonWeapon_v1;
	[SerializeField] private UIButton				m_InnButtonDeckEdit_v1;

	/// <summary>
	/// These accessors return the button from the same layout that Setup shows, so callers reach
	/// the visible one; ButtonAgency is null in the locked layout.
	/// </summary>
	public UIButton ButtonWeapon					{ get { return HasUnlockedAgency() ? m_InnButtonWeapon : m_InnButtonWeapon_v1; } }
	public UIButton ButtonDeckEdit					{ get { return HasUnlockedAgency() ? m_InnButtonDeckEdit : m_InnButtonDeckEdit_v1; } }
	public UIButton ButtonAgency					{ get { return HasUnlockedAgency() ? m_InnButtonAgency : null; } }

	public GameObject PivotButtonWeapon;
	public GameObject PivotButtonDeckEdit;

	[SerializeField] private UITexture				m_BannerWeapon;

	public Action<GameObject>		m_OnButton;
	
	private void OnButton(GameObject buttonObj)
	{	
		// Presses are dropped when no listener is set.
		if (m_OnButton != null) {
			m_OnButton(buttonObj);
		}
	}

	private bool HasUnlockedAgency()
	{
		return Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableInnCardTrade ();
	}

	public void Setup(DeckInfoModel.Param deckInfoModel, AssetsModel assets)
	{
		// Unlocked: the full layout shows, with deck edit and weapon shop still gated by their own
		// tutorial checks, and the _v1 buttons are hidden. Locked: the reverse, with no agency
		// button.
		if (this.HasUnlockedAgency ()) {

			m_InnButtonDeckEdit.gameObject.SetActive (Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableInnDeckEdit());
			m_InnButtonWeapon.gameObject.SetActive (Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableInnWeaponShop());
			m_InnButtonAgency.gameObject.SetActive (true);
			m_InnButtonWeapon_v1.gameObject.SetActive (false);
			m_InnButtonDeckEdit_v1.gameObject.SetActive (false);
		} else {

			m_InnButtonDeckEdit.gameObject.SetActive (false);
			m_InnButtonWeapon.gameObject.SetActive (false);
			m_InnButtonAgency.gameObject.SetActive (false);
			m_InnButtonWeapon_v1.gameObject.SetActive (Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableInnWeaponShop());
			m_InnButtonDeckEdit_v1.gameObject.SetActive (Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableInnDeckEdit());
		}


		// An empty banner name hides the banner; otherwise its texture is looked up in the loaded
		// assets by the path built from the name and sized to its pixels.
		if (!string.IsNullOrEmpty(deckInfoModel.topWeaponBanner)) {
			m_BannerWeapon.gameObject.TrySetActive(true);
			m_BannerWeapon.mainTexture = assets.results[DeckInfoModel.GetButtonBannerPath(deckInfoModel.topWeaponBanner)].asset as Texture;
			m_BannerWeapon.MakePixelPerfect();
		} else {				
			m_BannerWeapon.gameObject.TrySetActive (false);
		}
	}
}
