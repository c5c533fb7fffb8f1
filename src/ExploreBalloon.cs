/*
 * Shows a building's balloon, which stays hidden until Show is called. A press selects its
 * building through TownManager, except while an explore transition runs or the current target
 * building is being moved.
 */
using UnityEngine;


public class ExploreBalloon : TownBalloonBase
{
	[SerializeField]
	GameObject clearIconObject;

	public override void SetUp(Building building, float offsetVal = 0f)
	{
		base.SetUp(building, offsetVal);

		gameObject.SetActive(false);
	}

	public void Show(bool show)
	{
		if (targetBuilding == null)
		{
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(show);
	}

	protected override void OnButton()
    {
		if (targetBuilding == null)
		{
			return;
		}

		if (!Singleton<TownManager>.IsValid())
        {
			return;
        }

		if (Singleton<TownManager>.I.IsExploreTransition)
		{
			return;
		}
		
		Building activeBld = Singleton<TownManager>.I.GetTargetBuilding();
		if (activeBld != null && activeBld.MoveStateMode != Building.MoveState.NONE)
		{
			return;
		}

		Singleton<TownManager>.I.SelectBuilding(targetBuilding);

		// The old target is unselected after the new selection, and only when it differs from this
		// balloon's building.
		if (activeBld != null && targetBuilding != activeBld)
		{
			activeBld.OnUnselect();
		}
	}
}
