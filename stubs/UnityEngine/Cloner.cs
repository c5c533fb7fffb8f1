// Instantiate and the engine's field serialization: a copy gets the serialized fields of its original,
// with references inside the copied hierarchy pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static partial class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
		{
			if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				// a data asset's copy holds copies of its serialized data, as the engine's serializer gives
				var asset = original.CloneAsset();
				if (asset is ScriptableObject) CopySerialized(original, asset, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
				return asset;
			}

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject dst = CloneTree(srcGo, map, true);
			foreach (var pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component c && !(c is Transform)) CopySerialized(pair.Key, pair.Value, map, 0);
			dst.name = srcGo.name + "(Clone)";
			if (parent != null) dst.m_Transform.SetParent(parent, false);
			if (place)
			{
				dst.m_Transform.position = position;
				dst.m_Transform.rotation = rotation;
			}
			dst.m_IsAsset = false;
			if (dst.InScene && dst.activeInHierarchy) FrameLoop.OnActivationChanged(dst, true);
			return original is GameObject ? dst : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, bool root)
		{
			var dst = new GameObject(src.name, root);
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.m_Transform.CopyLocal(src.m_Transform);
			map[src] = dst;
			map[src.m_Transform] = dst.m_Transform;
			foreach (var c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_GameObject = dst;
				dst.m_Components.Add(copy);
				if (copy is MonoBehaviour mb) FrameLoop.Register(mb);
				map[c] = copy;
			}
			foreach (var child in src.m_Transform.m_Children)
			{
				var childCopy = CloneTree(child.m_GameObject, map, false);
				childCopy.m_Transform.m_Parent = dst.m_Transform;
				dst.m_Transform.m_Children.Add(childCopy.m_Transform);
			}
			return dst;
		}

		/// <summary>The fields that the engine serializes: public or [SerializeField], not static, readonly or [NonSerialized], of a serializable type.</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			lock (s_Fields)
			{
				if (s_Fields.TryGetValue(type, out var found)) return found;
				var list = new List<FieldInfo>();
				for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				{
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
						if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
						if (!IsSerializable(f.FieldType, 0)) continue;
						list.Add(f);
					}
				}
				found = list.ToArray();
				s_Fields[type] = found;
				return found;
			}
		}

		internal static bool IsSerializable(Type t, int depth)
		{
			if (depth > 3) return false;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType(), depth + 1);
			// A List whose element is itself a List or an array counts as serializable here,
			// unlike Unity, which does not serialize a collection of collections.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0], depth + 1);
			if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
			return IsUserSerializableClass(t);
		}

		internal static bool IsUserSerializableClass(Type t)
		{
			if (!t.IsClass || t.IsAbstract || t.IsGenericType || !t.IsDefined(typeof(SerializableAttribute), false)) return false;
			string asm = t.Assembly.GetName().Name;
			return !(asm == "mscorlib" || asm == "netstandard" || asm.StartsWith("System", StringComparison.Ordinal));
		}

		internal static void CopySerialized(object src, object dst, Dictionary<object, object> map, int depth)
		{
			foreach (var f in SerializedFields(src.GetType()))
				f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map, depth));
		}

		static object CloneValue(object value, Type type, Dictionary<object, object> map, int depth)
		{
			if (value == null) return DefaultFor(type, depth);
			if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
			// A struct is returned as it is, so any array, list or class inside it stays shared
			// with the original, while Unity's serializer gives the copy its own instances.
			if (value is string || type.IsPrimitive || type.IsEnum || value is ValueType) return value;
			if (value is Array array)
			{
				var elem = type.GetElementType() ?? value.GetType().GetElementType();
				var result = Array.CreateInstance(elem, array.Length);
				for (int i = 0; i < array.Length; i++) result.SetValue(CloneValue(array.GetValue(i), elem, map, depth + 1), i);
				return result;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var elem = value.GetType().GetGenericArguments()[0];
				var result = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list) result.Add(CloneValue(item, elem, map, depth + 1));
				return result;
			}
			if (depth < 7 && IsUserSerializableClass(value.GetType()))
			{
				var result = Activator.CreateInstance(value.GetType(), true);
				CopySerialized(value, result, map, depth + 1);
				return result;
			}
			return value;
		}

		/// <summary>What the engine's serializer gives for a null field: empty strings, arrays and lists, and new serializable objects.</summary>
		internal static object DefaultFor(Type type, int depth)
		{
			if (type == typeof(string)) return string.Empty;
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
			if (depth < 7 && IsUserSerializableClass(type) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				var result = Activator.CreateInstance(type, true);
				foreach (var f in SerializedFields(type))
					if (f.GetValue(result) == null) f.SetValue(result, DefaultFor(f.FieldType, depth + 1));
				return result;
			}
			return null;
		}

		/// <summary>Gives a loaded component what the engine's loader would: no null strings, arrays, lists or serializable objects.</summary>
		internal static void ApplyDefaults(Component c)
		{
			foreach (var f in SerializedFields(c.GetType()))
				if (f.GetValue(c) == null && !typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(c, DefaultFor(f.FieldType, 0));
		}
	}
}
