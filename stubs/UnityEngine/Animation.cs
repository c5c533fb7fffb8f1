// Stand-ins for the Unity engine's animation: Animation, AnimationState, AnimationClip, Animator and
// AnimationCurve. Playing records the state; isPlaying answers from it and the clip's length. Nothing moves.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1, BasedOnClipBounds = 2, BasedOnUserBounds = 3 }
	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

	public partial class AnimationClip : Object
	{
		[SerializeField] internal float m_Length;
		public float length { get { return m_Length; } set { m_Length = value; } }
		public float frameRate { get; set; } = 30f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; } = true;
	}

	public partial class AnimationState
	{
		internal float m_StartTime;
		internal float m_TimeAtStart;
		bool m_Enabled;

		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; } = 1f;
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip == null ? 0f : clip.length; } }

		public bool enabled
		{
			get { return m_Enabled; }
			set { if (value && !m_Enabled) { m_StartTime = Time.time; m_TimeAtStart = 0f; } m_Enabled = value; }
		}
		public float time
		{
			get { return m_Enabled ? m_TimeAtStart + (Time.time - m_StartTime) * speed : m_TimeAtStart; }
			set { m_TimeAtStart = value; m_StartTime = Time.time; }
		}
		public float normalizedTime
		{
			get { return length <= 0f ? 1f : time / length; }
			set { time = value * length; }
		}
		internal bool Running
		{
			get
			{
				if (!m_Enabled) return false;
				var mode = wrapMode == WrapMode.Default && clip != null ? clip.wrapMode : wrapMode;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
				float t = time;
				return speed >= 0f ? t < length : t > 0f;
			}
		}
	}

	public sealed partial class Animation : Behaviour, IEnumerable
	{
		[SerializeField] AnimationClip m_Clip;
		[SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		readonly List<string> m_Queue = new List<string>();

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }
		public AnimationCullingType cullingType { get; set; }

		Dictionary<string, AnimationState> States
		{
			get
			{
				foreach (var c in m_Clips)
					if (c != null && !m_States.ContainsKey(c.name)) m_States[c.name] = new AnimationState { clip = c, name = c.name };
				if (m_Clip != null && !m_States.ContainsKey(m_Clip.name)) m_States[m_Clip.name] = new AnimationState { clip = m_Clip, name = m_Clip.name };
				return m_States;
			}
		}

		public AnimationState this[string name] { get { return States.TryGetValue(name, out var s) ? s : null; } }
		public int GetClipCount() { return States.Count; }
		public AnimationClip GetClip(string name) { var s = this[name]; return s == null ? null : s.clip; }
		public IEnumerator GetEnumerator() { return new List<AnimationState>(States.Values).GetEnumerator(); }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			m_States[newName] = new AnimationState { clip = clip, name = newName };
		}
		public void RemoveClip(string clipName) { m_States.Remove(clipName); }
		public void RemoveClip(AnimationClip clip) { m_Clips.Remove(clip); foreach (var k in new List<string>(m_States.Keys)) if (m_States[k].clip == clip) m_States.Remove(k); }

		public bool isPlaying
		{
			get
			{
				Advance();
				foreach (var s in States.Values) if (s.Running) return true;
				return false;
			}
		}
		public bool IsPlaying(string name)
		{
			Advance();
			var s = this[name];
			return s != null && s.Running;
		}

		public bool Play() { return m_Clip != null && Play(m_Clip.name); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			var s = this[animation];
			if (s == null) return false;
			// Every other state is stopped whatever its layer, and the PlayMode is ignored,
			// whereas Unity's StopSameLayer stops only states on the same layer.
			foreach (var other in States.Values) if (other != s) other.enabled = false;
			m_Queue.Clear();
			s.enabled = false;
			s.enabled = true;
			return true;
		}
		/// <summary>
		/// No fade happens here: the clip starts at once at full weight and the others stop, where
		/// Unity blends over fadeLength.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
		public AnimationState PlayQueued(string animation) { return CrossFadeQueued(animation); }
		/// <summary>
		/// The QueueMode is ignored, so PlayNow still waits for the playing clips, unlike Unity.
		/// </summary>
		public AnimationState PlayQueued(string animation, QueueMode queue) { return CrossFadeQueued(animation); }
		public AnimationState CrossFadeQueued(string animation) { return CrossFadeQueued(animation, 0.3f); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength)
		{
			var s = this[animation];
			if (s == null) return null;
			Advance();
			bool busy = false;
			foreach (var other in States.Values) busy |= other.Running;
			if (busy) m_Queue.Add(animation); else Play(animation);
			return s;
		}
		/// <summary>Starts a queued clip once the playing ones end.</summary>
		void Advance()
		{
			while (m_Queue.Count > 0)
			{
				foreach (var s in m_States.Values) if (s.Running) return;
				string next = m_Queue[0];
				m_Queue.RemoveAt(0);
				var st = this[next];
				if (st != null) { foreach (var other in m_States.Values) other.enabled = false; st.enabled = true; }
			}
		}
		public void Stop() { m_Queue.Clear(); foreach (var s in States.Values) s.enabled = false; }
		public void Stop(string name) { var s = this[name]; if (s != null) s.enabled = false; }
		public void Rewind() { foreach (var s in States.Values) s.time = 0f; }
		public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0f; }
		/// <summary>
		/// Empty here; Unity's Sample applies the current state of every animation to the object.
		/// </summary>
		public void Sample() { }
		/// <summary>
		/// Blend here plays the clip and stops all others; in Unity it fades the clip's weight
		/// without stopping the rest.
		/// </summary>
		public void Blend(string animation) { Play(animation); }
		public void Blend(string animation, float targetWeight, float fadeLength) { Play(animation); }
	}

	public partial class RuntimeAnimatorController : Object
	{
		[SerializeField] AnimationClip[] m_Clips = new AnimationClip[0];
		public AnimationClip[] animationClips { get { return (AnimationClip[])m_Clips.Clone(); } }
	}

	public sealed partial class AnimationClipPair
	{
		public AnimationClip originalClip;
		public AnimationClip overrideClip;
	}

	public sealed partial class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> m_Overrides = new Dictionary<string, AnimationClip>();
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimationClip this[string name]
		{
			get { return m_Overrides.TryGetValue(name, out var c) ? c : null; }
			set { m_Overrides[name] = value; }
		}
		public AnimationClip this[AnimationClip clip]
		{
			get { return clip == null ? null : this[clip.name]; }
			set { if (clip != null) this[clip.name] = value; }
		}
		public AnimationClipPair[] clips
		{
			get
			{
				// one pair for each clip of the controller it overrides
				var list = new List<AnimationClipPair>();
				if (runtimeAnimatorController != null)
					foreach (var c in runtimeAnimatorController.animationClips) list.Add(new AnimationClipPair { originalClip = c, overrideClip = this[c] });
				return list.ToArray();
			}
			set { foreach (var p in value) if (p.originalClip != null) m_Overrides[p.originalClip.name] = p.overrideClip; }
		}
	}

	public partial struct AnimatorStateInfo
	{
		internal string m_Name;
		internal float m_NormalizedTime;
		internal float m_Length;

		public bool IsName(string name) { return m_Name == name || (m_Name != null && m_Name.EndsWith("." + name, StringComparison.Ordinal)); }
		public float normalizedTime { get { return m_NormalizedTime; } }
		public float length { get { return m_Length; } }
		public int nameHash { get { return Animator.StringToHash(m_Name ?? string.Empty); } }
		public int shortNameHash { get { return nameHash; } }
		public bool loop { get { return false; } }
	}

	public partial class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
		readonly Dictionary<int, string> m_State = new Dictionary<int, string>();
		readonly Dictionary<int, float> m_StateStart = new Dictionary<int, float>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		/// <summary>Legacy access used by some code: the Animation on the same object.</summary>
		public new Animation animation { get { return GetComponent<Animation>(); } }

		/// <summary>
		/// Uses string.GetHashCode, which need not match Unity's hash and can change between runs
		/// where the runtime randomises string hashing, so a hash must not be stored.
		/// </summary>
		public static int StringToHash(string name) { return name.GetHashCode(); }

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		/// <summary>
		/// The normalizedTime is ignored and layer -1 becomes layer 0; Unity starts the state at
		/// the given normalized time.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			int l = layer < 0 ? 0 : layer;
			m_State[l] = stateName;
			m_StateStart[l] = Time.time;
		}
		/// <summary>Plays the state with that hash: a state played before on any layer, else one named by the hash.</summary>
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			string name = null;
			foreach (var st in m_State.Values)
			{
				if (st != null && StringToHash(st) == stateNameHash) { name = st; break; }
			}
			Play(name ?? stateNameHash.ToString(), layer, normalizedTime);
		}
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
		/// <summary>The recorded state; with no clip data the state counts as ended once a frame has passed.</summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			m_State.TryGetValue(layerIndex, out var name);
			m_StateStart.TryGetValue(layerIndex, out var start);
			// A state played at Time.time 2.0 reads 0 until Time.time passes 2.0 and reads 1 from
			// then on; the info carries no length, so length reads 0.
			return new AnimatorStateInfo { m_Name = name, m_NormalizedTime = Time.time > start ? 1f : 0f };
		}
		/// <summary>
		/// Always false here, since nothing transitions; Unity reports true while a cross-fade is
		/// under way.
		/// </summary>
		public bool IsInTransition(int layerIndex) { return false; }

		/// <summary>
		/// A trigger stays set until ResetTrigger because no transition ever consumes it, while
		/// Unity clears a trigger once a transition uses it.
		/// </summary>
		public void SetTrigger(string name) { m_Params[name] = true; }
		public void ResetTrigger(string name) { m_Params.Remove(name); }
		public void SetBool(string name, bool value) { m_Params[name] = value; }
		public bool GetBool(string name) { return m_Params.TryGetValue(name, out var v) && v is bool b && b; }
		public void SetInteger(string name, int value) { m_Params[name] = value; }
		public int GetInteger(string name) { return m_Params.TryGetValue(name, out var v) && v is int i ? i : 0; }
		public void SetFloat(string name, float value) { m_Params[name] = value; }
		public float GetFloat(string name) { return m_Params.TryGetValue(name, out var v) && v is float f ? f : 0f; }
	}

	[Serializable]
	public partial struct Keyframe
	{
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
	}

	[Serializable]
	public partial class AnimationCurve
	{
		[SerializeField] Keyframe[] m_Keys;

		public AnimationCurve() { m_Keys = new Keyframe[0]; }
		public AnimationCurve(params Keyframe[] keys) { m_Keys = (Keyframe[])keys.Clone(); Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time)); }

		public Keyframe[] keys { get { return (Keyframe[])m_Keys.Clone(); } set { m_Keys = (Keyframe[])value.Clone(); } }
		public int length { get { return m_Keys.Length; } }
		public Keyframe this[int index] { get { return m_Keys[index]; } }
		/// <summary>
		/// A key at a time that already has one is added beside it and the first key at that time
		/// is returned; Unity adds nothing and returns -1.
		/// </summary>
		public int AddKey(float time, float value)
		{
			var list = new List<Keyframe>(m_Keys) { new Keyframe(time, value) };
			list.Sort((a, b) => a.time.CompareTo(b.time));
			m_Keys = list.ToArray();
			return list.FindIndex(k => k.time == time);
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float t = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
		}
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		/// <summary>The curve's value at a time: cubic Hermite between keys, clamped outside them.</summary>
		public float Evaluate(float time)
		{
			if (m_Keys.Length == 0) return 0f;
			if (time <= m_Keys[0].time) return m_Keys[0].value;
			var last = m_Keys[m_Keys.Length - 1];
			if (time >= last.time) return last.value;
			for (int i = 0; i < m_Keys.Length - 1; i++)
			{
				var a = m_Keys[i];
				var b = m_Keys[i + 1];
				if (time > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0f) return b.value;
				float t = (time - a.time) / dt;
				float t2 = t * t, t3 = t2 * t;
				return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt
					+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
			}
			return last.value;
		}
	}
}
