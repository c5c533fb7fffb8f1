using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An AI asset: the set of named parameters its states and transitions read. AIControllerBase loads
/// one by path and hands it to the AIRuntimeController that runs it.
/// </summary>
public class AIController : ScriptableObject
{
	public List<AISystem.Parameter> parameters = new List<AISystem.Parameter>();

	/// <summary>
	/// The parameter of that name, or null when the asset has none.
	/// </summary>
	public AISystem.Parameter GetParameter(string name)
	{
		for (int i = 0; i < parameters.Count; i++)
		{
			if (parameters[i] != null && parameters[i].name == name)
			{
				return parameters[i];
			}
		}
		return null;
	}
}
