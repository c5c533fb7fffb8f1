using UnityEngine;

/// <summary>
/// モードチェンジ: the owner changes into a mode for a while: its mode effect (num0) plays on it,
/// num0+1 plays as the mode finishes, and the voice it had is given back when the mode ends. A
/// second setup while the mode plays is left to the subclass.
/// </summary>
public class CharacterStatusModeChange : CharacterStatus
{
	/// <summary>
	/// Set while the mode plays.
	/// </summary>
	protected bool playFlag;

	/// <summary>
	/// The mode's effect.
	/// </summary>
	protected int eja = -1;

	protected int finishEffectId = -1;

	/// <summary>
	/// Where the mode's effects are attached.
	/// </summary>
	protected Transform effectAttachTrans;

	protected SoundManager.VoiceType backupVoiceType;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		this.owner = owner;
		eja = hit.num0 > 0 ? hit.num0 : -1;
		finishEffectId = hit.num0 > 0 ? hit.num0 + 1 : -1;
		effectAttachTrans = owner.statusTransform;
		Player player = owner as Player;
		if (player != null)
		{
			backupVoiceType = player.CurrentVoiceType;
		}
		playFlag = true;
		base.Setup(owner, hit, eja);
		statusId = (int)Refer.Status.ModeChange;
	}

	protected override void PlayEffect(int id)
	{
		if (id <= 0 || !gameObject.activeInHierarchy)
		{
			return;
		}
		if (effect == null || effect.IsDestroyed)
		{
			effect = Singleton<EffectManager>.I.Create(id, effectAttachTrans);
			if (effect != null)
			{
				effect.Parent = effectAttachTrans;
				effect.LocalPosition = Vector3.zero;
				effect.LocalScale = Vector3.one;
				effect.isDependRotation = false;
			}
		}
	}

	/// <summary>
	/// Leaves the mode: its effect stops and the voice is given back.
	/// </summary>
	protected virtual void ChangeEnd()
	{
		if (!playFlag)
		{
			return;
		}
		playFlag = false;
		DestoryEffect();
		Player player = owner as Player;
		if (player != null)
		{
			player.CurrentVoiceType = backupVoiceType;
		}
	}

	public override bool OnTimeupStatus()
	{
		if (finishEffectId > 0 && Singleton<EffectManager>.IsValid())
		{
			Singleton<EffectManager>.I.Create(finishEffectId, owner.transform);
		}
		ChangeEnd();
		return base.OnTimeupStatus();
	}

	public override void OnStartWarpEffect()
	{
		DestoryEffect();
	}

	public override void OnCompleteWarpEffect()
	{
		if (playFlag)
		{
			PlayEffect(eja);
		}
	}

	protected override void OnDestroy()
	{
		ChangeEnd();
		base.OnDestroy();
	}

	public override int GetStyleType()
	{
		return playFlag ? 1 : 0;
	}

	public override bool IsBad()
	{
		return false;
	}
}
