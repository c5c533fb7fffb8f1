// The engine stand-in's frame loop: lifecycle calls, coroutines, Invoke, deferred Destroy and the clock.
// One call to Run(n) runs n frames; the host program and the tests drive the game through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static partial class FrameLoop
	{
		/// <summary>Seconds of game time per frame (before Time.timeScale).</summary>
		public static float FrameStep = 1f / 30f;
		/// <summary>Exceptions thrown by game code during frames; the loop logs them and carries on, as the engine does.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<Task> s_Work = new List<Task>();
		static readonly Dictionary<string, Type> s_TypesByName = new Dictionary<string, Type>();
		static readonly Dictionary<(Type, string), MethodInfo> s_Lifecycle = new Dictionary<(Type, string), MethodInfo>();
		static bool s_InEndOfFrame;

		class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Method;
			public float At;
			public float Repeat;
		}

		/// <summary>Runs the given number of frames.</summary>
		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>Destroys every object and clears the clock and the random numbers, so that a test can start the game afresh.</summary>
		public static void Reset()
		{
			// by index, so that an object made by an OnDestroy on the way (a manager asked for after its own went) goes too
			for (int i = 0; i < s_Objects.Count; i++)
				if (!s_Objects[i].m_Destroyed && s_Objects[i].m_Transform.m_Parent == null) DestroyNow(s_Objects[i]);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			lock (s_Work) s_Work.Clear();
			Exceptions.Clear();
			s_Touching.Clear();
			Resources.ClearCache();
			Time.Reset();
			Random.InitState(0);
		}

		static void Step()
		{
			WaitForWork();
			// Every frame moves the clock by the same FrameStep. The engine instead takes
			// deltaTime from wall-clock time and caps it by Time.maximumDeltaTime.
			Time.Advance(FrameStep);
			foreach (var mb in s_Behaviours.ToArray())
			{
				if (!Ready(mb) || mb.m_Started) continue;
				mb.m_Started = true;
				var result = CallLifecycle(mb, "Start");
				if (result is IEnumerator routine && Ready(mb)) mb.StartCoroutine(routine);
			}
			// while time stands still the engine runs no fixed step and no physics
			if (Time.timeScale > 0f)
			{
				// FixedUpdate runs exactly once per frame, whatever Time.fixedDeltaTime holds. The
				// engine runs it zero or more times per frame, so that fixed steps keep pace with
				// fixedDeltaTime.
				foreach (var mb in s_Behaviours.ToArray())
					if (mb.m_Started && Ready(mb)) CallLifecycle(mb, "FixedUpdate");
				RunTriggers();
			}
			foreach (var mb in s_Behaviours.ToArray())
				if (mb.m_Started && Ready(mb)) CallLifecycle(mb, "Update");
			RunInvokes();
			RunCoroutines(false);
			foreach (var mb in s_Behaviours.ToArray())
				if (mb.m_Started && Ready(mb)) CallLifecycle(mb, "LateUpdate");
			s_InEndOfFrame = true;
			RunCoroutines(true);
			s_InEndOfFrame = false;
			RunDestroys();
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			s_Objects.RemoveAll(o => o.m_Destroyed);
		}

		static bool Ready(MonoBehaviour mb)
		{
			return !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject != null && mb.m_GameObject.activeInHierarchy && mb.m_GameObject.InScene;
		}

		/// <summary>Real work outside the game (a download, a request) that the next frame waits for, so that runs are repeatable.</summary>
		public static void TrackWork(Task task)
		{
			lock (s_Work) s_Work.Add(task);
		}

		static void WaitForWork()
		{
			Task[] work;
			lock (s_Work) { work = s_Work.ToArray(); s_Work.Clear(); }
			if (work.Length == 0) return;
			try { Task.WaitAll(work, TimeSpan.FromSeconds(30)); }
			catch (AggregateException) { }
		}

		internal static void Register(GameObject go) { s_Objects.Add(go); }
		internal static void Register(MonoBehaviour mb) { s_Behaviours.Add(mb); }

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (var go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.InScene) yield return go;
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			if (type == typeof(GameObject) || type == typeof(Object))
			{
				foreach (var go in SceneObjects())
					if (go.activeInHierarchy) yield return go;
				if (type == typeof(GameObject)) yield break;
			}
			foreach (var go in SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static Type FindTypeByName(string name)
		{
			lock (s_TypesByName)
			{
				if (s_TypesByName.TryGetValue(name, out var found)) return found;
				foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					if (asm.IsDynamic) continue;
					Type[] types;
					try { types = asm.GetTypes(); }
					catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
					foreach (var t in types)
						// a top-level type wins over a nested one of the same name
						if (t.Name == name && typeof(Object).IsAssignableFrom(t) && (found == null || (found.IsNested && !t.IsNested))) found = t;
				}
				s_TypesByName[name] = found;
				return found;
			}
		}

		// ---- lifecycle ----

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
			return null;
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		static object CallLifecycle(MonoBehaviour mb, string name)
		{
			var type = mb.GetType();
			MethodInfo m;
			lock (s_Lifecycle)
			{
				if (!s_Lifecycle.TryGetValue((type, name), out m))
				{
					m = Messages.Find(type, name).FirstOrDefault(x => x.GetParameters().Length == 0);
					s_Lifecycle[(type, name)] = m;
				}
			}
			return m == null ? null : Call(mb, m, null);
		}

		internal static void Activate(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.m_Destroyed) return;
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				CallLifecycle(mb, "Awake");
			}
			if (mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) CallLifecycle(mb, "OnEnable");
		}

		static void Deactivate(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.m_Destroyed || !mb.m_Awoken) return;
			if (mb.m_Enabled) CallLifecycle(mb, "OnDisable");
			StopCoroutines(mb, x => true);
		}

		internal static void OnActivationChanged(GameObject go, bool active) { Walk(go, active, true); }

		static void Walk(GameObject go, bool active, bool isRoot)
		{
			if (!isRoot && !go.m_ActiveSelf) return;
			foreach (var c in go.m_Components.ToArray())
			{
				if (active) { if (go.activeInHierarchy) Activate(c); }
				else Deactivate(c);
			}
			foreach (var child in go.m_Transform.m_Children.ToArray()) Walk(child.m_GameObject, active, false);
		}

		internal static void OnEnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || mb.m_Destroyed || mb.m_GameObject == null) return;
			if (!mb.m_GameObject.activeInHierarchy || !mb.m_GameObject.InScene) return;
			if (mb.m_Enabled)
			{
				if (!mb.m_Awoken) { mb.m_Awoken = true; CallLifecycle(mb, "Awake"); }
				CallLifecycle(mb, "OnEnable");
			}
			else if (mb.m_Awoken) CallLifecycle(mb, "OnDisable");
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			var due = s_Destroys.Where(d => d.Value <= Time.time).ToList();
			s_Destroys.RemoveAll(d => d.Value <= Time.time);
			foreach (var d in due) DestroyNow(d.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy && go.InScene) Walk(go, false, true);
				DestroyTree(go);
				var p = go.m_Transform.m_Parent;
				if (p != null) p.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = null;
			}
			else if (obj is Transform t)
			{
				DestroyNow(t.m_GameObject);
			}
			else if (obj is Component c)
			{
				if (c.m_GameObject != null && c.m_GameObject.activeInHierarchy && c.m_GameObject.InScene) Deactivate(c);
				DestroyComponent(c);
				if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (var child in go.m_Transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
			// each OnDestroy runs while the object's other components are still there, as in the engine
			var components = go.m_Components.ToArray();
			foreach (var c in components) Release(c);
			foreach (var c in components) c.m_Destroyed = true;
			go.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed) return;
			Release(c);
			c.m_Destroyed = true;
		}

		static void Release(Component c)
		{
			if (c.m_Destroyed || !(c is MonoBehaviour mb)) return;
			StopCoroutines(mb, x => true);
			s_Invokes.RemoveAll(i => i.Owner == mb);
			if (mb.m_Awoken) CallLifecycle(mb, "OnDestroy");
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
			if (owner.m_GameObject != null && !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.m_Done = true;
				return co;
			}
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var co in s_Coroutines.ToArray())
				if (co.m_Owner == owner && which(co)) { co.m_Done = true; s_Coroutines.Remove(co); }
		}

		/// <summary>Runs a coroutine up to its next yield and records what it waits for.</summary>
		static void Advance(Coroutine co)
		{
			while (true)
			{
				bool more;
				try { more = co.m_Routine.MoveNext(); }
				catch (Exception e) { Report(e); more = false; }
				if (co.m_Done) return;
				if (!more)
				{
					co.m_Done = true;
					s_Coroutines.Remove(co);
					return;
				}
				object y = co.m_Routine.Current;
				co.m_Wait = null;
				co.m_EndOfFrame = false;
				co.m_YieldFrame = Time.frameCount;
				switch (y)
				{
					case WaitForSeconds w:
						co.m_Wait = w;
						co.m_WaitUntil = Time.time + w.m_Seconds;
						break;
					case WaitForEndOfFrame _:
						co.m_EndOfFrame = true;
						if (s_InEndOfFrame) co.m_YieldFrame = Time.frameCount;
						else co.m_YieldFrame = Time.frameCount - 1;
						break;
					case Coroutine nested:
						co.m_Wait = nested;
						break;
					case IEnumerator nestedRoutine:
						co.m_Wait = StartCoroutine(co.m_Owner, nestedRoutine, null);
						break;
					case AsyncOperation op:
						co.m_Wait = op;
						break;
				}
				return;
			}
		}

		static bool IsReady(Coroutine co, bool endOfFrame)
		{
			if (co.m_EndOfFrame != endOfFrame) return false;
			if (co.m_YieldFrame >= Time.frameCount) return false;
			switch (co.m_Wait)
			{
				case null: return true;
				case WaitForSeconds _: return Time.time >= co.m_WaitUntil;
				case Coroutine nested: return nested.m_Done;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in s_Coroutines.ToArray())
			{
				if (co.m_Done) continue;
				var owner = co.m_Owner;
				if (owner.m_Destroyed || (owner.m_GameObject != null && (owner.m_GameObject.m_Destroyed || !owner.m_GameObject.activeInHierarchy)))
				{
					co.m_Done = true;
					s_Coroutines.Remove(co);
					continue;
				}
				if (IsReady(co, endOfFrame)) Advance(co);
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, At = Time.time + time, Repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_Invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));
		}
		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_Invokes.Any(i => i.Owner == owner && (method == null || i.Method == method));
		}
		static void RunInvokes()
		{
			foreach (var inv in s_Invokes.ToArray())
			{
				if (inv.At > Time.time || !s_Invokes.Contains(inv)) continue;
				if (inv.Repeat > 0f) inv.At += inv.Repeat; else s_Invokes.Remove(inv);
				var mb = inv.Owner;
				if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) { s_Invokes.Remove(inv); continue; }
				var m = Messages.Find(mb.GetType(), inv.Method).FirstOrDefault(x => x.GetParameters().Length == 0);
				if (m == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.Method + " couldn't be called."); continue; }
				var result = Call(mb, m, null);
				if (result is IEnumerator routine) mb.StartCoroutine(routine);
			}
		}
	}

	public static partial class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// Advance moves this on by the frame step, not by wall-clock time as the engine does.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		/// <summary>
		/// Always equal to time here, whereas the engine restarts it when a scene loads.
		/// </summary>
		public static float timeSinceLevelLoad { get { return time; } }
		/// <summary>
		/// Equal to time here; in the engine it is the time at which the latest fixed step began.
		/// </summary>
		public static float fixedTime { get { return time; } }
		/// <summary>
		/// Equal to deltaTime here, while the engine gives a smoothed average of recent frame
		/// times.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// Stored only: Advance never applies it, while the engine caps deltaTime by this value.
		/// </summary>
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		/// <summary>
		/// Stored only: the step stays FrameStep, while the engine steps 1/captureFramerate seconds
		/// per frame when this is above zero.
		/// </summary>
		public static int captureFramerate { get; set; }

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			deltaTime = step * timeScale;
			unscaledTime += step;
			realtimeSinceStartup += step;
			time += deltaTime;
		}
		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
