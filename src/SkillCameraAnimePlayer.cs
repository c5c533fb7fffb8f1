using UnityEngine;

/// <summary>
/// The camera animation played while a player uses a skill. Besides driving the camera it turns a
/// touch on the screen into the point of the stage under it, for skills drawn with the finger.
/// </summary>
public class SkillCameraAnimePlayer : CameraAnimePlayer
{
	/// <summary>The character using the skill; the stage plane is taken at its feet.</summary>
	public Character Owner;

	/// <summary>
	/// The point of the stage under a touch: the ray from the camera through the screen position
	/// meets the ground plane at the owner's height (0 without an owner). When the ray runs parallel
	/// to the ground the point straight below the camera is returned.
	/// </summary>
	public Vector3 ConvertTouchPosToStagePos(Vector2 touchPos)
	{
		Camera cam = TargetCamera;
		float height = Owner != null ? Owner.myTransform.position.y : 0f;
		if (cam == null)
		{
			return new Vector3(touchPos.x, height, touchPos.y);
		}
		Ray ray = cam.ScreenPointToRay(new Vector3(touchPos.x, touchPos.y, 0f));
		Plane ground = new Plane(Vector3.up, new Vector3(0f, height, 0f));
		float enter;
		if (ground.Raycast(ray, out enter))
		{
			return ray.GetPoint(enter);
		}
		Vector3 below = cam.transform.position;
		below.y = height;
		return below;
	}
}
