// Stand-in for the engine's trigger messages: each frame, before Update, a collider marked isTrigger that
// has come to overlap another collider (one of the two on a rigidbody or a character controller) sends
// OnTriggerEnter(other) to both objects, and OnTriggerExit when they part. A collider turned off or gone
// leaves its pairs without a message, as the engine does. Shapes are their world boxes; spheres are round.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class FrameLoop
	{
		static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

		static void RunTriggers()
		{
			var all = new List<Collider>();
			foreach (var o in FindObjects(typeof(Collider)))
			{
				var c = (Collider)o;
				if (c.enabled && !c.m_Destroyed) all.Add(c);
			}
			var now = new HashSet<(Collider, Collider)>();
			foreach (var t in all)
			{
				if (!t.isTrigger) continue;
				foreach (var c in all)
				{
					if (c == t || (c.isTrigger && c.GetInstanceID() < t.GetInstanceID())) continue;
					if (c.gameObject == t.gameObject || (!IsBody(t) && !IsBody(c)) || !Overlap(t, c)) continue;
					var pair = (t, c);
					now.Add(pair);
					if (!s_Touching.Contains(pair)) { Send(t, "OnTriggerEnter", c); Send(c, "OnTriggerEnter", t); }
				}
			}
			foreach (var pair in s_Touching)
			{
				if (now.Contains(pair)) continue;
				var (a, b) = pair;
				if (!Alive(a) || !Alive(b)) continue;
				Send(a, "OnTriggerExit", b);
				Send(b, "OnTriggerExit", a);
			}
			s_Touching.Clear();
			s_Touching.UnionWith(now);
		}

		static bool Alive(Collider c)
		{
			return !c.m_Destroyed && c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy && c.gameObject.InScene;
		}

		static bool IsBody(Collider c)
		{
			return c is CharacterController || c.GetComponentInParent<Rigidbody>() != null;
		}

		static bool Overlap(Collider a, Collider b)
		{
			Bounds ba = a.bounds, bb = b.bounds;
			if (ba.size == Vector3.zero || bb.size == Vector3.zero) return false;
			if (a is SphereCollider sa && b is SphereCollider sb)
			{
				float r = ba.extents.x + bb.extents.x;
				return (ba.center - bb.center).sqrMagnitude <= r * r;
			}
			if (a is SphereCollider || b is SphereCollider)
			{
				Bounds sphere = a is SphereCollider ? ba : bb, box = a is SphereCollider ? bb : ba;
				return (box.ClosestPoint(sphere.center) - sphere.center).sqrMagnitude <= sphere.extents.x * sphere.extents.x;
			}
			return ba.Intersects(bb);
		}

		static void Send(Collider to, string message, Collider other)
		{
			if (!Alive(to)) return;
			to.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			var body = to.GetComponentInParent<Rigidbody>();
			if (body != null && body.gameObject != to.gameObject && Alive(to))
				body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}
	}
}
