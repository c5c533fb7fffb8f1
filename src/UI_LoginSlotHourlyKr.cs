/*
 * Builds and runs a row of four hourly login slot buttons. Awake creates the buttons, and each
 * press reaches OnButton, which sends the slot number to the server. A successful reply stores the
 * new slot status, refreshes the slot art, plays the stamp effect and shows the reward dialog.
 * Update redraws every slot each frame from the stored status: which slot is pressable, stamps on
 * finished slots, and the timers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_LoginSlotHourlyKr : MonoBehaviour
{

	static readonly int SLOT_COUNT = 4;
	/// <summary>
	/// Slot indices are 1-based, so this is the third of the four slots; it keeps its own item
	/// sprite and size.
	/// </summary>
	static readonly int JEWEL_SLOT_IDX = 3;

	[SerializeField]
	private Transform buttonGroup;

	[SerializeField]
	private UILabel descriptionLabel;

	private UIButton m_LoginBonusCloseButton = null;

	/// <summary>
	/// Filled in Awake in index order, so slotButtons[k] holds the slot with index k+1.
	/// </summary>
	private List<UI_LoginSlotButtonKr> slotButtons = new List<UI_LoginSlotButtonKr>(SLOT_COUNT);

	void Awake()
	{

		for (int i = 0; i < UI_LoginSlotHourlyKr.SLOT_COUNT; i++)
		{
			buttonGroup.transform.SetLocalPosition(0, -12, 0);

			GameObject slotButtonObject = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/UI_KR/LoginHourly/UI_SlotButton")) as GameObject;
			slotButtonObject.transform.parent = buttonGroup.transform;

			// Spaces slots 120 units apart, centred on zero: with four slots x is -180, -60, 60
			// and 180.
			int x = i * 120 - (SLOT_COUNT - 1) * 60;
			slotButtonObject.transform.SetLocalPosition(x, 0, 0);
			slotButtonObject.transform.SetLocalScaleOne();

			// OnButton recovers the slot number from this name, so the suffix must stay the
			// 1-based index.
			slotButtonObject.name = "Button Slot" + (i + 1);

			UIButtonMessage msg = slotButtonObject.transform.GetComponent<UIButtonMessage>();
			// Sends the button's press message to this object, where OnButton receives it.
			msg.target = gameObject;

			UI_LoginSlotButtonKr bt = slotButtonObject.transform.GetComponent<UI_LoginSlotButtonKr>();
			bt.index = i + 1;
			slotButtons.Add(bt);
		}
	}

	void OnButton(GameObject buttonObj)
	{
		int slotID = -1;
		if (buttonObj.name.Contains("Button Slot"))
		{
			// Only the last character is read as the number, e.g. "Button Slot3" gives 3. The
			// range check below then rejects anything outside 1 to Count.
			string idx = buttonObj.name.Substring(buttonObj.name.Length - 1);
			slotID = Int32.Parse(idx);
		}

		if ((slotID < 1) || (slotID > slotButtons.Count))
		{
			return;
		}

		RequestLoginSlotItemKr(slotID);
	}

	void RequestLoginSlotItemKr(int slotId)
	{
		// Blocks other UI input until the server replies; the callback clears it on both success
		// and error.
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		LoginSlotKrSendParam param = new LoginSlotKrSendParam();
		param.sId = slotId;

		Singleton<NetworkManager>.I.Request<LoginSlotKrSendParam, LoginSlotKrModel>(LoginSlotKrModel.URL, param, (ret) =>
		{
			if (m_LoginBonusCloseButton != null)
			{
				// Disabled on every reply; only the reward dialog's close handler enables it
				// again.
				KR_SetButtonEnable(m_LoginBonusCloseButton, false);
			}

			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				OnSlotErrorHandler(slotId, ret.Error);    // エラー処理
			}
			else
			{
				Singleton<GlobalDataManager>.I.m_Player.status.loginSlotStatusKr = ret.result.slotStatus;
				// The local present count is raised by one with no further request.
				Singleton<GlobalDataManager>.I.m_Player.status.presentNum++;
				LoginSlotDataKr data = Singleton<GlobalDataManager>.I.m_Player.status.loginSlotStatusKr;
				InitSlotButtonStatus(data);

				UI_LoginSlotButtonKr pushedSlot = null;
				if ((slotButtons.Count > (slotId - 1)) && (slotId > 0))
				{
					pushedSlot = slotButtons[slotId - 1];
				}
				System.Action showReceiveDialog = () =>
				{
					string dialogDesc = ret.result.desc;
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, dialogDesc, result =>
					{
						if (Singleton<OutGameManager>.IsValid() && (Singleton<OutGameManager>.I.Menu != null))
						{
							Singleton<OutGameManager>.I.Menu.UpdateCommonMenuBadgeKr();
						}

						if (pushedSlot != null)
						{
							pushedSlot.m_Particle.gameObject.SetActive(false);
						}

						if (m_LoginBonusCloseButton != null)
						{
							KR_SetButtonEnable(m_LoginBonusCloseButton, true);
						}
					}, false);
				};

				if (pushedSlot != null)
				{
					// Slots before the last play the stamp effect and show the dialog after a 0.7
					// second pause. The last slot, where slotId equals Count, shows its particle
					// and the dialog at once.
					if (slotButtons.Count > (slotId))
					{
						var callback = new Action(() =>
						{
							Singleton<SoundManager>.I.Play(SoundManager.JINGLE.Result_itemget, false);
							pushedSlot.m_Particle.SetActive(true);
							StartCoroutine(WaitTime(showReceiveDialog));
						});
						pushedSlot.PlayStampEffect(callback);
					}
					//　アオリカラの場合は最後の画像でスタンプが押されない
					else
					{
						pushedSlot.m_Particle.SetActive(true);
						showReceiveDialog();
					}
				}
			}
		});
	}

	private void OnSlotErrorHandler(int slotId, App.Network.Error error)
	{
		Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, error, (sel) =>
		{
			if (sel == Dialog.Result.Yes)
			{
				// リトライ
				RequestLoginSlotItemKr(slotId);
			}
			else
			{
				// フォースでタイトルに戻す
				SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
			}
		});
	}

	IEnumerator WaitTime(System.Action onComplete)
	{
		// Pause between the end of the stamp effect and the reward dialog.
		yield return new WaitForSeconds(0.7f);

		// 処理のあとにアクションを呼ぶ
		if (onComplete != null)
		{
			onComplete();
		}
	}

	/**
	 * Slotボタンの姿を初期化する
	 **/
	public void InitSlotButtonStatus(LoginSlotDataKr slotData)
	{
		// The Close button is looked up as a child named Button Close of this object's
		// grandparent. If the hierarchy or that child is missing, the stored reference is left as
		// it was.
		if ((gameObject.transform.parent != null) && (gameObject.transform.parent.parent != null))
		{
			Transform buttonTransform = gameObject.transform.parent.parent.FindChild("Button Close");
			if (buttonTransform != null)
			{
				m_LoginBonusCloseButton = buttonTransform.GetComponent<UIButton>();
			}
		}

		foreach (UI_LoginSlotButtonKr slot in slotButtons)
		{
			// リボン画像を固定にする
			slot.m_ribbonIcon.spriteName = "ribon" + slot.index;
			slot.m_ribbonIcon.gameObject.SetActive(true);

			// アイテム画像を固定にする
			if (slot.index != JEWEL_SLOT_IDX)
			{
				// Every slot except the jewel slot uses the fixed slot4 sprite resized to 70×70;
				// the jewel slot uses slot3 at its own size.
				slot.m_itemIcon.spriteName = "slot" + 4;
			}
			else
			{
				slot.m_itemIcon.spriteName = "slot" + slot.index;
			}

			// サイズを固定にする
			if (slot.index != JEWEL_SLOT_IDX)
			{
				UISprite rs = slot.m_itemIcon.transform.GetComponent<UISprite>();
				rs.width = 70;
				rs.height = 70;
				rs.Update();
			}

			// アイテム画像を表示する
			slot.m_itemIcon.gameObject.SetActive(true);

			// 増殖数テクスチャーは 0 以下の場合消す
			if (slotData.certainSum.Count >= slot.index)
			{
				// certainSum is read with the 0-based slot index. With certainSum [2, 0], slot 1
				// shows 2, and slot 2 hides the multiplier, as do slots 3 and 4, which lie beyond
				// the list.
				if (slotData.certainSum[slot.index - 1] > 0)
				{
					slot.SetRewardCountSprite(slotData.certainSum[slot.index - 1]);
				}
				else
				{
					slot.m_MultiplyTexture.gameObject.SetActive(false);
				}
			}
			else
			{
				slot.m_MultiplyTexture.gameObject.SetActive(false);
			}
		}
	}


	void Update()
	{
		// Nothing is redrawn unless the hourly login bonus is flagged to show.
		if (!Singleton<GlobalDataManager>.I.m_Player.info.IsShowLoginBonusHourlyKr)
		{
			return;
		}

		// [MEMO]
		// Fastであるため Handler 化しない

		LoginSlotDataKr data = Singleton<GlobalDataManager>.I.m_Player.status.loginSlotStatusKr;

		foreach (UI_LoginSlotButtonKr slot in slotButtons)
		{
			UIButton bt = slot.transform.GetComponent<UIButton>();
			// Only the slot whose index equals the current slotId, and only while it is usable, is
			// pressable and drawn in white; all others are disabled and grayed.
			if ((slot.index == data.slotId) && (data.IsUsable == true))
			{
				KR_SetButtonEnable(bt, true);
				for (int i = 0; i < slot.m_CountSpriteList.Count; i++)
				{
					KR_SetWidgetColor(slot.m_MultiplyTexture, Color.white);
					KR_SetWidgetColor(slot.m_CountSpriteList[i], Color.white);
				}
				KR_SetWidgetColor(slot.m_itemIcon, Color.white);
				KR_SetActive(slot.m_light.gameObject, true);
			}
			else
			{
				KR_SetButtonEnable(bt, false);
				for (int i = 0; i < slot.m_CountSpriteList.Count; i++)
				{
					KR_SetWidgetColor(slot.m_MultiplyTexture, Color.gray);
					KR_SetWidgetColor(slot.m_CountSpriteList[i], Color.gray);
				}
				KR_SetWidgetColor(slot.m_itemIcon, Color.gray);
				KR_SetActive(slot.m_light.gameObject, false);
			}

			// The jewel slot's highlight stays on while the current slot number is below the slot
			// count.
			if (slot.index == JEWEL_SLOT_IDX && data.slotId < slotButtons.Count)
			{
				KR_SetActive(slot.m_newLight.gameObject, true);
			}
			else
			{
				KR_SetActive(slot.m_newLight.gameObject, false);
			}

			// スタンプ表示
			if (slot.index < data.slotId)
			{
				// Slots before the current one are finished, so they get a stamp and lose their
				// timer.
				KR_SetActive(slot.m_stampIcon.gameObject, true);
			}
			else
			{
				KR_SetActive(slot.m_stampIcon.gameObject, false);
			}

			// 姿確定
			if (slot.index < data.slotId)
			{
				// スロット抽選終了
				KR_SetActive(slot.m_timer.gameObject, false);
			}
			else
			{
				// The current slot shows no text while usable and its remaining time otherwise;
				// later slots show the shared wait text, drawn in gray.
				string txt = string.Empty;

				if (slot.index == data.slotId)
				{
					// 現在抽選
					if (data.IsUsable == true)
					{
						txt = string.Empty;
					}
					else
					{
						txt = LoginSlotDataKr.GetRemainTimeTxt(data.RemainTimeSpan);
					}
				}
				else
				{
					txt = data.waitTimeTxt;
				}

				// Text and colour are written only when the text changes.
				if (slot.m_timer.text != txt)
				{
					slot.m_timer.text = txt;
					if (txt == data.waitTimeTxt)
					{
						KR_SetWidgetColor(slot.m_timer, Color.gray);
					}
					else
					{
						KR_SetWidgetColor(slot.m_timer, Color.white);
					}
				}

				KR_SetActive(slot.m_timer.gameObject, true);
			}
		}
	}

	private void KR_SetActive(GameObject obj, bool flg)
	{
		// These helpers write a value only when it differs, since Update calls them for every slot
		// on every frame.
		if (obj.activeSelf != flg)
		{
			obj.SetActive(flg);
		}
	}

	private void KR_SetButtonEnable(UIButton btn, bool flg)
	{
		if (btn.isEnabled != flg)
		{
			btn.isEnabled = flg;
		}

		if (btn.collider.enabled != flg)
		{
			btn.collider.enabled = flg;
		}
	}

	private void KR_SetWidgetColor(UIWidget widget, Color color)
	{
		if (widget.color != color)
		{
			widget.color = color;
		}
	}
}
