/*
 * Moves play to the next stage the owner names and hides or restores in-game UI and actors around
 * that change. StageChange acts only when the owner's next stage id is above 0 and the stage
 * manager's current state is playing. In that case it sets stageChangable and asks the stage
 * manager to change stage. After that, Update calls StageChange every frame as long as this client
 * owns the coop room.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterBehaviourStageChange : MonsterBehaviour
{
	public bool stageChangable;
	public MonsterBehaviourStageChange(Monster owner)
			: base(owner)
	{
	}
	public override void Update()
	{
		// The flag is set only inside StageChange, so this repeats a change that has already
		// started.
		if(stageChangable && Singleton<CoopManager>.I.IsRoomOwner())
		{
			StageChange();
        }
	}
    public override BehaviourType GetBehaviourType()
	{
		return BehaviourType.StageChange;
	}

	public bool IsChangeNextStage()
	{
		// Without an owner the id is 0, so no change happens.
		return 0 < GetNextStageId();
	}

	public void StageChange()
	{
		//coop時はオーナー権をもっているモンスターが変更する
		if(!IsChangeNextStage())
			return;

		StageManagerStatePlaying state = Singleton<StageManager>.I.StateContext.CurrentState as StageManagerStatePlaying;
		if (state!=null){
			// Set only after a playing state is found, so a call made outside play leaves Update
			// idle.
			stageChangable=true;
			Singleton<StageManager>.I.ChangeStage(GetNextStageId(), -1, Vector3.forward);
		}
	}

	public virtual int GetNextStageId()
	{
		// ステージ変更を行わない場合もある
		return (owner != null) ? owner.GetNextStageId() : 0;
	}

	public void StageChangeEffectable(bool enable)
	{
		// 不要な物の非表示 or 表示
		// font,cutIn,
		if (Singleton<InGameManager>.IsValid()) {
			// Damage numbers and the skill cut-in are cleared whichever way enable goes.
			Singleton<InGameManager>.I.InGameUI.ClearDamageFont();
			Singleton<InGameManager>.I.InGameUI.ResetSkillCutIn();
			Singleton<InGameManager>.I.InGameUI.gameObject.SetActive(enable);
			Singleton<InGameManager>.I.virtualStick.SetVirtualStickDisp(enable);
            Singleton<InGameManager>.I.virtualStick.OnTouchUpArrowAction();
			// Skill buttons are hidden even when enable is true.
			Singleton<InGameManager>.I.virtualStick.powerController.SetSkillVisible(false);
		}
		if (Singleton<CharacterManager>.IsValid()) {
            if(Singleton<CharacterManager>.I.myChara != null){
				Singleton<CharacterManager>.I.myChara.Idle(false);
			}
			List<Character> charas = Singleton<CharacterManager>.I.characters;
			for (int i = 0; i<charas.Count; i++) {
				Character chara = charas[i];
				if(chara == null)
					continue;
				// HP bars are hidden both when hiding and when restoring.
				chara.HideHpBar();
            }
		}
		if (Singleton<StageManager>.IsValid()) {
			if (Singleton<StageManager>.I.StateContext != null) {
				StageManagerStatePlaying state = Singleton<StageManager>.I.StateContext.CurrentState as StageManagerStatePlaying;
				if (state != null) {
					// While the UI is hidden, the playing state waits for characters.
					state.SetWaitCharacter(!enable);
				}
			}
			List<StageObject> stage = Singleton<StageManager>.I.stageObjects;
			for(int i=0; i<stage.Count; i++)
			{

                StageObject obj = stage[i];
				if(obj == null)
					continue;
				obj.HideHpBar();
			}
		}
		// The owner itself and dead enemies are skipped. The others are idled, and their thinking
		// stops only while enable is false.
		List<Character> enemies = Singleton<CharacterManager>.I.GetEnemies(false);
		for (int i = 0; i < enemies.Count; i++) {
			Character chara = enemies[i];
			if(chara == owner)
				continue;
			if(chara.IsDead())
				continue;
			chara.Idle(false);
			if(chara.controller != null)
				chara.controller.isStopThinking = !enable;
        }
	}
}
