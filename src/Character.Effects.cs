/*
 * Extends Character with score lookups from stage enemy data, damage-state transitions, BGM and
 * voice playback, per-node scale components, effect tracking, toon shader and outline control, and
 * the handler for incoming coop packets. The PlayEffect overloads record each effect they create
 * in playingEffects, which the StopEffect overloads, StopEffectAll and IsPlayEffect later search,
 * trim or clear. The damage helpers and the action-targeting setters act through StateContext and
 * its current state. The shader methods work on every non-null renderer in toonRenderers.
 * HandleCoopEvent branches on packet type, and for several types the original character relays the
 * packet to the other players.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class Character : StageObject
{
	/// <summary>
	/// Returns scoreVal1 only when stage enemy data exists and its scoreKey1 equals value_type;
	/// otherwise the base result is used. For example, with scoreKey1 = 1, a call with 1 yields
	/// scoreVal1 and a call with 2 falls through to base.
	/// </summary>
	public override int GetScoreValue1_1(int value_type)
	{
		if (null != stageEnemyData)
		{
			if ((int)stageEnemyData.param.scoreKey1 == value_type)
			{
				return (int)stageEnemyData.param.scoreVal1;
			}
		}
		return base.GetScoreValue1_1(value_type);
	}

	/// <summary>
	/// Uses the same scoreKey1 match as GetScoreValue1_1 but returns the second value, scoreVal1_2.
	/// </summary>
	public override int GetScoreValue1_2(int value_type)
	{
		if (null != stageEnemyData)
		{
			if ((int)stageEnemyData.param.scoreKey1 == value_type)
			{
				return (int)stageEnemyData.param.scoreVal1_2;
			}
		}
		return base.GetScoreValue1_2(value_type);
	}

	/// <summary>
	/// Unlike the two methods above there is no base fallback: without stage enemy data the result
	/// is 0.
	/// </summary>
	public override int GetScoreValue2()
	{
		if (null != stageEnemyData)
		{
			return (int)stageEnemyData.param.scoreVal2;
		}
		return 0;
	}

	public override float GetTimeAttackScoreValue()
	{
		if (CheckScoreValueType1(1))
		{
			// The score value is scaled by 0.001, so a stored 1500 becomes 1.5.
			return GetScoreValue1_1(1) * 0.001f;
		}
		return base.GetTimeAttackScoreValue();
	}

	public override float GetTimeAttackMinusScoreValue()
	{
		if (CheckScoreValueType1(1))
		{
			// The sign is flipped as well as scaled, so a stored 2000 becomes -2.0.
			return GetScoreValue1_2(1) * -0.001f;
		}
		return base.GetTimeAttackMinusScoreValue();
	}

	public virtual bool IsEnablePush()
	{
		return true;
	}

	protected virtual bool IsEnableRotate()
	{
		// While the TimeStop status is active the character may not rotate.
		if (IsStatusActive(Refer.Status.TimeStop))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// 指定方向に指定初速度でノックバックさせます
	/// </summary>
	/// <param name="velocity">初速度</param>
	public virtual CharacterState DamageKnockBack(Vector3 velocity)
	{
		CharacterStateDamage state = new CharacterStateDamage(this);
		state.moveTime = 0.25f;
		// Speed is twice the velocity's length and direction is its unit vector, so (3,0,4) gives
		// moveSpeed 10 and moveDirection (0.6,0,0.8). A zero vector normalizes to zero in Unity,
		// which leaves no direction.
		state.moveSpeed = velocity.magnitude * 2.0f;
		state.moveDirection = velocity.normalized;

		this.StateContext.SetState(state, true);
		return state;
	}

	/// <summary>
	/// 指定方向に指定初速度でブラーストさせます。
	/// </summary>
	/// <param name="velocity">初速度</param>
	public virtual CharacterState DamageBlast(Vector3 velocity)
	{
		CharacterStateDamageBlast state = new CharacterStateDamageBlast(this);
		// The blast state gets the raw velocity rather than a separate speed and direction as in
		// DamageKnockBack.
		state.Velocity = velocity;

		this.StateContext.SetState(state, true);
		return state;
	}

	/// <summary>
	/// 上方向にブラストさせます
	/// </summary>
	public virtual CharacterState DamageUpper()
	{
		CharacterStateDamageUpper state = new CharacterStateDamageUpper(this);
		this.StateContext.SetState(state, true);
		return state;
	}

	/// <summary>
	/// True only when the current state is DamageBlast, DamageUpper or ExtremeKnockDown; a null
	/// state counts as not knocked down.
	/// </summary>
	public bool IsKnockDownState()
	{
		if (this.StateContext.CurrentState == null)
		{
			return false;
		}

		StateID id = (StateID)this.StateContext.CurrentState.GetID();
		if (id != StateID.DamageBlast &&
			id != StateID.DamageUpper &&
			id != StateID.ExtremeKnockDown)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// BGM再生
	/// </summary>
	public void PlayBGM(object[] args)
	{
		if (!Singleton<SoundManager>.IsValid())
			return;

		// Expects args[0] to be the BGM name and args[1] the loop flag; wrong types or a shorter
		// array throw on the casts.
		string bgmName = (string)args[0];
		bool isLoop = (bool)args[1];

		Singleton<SoundManager>.I.Play(bgmName, isLoop, null, false);
	}

	public void PlayBGM(string bgmName, bool isLoop)
	{
		if (!Singleton<SoundManager>.IsValid())
			return;

		Singleton<SoundManager>.I.Play(bgmName, isLoop, null, false);
	}

	public void PlayBGMOneShot(string bgmName)
	{
		if (!Singleton<SoundManager>.IsValid())
			return;

		// Differs from PlayBGM only in passing no loop and true for the last argument of Play.
		Singleton<SoundManager>.I.Play(bgmName, false, null, true);
	}

	/// <summary>
	/// 音声再生
	/// </summary>
	public virtual void PlayVoiceNum(int num)
	{
		// Numbers not defined in VoiceType are dropped silently instead of being cast to an
		// unnamed value.
		if (Enum.IsDefined(typeof(SoundManager.VoiceType), num) == true)
		{
			PlayVoice((SoundManager.VoiceType)num);
		}
		return;
	}

	/// <summary>
	/// Num指定したうち1つをランダムで再生
	///  -1で再生されない
	/// </summary>
	public virtual void PlayVoiceRandomNum(object[] args)
	{
		// Reads exactly five entries and keeps only those of 0 or more. For example,
		// {3,-1,7,-1,-1} leaves {3,7}; Random.Range(0, 2) with ints excludes 2, so index 0 or 1
		// picks 3 or 7 with equal chance. If all five are negative nothing plays.
		List<int> num_list = new List<int>();
		for (int i = 0; i < 5; ++i)
		{
			int voiceNum = (int)args[i];
			if (-1 < voiceNum)
			{
				num_list.Add(voiceNum);
			}
		}
		if(0 >= num_list.Count)
		{
			return;
		}
		int index = UnityEngine.Random.Range(0, num_list.Count);
		if(num_list.Count <= index)
		{
			return;
		}
		PlayVoiceNum(num_list[index]);

		return;
	}

	/// <summary>
	/// 音声再生
	/// </summary>
	public virtual void PlayVoice(SoundManager.VoiceType type)
	{
		// Empty here; any voice playback comes from overrides.
		return;
	}

	/// <summary>
	/// カードIDの指定可能なキャラの音声再生
	/// </summary>
	public virtual void PlayVoice(int cardId,SoundManager.VoiceType type)
	{
		return;
	}

	#region スケールアニメーション
	/// <summary>
	/// Finds the first registered component whose NodeName matches by linear search; when none
	/// matches, a new CharacterScaleComponent is added to this GameObject and Setup with this
	/// character and the node name.
	/// </summary>
	private CharacterScaleComponent GetCharacterScaleComponent(string nodeName)
	{
		CharacterScaleComponent result = null;
		for (int i = 0; i < m_characterScaleComponents.Count; ++i)
		{
			CharacterScaleComponent scaleComponent = m_characterScaleComponents[i];
			if (scaleComponent.NodeName == nodeName)
			{
				result = scaleComponent;
				break;
			}
		}

		if (result == null)
		{
			result = gameObject.AddComponent<CharacterScaleComponent>();
			result.Setup(this, nodeName);
		}

		return result;
	}

	private void SetCharacterScale(string nodeName, float time, Vector3 scale)
	{
		CharacterScaleComponent scaleComponent = GetCharacterScaleComponent(nodeName);
		scaleComponent.Set(time, scale);
	}

	public void SetCharacterScaleOrdering(object[] args)
	{
		// Argument order is node name, duration, target scale, e.g. ("Head", 0.5f, Vector3.one *
		// 2).
		string nodeName = (string)args[0];
		float time = (float)args[1];
		Vector3 scale = (Vector3)args[2];
		SetCharacterScale(nodeName, time, scale);
	}

	private void InitCharacterScale()
	{
		// Calls Init on every component already in m_characterScaleComponents.
		for (int i = 0; i < m_characterScaleComponents.Count; ++i)
		{
			CharacterScaleComponent scaleComponent = m_characterScaleComponents[i];
			scaleComponent.Init();
		}
	}
	#endregion

	/// <summary>
	/// Tears down objects tied to this character: its state context, the HP bar and name overhead,
	/// the minimap entry, shadow roots, the just-dodge collider, the registered icon and finally
	/// every tracked effect.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (this.StateContext != null)
		{
			this.StateContext.OnDestroy();
		}
		if (null != hpBar)
		{
			// Outside play mode Unity does not allow Destroy, so DestroyImmediate is used there.
			// nameOverhead is only destroyed inside this block, that is, only when hpBar is also
			// set.
			if(false == Application.isPlaying)
			{
				DestroyImmediate(hpBar.gameObject);
				if (nameOverhead != null)
				{
					DestroyImmediate(nameOverhead.gameObject);
					nameOverhead = null;
				}
			}
			else
			{
				Destroy(hpBar.gameObject);
				if (nameOverhead != null)
				{
					Destroy(nameOverhead.gameObject);
					nameOverhead = null;
				}
			}
			hpBar = null;
		}
		// The minimap entry is removed only while InGameManager is valid and has an in-game UI.
		if(Singleton<InGameManager>.IsValid() && null != Singleton<InGameManager>.I.InGameUI)
		{
			Singleton<InGameManager>.I.InGameUI.MiniMap.RemoveCharacter(this);
		}
		if(null != ShadowRoot)
		{
			Destroy(ShadowRoot);
			ShadowRoot = null;
		}
		if(null != ShadowRootSub)
		{
			Destroy(ShadowRootSub);
			ShadowRootSub = null;
		}
		if(null != m_JustDodgeCollider)
		{
			Destroy(m_JustDodgeCollider);
			m_JustDodgeCollider = null;
		}

		DestroyRegistIcon();

		StopEffectAll();
	}
	protected void PlayEffectAction(object[] args)
	{
		// Fewer than three arguments makes this a no-op; the expected order is id, parent node
		// name, offset.
		if (3 > args.Length)
			return;

		int id = (int)args[0];
		string parent_node_name = (string)args[1];
		Vector3 offset = (Vector3)args[2];

		PlayEffect(id, parent_node_name, offset);
	}

	protected void StopEffectAction(int id)
	{
		StopEffect(id);
	}

	public void PlayEffectWithStringArgs(string args)
	{
		// Expects "id,node,x,y,z", e.g. "12,Head,0,1.5,0" plays effect 12 under Head at offset
		// (0,1.5,0). Fewer than five fields or non-numeric parts throw.
		string[] split = args.Split(',');
		PlayEffect(
			(EffectManager.Effect)int.Parse(split[0]),
			split[1],
			new Vector3(float.Parse(split[2]), float.Parse(split[3]), float.Parse(split[4])));
	}

	public void PlayEffect(object[] args)
	{
		int id = (int)args[0];
		string nodeName = (string)args[1];

		// The overload called here already adds the effect to playingEffects, so it is only added
		// here when it is not tracked yet.
		EffectController ec = PlayEffect(id, nodeName, Vector3.zero);
		if (ec != null && !playingEffects.Contains(ec)) playingEffects.Add(ec);
	}

	public EffectController PlayEffect(EffectManager.Effect effect, string parent_node_name, Vector3 offset)
	{
		return PlayEffect((int)effect, parent_node_name, offset);
	}

	/// <summary>
	/// エフェクト再生
	/// </summary>
	public virtual EffectController PlayEffect(int id, string parent_node_name, Vector3 offset)
	{
		// The name is looked up with SearchTransform first, then in externalTransforms. An empty
		// name, or one found in neither, leaves null, and the transform overload then uses
		// myTransform.
		Transform parent_node = null;

		if (!string.IsNullOrEmpty(parent_node_name))
		{
			parent_node = SearchTransform(parent_node_name, false);
			if (parent_node == null && externalTransforms.ContainsKey (parent_node_name)) {
				parent_node = externalTransforms[parent_node_name];
			}
		}

		return PlayEffect(id, parent_node, offset);
	}

	public virtual EffectController PlayEffect(int id, Transform parent_node, Vector3 offset)
	{
		// Returns null, tracking nothing, for ghosts that are not friendship ghosts, when
		// EffectManager is not valid, or when Create yields no effect.
		if (IsGhost && !IsFriendshipGhost) return null;
		if (Singleton<EffectManager>.IsValid() == false)
		{
			return null;
		}
		if (null == parent_node)
		{
			parent_node = myTransform;
		}
		EffectController effect = Singleton<EffectManager>.I.Create(id, parent_node);
		if (null == effect)
		{
			return null;
		}
		// The effect is placed at the given offset from the parent node with no rotation and unit
		// scale.
		effect.Parent = parent_node;
		effect.LocalPosition = offset;
		effect.LocalRotation = Quaternion.identity;
		effect.LocalScale    = Vector3.one;
		// Recording the effect here is what lets StopEffect, IsPlayEffect and StopEffectAll reach
		// it later.
		playingEffects.Add(effect);
		return effect;
	}

	public void StopEffect(EffectManager.Effect effect)
	{
		StopEffect((int)effect);
	}

	public void StopEffect(int id)
	{
		if (Singleton<EffectManager>.IsValid() == false)
		{
			return;
		}
		// Only the first tracked effect with this id is removed and destroyed; if the same id was
		// played twice, a second call is needed for the other.
		int index = playingEffects.FindIndex(e => e.Id == id);
		if (index < 0)
			return;

		EffectController destroyEffect = playingEffects[index];
		playingEffects.RemoveAt(index);
		if (destroyEffect != null)
		{
			Singleton<EffectManager>.I.Destroy(destroyEffect, true);
		}
	}

    public void StopEffect(EffectController ef)
    {
        // Unlike the id overload, the effect is removed from the list even when EffectManager is
        // not valid; only the Destroy call is skipped.
        playingEffects.Remove(ef);
        if (Singleton<EffectManager>.IsValid() == false)
        {
            return;
        }
		Singleton<EffectManager>.I.Destroy(ef, true);
    }

    public void StopEffectAll()
	{
		// When EffectManager is not valid the list is still cleared, without the effects being
		// destroyed.
		if (Singleton<EffectManager>.IsValid())
		{
			foreach (EffectController effect in playingEffects)
			{
				Singleton<EffectManager>.I.Destroy(effect, true);
			}
		}
		playingEffects.Clear();
	}

	public bool IsPlayEffect(EffectManager.Effect effect)
	{
		return IsPlayEffect((int)effect);
	}

	public bool IsPlayEffect(int id)
	{
		// Reports false whenever EffectManager is not valid, even if effects are still in the
		// list.
		if (Singleton<EffectManager>.IsValid() == false)
		{
			return false;
		}
		return playingEffects.Find(e => e.Id == id) != null;
	}

	/// <summary>
	/// オペレータ移動中の移動速度取得
	/// </summary>
	/// <returns>移動速度</returns>
	public virtual float GetOperableRushSpeed()
	{
		return BeforeSetSpeed;
	}

	public virtual float GetWalkSpeed()
	{
		return WalkSpeed;
	}

	public virtual float GetRunSpeed()
	{
		return RunSpeed;
	}

	public virtual float GetDashSpeed()
	{
		return DashSpeed;
	}

	#region 汎用アニメーション関連設定

	/// <summary>
	/// 汎用攻撃アニメ時、ターゲット方向を向くようにするかを指定する。
	/// </summary>
	/// <param name="isLook">true:向く　false:向かない</param>
	public void SetLookTargetForAction(bool isLook)
	{
		// Only an active CharacterStateAction takes the flag; with no context, no state or another
		// state type the call does nothing.
		if (this.StateContext != null)
		{
			IState state = this.StateContext.CurrentState;
			if (state != null)
			{
				CharacterStateAction actionState = state as CharacterStateAction;
				if (actionState != null)
				{
					actionState.isLookTarget = isLook;
				}
			}
		}
	}

	/// <summary>
	/// 回転方向を反転させるかどうか
	/// </summary>
	/// <param name="isReverce"> 向きを逆にするならtrue </param>
	public void SetReverceTargetRotateForAction(bool isReverce)
	{
		if (this.StateContext == null) return;

		if (this.StateContext.CurrentState == null) return;

		CharacterStateAction action = this.StateContext.CurrentState as CharacterStateAction;
		if (action == null) return;

		action.isTargetReverceRotate = isReverce;
	}

	/// <summary>
	/// セミオート時限定　汎用攻撃アニメ時、ターゲット方向を向くようにするかを指定する。
	/// </summary>
	/// <param name="isLook">true:向く　false:向かない</param>
	public void SetLookTargetForActionSemiAuto(bool isLook)
	{
		// The manual-direction flag is set even when the current state is not an action and the
		// look flag is therefore not applied.
		m_IsManualDirection = true;

		SetLookTargetForAction(isLook);
	}
	#endregion

	#region 攻撃レンジ・センサー範囲拡張設定

	public void SetSensorUp(float expandRange)
	{
		// Stores the extra range and rebuilds the sensor area at once; ResetSensorUp below only
		// zeroes the stored value.
		sensorUpValueForAction = expandRange;

		SetupSensorArea();
	}

	public void ResetSensorUp()
	{
		sensorUpValueForAction = 0;
	}
	#endregion

	public virtual int GetNormalAttackSkillId(int index) { return 0; }

	public virtual int GetRollingSkillId() { return 0; }

	public override void SetupDefaultShader()
	{
		base.SetupDefaultShader();
		// Renderer.material gives each renderer its own material instance, so these shader and
		// outline changes do not touch the shared asset.
		foreach (Renderer r in toonRenderers)
		{
			if (r == null)
				continue;

			r.material.shader = GetDefaultShader(r.material);
			InitToonMaterial(r.material);
		}

		// Raised after every renderer has its shader and outline values.
		isUpdateOutline = true;
	}

	protected void InitToonMaterial(Material mat)
	{
		mat.SetColor ("_OutlineColor", defaultOutlineColor);
		mat.SetInt ("_OutlineZTest", GetOutlineZTestSetting ());
	}

	/// <summary>
	/// Returns 2 while a mountable float ring or boat exists in the current InGameManager,
	/// otherwise 6; the value is written to each toon material's _OutlineZTest.
	/// </summary>
	int GetOutlineZTestSetting()
	{
		if (Singleton<InGameManager>.IsValid() == true) {
			if (Singleton<InGameManager>.I.existMountableFloatRing || Singleton<InGameManager>.I.existMountableBoat)
				return 2;
		}
		return  6;
	}

	public override void ResetColor()
	{
		foreach (Renderer r in toonRenderers)
		{
			if (r == null)
				continue;
			// Unlike SetupDefaultShader, renderers whose material is null are also skipped here.
			if (r.material == null)
				continue;
			r.material.SetColor("_AddColor", Color.black);
			r.material.SetColor("_MulColor", Color.white);
			r.material.shader = GetDefaultShader(r.material);
			r.material.SetColor ("_OutlineColor", defaultOutlineColor);
		}
	}

	public virtual Shader GetDefaultShader()
	{
		// Without a valid CharacterManager there is no default and null is returned.
		if (Singleton<CharacterManager>.IsValid() == false)
		{
			return null;
		}
		return Singleton<CharacterManager>.I.outlineShader;
	}

	/// <summary>
	/// Picks the shader for one material. If the default differs from CharacterManager's
	/// outlineShader, it is used unless the material name contains "ignore". A plain "Diffuse"
	/// shader also gets the default. Otherwise the material keeps its own shader, reloaded by name
	/// through Shader.Find when the test below holds.
	/// </summary>
	Shader GetDefaultShader(Material material)
	{
		Shader oriShader = material.shader;
		string name = oriShader.name;

		Shader defautShader = GetDefaultShader();

		if (defautShader != Singleton<CharacterManager>.I.outlineShader)
		{
			if (!material.name.Contains("ignore")) return defautShader;
		}

		if (name == "Diffuse") return defautShader;

		// True when the material lacks _StencilID, or lacks _OutlineZTest while its shader name
		// contains neither "Z-Test" nor "SilhouettedToonShareHouseArea". Example: no
		// _OutlineZTest, shader "Toon", and _StencilID present gives true, so Shader.Find("Toon")
		// is tried.
		bool retValue = (material.HasProperty("_OutlineZTest") == false) && (name.Contains("Z-Test") == false && oriShader.name.Contains("SilhouettedToonShareHouseArea") == false);
		retValue = retValue || (material.HasProperty("_StencilID") == false);

		if (retValue)
		{
			// 独自トゥーンを優先する
			Shader defautToonShader = Shader.Find(name);
			if (defautToonShader != null)
			{
				return defautToonShader;
			}

			return oriShader;
		}

		return oriShader;
	}

	public void SetupUnlitShader()
	{
		// One shader found by name is assigned to every non-null renderer in toonRenderers.
		Shader unlitShader = Shader.Find("Mobile/Unlit Mul Color");
		foreach (Renderer r in toonRenderers)
		{
			if (r == null)
				continue;

			r.material.shader = unlitShader;
		}
	}

	public virtual void SetVisible(bool isVisible)
	{
		foreach (Renderer r in toonRenderers)
		{
			if (r == null)
				continue;

			// Only renderers in toonRenderers are toggled; other renderers on the object keep
			// their state.
			r.enabled = isVisible;
		}
	}

	public override void SetupTargetShader()
	{
		base.SetupTargetShader();

		foreach (Renderer r in toonRenderers)
		{
			if (r == null)
				continue;

			// After the base setup, each toon material's outline is turned red to mark the target.
			r.material.SetColor("_OutlineColor", Color.red);
		}
	}

	public override void SetupManualTargetShader()
	{
		base.SetupTargetShader();

		foreach (Renderer r in toonRenderers)
		{
			if (r == null)
				continue;

			r.material.SetColor("_OutlineColor", Color.red);
		}
	}

	/// <summary>
	/// コーオプイベントハンドラ
	/// </summary>
	/// <param name="model">受信したパケット</param>
	public override bool HandleCoopEvent(Coop_Model_Base model)
	{
		switch (model.packet_type)
		{
			case PACKET_TYPE.POSITION:
				// 位置による同期
				{
					bool applyDirection = true;
					bool applyTargetRotate = false;

					if (this.StateContext != null)
					{
						IState state = this.StateContext.CurrentState;
						// During a warp, standby warp or capsule state, break leaves the switch,
						// so the position is neither applied nor relayed.
						if (state as CharacterStateWarp != null || state as CharacterStateStandbyWarp != null)
							break;
						if (state as CharacterStateInCapsule != null)
							break;
						// On the ballista the body keeps its facing and the received angle goes to
						// TargetRotate instead.
						if (state as CharacterStateMountableBallista != null)
						{
							applyDirection = false;
							applyTargetRotate = true;
						}
					}
					Coop_Model_Position model_position = (Coop_Model_Position)model;

					myTransform.position = model_position.position;
					if (applyDirection)
						myTransform.rotation = Quaternion.AngleAxis(model_position.direction, Vector3.up);

					if (applyTargetRotate)
						TargetRotate = Quaternion.AngleAxis(model_position.direction, Vector3.up);

					// The original character relays the packet to all players after applying it
					// locally.
					if (IsOriginal)
					{
						Singleton<CoopManager>.I.SendInGameEventPacketBroadcast(model, model.GetType());
					}
				}
				break;

			case PACKET_TYPE.STATUS:
				// ステータスによる同期
				{
					StatusData statusData = ((Coop_Model_Status)model).ConvertToStatusData();

					if (IsDead() == false)
					{
						// Stays -1 when the attack id is unknown or HitId is outside hitDatas,
						// which sends the packet to the default branch.
						int hitEffect = -1;
						AttackTable.HitData hitData = null;

						// 攻撃IDが登録されているか調べる
						if (AttackTable.Datas.ContainsKey(statusData.AttackId))
						{
							// 設定されているならEffectを取得する
							IList<AttackTable.HitData> hitDatas = AttackTable.Datas[statusData.AttackId].hitDatas;
							if (hitDatas != null && statusData.HitId >= 0 && statusData.HitId < hitDatas.Count)
							{
								hitData = hitDatas[statusData.HitId];
							}
							if (hitData != null)
							{
								hitEffect = hitData.effect;
							}
						}

						// The original character applies the status directly, while other copies
						// only evaluate it; in two-player coop a recovery is also reserved.
						switch (hitEffect)
						{
							case (int)Refer.AttackStatus.Recovery:
								if (IsOriginal)
								{
									StatusRecovery(statusData);
								}
								else
								{
									EvaluateStatusRecovery(statusData);
									if (Singleton<CoopManager>.I.IsCoop2p)
										StatusRecoveryReserves (statusData);
								}
								break;
							case (int)Refer.AttackStatus.InvalidPowerUp:
								if (IsOriginal)
								{
									StatusInvalidPowerUp(statusData);
								}
								else
								{
									EvaluateStatusInvalidPowerUp(statusData);
								}
								break;
							default:
								if (IsOriginal)
								{
									Status(statusData);
								}
								else
								{
									EvaluateStatusData(statusData);
								}
								break;
						}
					}
				}
				break;

			case PACKET_TYPE.TARGET:
				// ターゲットによる同期
				{
					Coop_Model_Target targetData = (Coop_Model_Target)model;

					StageObject target = Singleton<StageManager>.I.GetStageObject(targetData.TargetObjectId);
					SetTargetObjectImpl(target);

					if (IsOriginal)
					{
						Singleton<CoopManager>.I.SendInGameEventPacketBroadcast(model, model.GetType());
					}
				}
				break;

			case PACKET_TYPE.HATE:
				// ヘイト情報の更新
				{
					Coop_Model_Hate hate_data = (Coop_Model_Hate)model;
					// The whole hate map is replaced with the received one rather than merged.
					hates = hate_data.HateMap;

					if( IsOriginal )
					{
						Singleton<CoopManager>.I.SendInGameEventPacketBroadcast( model, model.GetType() );
					}
				}
				break;

			case PACKET_TYPE.HEAL:
				// 回復イベント
				{
					Coop_Model_Heal healData = (Coop_Model_Heal)model;

					HealData convertHealData = healData.ConvertToHealData();

					if (IsDead() == false)
					{
						if (IsOriginal)
						{
							Heal(convertHealData);
						}
						else
						{
							EvaluateHeal(convertHealData.HealValue, convertHealData.IsDrawFont, convertHealData.IsForceHeal, convertHealData.IsOverFlowHeal, convertHealData.IsTargetOfHpOverflow, convertHealData.HitData, convertHealData.Healer, convertHealData.isStopRecoveryLimiter);
							if (Singleton<CoopManager>.I.IsCoop2p && healData.HealReserves)
								HealReserves(convertHealData);

							// Each character returned by GetActiveUsingCharas(this) whose
							// IsPartyRegenAll() is true evaluates the same heal values.
							foreach(Character chara in Singleton<CharacterManager>.I.GetActiveUsingCharas(this))
							{
								// Partyregen to party memeber.
								if (chara.IsPartyRegenAll())
									chara.EvaluateHeal(convertHealData.HealValue, convertHealData.IsDrawFont, convertHealData.IsForceHeal, convertHealData.IsOverFlowHeal, convertHealData.IsTargetOfHpOverflow, convertHealData.HitData, convertHealData.Healer, convertHealData.isStopRecoveryLimiter);
							}
						}
					}
				}
				break;

			case PACKET_TYPE.LEVELUP_BULLET:
			case PACKET_TYPE.CHARACTER_STATUS_LEVELUP_ATTACK_RECT:
				{
					Coop_Model_CharacterStatusEvent _data = model as Coop_Model_CharacterStatusEvent;
					if (_data != null)
					{
						CharacterStatus _status = GetStatus((Refer.Status)_data.statusId);
						if (_status != null)
						{
							_status.OnCoopEvent(_data);
						}
					}
				}
				break;

			case PACKET_TYPE.TERRAIN_EFFECT:
				{
					Coop_Model_TerrainEffect _data = model as Coop_Model_TerrainEffect;
					CharacterStatusTerrainEffect _status = GetStatus(Refer.Status.TerrainEffect) as CharacterStatusTerrainEffect;
					// Applied only when the packet's PriorityId is strictly greater than the
					// current terrain effect's, the attack id is known, and OrderId is within
					// hitDatas. With a current priority of 2, a packet at 3 is applied and one at
					// 2 is ignored.
					if (( _data != null )&& (_status != null) && (_data.PriorityId > Singleton<InGameManager>.I.terrainEffectData.PriorityId) && AttackTable.Datas.ContainsKey(_data.AtkId))
					{
						var atkData = AttackTable.Datas[_data.AtkId];
						IList<AttackTable.HitData> hitDatas = atkData.hitDatas;
						if (hitDatas != null && _data.OrderId >= 0 && _data.OrderId < hitDatas.Count)
						{
							var hitData = hitDatas[_data.OrderId];

							_status.SetTerrainEffect(this, hitData, _data.PriorityId);
						}
					}
				}
				break;

			case PACKET_TYPE.HPRATE_DAMAGE:
				{
					Coop_Model_HpRateDamage _data = model as Coop_Model_HpRateDamage;
					DamageData _damageData = _data.ConvertToDamageData(this);
					if (_data != null)
					{
						// The host applies the HP-rate damage; other clients either evaluate it or
						// play it as a normal hit using the first hit data.
						if (Singleton<CoopManager>.I.IsHostPlayer())
						{
							HpRateDamage(_damageData);
						}
						else
						{
							if (_damageData.IsHpRateDamage)
							{
								EvaluateHpRateDamage(_damageData);
							}
							else
							{
								_damageData.SetupHitEffect();
								DamageAction(_damageData.Attacker, _damageData.GetHitData(0), _damageData);
							}
						}
					}
				}
				break;

			#region スキル固有パッケージ

			case PACKET_TYPE.KR_SHADOW_CLONE_PERSONA_CRUSH:
				{					
					Coop_Model_KRShadowClonePersonaCrush _data = model as Coop_Model_KRShadowClonePersonaCrush;

					if (_data != null)
					{
						// Skill packets in this region go to the matching status component through
						// ReservePacket and are dropped if that component is absent.
						CharacterStatusKRShadowClonePersona _status = GetComponent<CharacterStatusKRShadowClonePersona>();

						if (_status != null)
						{
							_status.ReservePacket(_data);
						}
					}
				}
				break;

			case PACKET_TYPE.KR_COOKING_BUFF:
				{
					Coop_Model_KRCookingBuff _data = model as Coop_Model_KRCookingBuff;

					if (_data != null)
					{
						CharacterStatusKRCookingBuff _status = GetComponent<CharacterStatusKRCookingBuff>();

						if (_status != null)
						{
							_status.ReservePacket(_data);
						}
					}
				}
				break;

			case PACKET_TYPE.SHADOW_CLONE_ROUND_CRUSH:
				{
					Coop_Model_ShadowCloneRoundCrush _data = model as Coop_Model_ShadowCloneRoundCrush;
					{
						CharacterStatusShadowCloneRound status = GetComponent<CharacterStatusShadowCloneRound>();
						if (status != null)
                        {
                            // Unlike the clone-stand packet, the round-clone mine is destroyed at
                            // once rather than reserved.
                            status.DestroyMine(_data.bodyId, _data.isBurst, _data.isChase, true);
						}
					}
				}
				break;
			
			case PACKET_TYPE.SHADOW_CLONE_STAND_CRUSH:
				{
					Coop_Model_ShadowCloneStandCrush _data = model as Coop_Model_ShadowCloneStandCrush;

					{
						CharacterStatusShadowCloneStand _status = GetComponent<CharacterStatusShadowCloneStand>();
						if (_status != null)
						{
							_status.ReservePacket(_data);
						}
					}
				}
				break;

			case PACKET_TYPE.ACTION_SKILL_MOVE:
				{
					Coop_Model_ActionSkillMove _data = (Coop_Model_ActionSkillMove)model;
					ActionSkillMoveData _convertedData = _data.ConvertToActionSkillMoveData(this);
				}
				break;

			case PACKET_TYPE.DEFENCE_CHANGE_BARRIER_DAMAGE:
				{
					Coop_Model_DefenceChangeBarrierDamage _data = model as Coop_Model_DefenceChangeBarrierDamage;
					if (_data != null)
					{
						CharacterStatusDefenceChangeDamageBarrier _status = GetDefenceChangeDamageBarrier();
						if (_status != null)
						{
							_status.AddDamage(_data.DAMAGE, false);
						}
					}
				}
				break;

			#endregion

			#region 影分身

			case PACKET_TYPE.SHADOW_CLONE_CRUSH:
				{
					Coop_Model_ShadowCloneCrush _data = model as Coop_Model_ShadowCloneCrush;
					{
						CharacterStatusShadowClone _status = GetComponent<CharacterStatusShadowClone>();
						if (_status != null)
						{
							_status.DestroyShadowClone(_data.bodyId);
						}
					}
				}
				break;

			case PACKET_TYPE.SHADOW_CLONE_FUNNEL_CRUSH:
				{
					Coop_Model_ShadowCloneFunnelCrush _data = model as Coop_Model_ShadowCloneFunnelCrush;
					{
						CharacterStatusShadowCloneFunnel _status = GetComponent<CharacterStatusShadowCloneFunnel>();
						if (_status != null)
						{
							_status.DestroyShadowClone(_data.bodyId);
						}
						else
						{
							// When no funnel status exists, the down-clear variant is tried for
							// the same body id.
							CharacterStatusShadowCloneFunnelDownClear _downStatus = GetComponent<CharacterStatusShadowCloneFunnelDownClear>();
							if (_downStatus != null)
							{
								_downStatus.DestroyShadowClone(_data.bodyId);
							}
						}
					}
				}
				break;

			#endregion

			case PACKET_TYPE.PUMPKINBOM_CRUSH:
				return HandleCoopEvent_PUMPKINBOM_CRUSH(model);

			case PACKET_TYPE.STATUS_END:
				{
					Coop_Model_StatusEnd _data = model as Coop_Model_StatusEnd;
					CharacterStatus _status = GetStatus(_data.Status);
					{
						if (_status != null)
						{
							_status.End(_data);
						}
					}
				}
				break;

			case PACKET_TYPE.WEAPON_SUB_TYPE:
				{
					Coop_Model_WeaponSubType _data = model as Coop_Model_WeaponSubType;
					if (_data != null)
					{
						// The playEffect flag chooses between the effect-playing change and the
						// plain one; both receive false and the level.
						if (_data.playEffect)
						{
							ChaingeSubWeaponTypePlayEffect (_data.wst, false, _data.level);
						}
						else
						{
							ChaingeSubWeaponType (_data.wst, false, _data.level);
						}
					}
				}
				break;

			case PACKET_TYPE.BULLET_SHOOT_SYNC:
				return HandleCoopEvent_BULLET_SHOOT_SYNC (model);

			case PACKET_TYPE.SPECIAL_ACTION_BUFF:
				Coop_Model_CharacterStatusEvent _data1 = model as Coop_Model_CharacterStatusEvent;
                if (_data1 != null)
                {
                    CharacterStatus _status = GetStatus((Refer.Status)_data1.statusId);
                    if (_status != null)
                    {
                        _status.OnCoopEvent(_data1);
                    }
                }
                break;

            case PACKET_TYPE.COUNTDOWN_DEATH:

                Coop_Model_CountDownDeath _data5 = model as Coop_Model_CountDownDeath;
                if (_data5 != null)
                {
                    bool can_death = _data5.CanDeath;
                    ForceDeath(can_death);
                }
                break;

            case PACKET_TYPE.POP_ENEMY:

                // Only the host acts; the enemy pops at the transform of the stage object named by
                // transId, and nothing happens if that object is not found.
                if (Singleton<CoopManager>.I.IsHostPlayer())
                {
                    Coop_Model_PopEnemy _data2 = model as Coop_Model_PopEnemy;
                    if (_data2 != null)
                    {
                        StageObject _stageObj = Singleton<StageManager>.I.GetStageObject(_data2.transId);
                        if (_stageObj != null)
                        {
                            PopEnemyFromAttack(_data2.key, _stageObj.myTransform);
                        }
                    }
                }
                break;

			case PACKET_TYPE.PLAYER_MOVE_OUTSIDE_SYNC:
				// EvaluateStatus でしていたことをコーオプの分けるためにここで実行
				if (Util.IsValid(this.StateContext) && this.StateContext.CurrentState.GetID() == (int)StateID.MoveOutSidePlayer)
				{
					Coop_Model_PlayerMoveOutsideSync _data3 = model as Coop_Model_PlayerMoveOutsideSync;
					if (_data3 != null)
					{
						MoveSpeed = _data3.velocity;
            			myTransform.position = _data3.position;
            			myTransform.rotation = Quaternion.AngleAxis (_data3.direction, Vector3.up);
            			MoveDirection = myTransform.forward;
            			TargetRotate = Quaternion.AngleAxis (_data3.direction, Vector3.up);
					}
				}
				break;

			case PACKET_TYPE.SKIPACTION:
				Coop_Model_SkipAction _data4 = model as Coop_Model_SkipAction;
				switch (_data4.type)
				{
				// Only type 0 is handled: it plays the revenge finish attack when a revenge attack
				// is active; other types are ignored.
				case 0:
					if(IsActiveRevengeAttack()) m_revengeAttack.PlayFinishAttack();
					break;
				}
				break;

			default:
				// Packet types not handled here are passed to the base class, and its result is
				// returned.
				return base.HandleCoopEvent( model );
		}
		return true;
	}
}
