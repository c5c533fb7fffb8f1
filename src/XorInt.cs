using System;
using Newtonsoft.Json;

/// <summary>
/// An int kept masked in memory so that it cannot be found by scanning for its value. It reads back
/// what it was given and converts to and from int; the JSON of a reply carries it as a plain number.
/// </summary>
[JsonConverter(typeof(XorIntJsonConverter))]
public struct XorInt : IEquatable<XorInt>
{
	private static readonly Random s_Random = new Random();

	// Each value carries its own key; a default XorInt (both zero) reads as 0.
	private int m_Key;
	private int m_Masked;

	public XorInt(int value)
	{
		lock (s_Random)
		{
			m_Key = s_Random.Next() | 1;
		}
		m_Masked = value ^ m_Key;
	}

	public int value
	{
		get { return m_Masked ^ m_Key; }
		set { this = new XorInt(value); }
	}

	public static implicit operator int(XorInt x)
	{
		return x.value;
	}

	public static implicit operator XorInt(int v)
	{
		return new XorInt(v);
	}

	public static XorInt operator ++(XorInt x)
	{
		return new XorInt(x.value + 1);
	}

	public static XorInt operator --(XorInt x)
	{
		return new XorInt(x.value - 1);
	}

	public bool Equals(XorInt other)
	{
		return value == other.value;
	}

	public override bool Equals(object obj)
	{
		return obj is XorInt && Equals((XorInt)obj);
	}

	public override int GetHashCode()
	{
		return value;
	}

	public override string ToString()
	{
		return value.ToString();
	}
}

/// <summary>Reads and writes XorInt as the plain number it holds.</summary>
public class XorIntJsonConverter : JsonConverter
{
	public override bool CanConvert(Type objectType)
	{
		return objectType == typeof(XorInt);
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		if (reader.TokenType == JsonToken.Null)
		{
			return new XorInt(0);
		}
		return new XorInt(Convert.ToInt32(reader.Value));
	}

	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		writer.WriteValue(((XorInt)value).value);
	}
}
