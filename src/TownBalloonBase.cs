using UnityEngine;

/// <summary>
/// A balloon that floats above a town building and reacts to a tap. The balloon keeps itself
/// above the building every frame, offsetVal higher than the building's origin.
/// </summary>
public class TownBalloonBase : MonoBehaviour
{
	protected Building targetBuilding;
	protected float offset;

	public virtual void SetUp(Building building, float offsetVal = 0f)
	{
		targetBuilding = building;
		offset = offsetVal;
		UpdatePosition();
	}

	protected virtual void LateUpdate()
	{
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		if (targetBuilding == null)
		{
			return;
		}
		transform.position = targetBuilding.transform.position + Vector3.up * offset;
	}

	private void OnClick()
	{
		OnButton();
	}

	protected virtual void OnButton()
	{
	}
}
