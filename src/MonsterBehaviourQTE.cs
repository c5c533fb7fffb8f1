/*
 * Runs a quick time event for the owner monster through the in-game QuickTimeEventManager. Setup
 * caches the manager when InGameManager is valid and creates a hidden follower object that later
 * carries the action-skill camera. StartEvent clears statuses from user players and bullets from
 * all characters, hooks this class's callbacks into the manager and starts it. The callbacks reset
 * the time scale outside coop and send success or failure to the owner. Most other calls do
 * nothing without a manager or a running event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MonsterBehaviourQTE : MonsterBehaviour
{
	private QuickTimeEventManager qteMgr;
	private bool damageFlag;
	private FollowingTransform followingTransform;

	public MonsterBehaviourQTE(Monster owner)
		 : base(owner)
	{
	}

	public override BehaviourType GetBehaviourType()
	{
		return BehaviourType.QTE;
	}

	public override void Setup()
	{
		if (Singleton<InGameManager>.IsValid()) {
			qteMgr = Singleton<InGameManager>.I.QuickTimeEventManager;
		}
		// AddComponent runs the follower's Awake at once on this new active object, so myTransform
		// can be used on the next line.
		GameObject targetCam = new GameObject("TargetCamera");
		followingTransform = targetCam.AddComponent<FollowingTransform>();
		followingTransform.myTransform.parent = owner.myTransform;
        // Stays disabled until PlayTargetCamera points it at the player.
        followingTransform.enabled = false;
	}

	public override void Update()
	{
	}

	public override void OnDestroy()
	{
		EndEvent();
	}

	public void ResetEvent()
	{
		if (qteMgr != null) {
			qteMgr.Reset();
		}
	}

	public void StartEvent()
	{
		if (qteMgr == null) {
			return;
		}

		List<Character> userChars = Singleton<CharacterManager>.I.GetUserPlayers();
		for (int i = 0, cnt = userChars.Count; i < cnt; i++) {
			Character chara = userChars[i];
			if (chara == null) {
				continue;
			}
			chara.RemoveStatusAll();
		}
		
		List<Character> characters = Singleton<CharacterManager>.I.GetCharas();
		for (int i = 0, cnt = characters.Count; i < cnt; i++) {
			Character chara = characters[i];
			if (chara == null) {
				continue;
			}
			chara.RemoveAllBullets(false);
		}

		// The callbacks are assigned on every start, replacing any set earlier.
		qteMgr.InputJudge = new Action<QuickTimeEventBase>(this.QuickTimeEventInputJudge);
		qteMgr.InputComplete = new Action<bool>(this.QuickTimeEventInputComplete);
		qteMgr.StartEvent();
	}
	public void StartEvent(bool isManual)
	{
		StartEvent();
		// IsManual is set only after the manager's StartEvent has already run.
		if(qteMgr != null) {
			qteMgr.IsManual = isManual;
		}
	}

	public void PlayerStartAction()
	{
		if (qteMgr == null) {
			return;
		}

		qteMgr.PlayerStartAction();
	}

	public void SetDamageFlag(bool flag)
	{
		if (qteMgr == null) {
			return;
		}
		// Without a manager the flag stays as it was, and IsDamageFlag reports false anyway.
		damageFlag = flag;
	}

	public bool IsDamageFlag {
		get { return qteMgr != null && damageFlag; }
	}
	public void EndEvent()
	{
		if (!IsActiveQTE) {
			return;
		}

		qteMgr.EventEnd();
		damageFlag = false;
	}

	#region events
	private void QuickTimeEventInputJudge(QuickTimeEventBase judge)
	{
		// Outside coop the time scale goes back to 1 on every judgement and again at completion.
		if (!Singleton<CoopManager>.I.IsCoop) {
			Singleton<TimeManager>.I.SetTimeScale(1f);
		}

		if (judge.IsSuccess()) {
			this.OnJudgeSuccess(judge);
		} else {
			this.OnJudgeFailed(judge);
		}
	}

	private void QuickTimeEventInputComplete(bool isSuccess)
	{
		if (!Singleton<CoopManager>.I.IsCoop) {
			Singleton<TimeManager>.I.SetTimeScale(1f);
		}

		if (isSuccess) {
			this.OnCompleteSuccess();
		} else {
			this.OnCompleteFailed();
		}
	}

	#endregion
	#region owner

	public void OnJudgeSuccess(QuickTimeEventBase judge)
	{
		// Only the four direction types make the player roll, but every successful judgement sends
		// OnJudgeSuccessQTE.
		if(judge.EventType == QuickTimeEventType.Left || judge.EventType == QuickTimeEventType.Right
			|| judge.EventType == QuickTimeEventType.Up || judge.EventType == QuickTimeEventType.Down){
			Character myChara = Singleton<CharacterManager>.I.myChara;
			if (IsValidTarget(myChara)) {
				UserController userController = myChara.controller as UserController;
				if (userController != null) {
					Vector3 dir = Vector3.up;
					// Left and Right are mirrored: Left rolls toward +right and Right toward
					// −right. Up and Down keep their sign.
					switch(judge.EventType) {
					case QuickTimeEventType.Left:
						dir = Vector3.right;
						break;
					case QuickTimeEventType.Right:
						dir = -Vector3.right;
						break;
					case QuickTimeEventType.Up:
						dir = Vector3.up;
						break;
					case QuickTimeEventType.Down:
						dir = -Vector3.up;
						break;
					}
					userController.SetRollingDirection(dir);
					userController.Rolling();
				}
			}
		}
		owner.OnMessageTrriger("OnJudgeSuccessQTE");
	}

	public void OnJudgeFailed(QuickTimeEventBase judge)
	{
		// playerにダメージを与える
		Character target = Singleton<CharacterManager>.I.myChara;
		// Needs a live player and a current attack on the owner, otherwise only the failure
		// message is sent.
		if (IsValidTarget(target) && owner.currentAttack != null) {
			AttackTable.Data data = AttackTable.Datas[owner.currentAttack.attackId];
			// Builds one attack box for each hit entry of the owner's current attack and applies
			// it to the player, so a miss deals every hit of that attack.
			for (int i = 0; i < data.hitDatas.Count; i++) {
				AttackCollision col = AttackCollision.CreateAttackBoxCollision(owner, target.gameObject, data, i, Vector3.zero, Vector3.zero, string.Empty, 1.0f);
				target.BeHurt(target.gameObject, col);
			}
		}
		owner.OnMessageTrriger("OnJudgeFailedQTE");
	}

	public void OnCompleteSuccess()
	{
		owner.OnCompleteSuccessQTE();
	}

	public void OnCompleteFailed()
	{
		owner.OnCompleteFailedQTE();
	}

	public void SetQuickTimeEvent(int id)
	{
		if (!IsActiveQTE) {
			return;
		}

		qteMgr.SetQuickTimeEvent(id);
	}

	public void ShuffleCommands()
	{
		if (!IsActiveQTE) {
			return;
		}

		qteMgr.ShuffleCommands();
	}

	public void StartJudge()
	{
		if (!IsActiveQTE) {
			return;
		}

		qteMgr.StartJudge(owner);
	}

	public void SetNextIconManually()
	{
		if (!IsActiveQTE) {
			return;
		}

		qteMgr.SetNextIconManually();
	}

	#endregion
	public bool IsActiveQTE {
		get { return qteMgr != null && qteMgr.IsEventTime; }
	}

	public int GetQTECurrentIndex()
	{
		if(!IsActiveQTE) {
			// -1 means no event is running.
			return -1;
		}
		return qteMgr.CurrentIndex;
    }

	private bool IsValidTarget(Character target)
	{
		return target != null && !target.IsDead();
	}

	public void PlayTargetCamera()
	{
		//playerのターゲット以外で再生はバトル時間外なので、この判定がふさわしいか怪しい
		Character myChara = Singleton<CharacterManager>.I.myChara;
		if (!IsValidTarget(myChara)) {
			return;
		}
		
		GameObject anime = owner.GetActionSkillPlayCamera();
		if (anime == null) {
			return;
		}
		//アニメーションの有見え消しで表示非表示を切り替えているので、
		//親を変えてもいいと信じたい
		anime.transform.parent = followingTransform.myTransform;

		CameraAnimePlayer player = Singleton<CameraManager>.I.CameraAnimationAddComponentWithRoot3D<CameraAnimePlayer>();
		player.SetAnim(anime);
		player.Play();

		followingTransform.Target = myChara.myTransform;
		// One update before enabling puts the follower in place for the first frame.
		followingTransform.UpdateTarget();
		followingTransform.enabled = true;
	}
	// 追従
	private class FollowingTransform : MonoBehaviour
	{
		public Transform myTransform { get; set; }
		public Transform Target { get; set; }
		public System.Func<bool> Checker { get; set; }
		public void Awake()
		{
			myTransform = transform;
		}
		public void Update()
		{
			// Turns itself off when the target is gone or Checker returns false, and drops Checker
			// so it does not run again.
			if(Target == null || (Checker != null && !Checker())) {
				enabled = false;
				Checker = null;
				return;
			}
			UpdateTarget();
		}
		public void UpdateTarget()
		{
			myTransform.position = Target.position;
			// Moves to the target's position and faces its parent, which Setup makes the owner
			// monster's transform.
			myTransform.LookAt(myTransform.parent.position);
		}
	}
}
