using System.Collections.Generic;
using App.Network;
using UnityEngine;

/// <summary>
/// State of a finished mission: the quest's result is settled and sent to the server, the result
/// screen of the quest's game type shows what the party got, and closing it leaves the battle.
/// </summary>
public class StageManagerStateResult : StageManagerStateBase
{
	public const string ResultPrefabPath = "UI/Prefabs/UI_ResultGameTypeBase";
	public const string TowerTimeAttackResultPrefabPath = "UI/Prefabs/UI_ResultTowerTimeAttack";

	private GameObject m_ResultObject;

	public StageManagerStateResult(StageManager sm) : base(sm) {}

	public override int GetID() { return 10; }

	public override void OnEnter(IState prev)
	{
		InGameManager igm = Singleton<InGameManager>.I;
		igm.IsValidOperation = false;
		igm.DecisionTimeAttackRestTime();
		igm.DecisionMonthlyBossRestTime();
		igm.DecisionTowerAttack();
		igm.DecisionRacing();
		igm.result.PlayingTime = Mathf.CeilToInt(igm.playingTimer * 1000f);
		igm.CloseInGameUI();
		RequestQuestComplete();
	}

	private void RequestQuestComplete()
	{
		InGameManager igm = Singleton<InGameManager>.I;
		QuestCompleteSendParam sendParam = new QuestCompleteSendParam(igm.result);
		sendParam.qt = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.qt;
		sendParam.gt = (int)Singleton<CoopManager>.I.gameType;
		sendParam.score = igm.QuestGameScore;

		Singleton<NetworkManager>.I.Request<QuestCompleteSendParam, QuestCompleteModel>(QuestCompleteModel.URL, sendParam, (QuestCompleteModel ret) =>
		{
			// On an error Yes sends the same result again and No goes to the fatal scene.
			if (ret.Error != Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, (Dialog.Result sel) =>
				{
					if (sel == Dialog.Result.Yes)
					{
						RequestQuestComplete();
					}
					else
					{
						SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
					}
				});
				return;
			}
			Singleton<GlobalDataManager>.I.m_Player.status = ret.result.userStatus.after;
			ShowResult(ret.result);
		}, string.Empty);
	}

	private T CreateResultScreen<T>(string path) where T : Component
	{
		m_ResultObject = Object.Instantiate(Resources.Load(path)) as GameObject;
		m_ResultObject.transform.parent = Singleton<UIManager>.I.UIParent.transform;
		m_ResultObject.transform.localPosition = Vector3.zero;
		m_ResultObject.transform.localScale = Vector3.one;
		return m_ResultObject.GetComponent<T>();
	}

	private void ShowResult(QuestCompleteModel.Param result)
	{
		InGameManager igm = Singleton<InGameManager>.I;
		if (igm.IsTowerTimeAttack)
		{
			UI_ResultTowerTimeAttack towerTimeAttack = CreateResultScreen<UI_ResultTowerTimeAttack>(TowerTimeAttackResultPrefabPath);
			towerTimeAttack.Init(result);
			// The drop icons are loaded before the screen opens; it looks each one up by path.
			AssetsModel assets = new AssetsModel();
			foreach (UI_ResultDropItem.DropItemInfo info in towerTimeAttack.RewardItemInfos)
			{
				if (!assets.results.ContainsKey(info.texturePath))
				{
					AssetModel asset = new AssetModel();
					asset.asset = string.IsNullOrEmpty(info.texturePath) ? null : Singleton<ResourceManager>.I.Load(info.texturePath);
					assets.results.Add(info.texturePath, asset);
				}
			}
			towerTimeAttack.Open(assets, OnCloseResult);
			return;
		}

		UI_ResultGameTypeBase screen;
		if (igm.IsTowerAttack)
		{
			screen = CreateResultScreen<UI_ResultTowerAttack>(UI_ResultTowerAttack.PrefabPath);
		}
		else if (igm.IsRacing)
		{
			screen = CreateResultScreen<UI_ResultRacing>(UI_ResultRacing.PrefabPath);
		}
		else
		{
			screen = CreateResultScreen<UI_ResultGameTypeBase>(ResultPrefabPath);
		}
		screen.Setup(igm.result, igm.QuestGameScore);
		screen.Open(OnCloseResult);
	}

	/// <summary>
	/// A player who goes on through the field on a clear goes on to the next quest of the location
	/// once it is found (the go-next state); otherwise the battle is left.
	/// </summary>
	private void OnCloseResult()
	{
		InGameManager igm = Singleton<InGameManager>.I;
		if (!igm.IsGoNextableLocation())
		{
			Leave();
			return;
		}
		igm.SetupOpenningItemInfo(Singleton<GlobalDataManager>.I.m_CurrentLocation, UI_QuestListItem.ItemType.Quest, null);
		igm.StartCoroutine(igm.FindNextItem());
		igm.StartCoroutine(igm.WaitFindingNextItem(() =>
		{
			if (!igm.IsGoNextable())
			{
				Leave();
				return;
			}
			Object.Destroy(m_ResultObject);
			m_ResultObject = null;
			// the next item is found: the state goes straight to it
			owner.StateContext.SetState(new StageManagerStateStageGoNext(owner, true, UI_QuestListItem.ItemType.None, null), true);
		}));
	}

	/// <summary>
	/// Leaves the battle for the scene the quest was started from.
	/// </summary>
	private void Leave()
	{
		Singleton<GlobalDataManager>.I.SaveAndClearInGameKey();
		Singleton<TransitionManager>.I.FadeOut(0f, 1f, null, () =>
		{
			if (m_ResultObject != null)
			{
				Object.Destroy(m_ResultObject);
				m_ResultObject = null;
			}
			Singleton<StageManager>.I.Cleanup(true);
			Singleton<CharacterManager>.I.CleanupAllCharacter();
			InGameManager igm = Singleton<InGameManager>.I;
			if (Singleton<CoopManager>.I.IsCoop)
			{
				SceneManager.ChangeOutGame(OutGameManager.Scene.Portal);
			}
			else if (igm.IsInfinite)
			{
				SceneManager.ChangeDungeonScene();
			}
			else if (Singleton<GlobalDataManager>.I.isExploreQuest)
			{
				SceneManager.ChangeOutGame(OutGameManager.Scene.Explore);
			}
			else
			{
				SceneManager.ChangeOutGame(OutGameManager.Scene.Area);
			}
		});
	}
}
