using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Talk window of a stage-talk quest: characters' lines shown one after another over the battle,
/// each for its time. The window's timer can be held (during a cut-in).
/// </summary>
public class UI_StageTalkEvent : MonoBehaviour
{
	// A line without a time of its own stays this long.
	public const float DefaultLineTime = 2.0f;

	[SerializeField]
	private GameObject m_Window;
	[SerializeField]
	private UITexture m_Icon;
	[SerializeField]
	private UILabel m_LabelText;

	private readonly Queue<QuestGenerateModel.TalkData> m_Lines = new Queue<QuestGenerateModel.TalkData>();
	private float m_LineTimer;
	private bool m_IsEnableTimer = true;

	public void SetupStageTalkEvent()
	{
		m_Lines.Clear();
		m_LineTimer = 0f;
		m_IsEnableTimer = true;
		m_Window.SetActive(false);
	}

	public void SetEnebleTimer(bool isEnable)
	{
		m_IsEnableTimer = isEnable;
	}

	private void ShowLine(QuestGenerateModel.TalkData line)
	{
		m_Window.SetActive(true);
		m_LabelText.text = line.text;
		m_Icon.mainTexture = line.GetIconTexture();
		m_LineTimer = line.time > 0f ? line.time : DefaultLineTime;
		if (!string.IsNullOrEmpty(line.se))
		{
			Singleton<SoundManager>.I.PlaySE(line.se, false, 0.0f, false, false);
		}
	}

	private void Update()
	{
		if (!m_IsEnableTimer)
		{
			return;
		}
		if (m_LineTimer > 0f)
		{
			m_LineTimer -= Time.deltaTime;
			if (m_LineTimer > 0f)
			{
				return;
			}
		}
		if (m_Lines.Count == 0)
		{
			StageTalkEventListener listener = Singleton<InGameManager>.IsValid() && Singleton<InGameManager>.I.InGameUI != null ? Singleton<InGameManager>.I.InGameUI.stageTalkEventListener : null;
			QuestGenerateModel.StageTalkEvent ev = listener != null ? listener.GetStartEvent() : null;
			if (ev != null)
			{
				foreach (QuestGenerateModel.TalkData line in ev.data)
				{
					m_Lines.Enqueue(line);
				}
			}
		}
		if (m_Lines.Count > 0)
		{
			ShowLine(m_Lines.Dequeue());
		}
		else if (m_Window.activeSelf)
		{
			m_Window.SetActive(false);
		}
	}
}
