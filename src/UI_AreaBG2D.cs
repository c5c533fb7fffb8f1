/*
 * Keeps this mesh in front of the assigned camera each frame. It sits at the distance where the
 * mesh's half-size matches the half-angle of the camera's field of view, and it is turned to face
 * the camera.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class UI_AreaBG2D : MonoBehaviour
{
	Camera m_TargetCamera;
	MeshFilter m_Filter;

	Coroutine m_Coroutine;

	void Awake()
	{
		m_Filter = GetComponent<MeshFilter>();
	}

	public void Setup(Camera target)
	{
		m_TargetCamera = target;
	}

	void LateUpdate()
	{
		if (m_TargetCamera == null) return;

		Adjust();
	}

	void Adjust()
	{
		// カメラを基準に表示する
		Bounds bounds = m_Filter.mesh.bounds;
		Vector3 extents = bounds.extents;
		float sizeX = extents.x * transform.lossyScale.x;
		float sizeY = extents.y * transform.lossyScale.x;

		float angleFov = m_TargetCamera.fieldOfView * Mathf.Deg2Rad;
		float needDistY = 0;
		// The distance d solves size = d * tan(fov / 2). For example, a half-size of 5 at a 60
		// degree field of view gives 5 / 0.577, about 8.66.
		needDistY = sizeY / Mathf.Tan(angleFov * 0.5f);
		float needDistX = 0;
		needDistX = sizeX / Mathf.Tan(angleFov * 0.5f);

		// The smaller of the two distances is used.
		float needDist = Mathf.Min(needDistY, needDistX);
		Vector3 pos = Quaternion.LookRotation(m_TargetCamera.transform.forward) * new Vector3(0, 0, needDist);
		transform.position = m_TargetCamera.transform.position + pos;

		// The extra 180 degree turn about Y makes the object face back along the camera's view.
		transform.rotation = m_TargetCamera.transform.rotation * Quaternion.Euler(0f, 180f, 0f);
	}
}
