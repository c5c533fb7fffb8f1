/*
 * Handles the switch into the failed-stage state. Entering it first tells the quest-type event
 * controller and closes open dialogs. If coop data is synchronized, it leaves the coop room and
 * passes Fail as the callback; the room owner of a failed, result-synced, connected stage first
 * broadcasts a fail packet and leaves only after the acknowledgement. Otherwise it calls Fail at
 * once. Fail stops the BGM and sends a retire request, except in infinite mode, which skips the
 * server. It then kills living defence targets for two carrying events and clears drop items and
 * every character's bullets.
 */
using UnityEngine;
using System.Collections.Generic;

using App;
using App.Network;

public class StageManagerStateStageFail : StageManagerStateBase
{
	public StageManagerStateStageFail(StageManager sm) : base(sm) {}
	public override int GetID() { return 8; }

	public override void OnEnter(IState prev)
	{
		if (Singleton<InGameManager>.IsValid() && Singleton<InGameManager>.I.QuestTypeEventController != null)
		{
			Singleton<InGameManager>.I.QuestTypeEventController.OnQuestFailed();
		}

		Singleton<InGameManager>.I.ClearMessageDialog();

        if (Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop)
        {
            Singleton<CoopManager>.I.CloseCoopDialogs();
        }

		// When synchronized, every branch below ends in LeaveRoom with Fail as its callback, so
		// Fail runs only through the room-leave path and never directly.
		bool isCorrectSynchronizeData = CoopManager.IsSynchronize;

		if (isCorrectSynchronizeData)
		{
            if (Singleton<ValnetixWebSocket>.I.IsConnected())
            {
                if (Singleton<CoopManager>.I.IsQuestResultSync)
                {
                    if (Singleton<StageManager>.I.IsFailed && Singleton<CoopManager>.I.IsRoomOwner())
                    {
                        Coop_Model_FailQuest param = new Coop_Model_FailQuest();
                        param.dest_object_id = 1000;

                        Singleton<CoopManager>.I.SendInGamePacketBroadcast(param, true, (Coop_Model_ACK ackModel) =>
                        {
                            Singleton<CoopManager>.I.LeaveRoom(new System.Action(Fail));

                            return true;
                        });
                    }
                    else
                    {
                        Singleton<CoopManager>.I.LeaveRoom(new System.Action(Fail));
                    }
                }
                else
                {
                    Singleton<CoopManager>.I.LeaveRoom(new System.Action(Fail));
                }
            }
            else
            {
                Singleton<CoopManager>.I.LeaveRoom(new System.Action(Fail));
            }
		}
		else
		{
			Fail();
		}

		// Both conditions must hold: failedTargetDeath equals 1, and the stage event string
		// matches the ToString name of one of the two defence-carrying enum values.
		if (Singleton<StageManager>.I.CurrentStage.data.failedTargetDeath == 1)
		{
			if (Singleton<StageManager>.I.CurrentStage.data.ev == Refer.QuestAISystemStageEvent.DefenceCarryingForTimeLate.ToString() ||
				Singleton<StageManager>.I.CurrentStage.data.ev == Refer.QuestAISystemStageEvent.DefenceCarryingTargetToGoal.ToString())
			{
				// A placement is killed only if all of these hold: its Hp is above zero, its
				// baseData is an InGameManager.PlacementObject, and it is flagged as a defence
				// target.
				foreach (StageObject obj in owner.stageObjects)
				{
					PlacementObject placement = obj as PlacementObject;
					if (placement == null)
					{
						continue;
					}

					if (placement.Hp <= 0)
					{
						continue;
					}

					if (!(placement.baseData is InGameManager.PlacementObject))
					{
						continue;
					}

					if (placement.IsDefenceTarget)
					{
                        placement.Death();
					}
				}
			}
		}

		// Each drop item's GameObject is destroyed before the list is cleared, so the list keeps
		// no references to destroyed objects.
		foreach (DropItem item in owner.dropItems)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		owner.dropItems.Clear();

		foreach (Character chara in CharacterManager.I.GetCharas())
		{
			if (null == chara)
			{
				continue;
			}
			chara.RemoveAllBullets(false);
		}
	}

	void Fail()
	{
		Singleton<StageManager>.I.StopBGM(0f);

		RequestQuestRetire();
	}

	public override IState Update() { return this; }
	public override void OnExit(IState next)
	{

	}

	void RequestQuestRetire()
	{
		if (Singleton<InGameManager>.I.IsInfinite)
		{
			Singleton<InGameManager>.I.FailedQuest();
			return;
		}

		// Each call, retries included, builds new parameters from the current result,
		// generated-quest token, game type and enemy ID list.
		QuestRetireSendParam questRetrire = new QuestRetireSendParam(Singleton<InGameManager>.I.result);
		questRetrire.qt = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.qt;
		questRetrire.gt = (int)Singleton<CoopManager>.I.gameType;
		questRetrire.checkEnemyIds = GetCheckEnemyIds();

		Singleton<NetworkManager>.I.Request<QuestRetireSendParam, QuestRetireModel>(QuestRetireModel.URL, questRetrire, (QuestRetireModel ret) =>
		{
			Error error = ret.Error;
			if (error != Error.None)
			{
				// Any error opens a Yes/No dialog. Yes sends the whole retire request again
				// through a recursive call, and No moves to the fatal out-game scene.
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, (Dialog.Result sel) =>
				{
					if (sel == Dialog.Result.Yes)
					{
						RequestQuestRetire();
					}
					else
					{
						SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
					}
				});
			}
			else
			{
				Singleton<GlobalDataManager>.I.m_Player.status = ret.result.userStatus;
                // A null item list leaves the player's previous stock items in place, while the
                // user status is always replaced.
                if (ret.result.items != null)
                {
                    Singleton<GlobalDataManager>.I.m_Player.stockItems = ret.result.items;
                }
                Singleton<InGameManager>.I.FailedQuest();
			}

		}, string.Empty);
	}

	/// <summary>
	/// Collects enemy IDs from two sources: group enemies whose excludeType is not 1, with
	/// duplicates kept, then alive stage enemies that are not key-on, not excluded and not already
	/// listed. For example, group IDs 5 and 5 plus alive stage IDs 5 and 7 give 5, 5, 7.
	/// </summary>
	private List<int> GetCheckEnemyIds()
	{
		List<int> ret = new List<int>();
		int groupId = -1;

		List<Character> charaList = Singleton<CharacterManager>.I.GetEnemiesFromGroup(groupId);
		if (charaList != null)
		{
			foreach (Character chara in charaList)
			{
				if (chara.stageEnemyData.data.excludeType == 1)
				{
					continue;
				}
				ret.Add(chara.stageEnemyData.data.id);
			}
		}

		InGameManager.Stage stageBase = Singleton<InGameManager>.I.stages[Singleton<InGameManager>.I.currentStageId];
		foreach (InGameManager.Enemy baseData in stageBase.enemies)
		{
			if (!baseData.IsAlive)
				continue; //倒していたらスキップ

			if (baseData.data.appear == InGameRefer.EnemyAppearType.Boss_KeyOn      ||
				baseData.data.appear == InGameRefer.EnemyAppearType.AIChange_Boss   ||
				baseData.data.appear == InGameRefer.EnemyAppearType.AIChange_Member )	//キーオン系のゴーストはネットでは表示していないので除外する
				continue;

			if (baseData.data.excludeType == 1)
			{
				continue;
			}

			if (ret.Contains(baseData.data.id))
			{
				continue;
			}
			ret.Add(baseData.data.id);
		}

		return ret;
	}
}
