/*
 * Shows one character gacha banner. Setup lays out the draw buttons, stamp, conversion and
 * ticket-count widgets from a Config. Update then cycles through the head master's cardAds,
 * showing a 3D preview model and its information panel for about five seconds each. The cycle is a
 * small state machine: Load requests the current ad's model, the load callback moves to Start,
 * Start builds the model and preloads the next ad, and Idle turns the model before playing its
 * return motion. Setup must run before the first Update, which reads m_HeadGachaMaster. GetHeight
 * sums whatever parts Setup, SetupSpriteBottom and SetupOncePurchaseInfoKr turned on.
 */
using UnityEngine;

// Chara 詳細
public class UI_GachaCharaCrystal : MonoBehaviour
{
	private const float SIMPLE_WITH_LABEL_ROOT_OFFSET_Y = -190f;
	private const float SIMPLE_WITH_LABEL_BOTTOM_OFFSET_Y = -360f;

	private const float SIMPLE_BOTTOM_ROOT_OFFSET_Y = -100f;
	private const float SIMPLE_SPRITE_BOTTOM_OFFSET_Y = -270f;

	private const int BG_HEIGHT_SIMPLE_WITH_LABEL = 340;
	private const int BG_HEIGHT_SIMPLE = 250;
	/// <summary>
	/// GetHeight starts from this value when a description label exists and from
	/// BG_HEIGHT_NORMAL_WITHOUT_LABEL otherwise; the two differ by 80.
	/// </summary>
	private const int BG_HEIGHT_NORMAL = 895;
	private const int LABEL_HEIGHT = 80;
	private const int BG_HEIGHT_NORMAL_WITHOUT_LABEL = 815;
	private const int BG_HEIGHT_BOTTOM_WITHOUT_LABEL = 310;

	private const float BUTTON_ROOT_WITHOUT_LABEL_OFFSET_Y = -675;
	private const int GACHA_STAMP_HEIGHT = 200;
	/// <summary>
	/// Setup moves the conversion widget 250 units down (a local Y offset of -250) when a stamp
	/// detail is shown.
	/// </summary>
	private const int GACHA_CONVERT_OFFSET_WITH_STAMP = 250;
	private const float ITEM_POSSESSION_HEIGHT = 32;

	/// <summary>
	/// Close is a waiting state: Idle sets it while the return motion plays, and only that motion's
	/// completion callback moves the step back to Load.
	/// </summary>
	private enum Step
	{
		Load,
		Loading,
		Start,
		Open,
		Idle,
		Close,
	}
	private Step step;
	/// <summary>
	/// Camera positions indexed by the weapon type's integer value minus one (see SetupCharaInfo);
	/// only the eighth entry differs, placing the camera higher and farther back.
	/// </summary>
	private static readonly Vector3[] CameraPosTable = new Vector3[]{
		new Vector3(0, 45, -140),
		new Vector3(0, 45, -140),
		new Vector3(0, 45, -140),
		new Vector3(0, 45, -140),
		new Vector3(0, 45, -140),
		new Vector3(0, 45, -140),
		new Vector3(0, 45, -140),
		new Vector3(0, 60, -180),
		new Vector3(0, 45, -140),
		new Vector3(0, 45, -140),
		new Vector3(0, 45, -140),
	};

	[SerializeField]
	private UISprite m_SpriteBG;

	[SerializeField]
	private GameObject m_ButtonRoot;

	[SerializeField]
	private UI_GachaCharaInformation information;
	[SerializeField]
	private GameObject modelRoot;

	[SerializeField]
	private Camera modelCamera;

	[SerializeField]
	private UI_GachaButton buttonSingle;
	[SerializeField]
	private GameObject buttonSingleDisable;

	[SerializeField]
	private UI_GachaButton buttonEleven;

	[SerializeField]
	private GameObject m_objTapCollider;

	[SerializeField]
	private UISprite m_SpriteTop;

	[SerializeField]
	private UISprite m_SpriteBottom;
	[SerializeField]
	private UIWidget m_SpriteBottomAnchor;

	[SerializeField]
	private UI_GachaStampDetail m_StampDetail;
	/// <summary>
	/// Set by Setup; non-null means the stamp detail is shown and GetHeight adds
	/// GACHA_STAMP_HEIGHT.
	/// </summary>
	public GachaStampModel m_GachaStampModel { get; private set; }

	[SerializeField]
	private UILabel m_LabelDescription;

	[SerializeField]
	private UIRect m_LabelDescriptionAnc;

	[SerializeField]
	private UI_GachaCharaConvert m_gachaCharaConvert;

	[SerializeField, Header("チケット所持数")]
	private Transform m_ItemPossessionRoot;
	/// <summary>
	/// Created on the first Setup that has a cost item and reused by later Setup calls; stays null
	/// if no Setup had one.
	/// </summary>
	private UI_GachaItemPossession m_ItemPossession;

	/// <summary>
	/// Raised with the Master of the pressed draw button; the stamp button raises
	/// m_OnButtonStampDetail with this component instead.
	/// </summary>
	public System.Action<GachaMaster> m_OnButton;

	/// <summary>
	/// gm1 when present, else gm11; its description drives the label and its cardAds drive the
	/// preview cycle.
	/// </summary>
	private GachaMaster m_HeadGachaMaster;

	public System.Action<UI_GachaCharaCrystal> m_OnButtonStampDetail;
	
	private Player player;
	private int playerWeaponType;

	/// <summary>
	/// Created once by setupChara and shared: modelCamera renders into it and the information
	/// panel's modelView displays it.
	/// </summary>
	private RenderTexture m_RenderTextureChara;

	public class Config
	{
		public GachaMaster gm1;
		public GachaMaster gm11;
		public GachaStampModel gs;
		public AssetsModel assets;
		public ConvertTicketInfo convertTicketInfo;
		/// <summary>
		/// Handed to the conversion widget's Open together with the ticket info.
		/// </summary>
		public System.Action reloadAction;
	}

	/// <summary>
	/// Expects at least one of gm1 and gm11 to be non-null, since the description is read from
	/// whichever becomes the head master. Resets the preview index to 0 but leaves step untouched.
	/// </summary>
	public void Setup(Config config)
	{
		var gm1 = config.gm1;
		var gm11 = config.gm11;
		var gs = config.gs;
		var assets = config.assets;
		var convertTicketInfo = config.convertTicketInfo;

		// ゲーム内とフォントが異なるため、位置調整をおこなう
		Transform anchor = buttonEleven.transform.FindChild("Gacha Eleven Button/Text");
		if (anchor != null)
		{
			anchor.SetLocalPositionX(-65f);
		}

		anchor = buttonEleven.transform.FindChild("Gacha Eleven Button/Text/Text");
		if (anchor != null)
		{
			anchor.SetLocalPositionX(150f);
		}

		// Scans the single button's children for a UISprite named Text showing txt_gacha_num_01
		// and moves only the first match.
		anchor = buttonSingle.transform.FindChild("Gacha Single Button");
		if(anchor != null)
		{
			int count = anchor.childCount;
			for(int i = 0; i < count; ++i)
			{
				UISprite sprite = anchor.GetChild(i).GetComponent<UISprite>();
				if(sprite == null)
				{
					continue;
				}

				if(sprite.name != "Text")
				{
					continue;
				}

				if(sprite.spriteName != "txt_gacha_num_01")
				{
					continue;
				}

				sprite.transform.SetLocalPositionX(-70f);
				break;
			}
		}

		m_HeadGachaMaster = gm1 ?? gm11;

		m_GachaStampModel = gs;

		dispCharaInfoId = 0;

		// isLabelExist also picks the button root position and background height at the end of
		// Setup, and GetHeight's base height.
		isLabelExist = !string.IsNullOrEmpty(m_HeadGachaMaster.description);
		if (m_LabelDescription != null)
		{
			m_LabelDescription.text = m_HeadGachaMaster.description;
		}

		// offsetY stays 0 without a stamp and becomes -250 with one; it is applied to the
		// conversion widget only when that widget is opened.
		var offsetY = 0f;
		if(m_GachaStampModel != null)
		{
			m_StampDetail.gameObject.SetActive(true);
			m_StampDetail.Setup(m_GachaStampModel);
			offsetY = -GACHA_CONVERT_OFFSET_WITH_STAMP;
		}
		else
		{
			m_StampDetail.gameObject.SetActive(false);
		}

		if(convertTicketInfo != null)
		{
			m_gachaCharaConvert.SetLocalOffsetY(offsetY);
			m_gachaCharaConvert.Open(convertTicketInfo, config.reloadAction);
		}
		else
		{
			m_gachaCharaConvert.Close();
		}

		bool isEnableGachaChara = Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableGachaChara();

		// While the tutorial locks character gacha, only the disabled placeholder is shown;
		// otherwise each draw button appears only if its master exists.
		buttonSingleDisable.SetActive(!isEnableGachaChara);
		buttonSingle.gameObject.SetActive(isEnableGachaChara && (gm1 != null));
		buttonEleven.gameObject.SetActive(isEnableGachaChara && (gm11 != null));

		// isActiveAndEnabled follows the SetActive calls above, so only buttons that ended up
		// active in the hierarchy receive their master.
		if (buttonSingle.isActiveAndEnabled)
		{
			buttonSingle.Setup(gm1, assets);
		}
		if (buttonEleven.isActiveAndEnabled)
		{
			buttonEleven.Setup(gm11, assets);
		}
		// With a single master its button is centred at x = 0; with both, the prefab's x positions
		// are kept.
		if (gm1 != null && gm11 == null)
		{
			buttonSingle.transform.SetLocalPositionX(0);
		}
		if (gm1 == null && gm11 != null)
		{
			buttonEleven.transform.SetLocalPositionX(0);
		}

		// ガチャ専用チケット所持数
		var costItem = (gm1 == null ? null : gm1.costItem) ?? (gm11 == null ? null : gm11.costItem);
		m_ItemPossessionRoot.gameObject.TrySetActive(costItem != null);
		if (costItem != null)
		{
			if (m_ItemPossession == null)
			{
				m_ItemPossession = UI_Util.CreateUI<UI_GachaItemPossession>(m_ItemPossessionRoot, "Gacha/UI_GachaItemPossession");
			}
			m_ItemPossession.Setup(costItem);
		}

		// ガチャボタンのオフセット
		var buttonRootPos = new Vector3(0, -670f, 0f);
		var baseHeight = 280;
		if (isLabelExist)
		{
			buttonRootPos = new Vector3(0, -770f, 0f);
			baseHeight = 280 + 70;
		}
		m_ButtonRoot.transform.localPosition = buttonRootPos;
		m_SpriteBG.height = baseHeight;
	}

	// ガチャ仕切り線表示
	public void SetupSpriteBottom(bool isDisplay)
	{
		// GetHeight reads m_IsSeparated to add the separator's height, so this should run before
		// GetHeight.
		m_IsSeparated = isDisplay;
		if(m_SpriteBottom != null)
		{
			m_SpriteBottom.gameObject.SetActive(m_IsSeparated);
		}

		if(!isDisplay)
		{
			return;
		}

		// The separator anchors to the conversion widget when it is active, else to the
		// ticket-count row if it exists and is active, else to the background.
		Transform anchor = m_SpriteBG.transform;
		if(m_gachaCharaConvert.IsActive())
		{
			anchor = m_gachaCharaConvert.GetAnchor();
		}
		else if (m_ItemPossession != null)
		{
			if (m_ItemPossession.isActiveAndEnabled)
			{
				anchor = m_ItemPossession.transform;
			}
		}

		m_SpriteBottomAnchor.SetAnchor(anchor);
	}

	/// <summary>
	/// Does nothing before Setup has chosen a head master; otherwise ensures the render texture
	/// exists, destroys any previous preview model and builds the one for dispCharaInfoId.
	/// </summary>
	private void setupChara()
	{
		if (m_HeadGachaMaster == null)
		{
			return;
		}

		if (m_RenderTextureChara == null)
		{
			m_RenderTextureChara = new RenderTexture(512, 512, 24, RenderTextureFormat.ARGB32);

			modelCamera.targetTexture = m_RenderTextureChara;
			information.modelView.mainTexture = m_RenderTextureChara;
		}


		if (player != null)
		{
			GameObject.Destroy(player.gameObject);
			player = null;
		}

		SetupCharaInfo(dispCharaInfoId);
	}

	/// <summary>
	/// Out-of-range ids switch the information panel to its simple layout. PopGachaPreviewPlayer
	/// may return null, in which case no model is placed but the panel is still filled for the ad.
	/// </summary>
	private void SetupCharaInfo(int id)
	{
		if (id >= m_HeadGachaMaster.cardAds.Count)
		{
			information.SetupSimple();
			return;
		}

		var ad = m_HeadGachaMaster.cardAds[id];
		player = Singleton<CharacterManager>.I.PopGachaPreviewPlayer(ad.card);
		if (player != null)
		{
			playerWeaponType = (int)ad.WeaponType();

			// The index is the weapon type's integer value minus one, so a value of 8 selects the
			// eighth table entry.
			modelCamera.transform.localPosition = CameraPosTable[playerWeaponType - 1];


			// アサインする
			player.dispCamera = modelCamera;

			player.transform.parent = modelRoot.transform;
			// The model is parented under modelRoot and scaled by 100; the rotation is written to
			// both the transform and TargetRotate so it starts at 135 degrees, and Idle turns it
			// from there through TargetRotate.
			player.transform.localScale = Vector3.one * 100;
			player.transform.localPosition = Vector3.forward;
			// 演出制御のために正規化させた向きに変更する
			player.transform.localRotation =
			player.TargetRotate = Quaternion.Euler(0, 135, 0);

			// 最初は武器持っていない
			player.HideWeapon();

			// デポケモーションを再生・出現
			string actionName = player.unit.GetChangeAppearActionName(0, CardModel.Param.JobStyleScene.Gacha);
			CharacterStateAction action = player.PlayActionPath(actionName, Character.ActingActionMode.Normal, false, null, true);
			// When the appear motion ends, the voice plays only if IsPlayVoice is set; the null
			// check covers the model having been destroyed in the meantime by Close or setupChara.
			action.onCompleteAction = () =>
			{
				if (player != null)
				{
					if (IsPlayVoice)
					{
						player.PlayVoice(ad.cId, SoundManager.VoiceType.Appear);
					}

					player.SetShadowRootVisible(false, true);
				}
			};
			action.ApplyFirstMotion();
		}

		information.Setup(ad);
	}
	private void CloseCharaInfo(System.Action onComplete)
	{
		information.Close(() =>
		{
			if (onComplete != null)
			{
				onComplete();
			}
		});
	}

	/// <summary>
	/// Index into m_HeadGachaMaster.cardAds of the ad being shown; Setup resets it to 0.
	/// </summary>
	private int dispCharaInfoId;
	bool isLabelExist = false;
	/// <summary>
	/// Checked only when an appear motion completes, so a change affects the next appearance.
	/// </summary>
	public bool IsPlayVoice = false;
	private bool m_IsSeparated;

	/// <summary>
	/// Seconds spent in Idle, advanced by TimeManager's 3D delta time.
	/// </summary>
	private float timer;

	private void Update()
	{
		switch (step)
		{
			// If cardAds is empty or the index is past its end, no load is requested and the step
			// remains Loading, because the load callback is the only path to Start.
			case Step.Load:
				information.Hide();

				step = Step.Loading;
				if (m_HeadGachaMaster.cardAds.Count > dispCharaInfoId)
				{
					Singleton<CharacterManager>.I.RequestLoadGachaChara(m_HeadGachaMaster.cardAds[dispCharaInfoId], (ba) =>
					{
						step = Step.Start;
					});
				}
				break;
			case Step.Loading:
				break;
			case Step.Start:
				setupChara();
				// Preloads the following ad while this one shows; after the last ad nothing is
				// preloaded.
				if (dispCharaInfoId < m_HeadGachaMaster.cardAds.Count - 1)
				{
					Singleton<CharacterManager>.I.RequestLoadGachaChara(m_HeadGachaMaster.cardAds[dispCharaInfoId + 1], (ba) =>
					{
					});
				}

				step = Step.Open;
				break;
			case Step.Open:
				step = Step.Idle;
				timer = 0;
				break;
			case Step.Idle:

				// Over five seconds the model turns from 135 to 225 degrees; at timer = 2.5 it
				// targets 135 + 2.5 / 5 * 90 = 180.
				if (timer > 5f)
				{
					step = Step.Close;

					if (null != player)
					{
						// デポケモーションを再生・消滅
						string actionName = player.unit.GetChangeReturnActionName(0, CardModel.Param.JobStyleScene.Gacha);
						CharacterStateAction action = player.PlayActionPath(actionName, Character.ActingActionMode.Normal, false, null, true);
						// With a model, the step returns to Load when the return motion finishes,
						// which also advances the index and wraps it to 0 after the last one.
						action.onCompleteAction = () =>
						{
							step = Step.Load;
							++dispCharaInfoId;
							if (dispCharaInfoId >= m_HeadGachaMaster.cardAds.Count)
							{
								dispCharaInfoId = 0;
							}
							// キャラクターを消す
							if (player != null)
							{
								GameObject.Destroy(player.gameObject);
								player = null;
							}
						};

						// The panel's close callback is empty here; advancing waits for the return
						// motion instead.
						CloseCharaInfo(() =>
						{
						});
					}
					else
					{
						// Without a model, the step goes straight back to Load once the five
						// seconds pass.
						step = Step.Load;
						++dispCharaInfoId;
						if (dispCharaInfoId >= m_HeadGachaMaster.cardAds.Count)
						{
							dispCharaInfoId = 0;
						}
					}
				}
				else
				{
					if (player != null)
					{
						player.TargetRotate = Quaternion.Euler(0, 135 + timer / 5f * 90, 0);
					}
				}
				// timer also advances on the frame that leaves Idle; Open resets it to 0 before
				// the next idle period.
				timer += Singleton<TimeManager>.I.DeltaTime3D;
				break;
			case Step.Close:
				break;
		}
	}

    /// <summary>
    /// Destroys the preview model without changing step.
    /// </summary>
    public void Close()
    {
        if (player != null)
        {
            GameObject.Destroy(player.gameObject);
            player = null;
        }
    }

    /// <summary>
    /// While the tutorial disables character gacha, every press is answered with the locked-menu
    /// dialog. Otherwise the pressed GameObject's name picks the callback, and the draw buttons
    /// pass their Master cast to GachaMaster.
    /// </summary>
    protected void OnButton(GameObject buttonObj)
    {
		if (!Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableGachaChara())
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.MENU_WARN_LOCKED));
			return;
		}

		switch(buttonObj.name)
		{
			case "Gacha Stamp Button":
				Util.SafeInvoke(m_OnButtonStampDetail, this);
				break;
			case "Gacha Single Button":
				Util.SafeInvoke(m_OnButton, buttonSingle.Master as GachaMaster);
				break;
			case "Gacha Eleven Button":
				Util.SafeInvoke(m_OnButton, buttonEleven.Master as GachaMaster);
				break;
		}
    }

    /// <summary>
    /// Toggles the information panel between its 3D model and 2D bust presentation.
    /// </summary>
    private void OnClickModeChange(GameObject buttonObj)
    {
        if (information != null)
        {
            information.ChangeDispMode();
        }
    }

	/// <summary>
	/// Adds a UI_Finger prefab instance centred on the single draw button; each call adds another.
	/// </summary>
	public void CreateFinger()
	{
		GameObject button = GameObject.Instantiate(Resources.Load("UI/Prefabs/UI_Finger")) as GameObject;
		button.transform.parent = buttonSingle.transform;
		button.transform.localScale = Vector3.one;
		button.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Example: no label, no separator, no stamp, conversion height 0 and the ticket row active
	/// gives 815 + 32 = 847. The ticket row counts when its root is activeSelf, as Setup leaves it.
	/// </summary>
	public float GetHeight()
	{
		float height = 0;

		if (isLabelExist == true)
		{
			height = BG_HEIGHT_NORMAL;
		}
		else
		{
			height = BG_HEIGHT_NORMAL_WITHOUT_LABEL;
		}

		// 仕切り線があるかどうか
		if(m_IsSeparated)
		{
			height += m_SpriteBottom.height;
		}

		// スタンプがあるか
		if(m_GachaStampModel != null)
		{
			height += GACHA_STAMP_HEIGHT;
		}

		// コンバートがあるか
		height += m_gachaCharaConvert.GetHeight();

		// 所持枚数かあるか
		if(m_ItemPossessionRoot.gameObject.activeSelf)
		{
			height += ITEM_POSSESSION_HEIGHT;
		}

		// The once-purchase offset counts only after SetupOncePurchaseInfoKr has stored info with
		// a positive gachaId.
		if (oncePurchaseInfoKr != null && oncePurchaseInfoKr.gachaId > 0)
		{
			height += oncePurchaseInfoKr.offsetY;
		}

		return height;
	}

	/// <summary>
	/// Places a once-purchase prefab under the single button's parent and sizes its banner and
	/// button textures to their pixel size. It then hides the background, both draw buttons, the
	/// placeholder and the stamp detail. Both assets are expected to hold a Texture2D.
	/// </summary>
	public void SetupOncePurchaseInfoKr(OncePurchaseInfoKr oncePurchaseInfo, AssetModel bannerAsset, AssetModel buttonAsset)
	{
		oncePurchaseInfoKr = oncePurchaseInfo;

		GameObject purchaseObj = GameObject.Instantiate(Resources.Load("UI/Prefabs/UI_KR/Button_OncePurchase")) as GameObject;
		purchaseObj.transform.parent = buttonSingle.transform.parent;
		purchaseObj.transform.localPosition = new Vector3(oncePurchaseInfoKr.goX, oncePurchaseInfoKr.goY);

		Transform bannerTF = purchaseObj.transform.Find("Banner");
		if (bannerTF != null)
		{
			UITexture bannerTex = bannerTF.GetComponent<UITexture>();

			Texture2D bannerTex2d = bannerAsset.asset as Texture2D;
			bannerTex.mainTexture = bannerTex2d;
			bannerTex.width = bannerTex2d.width;
			bannerTex.height = bannerTex2d.height;

			bannerTF.transform.localPosition = new Vector3(oncePurchaseInfoKr.bannerX, oncePurchaseInfoKr.bannerY, 0);
			bannerTF.localScale = Vector3.one * oncePurchaseInfoKr.bannerScale;
		}

		Transform buttonTF = purchaseObj.transform.Find("Button");
		if (buttonTF != null)
		{
			UITexture buttonTex = buttonTF.GetComponent<UITexture>();

			Texture2D buttonTex2d = buttonAsset.asset as Texture2D;
			buttonTex.mainTexture = buttonTex2d;
			buttonTex.width = buttonTex2d.width;
			buttonTex.height = buttonTex2d.height;

			buttonTF.transform.localPosition = new Vector3(oncePurchaseInfoKr.buttonX, oncePurchaseInfoKr.buttonY, 0);
			buttonTF.localScale = Vector3.one * oncePurchaseInfoKr.buttonScale;
		}

		if (buttonTF != null)
		{
			Transform priceTF = buttonTF.Find("Price");
			UILabel priceLabel = priceTF.GetComponent<UILabel>();

			priceLabel.text = oncePurchaseInfo.price;

			UIButtonMessage buttonMessage = buttonTF.GetComponent<UIButtonMessage>();
			// The price button sends RequestOncePurchaseCharaGachaKr to the first UI_Gacha found
			// in the scene; if none exists, the prefab's message target is left as it is.
			UI_Gacha gachaObj = FindObjectOfType<UI_Gacha>();
			if (gachaObj != null)
			{
				buttonMessage.target = gachaObj.gameObject;
				buttonMessage.functionName = "RequestOncePurchaseCharaGachaKr";
			}
		}

		purchaseObj.transform.localScale = Vector3.one;

		m_SpriteBG.gameObject.SetActive(false);
		buttonSingle.gameObject.SetActive(false);
		buttonEleven.gameObject.SetActive(false);
		buttonSingleDisable.gameObject.SetActive(false);
		m_StampDetail.gameObject.SetActive(false);
	}

	/// <summary>
	/// Null until SetupOncePurchaseInfoKr runs; read by GetHeight.
	/// </summary>
	OncePurchaseInfoKr oncePurchaseInfoKr;
}
