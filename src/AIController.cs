using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An AI asset: the named parameters and the states (by name) that its runner plays. AIControllerBase
/// loads one by path and hands it to the AIRuntimeController that runs it.
/// </summary>
public class AIController : ScriptableObject
{
	public List<AISystem.GameObjectParameter> parameters = new List<AISystem.GameObjectParameter>();
	public List<AISystem.State> states = new List<AISystem.State>();

	/// <summary>The state of that name, or null when the asset has none.</summary>
	public AISystem.State GetState(string name)
	{
		return states.Find(s => s.name == name);
	}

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
