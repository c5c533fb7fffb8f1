using UnityEngine;

/// <summary>
/// Phase display of the reject burst: the burst gauge split into PhaseMax steps. Reaching the
/// last step plays the max charge sound, and the special action gauge waits for it to end.
/// </summary>
public class UI_InGameRejectBurstPhase : MonoBehaviour
{
	public const int PhaseMax = 3;
	public const float AccumulationMaxSETime = 1.0f;

	private GameObject m_Root;
	private UILabel m_LabelPhase;
	private int m_Phase = -1;
	private Player m_Player;
	private float m_MaxSETimer;

	public bool IsShow { get; private set; }

	/// <summary>
	/// Made from code on the in-game UI, so the display builds its own label.
	/// </summary>
	public void Setup()
	{
		m_Root = new GameObject("RejectBurstPhase");
		m_Root.transform.parent = transform;
		m_Root.transform.localPosition = Vector3.zero;
		m_Root.transform.localScale = Vector3.one;
		m_LabelPhase = m_Root.AddComponent<UILabel>();
		m_Root.SetActive(false);
		IsShow = false;
	}

	public void ToggleShow(bool isShow, Player player)
	{
		IsShow = isShow;
		m_Root.SetActive(isShow);
		m_Player = player;
		m_Phase = -1;
		m_MaxSETimer = 0f;
	}

	public void UpdatePhase(Player player)
	{
		if (player.burstSkillGaugeController == null)
		{
			return;
		}
		int phase = Mathf.Clamp(Mathf.FloorToInt(player.burstSkillGaugeController.CurrentPercent * PhaseMax), 0, PhaseMax);
		if (phase == m_Phase && player == m_Player)
		{
			return;
		}
		if (phase == PhaseMax && m_Phase >= 0 && m_Phase < PhaseMax)
		{
			m_MaxSETimer = AccumulationMaxSETime;
			Singleton<SoundManager>.I.PlaySE("dl_reject_burst_max", false, 0.0f, false, false);
		}
		m_Phase = phase;
		m_Player = player;
		m_LabelPhase.text = phase.ToString() + "/" + PhaseMax.ToString();
	}

	public bool IsPlayAccumulationMaxSE(Player player)
	{
		return player == m_Player && m_MaxSETimer > 0f;
	}

	private void Update()
	{
		if (m_MaxSETimer > 0f)
		{
			m_MaxSETimer -= Time.deltaTime;
		}
	}
}
