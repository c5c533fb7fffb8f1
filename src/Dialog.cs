/*
 * Holds two nested enums: a dialog's result and its button layout.
 */
using UnityEngine;


public class Dialog
{
	public enum Result
	{
		None,
		Yes,
		No,
		Retry,
	}

	public enum Type
	{
		OK,
		YesNo,
		Cancel,
	}
}
