/*
 * Keeps a flat shadow under its Parent transform, both in play mode and in the editor. In local
 * mode it is placed inside LocalRoot's space with y set to 0. Otherwise it sits just above world y
 * = 0, or is lifted by the parent's height above BaseY when IsHeight is set. In both modes the
 * renderer follows the global IsRenderingAll setting.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CircleShadow : MonoBehaviour
{
	private Transform parent;
	private MeshRenderer meshRenderer;

	public Transform Parent
	{
		set
		{
			parent = value;
		}

		get
		{
			return parent;
		}
	}

	public float BaseY
	{
		set;
		get;
	}

	public bool IsHeight
	{
		set;
		get;
	}

	public bool IsLocal
	{
		set;
		get;
	}

	public Transform LocalRoot
	{
		set;
		get;
	}

	private void Start()
	{
		meshRenderer = GetComponent<MeshRenderer>();
	}

	private void Update()
	{
	}

	private void LateUpdate()
	{
		// Local placement is used only when IsLocal, LocalRoot and Parent are all set. Otherwise
		// the world placement below runs.
		if (LocalUpdate() == true)
			return;

		transform.rotation = Quaternion.identity;

		if (Parent != null)
		{
			if (IsHeight)
			{
				// The shadow rises with the parent's height above BaseY. A parent at y 1.5 with
				// BaseY 1 puts it at 0.52.
				transform.position = new Vector3(Parent.position.x, 0.02f + Parent.position.y - BaseY, Parent.position.z);
			}
			else
			{
				// The 0.02 lift keeps the shadow slightly above the ground plane instead of level
				// with it.
				transform.position = new Vector3(Parent.position.x, 0.02f, Parent.position.z);
			}
		}

		if (meshRenderer != null)
		{
			meshRenderer.enabled = Singleton<GlobalDataManager>.I.m_Config.IsRenderingAll;
		}
	}

	private bool LocalUpdate()
	{
		if (IsLocal == false)
			return false;

		if (LocalRoot == null)
			return false;

		if (Parent == null)
			return false;

		transform.localRotation = Quaternion.identity;
		// The parent is converted into LocalRoot's space and dropped to that space's y = 0.
		Vector3 v = LocalRoot.worldToLocalMatrix.MultiplyPoint(Parent.position);
		transform.localPosition = new Vector3(v.x, 0, v.z);

		if (meshRenderer != null)
		{
			meshRenderer.enabled = Singleton<GlobalDataManager>.I.m_Config.IsRenderingAll;
		}
		
		return true;
	}
}
