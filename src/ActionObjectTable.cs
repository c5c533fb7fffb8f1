/*
 * Plays back an action as an ordered list of segments (ActionObject), each lasting its own time,
 * driven by one running timer measured from the action's start. GetCurrentAction maps that timer
 * to a segment and a local time. UpdateActionObject calls it every frame, fires the events of
 * segments it leaves or moves through (attack hits, effects, sound effects and named actions
 * looked up in orderingActionTable), and returns the timer advanced by a speed multiplier. Effects
 * started by events go into a list that the stop path and DestroyAllEffects share.
 * UpdateEffectAndSE is a lighter path for a plain Transform that only plays effects and sounds.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ActionObjectTable : ScriptableObject {
	[SerializeField] public bool isLookTarget;	// ターゲットに向くかどうか？

	/// <summary>
	/// Resolves the action names stored in events to executable actions; CopyFrom shares this
	/// reference rather than duplicating it.
	/// </summary>
	[SerializeField] public OrderingActionTable orderingActionTable;
	/// <summary>
	/// Segments played back to back in list order; their times add up to the whole action length.
	/// </summary>
	[SerializeField] public List<ActionObject> actionObjects;
	/// <summary>
	/// Segment chosen by the last update or skip; compared with the newly found one to detect when
	/// playback moves on.
	/// </summary>
	[HideInInspector] public ActionObject currentActionObj; //!< 計算用についてたりしている

	/// <summary>
	/// Effects started by events, kept so a later 'off' event can stop the same instance and
	/// DestroyAllEffects can tear them all down.
	/// </summary>
	List<EffectController> effectControllerList;

	/// <summary>
	/// モーション再生以外の場合に設定する(演出メニューは現状これを使用）
	/// </summary>
	bool effectMode;

	/// <summary>
	/// Called when playback passes the last segment in effect mode; it starts as a shared no-op, so
	/// it is not null after construction.
	/// </summary>
	public System.Action<Character> OnActionEnd;

	public ActionObjectTable() : base() {
		actionObjects = new List<ActionObject>();
		effectControllerList = new List<EffectController>();

		// The no-op callback is built once and reused by every later instance.
		if( fon == null ) {
			fon = (Character c) =>
			{
			};
		}
		OnActionEnd = fon;
	}

	/// <summary>
	/// Action names that ForceExecActionObject runs even when isAbsolutePlay is false; any other
	/// name must appear in the owner's own list.
	/// </summary>
	protected static string[] forceExecFunctions = {
		"PlayEffectAction",
		"StopEffectAction",
		"CreateBarrier",
		"CreateSatelliteBulletSnake",
		"SetEnableExecAction",
		"Visible",
	};

	public List<ActionObject> ActionObjects {
		get {
			return actionObjects;
		}
		set {
			actionObjects = value;
		}
	}

	/// <summary>
	/// Sum of all segment times, e.g. 1.0 and 0.5 give 1.5.
	/// </summary>
	public float GetActionTime() {
		float total = 0.0f;

		for( var i = 0; i < actionObjects.Count; i++ ) {
			total += actionObjects[i].time;
		}

		return total;
	}

	/// <summary>
	/// Collects effect ids from every segment in order; duplicates are kept.
	/// </summary>
	public List<int> GetEffectIds() {
		var ret = new List<int>();
		foreach( var actionObj in actionObjects ) {
			ret.AddRange( actionObj.GetEffectIds( orderingActionTable ) );
		}
		return ret;
	}

	public List<int> GetBulletPrefabIds() {
		List<int> bulletPrefabList = new List<int>();
		foreach( ActionObject objects in actionObjects ) {
			bulletPrefabList.AddRange( objects.GetBulletPrefabIds( orderingActionTable ) );
		}
		return bulletPrefabList;
	}

	/// <summary>
	/// Appends to the caller's list, which is not cleared first; the three list methods below
	/// follow the same pattern.
	/// </summary>
	public void GetSeNameList( List<string> o_seNameList ) {
		int count = actionObjects.Count;
		for( int i = 0; i < count; ++i ) {
			actionObjects[i].GetSeNameList( orderingActionTable, o_seNameList );
		}
	}

	public void GetBgmList( List<string> o_bgmNameList ) {
		int count = actionObjects.Count;
		for( int i = 0; i < count; ++i ) {
			actionObjects[i].GetBgmNameList( orderingActionTable, o_bgmNameList );
		}
	}

	public void GetImagePathList( List<string> o_ImagePathList ) {
		int count = actionObjects.Count;
		for( int i = 0; i < count; ++i ) {
			actionObjects[i].GetImagePathList( orderingActionTable, o_ImagePathList );
		}
	}
	public void GetCameraAnimationNameList(List<string> o_cameraAnimeNameList)
	{
		int count = actionObjects.Count;
		for ( int i = 0; i < count; ++i )
		{
			actionObjects[i].GetCameraAnimationNameList( orderingActionTable, o_cameraAnimeNameList );
		}
	}

	/// <summary>
	/// Returns null when id is at or past the end of the list.
	/// </summary>
	public ActionObject GetActionObject( int id ) {
		if( id < actionObjects.Count ) {
			return actionObjects[id];
		}
		return null;
	}

	/// <summary>
	/// Subtracts each segment's time until the timer falls inside one. With times 1.0 and 0.5 and
	/// time 1.2, the first is passed leaving 0.2, which lies in the second, so that segment and 0.2
	/// come back. At 2.0 every segment is subtracted, currentAction stays null and 0.5 is returned,
	/// the overshoot past the end.
	/// </summary>
	public float GetCurrentAction( float time, out ActionObject currentAction )
	{
		currentAction = null;

		foreach( ActionObject actionObj in actionObjects ) {
			if( time < actionObj.time ) {
				currentAction = actionObj;
				break;
			}

			time -= actionObj.time;
		}

		return time;
	}

	/// <summary>
	/// Copies the segments into new ActionObject instances; currentActionObj and the started
	/// effects are not carried over.
	/// </summary>
	public void CopyFrom( ActionObjectTable src ) {
		actionObjects = new List<ActionObject>();
		orderingActionTable = src.orderingActionTable;
		isLookTarget = src.isLookTarget;

		foreach( ActionObject actionObj in src.actionObjects ) {
			ActionObject add = new ActionObject();
			add.CopyFrom( orderingActionTable, actionObj );

			actionObjects.Add( add );
		}
	}

	/// <summary>
	/// Appends an empty segment with the given name and returns it for the caller to fill.
	/// </summary>
	public ActionObject AddDataList( string name ) {
		ActionObject data = new ActionObject();
		data.m_name = name;
		actionObjects.Add( data );

		return data;
	}

	/// <summary>
	/// Runs at once the named actions of every event from the timer position to the end, without
	/// hits, effects or sounds.
	/// </summary>
	public void ForceExecActionObject( Character owner, ActionSkillTable.Data skill, float timer, bool isAbsolutePlay )
	{
		List<ActionObject.Event> newEvents = new List<ActionObject.Event>();

		foreach( ActionObject actionObj in actionObjects ) {
			float prevTimer = timer;
			// Wholly elapsed segments are skipped; the one containing the timer keeps its local
			// offset as prevTimer, and timer is clamped to 0 so every later segment is read from
			// its start. Times 1.0, 0.5, 0.5 with timer 1.2: the first is skipped, the second is
			// read from 0.2, the third from 0.
			if( 0.0f < timer ) {
				bool isSkipActionObj = false;
				if( timer >= actionObj.time ) {
					isSkipActionObj = true;
				}

				timer -= actionObj.time;

				if( 0.0f > timer ) {
					timer = 0.0f;
				}

				if( isSkipActionObj ) {
					continue;
				}
			}

			newEvents.AddRange( actionObj.GetEvents( prevTimer, actionObj.time ) );
		}

		foreach( ActionObject.Event e in newEvents ) {
			foreach( OrderingActionTable.Executer action in e.actions ) {
				OrderingAction oa = orderingActionTable.GetAction( action.name );
				if( null == oa ) {
					continue;
				}
				// Without absolute play only names in forceExecFunctions or in the owner's list
				// run; unknown names were already dropped above.
				if( !isAbsolutePlay ) {
					int argIndex = System.Array.FindIndex( forceExecFunctions, o => o == oa.name );
					if( -1 == argIndex ) {
						string[] forceExecActionObjectName = owner.ForceExecActionObjectName();
						if( null == forceExecActionObjectName || System.Array.FindIndex( forceExecActionObjectName, o => o == oa.name ) == -1 ) {
							continue;
						}
					}
				}
				oa.OnExec( owner.gameObject, action.args.ToArray() );
			}
		}
	}

	/// <summary>
	/// Returns the new timer. Inside a segment it grows by the segment's local advance under the
	/// speed multiplier; after the last segment it grows by the owner's raw DeltaTime3D, so the
	/// caller must feed the returned value back in.
	/// </summary>
	public float UpdateActionObject( Character owner, ActionSkillTable.Data skill, float timer, bool isOutGameEffect = false, System.Action<string> onChangeCurrentAction = null ) {
		ActionObject newActionObj = null;
		var oldActionObj = currentActionObj;
		float remainTimer = GetCurrentAction( timer, out newActionObj );

		float mul = 1.0f;

		List<ActionObject.Event> newEvents = new List<ActionObject.Event>();
		// On a segment change the old segment is run past its end so its remaining events still
		// fire, and the callback gets the new animation name, or an empty string once the action
		// has ended; neither happens on the first segment because oldActionObj is null then.
		if ( currentActionObj != newActionObj ) {
			currentActionObj = newActionObj;

			if ( null != oldActionObj ) {
				oldActionObj.UpdateTime( oldActionObj.time + remainTimer );
				newEvents.AddRange( oldActionObj.GetCurrentEvents() );
				string name = currentActionObj != null ? currentActionObj.animeName : string.Empty;
				Util.SafeInvoke( onChangeCurrentAction, name );
			}
		}

		if( null == currentActionObj ) {
			// 終了
			if( !EffectMode ) {
				owner.ActingAction = Character.ActingActionMode.None;
			} else {
				OnActionEnd.Invoke( owner );
			}

			timer += owner.DeltaTime3D;
		} else {
			currentActionObj.UpdateTime( remainTimer );	// 何かcontinueすれば飛ばされるのでここで

			// In effect mode the owner's animation is left alone and only events run.
			if ( !EffectMode )
				currentActionObj.UpdateAnime( owner );
			newEvents.AddRange( currentActionObj.GetCurrentEvents() );

			// Attack speed applies to speed-up motions the owner does not exclude; the auto
			// speed-up status forces it regardless, and a time scale other than 1 multiplies in,
			// e.g. rate 1.5 with scale 0.5 gives 0.75.
			if( owner.IsSpeedUpAttackMotion( currentActionObj.animeName ) || owner.IsSpeedUpEnableMotion( currentActionObj.animeName ) ) {
				if( !owner.IsNotSpeedUpAttackAnimation( currentActionObj.animeName ) ) {
					mul = owner.AttackSpeedRate;
				}
			}

			// CharacterStatusKRAutoSpeedup.
			if( owner.IsSpeedAdjustedKr ) {
				mul = owner.AttackSpeedRate;
			}

			if( !Mathf.Approximately(owner.DeltaTime3DScale, 1.0f) ) {
				mul *= owner.DeltaTime3DScale;
			}

			float advancedTimer = currentActionObj.GetAddDeltaTime( remainTimer, mul );
			// The segment reports its new local time, and only the difference is added to the
			// table-wide timer.
			timer += (advancedTimer - remainTimer);
		}

		if( 0 < newEvents.Count ) {
			foreach( ActionObject.Event e in newEvents ) {
				// A hit with a non-empty type spawns an attack box when the owner allows it for
				// this skill.
				if( !string.IsNullOrEmpty( e.hit.type ) ) {
					AttackCollision ac = null;
					if( owner.IsEnableCreateAttackBoxCollision( skill, e.hit ) ) {
						ac = AttackCollision.CreateAttackBoxCollision( owner, owner.currentAttack, e.hit );
					}
					if( null != ac ) {
						// While rolling, the hit is flagged isForcedCutSpAdd and deals no damage,
						// unless the owner is a Player whose card sets rollingAttack to 0.
						if( owner.IsRolling() ) {
							// 攻撃力を0にしたいため
							ac.isForcedCutSpAdd = true;
							ac.attack.IsIgnoreDamage = true;	// デフォルトで攻撃はスカり
							Player castedOwner = owner as Player;
							if( null != castedOwner && null != castedOwner.unit.Card.extendData ) {
								if( 0 == castedOwner.unit.Card.extendData.action.rollingAttack ) {	// 回転攻撃を行動に持つカードーはダメージ有効
									ac.attack.IsIgnoreDamage = false;
								}
							}
						}

						// Without a skill, skillId keeps whatever CreateAttackBoxCollision gave it
						// and sure-hit is not set here.
						if( skill != null ) {
							// 必中スキル
							ac.attack.IsSurehit = skill.isCertainlyHit;
							ac.skillId = skill.skillId;	// 精霊かアクションかどうかはこっちのIDで決まる
						}

						CharacterStatus swordBeamStatus = owner.GetStatus( Refer.Status.KRSwordBeam );
						// The beam fires only when the current state is an action whose skill is
						// not an action skill. Swords shoot hitForBeam except on special skills,
						// gloves use the first special hit on special skills and hitForBeam
						// otherwise, and any other weapon always uses hitForBeam.
						if( null != swordBeamStatus ) {
							CharacterStateAction action = owner.StateContext.CurrentState as CharacterStateAction;
							if( null != action && !owner.IsActionSkill( action.SkillId ) ) {
								// 精霊のスキルの場合は向こうに命令が行くので、ここでは行かない
								Player player = owner as Player;
								if( null != player ) {
									var swordBeam = (CharacterStatusKRSwordBeam)swordBeamStatus;
									switch( player.EquipWeapon.type ) {
										case Refer.WeaponType.Sword:
											if( !player.IsSpecialActionSkill( action.SkillId ) ) {
												// 必殺スキル以外
												player.KRShootSwordBeam( ac.skillId, swordBeam.hitForBeam );
											}
											break;
										case Refer.WeaponType.Glove:
											if( player.IsSpecialActionSkill( action.SkillId ) ) {
												// 必殺スキルの場合
												player.KRShootSwordBeam( ac.skillId, swordBeam.hitForSpecialActionSkill[0] );
											} else {
												player.KRShootSwordBeam( ac.skillId, swordBeam.hitForBeam );
											}
											break;
										default:
											player.KRShootSwordBeam( ac.skillId, swordBeam.hitForBeam );
											break;
									}
								}
							}
						}

						CharacterStatusKRShadowClonePersona shadowBehind = owner.GetStatus( Refer.Status.KRShadowClonePersona ) as CharacterStatusKRShadowClonePersona;
						if( null != shadowBehind ) {
							// The skill id comes from the hit box, which holds it when a skill
							// was given.
							shadowBehind.AddAttackHistoryData( new KRShadowClonePersona.AttackHistoryData { skillId = ac.skillId, attackId = owner.currentAttack.attackId, hit = string.IsNullOrEmpty( e.hit.type ) ? null : e.hit, isRolling = owner.IsRolling() } );
						}

						// Lifetime is divided by the time scale, e.g. 0.2 at scale 0.5 becomes
						// 0.4.
						if( !Mathf.Approximately( owner.DeltaTime3DScale, 1.0f ) ) {
							ac.lifeTime = ac.lifeTime * 1.0f / owner.DeltaTime3DScale;
						}
					}
				}

				// A negative id means the event carries no effect.
				if( 0 <= e.effect.id ) {
					if( e.effect.onoff && e.HasExecutiveEffect() ) {
						// Effects play in game unless the owner is in low multi mode, and always
						// when isOutGameEffect is set.
						if( Singleton<InGameManager>.IsValid() && false == Singleton<InGameManager>.I.IsLowMultiMode( owner ) || isOutGameEffect ) {
							var effect = owner.PlayEffect( e.effect.id, e.effect.parent, e.effect.offset );
							if( null != effect ) {
								effect.isDependPosition = e.effect.isDependPosition;
								effect.isDependRotation = e.effect.isDependRotation;
								effect.isDependScale = e.effect.isDependScale;
								effect.LocalPosition = e.effect.offset;
								effect.LocalRotation = Quaternion.Euler( e.effect.rotate );
								effect.LocalScale = e.effect.scale;

								// The effect speed follows the same multiplier as the motion when
								// the owner asks for it.
								if( owner.IsSpeedUpActionEffect() && effect.PlaySpeed != mul ) {
									effect.SetPlaySpeed( mul );
								}

								effect.PlayDefault();
								// Registering lets a later 'off' event for this id stop this very
								// instance.
								AddActionEffectController( effect );

								// 以下CharacterStatusKRShadowClonePersona向け
								CharacterStatusKRShadowClonePersona shadowBehind = owner.GetStatus( Refer.Status.KRShadowClonePersona ) as CharacterStatusKRShadowClonePersona;
								if ( null != shadowBehind ) {
									shadowBehind.AddEffectHistoryData( new KRShadowClonePersona.EffectHistoryData { effect = e.effect, hasExecutiveEffect = e.HasExecutiveEffect() } );
								}
							}
						}
					} else {
						// Any other effect event, including an 'on' without an executive effect,
						// stops the registered instance with that id or, if none is registered,
						// asks the owner to stop that id.
						EffectController ec = GetActionEffectController( e.effect.id );
						if( null != ec ) {
							owner.StopEffect( ec );
						} else {
							owner.StopEffect( e.effect.id );
						}
					}
				}
				
				// "-1" and empty mean no sound; ghosts stay silent unless they are friendship
				// ghosts, and the global sound manager is the fallback when the owner cannot play
				// it.
				if( !string.IsNullOrEmpty( e.seID ) && e.seID != "-1" ) {
					if( !owner.IsGhost || owner.IsFriendshipGhost ) {
						if( !owner.PlaySplitSE( e.seID ) ) {
							Singleton<SoundManager>.I.PlaySplitSE( e.seID );
						}
					}
				}

				// Named actions run for every event, gated by the owner's IsEnableExecAction.
				orderingActionTable.OnExec( e.actions, owner.gameObject, owner.IsEnableExecAction );
			}
		}

		return timer;
	}

	public void AddActionEffectController( EffectController ec ) {
		effectControllerList.Add( ec );
	}

	/// <summary>
	/// Returns the first registered controller with the id, or null.
	/// </summary>
	public EffectController GetActionEffectController( int effectId ) {
		return effectControllerList.Find( e => e.Id == effectId );
	}

	/// <summary>
	/// Searches from the last segment, event and action backwards and returns on the first action
	/// matching any given name, the names tried in array order; otherwise the list is returned as
	/// built.
	/// </summary>
	public List<object> FindLastFunctionArgs( string[] functionName ) {
		List<object> args = new List<object>(10);
		
		foreach( ActionObject actionObj in System.Linq.Enumerable.Reverse( actionObjects ) ) {
			foreach( ActionObject.Event e in System.Linq.Enumerable.Reverse( actionObj.events ) ) {
				foreach( OrderingActionTable.Executer action in System.Linq.Enumerable.Reverse( e.actions ) ) {
					OrderingAction oa = orderingActionTable[action.name];
					if( null == oa ) {
						continue;
					}

					for( int i = 0; i < functionName.Length; ++i ) {
						if( oa.FindFunctionArgs( functionName[i], action.args.ToArray(), ref args ) ) {
							return args;
						}
					}
				}
			}
		}
		return args;
	}

	/// <summary>
	/// Lists every resolvable action in playback order, skipping unknown names.
	/// </summary>
	public List<PlayerStateAction.ForceExecData> GetAllExecData() {
		var ret = new List<PlayerStateAction.ForceExecData>(10);
		foreach( var actionObj in actionObjects ) {
			foreach( var evt in actionObj.events ) {
				foreach( var action in evt.actions ) {
					var oa = orderingActionTable[action.name];
					if( null == oa ) {
						continue;
					}
					ret.Add( new PlayerStateAction.ForceExecData( action, oa ) );
				}
			}
		}

		return ret;
	}

	/// <summary>
	/// Runs one action on target; an unknown name does nothing.
	/// </summary>
	public void ForceExecAction( OrderingActionTable.Executer e, GameObject target ) {
		OrderingAction oa = orderingActionTable[e.name];
		if( null == oa ) {
			return;
		}

		oa.OnExec( target, e.args.ToArray() );
	}

	/// <summary>
	/// Jumps to the segment at timer without firing events, then resumes its animation with the
	/// same table-wide timer.
	/// </summary>
	public void ResumeActionObject( Character owner, ActionSkillTable.Data skill, float timer ) {
		SkipCurrentActionObject( timer );

		if( null == currentActionObj ) {
			return;
		}

		currentActionObj.ResumeAnime( owner, timer );
	}

	/// <summary>
	/// Only moves currentActionObj; events of skipped segments never fire and no segment time is
	/// updated.
	/// </summary>
	public void SkipCurrentActionObject( float timer ) {
		ActionObject newActionObj = null;
		GetCurrentAction( timer, out newActionObj );

		if ( currentActionObj != newActionObj ) {
			currentActionObj = newActionObj;
		}
	}

	/// <summary>
	/// A null owner destroys through the effect manager directly, otherwise the owner stops each
	/// one. The list is cleared even when the manager is gone.
	/// </summary>
	public void DestroyAllEffects( Character owner ) {
		if( Singleton<EffectManager>.IsValid() ) {
			foreach( EffectController ec in effectControllerList ) {
				if( null == ec ) {	// "Play効果音"とかはこれが起こりえる
					continue;
				}

				if ( null == owner ) {
					Singleton<EffectManager>.I.Destroy( ec, true );
				} else {
					owner.StopEffect( ec );
				}
			}
		}
		effectControllerList.Clear();
	}

	/// <summary>
	/// When true, UpdateActionObject skips animation and ends through OnActionEnd.
	/// </summary>
	public bool EffectMode {
		get { return this.effectMode; }
		set { this.effectMode = value; }
	}

	/// <summary>
	/// Same segment walk as UpdateActionObject with a fixed multiplier of 1, but only plays effects
	/// and sound effects; 'off' effect events are ignored, and the timer stays unchanged once the
	/// last segment has passed.
	/// </summary>
	public void UpdateEffectAndSE( Transform owner, ref float timer ) {
		if( null == owner ) {
			return;
		}

		ActionObject newActionObj = null;
		var oldActionObj = currentActionObj;
		float remainTimer = GetCurrentAction( timer, out newActionObj );

		float mul = 1.0f;

		List<ActionObject.Event> newEvents = new List<ActionObject.Event>();
		if ( currentActionObj != newActionObj ) {
			currentActionObj = newActionObj;

			if ( null != oldActionObj ) {
				oldActionObj.UpdateTime( oldActionObj.time + remainTimer );
				newEvents.AddRange( oldActionObj.GetCurrentEvents() );
			}
		}

		if( null != currentActionObj ) {
			currentActionObj.UpdateTime( remainTimer ); // 何かcontinueすれば飛ばされるのでここで
			newEvents.AddRange( currentActionObj.GetCurrentEvents() );

			float advancedTimer = currentActionObj.GetAddDeltaTime( remainTimer, mul );

			timer += (advancedTimer - remainTimer);
		}
		
		if ( 0 < newEvents.Count ) {
			foreach( ActionObject.Event e in newEvents ) {
				if( 0 <= e.effect.id && e.effect.onoff ) {
					if( Singleton<EffectManager>.IsValid() ) {
						// The effect is attached to the named child when found, else to owner
						// itself.
						Transform parent = string.IsNullOrEmpty( e.effect.parent ) ? null : owner.FindChild(e.effect.parent);
						EffectController effect = Singleton<EffectManager>.I.Create( e.effect.id, ( null != parent ) ? parent : owner );
						if( null != effect ) {
							effect.Parent = (null != parent) ? parent : owner;
							effect.isDependPosition = e.effect.isDependPosition;
							effect.isDependRotation = e.effect.isDependRotation;
							effect.isDependScale = e.effect.isDependScale;
							effect.LocalPosition = e.effect.offset;
							effect.LocalRotation = Quaternion.Euler( e.effect.rotate );
							effect.LocalScale = e.effect.scale;
							effect.PlayDefault();
							AddActionEffectController( effect );
						}
					}
				}

				if( !string.IsNullOrEmpty( e.seID ) && e.seID != "-1" ) {
					// Sound always goes through the global sound manager here.
					Singleton<SoundManager>.I.PlaySplitSE( e.seID );
				}
			}
		}
	}

	/// <summary>
	/// Shared no-op assigned as the default OnActionEnd.
	/// </summary>
	static System.Action<Character> fon;
	static void foo(Character c) {
	}

}
