/*
 * Replaces each ParticleSystem under this object with a visible clone whose particles are resized
 * by the object's smallest world scale. The original keeps simulating, but its renderer is off and
 * it is scaled by the inverse of that scale. Awake builds two parallel arrays: the originals,
 * which are stopped, hidden and deactivated, and emission-less clones made beside them. Each
 * Update copies the originals' live particles into the clones after multiplying size, position and
 * velocity by the scale. Below a size threshold, only the clones' renderers are turned off.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ParticleSystemParentScaleInfluencer_advance : MonoBehaviour 
{
	ParticleSystem[] m_OriginParticles;
	ParticleSystem[] m_CopyParticles;
    ParticleSystem.Particle[] m_AliveParticles;
	Vector3 m_ParticleScale;

	static readonly Vector3 TEMP_CUBE_SIZE = new Vector3(1024, 1024, 1024);
	static readonly float THRESHORD_INGAME_SHOW_PARTICLE = 0.35f;
	static readonly float THRESHORD_OUTGAME_SHOW_PARTICLE = 0.015f;

	void Awake()
	{
		// 現在のスケールを一時保持するダミーオブジェクトの作成
		GameObject temp = GameObject.CreatePrimitive(PrimitiveType.Cube);
		temp.transform.parent = gameObject.transform;
		temp.transform.localScale = TEMP_CUBE_SIZE;
		temp.name = "pivotCube";
		temp.SetActive(false);

		// Gathered before any clones exist, so the clones are never added to the list.
		List<ParticleSystem> particlesList = GetAllParticleSystem(gameObject);

		int particleSystemCount = particlesList.Count;

		//配列サイズのエラー対策
		m_OriginParticles = new ParticleSystem[particleSystemCount];
		m_OriginParticles = particlesList.ToArray();
		m_CopyParticles = new ParticleSystem[particleSystemCount];

		int maxParticleNum = 0;

		for(int i = 0; i < particleSystemCount; i ++)
		{
			ParticleSystem currPs = m_OriginParticles[i];
			GameObject copyOfPsObj = currPs.gameObject;
			// The original's renderer stays off for good. The clone made below copies this
			// disabled state, so it only shows once ShowParticles enables it.
			currPs.renderer.enabled = false;

			StopParticle(ref currPs);

			if(currPs.maxParticles > maxParticleNum) maxParticleNum = currPs.maxParticles;
			
			GameObject cloneObj = Instantiate(copyOfPsObj) as GameObject;
			cloneObj.name = "(visible)";
			cloneObj.transform.parent = copyOfPsObj.transform.parent;
			cloneObj.transform.localPosition = copyOfPsObj.transform.localPosition;
			cloneObj.transform.localRotation = copyOfPsObj.transform.localRotation;
			cloneObj.transform.localScale = copyOfPsObj.transform.localScale;
			
			ParticleSystem copyPS = cloneObj.GetComponent<ParticleSystem>();
			// With emission off, the clone shows only the particles pushed into it through
			// SetParticles.
			copyPS.enableEmission = false;
			
			// GetAllChild also returns cloneObj itself, which is named "(visible)", so the name
			// check keeps it and only its descendants are destroyed.
			DeleteChildren(ref cloneObj);
			SetParticleActive(ref currPs, false);
			m_CopyParticles[i] = copyPS;
		}
		// The buffer is sized to the largest maxParticles found, and ShowParticles grows it if a
		// system later needs more.
		m_AliveParticles = new ParticleSystem.Particle[maxParticleNum];
	}

	void DeleteChildren(ref GameObject parentObj)
	{
		List<GameObject> childList = GetAllChild(parentObj);

		int childNum = childList.Count;
		if(childNum <= 0) return;
		
		for(int i = 0; i < childNum; i ++)
		{
			GameObject child = childList[i];
			if(child.name == "(visible)") continue;
			else Destroy(child);
		}
	}

	void Update()
	{
		UpdateParticle();
	}
	
	void UpdateParticle()
	{
		// For example, a lossy scale of (0.5, 0.8, 1) gives 0.5. This passes either threshold, so
		// the particles show at half size.
		float scale = GetMinLossyScale();
		
		// Any negative or zero axis falls below both thresholds, so ShowParticles never divides by
		// zero or by a negative scale.
		if(scale >= GetThreshordShowParticleSize()) ShowParticles(scale);
		else HideParticles();
	}

	void ShowParticles(float scale)
	{
		// A scale of 0.5 gives 2, so the original is scaled up while the copied particles are
		// scaled back down by 0.5.
		float mag = 1.0f / scale;
		m_ParticleScale.Set(mag, mag, mag);

		for(int i = 0, max = m_OriginParticles.Length; i < max; i ++)
		{
			ParticleSystem particle = m_OriginParticles[i];
			ParticleSystem copy = m_CopyParticles[i];

			particle.transform.localScale = m_ParticleScale;
			
			SetParticleActive(ref particle, true);
			PlayParticle(ref particle);

			if(m_AliveParticles.Length < particle.maxParticles)
				m_AliveParticles = new ParticleSystem.Particle[particle.maxParticles];
			// GetParticles fills at most the buffer's length, which is why the buffer is regrown
			// just above.
			int liveParticleNum = particle.GetParticles(m_AliveParticles); // 生きているパーティクル

			for(int k = 0; k < liveParticleNum; k ++)
			{
				AdjustParticleScale(ref m_AliveParticles[k], scale);
			}

			copy.SetParticles(m_AliveParticles, liveParticleNum);

			SetParticleEnable(ref copy, true);
		}
	}

	void HideParticles()
	{
		for(int i = 0, max = m_CopyParticles.Length; i < max; i ++)
		{
			ParticleSystem ps = m_CopyParticles[i];
			SetParticleEnable(ref ps, false);
		}
	}

	void AdjustParticleScale(ref ParticleSystem.Particle particle, float scale)
	{
		// 1度所得したデータは、ゲームオブジェクトのスケールが変わったとしても再処理をする必要なし
		particle.size *= scale;
		particle.position *= scale;
		particle.velocity *= scale;
	}

	void SetParticleEnable(ref ParticleSystem ps, bool flag)
	{
		if(ps.renderer.enabled != flag)
		{
			ps.renderer.enabled = flag;
		}
	}

	void PlayParticle(ref ParticleSystem ps)
	{
		if(!ps.isPlaying) 
		{
			// This runs only when the system is not already playing, so a running system is not
			// restarted every frame.
			ps.Simulate(0f);
			ps.Play();
		}
	}

	void StopParticle(ref ParticleSystem ps)
	{
		if(!ps.isStopped) ps.Stop();
	}

	float GetMinLossyScale()
	{
		Vector3 vec = gameObject.transform.lossyScale;
		
		float scale = vec.y;
		// Takes the smallest of the three axes, so a non-uniform scale is judged by its thinnest
		// side.
		if(scale > vec.x) scale = vec.x;
		if(scale > vec.z) scale = vec.z;
		
		return scale;
	}

	float GetThreshordShowParticleSize()
	{
		// The stricter 0.35 cutoff applies while Singleton<InGameManager>.IsValid() is true, and
		// 0.015 applies otherwise.
		if(Singleton<InGameManager>.IsValid())
			return THRESHORD_INGAME_SHOW_PARTICLE;

		return THRESHORD_OUTGAME_SHOW_PARTICLE;
	}

	void SetParticleActive(ref ParticleSystem ps, bool flag)
	{
		if(ps.gameObject.activeSelf != flag)
		{
			ps.gameObject.SetActive(flag);
		}
	}

	List<ParticleSystem> GetAllParticleSystem(GameObject obj)
	{
		ParticleSystem[] pList = obj.GetComponentsInChildren<ParticleSystem>(true);
		int particleSystemCount = pList.Length;

		List<ParticleSystem> psList = new List<ParticleSystem>(particleSystemCount);
		for(int i = 0; i < particleSystemCount; i ++)
		{
			ParticleSystem currPs = pList[i];
			psList.Add(currPs);
		}

		return psList;
	}

	List<GameObject> GetAllChild(GameObject obj)
	{
		Transform[] tList = obj.GetComponentsInChildren<Transform>(true);
		int transformCount = tList.Length;

		List<GameObject> gObjList = new List<GameObject>(transformCount);
		for(int i = 0; i < transformCount; i ++)
		{
			Transform currT = tList[i];
			gObjList.Add(currT.gameObject);
		}

		return gObjList;
	}
}
