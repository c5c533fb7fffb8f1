// Stand-in for the Unity engine's ScriptableObject.
using System;

namespace UnityEngine
{
	public partial class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			var o = (ScriptableObject)Activator.CreateInstance(type, true);
			var awake = Messages.FindFor(type, "Awake", null);
			if (awake != null && awake.GetParameters().Length == 0) FrameLoop.Call(o, awake, null);
			var enable = Messages.FindFor(type, "OnEnable", null);
			if (enable != null && enable.GetParameters().Length == 0) FrameLoop.Call(o, enable, null);
			return o;
		}
	}
}
