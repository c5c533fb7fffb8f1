/*
 * Comparison modes for bools, ints, floats and enums, plus a value-or-rate choice.
 */
namespace AISystem
{
	public enum CheckBool
	{
		Always,
		False,
		True,
	}

	public enum IntComparer
	{
		Equal,
		NotEqual,
		Greater,
		Less,
	}

	public enum FloatComparer
	{
		Greater,
		Less,
		GreaterEqual,
		LessEqual,
	}

	public enum EnumComparer
	{
		Equal,
		NotEqual,
	}

	public enum ValueType
	{
		Value,
		Rate,
	}

}
