/*
 * Gives a monster its boss-specific behaviour: appear and skill cameras, the barrier effects, HP
 * gauges, warp moves, target choice, hold areas, a set of pluggable behaviour objects and speed
 * scaling. Many protected methods take an object[] args array whose entries are cast by position,
 * so callers must pass values in the documented order and types. Behaviour objects are created
 * into the behaviours list and tracked in the behaviourFlags bitmask, and several overrides ask
 * that mask or the cached behaviour fields before falling back to the base Character logic. The
 * event barrier is polled every tenth frame and toggles isTargetEnemyBarrierKr, which the damage
 * hook reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Object = UnityEngine.Object;

public partial class Monster : Character, ICatchable
{
	protected virtual string GetDefaultAppearCamera()
	{
		// Picks the shared fallback appear-camera path for the monster's size class; any size
		// outside Small, Middle and Large yields an empty string, which GetAppearCameraResource
		// treats as "no appear camera".
		switch (this.sizeType)
		{
			case Monster.SizeType.Small:
				return this.DEFAULT_APPEAR_CAMERA_SMALL;
			case Monster.SizeType.Middle:
				return this.DEFAULT_APPEAR_CAMERA_MIDDLE;
			case Monster.SizeType.Large:
				return this.DEFAULT_APPEAR_CAMERA_LARGE;
		}
		return string.Empty;
	}

	protected virtual string GetPersonalAppearCamera()
	{
		// Builds a per-monster camera path from a size prefix and the type padded to four digits;
		// for example a Small monster of type 12 gives "CameraAnime/mns_00000120_appear_cam".
		switch (this.sizeType)
		{
			case Monster.SizeType.Small:
				return "CameraAnime/mns_000" + this.MonsterType.ToString("0000") + "0_appear_cam";
			case Monster.SizeType.Middle:
				return "CameraAnime/mns_100" + this.MonsterType.ToString("0000") + "0_appear_cam";
			case Monster.SizeType.Large:
				return "CameraAnime/mns_200" + this.MonsterType.ToString("0000") + "0_appear_cam";
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Ends the camera self.
	/// </summary>
	protected void EndCameraSelf()
	{
		// Tears down in order: stop playback, put the camera back where it was, disable the
		// player, then unregister it from CameraManager so the manager no longer drives it;
		// clearing the field makes repeat calls do nothing.
		if (this.m_selfCamera != null) {
			this.m_selfCamera.Stop();
			this.m_selfCamera.ReturnBackCameraTransform();
			this.m_selfCamera.enabled = false;
			
			Singleton<CameraManager>.I.CameraAnimationListRemove<CameraAnimePlayer>(this.m_selfCamera);
			
			this.m_selfCamera = null;
		}
	}
	
	/// <summary>
	/// Plays the skill camera manually.
	/// </summary>
	/// <param name="cameraAnimationName">Camera animation name.</param>
	protected void PlaySkillCameraManually(string cameraAnimationName)
	{
		// Only runs while the monster is in an action state; in any other state the request is
		// dropped without loading anything.
		CharacterStateAction action = this.StateContext.CurrentState as CharacterStateAction;
		if (action != null) {
			Object cameraObj = Singleton<ResourceManager>.I.Load(AssetModel.SkillCamera.GetAssetPath(cameraAnimationName));
			if (cameraObj != null) {
				GameObject cameraGo = Object.Instantiate(cameraObj) as GameObject;
				if (cameraGo != null) {

					// Before Set, release an existing camera
					this.EndCameraSelf();
					
					// Parenting the instantiated animation to the monster makes the camera path
					// follow the monster's position.
					cameraGo.transform.parent = this.myTransform;
					
					this.m_selfCamera = Singleton<CameraManager>.I.CameraAnimationAddComponentWithRoot3D<CameraAnimePlayer>();
					this.m_selfCamera.SetAnim(cameraGo);
					this.m_selfCamera.Play();
					
					// Priority is set after Play, so the player starts with whatever priority the
					// manager assigned and is then given zero.
					this.m_selfCamera.Priority = 0f;
				}
			}
		}
	}

	public bool HaveUndesirableStatusForCounter()
	{
		// Time stop counts as undesirable even though it is checked separately from HaveBadStatus.
		if (this.IsStatusActive(Refer.Status.TimeStop))
		{
			return true;
		}
		return this.HaveBadStatus();
	}

	public UnityEngine.Object GetAppearCameraResource()
	{
		// A boss camera taken from the skill table wins over the size-based cameras and is loaded
		// through ResourceManager rather than Resources.
		string cameraName = this.GetBossCameraName();
		if (!string.IsNullOrEmpty(cameraName))
		{
			return Singleton<ResourceManager>.I.Load(AssetModel.SkillCamera.GetAssetPath(cameraName));
		}

		Object returnValue = null;
		string defaultAppearCamera = this.GetDefaultAppearCamera();
		// The personal camera is only tried when the size class has a default, and if the personal
		// asset is missing the default is loaded instead; an unknown size class returns null.
		if (!string.IsNullOrEmpty(defaultAppearCamera))
		{
			string appearCameraPath = this.GetPersonalAppearCamera();
			returnValue = Resources.Load(appearCameraPath);
			if (returnValue == null)
			{
				returnValue = Resources.Load(defaultAppearCamera);
			}
		}

		return returnValue;
	}

	public int GetBossCameraSkillId()
	{
		int cameraSkillId = 0;
		// Without monster data the id stays 0, which GetBossCameraName reads as "no boss camera".
		if (this.monsterData != null) {
			cameraSkillId = this.monsterData.bossCameraSkillId;
		}

		return cameraSkillId;
	}

	public string GetBossCameraName()
	{
		// Get skill ids for the monster when boss
		// get ActionSkillTable.Data by Id
		// get ActionSkillTable.Data.CameraMotionName
		int cameraSkillId = this.GetBossCameraSkillId();
		// Ids of zero or below, and ids missing from ActionSkillTable, both give an empty name
		// rather than an error.
		if (cameraSkillId <= 0) {
			return string.Empty;
		}

		ActionSkillTable.Data cameraSkillData;
		if (!ActionSkillTable.Datas.TryGetValue(cameraSkillId, out cameraSkillData)) {
			return string.Empty;
		}

		return cameraSkillData.cameraMotionName;
	}

	/// <summary>
	/// Moves to spawn point.
	/// </summary>
	/// <returns>The to spawn point.</returns>
	/// <param name="use_path_find">If set to <c>true</c> use_path_find.</param>
	/// <param name="forcedRun">If set to <c>true</c> forced run.</param>
	public CharacterStateMoveToPos MoveToSpawnPoint(bool use_path_find, bool forcedRun)
	{
		// Returns null when the monster has no stage placement data or the stage has no spawn
		// point with that id, so callers must handle a null state.
		if (this.stageEnemyData == null)
		{
			return null;
		}


		EnemySpawnPoint point = Singleton<StageManager>.I.GetEnemySpawnPoint(this.stageEnemyData.spawnPointId);
		if (point == null)
		{
			return null;
		}
		return this.MovePos(point.transform.position, use_path_find, forcedRun);
	}
	

	private void SetBGMVolumeRate(float rate)
	{		
		// Does nothing when the sound manager is not available, so the call is harmless during
		// setup or teardown.
		if ( Singleton<SoundManager>.IsValid() == false ) 
		{		
			return;
		}

		Singleton<SoundManager>.I.SetBGMVolumeRate(rate);
	}


	/// <summary>
	/// 状態異常によって無効となった耐性のリセット
	/// </summary>
	public void ResetDefenceElementInvalid()
	{
		Defence defence = this.GetDefence();
		defence.ElementInvalid.Reset();
	}

	/// <summary>
	/// 属性を無効にする
	/// ※同じ状態異常を付与しても無効は解除されない
	/// 指定属性耐性を無効化する処理を追加しました。
	/// ResetDefenceElementInvaidで全属性の耐性を有効化します。
	/// </summary>
	/// <param name="element">Element.</param>
	public void SetDefenceElementInvalid(int element)
	{
		Defence defence = this.GetDefence();
		defence.ElementInvalid.SetInvalid(element);
	}

	public virtual int GetSqrtBarrierEffectId()
	{
		return 14281;
	}

	public virtual string GetSqrtBarrierEffectTransform()
	{
		return "Barrier_Pos";
	}
	
	/// <summary>
	/// Setups the block type effect.
	/// </summary>
	public override void SetupBlockTypeEffect()
	{
		// An effect id of 0 means this block type has no barrier effect, and the current effects
		// are then left as they are.
		int effectId = this.blockType.GetBarrierEffect();
		if(effectId != 0)
		{
			// Looks for the named child transform and falls back to the monster's root transform
			// when it is absent.
			Transform target = this.SearchTransform(GetSqrtBarrierEffectTransform(), false);
			if(target == null)
			{
				target = this.myTransform;
			}

			// Stopping first keeps at most one barrier effect from this method in the list.
			this.StopBlockTypeEffect();
			this.blockTypeEffectList.Add( this.PlayEffect(effectId, target, Vector3.zero) );
		}
	}
	
	/// <summary>
	/// Stops the block type effect.
	/// </summary>
	public override void StopBlockTypeEffect()
	{
		for(int i = 0; i < this.blockTypeEffectList.Count; ++i)
		{
			this.StopEffect(this.blockTypeEffectList[i]);
		}
		// The list is emptied after stopping so later Stop or Play calls do not touch finished
		// effects.
		this.blockTypeEffectList.Clear();
	}
	
	/// <summary>
	/// Stops the block type effect particles.
	/// </summary>
	public void StopBlockTypeEffectParticles()
	{
		// Only pauses the particles; the effects stay in the list, so PlayBlockTypeEffectParticles
		// can resume them.
		for(int i = this.blockTypeEffectList.Count - 1; i >= 0; --i)
		{
			this.blockTypeEffectList[i].StopParticles();
		}
	}
	
	/// <summary>
	/// Plays the block type effect particles.
	/// </summary>
	public void PlayBlockTypeEffectParticles()
	{
		for(int i = this.blockTypeEffectList.Count - 1; i >= 0; --i)
		{
			this.blockTypeEffectList[i].PlayParticles();
		}
	}
	
	/// <summary>
	/// Sets the status effect visible.
	/// </summary>
	/// <param name="visible">If set to <c>true</c> visible.</param>
	protected virtual void SetStatusEffectVisible(bool visible)
	{
		// Null entries in the status list are skipped; other entries either replay or destroy
		// their owner-side effect.
		foreach(CharacterStatus status in this.GetStatusList())
		{
			if(status != null)
			{
				if(visible == true)
				{
					status.PlayEffectByOwner();
				}
				else
				{
					status.DestroyEffectByOwner();
				}
			}
		}
	}

	protected void CreateCapsuleCollisionData(object[] args)
	{
		// Expected args: dummy name, pivot, axis string, life time, radius, height, cast by
		// position.
		string dummyName = (string)args[0];
		Vector3 pivot = (Vector3)args[1];
		string axis = (string)args[2];
		float lifeTime = (float)args[3];
		float radius = (float)args[4];
		float height = (float)args[5];

		AttackCollision result = AttackCollision.CreateAttackCapsuleCollision(
			this,
			this.currentAttack,
			dummyName,
			pivot,
			radius,
			height,
			axis,
			lifeTime);
		
		// The current action's skill, if any, supplies sure-hit and skill id for the new
		// collision.
		ActionSkillTable.Data skill = null;
		if (this.StateContext != null) {
			if (this.StateContext.CurrentState != null) {
				CharacterStateAction actionState = this.StateContext.CurrentState as CharacterStateAction;
				if (actionState != null) {
					skill = actionState.Skill;
				}
			}
		}
		
		if (result != null) {
			// While rolling, the collision still spawns but deals no damage and is forced to cut
			// the special gauge gain.
			if(this.IsRolling() == true)
			{
				result.isForcedCutSpAdd = true;
				result.attack.IsIgnoreDamage = true;
			}
			
			if (skill != null) {
				result.attack.IsSurehit = skill.isCertainlyHit;

				result.skillId = skill.skillId;
			}

			// Life time is stretched by the inverse time scale so the hit lasts the same number of
			// scaled frames; for example a scale of 0.5 turns a life time of 2 into 4.
			if (!Mathf.Approximately(this.DeltaTime3DScale, 1.0f))
			{
				result.lifeTime = (result.lifeTime * 1.0f / this.DeltaTime3DScale);
			}
			
		}
	}

	public override void SetupHpBar ()
	{
		// Monsters flagged for an HP gauge get the large gauge instead of the plain bar; otherwise
		// the base bar is built and given the level and, when the monster is in MonsterTable, the
		// boss name.
		if (this.stageEnemyData.param.HasHpGauge) { 
			this.CreateHpGauge((Refer.MonsterHpGaugeType)(this.stageEnemyData.param.bossHpGaugeType.value), false);
		} else {
			// HpBar
			base.SetupHpBar ();

			if (this.hpBar != null) {
				EnemyExtension.EnemyParam param = EnemyExtension.GetParam (this.stageEnemyData);
				this.hpBar.SetupLevel (true, param.level);
				
				// Boss Status
				if (this.hpBossBarKr != null && MonsterTable.Datas.ContainsKey ((int)this.stageEnemyData.param.monsterId)) {
					this.hpBossBarKr.SetupBossStatus (true, (int)this.stageEnemyData.param.level, MonsterTable.Datas [(int)this.stageEnemyData.param.monsterId].monsterName);
				}
			}
		}
	} // SetupHpBar
	
	// Create Boss HpGauge
	protected void CreateHpGauge(Refer.MonsterHpGaugeType hpGaugeType, bool isAnyGaugeCreate = false)
	{
		// Skipped entirely when InGameManager is not valid, leaving m_hpGaugeUI unchanged.
		if( Singleton<InGameManager>.IsValid() ) {
			// By default any existing gauge is destroyed first, so only one gauge is shown;
			// passing true lets several coexist.
			if (isAnyGaugeCreate == false) {
				Singleton<InGameManager>.I.DestroyHpGauge ();
			}

			// The gauge resource is named after the enum member itself, so renaming a member
			// changes which resource is loaded.
			string resName = System.Enum.GetName (typeof(Refer.MonsterHpGaugeType), hpGaugeType);

			this.m_hpGaugeUI = Singleton<InGameManager>.I.CreateHpGauge (resName);
			if (this.m_hpGaugeUI != null) {
				this.m_hpGaugeUI.Setup (this);
			}
		}
	}
	
	protected void WarpStart(object[] args)
	{
		if (this.IsDead())
		{
			return;
		}

		// Expected args: move time, distance behind the target, play range and an optional move
		// rate that defaults to DEFAULT_WARP_MOVE_RATE when fewer than four entries are given.
		float movetime = (float)args[0];
		float range = (float)args[1];
		float playrange = (float)args[2];
		float moveRate = (args.Length <= 3 ? Monster.DEFAULT_WARP_MOVE_RATE : ((float)args[3]));
		
		Vector3 destPosition;
		if (this.TargetObject != null)
		{
			// The destination lies range units behind the target along its facing; with no target
			// it is the current position, giving a zero-length move.
			destPosition = this.TargetObject.myTransform.position - (this.TargetObject.myTransform.forward * range);
		}
		else
		{
			destPosition = this.myTransform.position;
		}
		
		Vector3 difVec = destPosition - this.myTransform.position;
		
		this.m_WarpAction = new WarpAction(this);
		this.m_WarpAction.m_TargetPos = destPosition;
		this.m_WarpAction.m_PlayRange = playrange;

		this.m_WarpAction.m_MoveTime = movetime;
		// Speed is distance times rate, so a 10-unit gap at rate 0.5 gives a speed of 5.
		this.m_WarpAction.m_MoveSpeed = difVec.magnitude * moveRate;
		this.m_WarpAction.m_rate = moveRate;
		
		this.m_WarpAction.m_MoveDirection = difVec.normalized;
		// The vertical component is dropped so the warp direction is horizontal.
		this.m_WarpAction.m_MoveDirection.y = 0;

		CharacterStateAction action = this.StateContext.CurrentState as CharacterStateAction;
		if (action != null)
		{
			this.m_WarpAction.m_State = action;
		}
		
		if (this.TargetObject != null)
		{
			this.m_WarpAction.m_DefaultTargetPos = this.TargetObject.myTransform.position;
		}
		
		this.m_WarpAction.StartAction();
	}

	protected void SyncWarpPosition()
	{
		// Only the room owner broadcasts, and only while co-op sync is on, so the owner's position
		// becomes the shared one.
		if (CoopManager.IsSynchronize)
		{
			if (Singleton<CoopManager>.I.IsRoomOwner())
			{
				Coop_Model_Position model = new Coop_Model_Position();
				model.position = this.myTransform.position;
				model.direction = this.myTransform.rotation.eulerAngles.y;
				model.dest_object_id = Singleton<StageManager>.I.GetStageObjectId(this);
				Singleton<CoopManager>.I.SendInGameEventPacketBroadcast<Coop_Model_Position>(model, true, null);
			}
		}
	}
	
	/// <summary>
	/// Determines whether this instance is shootable character the specified chara.
	/// </summary>
	/// <returns><c>true</c> if this instance is shootable character the specified chara; otherwise, <c>false</c>.</returns>
	/// <param name="chara">Chara.</param>
	protected bool IsShootableCharacter(Character chara)
	{
		// Rejects in turn: null, itself, its own team, inactive objects, the dead, characters
		// being preyed on, stealthed characters and players that are still appearing or returning.
		if (chara == null)
		{
			return false;
		}
		
		if (this.gameObject == chara.gameObject)
		{
			return false;
		}
		
		if (this.TeamID == chara.TeamID)
		{
			return false;
		}
		
		if (chara.gameObject.activeInHierarchy == false)
		{
			return false;
		}
		
		if (chara.IsDead())
		{
			return false;
		}
		
		if (chara.IsPredation())
		{
			return false;
		}
		
		if (chara.GetStatus(Refer.Status.Stealth) != null)
		{
			return false;
		}

		Player player = chara as Player;
		if (player != null)
		{
			if (player.IsAppearing)
			{
				return false;
			}
			if (player.IsReturning)
			{
				return false;
			}
		}

		return true;
	}
	
	/// <summary>
	/// Gets the shootable targets.
	/// </summary>
	/// <returns>The shootable targets.</returns>
	protected List<Character> GetShootableTargets()
	{
		// A fresh list is built on every call, so callers may keep or change it.
		List<Character> result = new List<Character>();
		
		foreach(Character chara in Singleton<CharacterManager>.I.GetValidCharas())
		{
			if (this.IsShootableCharacter(chara))
			{
				result.Add(chara);
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Sets the target priority.
	/// </summary>
	/// <param name="priority">Priority.</param>
	protected void SetTargetPriority(float priority = 3f)
	{
		// Does nothing when the current target is not a Character.
		Character targetObject = this.TargetObject as Character;
		if (targetObject != null)
		{
			targetObject.TargetPriority = priority;
		}
	}
	
	/// <summary>
	/// Selects the target character.
	/// </summary>
	protected void SelectTargetCharacter()
	{
		// The search starts from the current target, which may not be in the candidate list but
		// still takes part in the priority comparison.
		Character targetObject = this.TargetObject as Character;
		
		List< Character > charas = this.GetShootableTargets();
		
		// List'charas' is エラー処理込みのSingtenton.Iで取得してるのでNULL処理不要
		if( charas.Count == 0 ) {
			return;
		}
		else if( charas.Count == 1 ) {
			targetObject = charas[ 0 ];
		}
		else {
			// Choose the high threat
			for(int index = 0; index < charas.Count; index++)
			{
				if (targetObject == null)
				{
					targetObject = charas[index];
				}


				if(charas[index].IsHighHateTarget(this) == true)
				{
					targetObject = charas[ index ];
					break;
				}
				else if(targetObject.TargetPriority > charas[index].TargetPriority)
				{
					targetObject = charas[ index ];
				}
			}
		}
		
		// SetTargetObject is called only when the choice actually changes.
		if (targetObject != this.TargetObject)
		{
			this.SetTargetObject(targetObject);
		}
	}
	
	/// <summary>
	/// Changes the target character.
	/// </summary>
	/// <param name="priority">Priority.</param>
	protected void ChangeTargetCharacter(float priority = 3f)
	{
		// Setting the current target's priority before reselection changes its standing in the
		// lowest-priority comparison, so a higher value makes it easier to replace.
		this.SetTargetPriority(priority);
		this.SelectTargetCharacter();
	}

	public override int AddHp (int num, bool forceHeal = false, bool isHotSpringsHeal = false)
	{
		// When present, the instant-death behaviour may rewrite the HP change before the base
		// class applies it.
		if (this.behaviourAvoidInstantDeath != null) {
			num = this.behaviourAvoidInstantDeath.AvoidInstantDeath (num);
		}

		return base.AddHp (num, forceHeal, isHotSpringsHeal);
	}

	public void SetRandomSeedParameter(int seed)
	{
		this.SetParameterInt(Monster.ParameterKey_RandomSeed, seed);
	}

	private void CheckTargetEnemyBarrierMode_KR()
	{
		if (!Monster.IsBarrierMode_KR)
		{
			return;
		}
		if (!this.IsTargetEnemy_KR)
		{
			return;
		}
		// Besides the mode and target checks, the barrier state is rechecked only on every tenth
		// frame; frame 20 proceeds, frame 21 returns.
		if (Time.frameCount % 10 != 0)
		{
			return;
		}
		if (!this.IsPlaying())
		{
			return;
		}

		// Off switches on when a non-target enemy is found; on switches off only when no
		// non-target enemy remains.
		if (!this.isTargetEnemyBarrierKr)
		{
			this.OnTargetEnemyBarieerKR();
		}
		else
		{
			this.OffTargetEnemyBarieerKR();
		}
	}

	private static bool IsBarrierMode_KR
	{
		get
		{
			// Barrier mode needs a valid InGameManager, its generate data and event target list,
			// and a DESTROY_TARGET event type; anything missing counts as off.
			if (!Singleton<InGameManager>.IsValid() || Singleton<InGameManager>.I.generate == null || Singleton<InGameManager>.I.generate.eventTargetMonsterIdsKr == null)
			{
				return false;
			}
			if (Singleton<InGameManager>.I.generate.eventTargetMonsterIdsKr.eventType == InGameManager.QuestEventTypeKr.DESTROY_TARGET)
			{
				return true;
			}
			return false;
		}
	}

	private bool IsTargetEnemy_KR
	{
		get
		{
			return Monster.CheckTargetEnemyId_KR(this.MonsterId);
		}
	}

	private static bool CheckTargetEnemyId_KR(int enemyId)
	{
		// Reads the target list without null checks, so callers rely on IsBarrierMode_KR having
		// passed first.
		return Singleton<InGameManager>.I.generate.eventTargetMonsterIdsKr.monsterIdsKr.Contains(enemyId);
	}

	private void OnTargetEnemyBarieerKR()
	{
		List<Character> enemies = this.characterManager.GetEnemies(false);
		for (int i = 0; i < enemies.Count; i++)
		{
			Character enemy = enemies[i];
			// Enemies without stage data are ignored for both turning on and turning off.
			if (enemy.stageEnemyData == null || enemy.stageEnemyData.param == null)
			{
				continue;
			}

			int enemyId = (int)enemy.stageEnemyData.param.monsterId;
			if (Monster.CheckTargetEnemyId_KR(enemyId))
			{
				continue;
			}

			// The first enemy that is not an event target turns the barrier on and plays the guard
			// effect.
			this.isTargetEnemyBarrierKr = true;
			this.PlayEffectGurdKR();
			return;
		}
	}

	private void OffTargetEnemyBarieerKR()
	{
		List<Character> enemies = this.characterManager.GetEnemies(false);
		bool existsOtherEnemy = false;
		for (int i = 0; i < enemies.Count; i++)
		{
			Character enemy = enemies[i];
			if (enemy.stageEnemyData == null || enemy.stageEnemyData.param == null)
			{
				continue;
			}

			int enemyId = (int)enemy.stageEnemyData.param.monsterId;
			if (!Monster.CheckTargetEnemyId_KR(enemyId))
			{
				existsOtherEnemy = true;
				break;
			}
		}

		// The barrier stays up as long as any non-target enemy is alive in the enemy list.
		if (existsOtherEnemy)
		{
			return;
		}

		this.isTargetEnemyBarrierKr = false;
		this.StopEffectGurdKR();
	}

	private void PlayEffectGurdKR()
	{
		this.gurdEffectKr = this.PlayEffectGurdKR(910003);
	}

	private EffectController PlayEffectGurdKR(int id)
	{
		if (!Singleton<EffectManager>.IsValid())
		{
			return null;
		}

		// Attaches to the root transform when there is one, otherwise to the monster's own
		// transform.
		Transform parent = this.rootTransform;
		if (parent == null)
		{
			parent = this.myTransform;
		}

		EffectController effect = Singleton<EffectManager>.I.Create(id, parent);
		if (effect == null)
		{
			return null;
		}

		// The effect is scaled uniformly by the CharacterController height, for example height 3
		// gives a scale of (3,3,3); without a controller the scale is 1.
		float scale = 1f;
		CharacterController characterController = this.gameObject.GetComponent<CharacterController>();
		if (characterController != null)
		{
			scale = characterController.height;
		}

		this.effectScaleKr.Set(scale, scale, scale);
		effect.Parent = parent;
		effect.LocalPosition = Vector3.zero;
		effect.LocalRotation = Quaternion.identity;
		effect.LocalScale = this.effectScaleKr;
		return effect;
	}

	private void StopEffectGurdKR()
	{
		if (this.gurdEffectKr == null)
		{
			return;
		}
		this.StopEffect(this.gurdEffectKr);
	}

	private DamageData TargetEnemyBattierKR(DamageData damage)
	{
		// While the barrier is up, incoming damage is zeroed, element damage included, and marked
		// as guarded; otherwise it passes through unchanged.
		if (!this.isTargetEnemyBarrierKr)
		{
			return damage;
		}

		damage.DamageValue = 0;
		damage.ElementDamageValue = 0;
		damage.IsGuard = true;
		return damage;
	}

	public static int GetTargetEffectIdsKR(QuestGenerateModel.Param quest)
	{
		// Returns the guard effect id when barrier mode is on and any quest monster is an event
		// target, and -1 in every other case.
		if (!Monster.IsBarrierMode_KR)
		{
			return -1;
		}

		for (int i = 0; i < quest.monsters.Count; i++)
		{
			QuestGenerateModel.Monster monster = quest.monsters[i];
			if (Monster.CheckTargetEnemyId_KR(monster.id))
			{
				return 910003;
			}
		}
		return -1;
	}

	public override bool IsEnableExecAction
	{
		get
		{
			return this.m_isEnableExecAction;
		}
	}

	public override string[] ForceExecActionObjectName()
	{
		return this.execActionObjectName;
	}

	public override void OnActionStart(ActionSkillTable.Data skill)
	{
		base.OnActionStart(skill);
		// Actions start out executable; the SetEnableExecAction helpers can turn this off
		// mid-action.
		this.m_isEnableExecAction = true;
	}

	public override void OnActionEnd(ActionSkillTable.Data skill)
	{
		base.OnActionEnd(skill);
		// After the base handling, forced moves and player move parameters are cleared, and any
		// poison area is erased and its reference dropped before actions are enabled again.
		this.OnActionEndRelease(skill);
		this.StopForceMoveWithPlayer();
		this.AllStopForceMovePlayerParam();
		if (this.poisonArea != null)
		{
			this.EraseAngleArea(this.poisonArea, 0f);
			this.poisonArea = null;
		}
		this.m_isEnableExecAction = true;
	}

	private void AppearAction()
	{
		if ( Singleton<StageManager>.IsValid() == false)
		{
			return;
		}
		// Runs only while the stage manager is in state 3 and the monster has a positive appear
		// skill id.
		if (Singleton<StageManager>.I.StateContext.CurrentState.GetID() != 3)
		{
			return;
		}

		int skillId = this.GetEnemySkillId_Appear();
		if (skillId <= 0)
		{
			return;
		}

		// Stop think
		EnemyAIController ai = controller as EnemyAIController;
		if (ai != null) {
			ai.isStopThinking = true;
			ai.SetDefault ();
		}

		CharacterStateAction act = this.Skill(skillId);
		act.ApplyFirstMotion();


		act.onCompleteAction += () => {
			if (ai != null) {
				ai.isStopThinking = false;
			}
		};

	}

	public void ForcePlayNextAction(float time)
	{
		if (this.StateContext == null)
		{
			return;
		}

		CharacterStateAction action = this.StateContext.CurrentState as CharacterStateAction;
		if (action == null)
		{
			return;
		}

		action.ForcePlayNextAction(time);
	}

	public void SkipSpecificPoint(int pointId)
	{
		if (this.StateContext == null)
		{
			return;
		}
		
		CharacterStateAction action = this.StateContext.CurrentState as CharacterStateAction;
		if (action == null)
		{
			return;
		}
		
		// Delegates the skip to the current action using a fixed point label and the given id;
		// outside an action state the call is ignored.
		action.SkipSpecificPoint("スキップポイント", pointId);	
	}

	public void SkipSpecificPointOrdering(int pointId)
	{
	}

	protected void SetEnableExecAction(bool flag)
	{
		this.m_isEnableExecAction = flag;
	}

	protected void SetEnableExecActionByOwnerHp(object[] args)
	{
		// Expected args: HP rate, ValueType name, FloatComparer name, enable flag; the names are
		// parsed by Enum.Parse, so an unknown name throws. When the condition fails the flag keeps
		// its previous value.
		float hpRate = (float)args[0];
		AISystem.ValueType hpType = (AISystem.ValueType)Enum.Parse(typeof(AISystem.ValueType), (string)args[1]);
		AISystem.FloatComparer comparer = (AISystem.FloatComparer)Enum.Parse(typeof(AISystem.FloatComparer), (string)args[2]);
		bool enable = (bool)args[3];
		bool isHpConditionMet = this.CheckHpCondition(hpRate, hpType, comparer);
		if (isHpConditionMet)
		{
			this.SetEnableExecAction(enable);
		}
	}

	protected void SetNodeActiveByOwnerHp(object[] args)
	{
		// Same HP condition as above, followed by a node name and an active flag.
		float hpRate = (float)args[0];
		AISystem.ValueType hpType = (AISystem.ValueType)Enum.Parse(typeof(AISystem.ValueType), (string)args[1]);
		AISystem.FloatComparer comparer = (AISystem.FloatComparer)Enum.Parse(typeof(AISystem.FloatComparer), (string)args[2]);
		string targetName = (string)args[3];
		bool active = (bool)args[4];
		bool isHpConditionMet = this.CheckHpCondition(hpRate, hpType, comparer);
		if (isHpConditionMet)
		{
			this.SetNodeActive(targetName, active);
		}
	}

	protected void SetEnableExecActionByParameterInt(object[] args)
	{
		string key = (string)args[0];
		int value = (int)args[1];
		bool enable = (bool)args[2];
		// Compares the named int parameter for equality; on a mismatch nothing changes.
		if (this.GetParameter<int>(key) == value)
		{
			this.SetEnableExecAction(enable);
		}
	}

	public override void OnFinishAction(int skillId)
	{
		// --- for Dead ---
		if (skillId == this.GetEnemySkillId_Death())
		{
			this.StateContext.SetState(null, true);
		}
		else
		{
			base.OnFinishAction(skillId);
		}

		// The message trigger fires for every finished action, death included.
		this.OnMessageTrriger("OnFinishAction");
	}

	public void EndAction()
	{
		if (this.StateContext == null)
		{
			return;
		}

		CharacterStateAction action = this.StateContext.CurrentState as CharacterStateAction;
		if (action != null)
		{
			// Moving the index past the last action and skipping the current one prevents any
			// further queued actions from running before the switch to idle.
			action.nowPlayingActionId = action.actions.Count;
			action.SkipCurrentAction(0);
			this.ActingAction = Character.ActingActionMode.None;
			this.StateContext.SetState(new CharacterStateIdle(this), true);
		}
	}

	protected void ChangeBlockType(int type)
	{
		Singleton<InGameManager>.I.ChangeBlockType((Refer.BlockType)type);
		// Each call adds another InGameManager callback to dwn.
		this.dwn = (Action)Delegate.Combine(this.dwn, new Action(Singleton<InGameManager>.I.OnDeadChangeBlockTypeEnemy));
	}

	protected void CreateHoldArea(object[] args)
	{
		// Only one hold area can exist at a time; a second request while one is active is ignored.
		if (this.m_holdArea.IsActive())
		{
			return;
		}
		this.dwm = (Action)Delegate.Combine(this.dwm, new Action(delegate()
		{
			if (this.m_holdArea.IsActive())
			{
				this.m_holdArea.Vanish();
			}
		}));

		Vector3 pos = (Vector3)args[0];
		float radius = (float)args[1];
		float height = (float)args[2];
		int warningSEId = (int)args[3];
		int warningEffectId = (int)args[4];
		// The offset in args is local to the monster: it is rotated by the monster's rotation and
		// added to its position, so (0,0,5) on a monster facing +x lands 5 units along +x.
		Vector3 pos2 = base.transform.position + base.transform.rotation * pos;
		this.m_holdArea.Create(pos2, radius, height, warningSEId, warningEffectId);
		this.m_holdArea.OnVanish += this.HoldAreaOnVanish;
	}

	protected virtual void HoldAreaOnVanish()
	{
	}

	protected void SetupHoldAreaAllPopEnemyDestroyed()
	{
		// Each popped monster's dwm callback counts down once; the hold area vanishes when the
		// count reaches zero.
		Action onDestroy = delegate()
		{
			this.restHoldEnemyNum--;
			if (this.restHoldEnemyNum == 0)
			{
				this.m_holdArea.Vanish();
			}
		};
		List<PopEnemyParam> popEnemyParamAll = this.GetPopEnemyParamAll();
		foreach (PopEnemyParam item in popEnemyParamAll)
		{
			List<Character> popEnemy = item.GetPopEnemy();
			for (int enemyIndex = 0; enemyIndex < Util.Size(popEnemy); enemyIndex++)
			{
				Monster monster = popEnemy[enemyIndex] as Monster;
				if (monster == null)
				{
					continue;
				}
				monster.dwm += onDestroy;
				// The counter only increases here and is never reset, so repeated setups add to
				// the remaining count.
				this.restHoldEnemyNum++;
			}
		}
	}

	protected virtual void StopAllCharacter(float time)
	{
		StopCharacterTimer action = new StopCharacterTimer(this);
		base.StartActionTimer(action, time);
	}

	protected void UpdateBehaviour()
	{
		// The count is read once, so behaviours added during an update are not run until the next
		// call.
		for (int i = 0, count = this.behaviours.Count; i < count; i++)
		{
			this.behaviours[i].Update();
		}
	}

	protected void DeadBehaviour()
	{
		for (int i = 0, count = this.behaviours.Count; i < count; i++)
		{
			this.behaviours[i].OnDead();
		}
	}

	protected void DestroyBehaviour()
	{
		// Every behaviour gets OnDestroy before the list, flags and cached behaviour references
		// are cleared.
		for (int i = 0, count = this.behaviours.Count; i < count; i++)
		{
			this.behaviours[i].OnDestroy();
		}
		this.behaviours.Clear();
		this.behaviourFlags = 0;
		this.behaviourQTE = null;
		this.behaviourAtkSpeed = null;
		this.behaviourMoveSpeed = null;
		this.behaviourStageChange = null;
		this.behaviourAvoidInstantDeath = null;
	}

	protected MonsterBehaviour CreateBehaviour(MonsterBehaviour.BehaviourType type)
	{
		MonsterBehaviour monsterBehaviour = MonsterBehaviourFactory.Create(type, this);
		monsterBehaviour.Setup();
		this.behaviours.Add(monsterBehaviour);
		// Each type sets one bit, for example type 3 sets bit value 8, which HasBehaviour later
		// tests.
		this.behaviourFlags |= 1 << ((int)type & 31);
		return monsterBehaviour;
	}

	protected void RemoveBehaviour(MonsterBehaviour.BehaviourType type)
	{
		MonsterBehaviour behaviour = this.GetBehaviour(type);
		if (behaviour != null)
		{
			behaviour.OnDestroy();
			this.behaviours.Remove(behaviour);
			// Only the first behaviour of that type is removed, and its bit is cleared even if
			// another of the same type remains.
			this.behaviourFlags &= ~(1 << ((int)type & 31));
		}
	}

	public MonsterBehaviour GetBehaviour(MonsterBehaviour.BehaviourType type)
	{
		// Returns the first behaviour of the given type, or null when none exists.
		return this.behaviours.Find((MonsterBehaviour b) => b.GetBehaviourType() == type);
	}

	public virtual void SetupBehaviour()
	{
		// Starts from an empty list and always creates the Angry and RotateSpeed behaviours,
		// caching Angry.
		this.behaviours.Clear();
		this.behaviourAngry = (this.CreateBehaviour(MonsterBehaviour.BehaviourType.Angry) as MonsterBehaviourAngry);
		this.CreateBehaviour(MonsterBehaviour.BehaviourType.RotateSpeed);
	}

	public bool HasBehaviour(MonsterBehaviour.BehaviourType type)
	{
		return (this.behaviourFlags & 1 << (int)type) != 0;
	}
	
	public override bool IsMainBody
	{
		get
		{
			// Partial monsters are never treated as the main body, do not show the boss name, and
			// like chasing monsters skip the exclamation mark.
			if (this.HasBehaviour(MonsterBehaviour.BehaviourType.Partial))
			{
				return false;
			}
			return base.IsMainBody;
		}
	}

	public override void ShowExplamationMark()
	{
		if (this.HasBehaviour(MonsterBehaviour.BehaviourType.Partial) || this.HasBehaviour(MonsterBehaviour.BehaviourType.Chase))
		{
			return;
		}
		base.ShowExplamationMark();
	}

	public override bool IsShowNameBossAppear()
	{
		if (this.HasBehaviour(MonsterBehaviour.BehaviourType.Partial))
		{
			return false;
		}
		return base.IsShowNameBossAppear();
	}

	public virtual void OnDestroyPartialMonster(Monster monster)
	{
	}

	public List<Monster> GetPartialMonsters()
	{
		// Finds enemies whose Partial behaviour names this monster as parent, so it scans every
		// enemy on each call.
		List<Monster> result = new List<Monster>();
		List<Character> enemies = Singleton<CharacterManager>.I.GetEnemies(false);
		for (int i = 0, count = enemies.Count; i < count; i++)
		{
			Monster monster = enemies[i] as Monster;
			if (monster != null)
			{
				MonsterBehaviourPartial partial = monster.GetBehaviour(MonsterBehaviour.BehaviourType.Partial) as MonsterBehaviourPartial;
				if (partial != null)
				{
					if (partial.ParentMonster == this)
					{
						result.Add(monster);
					}
				}
			}
		}
		return result;
	}

	protected void OnMessageTriggerPartials(string message)
	{
		foreach (Monster item in this.GetPartialMonsters())
		{
			item.OnMessageTrriger(message);
		}
	}

	protected void JointParent(Transform parent)
	{
		if (parent == null)
		{
			return;
		}
		// Snaps the monster to the parent's origin with no local rotation and unit scale.
		this.myTransform.parent = parent;
		this.myTransform.localPosition = Vector3.zero;
		this.myTransform.localRotation = Quaternion.identity;
		this.myTransform.localScale = Vector3.one;
	}

	public virtual string GetPartsTransformName(int index)
	{
		return null;
	}

	public virtual string GetHitFlashTransformName(int index)
	{
		return null;
	}

	public virtual string GetCatchTransformName(int index)
	{
		return null;
	}

	public override bool IsSpeedUpEnableMotion(string name)
	{
		// When an attack speed behaviour exists it decides fully; otherwise the base rules apply.
		if (this.behaviourAtkSpeed != null)
		{
			return this.behaviourAtkSpeed.IsSpeedUpEnableMotion(name);
		}
		return base.IsSpeedUpEnableMotion(name);
	}

	public override bool IsSpeedUpActionEffect()
	{
		if (this.behaviourAtkSpeed != null)
		{
			return this.behaviourAtkSpeed.IsSpeedUpActionEffect();
		}
		return base.IsSpeedUpActionEffect();
	}

	protected void SetupAttackSpeedUp(float rate)
	{
		if (this.behaviourAtkSpeed == null)
		{
			return;
		}
		// This overload applies the rate with a zero interval.
		this.behaviourAtkSpeed.SpeedUp(rate, 0f);
	}

	protected void SetupAttackSpeedUp(object[] args)
	{
		if (this.behaviourAtkSpeed == null)
		{
			return;
		}
		// Expected args: speed and interval.
		float speed = (float)args[0];
		float interval = (float)args[1];
		this.behaviourAtkSpeed.SpeedUp(speed, interval);
	}

	protected void SetupAttackSpeedUpByOwnerHp(object[] args)
	{
		if (this.behaviourAtkSpeed == null)
		{
			return;
		}
		// Expected args: HP rate, ValueType name, FloatComparer name, speed, interval; the
		// speed-up only happens when the HP condition holds.
		float hpRate = (float)args[0];
		AISystem.ValueType hpType = (AISystem.ValueType)Enum.Parse(typeof(AISystem.ValueType), (string)args[1]);
		AISystem.FloatComparer comparer = (AISystem.FloatComparer)Enum.Parse(typeof(AISystem.FloatComparer), (string)args[2]);
		float speed = (float)args[3];
		float interval = (float)args[4];
		bool isHpConditionMet = this.CheckHpCondition(hpRate, hpType, comparer);
		if (isHpConditionMet)
		{
			this.behaviourAtkSpeed.SpeedUp(speed, interval);
		}
	}

	public override float GetWalkSpeed()
	{
		float walkSpeed = base.GetWalkSpeed();
		// Walk and run share the same formula: monster data speed times MoveSpeedCoefficient, then
		// times the behaviour rate, so with a data speed of 4, a coefficient of 0.5 and a rate of
		// 1.5 the result is 3.
		if (monsterData != null)
		{
			walkSpeed = monsterData.speed * MoveSpeedCoefficient;
		}

		walkSpeed *= GetMoveSpeedRate();
		return walkSpeed;
	}

	public override float GetRunSpeed()
	{
		float runSpeed = base.GetRunSpeed();

		if (monsterData != null)
		{
			runSpeed = monsterData.speed * MoveSpeedCoefficient;
		}

		runSpeed *= GetMoveSpeedRate();
		return runSpeed;
	}

	protected void SetupMoveSpeedRate(object[] args)
	{
		// Expected args: rate and interval; ignored when there is no move speed behaviour.
		if (this.behaviourMoveSpeed != null)
		{
			float rate = (float)args[0];
			float interval = (float)args[1];
			this.behaviourMoveSpeed.SetSpeedRate(rate, interval);
		}
	}

	protected void SetupMoveSpeedRate(float speedRate)
	{
		if (this.behaviourMoveSpeed != null)
		{
			this.behaviourMoveSpeed.SetSpeedRate(speedRate);
		}
	}

	public float GetMoveSpeedRate()
	{
		if (this.behaviourMoveSpeed != null)
		{
			return this.behaviourMoveSpeed.GetSpeedRate();
		}
		// Without a move speed behaviour the rate is 1, leaving speeds unchanged.
		return 1f;
	}

	public virtual void SetupRotateSpeed(float speed)
	{
		// Has no effect when the RotateSpeed behaviour is missing, for example after
		// DestroyBehaviour.
		MonsterBehaviourRotateSpeed behaviourRotateSpeed = this.GetBehaviour(MonsterBehaviour.BehaviourType.RotateSpeed) as MonsterBehaviourRotateSpeed;
		if (behaviourRotateSpeed != null)
		{
			behaviourRotateSpeed.SetupRotateSpeed(speed);
		}
	}
}
