/*
 * Shows a list of bingo line rewards, together with a mission dialog for one reward. The first
 * Open shows the line reward at the current line number, places m_DialogRoot at that dialog's
 * position, and lists every line reward. The second Open shows the sheet's final reward and hides
 * m_DialogRoot. Both forward onClose to the mission dialog and finish in Apply, which adds one row
 * per line reward under the grid.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ミッション報酬表示クラス
/// </summary>
public class UI_EventBingoMissionConfirm : MonoBehaviour
{
	#region SerializeField
	/// <summary> ビンゴ報酬ダイアログ </summary>
	[SerializeField] private Transform m_DialogRoot;
	/// <summary> ビンゴミッションアイテムのルート </summary>
	[SerializeField] private UIGrid m_itemRoot;

	[SerializeField] private UIScrollView m_scrollView;
	#endregion SerializeField

	private List<UI_EventBingoMissionConfirmItem> m_itemList = new List<UI_EventBingoMissionConfirmItem>();

	/// <summary>Awake</summary>
	private void Awake()
	{
		//トップのラベルの文字
		var label = transform.FindChild("AnchorDialog/MissionDialog/LabelName").GetComponent<UILabel>();
		label.text = "빙고 달성 보상";
	}

	/// <summary> 開く </summary>
	public void Open(List<BingoInfoModel.LineRewardInfo> lineMissions, int lineCurrentNum, System.Action onClose)
	{
		UI_TownMissionConfirm missionDialog = UI_Util.CreateUI<UI_TownMissionConfirm>(transform);
		missionDialog.SetActiveDialogObject(false);

		BingoInfoModel.LineRewardInfo rewardInfo = null;
		// The index is clamped to the last reward: with 5 line rewards, a current number of 5 or
		// more picks index 4, while a current number of 2 picks index 2.
		if (lineMissions.Count <= lineCurrentNum)
		{
			rewardInfo = lineMissions[lineMissions.Count - 1];
		}
		else
		{
			rewardInfo = lineMissions[lineCurrentNum];
		}

		missionDialog.Open(rewardInfo.mission, () =>
		{
			Util.SafeInvoke(onClose);
		});

		m_DialogRoot.gameObject.TrySetActive(true);
		m_DialogRoot.localPosition = missionDialog.GetDialogObjectPostion();

		Apply(lineMissions, lineCurrentNum);
	}

	/// <summary>
	/// 開く
	/// </summary>
	/// <param name="sheetReward">最終報酬</param>
	/// <param name="lineMissions">ライン報酬</param>
	/// <param name="lineCurrentNum">現在ライン数</param>
	public void Open(TownMissionModel.Param sheetReward, List<BingoInfoModel.LineRewardInfo> lineMissions, int lineCurrentNum, System.Action onClose)
	{
		UI_TownMissionConfirm missionDialog = UI_Util.CreateUI<UI_TownMissionConfirm>(transform);
		missionDialog.SetActiveDialogObject(false);

		missionDialog.Open(sheetReward, () =>
		{
			Util.SafeInvoke(onClose);
		});

		m_DialogRoot.gameObject.TrySetActive(false);
		Apply(lineMissions, lineCurrentNum);
	}

	/// <summary>
	/// 一覧を更新する
	/// </summary>
	public void Apply(List<BingoInfoModel.LineRewardInfo> missions, int lineCurrentNum)
	{
		// Rows are added starting at the current line number and then wrap around to the start;
		// with 5 rewards and a current number of 2, the order is indices 2, 3, 4, 0, 1.
		int _currentNum = lineCurrentNum;
		// 先に現在ラインから最後まで
		for (int i = _currentNum; i < missions.Count; i++)
		{
			UI_EventBingoMissionConfirmItem item = CreateItem();
			item.Apply(missions[i], lineCurrentNum);
		}

		// 続いて達成済みのライン
		for (int i = 0; i < _currentNum; i++)
		{
			UI_EventBingoMissionConfirmItem item = CreateItem();
			item.Apply(missions[i], lineCurrentNum);
		}
		// Reposition lays out the grid after all rows have been added.
		m_itemRoot.Reposition();
	}

	private UI_EventBingoMissionConfirmItem CreateItem()
	{
		var item = UI_Util.CreateUI<UI_EventBingoMissionConfirmItem>(m_itemRoot.transform);
		m_itemList.Add(item);

		return item;
	}
}
