/*
 * Sets up the inn's weapon menu from the tutorial state and deck info, then forwards button
 * presses to m_OnButton. Setup shows each weapon action by its own tutorial check. Outside the
 * tutorial it reveals the custom button group, shifts the two groups apart and sets the lock state
 * of the combine and storage buttons.
 */
using UnityEngine;
using System;

public class UI_InnWeaponTop : MonoBehaviour {

	public UIButton ButtonEnhance;
	public UIButton ButtonEvolve;
	public UIButton ButtonSell;
	public UIButton ButtonTrade;
	[SerializeField]private UIButton		m_buttonTicketTrade;
	public UIButton ButtonCustom;
	public UIButton ButtonCombine;
	[SerializeField] private UITexture		m_BannerCombine;

	public UIButton ButtonStorage;
	[SerializeField] private GameObject		OriginalPos;
	[SerializeField] private GameObject		CustomPos;
	[SerializeField] private UI_LockButton	m_StorageLockButton;         // UI_LockButton protection for weapon storage slot
	
	[SerializeField] private UI_LockButton[]		m_LockButtonList = new UI_LockButton[0];

	public Action<GameObject>		m_OnButton;

	/// <summary>
	/// Exposes the ticket trade button's object, which Setup hides during the tutorial.
	/// </summary>
	public GameObject GetButtonTicketTradeObject(){ return m_buttonTicketTrade.gameObject; }

	public void Setup(DeckInfoModel.Param deckInfoModel, AssetsModel assets)
	{
		// The custom button's icon sprite is replaced only when that child path exists and has a
		// UISprite.
		Transform kFind = CustomPos.transform.Find("Button (Custom) WeaponTop/Sprite");
		if( kFind != null ) {
			UISprite kSprite = kFind.GetComponent<UISprite>();
			if( kSprite != null ) {
				kSprite.spriteName = "btnicon_CustomSkills";
			}
		}
		
		ButtonEnhance.gameObject.SetActive (Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableInnWeaponEnhance());
		ButtonEvolve.gameObject.SetActive (Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableInnWeaponEvolve());
		ButtonSell.gameObject.SetActive (Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableInnWeaponSell());
		ButtonTrade.gameObject.SetActive (Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableInnWeaponTrade());

		m_buttonTicketTrade.gameObject.SetActive (Singleton<GlobalDataManager>.I.m_Tutorial.IsTutorial () == false);

		// Outside the tutorial OriginalPos moves to y 230 and CustomPos to y 100, 130 units below;
		// in the tutorial the custom group is hidden and OriginalPos keeps its position.
		if (Singleton<GlobalDataManager>.I.m_Tutorial.IsTutorial () == false) {
			CustomPos.SetActive(true);
			OriginalPos.transform.localPosition = new Vector3(0, 230.0f, 0);
			CustomPos.transform.localPosition = new Vector3(0, 100.0f, 0);

			for(int i=0;i<m_LockButtonList.Length;i++) {	
				// Every listed lock button is locked while weapon combine is closed.
				m_LockButtonList[i].SetLock(!Singleton<GlobalDataManager>.I.isWeaponCombineOpen);
			}

			// Storage is locked when the maximum warehouse size is 0.
			m_StorageLockButton.SetLock(0 == Singleton<GlobalDataManager>.I.m_Player.status.GetMaxWeaponWarehouse());
		} else {
			CustomPos.SetActive(false);
		}

		// An empty banner name hides the combine banner; otherwise the texture is taken from the
		// loaded assets by its built path and sized to its pixels.
		if (!string.IsNullOrEmpty(deckInfoModel.weaponCombineBanner)) {
			m_BannerCombine.gameObject.TrySetActive(true);
			m_BannerCombine.mainTexture = assets.results[DeckInfoModel.GetButtonBannerPath(deckInfoModel.weaponCombineBanner)].asset as Texture;
			m_BannerCombine.MakePixelPerfect();
		} else {				
			m_BannerCombine.gameObject.TrySetActive (false);
		}
	}
	
	private void OnButton(GameObject buttonObj)
	{	
		// イベントリスナーに投げる
		if (m_OnButton != null) {
			m_OnButton(buttonObj);
		}
	}
}
