using UnityEngine;

/// <summary>
/// Button of an adventure attack. It works as an adventure skill button whose skill is the
/// attack, so the recast and reset by type apply to it alike.
/// </summary>
public class UI_AdventureAttackButton : UI_AdventureSkillStatus
{
	public void SetupAdventureAttackBtn(QuestGenerateModel.AdventureAttack attack)
	{
		QuestGenerateModel.AdventureSkill skill = new QuestGenerateModel.AdventureSkill();
		skill.adSkillId = attack.adAttackId;
		skill.adType = attack.adType;
		skill.adSubIcon = attack.adSubIcon;
		Setup(skill);
	}
}
