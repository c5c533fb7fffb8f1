// Stand-in for the iTween tweening plug-in: tweens of position, scale, rotation, colour and plain values, run frame by frame with easing, loops and callbacks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// One running tween: a component on the tweened GameObject. The static methods start and stop them.
/// Arguments come as a Hashtable (see Hash); keys are case-insensitive. Defaults: time 1 s, delay 0,
/// easetype easeOutExpo, looptype none, world space. Callbacks (onstart, onupdate, oncomplete) are a
/// method name sent with SendMessage to the ...target object (default the tweened object) with the
/// ...params argument, or a delegate, called with the ...params argument or else the tween's current value.
/// </summary>
public partial class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc,
		linear, spring,
		easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic,
		punch
	}

	public enum LoopType { none, loop, pingPong }

	enum Kind { Move, Scale, Rotate, RotateAdd, Value, Color, PunchScale, ShakeRotation }

	/// <summary>True from the end of the delay until the tween completes or is stopped.</summary>
	public bool isRunning;
	/// <summary>The "name" argument.</summary>
	public string _name;

	static readonly List<iTween> s_Tweens = new List<iTween>();

	Hashtable m_Args;
	Kind m_Kind;
	bool m_Begun, m_Done, m_Reverse, m_Local, m_IgnoreTimeScale;
	float m_Delay, m_Time, m_Elapsed;
	EaseType m_Ease;
	LoopType m_Loop;
	object m_From, m_To, m_Current;
	Vector3[] m_Path;
	List<KeyValuePair<Action<Color>, Color>> m_ColorTargets;
	Color m_ColorFrom;

	// ---- starting tweens ----

	/// <summary>Makes an argument table from alternating keys and values.</summary>
	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0) Debug.LogError("iTween: Hash requires an even number of arguments!");
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateAdd); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, Kind.PunchScale); }
	public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, args, Kind.ShakeRotation); }

	/// <summary>Puts the object at the given position now and moves it back to where it was.</summary>
	public static void MoveFrom(GameObject target, Hashtable args)
	{
		args = Clean(args);
		var t = Target(target).transform;
		bool local = GetBool(args, "islocal", false);
		Vector3 here = local ? t.localPosition : t.position;
		Vector3 there = TargetVector(args, "position", here, local, Kind.Move);
		if (local) t.localPosition = there; else t.position = there;
		RemoveAxes(args);
		args["position"] = here;
		Launch(target, args, Kind.Move);
	}

	/// <summary>Gives the object the given scale now and scales it back to what it was.</summary>
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		args = Clean(args);
		var t = Target(target).transform;
		Vector3 here = t.localScale;
		t.localScale = TargetVector(args, "scale", here, true, Kind.Scale);
		RemoveAxes(args);
		args["scale"] = here;
		Launch(target, args, Kind.Scale);
	}

	/// <summary>Gives the object (and its children) the given colour now and fades back to their own colours over the time.</summary>
	public static void ColorFrom(GameObject target, Color color, float time)
	{
		var args = Hash("time", time);
		args["color"] = color;
		Launch(target, args, Kind.Color);
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		args = Clean(args);
		var tween = Target(target).AddComponent<iTween>();
		tween.m_Args = args;
		tween.m_Kind = kind;
		tween._name = args["name"] as string;
		tween.m_Delay = GetFloat(args, "delay", 0f);
		tween.m_Time = GetFloat(args, "time", 1f);
		tween.m_Local = GetBool(args, "islocal", false);
		tween.m_IgnoreTimeScale = GetBool(args, "ignoretimescale", false);
		tween.m_Ease = GetEnum(args, "easetype", EaseType.easeOutExpo);
		tween.m_Loop = GetEnum(args, "looptype", LoopType.none);
		if (kind == Kind.Color)
		{
			// a colour tween takes hold at once: the given colour shows during the delay too
			tween.m_ColorFrom = (Color)args["color"];
			tween.m_ColorTargets = ColorTargets(target, GetBool(args, "includechildren", true));
			foreach (var c in tween.m_ColorTargets) c.Key(tween.m_ColorFrom);
		}
		s_Tweens.Add(tween);
	}

	static GameObject Target(GameObject target)
	{
		if (target == null) throw new NullReferenceException("iTween: the target GameObject is null or destroyed.");
		return target;
	}

	// ---- stopping and asking ----

	/// <summary>Stops every tween.</summary>
	public static void Stop()
	{
		foreach (var t in s_Tweens.ToArray())
			if (t != null) t.Dispose();
		s_Tweens.Clear();
	}
	/// <summary>Stops the tweens on the object.</summary>
	public static void Stop(GameObject target) { Stop(target, false); }
	/// <summary>Stops the tweens on the object and, if asked, on its children.</summary>
	public static void Stop(GameObject target, bool includechildren)
	{
		if (target == null) return;
		foreach (var t in target.GetComponents<iTween>()) t.Dispose();
		if (includechildren)
			foreach (Transform child in target.transform) Stop(child.gameObject, true);
	}
	/// <summary>Stops the tweens with the given name on the object.</summary>
	public static void StopByName(GameObject target, string name)
	{
		foreach (var t in Named(target, name)) t.Dispose();
	}
	/// <summary>Jumps the tweens with the given name on the object to their end and fires their oncomplete.</summary>
	public static void StopAndCompleteByName(GameObject target, string name)
	{
		foreach (var t in Named(target, name))
		{
			if (!t.m_Begun) t.Begin();
			if (!t.m_Done) t.Complete();
		}
	}
	/// <summary>True while a tween with the given name on the object is waiting out its delay or running.</summary>
	public static bool IsRunningByName(GameObject target, string name) { return Named(target, name).Count > 0; }

	/// <summary>Forgets the tweens whose objects have been destroyed.</summary>
	public static void ClearInvalidTweeens() { s_Tweens.RemoveAll(t => t == null || t.gameObject == null); }

	static List<iTween> Named(GameObject target, string name)
	{
		var list = new List<iTween>();
		if (target == null) return list;
		foreach (var t in target.GetComponents<iTween>())
			if (!t.m_Done && t.m_Args != null && t._name == name) list.Add(t);
		return list;
	}

	void Dispose()
	{
		isRunning = false;
		m_Done = true;
		s_Tweens.Remove(this);
		Destroy(this);
	}

	// ---- running ----

	void Update()
	{
		if (m_Done) return;
		if (m_Args == null) { Dispose(); return; } // a copy made by Instantiate carries no tween
		float dt = m_IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!m_Begun)
		{
			m_Delay -= dt;
			if (m_Delay > 0f) return;
			Begin();
			if (m_Done) return;
		}
		m_Elapsed += dt;
		float percent = m_Time <= 0f ? 1f : Mathf.Clamp01(m_Elapsed / m_Time);
		if (percent < 1f || m_Loop != LoopType.none)
		{
			Apply(m_Reverse ? 1f - percent : percent);
			Fire("onupdate", m_Current, m_Kind == Kind.Value);
		}
		if (percent < 1f) return;
		switch (m_Loop)
		{
			case LoopType.none: Complete(); break;
			case LoopType.loop: m_Elapsed = m_Time > 0f ? m_Elapsed - m_Time : 0f; break;
			case LoopType.pingPong: m_Elapsed = m_Time > 0f ? m_Elapsed - m_Time : 0f; m_Reverse = !m_Reverse; break;
		}
	}

	/// <summary>The end of the delay: reads the start values, replaces a running tween of the same kind, fires onstart.</summary>
	void Begin()
	{
		m_Begun = true;
		var t = transform;
		switch (m_Kind)
		{
			case Kind.Move:
			{
				Vector3 here = m_Local ? t.localPosition : t.position;
				m_From = here;
				if (m_Args["path"] is Vector3[] path && path.Length > 0)
				{
					var points = new List<Vector3>();
					if (GetBool(m_Args, "movetopath", true)) points.Add(here);
					points.AddRange(path);
					if (points.Count == 1) points.Add(points[0]);
					m_Path = points.ToArray();
					m_To = m_Path[m_Path.Length - 1];
				}
				else m_To = TargetVector(m_Args, "position", here, m_Local, Kind.Move);
				break;
			}
			case Kind.Scale:
				m_From = t.localScale;
				m_To = TargetVector(m_Args, "scale", t.localScale, true, Kind.Scale);
				break;
			case Kind.Rotate:
			{
				Vector3 from = m_Local ? t.localEulerAngles : t.eulerAngles;
				Vector3 to = TargetVector(m_Args, "rotation", from, m_Local, Kind.Rotate);
				m_From = from;
				// the short way round each axis
				m_To = new Vector3(from.x + Mathf.DeltaAngle(from.x, to.x), from.y + Mathf.DeltaAngle(from.y, to.y), from.z + Mathf.DeltaAngle(from.z, to.z));
				break;
			}
			case Kind.RotateAdd:
			{
				Vector3 from = m_Local ? t.localEulerAngles : t.eulerAngles;
				m_From = from;
				m_To = from + TargetVector(m_Args, "amount", Vector3.zero, true, Kind.RotateAdd);
				break;
			}
			case Kind.PunchScale:
				m_From = t.localScale;
				m_To = TargetVector(m_Args, "amount", Vector3.zero, true, Kind.PunchScale);
				break;
			case Kind.ShakeRotation:
				m_From = m_Local ? t.localEulerAngles : t.eulerAngles;
				m_To = TargetVector(m_Args, "amount", Vector3.zero, true, Kind.ShakeRotation);
				break;
			case Kind.Value:
				m_From = Numeric(m_Args["from"]);
				m_To = Numeric(m_Args["to"]);
				if (m_From == null || m_To == null || m_From.GetType() != m_To.GetType())
				{
					Debug.LogError("iTween: ValueTo needs 'from' and 'to' of the same type (float, Vector2, Vector3, Color or Rect).");
					Dispose();
					return;
				}
				break;
		}
		if (m_Args.ContainsKey("speed") && !m_Args.ContainsKey("time"))
		{
			float speed = GetFloat(m_Args, "speed", 0f);
			m_Time = speed > 0f ? Distance() / speed : 0f;
		}
		m_Current = m_From;
		isRunning = true;
		if (!ResolveConflicts()) return;
		Fire("onstart", m_Current, false);
	}

	/// <summary>A tween that starts replaces a running tween of the same kind on the object, unless that one has the same arguments, in which case this one gives way.</summary>
	bool ResolveConflicts()
	{
		if (m_Kind == Kind.Value || m_Kind == Kind.Color) return true;
		foreach (var other in GetComponents<iTween>())
		{
			if (other == this || other.m_Done || !other.isRunning || Family(other.m_Kind) != Family(m_Kind)) continue;
			if (SameArgs(other.m_Args, m_Args)) { Dispose(); return false; }
			other.Dispose();
		}
		return true;
	}

	static Kind Family(Kind kind) { return kind == Kind.RotateAdd ? Kind.Rotate : kind; }

	static bool SameArgs(Hashtable a, Hashtable b)
	{
		if (a.Count != b.Count) return false;
		foreach (DictionaryEntry e in a)
			if (!b.ContainsKey(e.Key) || !Equals(e.Value, b[e.Key])) return false;
		return true;
	}

	float Distance()
	{
		if (m_Path != null)
		{
			float d = 0f;
			for (int i = 1; i < m_Path.Length; i++) d += Vector3.Distance(m_Path[i - 1], m_Path[i]);
			return d;
		}
		switch (m_From)
		{
			case float f: return Mathf.Abs((float)m_To - f);
			case Vector3 v: return Vector3.Distance(v, (Vector3)m_To);
			case Vector2 v2: return Vector2.Distance(v2, (Vector2)m_To);
			default: return 0f;
		}
	}

	/// <summary>Sets the tweened thing to the given point (0 start, 1 end) of the tween.</summary>
	void Apply(float percent)
	{
		var t = transform;
		float e = Ease(m_Ease, percent);
		switch (m_Kind)
		{
			case Kind.Move:
			{
				var p = m_Path != null ? PointOnPath(m_Path, e) : LerpVector((Vector3)m_From, (Vector3)m_To, e);
				if (m_Local) t.localPosition = p; else t.position = p;
				m_Current = p;
				break;
			}
			case Kind.Scale:
				t.localScale = LerpVector((Vector3)m_From, (Vector3)m_To, e);
				m_Current = t.localScale;
				break;
			case Kind.Rotate:
			case Kind.RotateAdd:
			{
				var r = LerpVector((Vector3)m_From, (Vector3)m_To, e);
				if (m_Local) t.localEulerAngles = r; else t.eulerAngles = r;
				m_Current = r;
				break;
			}
			case Kind.PunchScale:
				t.localScale = (Vector3)m_From + (Vector3)m_To * Punch(percent);
				m_Current = t.localScale;
				break;
			case Kind.ShakeRotation:
			{
				Vector3 a = (Vector3)m_To * (1f - percent);
				var r = (Vector3)m_From;
				if (percent < 1f) r += new Vector3(UnityEngine.Random.Range(-a.x, a.x), UnityEngine.Random.Range(-a.y, a.y), UnityEngine.Random.Range(-a.z, a.z));
				if (m_Local) t.localEulerAngles = r; else t.eulerAngles = r;
				m_Current = r;
				break;
			}
			case Kind.Value:
				m_Current = LerpValue(m_From, m_To, e);
				break;
			case Kind.Color:
				foreach (var c in m_ColorTargets)
				{
					var k = LerpColor(m_ColorFrom, c.Value, e);
					c.Key(k);
					m_Current = k;
				}
				break;
		}
	}

	/// <summary>Puts the tweened thing at its end, removes the tween and fires onupdate and oncomplete.</summary>
	void Complete()
	{
		// a ping-pong tween ends where its current leg ends; punch and shake settle back where they started
		Apply(m_Loop == LoopType.pingPong && m_Reverse ? 0f : 1f);
		if (m_Loop != LoopType.pingPong && m_To is Vector3 end)
		{
			// the exact end, free of easing round-off
			var t = transform;
			switch (m_Kind)
			{
				case Kind.Move: if (m_Local) t.localPosition = end; else t.position = end; m_Current = end; break;
				case Kind.Scale: t.localScale = end; m_Current = end; break;
				case Kind.Rotate: case Kind.RotateAdd: if (m_Local) t.localEulerAngles = end; else t.eulerAngles = end; m_Current = end; break;
			}
		}
		Fire("onupdate", m_Current, m_Kind == Kind.Value);
		Dispose();
		Fire("oncomplete", m_Current, false);
	}

	// ---- callbacks ----

	void Fire(string key, object value, bool sendValue)
	{
		object callback = m_Args[key];
		if (callback == null) return;
		bool hasParams = m_Args.ContainsKey(key + "params");
		object param = hasParams ? m_Args[key + "params"] : value;
		if (callback is Delegate d)
		{
			Invoke(d, param);
			return;
		}
		var method = callback as string;
		if (string.IsNullOrEmpty(method)) return;
		var target = m_Args[key + "target"] as GameObject;
		if (ReferenceEquals(target, null)) target = gameObject;
		if (target == null) return;
		if (hasParams || sendValue) target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	static void Invoke(Delegate d, object param)
	{
		if (d is Action a) { a(); return; }
		if (d is Action<float> f) { f((float)Convert(param, typeof(float))); return; }
		var ps = d.GetType().GetMethod("Invoke").GetParameters();
		var call = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++) call[i] = i == 0 ? Convert(param, ps[0].ParameterType) : Default(ps[i].ParameterType);
		try { d.DynamicInvoke(call); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
	}

	static object Convert(object value, Type type)
	{
		if (value != null && type.IsInstanceOfType(value)) return value;
		if (value is IConvertible && (type == typeof(float) || type == typeof(int) || type == typeof(double)))
			return System.Convert.ChangeType(value, type);
		if (value is Vector3 v3 && type == typeof(Vector2)) return (Vector2)v3;
		if (value is Vector2 v2 && type == typeof(Vector3)) return (Vector3)v2;
		return Default(type);
	}

	static object Default(Type type) { return type.IsValueType ? Activator.CreateInstance(type) : null; }

	// ---- arguments ----

	static Hashtable Clean(Hashtable args)
	{
		var clean = new Hashtable();
		if (args == null) return clean;
		foreach (DictionaryEntry e in args)
			clean[e.Key is string s ? s.ToLowerInvariant() : e.Key] = e.Value;
		return clean;
	}

	static void RemoveAxes(Hashtable args)
	{
		args.Remove("x");
		args.Remove("y");
		args.Remove("z");
	}

	static float GetFloat(Hashtable args, string key, float fallback)
	{
		return args[key] is IConvertible c && !(c is string) ? System.Convert.ToSingle(c) : fallback;
	}

	static bool GetBool(Hashtable args, string key, bool fallback)
	{
		return args[key] is bool b ? b : fallback;
	}

	static T GetEnum<T>(Hashtable args, string key, T fallback) where T : struct
	{
		object v = args[key];
		if (v is T e) return e;
		if (v is string s && Enum.TryParse(s, true, out T parsed)) return parsed;
		return fallback;
	}

	/// <summary>The end vector of a tween: the whole vector (or a Transform's) under the key, else the current one with the x, y, z arguments put in.</summary>
	static Vector3 TargetVector(Hashtable args, string key, Vector3 current, bool local, Kind kind)
	{
		object v = args[key];
		if (v is Vector3 vec) return vec;
		if (v is Vector2 vec2) return new Vector3(vec2.x, vec2.y, current.z);
		if (v is Transform tr)
		{
			switch (kind)
			{
				case Kind.Scale: return tr.localScale;
				case Kind.Rotate: return local ? tr.localEulerAngles : tr.eulerAngles;
				default: return local ? tr.localPosition : tr.position;
			}
		}
		var r = current;
		if (args.ContainsKey("x")) r.x = GetFloat(args, "x", r.x);
		if (args.ContainsKey("y")) r.y = GetFloat(args, "y", r.y);
		if (args.ContainsKey("z")) r.z = GetFloat(args, "z", r.z);
		return r;
	}

	static object Numeric(object v)
	{
		if (v is IConvertible c && !(v is string) && !(v is bool)) return System.Convert.ToSingle(c);
		return v;
	}

	static List<KeyValuePair<Action<Color>, Color>> ColorTargets(GameObject root, bool includeChildren)
	{
		var list = new List<KeyValuePair<Action<Color>, Color>>();
		var objects = new List<GameObject> { root };
		if (includeChildren)
			foreach (var t in root.GetComponentsInChildren<Transform>(true))
				if (t.gameObject != root) objects.Add(t.gameObject);
		foreach (var go in objects)
		{
			// what shows a colour here: renderers' materials, NGUI widgets and ex2D sprites
			foreach (var c in go.GetComponents<Component>())
			{
				if (c is UIWidget w) list.Add(new KeyValuePair<Action<Color>, Color>(k => w.color = k, w.color));
				else if (c is exSpriteBase s) list.Add(new KeyValuePair<Action<Color>, Color>(k => s.color = k, s.color));
				else if (c is Renderer r && r.sharedMaterial != null) list.Add(new KeyValuePair<Action<Color>, Color>(k => r.material.color = k, r.sharedMaterial.color));
			}
		}
		return list;
	}

	// ---- curves ----

	static Vector3 LerpVector(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }

	static Color LerpColor(Color a, Color b, float t)
	{
		return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
	}

	static object LerpValue(object from, object to, float t)
	{
		switch (from)
		{
			case float f: return f + ((float)to - f) * t;
			case Vector3 v: return LerpVector(v, (Vector3)to, t);
			case Vector2 v2: return (Vector2)LerpVector(v2, (Vector2)to, t);
			case Color c: return LerpColor(c, (Color)to, t);
			case Rect r:
			{
				var e = (Rect)to;
				return new Rect(r.x + (e.x - r.x) * t, r.y + (e.y - r.y) * t, r.width + (e.width - r.width) * t, r.height + (e.height - r.height) * t);
			}
			default: return to;
		}
	}

	/// <summary>The point at the given fraction (0..1) of a smooth curve through the points.</summary>
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path == null || path.Length == 0) return Vector3.zero;
		if (path.Length == 1) return path[0];
		int sections = path.Length - 1;
		float s = Mathf.Clamp01(percent) * sections;
		int i = Mathf.Min((int)s, sections - 1);
		float u = s - i;
		// Catmull-Rom through path[i]..path[i+1], with mirrored points past the ends
		Vector3 p0 = i > 0 ? path[i - 1] : 2f * path[0] - path[1];
		Vector3 p1 = path[i];
		Vector3 p2 = path[i + 1];
		Vector3 p3 = i + 2 < path.Length ? path[i + 2] : 2f * path[sections] - path[sections - 1];
		float u2 = u * u, u3 = u2 * u;
		return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
	}

	/// <summary>A jolt that dies away: 0 at both ends.</summary>
	static float Punch(float t)
	{
		if (t <= 0f || t >= 1f) return 0f;
		return Mathf.Pow(2f, -8f * t) * Mathf.Sin(t * Mathf.PI * 8f);
	}

	public static float easeOutQuad(float start, float end, float value) { return start + (end - start) * Ease(EaseType.easeOutQuad, value); }
	public static float easeOutExpo(float start, float end, float value) { return start + (end - start) * Ease(EaseType.easeOutExpo, value); }
	public static float easeOutBounce(float start, float end, float value) { return start + (end - start) * Ease(EaseType.easeOutBounce, value); }

	/// <summary>The eased fraction for a fraction t of the time (0 at 0, 1 at 1).</summary>
	static float Ease(EaseType type, float t)
	{
		const float back = 1.70158f;
		switch (type)
		{
			case EaseType.linear: return t;
			case EaseType.spring: return 1f - Mathf.Cos(t * Mathf.PI * 4.5f) * Mathf.Exp(-6f * t);
			case EaseType.punch: return Punch(t);
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case EaseType.easeInOutQuad: return InOut(t, 2f);
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
			case EaseType.easeInOutCubic: return InOut(t, 3f);
			case EaseType.easeInQuart: return Mathf.Pow(t, 4f);
			case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
			case EaseType.easeInOutQuart: return InOut(t, 4f);
			case EaseType.easeInQuint: return Mathf.Pow(t, 5f);
			case EaseType.easeOutQuint: return 1f - Mathf.Pow(1f - t, 5f);
			case EaseType.easeInOutQuint: return InOut(t, 5f);
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case EaseType.easeInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
			case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutExpo:
				if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
				return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
			case EaseType.easeInCirc: return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
			case EaseType.easeOutCirc: return Mathf.Sqrt(Mathf.Max(0f, 1f - (t - 1f) * (t - 1f)));
			case EaseType.easeInOutCirc:
				return t < 0.5f ? (1f - Mathf.Sqrt(Mathf.Max(0f, 1f - 4f * t * t))) / 2f : (Mathf.Sqrt(Mathf.Max(0f, 1f - Mathf.Pow(-2f * t + 2f, 2f))) + 1f) / 2f;
			case EaseType.easeInBounce: return 1f - Bounce(1f - t);
			case EaseType.easeOutBounce: return Bounce(t);
			case EaseType.easeInOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) / 2f : (1f + Bounce(2f * t - 1f)) / 2f;
			case EaseType.easeInBack: return t * t * ((back + 1f) * t - back);
			case EaseType.easeOutBack: { float u = t - 1f; return 1f + u * u * ((back + 1f) * u + back); }
			case EaseType.easeInOutBack:
			{
				const float b = back * 1.525f;
				return t < 0.5f
					? (2f * t) * (2f * t) * ((b + 1f) * 2f * t - b) / 2f
					: ((2f * t - 2f) * (2f * t - 2f) * ((b + 1f) * (2f * t - 2f) + b) + 2f) / 2f;
			}
			case EaseType.easeInElastic:
				if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
				return -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((10f * t - 10.75f) * (2f * Mathf.PI / 3f));
			case EaseType.easeOutElastic:
				if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
			case EaseType.easeInOutElastic:
			{
				if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
				float s = Mathf.Sin((20f * t - 11.125f) * (2f * Mathf.PI / 4.5f));
				return t < 0.5f ? -Mathf.Pow(2f, 20f * t - 10f) * s / 2f : Mathf.Pow(2f, -20f * t + 10f) * s / 2f + 1f;
			}
			default: return t;
		}
	}

	static float InOut(float t, float power)
	{
		return t < 0.5f ? Mathf.Pow(2f, power - 1f) * Mathf.Pow(t, power) : 1f - Mathf.Pow(-2f * t + 2f, power) / 2f;
	}

	static float Bounce(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		if (t < 1f / d) return n * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}
}
