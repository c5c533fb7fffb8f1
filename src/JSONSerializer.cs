using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

/// <summary>
/// Writes objects as JSON (the co-op packets), with the fields of the type given, not only the declared
/// ones. Engine structs (Vector3, Quaternion ...) go by their fields, as the engine's serializer writes them.
/// </summary>
public static class JSONSerializer
{
	public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ContractResolver = new EngineStructResolver() };

	public static string Serialize(object obj, Type type)
	{
		return JsonConvert.SerializeObject(obj, type, Settings);
	}

	/// <summary>
	/// The engine's structs carry computed properties (normalized, magnitude ...) that the engine does
	/// not serialize and that would refer back to their own type.
	/// </summary>
	private class EngineStructResolver : DefaultContractResolver
	{
		protected override List<MemberInfo> GetSerializableMembers(Type objectType)
		{
			if (objectType.IsValueType && objectType.Namespace == "UnityEngine")
			{
				return objectType.GetFields(BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>().ToList();
			}
			return base.GetSerializableMembers(objectType);
		}
	}
}
