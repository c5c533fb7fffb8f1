/*
 * Shows a mission's conversation. Setup stores the callbacks and data, then a coroutine loads the
 * message script asset and the receive sound through ResourceManager and hands the script to
 * UI_ShareHouseMissionMsgList. When the list reports completion, or the back button is pressed,
 * Complete decides whether the server must be told the talk was read. It then updates the read
 * flags on the shared Param, sends the request, and on success reports the update, may hand out
 * the mission and closes. Load and network failures open a Yes/No dialog: Yes retries the same
 * call, and No switches to the fatal out-game scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_ShareHouseMissionMsg : MonoBehaviour
{
	[SerializeField]
	private UILabel m_CharaName;

	[SerializeField]
	private UI_ShareHouseMissionMsgList m_MsgList;

	private Action m_OnClose;

	private Action<TownMissionModel.Param> m_OnGetMission;

	private Action<string> m_OnUpdate;

	private Coroutine m_OpenCoroutine;

	private string m_AssetPath = string.Empty;

	private TownMissionModel.Param m_Data;

	public void Reset()
	{
		this.m_MsgList.Reset();
	}

	public void Setup(TownMissionModel.Param data, Action onClose, Action<TownMissionModel.Param> onGetMission, Action<string> onUpdate)
	{
		this.m_OnClose = onClose;
		this.m_OnGetMission = onGetMission;
		this.m_OnUpdate = onUpdate;
		this.m_Data = data;
		this.m_CharaName.text = data.sharehouseData.charaName;
		this.m_AssetPath = UI_ShareHouseUtil.CreateMissionAssetPath(data.sharehouseData.msgAssetName);
		base.StartCoroutine(this._Open(data.IsCleared, data.sharehouseData.IsBeforeRead, data.sharehouseData.IsAfterRead, new Action(this.OnComplete)));
	}

	private IEnumerator _Open(bool isCleared, bool isBeforeRead, bool isAfterRead, Action onComplete)
	{
		bool isFinished = false;
		List<string> list = new List<string>();
		list.Add(this.m_AssetPath);
		list.Add(AssetModel.Sound.GetAssetPath(UI_ShareHouseMissionMsgList.RecvSeName));
		// assets.results is looked up by path, and only the script asset is passed to the list.
		// The sound path is loaded in the same request.
		this.LoadASyncAsset(list, delegate(AssetsModel assets)
		{
			isFinished = true;
			this.m_MsgList.Setup(assets.results[this.m_AssetPath], isCleared, isBeforeRead, isAfterRead, onComplete);
		});
		// The coroutine only polls until the load callback has run.
		while (!isFinished)
		{
			yield return null;
		}
		yield break;
	}

	private void LoadASyncAsset(List<string> pathList, Action<AssetsModel> onComplete)
	{
		Singleton<ResourceManager>.I.LoadAsyncRequest(pathList, base.gameObject, delegate(AssetsModel asset)
		{
			if (asset.Error != global::App.Network.Error.Success)
			{
				// A retry calls LoadASyncAsset again with the same list and callback, so repeated
				// failures can loop through the dialog any number of times.
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, asset.Error, delegate(Dialog.Result sel)
				{
					if (sel == Dialog.Result.Yes)
					{
						this.LoadASyncAsset(pathList, onComplete);
					}
					else
					{
						SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
					}
				});
				return;
			}
			if (onComplete != null)
			{
				onComplete(asset);
			}
		}, true, false, true);
	}

	private void OnComplete()
	{
		this.Complete(false);
	}

	private void Complete(bool isClose)
	{
		// Without data, as when Setup has not run, Complete can only close.
		if (this.m_Data == null)
		{
			if (isClose)
			{
				Util.SafeInvoke(this.m_OnClose);
			}
			return;
		}
		if (!this.IsNeedPostTalkRead())
		{
			if (isClose)
			{
				Util.SafeInvoke(this.m_OnClose);
			}
			return;
		}
		// abType is 1 only for a cleared mission whose after-talk is unread, and 0 otherwise. For
		// example, cleared with afterRead unset gives 1, and uncleared with beforeRead unset gives
		// 0.
		int abType = 0;
		if (!this.m_Data.sharehouseData.IsAfterRead && this.m_Data.IsCleared)
		{
			abType = 1;
		}
		// The local flags change before the request is sent. A cleared mission marks both talks
		// read, and an uncleared one marks the before-talk read and resets isNew.
		if (this.m_Data.IsCleared)
		{
			this.m_Data.sharehouseData.beforeRead = 1;
			this.m_Data.sharehouseData.afterRead = 1;
		}
		else if (!this.m_Data.sharehouseData.IsBeforeRead)
		{
			this.m_Data.sharehouseData.beforeRead = 1;
			this.m_Data.isNew = 0;
		}
		else
		{
			this.m_Data.sharehouseData.afterRead = 1;
		}
		// The update callback, the mission hand-out and the close run only after the server
		// reports success.
		this.RequestMissionTalkRead(abType, delegate
		{
			Util.SafeInvoke<string>(this.m_OnUpdate, this.m_Data.id);
			this.GetMission();
			if (isClose)
			{
				Util.SafeInvoke(this.m_OnClose);
			}
		});
	}

	private bool IsNeedPostTalkRead()
	{
		// True when the talk matching the mission's state is still unread: the before-talk while
		// the mission is uncleared, the after-talk once it is cleared.
		return (!this.m_Data.IsCleared && !this.m_Data.sharehouseData.IsBeforeRead) || (this.m_Data.IsCleared && !this.m_Data.sharehouseData.IsAfterRead);
	}

	/// <summary>
	/// Passes the mission to m_OnGetMission only when it is cleared and not yet achieved.
	/// </summary>
	private void GetMission()
	{
		if (this.m_Data.IsAchieved)
		{
			return;
		}
		if (!this.m_Data.IsCleared)
		{
			return;
		}
		if (this.m_OnGetMission != null)
		{
			this.m_OnGetMission(this.m_Data);
		}
	}

	private void OnClickBack(GameObject button)
	{
		// Complete(true) runs first, so the close callback can fire before or after the unload,
		// depending on whether a server request was needed.
		this.Complete(true);
		if (Singleton<ResourceManager>.IsValid())
		{
			Singleton<ResourceManager>.I.Unload(base.gameObject);
		}
	}

	private void OnDestroy()
	{
		this.m_OnClose = null;
	}

	private void RequestMissionTalkRead(int abType, Action onCompleted)
	{
		TownMissionTalkReadSendParam townMissionTalkReadSendParam = new TownMissionTalkReadSendParam();
		townMissionTalkReadSendParam.id = this.m_Data.id;
		townMissionTalkReadSendParam.abType = abType;
		// The request carries the area id of the current global area together with the mission id
		// and abType.
		townMissionTalkReadSendParam.areaId = Singleton<GlobalDataManager>.I.m_CurrentArea.areaId;
		Singleton<NetworkManager>.I.Request<TownMissionTalkReadSendParam, TownMissionTalkReadModel>(TownMissionTalkReadModel.URL, townMissionTalkReadSendParam, delegate(TownMissionTalkReadModel ret)
		{
			if (ret.Error != global::App.Network.Error.Success)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, delegate(Dialog.Result sel)
				{
					if (sel == Dialog.Result.Yes)
					{
						this.RequestMissionTalkRead(abType, onCompleted);
					}
					else
					{
						SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
					}
				});
				return;
			}
			if (onCompleted != null)
			{
				onCompleted();
			}
		}, string.Empty);
	}
}
