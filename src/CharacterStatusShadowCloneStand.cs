using UnityEngine;

/// <summary>
/// スタンド影分身: puts a stand (ShadowCloneOrbStand, or the auto-attacking ShadowCloneAutoStand for
/// that status) behind the owner for the status time; effect num0, finish effect num0+1. Other
/// players' games follow the stand through ReservePacket.
/// </summary>
public class CharacterStatusShadowCloneStand : CharacterStatus
{
	ShadowCloneOrbStand stand;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, -1);
		statusId = hit.effect > 0 ? hit.effect : (int)Refer.Status.ShadowCloneStand;
		if (stand == null)
		{
			if ((Refer.Status)hit.effect == Refer.Status.ShadowCloneAutoStand)
			{
				stand = owner.gameObject.AddComponent<ShadowCloneAutoStand>();
			}
			else
			{
				stand = owner.gameObject.AddComponent<ShadowCloneOrbStand>();
			}
		}
		stand.Setup(0, owner, hit.num0, hit.num0 > 0 ? hit.num0 + 1 : -1, hit);
	}

	public void ReservePacket(Coop_Model_ShadowCloneStandCrush model)
	{
		switch (model.type)
		{
		case Coop_Model_ShadowCloneStandCrush.Type.Crush:
			DestroyStand();
			End();
			break;
		case Coop_Model_ShadowCloneStandCrush.Type.Attack:
			if (stand != null)
			{
				stand.PlayAttack();
			}
			break;
		case Coop_Model_ShadowCloneStandCrush.Type.Guard:
			break;
		}
	}

	public override void OnStartCannonWarp()
	{
		if (stand != null)
		{
			stand.OnStartCannonWarp();
		}
	}

	public override void OnCompleteCannonWarp()
	{
		if (stand != null)
		{
			stand.OnCompleteCannonWarp();
		}
	}

	void DestroyStand()
	{
		if (stand != null)
		{
			Destroy(stand);
			stand = null;
		}
	}

	protected override void OnDestroy()
	{
		DestroyStand();
		base.OnDestroy();
	}

	public override bool IsBad()
	{
		return false;
	}
}
