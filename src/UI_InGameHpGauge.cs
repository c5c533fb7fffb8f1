using UnityEngine;

/// <summary>
/// Big HP gauge of a boss across the top of the screen, with the boss's level and name. It
/// follows the boss's HP every frame and empties when the boss falls.
/// </summary>
public class UI_InGameHpGauge : MonoBehaviour
{
	[SerializeField]
	private UISprite m_Gauge;
	[SerializeField]
	private UILabel m_LabelName;

	private Monster m_Monster;

	public void Setup(Monster monster)
	{
		m_Monster = monster;
		string name = string.Empty;
		if (monster.stageEnemyData != null && MonsterTable.Datas.ContainsKey((int)monster.stageEnemyData.param.monsterId))
		{
			name = string.Format("Lv.{0} {1}", (int)monster.stageEnemyData.param.level, MonsterTable.Datas[(int)monster.stageEnemyData.param.monsterId].monsterName);
		}
		m_LabelName.text = name;
		UpdateGauge();
	}

	private void UpdateGauge()
	{
		if (m_Monster == null || m_Monster.IsDead() || m_Monster.MaxHp <= 0)
		{
			m_Gauge.fillAmount = 0f;
			return;
		}
		m_Gauge.fillAmount = Mathf.Clamp01((float)m_Monster.Hp / (float)m_Monster.MaxHp);
	}

	private void Update()
	{
		UpdateGauge();
	}
}
