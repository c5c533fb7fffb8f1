using UnityEngine;

/// <summary>Scales one node of a character to a target scale over a time, and back to its first scale on Init.</summary>
public class CharacterScaleComponent : MonoBehaviour
{
	public string NodeName { get; private set; }

	private Character owner;
	private Transform node;
	private Vector3 defaultScale = Vector3.one;
	private Vector3 startScale = Vector3.one;
	private Vector3 targetScale = Vector3.one;
	private float time;
	private float timer;

	/// <summary>Finds the node and registers with the owner, so the owner keeps one component per node.</summary>
	public void Setup(Character owner, string nodeName)
	{
		this.owner = owner;
		NodeName = nodeName;
		node = owner.SearchTransform(nodeName);
		if (node != null)
		{
			defaultScale = node.localScale;
		}
		owner.m_characterScaleComponents.Add(this);
	}

	public void Set(float time, Vector3 scale)
	{
		if (node == null)
		{
			return;
		}
		startScale = node.localScale;
		targetScale = scale;
		this.time = time;
		timer = 0f;
		if (time <= 0f)
		{
			node.localScale = scale;
		}
	}

	public void Init()
	{
		if (node != null)
		{
			node.localScale = defaultScale;
		}
		time = 0f;
	}

	private void Update()
	{
		if (node == null || time <= 0f || timer >= time)
		{
			return;
		}
		timer += owner != null ? owner.DeltaTime3D : Time.deltaTime;
		node.localScale = Vector3.Lerp(startScale, targetScale, Mathf.Clamp01(timer / time));
	}
}
