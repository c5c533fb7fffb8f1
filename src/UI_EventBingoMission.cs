/*
 * Shows the event bingo mission sheet for one bingo id. Open stores the id and the close callback,
 * hides the close button, and starts OpenImpl. OpenImpl requests the bingo info, waits for the
 * response, takes the first sheet, preloads its assets through LoadAssets, and then builds the
 * sheet in CreateSheet. The sheet's events open a mission confirmation or a line or complete
 * reward list as child UI that destroys itself when closed. OnClose hides this object and fires
 * the close callback once, and OnDestroy releases the resources loaded under this owner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_EventBingoMission : MonoBehaviour
{
	#region SerializeField
	[SerializeField] private GameObject m_closeButton;
	[SerializeField] private Transform m_sheetRoot;
	[SerializeField] private UIPanel m_panel;
	#endregion

	private System.Action m_onClose;
	private UI_BingoMissionSheet m_bingoSheet;
	private AssetsModel m_assets;

	private int m_bingoId;
	private BingoInfoModel.Param m_bingoParam;
	private BingoInfoModel.SheetInfo m_sheetInfo;

	/// <summary> 開きます. </summary>
	public void Open(int bingoId, System.Action onClose)
	{
		m_bingoId = bingoId;
		m_onClose = onClose;
		// The close button stays hidden until OpenImpl has built the sheet.
		m_closeButton.TrySetActive(false);

		StartCoroutine(OpenImpl());
	}
	/// <summary> シーンから削除された時. </summary>
	private void OnDestroy()
	{
		m_assets = null;
		if (Singleton<ResourceManager>.IsValid())
		{
			// Releases everything loaded with this object as owner, including the assets from
			// LoadAssets; this is skipped when the ResourceManager singleton is not valid.
			Singleton<ResourceManager>.I.Unload(this);
		}
	}

	#region Private
	/// <summary> ビンゴの情報を取得 </summary>
	private IEnumerator OpenImpl()
	{
		bool request = false;

		// ビンゴの情報を取得
		BingoInfoSendParam sendParam = new BingoInfoSendParam();
		sendParam.bingoId = m_bingoId;

		BingoInfoModel response = null;
		Singleton<NetworkManager>.I.Request<BingoInfoSendParam, BingoInfoModel>(
			BingoInfoModel.INFO_URL,
			sendParam,
			(BingoInfoModel res) =>
			{
				m_bingoParam = res.result;
				response = res;
				request = true;
			},
			string.Empty
		);

		// The coroutine checks once per frame until the response callback sets request.
		while(!request)
		{
			yield return null;
		}

		// On a server error, an OK dialog shows the error and the view closes after the dialog is
		// answered.
		if (response != null && response.Error != Error.None)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, response.Error, (Dialog.Result sel) =>
				{
				   OnClose();
				});
			yield break;
		}
		if (m_bingoParam != null && m_bingoParam.bingoInfo != null && m_bingoParam.bingoInfo.Count > 0)
		{
			// Only the first sheet in the response is used.
			m_sheetInfo = m_bingoParam.bingoInfo[0];
		}

		// With no sheet, the view closes without ever building one.
		if (m_sheetInfo == null)
		{
			OnClose();
			yield break;
		}
		//シートを開く演出で使用するアセットをロードする
		yield return StartCoroutine(LoadAssets());
		// CreateSheet relies on m_assets, which LoadAssets has just filled.
		CreateSheet();
		m_closeButton.TrySetActive(true);

		yield break;
	}

	/// <summary> 使用するアセットをロードする. </summary>
	private IEnumerator LoadAssets()
	{
		var paths = new List<string>();
		UI_BingoUtil.GetPreloadPaths(m_bingoParam.bingoInfo, ref paths);

		// The loaded assets arrive through the callback into m_assets and are registered under
		// this object as owner, so the Unload in OnDestroy releases them.
		yield return StartCoroutine(Singleton<ResourceManager>.I.LoadAsync(paths, this
		, (assets) =>
		{
			m_assets = assets;
		}, true, false, true, false));
	}

	/// <summary> シートを生成 </summary>
	private void CreateSheet()
	{
		m_bingoSheet = UI_Util.CreateUI<UI_BingoMissionSheet>(transform);
		m_bingoSheet.SetButtonEnabled(true);
		// シートのイベントを登録
		m_bingoSheet.onOpenConfirm += OpenConfirm;
		// The sheet's next and complete buttons open the two reward list variants of
		// UI_EventBingoMissionConfirm.
		m_bingoSheet.onNextButton += OpenNextReward;
		m_bingoSheet.onCompleteButton += OpenCompleteReward;
		m_bingoSheet.SetAssets(m_assets, m_sheetInfo, false);
		m_bingoSheet.Apply(m_sheetInfo);
	}
	#endregion //Private

	#region UIEvent
	/// <summary> ボタン. </summary>
	public void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
		// Buttons are matched by GameObject name, so renaming the close button object would stop
		// it from working.
		case "CloseButton":
			{
				OnClose();
			}
		break;
		default:
			break;
		}
	}
	//------------------------ 閉じる
	/// <summary> 閉じる </summary>
	private void OnClose()
	{
		// This guard means repeated calls, such as from the error dialog and the close button,
		// fire m_onClose at most once.
		if (!this.gameObject.activeSelf)
		{
			return;
		}

		this.gameObject.TrySetActive(false);
		Util.SafeInvoke(m_onClose);
		m_onClose = null;
	}
	#endregion // UIEvent
	//------------------------ ビンゴボタン
	/// <summary> ボタン押下による達成状況表示 </summary>
	private void OpenConfirm(TownMissionModel.Param mission)
	{
		if (mission == null)
		{
			return;
		}

		UI_TownMissionConfirm sheet = UI_Util.CreateUI<UI_TownMissionConfirm>(transform);
		sheet.Open(mission, () =>
		{
			Destroy(sheet.gameObject);
		});

		// The dialog object switches according to whether the mission is already achieved.
		sheet.ChangeDialogObject(mission.IsAchieved);
	}
	//------------------------ イベント報酬ボタン
	/// <summary> NEXTイベント報酬ボタン </summary>
	private void OpenNextReward()
	{
		UI_EventBingoMissionConfirm sheet = UI_Util.CreateUI<UI_EventBingoMissionConfirm>(transform);
		sheet.Open(m_sheetInfo.lineRewardList, m_sheetInfo.lineCurrentNum, () =>
		{
			Destroy(sheet.gameObject);
		});
	}
	/// <summary> COMPLETEイベント報酬ボタン </summary>
	private void OpenCompleteReward()
	{
		UI_EventBingoMissionConfirm sheet = UI_Util.CreateUI<UI_EventBingoMissionConfirm>(transform);
		sheet.Open(m_sheetInfo.sheetReward, m_sheetInfo.lineRewardList, m_sheetInfo.lineCurrentNum, () =>
		{
			Destroy(sheet.gameObject);
		});
	}
}
