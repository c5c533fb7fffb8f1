using System.Collections.Generic;

/// <summary>
/// Helpers on lists.
/// </summary>
public static class ListExtension
{
	/// <summary>
	/// Exchanges the items at two indexes.
	/// </summary>
	public static void Swap<T>(this List<T> list, int a, int b)
	{
		T item = list[a];
		list[a] = list[b];
		list[b] = item;
	}
}
