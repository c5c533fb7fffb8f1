/*
 * Keeps a squashed bomb fixed in place and destroys it when it touches the opposing side's layer
 * or a collider that IsDeleteCollider accepts.
 */
using UnityEngine;

public class IceBombController : BulletController
{
	private float moveTime = 0f;
	protected override void Awake()
	{
		this.transform.localScale = new Vector3(0.4f, 1.0f, 0.4f);
	}

	/// <summary>
	/// Empty override, so the bomb never moves after spawning.
	/// </summary>
	protected override void Update()
	{
		//何もさせない
	}

	protected override void OnTriggerEnter(Collider collider)
	{
		bool destroy = false;

		if (this.gameObject.layer == LayerMask.NameToLayer("MonsterAction"))
		{
			if(collider.gameObject.layer == LayerMask.NameToLayer("Player") ||
				collider.gameObject.layer == LayerMask.NameToLayer("Friend"))
			{
				destroy = true;
			}
		}
		else if(this.gameObject.layer == LayerMask.NameToLayer("PlayerAction"))
		{
			if (collider.gameObject.layer == LayerMask.NameToLayer("Monster"))
			{
				destroy = true;
			}
		}
		// Either an opposing-layer contact or a delete collider is enough to destroy it.
		if(destroy || IsDeleteCollider(collider))
		{
			GameObject.Destroy(this.gameObject);
		}
	}

	public override bool IsIgnorableFieldBullet()
	{
		return true;
	}
}
