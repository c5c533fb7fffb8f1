/*
 * Runs the bingo result flow as a single coroutine. It requests the result for a bingo id and
 * waits for the reply, preloads the sheet's assets, and builds a result-mode sheet. It plays the
 * bingo or complete logo when the sheet calls for it, then opens the reward dialog, and only shows
 * the close button after that dialog closes. An error or an empty reply ends in OnClose, which
 * hides this object and calls the close callback once. Loaded assets are tied to this object and
 * unloaded in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bingo result: the server stamps the squares cleared since the last look, the sheet shows
/// them (with the bingo logo when they made a line), and the rewards of the lines made are shown.
/// </summary>
public class UI_EventBingoMissionResult : MonoBehaviour
{
	[SerializeField] private GameObject m_closeButton;

	private System.Action m_onClose;
	private UI_BingoMissionSheet m_bingoSheet;
	private UI_BingoMisstionAchieveReward m_reward;
	private AssetsModel m_assets;
	private BingoInfoModel.SheetInfo m_sheetInfo;

	public BingoInfoModel.SheetInfo SheetInfo { get { return m_sheetInfo; } }

	public void Open(int bingoId, System.Action onClose)
	{
		m_onClose = onClose;
		// Hidden until the reward dialog has closed at the end of OpenImpl.
		m_closeButton.TrySetActive(false);
		StartCoroutine(OpenImpl(bingoId));
	}

	private void OnDestroy()
	{
		m_assets = null;
		if (Singleton<ResourceManager>.IsValid())
		{
			Singleton<ResourceManager>.I.Unload(this);
		}
	}

	private IEnumerator OpenImpl(int bingoId)
	{
		var sendParam = new BingoResultSendParam();
		sendParam.bingoId = bingoId;
		BingoInfoModel response = null;
		Singleton<NetworkManager>.I.Request<BingoResultSendParam, BingoInfoModel>(BingoInfoModel.RESULT_URL, sendParam, res => response = res, string.Empty);
		// Polls once per frame until the network callback stores a reply.
		while (response == null)
		{
			yield return null;
		}
		if (response.Error != Error.None)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, response.Error, sel => OnClose());
			yield break;
		}
		if (response.result == null || response.result.bingoInfo == null || response.result.bingoInfo.Count == 0)
		{
			OnClose();
			yield break;
		}
		// Only the first sheet in the reply is shown.
		m_sheetInfo = response.result.bingoInfo[0];

		var paths = new List<string>();
		UI_BingoUtil.GetResultPreloadPaths(response.result.bingoInfo, ref paths);
		// Yielding on the load means m_assets is set before the sheet reads its textures from it.
		yield return StartCoroutine(Singleton<ResourceManager>.I.LoadAsync(paths, this, assets => m_assets = assets, false, false, true, false));

		m_bingoSheet = UI_Util.CreateUI<UI_BingoMissionSheet>(transform);
		// true puts the sheet in result mode, so its squares cannot be tapped.
		m_bingoSheet.SetAssets(m_assets, m_sheetInfo, true);
		m_bingoSheet.Apply(m_sheetInfo);

		if (m_sheetInfo.IsPlayBingoEffect())
		{
			// A complete sheet plays the complete logo instead of the bingo one. The one-second
			// wait lets the logo show before the rewards appear.
			PlayLogo(m_sheetInfo.IsComplete() ? BingoEffectType.Complete : BingoEffectType.Bingo);
			yield return new WaitForSeconds(1f);
		}

		// the rewards of the lines made; the dialog closes itself at once when there are none
		bool isClosed = false;
		m_reward = UI_Util.CreateUI<UI_BingoMisstionAchieveReward>(transform);
		// A null reward is replaced with an empty one, so the dialog still opens and still calls
		// back.
		m_reward.Open(m_sheetInfo.bingoRewards ?? new QuestCompleteModel.RewardInfo(), () => isClosed = true);
		while (!isClosed)
		{
			yield return null;
		}
		m_closeButton.TrySetActive(true);
	}

	private void PlayLogo(BingoEffectType type)
	{
		AssetModel asset;
		// The logo is created only when its asset was loaded as a GameObject. The sound plays
		// either way.
		if (m_assets != null && m_assets.results.TryGetValue(type.ToAssetPath(), out asset) && asset != null && asset.asset is GameObject)
		{
			var logo = Instantiate(asset.asset) as GameObject;
			logo.transform.SetParent(transform, false);
		}
		Singleton<SoundManager>.I.Play(UI_BingoMissionSheetItem.BINGO_CLEAR_SE);
	}

	public void OnButton(GameObject buttonObj)
	{
		if (buttonObj.name == "CloseButton")
		{
			OnClose();
		}
	}

	private void OnClose()
	{
		// An inactive object means the close already happened, so a second call never runs
		// m_onClose again.
		if (!gameObject.activeSelf)
		{
			return;
		}
		gameObject.TrySetActive(false);
		Util.SafeInvoke(m_onClose);
		m_onClose = null;
	}
}
