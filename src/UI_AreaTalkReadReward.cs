using System;
using UnityEngine;

/// <summary>
/// Window shown after reading an area talk: the reward that was granted, with a message. OK
/// closes it and runs the completion callback once.
/// </summary>
public class UI_AreaTalkReadReward : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelMessage;
	[SerializeField]
	private UILabel m_LabelNum;
	[SerializeField]
	private UISprite m_SpriteIcon;

	private Action m_OnComplete;

	public QuestCompleteModel.RewardTypeIndex RewardType { get; private set; }
	public int RewardNum { get; private set; }

	/// <summary>
	/// Shows the reward. presentNum is the new count of the present box, reflected in the badge.
	/// </summary>
	public void SetupReward(QuestCompleteModel.RewardTypeIndex type, int id, int num, int presentNum, string message, Action onComplete)
	{
		RewardType = type;
		RewardNum = num;
		m_OnComplete = onComplete;
		m_LabelMessage.text = message;
		m_LabelNum.text = num.ToString("#,0");
		m_SpriteIcon.spriteName = "icn_reward_" + type.ToString().ToLower();
		Singleton<GlobalDataManager>.I.m_Player.status.presentNum = presentNum;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Shows the reward granted for reading a talk in a quest.
	/// </summary>
	public void SetupReward(TalkReadModel.Param talkRead, Action onComplete)
	{
		m_OnComplete = onComplete;
		m_LabelMessage.text = talkRead.reward.rewardType.ToString();
		m_LabelNum.text = string.Empty;
		m_SpriteIcon.spriteName = "icn_reward_" + talkRead.reward.rewardType.ToString().ToLower();
		gameObject.SetActive(true);
	}

	public void ResetDelegateFunc()
	{
		m_OnComplete = null;
	}

	public void Close(bool isCallComplete = true)
	{
		gameObject.SetActive(false);
		Action onComplete = m_OnComplete;
		m_OnComplete = null;
		if (isCallComplete && onComplete != null)
		{
			onComplete();
		}
	}

	void OnButton(GameObject buttonObj)
	{
		Close();
	}
}
