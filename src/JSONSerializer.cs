using System;
using Newtonsoft.Json;

/// <summary>
/// Writes objects as JSON (the co-op packets), with the fields of the type given, not only the declared
/// ones.
/// </summary>
public static class JSONSerializer
{
	public static string Serialize(object obj, Type type)
	{
		return JsonConvert.SerializeObject(obj, type, new JsonSerializerSettings());
	}
}
