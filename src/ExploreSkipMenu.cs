/*
 * Drives the dialog that offers to finish an explore early by spending crystals. Open stores the
 * target explore and callbacks, fills the labels and scales the dialog in. While it is open,
 * Update recomputes the crystal cost each frame and shows a notice, then closes, once the explore
 * has ended. The action button confirms and hands the cost to the completion callback. When the
 * player's guild encounter flag is set, a second button spends a guild ticket and reports through
 * its own callback. Close reports false to both callbacks and clears them.
 */
using System;
using UnityEngine;

public class ExploreSkipMenu : MonoBehaviour
{
	[SerializeField]
	private GameObject dialogObject;										//!< ポップアップサイズ調整用. 

	[SerializeField]
	private UILabel titleLabel;												//!< ダイアログのタイトルテキスト
	[SerializeField]
	private UILabel msgLabel;												//!< ダイアログメッセージ
	[SerializeField]
	private UIButton actionButton;
	[SerializeField]
	private UIButton closeButton;
	[SerializeField]
	private UILabel cristalValueLabel;

	private bool bOpen = false;
	private int cristalNum = 0;
	
	private UserExploreModel.Param targetExplore;
	private Action<bool,int> completeCallback;

	private UIButton callMonsterKrButton;
	private Action<bool> completeCallMonsterKr;

	private bool bOpenDialog;
	private bool bOpenFinishDialog;

	/// <summary>
	/// Stock item id that is matched against the player's items when counting guild tickets.
	/// </summary>
	static readonly int GUILD_TICKET_ID = 20300010;

	void Start()
	{
	}

	void Update()
	{
		if (!bOpen)
			return;
		
		int needCristal = GetNeedCristal();
		
		// 探索終了しているのに開いていた場合はクローズする
		if (GetConstructionRemainingTime().Ticks <= 0 || needCristal <= 0) 
		{
			// The flag stops the notice from reopening every frame until its OK handler closes the
			// menu.
			if (!bOpenFinishDialog)
			{
				bOpenFinishDialog = true;
				Singleton<UIManager>.I.CommonUI.OpenDialog(
					Dialog.Type.OK,
					Singleton<MessageManager>.I.GetMessage(Message.Common_msg.EXPLORE_SKIP_ALREADY),
					(s) =>
					{
						Close();
						bOpenFinishDialog = false;
					}
				);
			}
			return;
		}
		
		// Labels and button state are refreshed only when the rounded cost changes, not on every
		// frame.
		if (cristalNum != needCristal)
		{
			UpdateInfo();
		}
	}
	
	public void Open(UserExploreModel.Param target, Action<bool,int> onComplete = null, Action<bool> onCompleteCallMonsterKr = null)
	{
		if (target == null)
			throw new Exception();
		targetExplore = target;
		completeCallback = onComplete;

		this.titleLabel.text = Singleton<MessageManager>.I.GetMessage(Message.Common_msg.EXPLORE_SKIP_NOW);
		
		UpdateInfo();
		
		if (GlobalDataManager.I.m_Player.info.guildEncounterMonsterFlag) {
			// 通常版モンスターの探索終了ボタン（韓国）を設置
			SetupCallMonsterButtonKr(onCompleteCallMonsterKr);
		}
		
		actionButton.collider.enabled = actionButton.isEnabled = true;
		closeButton.collider.enabled = closeButton.isEnabled = true;
		
		this.gameObject.SetActive(true);
		this.bOpen = true;

		// The dialog starts at zero scale and grows to full size over 0.1 seconds; its panels are
		// refreshed once the tween completes.
		this.dialogObject.transform.localScale = Vector3.zero;
		iTween.ScaleTo(this.dialogObject, iTween.Hash("scale", Vector3.one, "islocal", true, "time", 0.1f, "easetype", iTween.EaseType.linear, "oncomplete", (Action)(()=>
		{
			foreach(UIPanel panel in this.dialogObject.GetComponentsInChildren<UIPanel>())
			{
				panel.Refresh();
			}
		})));

		UISprite[] allButton = actionButton.transform.GetComponentsInChildren<UISprite>(true);
		foreach( UISprite btn in allButton )
		{
			if( btn.name == "Sprite (btn_yes)" && btn.spriteName == "text_guild_finish" )
			{
				btn.width = 190;
				btn.height = 47;
			}
		}
	}
	
	public void Close()
	{
		if(!this.bOpen)
			return;
		
		// A confirmation still open from either action button is closed with a No result before
		// the menu hides.
		if(bOpenDialog)
		{
			Singleton<UIManager>.I.CommonUI.CloseDialog(Dialog.Result.No);
		}
		
		bOpenDialog = false;
		this.bOpen = false;
		this.gameObject.SetActive(false);

		// Callbacks are cleared after they fire, and the early return on !bOpen keeps a repeated
		// Close from reporting again.
		if (completeCallback != null)
			completeCallback(false,0) ;
		completeCallback = null;

		// ギルドモンスター
		if (completeCallMonsterKr != null)
			completeCallMonsterKr(false);
		completeCallMonsterKr = null;
	}
	
	private TimeSpan GetConstructionRemainingTime()
	{
		if (targetExplore == null)
			return TimeSpan.Zero;
		if (string.IsNullOrEmpty(targetExplore.endDate))
			return TimeSpan.Zero;
		var endDate = DateTime.Parse(targetExplore.endDate);
		return endDate - DateTime.UtcNow;
	}

	public int GetNeedCristal()
	{
		if (targetExplore == null)
			return 0;
		// Remaining seconds divided by seconds per crystal, rounded up. For example, 125 s left at
		// 60 s per crystal gives ceil(2.08) = 3. Once the end time has passed the result is zero
		// or negative, which Update treats as finished.
		return (int)Math.Ceiling(GetConstructionRemainingTime().TotalSeconds / GlobalDataManager.I.crystalPerSecondsExplore);
	}
	
	private void UpdateInfo()
	{
		cristalNum = GetNeedCristal();
		this.cristalValueLabel.text = cristalNum.ToString();
		
		if (!GlobalDataManager.I.m_Player.info.guildEncounterMonsterFlag) {
			this.msgLabel.text = string.Format( Singleton<MessageManager>.I.GetMessage( Message.Common_msg.EXPLORE_SKIP_CONFIRM_1 ), this.cristalNum );
		} else {
			this.msgLabel.text = string.Format( Singleton<MessageManager>.I.GetMessage( Message.Common_msg.KOREA_EXPLORE_SKIP_CONFIRM ), this.cristalNum );
		}
		// The action button is usable only when the player holds at least the displayed cost. For
		// example, a cost of 3 with 2 crystals disables it.
		this.actionButton.collider.enabled = actionButton.isEnabled = cristalNum <= GlobalDataManager.I.m_Player.status.crystal;
	}

	private void OnClickAction()
	{
		if (!bOpen)
			return;
		
		bOpenDialog = true;
		
		var message = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.EXPLORE_SKIP_CONFIRM_2), GetNeedCristal());
		
		Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, message, (r) => 
			{
				bOpenDialog = false;
				
				if(r == Dialog.Result.Yes)
				{
					// 魔石足りない
					if(GetNeedCristal() > GlobalDataManager.I.m_Player.status.crystal)
					{
						// The cost is recomputed when the player answers, because time has passed
						// since the dialog opened. If the player is short, the purchase screen is
						// offered instead of finishing.
						Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.CMN_CRYSTAL_SHORTAGE_AND_BUY), result => {
							if (result == Dialog.Result.Yes) {
								// The purchase UI is created under the system GUI camera and is
								// destroyed when it reports closing, whether or not anything was
								// bought.
								GameObject purchaseObj = Instantiate( Resources.Load("UI/Prefabs/UI_Purchase")) as GameObject;
								purchaseObj.transform.parent = UIManager.I.SystemGUICamera.transform;
								purchaseObj.transform.localScale     = Vector3.one;
								purchaseObj.transform.localPosition  = Vector3.zero;
								var purchase = purchaseObj.GetComponent<UI_Purchase>();
								purchase.m_OnClose = (_bPurchased) => 
									{
										GameObject.Destroy( purchase.gameObject );
									};
							}
						}, false);
					}
					else
					{
						// The callback receives true together with the cost recomputed at the
						// moment of confirmation.
						gameObject.SetActive(false);
						
						if(completeCallback != null)
							completeCallback(true,GetNeedCristal()) ;
					}
				}
			},
			false
			);
	}

	/// <summary>
	/// 広域綺麗目ギルドモンスター専用のギルド戦チケット数を取得します
	/// </summary>
	public int GetNeedGuildTicketKr() {
		if (targetExplore == null) {
			return 0;
		}
		// Any set target needs exactly one ticket; without a target the cost is zero.
		return 1;
	}

	/// <summary>
	/// 広域綺麗目ギルドモンスター専用のギルド戦チケットアイテムIDを返します
	/// </summary>
	public int GetGuildTicketKrId {
		get {
			return GUILD_TICKET_ID;
		}
	}
	/// <summary>
	/// 広域綺麗目ギルドモンスター専用のギルド戦チケット数を取得します
	/// </summary>
	public int GetCurrentGuildTicketKr() {
		// Returns the count from the first stock entry with the ticket id, or zero when the player
		// has none.
		foreach (var item in GlobalDataManager.I.m_Player.stockItems) {
			if (item.iId == GUILD_TICKET_ID) {
				return item.num;
			}
		}
		return 0;
	}
	private void SetupCallMonsterButtonKr(Action<bool> onCompleteCallMonsterKr = null)
	{
		completeCallMonsterKr = onCompleteCallMonsterKr;
		// A button left over from an earlier Open is destroyed first, so repeated opens do not
		// stack copies.
		if (callMonsterKrButton != null)
			Destroy(callMonsterKrButton.gameObject);
		var orginActionButtonPosition = actionButton.transform.localPosition;
		var miniumScale = new Vector3(0.7f, 0.7f, 0.7f);
		// 設置・・はリソースを生成して行う
		var buttonObj = Instantiate( Resources.Load("UI/Prefabs/UI_KR/UI_ExploreCallMonsterButton")) as GameObject;
		buttonObj.name = "Button CallMonster";
		buttonObj.transform.parent = actionButton.transform.parent;
		buttonObj.transform.localPosition = new Vector3(0f, orginActionButtonPosition.y, orginActionButtonPosition.z);
		buttonObj.transform.localScale = miniumScale;
		// The new button calls OnClickCallMonsterKrAction by name through UIButtonMessage, which
		// is why that private method has no direct caller in this class.
		var buttonMessageComponent = buttonObj.GetComponent<UIButtonMessage>();
		buttonMessageComponent.target = this.gameObject;
		buttonMessageComponent.functionName = "OnClickCallMonsterKrAction";
		// 元々あったボタンの位置を変更する
		actionButton.transform.localScale = miniumScale;
		// The three buttons are laid out at x = -200, 0 and 200 on the original row, all at 0.7
		// scale.
		actionButton.transform.localPosition = new Vector3(-200f, orginActionButtonPosition.y, orginActionButtonPosition.z);
		closeButton.transform.localScale = miniumScale;
		closeButton.transform.localPosition = new Vector3(200f, orginActionButtonPosition.y, orginActionButtonPosition.z);
		// 参照を設定する
		callMonsterKrButton = buttonObj.GetComponent<UIButton>();
		// With one ticket needed, holding zero leaves the button visible but disabled.
		if (GetNeedGuildTicketKr() > GetCurrentGuildTicketKr()) {
			// チケットの所持数が足りない場合は有効にはできない
			callMonsterKrButton.collider.enabled = callMonsterKrButton.isEnabled = false;
		} else {
			callMonsterKrButton.collider.enabled = callMonsterKrButton.isEnabled = true;
		}
	}

	/// <summary>
	/// 広域綺麗目ギルドモンスター専用の探索終了ボタン
	/// </summary>
	private void OnClickCallMonsterKrAction()
	{
		if (!bOpen)
			return;
		
		bOpenDialog = true;
		
		var neededTicket = GetNeedGuildTicketKr();
		var message = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.KOREA_EXPLORE_CALL_MONSTER), GetCurrentGuildTicketKr(), neededTicket);
		
		Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, message, (r) => 
		                                           {
			bOpenDialog = false;
			if(r == Dialog.Result.Yes)
			{
				// Hides the menu and reports true only through the monster callback; the crystal
				// callback is not called on this path.
				gameObject.SetActive(false);
				
				// ギルドモンスターの探索強制終了ボタン
				if (completeCallMonsterKr != null)
					completeCallMonsterKr(true);
			}
		});
	}
	
	private void OnClickClose()
	{
		if (!bOpen)
			return;
		
		Close();
	}
}
