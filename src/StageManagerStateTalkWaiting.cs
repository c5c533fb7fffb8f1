using UnityEngine;

/// <summary>
/// State of the stage while a talk plays over the field: the stage's opening talk when a stage
/// is entered, or a given talk (the closing talk of a cleared stage). The battle holds until the
/// talk is over, then the next state follows (the battle by default).
/// </summary>
public class StageManagerStateTalkWaiting : StageManagerStateBase
{
	private readonly string m_TalkName;
	private readonly IState m_NextState;
	private bool m_IsEnd;

	/// <summary>
	/// Plays the opening talk of the current stage, once per stage, and goes on to the battle.
	/// </summary>
	public StageManagerStateTalkWaiting(StageManager sm) : base(sm)
	{
		InGameManager.Stage stage = Singleton<InGameManager>.I.GetCurrentStageData();
		if (stage != null && stage.data != null && !stage.isStartTalkCalled)
		{
			stage.isStartTalkCalled = true;
			m_TalkName = stage.data.sTalk;
		}
	}

	public StageManagerStateTalkWaiting(StageManager sm, string talkName, IState nextState) : base(sm)
	{
		m_TalkName = talkName;
		m_NextState = nextState;
	}

	public override int GetID() { return 11; }

	public override void OnEnter(IState prev)
	{
		InGameManager igm = Singleton<InGameManager>.I;
		if (string.IsNullOrEmpty(m_TalkName))
		{
			m_IsEnd = true;
			return;
		}
		if (igm.virtualStick != null)
		{
			igm.virtualStick.SetVirtualStickDisp(false);
		}
		if (igm.InGameUI != null)
		{
			igm.InGameUI.gameObject.SetActive(false);
		}
		Singleton<UIManager>.I.CommonUI.OpenTalk(m_TalkName, null, (bool hasSkiped) =>
		{
			m_IsEnd = true;
		});
	}

	public override IState Update()
	{
		if (!m_IsEnd)
		{
			return this;
		}
		return m_NextState ?? new StageManagerStatePlaying(owner);
	}

	public override void OnExit(IState next)
	{
		InGameManager igm = Singleton<InGameManager>.I;
		// The HUD comes back only for the battle.
		if (next is StageManagerStatePlaying && igm.InGameUI != null)
		{
			igm.InGameUI.gameObject.SetActive(true);
		}
	}
}
