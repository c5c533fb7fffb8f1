using UnityEngine;

/// <summary>
/// Shop of the item pouch: the player's crystals and the way to buy more. Closing reports whether
/// items were bought and whether crystals were purchased.
/// </summary>
public class UI_ItemShop : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelCrystal;

	public UI_ItemList.OnClose m_OnClose;

	private bool m_ItemBought;
	private bool m_JewelPurchased;

	void Start()
	{
		UpdateCrystal();
	}

	private void UpdateCrystal()
	{
		m_LabelCrystal.text = Singleton<GlobalDataManager>.I.m_Player.status.crystal.ToString("#,0");
	}

	void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
		case "Button Crystal":
			OpenPurchase();
			break;
		default:
			Close();
			break;
		}
	}

	/// <summary>
	/// Opens the crystal purchase screen; this shop hides until it closes.
	/// </summary>
	private void OpenPurchase()
	{
		var purchaseObject = Instantiate(Resources.Load("UI/Prefabs/UI_Purchase")) as GameObject;
		purchaseObject.transform.parent = transform.parent;
		purchaseObject.transform.localPosition = Vector3.zero;
		purchaseObject.transform.localScale = Vector3.one;
		var purchase = purchaseObject.GetComponent<UI_Purchase>();
		purchase.m_OnClose = (bool purchased) =>
		{
			m_JewelPurchased |= purchased;
			Destroy(purchase.gameObject);
			gameObject.SetActive(true);
			UpdateCrystal();
		};
		gameObject.SetActive(false);
		purchase.Open();
	}

	public void Close()
	{
		UI_ItemList.OnClose onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose(m_ItemBought, m_JewelPurchased);
		}
	}
}
