using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// UI_Gacha: the gacha screen. It lists the open character gachas as panels (one per banner, with
/// its single and eleven draw buttons), draws from the one the player picks after a confirmation,
/// plays the draw scene and shows the drawn characters on the result page.
/// </summary>
public partial class UI_Gacha : UIController
{
	public enum MainGachaType
	{
		Chara,
	}

	private const string CHARA_PANEL_PATH = "UI/Prefabs/Gacha/UI_GachaCharaCrystal";
	private const float PANEL_SPACE = 20f;

	[SerializeField]
	private GameObject m_PageTop;
	[SerializeField]
	private Transform m_PanelRoot;
	[SerializeField]
	private UILabel m_LabelCrystal;
	[SerializeField]
	private GameObject m_PageActing;
	[SerializeField]
	private GameObject m_ObjGachaBG;
	[SerializeField]
	private Animation m_AnimGachaBG;
	[SerializeField]
	private Texture m_TextureGachaRaritySilver;
	[SerializeField]
	private Texture m_TextureGachaRarityGold;
	[SerializeField]
	private string itemPurchaseUrlKr = string.Empty;

	private readonly string pathGachaEffectRarity = "OutGame/CharacterGacha/Prefabs/CharacterGacha_Rarity.prefab";
	private readonly string pathGachaEffectCut01 = "OutGame/CharacterGacha/Prefabs/CharacterGacha_eleven_Cut01.prefab";
	private readonly string pathGachaEffectCut02 = "OutGame/CharacterGacha/Prefabs/CharacterGacha_eleven_Cut02.prefab";
	private readonly string pathGachaEffectCut03 = "OutGame/CharacterGacha/Prefabs/CharacterGacha_eleven_Cut03.prefab";
	private readonly string pathGachaEffectCut03Legend = "OutGame/CharacterGacha/Prefabs/CharacterGacha_eleven_Cut03_Redcarpet.prefab";

	private MainGachaType m_mainGachaType = MainGachaType.Chara;
	private int selectGachaId;
	private GachaMaster selectGachaMaster;
	private List<GachaMaster> m_GachaMasters = new List<GachaMaster>();
	private List<GachaStampModel> m_GachaStamps = new List<GachaStampModel>();
	private List<UI_GachaCharaCrystal> m_Panels = new List<UI_GachaCharaCrystal>();
	private GachaExeModel.Param m_GachaResult;
	private AssetsModel m_assets = new AssetsModel();
	private List<string> m_PathCharaEffect = new List<string>();
	private List<Player> m_Players = new List<Player>();
	private List<Transform> m_Weapons = new List<Transform>();
	private List<GameObject> m_SubWeapons = new List<GameObject>();

	private GameObject m_ObjGachaEffectCut01;
	private GameObject m_ObjGachaEffectCut02;
	private GameObject m_ObjGachaEffectCut03;
	private GameObject m_ObjGachaEffectRarity;
	private GameObject m_ObjRainbowRune;
	private EffectController m_gachaEffect;
	private bool m_bSkipChara;

	private Action<bool> m_PurchasedCallback;
	private Action onExeGachaCompleteKr;
	private OncePurchaseInfoKr oncePurchaseInfoKr;
	private string m_UserIdHash = string.Empty;

	/// <summary>The last draw's result (null before the first draw).</summary>
	public GachaExeModel.Param GachaResult { get { return m_GachaResult; } }
	public List<GachaMaster> GachaMasters { get { return m_GachaMasters; } }
	public List<UI_GachaCharaCrystal> Panels { get { return m_Panels; } }
	public List<GachaStampModel> GachaStamps { get { return m_GachaStamps; } }

	public override void Open(Action<bool> onComplete)
	{
		gameObject.SetActive(true);
		m_PageActing.SetActive(false);
		m_ObjGachaBG.SetActive(false);
		m_UserIdHash = Singleton<GlobalDataManager>.I.m_Player.info.id.ToString();
		RequestGachaInfo(m_mainGachaType, selectGachaId, () =>
		{
			OpenCharaGachaPage(m_mainGachaType, selectGachaId);
			Util.SafeInvoke(onComplete, true);
		});
	}

	public override void Close()
	{
		ClearPanels();
		if (Singleton<ResourceManager>.IsValid())
		{
			Singleton<ResourceManager>.I.Unload(this);
		}
		base.Close();
	}

	/// <summary>
	/// Fetches the open gachas; gachaId picks the one to show first (0 keeps the server's order).
	/// </summary>
	private void RequestGachaInfo(MainGachaType type, int gachaId, Action onComplete)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<GachaInfoModel>(GachaInfoModel.URL, (GachaInfoModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, (Dialog.Result sel) =>
				{
					if (sel == Dialog.Result.Yes)
					{
						RequestGachaInfo(type, gachaId, onComplete);
					}
					else
					{
						SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
					}
				});
				return;
			}
			m_GachaMasters = ret.result.gachaList;
			m_GachaStamps = ret.result.gachaStamps;
			if (ret.result.oncePurchaseInfoKr != null)
			{
				oncePurchaseInfoKr = ret.result.oncePurchaseInfoKr;
			}
			LoadPanelAssets(onComplete);
		});
	}

	/// <summary>
	/// Loads the button and balloon images the panels show, the once-purchase offer's banner and
	/// button, and the draw scene's cuts and rarity logo.
	/// </summary>
	private void LoadPanelAssets(Action onComplete)
	{
		var paths = new List<string> { pathGachaEffectCut01, pathGachaEffectCut02, pathGachaEffectCut03, pathGachaEffectCut03Legend, pathGachaEffectRarity };
		foreach (var master in m_GachaMasters)
		{
			if (!string.IsNullOrEmpty(master.PathButtonImg)) paths.Add(master.PathButtonImg);
			if (!string.IsNullOrEmpty(master.PathBalloonImg)) paths.Add(master.PathBalloonImg);
		}
		if (oncePurchaseInfoKr != null)
		{
			paths.Add(oncePurchaseInfoKr.bannerImg);
			paths.Add(oncePurchaseInfoKr.buttonImg);
		}
		StartCoroutine(Singleton<ResourceManager>.I.LoadAsync(paths, this, (AssetsModel assets) =>
		{
			foreach (var pair in assets.results)
			{
				m_assets.results[pair.Key] = pair.Value;
			}
			Util.SafeInvoke(onComplete);
		}));
	}

	/// <summary>
	/// Shows the top page: one panel per banner, pairing the single and the eleven draw of it.
	/// </summary>
	private void OpenCharaGachaPage(MainGachaType type, int gachaId)
	{
		m_mainGachaType = type;
		selectGachaId = gachaId;
		ClearPanels();
		m_PageTop.SetActive(true);
		UpdateCrystalNum();
		Singleton<OutGameManager>.I.Menu.OpenBottomMenu();

		var banners = new List<string>();
		foreach (var master in m_GachaMasters)
		{
			if (!banners.Contains(master.bannerImg))
			{
				banners.Add(master.bannerImg);
			}
		}
		float y = 0f;
		foreach (var banner in banners)
		{
			var config = new UI_GachaCharaCrystal.Config();
			config.gm1 = m_GachaMasters.Find(m => m.bannerImg == banner && m.num <= 1);
			config.gm11 = m_GachaMasters.Find(m => m.bannerImg == banner && m.num > 1);
			config.gs = m_GachaStamps.Find(st => (config.gm1 != null && st.gachaId == config.gm1.id) || (config.gm11 != null && st.gachaId == config.gm11.id));
			config.assets = m_assets;
			config.reloadAction = () => RequestGachaInfo(m_mainGachaType, selectGachaId, () => OpenCharaGachaPage(m_mainGachaType, selectGachaId));

			var panelObject = Instantiate(Resources.Load(CHARA_PANEL_PATH)) as GameObject;
			panelObject.name = "UI_GachaCharaCrystal" + m_Panels.Count;
			panelObject.transform.parent = m_PanelRoot;
			panelObject.transform.localScale = Vector3.one;
			panelObject.transform.localPosition = new Vector3(0f, y, 0f);
			var panel = panelObject.GetComponent<UI_GachaCharaCrystal>();
			panel.Setup(config);
			panel.m_OnButton = OnSelectGacha;
			panel.m_OnButtonStampDetail = p => Singleton<NotificationManager>.I.Open(GlobalDataManager.GetNotificationUrl(p.m_GachaStampModel.newsUrl), null, true);
			var head = config.gm1 ?? config.gm11;
			if (oncePurchaseInfoKr != null && head.id == oncePurchaseInfoKr.gachaId)
			{
				panel.SetupOncePurchaseInfoKr(oncePurchaseInfoKr, m_assets.results[oncePurchaseInfoKr.bannerImg], m_assets.results[oncePurchaseInfoKr.buttonImg]);
			}
			m_Panels.Add(panel);
			y -= panel.GetHeight() + PANEL_SPACE;
		}
	}

	private void ClearPanels()
	{
		foreach (var panel in m_Panels)
		{
			if (panel != null)
			{
				panel.Close();
				Destroy(panel.gameObject);
			}
		}
		m_Panels.Clear();
	}

	private void UpdateCrystalNum()
	{
		m_LabelCrystal.text = Singleton<GlobalDataManager>.I.m_Player.status.crystal.ToString("#,0");
	}

	/// <summary>
	/// A draw button was pressed: confirm the price, then draw.
	/// </summary>
	private void OnSelectGacha(GachaMaster master)
	{
		if (master == null || Singleton<UIManager>.I.CommonUI.FrontalCollider)
		{
			return;
		}
		selectGachaMaster = master;
		selectGachaId = master.id;
		string message = master.costItem != null
			? string.Format("{0} x{1}", master.costItem.name, master.costItem.num)
			: string.Format("{0} : {1}", master.name, master.crystalNum);
		Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, message, (Dialog.Result sel) =>
		{
			if (sel != Dialog.Result.Yes)
			{
				return;
			}
			RequestCharaGacha(master, (bool success, bool shouldReload) =>
			{
				if (!success && shouldReload)
				{
					RequestGachaInfo(m_mainGachaType, selectGachaId, () => OpenCharaGachaPage(m_mainGachaType, selectGachaId));
				}
			});
		});
	}

	/// <summary>
	/// Draws from master: with its tickets when it takes tickets, with a store purchase when a
	/// product pays for it, else with crystals (or free). Without enough crystals the player is
	/// offered the crystal shop first (m_PurchasedCallback hears whether a purchase was made). On
	/// success the player's data is updated and the draw scene starts; onComplete gets (success,
	/// whether the gacha list should be reloaded).
	/// </summary>
	private void RequestCharaGacha(GachaMaster master, Action<bool, bool> onComplete)
	{
		var status = Singleton<GlobalDataManager>.I.m_Player.status;
		if (master.costItem == null && master.freeGachaInfo == null && status.crystal < master.crystalNum)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.CMN_CRYSTAL_SHORTAGE_AND_BUY), (Dialog.Result sel) =>
			{
				if (sel != Dialog.Result.Yes)
				{
					onComplete(false, false);
					return;
				}
				OpenPurchase((bool purchased) =>
				{
					Util.SafeInvoke(m_PurchasedCallback, purchased);
					onComplete(false, purchased);
				});
			});
			return;
		}

		onExeGachaCompleteKr = () =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			ApplyGachaResult(m_GachaResult);
			onComplete(true, false);
			StartCoroutine("OpenGachaMultiEffectPage_Impl");
		};
		if (!string.IsNullOrEmpty(master.productId))
		{
			// a draw that a product pays for: the store's answer goes to OnBuyOncePurchaseItemKr, which draws
			Singleton<ShopReceiver>.I.m_OnBuyOncePurchaseItemKr = OnBuyOncePurchaseItemKr;
			SendCanPurchaseOncePurchaseKr();
			return;
		}
		Action<GachaExeModel> onReply = (GachaExeModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, (Dialog.Result r) => onComplete(false, true));
				return;
			}
			m_GachaResult = ret.result;
			onExeGachaCompleteKr();
		};
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		if (master.costItem != null)
		{
			var tickets = Singleton<GlobalDataManager>.I.m_Player.stockItems.FindAll(i => i.num > 0 && Array.IndexOf(master.costItem.iIds, i.iId) >= 0);
			Singleton<NetworkManager>.I.Request<TicketGachaExeSendParam, GachaExeModel>(GachaExeModel.URL_TICKET, TicketGachaExeSendParam.Create(master, tickets), onReply);
			return;
		}
		Singleton<NetworkManager>.I.Request<GachaExeSendParam, GachaExeModel>(GachaExeModel.URL, GachaExeSendParam.Create(master), onReply);
	}

	/// <summary>
	/// Puts the drawn cards, weapons and units into the player's data.
	/// </summary>
	private void ApplyGachaResult(GachaExeModel.Param result)
	{
		var player = Singleton<GlobalDataManager>.I.m_Player;
		if (result.crystal >= 0)
		{
			player.status.crystal = result.crystal;
		}
		player.status.presentNum = result.presentNum;
		player.stockCards.AddRange(result.userCards);
		player.stockWeapons.AddRange(result.userWeapons);
		if (result.items != null)
		{
			player.stockItems = result.items;
		}
		foreach (var deck in player.decks)
		{
			deck.units.AddRange(result.units);
		}
		player.RefreshDecks();
		if (result.gachaMaster != null)
		{
			selectGachaMaster = result.gachaMaster;
		}
		if (result.gachaStampResult != null && result.gachaStampResult.gachaStamp != null)
		{
			GachaStampModel stamp = result.gachaStampResult.gachaStamp;
			m_GachaStamps.RemoveAll(st => st.gachaStampId == stamp.gachaStampId);
			m_GachaStamps.Add(stamp);
		}
		UpdateCrystalNum();
	}

	/// <summary>
	/// Refreshes the selected gacha (its campaign) from the server; reports whether it is still open.
	/// </summary>
	private void UpdateSelectedCharaGachaMaster(Action<bool> onComplete)
	{
		int id = selectGachaMaster != null ? selectGachaMaster.id : selectGachaId;
		RequestGachaInfo(m_mainGachaType, id, () =>
		{
			var master = m_GachaMasters.Find(m => m.id == id);
			if (master != null)
			{
				selectGachaMaster = master;
			}
			onComplete(master != null);
		});
	}

	/// <summary>
	/// Asks the server whether the product may be bought; an error is shown and answers false.
	/// </summary>
	private void ValidateRequestPurchase_Request(UserCanPurchaseSendParam sendParam, Action<bool> onComplete)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<UserCanPurchaseSendParam, UserCanPurchaseModel>(UserCanPurchaseModel.URL, sendParam, (UserCanPurchaseModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, (Dialog.Result r) => onComplete(false));
				return;
			}
			onComplete(true);
		});
	}

	private void OpenPurchase(Action<bool> onClose)
	{
		var purchaseObject = Instantiate(Resources.Load("UI/Prefabs/UI_Purchase")) as GameObject;
		purchaseObject.transform.parent = Singleton<UIManager>.I.SystemGUICamera.transform;
		purchaseObject.transform.localPosition = Vector3.zero;
		purchaseObject.transform.localScale = Vector3.one;
		var purchase = purchaseObject.GetComponent<UI_Purchase>();
		purchase.m_OnClose = (bool purchased) =>
		{
			Destroy(purchase.gameObject);
			UpdateCrystalNum();
			onClose(purchased);
		};
		purchase.Open();
	}

	/// <summary>
	/// The draw scene: the two eleven-draw cuts, then each drawn character in turn, then the
	/// result page. Cuts whose assets are not loaded are left out; a tap skips the characters.
	/// </summary>
	private IEnumerator OpenGachaMultiEffectPage_Impl()
	{
		m_bSkipChara = false;
		m_PageTop.SetActive(false);
		m_PageActing.SetActive(true);
		Singleton<OutGameManager>.I.Menu.CloseBottomMenu();

		if (HasAsset(pathGachaEffectCut01) && HasAsset(pathGachaEffectCut02) && HasAsset(pathGachaEffectRarity))
		{
			m_ObjGachaEffectCut01 = Instantiate(m_assets.results[pathGachaEffectCut01].asset) as GameObject;
			yield return StartCoroutine(OpenGachaMultiEffectPage_CutScene01());
			m_ObjGachaEffectCut02 = Instantiate(m_assets.results[pathGachaEffectCut02].asset) as GameObject;
			yield return StartCoroutine(OpenGachaMultiEffectPage_CutScene02());
			yield return StartCoroutine("OpenGachaMultiEffectPage_CutScene_Desent");
		}
		OpenGachaResultMultiPage();
	}

	private bool HasAsset(string path)
	{
		AssetModel asset;
		return m_assets.results.TryGetValue(path, out asset) && asset != null && asset.asset != null;
	}

	void OnClickSkip(GameObject buttonObj)
	{
		m_bSkipChara = true;
	}

	/// <summary>
	/// Back from the result page or the top page.
	/// </summary>
	void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
		case "Button Skip":
			m_bSkipChara = true;
			break;
		case "Button Purchase":
			OpenPurchase((bool purchased) => { });
			break;
		}
	}
}
