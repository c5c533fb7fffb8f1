using UnityEngine;

/// <summary>
/// State entered when the mission is accomplished: operation stops, the mission complete logo
/// plays, and once it is over the stage's closing talk (if any) and then the result follow.
/// </summary>
public class StageManagerStateStageClear : StageManagerStateBase
{
	// The logo stays at least this long, in real time.
	public const float MinLogoTime = 2.0f;

	private float m_Timer;

	public StageManagerStateStageClear(StageManager sm) : base(sm) {}

	public override int GetID() { return 9; }

	public override void OnEnter(IState prev)
	{
		InGameManager igm = Singleton<InGameManager>.I;
		igm.IsValidOperation = false;
		igm.ClearMessageDialog();
		if (igm.virtualStick != null)
		{
			igm.virtualStick.SetVirtualStickDisp(false);
		}
		Singleton<TimeManager>.I.SetTimeScale(1f);
		Singleton<SoundManager>.I.StopBGM(0f);

		if (igm.CheckQuestLogo(InGameManager.QuestLogoType.Complete))
		{
			igm.SetupQuestLogo(InGameManager.QuestLogoType.Complete, false);
		}
		else
		{
			igm.SetupLogo(InGameManager.LogoType.MissionComplete, false);
		}
		m_Timer = 0f;
	}

	public override IState Update()
	{
		m_Timer += Singleton<TimeManager>.I.RealTimeSpan;
		if (m_Timer < MinLogoTime || Singleton<InGameManager>.I.IsPlayingLogo())
		{
			return this;
		}
		InGameManager.Stage stage = Singleton<InGameManager>.I.GetCurrentStageData();
		IState result = new StageManagerStateResult(owner);
		if (stage != null && stage.data != null && !string.IsNullOrEmpty(stage.data.eTalk))
		{
			return new StageManagerStateTalkWaiting(owner, stage.data.eTalk, result);
		}
		return result;
	}

	public override void OnExit(IState next)
	{
		Singleton<InGameManager>.I.CleanupLogo();
	}
}
