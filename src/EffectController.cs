using UnityEngine;

/// <summary>
/// A playing effect: follows its parent node (position, rotation and scale each optional), plays
/// at a speed, and ends after its life time when it destroys itself.
/// </summary>
public class EffectController : MonoBehaviour
{
	public int Id { get; set; }
	public bool isDependPosition = true;
	public bool isDependRotation = true;
	public bool isDependScale = true;
	/// <summary>Managed effects are destroyed through EffectManager.</summary>
	public bool isManaged = true;
	public bool IsAutoDestroy { get; set; }
	public bool IsDestroyed { get; private set; }
	public float PlaySpeed { get; private set; }
	public ParticleSystem[] particles = new ParticleSystem[0];

	private Transform parent;
	private Vector3 localPosition = Vector3.zero;
	private Quaternion localRotation = Quaternion.identity;
	private Vector3 localScale = Vector3.one;
	private float lifeTime = -1f;

	public Transform myTransform
	{
		get { return transform; }
	}

	public Transform Parent
	{
		get { return parent; }
		set
		{
			parent = value;
			Follow();
		}
	}

	public Vector3 LocalPosition
	{
		get { return localPosition; }
		set { localPosition = value; Follow(); }
	}

	public Quaternion LocalRotation
	{
		get { return localRotation; }
		set { localRotation = value; Follow(); }
	}

	public Vector3 LocalScale
	{
		get { return localScale; }
		set { localScale = value; Follow(); }
	}

	private void Awake()
	{
		PlaySpeed = 1f;
		particles = GetComponentsInChildren<ParticleSystem>();
	}

	public void PlayDefault()
	{
		SetPlaySpeed(1f);
		foreach (ParticleSystem p in particles)
		{
			p.Play();
		}
	}

	/// <summary>Starts the particles again where they are, at the current play speed.</summary>
	public void PlayParticles()
	{
		foreach (ParticleSystem p in particles)
		{
			if (p != null)
			{
				p.Play();
			}
		}
	}

	/// <summary>Stops emitting; the effect object itself stays.</summary>
	public void StopParticles()
	{
		foreach (ParticleSystem p in particles)
		{
			if (p != null)
			{
				p.Stop();
			}
		}
	}

	public bool IsParticlesPlaying
	{
		get
		{
			foreach (ParticleSystem p in particles)
			{
				if (p != null && p.isPlaying)
				{
					return true;
				}
			}
			return false;
		}
	}

	public void SetPlaySpeed(float speed)
	{
		PlaySpeed = speed;
	}

	/// <summary>Ends the effect after time seconds (scaled by the play speed).</summary>
	public void SetLifeTime(float time)
	{
		lifeTime = time;
	}

	private void Follow()
	{
		if (parent == null)
		{
			transform.localPosition = localPosition;
			transform.localRotation = localRotation;
			transform.localScale = localScale;
			return;
		}
		if (isDependPosition)
		{
			transform.position = parent.TransformPoint(localPosition);
		}
		transform.rotation = isDependRotation ? parent.rotation * localRotation : localRotation;
		transform.localScale = isDependScale ? Vector3.Scale(parent.lossyScale, localScale) : localScale;
	}

	private void LateUpdate()
	{
		if (parent != null)
		{
			Follow();
		}
		if (lifeTime >= 0f)
		{
			lifeTime -= Time.deltaTime * PlaySpeed;
			if (lifeTime < 0f && IsAutoDestroy)
			{
				Singleton<EffectManager>.I.Destroy(this, false);
			}
		}
	}

	private void OnDestroy()
	{
		IsDestroyed = true;
	}
}
