/*
 * Builds and drives a four-tab status window: a town summary, per-weapon bonuses, per-tribe
 * bonuses and per-element attack bonuses. Open must run first; it reads the player model and the
 * global tribe and town masters, works out which building bonuses are active, then fills every
 * panel and shows the summary tab. The per-tribe figures are the player's tribe bonuses with each
 * active building bonus subtracted and clamped at zero. Weapon and tribe tabs swap their detail
 * block with a slide-out, refresh, slide-in iTween sequence, and the named tween "move" blocks a
 * second change while one is running.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Open is the entry point. OnButtonClose, OnButtonDetail, OnButtonJob, OnButtonCharaType,
/// OnButtonElement and OnButtonJobDetail have no caller inside this class. OnButtonCharaTypeDetail
/// is handed to each tribe button in SetupCharatypeButtons.
/// </summary>
public class UI_BrigadeStatus : MonoBehaviour
{
	[Header("共通定義")]
	[SerializeField] private GameObject brigateStatusPanel;
	[SerializeField] private GameObject jobStatusPanel;
	[SerializeField] private GameObject charaTypeStatusPanel;
	[SerializeField] private GameObject elementStatusPanel;
	[SerializeField] private GameObject navButtonDetail;
	[SerializeField] private GameObject navButtonWeapon;
	[SerializeField] private GameObject navButtonTribe;
	[SerializeField] private GameObject navButtonElement;
	[SerializeField] private UISprite 	m_SpriteFrame;

	[Header("詳細画面")]
	[SerializeField] private UILabel deckMaxLabel;
	[SerializeField] private UILabel weaponMaxLabel;
	[SerializeField] private UILabel weaponWarehouseMaxLabel;
	[SerializeField] private UILabel followMaxLabel;
	[SerializeField] private UILabel loveUpLabel;
	[SerializeField] private UILabel productionMoneyMaxLabel;
	[SerializeField] private UILabel productionSoulMaxLabel;
	[SerializeField] private GameObject m_PanelItemList;
	[SerializeField] private GameObject m_Separator;

	[SerializeField][Header("職種パラメータ")] private GameObject weaponAddParamObject;
	[SerializeField] private UILabel titleLabel;
	[SerializeField] private UILabel detailLabel;
	[SerializeField] private UILabel atkValueLabel;
	[SerializeField] private UILabel defValueLabel;
	[SerializeField] private UILabel hitValueLabel;
	[SerializeField] private UILabel hpValueLabel;
	[SerializeField] private UILabel spValueLabel;
	[SerializeField] private UISprite jobCursor;
	[SerializeField] private UISprite weaponIcon;
	[SerializeField] private GameObject newButton;

	[SerializeField][Header("キャラタイプ別パラメータ")] private GameObject charatypeAddParamObject;
	[SerializeField] private UILabel charatypeTitleLabel;
	[SerializeField] private UILabel charatypeDetailLabel;
	[SerializeField] private UILabel charatypeAtkValueLabel;
	[SerializeField] private UILabel charatypeDefValueLabel;
	[SerializeField] private UILabel charatypeHitValueLabel;
	[SerializeField] private UILabel charatypeHpValueLabel;
	[SerializeField] private UILabel charatypeSpValueLabel;
	[SerializeField] private UISprite typeCursor;
	/// <summary>
	/// Whatever the inspector holds here is replaced in Open by a fresh array whose index equals
	/// the tribe id.
	/// </summary>
	[SerializeField] private UserStatusModel.AddParamTribe[] m_CharatypeAddParams;

	[SerializeField][Header("属性効果値パラメータ")] private UILabel elementFireLabel;
	[SerializeField] private UILabel elementWaterLabel;
	[SerializeField] private UILabel elementThunderLabel;

	private System.Action closeCallback;
	private PlayerModel.Param m_PlayerModel;
	/// <summary>
	/// Same order as m_NavButtons (detail, weapon, tribe, element), so each panel lines up with its
	/// tab button.
	/// </summary>
	private GameObject[] m_PanelObjects;
	private GameObject[] m_NavButtons;
	/// <summary>
	/// Job key currently shown or sliding in, such as "Sword". It is compared with clicked button
	/// names to ignore repeat clicks.
	/// </summary>
	private string currentJob;
	/// <summary>
	/// Tribe id currently shown or sliding in. It is also the index into m_CharatypeAddParams.
	/// </summary>
	private int currentCharatypeId;
	private UI_CharatypeButton[] charatypeButtons;
	/// <summary>
	/// Tribe master without id 0, sorted by ascending id. Button order and the default tribe come
	/// from this list.
	/// </summary>
	private List<TribeMasterModel.TribeParam> m_TribeMaster;
	/// <summary>
	/// Building bonuses whose building requirements are all met; filled once per Open by
	/// GetActiveBuildingBonus.
	/// </summary>
	private List<TownMasterModel.BuildingBonus> m_ActiveBuildingBonus;


	public void Open(PlayerModel.Param playerModel, System.Action onClose)
	{
		// Each tab's "Label" child sprite gets a fixed size: 120, 66, 150 and 127 wide, all 36
		// high.
		var buttonLabel = navButtonDetail.transform.FindChild("Label").gameObject;
		if(buttonLabel != null)
		{
			var buttonBadge = buttonLabel.GetComponent<UISprite>();
			buttonBadge.width  = 120;
			buttonBadge.height = 36;
		}

		buttonLabel = this.navButtonWeapon.transform.FindChild("Label").gameObject;
		if(buttonLabel != null)
		{
			var buttonBadge = buttonLabel.GetComponent<UISprite>();
			buttonBadge.width  = 66;
			buttonBadge.height = 36;
		}

		buttonLabel = this.navButtonTribe.transform.FindChild("Label").gameObject;
		if(buttonLabel != null)
		{
			var buttonBadge = buttonLabel.GetComponent<UISprite>();
			buttonBadge.width  = 150;
			buttonBadge.height = 36;
		}

		buttonLabel = this.navButtonElement.transform.FindChild("Label").gameObject;
		if(buttonLabel != null)
		{
			var buttonBadge = buttonLabel.GetComponent<UISprite>();
			buttonBadge.width  = 127;
			buttonBadge.height = 36;
		}

		// The element badges are found by path under this object, so the hierarchy must contain
		// Frame/Element Panel/StatusInfo with Fire, Water and Thunder children.
		var elementInfo = this.transform.Find("Frame/Element Panel/StatusInfo").gameObject;
		var fireLabel = elementInfo.transform.Find("Fire/Label").gameObject;
		if(fireLabel != null)
		{
			var fireBadge = fireLabel.GetComponent<UISprite>();
			fireBadge.width  = 88;
			fireBadge.height = 40;
		}

		var waterLabel = elementInfo.transform.Find("Water/Label").gameObject;
		if(waterLabel != null)
		{
			var waterBadge = waterLabel.GetComponent<UISprite>();
			waterBadge.width  = 88;
			waterBadge.height = 40;
		}

		var thunderLabel = elementInfo.transform.Find("Thunder/Label").gameObject;
		if(thunderLabel != null)
		{
			var thunderBadge = thunderLabel.GetComponent<UISprite>();
			thunderBadge.width  = 88;
			thunderBadge.height = 40;
		}

		this.closeCallback = onClose;
		this.m_PlayerModel = playerModel;
		// Ids {3, 0, 1} become {1, 3}. Index 0 is dropped and the rest are sorted by id so button
		// order and the default tribe follow id order.
		this.m_TribeMaster = GlobalDataManager.I.m_TribeMaster.tribeArr.FindAll(e => {return e.id != 0;});
		this.m_TribeMaster.Sort((a, b) => {return a.id - b.id;});
		this.m_ActiveBuildingBonus = this.GetActiveBuildingBonus();

		// Length is the highest tribe id plus one, so the entry for tribe 5 sits at index 5. Index
		// 0 is created too.
		this.m_CharatypeAddParams = new UserStatusModel.AddParamTribe[GlobalDataManager.I.m_Player.status.GetMaxTribeID + 1];
		for(int i = 0; i < this.m_CharatypeAddParams.Length ; i ++)
		{
			this.m_CharatypeAddParams[i] = new UserStatusModel.AddParamTribe();
			this.m_CharatypeAddParams[i].tribeType = i;
			// The first addTribe entry with this tribe type is copied. Tribes with no entry keep
			// the values a new AddParamTribe starts with.
			var temp = this.m_PlayerModel.addParameter.addTribe.Find(o => {return o.tribeType == i;});
					
			if(temp == null)
			{
				continue;
			}

			this.m_CharatypeAddParams[i].hpUp  = temp.hpUp;
			this.m_CharatypeAddParams[i].spUp  = temp.spUp;
			this.m_CharatypeAddParams[i].atkUp = temp.atkUp;
			this.m_CharatypeAddParams[i].defUp = temp.defUp;
			this.m_CharatypeAddParams[i].hitUp = temp.hitUp;
			this.m_CharatypeAddParams[i].agiUp = temp.agiUp;
		}

		// 街の施設固定補正分を引く
		if(this.m_ActiveBuildingBonus.Count > 0)
		{
			// Every active bonus is taken from every tribe entry, one after another. With hpUp 5
			// and two bonuses of 3 and 4: 5 - 3 = 2, then 2 - 4 clamps to 0.
			foreach(var param in this.m_CharatypeAddParams)
			{
				foreach(var bonus in this.m_ActiveBuildingBonus)
				{
					param.hpUp  = Mathf.Max(0f, param.hpUp  - bonus.hpUp);
					param.spUp  = Mathf.Max(0f, param.spUp  - bonus.spUp);
					param.atkUp = Mathf.Max(0f, param.atkUp - bonus.atkUp);
					param.defUp = Mathf.Max(0f, param.defUp - bonus.defUp);
					param.hitUp = Mathf.Max(0f, param.hitUp - bonus.hitUp);
					param.agiUp = Mathf.Max(0f, param.agiUp - bonus.agiUp);
				}
			}
		}

		// These arrays must be filled before TogglePanel and ToggleButton run below, because both
		// loop over them.
		this.m_PanelObjects = new GameObject[] { this.brigateStatusPanel, this.jobStatusPanel, this.charaTypeStatusPanel, this.elementStatusPanel};
		this.m_NavButtons   = new GameObject[] { this.navButtonDetail,    this.navButtonWeapon, this.navButtonTribe,     this.navButtonElement};

		// 詳細表示
		this.SetupTownDetailPanel(playerModel, this.m_ActiveBuildingBonus);

		// 装備重量ボーナス表示
		this.currentJob = "Sword";
		// The weapon tab opens on the Sword entry. currentJob is set first so a later click on
		// Sword is ignored.
		this.SetJobDetailInfo("Sword");

		// 怪獣タイプ表示
		this.currentCharatypeId = this.m_TribeMaster[0].id;
		// m_TribeMaster[0] is the lowest non-zero id, so the tribe list must not be empty when
		// Open runs.
		this.SetCharaTypeDetailInfo(this.currentCharatypeId);
		this.SetupCharatypeButtons();

		// 属性表示
		this.SetupElementParamDetail();


		// Show the summary tab and disable its button. TogglePanel only calls the slide methods
		// when the weapon or tribe panel is chosen.
		this.TogglePanel(this.brigateStatusPanel);
		this.ToggleButton(this.navButtonDetail);

		// Mock ONの場合のみ表示
		this.newButton.SetActive(GlobalDataManager.I.dummyOpen);
	}


	/// <summary>
	/// Fills the summary labels as base value plus town increase, and either lists the active
	/// building bonuses or hides the separator.
	/// </summary>
	private void SetupTownDetailPanel(PlayerModel.Param playerModel, List<TownMasterModel.BuildingBonus> activeBuildingBonus)
	{
		// A maxCost of 50 and a costUp of 5 display as "50(+5)". Weapon and follow limits use the
		// same pattern.
		deckMaxLabel         .text = playerModel.status.maxCost       + "(+" + playerModel.addParameter.costUp   + ")";
		weaponMaxLabel       .text = playerModel.status.maxWeapon     + "(+" + playerModel.addParameter.weaponUp + ")";
		followMaxLabel       .text = playerModel.status.maxFollow     + "(+" + playerModel.addParameter.followUp + ")";
		loveUpLabel          .text = playerModel.addParameter.loveUp.ToString();
		productionMoneyMaxLabel.text = playerModel.addParameter.addTotalMoneyMax.ToString();
		productionSoulMaxLabel.text = playerModel.addParameter.addTotalSoulMax.ToString();
		weaponWarehouseMaxLabel.text = playerModel.status.GetMaxWeaponWarehouse().ToString();
		// The frame height is fixed at 910 whether or not bonus items are added.
		m_SpriteFrame.height = 910;

		if(activeBuildingBonus.Count > 0)
		{
			// 街の補正の表示セットアップ
			this.SetupBuildingBonusItemList(activeBuildingBonus);
		}
		else
		{
			// With no active bonuses there is nothing to separate, so the divider is hidden.
			this.m_Separator.SetActive(false);
		}
	}


	/// <summary>
	/// Creates one prefab item per bonus under m_PanelItemList and passes it its bonus.
	/// </summary>
	private void SetupBuildingBonusItemList(List<TownMasterModel.BuildingBonus> bonus)
	{
		for(int i = 0; i < bonus.Count; i ++)
		{
			var itemObject = Instantiate(Resources.Load ("UI/Prefabs/UI_BuildingBonusItem")) as GameObject;
			itemObject.transform.parent 		= this.m_PanelItemList.transform;
			itemObject.transform.localScale    = Vector3.one;
			// Items are stacked 120 units apart. Index 0 lands at y = 95, index 1 at -25, index 2
			// at -145.
			itemObject.transform.localPosition = Vector3.up * ((i - 1) * -120 - 25);

			var item = itemObject.GetComponent<UI_BuildingBonusItem>();
			item.Open(bonus[i]);
		}
	}


	/// <summary>
	/// Creates one button per tribe in m_TribeMaster order under the tribe panel. Each button
	/// reports clicks to OnButtonCharaTypeDetail.
	/// </summary>
	private void SetupCharatypeButtons()
	{
		for(int i = 0; i < this.m_TribeMaster.Count; i ++)
		{
			var charatypeButtonObject = Instantiate(Resources.Load ("UI/Prefabs/UI_CharatypeButton")) as GameObject;
			charatypeButtonObject.transform.parent 		= this.charaTypeStatusPanel.transform;
			charatypeButtonObject.transform.localScale    = Vector3.one;
			// Four per row, 155 apart across and 90 apart down. Index 5 lands at x = 155 * 1 - 235
			// = -80, y = -90 * 1 - 75 = -165.
			charatypeButtonObject.transform.localPosition = new Vector3(155f * (i % 4) - 235f, -90 * (i / 4) - 75);
			var button = charatypeButtonObject.GetComponent<UI_CharatypeButton>();
			button.Setup(this.m_TribeMaster[i].shortName, this.OnButtonCharaTypeDetail);
			// The object name is set to the tribe id, but the click handler looks tribes up by the
			// button's text.
			button.name = this.m_TribeMaster[i].id.ToString();
		}
	}


	/// <summary>
	/// Positive values get a leading "+". 7 gives "+7", 0 gives "0", and -3 gives "-3" from its own
	/// sign.
	/// </summary>
	private void SetTextValue(UILabel label, int value)
	{
		string valueText = string.Empty;
		if (0 < value)
		{
			valueText = "+";
		}
		valueText += value.ToString();
		label.text = valueText;
	}

	
	/// <summary>
	/// Runs the callback given to Open; does nothing if that was null.
	/// </summary>
	private void OnButtonClose()
	{
		if(this.closeCallback != null)
		{
			this.closeCallback();
		}
	}


	private void OnButtonJobDetail(GameObject obj)
	{
		// A button named "Button Sword" yields the job key "Sword", which must match a case in
		// SetJobDetailInfo.
		var job = obj.name.Replace("Button ", string.Empty);
		// A click is ignored if its job is already current or the detail block is still sliding,
		// so only one change sequence runs at a time.
		if(job == this.currentJob || iTween.IsRunningByName(this.weaponAddParamObject, "move"))
		{
			return;
		}

		// カーソルを移動
		this.jobCursor.transform.position = obj.transform.position;

		// 説明文をずらしながら変更
		this.ChangeJobDetail(job);
	}


	private void SetJobDetailInfo(string job)
	{
		// Maps job keys to fill methods. "Spear" uses the lance method, "Bow" the arrow method and
		// "Orb" the changer fields.
		switch(job)
		{
		case "Sword":
			this.SetJobDetailSword();
			break;

		case "Glove":
			this.SetJobDetailGlove();
			break;

		case "Axe":
			this.SetJobDetailAxe();
			break;

		case "Spear":
			this.SetJobDetailLance();
			break;

		case "Bow":
			this.SetJobDetailArrow();
			break;

		case "Rod":
			this.SetJobDetailRod();
			break;

		case "DoubleSword":
			this.SetJobDetailDoubleSword();
			break;

		case "RiderLance":
			this.SetJobDetailRiderLance();
			break;

		case "Orb":
			this.SetJobDetailOrb();
			break;

		case "Berserker":
			this.SetJobDetailBerserker();
			break;

		case "RuneSaber":
			this.SetJobDetailRuneSaber();
			break;
		}

		// An unknown key changes no labels but is still stored as the current job.
		this.currentJob = job;
	}

	private void OnButtonCharaTypeDetail(UI_CharatypeButton button)
	{		
		var temp = this.m_TribeMaster.Find(o =>
			{
				// The tribe is matched by short name against the button text. If two tribes share
				// a short name, the first in id order wins.
				return o.shortName == button.text;
			}); 

		if(temp == null)
		{
			return;
		}

		// Same guard as the weapon tab: the current tribe or a running "move" tween stops the
		// change.
		if(temp.id == this.currentCharatypeId || iTween.IsRunningByName(this.charatypeAddParamObject, "move"))
		{
			return;
		}

		// カーソルを移動
		this.typeCursor.transform.position = button.transform.position;

		// 説明文をずらしながら変更
		this.ChangeCharatypeDetail(temp.id);
	}


	/// <summary>
	/// Fills the tribe labels from m_CharatypeAddParams. It returns without change if the id is not
	/// in the tribe list.
	/// </summary>
	private void SetCharaTypeDetailInfo(int id)
	{
		var temp = this.m_TribeMaster.Find(o =>
			{
				return o.id == id;
			}); 

		if(temp == null)
		{
			return;
		}

		// The id is used as an array index, so it must lie between 0 and GetMaxTribeID.
		var param = this.m_CharatypeAddParams[id];
		if(param == null)
		{
			return;
		}

		this.charatypeTitleLabel.text     = temp.name;
		this.charatypeDetailLabel.text    = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_CHARACTER_TYPE_DETAIL), temp.name);
		// Values are rounded to two decimals before display, so 3.456 shows as "+3.46%". The
		// weapon tab below shows raw values.
		this.charatypeAtkValueLabel.text  = string.Format("+{0}%", System.Math.Round((double)param.atkUp, 2));
		this.charatypeDefValueLabel.text  = string.Format("+{0}%", System.Math.Round((double)param.defUp, 2));
		this.charatypeHitValueLabel.text  = string.Format("+{0}%", System.Math.Round((double)param.hitUp, 2));
		this.charatypeHpValueLabel.text   = string.Format("+{0}%", System.Math.Round((double)param.hpUp, 2));
		this.charatypeSpValueLabel.text   = string.Format("+{0}%", System.Math.Round((double)param.spUp, 2));
	}


	/// <summary>
	/// Every SetJobDetail method follows the same pattern: title and description from
	/// MessageManager, a weapon icon sprite, then five "+value%" labels from that weapon's
	/// addParameter fields.
	/// </summary>
	private void SetJobDetailSword()
	{
		var addParam = this.m_PlayerModel.addParameter;
		this.titleLabel.text  = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_SWORD);
		this.detailLabel.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_SWORD_DETAIL);
		this.weaponIcon.spriteName  = "elm_swd";
		this.atkValueLabel.text = "+" + addParam.swordAtkUp + "%";
		this.defValueLabel.text = "+" + addParam.swordDefUp + "%";
		this.hitValueLabel.text = "+" + addParam.swordHitUp + "%";
		this.hpValueLabel.text = "+" + addParam.swordHpUp + "%";
		this.spValueLabel.text = "+" + addParam.swordSpUp + "%";
	}


	private void SetJobDetailRod()
	{
		var addParam = this.m_PlayerModel.addParameter;
		this.titleLabel.text  = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_ROD);
		this.detailLabel.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_ROD_DETAIL);
		this.weaponIcon.spriteName  = "elm_rod";
		this.atkValueLabel.text = "+" + addParam.rodAtkUp + "%";
		this.defValueLabel.text = "+" + addParam.rodDefUp + "%";
		this.hitValueLabel.text = "+" + addParam.rodHitUp + "%";
		this.hpValueLabel.text = "+" + addParam.rodHpUp + "%";
		this.spValueLabel.text = "+" + addParam.rodSpUp + "%";
	}


	/// <summary>
	/// The lance entry reads the spear fields.
	/// </summary>
	private void SetJobDetailLance()
	{
		var addParam = this.m_PlayerModel.addParameter;
		this.titleLabel.text  = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_LANCE);
		this.detailLabel.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_LANCE_DETAIL);
		this.weaponIcon.spriteName  = "elm_lnc";
		this.atkValueLabel.text = "+" + addParam.spearAtkUp + "%";
		this.defValueLabel.text = "+" + addParam.spearDefUp + "%";
		this.hitValueLabel.text = "+" + addParam.spearHitUp + "%";
		this.hpValueLabel.text = "+" + addParam.spearHpUp + "%";
		this.spValueLabel.text = "+" + addParam.spearSpUp + "%";
	}


	private void SetJobDetailGlove()
	{
		var addParam = this.m_PlayerModel.addParameter;
		this.titleLabel.text  = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_GLOVE);
		this.detailLabel.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_GLOVE_DETAIL);
		this.weaponIcon.spriteName  = "elm_glv";
		this.atkValueLabel.text = "+" + addParam.gloveAtkUp + "%";
		this.defValueLabel.text = "+" + addParam.gloveDefUp + "%";
		this.hitValueLabel.text = "+" + addParam.gloveHitUp + "%";
		this.hpValueLabel.text = "+" + addParam.gloveHpUp + "%";
		this.spValueLabel.text = "+" + addParam.gloveSpUp + "%";
	}


	private void SetJobDetailAxe()
	{
		var addParam = this.m_PlayerModel.addParameter;
		this.titleLabel.text  = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_AXE);
		this.detailLabel.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_AXE_DETAIL);
		this.weaponIcon.spriteName  = "elm_axe";
		this.atkValueLabel.text = "+" + addParam.axeAtkUp + "%";
		this.defValueLabel.text = "+" + addParam.axeDefUp + "%";
		this.hitValueLabel.text = "+" + addParam.axeHitUp + "%";
		this.hpValueLabel.text = "+" + addParam.axeHpUp + "%";
		this.spValueLabel.text = "+" + addParam.axeSpUp + "%";
	}


	/// <summary>
	/// The arrow entry reads the bow fields.
	/// </summary>
	private void SetJobDetailArrow()
	{
		var addParam = this.m_PlayerModel.addParameter;
		this.titleLabel.text  = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_ARROW);
		this.detailLabel.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_ARROW_DETAIL);
		this.weaponIcon.spriteName  = "elm_bow";
		this.atkValueLabel.text = "+" + addParam.bowAtkUp + "%";
		this.defValueLabel.text = "+" + addParam.bowDefUp + "%";
		this.hitValueLabel.text = "+" + addParam.bowHitUp + "%";
		this.hpValueLabel.text = "+" + addParam.bowHpUp + "%";

		this.spValueLabel.text = "+" + addParam.bowSpUp + "%";
	}


	/// <summary>
	/// The double sword entry reads the wsword fields.
	/// </summary>
	private void SetJobDetailDoubleSword()
	{
		var addParam = this.m_PlayerModel.addParameter;
		this.titleLabel.text  = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_DOUBLESWORD);
		this.detailLabel.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_DOUBLESWORD_DETAIL);
		this.weaponIcon.spriteName  = "elm_wswd";
		this.atkValueLabel.text = "+" + addParam.wswordAtkUp + "%";
		this.defValueLabel.text = "+" + addParam.wswordDefUp + "%";
		this.hitValueLabel.text = "+" + addParam.wswordHitUp + "%";
		this.hpValueLabel.text = "+" + addParam.wswordHpUp + "%";
		this.spValueLabel.text = "+" + addParam.wswordSpUp + "%";
	}


	/// <summary>
	/// The rider lance entry uses the dragon rider messages and the rider fields.
	/// </summary>
	private void SetJobDetailRiderLance()
	{
		var addParam = this.m_PlayerModel.addParameter;
		this.titleLabel.text  = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_DRAGONRIDER);
		this.detailLabel.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_DRAGONRIDER_DETAIL);
		this.weaponIcon.spriteName  = "elm_ride";
		this.atkValueLabel.text = "+" + addParam.riderAtkUp + "%";
		this.defValueLabel.text = "+" + addParam.riderDefUp + "%";
		this.hitValueLabel.text = "+" + addParam.riderHitUp + "%";
		this.hpValueLabel.text = "+" + addParam.riderHpUp + "%";
		this.spValueLabel.text = "+" + addParam.riderSpUp + "%";
	}


	/// <summary>
	/// The Orb key shows the changer messages and the changer fields.
	/// </summary>
	private void SetJobDetailOrb()
	{
		var addParam = this.m_PlayerModel.addParameter;
		this.titleLabel.text  = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_CHANGER);
		this.detailLabel.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_CHANGER_DETAIL);
		this.weaponIcon.spriteName  = "elm_change";
		this.atkValueLabel.text = "+" + addParam.changerAtkUp + "%";
		this.defValueLabel.text = "+" + addParam.changerDefUp + "%";
		this.hitValueLabel.text = "+" + addParam.changerHitUp + "%";
		this.hpValueLabel.text = "+" + addParam.changerHpUp + "%";
		this.spValueLabel.text = "+" + addParam.changerSpUp + "%";
	}


	private void SetJobDetailBerserker()
	{
		var addParam = this.m_PlayerModel.addParameter;
		this.titleLabel.text  = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_BERSERKER);
		this.detailLabel.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_BERSERKER_DETAIL);
		this.weaponIcon.spriteName  = "elm_lswd";
		this.atkValueLabel.text = "+" + addParam.berserkerAtkUp + "%";
		this.defValueLabel.text = "+" + addParam.berserkerDefUp + "%";
		this.hitValueLabel.text = "+" + addParam.berserkerHitUp + "%";
		this.hpValueLabel.text = "+" + addParam.berserkerHpUp + "%";
		this.spValueLabel.text = "+" + addParam.berserkerSpUp + "%";
	}


	private void SetJobDetailRuneSaber()
	{
		var addParam = this.m_PlayerModel.addParameter;
		this.titleLabel.text  = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_RUNESABER);
		this.detailLabel.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TOWN_RUNESABER_DETAIL);
		this.weaponIcon.spriteName  = "elm_rune";
		this.atkValueLabel.text = "+" + addParam.runesaberAtkUp + "%";
		this.defValueLabel.text = "+" + addParam.runesaberDefUp + "%";
		this.hitValueLabel.text = "+" + addParam.runesaberHitUp + "%";
		this.hpValueLabel.text = "+" + addParam.runesaberHpUp + "%";
		this.spValueLabel.text = "+" + addParam.runesaberSpUp + "%";
	}


	/// <summary>
	/// Fills the three element badges from addParameter.addElement, using the element's index in
	/// that list.
	/// </summary>
	private void SetupElementParamDetail()
	{
		UserStatusModel.AddParameter param = this.m_PlayerModel.addParameter;
		
		// Slots 0, 4 and 5 are null, so only indices 1 to 3 are read. Fire reads addElement[1],
		// water [2] and thunder [3].
		UILabel[] elementLabelList = { null, elementFireLabel, elementWaterLabel, elementThunderLabel, null, null };
		for(int elementCount = 0 ; elementCount < elementLabelList.Length; elementCount ++)
		{
			var label = elementLabelList[elementCount];
			if(label == null)
			{
				continue;
			}

			// With a null model, a null list or too few entries, the label shows "+0%". If
			// addElement has two entries, fire shows its value and water and thunder show "+0%".
			if(param == null ||
			   param.addElement == null || 
			   param.addElement.Count <= elementCount)
			{
				label.text = "+0%";
			}
			else
			{
				label.text = "+" + param.addElement[elementCount].elemAtkUp + "%";
			}
		}
	}


	/// <summary>
	/// currentJob is updated before the slide so the guard in OnButtonJobDetail rejects the same
	/// job during the animation.
	/// </summary>
	private void ChangeJobDetail(string jobName)
	{
		this.currentJob = jobName;
		// Slides the block left to x = -600 over 0.25 s. The tween name "move" is what the click
		// guards test, and on finishing it calls OnCompleteChangeJob on this object with the job
		// key.
		iTween.MoveTo(this.weaponAddParamObject, iTween.Hash(
			"name", "move",
			"x", -600,
			"islocal", true,
			"easeType", "easeInQuart",
			"time", 0.25f,
            "oncomplete", "OnCompleteChangeJob",
            "oncompleteparams", jobName,
            "oncompletetarget", this.gameObject
		));
	}


	/// <summary>
	/// Second half of the swap. The block jumps to the right at x = 600, gets the new content, then
	/// slides back to x = 0 over 0.25 s.
	/// </summary>
	private void OnCompleteChangeJob(string job)
	{
        Vector3 pos = this.weaponAddParamObject.transform.localPosition;
        pos.x = 600f;
        this.weaponAddParamObject.transform.localPosition = pos;

		this.SetJobDetailInfo(job);

		iTween.MoveTo(this.weaponAddParamObject, iTween.Hash(
			"name", "move",
			"x", 0,
			"islocal", true,
			"easeType", "easeOutQuart",
			"time", 0.25f
		));
	}


	/// <summary>
	/// Tribe version of ChangeJobDetail: it records the id, slides out, then calls
	/// OnCompleteChangeCharaType with the id.
	/// </summary>
	private void ChangeCharatypeDetail(int id)
	{
		this.currentCharatypeId = id;
		iTween.MoveTo(this.charatypeAddParamObject, iTween.Hash(
			"name", "move",
			"x", -600,
			"islocal", true,
			"easeType", "easeInQuart",
			"time", 0.25f,
            "oncomplete", "OnCompleteChangeCharaType",
            "oncompleteparams", id,
            "oncompletetarget", this.gameObject
		));
	}


	/// <summary>
	/// Jumps the tribe block to x = 600, refreshes it for the id, then eases it back to x = 0.
	/// </summary>
	private void OnCompleteChangeCharaType(int id)
	{
        Vector3 pos = this.charatypeAddParamObject.transform.localPosition;
        pos.x = 600f;
        this.charatypeAddParamObject.transform.localPosition = pos;

		this.SetCharaTypeDetailInfo(id);

		iTween.MoveTo(this.charatypeAddParamObject, iTween.Hash(
			"name", "move",
			"x", 0,
			"islocal", true,
			"easeType", "easeOutQuart",
			"time", 0.25f
		));
	}



	/// <summary>
	/// Each tab handler returns early if its panel is already active, so the slide reset in
	/// TogglePanel does not replay on a repeat tap.
	/// </summary>
	private void OnButtonDetail()
	{
		if(this.brigateStatusPanel.activeInHierarchy)
		{
			return;
		}

		this.ToggleButton(this.navButtonDetail);
		this.TogglePanel(this.brigateStatusPanel);
	}


	private void OnButtonJob()
	{
		if(this.jobStatusPanel.activeInHierarchy)
		{
			return;
		}

		this.ToggleButton(this.navButtonWeapon);
		this.TogglePanel(this.jobStatusPanel);
	}


	private void OnButtonCharaType()
	{
		if(this.charaTypeStatusPanel.activeInHierarchy)
		{
			return;
		}

		this.ToggleButton(this.navButtonTribe);
		this.TogglePanel(this.charaTypeStatusPanel);
	}


	private void OnButtonElement()
	{
		if(this.elementStatusPanel.activeInHierarchy)
		{
			return;
		}

		this.ToggleButton(this.navButtonElement);
		this.TogglePanel(this.elementStatusPanel);
	}


	/// <summary>
	/// Turns on only the given panel and turns every other panel off.
	/// </summary>
	private void TogglePanel(GameObject panelObject)
	{
		foreach(var panel in this.m_PanelObjects)
		{
			panel.SetActive(panel == panelObject);
        }

		// 表示時に強制的に表示位置を移動（動いている途中だったらへんだから）
		if(panelObject == this.jobStatusPanel)
		{
			// This also re-runs the content refresh and the slide-in from x = 600, so opening the
			// tab always replays the entry animation for the current job.
			this.OnCompleteChangeJob(this.currentJob);
		}
		else if(panelObject == this.charaTypeStatusPanel)
		{
			this.OnCompleteChangeCharaType(this.currentCharatypeId);
		}
	}


	/// <summary>
	/// Turns off the chosen tab's button and its collider so it cannot be tapped again, and turns
	/// the other tab buttons back on.
	/// </summary>
	private void ToggleButton(GameObject buttonObject)
	{
		foreach(var navButtonObject in this.m_NavButtons)
		{
			var button = navButtonObject.GetComponent<UIButton>();

			// ボタンがない場合は無視
			if(button == null)
			{
				continue;
			}

			// 対象のボタンは静的に、そうじゃないのは動的にする
			if(navButtonObject == buttonObject)
			{
				// Both the button state and the collider are set, so the chosen tab looks inactive
				// and ignores touches.
				button.isEnabled = button.collider.enabled = false;
			}
			else
			{
				button.isEnabled = button.collider.enabled = true;
			}
		}
	}


	/// <summary>
	/// Returns each master bonus whose target building requirements are all met. A bonus with no
	/// targets is always included.
	/// </summary>
	private List<TownMasterModel.BuildingBonus> GetActiveBuildingBonus()
	{
		List<TownMasterModel.BuildingBonus> retList = new List<TownMasterModel.BuildingBonus>();

		List<TownModel.BuiltBuildingInfo> builtBuildingList = TownManager.I.Data.userCityBuildingArr;
		List<TownModel.KeepInfo> keepList = TownManager.I.Data.keepList;

		foreach(var bonus in GlobalDataManager.I.townMaster.cityBuildingBonusMasterArr)
		{
			var active = true;
			foreach(var target in bonus.targetBuildingIds)
			{
				int count = 0;
				// Buildings in the user's built list and in the keep list both count toward the
				// requirement.
				count += builtBuildingList.Count(o=>o.bId == target.buildingId);
				count += keepList.Count(k=>k.bId == target.buildingId);
				// If target.value1 is 2 and the user has one building of that id built and one
				// kept, the count of 2 passes. A count of 1 rejects the whole bonus.
				if(count < target.value1)
				{
					active = false;
					break;
				}
			}

			if(active)
			{
				retList.Add(bonus);
			}
		}
		
		return retList;
	}
}
