using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates and ends effects by id: an effect is the asset Effect/ef_&lt;id&gt; played under a parent
/// node or at a position, with an EffectController that follows the node. Loaded assets are kept
/// until the quest's effects are cleaned up.
/// </summary>
public class EffectManager : Singleton<EffectManager>
{
	/// <summary>Effects the code names; the value is the effect id.</summary>
	public enum Effect
	{
		Death = 1000,
		CanSkill = 1001,
		ArnoldEnhanceOriginal = 2140,
		TimeExtension = 3000,
		TimeAttackGrade = 3001,
		TimeAttackGradeA = 3002,
	}

	/// <summary>Effects of the out-game screens; the value is the effect id.</summary>
	public enum OutGameEffect
	{
		LevelUp = 9000,
		RankUp = 9001,
		Evolution = 9002,
	}

	private readonly Dictionary<int, GameObject> cache = new Dictionary<int, GameObject>();
	private readonly List<EffectController> playing = new List<EffectController>();

	public bool IsOutGameReady { get; private set; }

	private GameObject Load(int id)
	{
		GameObject prefab;
		if (!cache.TryGetValue(id, out prefab) || prefab == null)
		{
			prefab = Resources.Load("Effect/ef_" + id) as GameObject;
			cache[id] = prefab;
		}
		return prefab;
	}

	/// <summary>Loads the effect's asset ahead of its first use.</summary>
	public void PriorLoad(int id)
	{
		Load(id);
	}

	public void PreCacheEffect(int id, int count)
	{
		Load(id);
	}

	public EffectController Create(int id)
	{
		return Create(id, null);
	}

	public EffectController Create(Effect effect)
	{
		return Create((int)effect, null);
	}

	public EffectController Create(Effect effect, Transform parent)
	{
		return Create((int)effect, parent);
	}

	public EffectController Create(OutGameEffect effect, Transform parent)
	{
		return Create((int)effect, parent);
	}

	/// <summary>Plays effect id under parent (or at the origin without one); null for a negative id.</summary>
	public EffectController Create(int id, Transform parent)
	{
		if (id < 0)
		{
			return null;
		}
		GameObject prefab = Load(id);
		GameObject go = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject("ef_" + id);
		go.name = "ef_" + id;
		EffectController ec = go.GetComponent<EffectController>();
		if (ec == null)
		{
			ec = go.AddComponent<EffectController>();
		}
		ec.Id = id;
		ec.Parent = parent;
		playing.Add(ec);
		return ec;
	}

	public EffectController Create(int id, Vector3 position, Quaternion rotation)
	{
		EffectController ec = Create(id, null);
		if (ec != null)
		{
			ec.LocalPosition = position;
			ec.LocalRotation = rotation;
		}
		return ec;
	}

	public EffectController Create(EffectGeneralModel.Param param)
	{
		EffectController ec = Create(param.effectId, param.ownerTransform);
		if (ec != null)
		{
			ec.LocalPosition = param.offset;
			ec.LocalRotation = Quaternion.Euler(param.rotate);
			ec.LocalScale = param.scale;
		}
		return ec;
	}

	public void Destroy(EffectController effect)
	{
		Destroy(effect, false);
	}

	public void Destroy(EffectController effect, bool immediate)
	{
		if (effect == null)
		{
			return;
		}
		playing.Remove(effect);
		if (immediate)
		{
			DestroyImmediate(effect.gameObject);
		}
		else
		{
			Destroy(effect.gameObject);
		}
	}

	/// <summary>Ends every effect still playing from the quest.</summary>
	public void CleanUpQuestEffects()
	{
		foreach (EffectController ec in playing.ToArray())
		{
			if (ec != null)
			{
				Destroy(ec.gameObject);
			}
		}
		playing.Clear();
	}

	public void ClearEffectCache()
	{
		cache.Clear();
	}

	public IEnumerator LoadOutgameAsync()
	{
		yield return null;
		IsOutGameReady = true;
	}
}

/// <summary>
/// An effect id as the in-game scripts write it: the ids shared by the in-game code (Common, the
/// named effects) and any number cast from a table. It turns into the EffectManager's effect id
/// wherever one is expected.
/// </summary>
public struct Effect
{
	public enum Common
	{
		Chance = 100,
		Lockon,
		Burst,
		BossNotice,
		CriticalLock,
		StagePointLight,
		Dash,
	}

	public const EffectManager.Effect ArnoldEnhanceOriginal = EffectManager.Effect.ArnoldEnhanceOriginal;

	private readonly int m_Id;

	public Effect(int id)
	{
		m_Id = id;
	}

	public int Id
	{
		get { return m_Id; }
	}

	public static explicit operator Effect(int id)
	{
		return new Effect(id);
	}

	public static implicit operator EffectManager.Effect(Effect effect)
	{
		return (EffectManager.Effect)effect.m_Id;
	}

	public override string ToString()
	{
		return ((EffectManager.Effect)m_Id).ToString();
	}
}
