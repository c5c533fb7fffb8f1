/*
 * Runs in edit mode as well as play mode. Each frame while a panel is set, it stretches this
 * object to the panel's size and feeds the rotation matrix, the center and radius, and the angle
 * in radians to its material.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class DreamingEffect : MonoBehaviour
{
	public Texture2D lightTex = null;
	public UIPanel panel;
	public Vector2 radius = new Vector2(0.4f, 0.4f);
	public float angle = 50.0f;
	public Vector2 center = new Vector2(0.5f, 0.5f);

	public void PlayerStart() { }

	void Update()
	{
		if (panel != null)
		{
			transform.localScale = new Vector3(panel.width, panel.height, 1.0f);
			Matrix4x4 rotMat = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, angle), Vector3.one);
			renderer.material.SetMatrix("_RotationMatrix", rotMat);
			renderer.material.SetVector("_CenterRadius", new Vector4(center.x, center.y, radius.x, radius.y));
			renderer.material.SetFloat("_Angle", angle * Mathf.Deg2Rad);
		}
	}
}
