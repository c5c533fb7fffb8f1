using System;

/// <summary>A monster that helps the player in a monster-helper quest: what it is, its leader skill, and its battle data.</summary>
[Serializable]
public class HelperMonsterInfo
{
	public QuestModel.Param.MonsterInfo monster = new QuestModel.Param.MonsterInfo();
	/// <summary>The leader skill it gives (lsId, lsName, lsDesc).</summary>
	public CardModel.Param leaderSkill = new CardModel.Param();
	public QuestGenerateModel.Stage.EnemyParam param = new QuestGenerateModel.Stage.EnemyParam();
	public QuestGenerateModel.Stage.Enemy data = new QuestGenerateModel.Stage.Enemy();

	public InGameManager.Enemy CreateEnemy()
	{
		return new InGameManager.Enemy(param, data);
	}
}
