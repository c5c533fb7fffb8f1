using UnityEngine;

/// <summary>
/// Button of an adventure skill. It shows the skill icon and how far its recast has come; while
/// ON it can be pressed, and a press starts the recast.
/// </summary>
public class UI_AdventureSkillStatus : MonoBehaviour
{
	public enum Mode
	{
		OFF = 0,
		ON,
	}

	[SerializeField]
	protected UITexture m_Icon;
	[SerializeField]
	protected UISprite m_RecastGauge;
	[SerializeField]
	protected UILabel m_LabelRecast;

	protected bool m_IsEnable = true;

	public QuestGenerateModel.AdventureSkill AdventureSkill { get; protected set; }
	public Mode CurrentMode { get; protected set; }

	public void Setup(QuestGenerateModel.AdventureSkill skill)
	{
		AdventureSkill = skill;
		m_Icon.mainTexture = Singleton<ResourceManager>.I.Load(skill.GetAdventureIconPath()) as Texture;
		ChangeMode(Mode.ON);
	}

	/// <summary>
	/// A disabled button stays visible but greyed out and cannot be pressed.
	/// </summary>
	public void SetEnable(bool isEnable)
	{
		m_IsEnable = isEnable;
		m_Icon.color = isEnable ? Color.white : Color.gray;
	}

	public void ChangeMode(Mode mode)
	{
		CurrentMode = mode;
	}

	private int GetSkillId()
	{
		return AdventureSkill != null ? AdventureSkill.adSkillId : 0;
	}

	private void Update()
	{
		float percent = Singleton<InGameManager>.I.GetAdventureSkillRecastPercent(GetSkillId());
		// -1 means the skill has no recast.
		bool isRecast = percent >= 0f && percent < 1f;
		m_RecastGauge.fillAmount = isRecast ? 1f - percent : 0f;
		m_LabelRecast.text = isRecast ? Singleton<InGameManager>.I.GetAdventureSkillRecastLeftTime(GetSkillId()).ToString() : string.Empty;
	}

	private bool IsPushable()
	{
		if (!m_IsEnable || CurrentMode != Mode.ON)
		{
			return false;
		}
		float percent = Singleton<InGameManager>.I.GetAdventureSkillRecastPercent(GetSkillId());
		return percent < 0f || percent >= 1f;
	}

	private void OnClick()
	{
		if (!IsPushable())
		{
			return;
		}
		ChangeMode(Mode.OFF);
		Singleton<InGameManager>.I.SetAdventureSkillStartTime(GetSkillId());
	}
}
