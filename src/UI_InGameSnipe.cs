using UnityEngine;

/// <summary>
/// Sight of the cannon snipe: shown while the cannon adventure skill is aimed, and counting down
/// the time left to fire.
/// </summary>
public class UI_InGameSnipe : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelTime;

	private int SkillId { get; set; }
	private int RiderSkillId { get; set; }
	private float MaxTime { get; set; }

	private float m_Timer;

	public void Setup(int skillId, int riderSkillId, float maxTime)
	{
		SkillId = skillId;
		RiderSkillId = riderSkillId;
		MaxTime = maxTime;
	}

	private void OnEnable()
	{
		m_Timer = MaxTime;
	}

	private void Update()
	{
		m_Timer = Mathf.Max(0f, m_Timer - Time.deltaTime);
		m_LabelTime.text = Mathf.CeilToInt(m_Timer).ToString();
	}
}
