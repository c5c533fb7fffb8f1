using System;

/// <summary>A float kept masked in memory (as XorInt keeps an int); it reads back what it was given.</summary>
public struct XorFloat
{
	private static readonly int s_Key = new Random().Next() | 1;

	private int m_Masked;

	public XorFloat(float value)
	{
		m_Masked = BitConverter.SingleToInt32Bits(value) ^ s_Key;
	}

	public float value
	{
		get { return BitConverter.Int32BitsToSingle(m_Masked ^ s_Key); }
		set { m_Masked = BitConverter.SingleToInt32Bits(value) ^ s_Key; }
	}

	public static implicit operator float(XorFloat x)
	{
		return x.value;
	}

	public static explicit operator XorFloat(float v)
	{
		return new XorFloat(v);
	}
}
