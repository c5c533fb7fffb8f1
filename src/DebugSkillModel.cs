/*
 * Debug skill list response: action skills and attacks, both lists starting empty until filled.
 */
using System.Collections.Generic;
/// <summary>
/// アクションテスト一覧取得レスポンスのデータを定義
/// </summary>
public class DebugSkillModel : BaseModel
{
	public static string URL = "ajax/debug/skill";

	public List<QuestGenerateModel.ActionSkill> actionSkills = new List<QuestGenerateModel.ActionSkill>();
	public List<QuestGenerateModel.Attack> attacks = new List<QuestGenerateModel.Attack>();
}
