using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the stage's gas places (gamble dungeon): the stage puts one on the party for a stage;
/// it lasts until the stage removes it. Its place effect (num0) shows only on the operated
/// character, so changing characters turns it off and on (CallOnDisable, CallOnEnable).
/// </summary>
public class CharacterStatusPlaceEffect : CharacterStatus
{
	/// <summary>
	/// Every status that is a place effect.
	/// </summary>
	public static readonly List<Refer.Status> DerivationType = new List<Refer.Status>
	{
		Refer.Status.PlaceEffectGasBlind,
		Refer.Status.PlaceEffectGasDamage,
	};

	protected bool isHost;
	protected bool isScreenEffect;

	protected virtual Refer.Status PlaceStatus { get { return Refer.Status.None; } }

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		SetupDerivation(owner, hit, true);
	}

	public void SetupDerivation(Character owner, AttackTable.HitData hit, bool hostFlag)
	{
		isHost = hostFlag;
		base.Setup(owner, hit, hit.num0 > 0 ? hit.num0 : -1);
		statusId = (int)PlaceStatus;
		UpdateScreenEffect();
	}

	protected override void UpdateTimer()
	{
		// The stage ends place effects.
	}

	/// <summary>
	/// The screen effect is on only while the owner is the operated character.
	/// </summary>
	void UpdateScreenEffect()
	{
		isScreenEffect = Singleton<CharacterManager>.IsValid() && Singleton<CharacterManager>.I.myChara == owner;
	}

	public void CallOnEnable()
	{
		OnEnable();
		UpdateScreenEffect();
	}

	public void CallOnDisable()
	{
		OnDisable();
	}

	public void CleanupScreenEffect()
	{
		isScreenEffect = false;
	}

	public override bool IsPlaceEffect()
	{
		return true;
	}

	public override bool IsCancel()
	{
		return false;
	}

	protected override CharacterStatus SetupReserveStatus(Character character)
	{
		CharacterStatusPlaceEffect place = character.GetStatus(PlaceStatus) as CharacterStatusPlaceEffect;
		if (place == null)
		{
			place = character.gameObject.AddComponent(GetType()) as CharacterStatusPlaceEffect;
		}
		place.SetupDerivation(character, hit, isHost);
		return place;
	}
}
