using System;
using UnityEngine;

/// <summary>
/// The infinite dungeon's portal, the InfinitePortal scene's screen: it reads the top of the dungeon that a news
/// link chose (its location, the floor the player is at and that floor's quest, the floor rewards), shows the
/// floor, opens the rewards screen, starts the floor's quest in infinite mode and goes back to the area. The
/// battle's result and fail come back here.
/// </summary>
public class UI_InfinitePortal : UIController
{
	public const string RewardPrefabPath = "UI/Prefabs/InfiniteDungeon/UI_InfiniteReward";

	[SerializeField] private UILabel m_LabelFloor;
	[SerializeField] private GameObject m_ButtonStart;

	private InfiniteTopModel.Param m_Top;

	public override void Open(Action<bool> onComplete)
	{
		gameObject.SetActive(true);
		GlobalDataManager data = Singleton<GlobalDataManager>.I;
		UI_Area.LocationSendParam send = new UI_Area.LocationSendParam();
		send.locationId = data.m_NewsTransitionLocationId;
		Singleton<NetworkManager>.I.Request<UI_Area.LocationSendParam, InfiniteTopModel>(InfiniteTopModel.URL, send, ret =>
		{
			if (ret.Error != App.Network.Error.None)
			{
				Util.SafeInvoke(onComplete, false);
				return;
			}
			m_Top = ret.result;
			// the floor's quest is played in the dungeon, whose scene the battle comes back to
			data.m_CurrentLocation = m_Top.location;
			data.m_CurrentQuest = m_Top.quest;
			m_LabelFloor.text = m_Top.rewardStatus.currentFloor;
			m_ButtonStart.SetActive(m_Top.quest != null);
			Util.SafeInvoke(onComplete, true);
		});
	}

	private void OnButton(GameObject button)
	{
		switch (button.name)
		{
		case "Button Reward":
			GameObject reward = Instantiate(Resources.Load(RewardPrefabPath)) as GameObject;
			reward.transform.parent = transform;
			reward.transform.localScale = Vector3.one;
			reward.GetComponent<UI_InfiniteReward>().Open(m_Top, () => Destroy(reward));
			break;
		case "Button Start":
			StartFloor();
			break;
		case "Button Back":
			SceneManager.ChangeOutGame(OutGameManager.Scene.Area);
			break;
		}
	}

	/// <summary>
	/// Starts the floor's quest with the player's deck: the server generates its battle in infinite mode, then the
	/// game goes in.
	/// </summary>
	private void StartFloor()
	{
		GlobalDataManager data = Singleton<GlobalDataManager>.I;
		QuestGenerateModel.RequestSendForm request = new QuestGenerateModel.RequestSendForm();
		request.qt = QuestGenerateModel.CreateQuestToken();
		request.qid = data.m_CurrentQuest.questId;
		request.did = data.m_Player.status.deckNo;
		Singleton<NetworkManager>.I.Request<QuestGenerateModel.RequestSendForm, InfiniteQuestGenerateModel>(InfiniteQuestGenerateModel.Addres, request, ret =>
		{
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
				return;
			}
			data.m_CurrentGeneratedQuest = ret.result;
			Singleton<OutGameManager>.I.ChangeScene(OutGameManager.Scene.GoToInGame, true);
		});
	}
}
