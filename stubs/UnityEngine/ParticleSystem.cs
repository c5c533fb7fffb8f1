// Stand-in for the Unity engine's ParticleSystem: particles are emitted, age and die over frames
// (position moves by velocity); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }

	public partial class ParticleSystem : Component
	{
		public partial struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float size { get; set; }
			public float rotation { get; set; }
			public Color32 color { get; set; }
			public float lifetime { get; set; }
			public float startLifetime { get; set; }
			public float remainingLifetime { get { return lifetime; } set { lifetime = value; } }
		}

		[SerializeField] float m_StartSize = 1f;
		[SerializeField] float m_StartSpeed = 5f;
		[SerializeField] float m_StartLifetime = 5f;
		[SerializeField] float m_StartDelay;
		[SerializeField] float m_Duration = 5f;
		[SerializeField] int m_MaxParticles = 1000;
		[SerializeField] float m_EmissionRate = 10f;
		[SerializeField] bool m_EnableEmission = true;
		[SerializeField] bool m_Loop = true;
		[SerializeField] Color m_StartColor = Color.white;
		readonly List<Particle> m_Particles = new List<Particle>();
		bool m_Playing;
		bool m_Paused;
		float m_PlayTime;
		float m_EmitCarry;
		int m_LastFrame = -1;

		public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
		public float startSpeed { get { return m_StartSpeed; } set { m_StartSpeed = value; } }
		public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
		public float startDelay { get { return m_StartDelay; } set { m_StartDelay = value; } }
		public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
		public float duration { get { return m_Duration; } }
		public int maxParticles { get { return m_MaxParticles; } set { m_MaxParticles = Math.Max(0, value); } }
		public float emissionRate { get { return m_EmissionRate; } set { m_EmissionRate = value; } }
		public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float playbackSpeed { get; set; } = 1f;
		public ParticleSystemSimulationSpace simulationSpace { get; set; }
		public float time { get { return m_PlayTime; } set { m_PlayTime = value; } }

		public bool isPlaying { get { Tick(); return m_Playing && !m_Paused; } }
		public bool isPaused { get { return m_Paused; } }
		public bool isStopped { get { Tick(); return !m_Playing && m_Particles.Count == 0; } }
		public bool IsAlive() { Tick(); return m_Playing || m_Particles.Count > 0; }
		public int particleCount { get { Tick(); return m_Particles.Count; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			Tick();
			if (!m_Playing) { m_PlayTime = 0f; m_EmitCarry = 0f; }
			m_Playing = true;
			m_Paused = false;
			m_LastFrame = Time.frameCount;
			if (withChildren) foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) if (ps != this) ps.Play(false);
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			Tick();
			m_Playing = false;
			if (withChildren) foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) if (ps != this) ps.Stop(false);
		}
		public void Pause() { Tick(); m_Paused = true; }
		public void Clear() { Clear(true); }
		/// <summary>
		/// withChildren is ignored, so only this system's particles are cleared, unlike Unity,
		/// which clears child systems too when it is true.
		/// </summary>
		public void Clear(bool withChildren) { m_Particles.Clear(); }
		public void Emit(int count)
		{
			Tick();
			for (int i = 0; i < count && m_Particles.Count < m_MaxParticles; i++)
			{
				Vector3 dir = Random.onUnitSphere;
				m_Particles.Add(new Particle
				{
					position = simulationSpace == ParticleSystemSimulationSpace.World ? transform.position : Vector3.zero,
					velocity = dir * m_StartSpeed,
					size = m_StartSize,
					color = m_StartColor,
					lifetime = m_StartLifetime,
					startLifetime = m_StartLifetime,
				});
			}
		}
		/// <summary>Runs the system forward by t seconds.</summary>
		public void Simulate(float t) { Simulate(t, true, true); }
		public void Simulate(float t, bool withChildren, bool restart)
		{
			if (restart) { m_Particles.Clear(); m_PlayTime = 0f; m_EmitCarry = 0f; }
			bool was = m_Playing;
			m_Playing = true;
			Advance(t);
			m_Playing = was;
			m_Paused = true;
		}

		public int GetParticles(Particle[] particles)
		{
			Tick();
			int n = Math.Min(particles.Length, m_Particles.Count);
			for (int i = 0; i < n; i++) particles[i] = m_Particles[i];
			return n;
		}
		public void SetParticles(Particle[] particles, int size)
		{
			m_Particles.Clear();
			for (int i = 0; i < size && i < particles.Length; i++) if (particles[i].lifetime > 0f) m_Particles.Add(particles[i]);
		}

		/// <summary>Brings the system up to the current frame.</summary>
		void Tick()
		{
			int frame = Time.frameCount;
			if (m_LastFrame < 0) { m_LastFrame = frame; return; }
			if (frame == m_LastFrame) return;
			// Unity steps every system each frame, but here time moves only when a member calls
			// Tick, and all missed frames count at the current deltaTime: last seen at frame 10,
			// now frame 13, deltaTime 0.02, gives dt 0.06.
			float dt = (frame - m_LastFrame) * Time.deltaTime;
			m_LastFrame = frame;
			if (!m_Paused) Advance(dt);
		}

		void Advance(float dt)
		{
			dt *= playbackSpeed;
			for (int i = m_Particles.Count - 1; i >= 0; i--)
			{
				var p = m_Particles[i];
				p.lifetime -= dt;
				p.position += p.velocity * dt;
				if (p.lifetime <= 0f) m_Particles.RemoveAt(i); else m_Particles[i] = p;
			}
			if (!m_Playing) return;
			float before = m_PlayTime;
			m_PlayTime += dt;
			if (m_PlayTime < m_StartDelay) return;
			float active = Math.Min(dt, m_PlayTime - Math.Max(before, m_StartDelay));
			if (m_EnableEmission && active > 0f)
			{
				m_EmitCarry += m_EmissionRate * active;
				int n = (int)m_EmitCarry;
				m_EmitCarry -= n;
				Emit(n);
			}
			if (!m_Loop && m_PlayTime - m_StartDelay >= m_Duration) m_Playing = false;
		}
	}

	public partial class ParticleSystemRenderer : Renderer
	{
		public float maxParticleSize { get; set; } = 0.5f;
	}
}
