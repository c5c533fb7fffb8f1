/*
 * Debug action test response: one action skill and its list of attacks, next to the request path
 * constant.
 */
using System.Collections.Generic;
/// <summary>
/// アクションテスト実行レスポンスのデータを定義
/// </summary>
public class DebugActionModel : BaseModel
{
	public static string URL = "ajax/debug/action";
	public QuestGenerateModel.ActionSkill actionSkill;
	public List<QuestGenerateModel.Attack> attacks = new List<QuestGenerateModel.Attack>();
}
